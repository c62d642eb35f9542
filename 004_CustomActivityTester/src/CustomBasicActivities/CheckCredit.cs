/*
 * Decides whether a customer goes on hold. Execute adds the year-to-date sales to the order
 * amount, compares the sum with the credit limit inherited from CustomerActivity, stores the
 * answer in a plain field, prints it and closes at once. In CompoundCreditCheck these inputs come
 * through bindings to the look-up's results.
 */
using System;
using System.Workflow.ComponentModel;

namespace CustomBasicActivities
{
    /// <summary>
    /// Puts the customer on hold ("Yes") when year-to-date sales plus the order exceed the credit
    /// limit, else not ("No"), and prints that decision.
    /// </summary>
    public class CheckCredit : CustomerActivity
    {
        /// <summary>
        /// Registered as dependency properties so that CompoundCreditCheck can bind them: the sales
        /// to customer1's CustomerYtdSales and the amount to the compound's own promoted property.
        /// </summary>
        public static DependencyProperty CustomerYTDSalesProperty = DependencyProperty.Register("CustomerYTDSales", typeof(double), typeof(CheckCredit));
        public static DependencyProperty OrderAmountProperty = DependencyProperty.Register("OrderAmount", typeof(double), typeof(CheckCredit));

        /// <summary>
        /// A plain field and not a dependency property, so it cannot be the target of SetBinding.
        /// CompoundCreditCheck reaches it through its forwarding property checkCredit1_OnHold1.
        /// </summary>
        private string onHold;

        public double CustomerYTDSales
        {
            get { return (double)GetValue(CustomerYTDSalesProperty); }
            set { SetValue(CustomerYTDSalesProperty, value); }
        }

        public double OrderAmount
        {
            get { return (double)GetValue(OrderAmountProperty); }
            set { SetValue(OrderAmountProperty, value); }
        }

        public string OnHold
        {
            get { return onHold; }
            set { onHold = value; }
        }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            // The comparison is strict. For example, 4000 + 1500 = 5500 against a limit of 5000
            // gives "Yes", while 3500 + 1500 = 5000 against 5000 gives "No".
            OnHold = CustomerYTDSales + OrderAmount > CustomerCreditLimit ? "Yes" : "No";
            Console.WriteLine("Credit check: customer {0} ({1}) is {2}on hold.", CustomerNumber, CustomerName, OnHold == "Yes" ? "" : "not ");
            return ActivityExecutionStatus.Closed;
        }
    }
}
