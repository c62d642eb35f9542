/*
 * Declares serializable event arguments that pair a workflow instance id with a message, and an
 * external data exchange interface through which workflows can call Approve.
 */
using System;
using System.Workflow.Activities;

namespace EventHandlingLocalServices
{
    [Serializable()]
    public class EventHandlingEventArgs : ExternalDataEventArgs
    {
        private string message;

        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// The base constructor stores the id of the workflow instance these arguments are meant
        /// for.
        /// </summary>
        public EventHandlingEventArgs(Guid instanceId, string message)
            : base(instanceId)
        {
            this.message = message;
        }
    }

    [ExternalDataExchange]
    public interface EventHandlingLocalService
    {
        void Approve(string message);
    }
}
