namespace CustomActivityTester
{
    partial class CompoundActivityWorkflow
    {
        #region Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            System.Workflow.ComponentModel.ActivityBind activitybind2 = new System.Workflow.ComponentModel.ActivityBind();
            this.compoundCreditCheck1 = new CustomBasicActivities.CompoundCreditCheck();
            // 
            // compoundCreditCheck1
            // 
            this.compoundCreditCheck1.checkCredit1_OnHold1 = null;
            activitybind2.Name = "CompoundActivityWorkflow";
            activitybind2.Path = "OrderAmount";
            this.compoundCreditCheck1.customer1_CustomerCreditLimit1 = 0;
            this.compoundCreditCheck1.customer1_CustomerHoldRules1 = null;
            this.compoundCreditCheck1.customer1_CustomerName1 = null;
            this.compoundCreditCheck1.customer1_CustomerNumber1 = "0002";
            this.compoundCreditCheck1.customer1_CustomerType1 = null;
            this.compoundCreditCheck1.customer1_CustomerYtdSales1 = 0D;
            this.compoundCreditCheck1.Name = "compoundCreditCheck1";
            this.compoundCreditCheck1.SetBinding(CustomBasicActivities.CompoundCreditCheck.checkCredit1_OrderAmount1Property, activitybind2);
            // 
            // CompoundActivityWorkflow
            // 
            this.Activities.Add(this.compoundCreditCheck1);
            this.Name = "CompoundActivityWorkflow";
            this.CanModifyActivities = false;

        }

        #endregion

        private CustomBasicActivities.CompoundCreditCheck compoundCreditCheck1;
    }
}
