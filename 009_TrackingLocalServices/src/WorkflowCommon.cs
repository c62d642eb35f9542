/*
 * Declares the data exchange between a host and its workflows: the host raises
 * OrderWorkflowInitialization with an order number and amount for one workflow instance, and
 * workflows can call Approve or Reject back with a status.
 */
using System;
using System.Workflow.Activities;

namespace TrackingLocalServices
{
    /// <summary>
    /// Event arguments raised into a workflow must be serializable, or delivering the event fails.
    /// </summary>
    [System.Serializable]
    public class OrderInitEventArgs : ExternalDataEventArgs
    {
        private string orderNumber;
        public string OrderNumber
        {
            get
            {
                return orderNumber;
            }
            set
            {
                orderNumber = value;
            }
        }
        private double orderAmount;
        public double OrderAmount
        {
            get
            {
                return orderAmount;
            }
            set
            {
                orderAmount = value;
            }
        }

        /// <summary>
        /// The base class keeps instanceId, which names the workflow instance that receives the
        /// event.
        /// </summary>
        public OrderInitEventArgs(Guid instanceId, string number, double amount) : base(instanceId)
        {
            this.orderNumber = number;
            this.orderAmount = amount;
        }
    }

    [ExternalDataExchange]
    public interface ILocalService
    {
        void Approve(string status, string orderNumber);
        void Reject(string status, string orderNumber);
        event EventHandler<OrderInitEventArgs> OrderWorkflowInitialization;
    }
}
