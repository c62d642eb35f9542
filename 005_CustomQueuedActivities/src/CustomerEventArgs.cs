/*
 * Carries one customer record, which the typed service fills from a GetCustomer row and the
 * customer activities read after dequeuing it.
 */
using System;

namespace CustomQueuedActivities
{
    /// <summary>
    /// Marked Serializable so instances can be serialized with workflow state while they sit in a
    /// queue. The internal constructor means only this assembly creates them.
    /// </summary>
    [Serializable]
    public class CustomerEventArgs : EventArgs
    {

        public String CustomerNumber;
        public String CustomerName;
        public Double CustomerCreditLimit;
        public String CustomerType;
        public Double CustomerYtdSales;
        public String CustomerHoldRules;

        internal CustomerEventArgs(String customerNumber, String customerName, Double customerCreditLimit,
            String customerType, Double customerYtdSales, String customerHoldRules)
        {
            CustomerNumber = customerNumber;
            CustomerName = customerName;
            CustomerCreditLimit = customerCreditLimit;
            CustomerType = customerType;
            CustomerYtdSales = customerYtdSales;
            CustomerHoldRules = customerHoldRules;
        }
    }
}
