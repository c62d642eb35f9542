/*
 * Holds the customer fields that both the look-up and the credit check use. Each field is a
 * dependency property registered once, on this abstract type. Customer.CustomerNumberProperty and
 * CheckCredit.CustomerNumberProperty therefore name the same static, and CompoundCreditCheck can
 * bind the same fields on either child. Customer fills them from the database and CheckCredit
 * reads the credit limit, number and name.
 */
using System.Workflow.ComponentModel;

namespace CustomBasicActivities
{
    /// <summary>
    /// The customer's properties that the look-up fills and the credit check reads.
    /// </summary>
    public abstract class CustomerActivity : Activity
    {
        /// <summary>
        /// The owner type is CustomerActivity, so every subclass shares these registrations instead
        /// of registering its own.
        /// </summary>
        public static DependencyProperty CustomerNumberProperty = DependencyProperty.Register("CustomerNumber", typeof(string), typeof(CustomerActivity));
        public static DependencyProperty CustomerNameProperty = DependencyProperty.Register("CustomerName", typeof(string), typeof(CustomerActivity));
        public static DependencyProperty CustomerTypeProperty = DependencyProperty.Register("CustomerType", typeof(string), typeof(CustomerActivity));
        public static DependencyProperty CustomerHoldRulesProperty = DependencyProperty.Register("CustomerHoldRules", typeof(string), typeof(CustomerActivity));
        /// <summary>
        /// CheckCredit compares this limit against sales plus order with a strict greater-than.
        /// </summary>
        public static DependencyProperty CustomerCreditLimitProperty = DependencyProperty.Register("CustomerCreditLimit", typeof(double), typeof(CustomerActivity));

        /// <summary>
        /// The getters go through GetValue, so a bound property yields the value of its binding's
        /// source rather than a locally stored copy.
        /// </summary>
        public string CustomerNumber
        {
            get { return (string)GetValue(CustomerNumberProperty); }
            set { SetValue(CustomerNumberProperty, value); }
        }

        public string CustomerName
        {
            get { return (string)GetValue(CustomerNameProperty); }
            set { SetValue(CustomerNameProperty, value); }
        }

        public string CustomerType
        {
            get { return (string)GetValue(CustomerTypeProperty); }
            set { SetValue(CustomerTypeProperty, value); }
        }

        public string CustomerHoldRules
        {
            get { return (string)GetValue(CustomerHoldRulesProperty); }
            set { SetValue(CustomerHoldRulesProperty, value); }
        }

        public double CustomerCreditLimit
        {
            get { return (double)GetValue(CustomerCreditLimitProperty); }
            set { SetValue(CustomerCreditLimitProperty, value); }
        }
    }
}
