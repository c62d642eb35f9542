namespace CustomActivityTester
{
    public sealed partial class Workflow1 : System.Workflow.Activities.SequentialWorkflowActivity
    {
        #region Private members and methods
        private System.Workflow.Activities.CodeActivity codeActivity2;

        private System.Workflow.Activities.IfElseBranchActivity CreditRejected;

        private System.Workflow.Activities.IfElseBranchActivity CreditApproved;

        private System.Workflow.Activities.IfElseActivity CheckCredit;

        private System.Workflow.Activities.CodeActivity codeActivity1;

        private CustomBasicActivities.CheckCredit checkCredit1;

        private CustomBasicActivities.Customer customer1;

        private void codeActivity1_ExecuteCode(object sender, System.EventArgs e)
        {
            System.Console.WriteLine("Customer is on hold.");
        }

        private void codeActivity2_ExecuteCode(object sender, System.EventArgs e)
        {
            System.Console.WriteLine("Customer is not on hold.");
        }

        public static System.Workflow.ComponentModel.DependencyProperty OrderAmountProperty = System.Workflow.ComponentModel.DependencyProperty.Register("OrderAmount", typeof(System.Double),typeof(CustomActivityTester.Workflow1));

        [System.ComponentModel.DesignerSerializationVisibilityAttribute(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Description("OrderAmount")]
        [System.ComponentModel.Category("OrderAmount Category")]
        [System.ComponentModel.Browsable(true)]
        public double OrderAmount
        {
            get
            {
                return ((double)(base.GetValue(CustomActivityTester.Workflow1.OrderAmountProperty)));
            }
            set
            {
                base.SetValue(CustomActivityTester.Workflow1.OrderAmountProperty, value);
            }
        }
        #endregion

        private void PreProcessing(object sender, System.EventArgs e)
        {
            System.Console.WriteLine("I am preprocessing from an event handler.");
        }

        #region Workflow Designer generated code

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference1 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind2 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind3 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind4 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind5 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind6 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind7 = new System.Workflow.ComponentModel.ActivityBind();
            this.codeActivity2 = new System.Workflow.Activities.CodeActivity();
            this.codeActivity1 = new System.Workflow.Activities.CodeActivity();
            this.CreditRejected = new System.Workflow.Activities.IfElseBranchActivity();
            this.CreditApproved = new System.Workflow.Activities.IfElseBranchActivity();
            this.CheckCredit = new System.Workflow.Activities.IfElseActivity();
            this.checkCredit1 = new CustomBasicActivities.CheckCredit();
            this.customer1 = new CustomBasicActivities.Customer();
            // 
            // codeActivity2
            // 
            this.codeActivity2.Name = "codeActivity2";
            this.codeActivity2.ExecuteCode += new System.EventHandler(this.codeActivity2_ExecuteCode);
            // 
            // codeActivity1
            // 
            this.codeActivity1.Name = "codeActivity1";
            this.codeActivity1.ExecuteCode += new System.EventHandler(this.codeActivity1_ExecuteCode);
            // 
            // CreditRejected
            // 
            this.CreditRejected.Activities.Add(this.codeActivity2);
            this.CreditRejected.Name = "CreditRejected";
            // 
            // CreditApproved
            // 
            this.CreditApproved.Activities.Add(this.codeActivity1);
            ruleconditionreference1.ConditionName = "CreditHoldRule";
            this.CreditApproved.Condition = ruleconditionreference1;
            this.CreditApproved.Name = "CreditApproved";
            // 
            // CheckCredit
            // 
            this.CheckCredit.Activities.Add(this.CreditApproved);
            this.CheckCredit.Activities.Add(this.CreditRejected);
            this.CheckCredit.Name = "CheckCredit";
            // 
            // checkCredit1
            // 
            activitybind1.Name = "customer1";
            activitybind1.Path = "CustomerCreditLimit";
            activitybind2.Name = "customer1";
            activitybind2.Path = "CustomerHoldRules";
            activitybind3.Name = "customer1";
            activitybind3.Path = "CustomerName";
            activitybind4.Name = "customer1";
            activitybind4.Path = "CustomerNumber";
            activitybind5.Name = "customer1";
            activitybind5.Path = "CustomerType";
            activitybind6.Name = "customer1";
            activitybind6.Path = "CustomerYtdSales";
            this.checkCredit1.Name = "checkCredit1";
            this.checkCredit1.OnHold = null;
            activitybind7.Name = "Workflow1";
            activitybind7.Path = "OrderAmount";
            this.checkCredit1.SetBinding(CustomBasicActivities.CheckCredit.CustomerCreditLimitProperty, activitybind1);
            this.checkCredit1.SetBinding(CustomBasicActivities.CheckCredit.CustomerHoldRulesProperty, activitybind2);
            this.checkCredit1.SetBinding(CustomBasicActivities.CheckCredit.CustomerNameProperty, activitybind3);
            this.checkCredit1.SetBinding(CustomBasicActivities.CheckCredit.CustomerNumberProperty, activitybind4);
            this.checkCredit1.SetBinding(CustomBasicActivities.CheckCredit.CustomerTypeProperty, activitybind5);
            this.checkCredit1.SetBinding(CustomBasicActivities.CheckCredit.CustomerYTDSalesProperty, activitybind6);
            this.checkCredit1.SetBinding(CustomBasicActivities.CheckCredit.OrderAmountProperty, activitybind7);
            // 
            // customer1
            // 
            this.customer1.CustomerCreditLimit = 0;
            this.customer1.CustomerHoldRules = null;
            this.customer1.CustomerName = null;
            this.customer1.CustomerNumber = "0001";
            this.customer1.CustomerType = null;
            this.customer1.CustomerYtdSales = 0D;
            this.customer1.Name = "customer1";
            this.customer1.Invoking += new System.EventHandler(this.PreProcessing);
            // 
            // Workflow1
            // 
            this.Activities.Add(this.customer1);
            this.Activities.Add(this.checkCredit1);
            this.Activities.Add(this.CheckCredit);
            this.Name = "Workflow1";
            this.CanModifyActivities = false;
        }

        #endregion
    }
}
