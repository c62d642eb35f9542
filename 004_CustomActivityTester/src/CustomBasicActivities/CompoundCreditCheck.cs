/*
 * Chains a customer look-up and a credit check in one sequence. Values set on the compound's
 * promoted dependency properties feed customer1 through bindings that name the compound.
 * checkCredit1 then binds to customer1's properties by that child's Name and takes the order
 * amount from the compound. Children run in the order they are added, so the look-up runs before
 * the check reads from it. The hold decision is read back through a plain property that forwards
 * to checkCredit1.
 */
using System.Workflow.Activities;
using System.Workflow.ComponentModel;

namespace CustomBasicActivities
{
    /// <summary>
    /// A customer look-up followed by its credit check. The children's properties are promoted to
    /// the compound's own, which its children bind to by the compound's type name.
    /// </summary>
    public class CompoundCreditCheck : SequenceActivity
    {
        /// <summary>
        /// Each promoted property is registered with CompoundCreditCheck as owner, so the bindings
        /// below whose Name is "CompoundCreditCheck" can resolve them by path.
        /// </summary>
        public static DependencyProperty customer1_CustomerNumber1Property = DependencyProperty.Register("customer1_CustomerNumber1", typeof(string), typeof(CompoundCreditCheck));
        public static DependencyProperty customer1_CustomerName1Property = DependencyProperty.Register("customer1_CustomerName1", typeof(string), typeof(CompoundCreditCheck));
        public static DependencyProperty customer1_CustomerType1Property = DependencyProperty.Register("customer1_CustomerType1", typeof(string), typeof(CompoundCreditCheck));
        public static DependencyProperty customer1_CustomerHoldRules1Property = DependencyProperty.Register("customer1_CustomerHoldRules1", typeof(string), typeof(CompoundCreditCheck));
        public static DependencyProperty customer1_CustomerCreditLimit1Property = DependencyProperty.Register("customer1_CustomerCreditLimit1", typeof(double), typeof(CompoundCreditCheck));
        public static DependencyProperty customer1_CustomerYtdSales1Property = DependencyProperty.Register("customer1_CustomerYtdSales1", typeof(double), typeof(CompoundCreditCheck));
        /// <summary>
        /// Only checkCredit1 uses the order amount; customer1 has no such input.
        /// </summary>
        public static DependencyProperty checkCredit1_OrderAmount1Property = DependencyProperty.Register("checkCredit1_OrderAmount1", typeof(double), typeof(CompoundCreditCheck));

        private Customer customer1;
        private CheckCredit checkCredit1;

        public CompoundCreditCheck()
        {
            InitializeComponent();
        }

        public string customer1_CustomerNumber1
        {
            get { return (string)GetValue(customer1_CustomerNumber1Property); }
            set { SetValue(customer1_CustomerNumber1Property, value); }
        }

        public string customer1_CustomerName1
        {
            get { return (string)GetValue(customer1_CustomerName1Property); }
            set { SetValue(customer1_CustomerName1Property, value); }
        }

        public string customer1_CustomerType1
        {
            get { return (string)GetValue(customer1_CustomerType1Property); }
            set { SetValue(customer1_CustomerType1Property, value); }
        }

        public string customer1_CustomerHoldRules1
        {
            get { return (string)GetValue(customer1_CustomerHoldRules1Property); }
            set { SetValue(customer1_CustomerHoldRules1Property, value); }
        }

        public double customer1_CustomerCreditLimit1
        {
            get { return (double)GetValue(customer1_CustomerCreditLimit1Property); }
            set { SetValue(customer1_CustomerCreditLimit1Property, value); }
        }

        public double customer1_CustomerYtdSales1
        {
            get { return (double)GetValue(customer1_CustomerYtdSales1Property); }
            set { SetValue(customer1_CustomerYtdSales1Property, value); }
        }

        public double checkCredit1_OrderAmount1
        {
            get { return (double)GetValue(checkCredit1_OrderAmount1Property); }
            set { SetValue(checkCredit1_OrderAmount1Property, value); }
        }

        /// <summary>
        /// This is not a dependency property. It reads and writes checkCredit1's field directly, so
        /// it depends on InitializeComponent having created checkCredit1, and it holds the decision
        /// only after checkCredit1 has executed.
        /// </summary>
        public string checkCredit1_OnHold1
        {
            get { return checkCredit1.OnHold; }
            set { checkCredit1.OnHold = value; }
        }

        /// <summary>
        /// Makes the activity's property resolve, at run time, to the member named by path on the
        /// activity whose Name equals name. The names used below must match the Name values
        /// assigned in InitializeComponent.
        /// </summary>
        private static void Bind(Activity activity, DependencyProperty property, string name, string path)
        {
            ActivityBind bind = new ActivityBind();
            bind.Name = name;
            bind.Path = path;
            activity.SetBinding(property, bind);
        }

        /// <summary>
        /// CanModifyActivities is true only while the children are added and bound, and it is set
        /// back to false at the end. The name "CompoundCreditCheck" assigned last is the one every
        /// binding to the compound refers to.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            this.customer1 = new Customer();
            this.checkCredit1 = new CheckCredit();
            this.customer1.Name = "customer1";
            Bind(this.customer1, Customer.CustomerNumberProperty, "CompoundCreditCheck", "customer1_CustomerNumber1");
            Bind(this.customer1, Customer.CustomerNameProperty, "CompoundCreditCheck", "customer1_CustomerName1");
            Bind(this.customer1, Customer.CustomerTypeProperty, "CompoundCreditCheck", "customer1_CustomerType1");
            Bind(this.customer1, Customer.CustomerHoldRulesProperty, "CompoundCreditCheck", "customer1_CustomerHoldRules1");
            Bind(this.customer1, Customer.CustomerCreditLimitProperty, "CompoundCreditCheck", "customer1_CustomerCreditLimit1");
            Bind(this.customer1, Customer.CustomerYtdSalesProperty, "CompoundCreditCheck", "customer1_CustomerYtdSales1");
            this.checkCredit1.Name = "checkCredit1";
            Bind(this.checkCredit1, CheckCredit.CustomerNumberProperty, "customer1", "CustomerNumber");
            Bind(this.checkCredit1, CheckCredit.CustomerNameProperty, "customer1", "CustomerName");
            Bind(this.checkCredit1, CheckCredit.CustomerTypeProperty, "customer1", "CustomerType");
            Bind(this.checkCredit1, CheckCredit.CustomerHoldRulesProperty, "customer1", "CustomerHoldRules");
            Bind(this.checkCredit1, CheckCredit.CustomerCreditLimitProperty, "customer1", "CustomerCreditLimit");
            Bind(this.checkCredit1, CheckCredit.CustomerYTDSalesProperty, "customer1", "CustomerYtdSales");
            Bind(this.checkCredit1, CheckCredit.OrderAmountProperty, "CompoundCreditCheck", "checkCredit1_OrderAmount1");
            this.Activities.Add(this.customer1);
            this.Activities.Add(this.checkCredit1);
            this.Name = "CompoundCreditCheck";
            this.CanModifyActivities = false;
        }
    }
}
