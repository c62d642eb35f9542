/*
 * Host-side service that answers an activity's request on a thread-pool thread. It does so by
 * enqueueing a fixed customer-number string into the named queue of the calling workflow instance,
 * found by the id captured when the request was made.
 */
using System;
using System.Threading;
using System.Workflow.Runtime;
using System.Workflow.ComponentModel;

namespace CustomQueuedActivities
{
    public class CustomerQueuedFromService
    {
        private WorkflowRuntime runtime;

        public CustomerQueuedFromService(WorkflowRuntime runtime)
        { 
            this.runtime = runtime;
        }

        public void GetCustomerCalledFromActivity(IComparable resultQueueName)
        {
            // WorkflowInstanceId is read here, on the workflow's own thread, and carried in
            // CustomerState, because the worker thread runs outside the workflow.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetCustomerOnWorkerThread), new CustomerState(WorkflowEnvironment.WorkflowInstanceId, resultQueueName));
        }

        private void GetCustomerOnWorkerThread(object state)
        {

            String customerNumber = "0001 from service";

            CustomerState customerState = state as CustomerState;
            WorkflowInstance instance = runtime.GetWorkflow(customerState.instanceId);
            // EnqueueItem targets the queue name the activity passed in, so that queue must
            // already exist in the instance.
            instance.EnqueueItem(customerState.resultQueueName, customerNumber, null, null);

        }

        /// <summary>
        /// Pairs the instance id with the reply queue name for the worker callback.
        /// </summary>
        private class CustomerState
        {
            public Guid instanceId;
            public IComparable resultQueueName;

            public CustomerState(Guid instanceId, IComparable resultQueueName)
            {
                this.instanceId = instanceId;
                this.resultQueueName = resultQueueName;
            }
        }

    }
}
