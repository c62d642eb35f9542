/*
 * Defines the data contract between a host application and Windows Workflow Foundation workflows
 * that handle order escalation. The host raises the interface's events to start a workflow with an
 * order number and amount, or to send a second-level approval or rejection status. Workflows call
 * the interface's methods to report a decision for an order.
 */
using System;
using System.Workflow.Activities;

namespace OrderEscalationLocalService {

    /// <summary>
    /// Event arguments raised through external data exchange must be serializable, because the
    /// runtime queues them for delivery to the workflow instance.
    /// </summary>
    [Serializable]
    public class OrderEscInitEventArgs : ExternalDataEventArgs {
        string orderNumber;
        double orderAmount;
        public string OrderNumber {
            get { return orderNumber; }
            set { orderNumber = value; }
        }
        public double OrderAmount {
            get { return orderAmount; }
            set { orderAmount = value; }
        }

        /// <summary>
        /// The instanceId passed to the base class tells the runtime which workflow instance
        /// receives the event.
        /// </summary>
        public OrderEscInitEventArgs(Guid instanceId,string number,double amount):base(instanceId)
        {
            orderNumber = number;
            orderAmount = amount;
        }
    }

    [Serializable]
    public class OrderLevel2EventArgs : ExternalDataEventArgs {

        string orderApprovalStatus;
        public string OrderApprovalStatus {
            get { return orderApprovalStatus; }
            set { orderApprovalStatus = value; }
        }

        /// <summary>
        /// The same event-argument type serves both the level 2 approval event and the level 2
        /// rejection event, so handlers tell them apart by event, not by type.
        /// </summary>
        public OrderLevel2EventArgs(Guid instanceId, string status)
            : base(instanceId) {
            orderApprovalStatus = status;
        }

    }


    /// <summary>
    /// This attribute lets workflow activities bind to the interface's methods and events through a
    /// registered service implementation.
    /// </summary>
    [ExternalDataExchange]
    public interface IOrderEscalationLocalService {

        void Approve(string status,string orderNumber);
        void Reject(string status,string orderNumber);
        void MoreInfo(string status, string orderNumber);

        event EventHandler<OrderEscInitEventArgs> OrderWorkflowInitialization;
        event EventHandler<OrderLevel2EventArgs> OrderWorkflowLevel2Approval;
        event EventHandler<OrderLevel2EventArgs> OrderWorkflowLevel2Rejection;
    }
}
