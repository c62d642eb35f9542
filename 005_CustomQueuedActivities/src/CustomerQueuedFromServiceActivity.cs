/*
 * Activity that asks CustomerQueuedFromService for a customer number and waits for the answer on
 * its own queue. Initialize creates a queue named after QualifiedName. Execute attaches a
 * QueueItemAvailable handler, hands that queue name to the service and stays Executing. When the
 * service's worker thread enqueues the string, the handler stores it in CustomerNumber, detaches
 * itself, deletes the queue, prints the value and closes the activity.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;
using System.Workflow.Activities;

namespace CustomQueuedActivities
{
    public class CustomerQueuedFromServiceActivity : Activity
    {
        /// <summary>
        /// Stores a WorkflowServiceAttributes value under ReceiveActivity's attached property, with
        /// its name and configuration name both set from this activity's name.
        /// </summary>
        [DebuggerNonUserCode]
        private void InitializeComponent()
        {
            WorkflowServiceAttributes wfsa = new WorkflowServiceAttributes();
            wfsa.ConfigurationName = "CustomQueuedActivities.CustomerQueuedFromServiceActivity";
            wfsa.Name = "CustomerQueuedFromServiceActivity";

            this.Name = "CustomerQueuedFromServiceActivity";
            this.SetValue(ReceiveActivity.WorkflowServiceAttributesProperty, wfsa);

        }

        public CustomerQueuedFromServiceActivity()
        {
            InitializeComponent();
        }

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("CustomerNumber")]
        [Category("CustomerNumber Category")]
        public string CustomerNumber
        {
            get
            {
                return ((string)(this.GetValue(CustomerNumberProperty)));
            }
            set
            {
                this.SetValue(CustomerNumberProperty, value);
            }
        }

        public static DependencyProperty CustomerNumberProperty = System.Workflow.ComponentModel.DependencyProperty.Register("CustomerNumber", typeof(string), typeof(CustomerQueuedFromServiceActivity));

        protected override void Initialize(IServiceProvider provider)
        {
            base.Initialize(provider);
            WorkflowQueuingService queueService = (WorkflowQueuingService)provider.GetService(typeof(WorkflowQueuingService));

            // need to create a queue for local communication service to return the information for this instance
            queueService.CreateWorkflowQueue(this.QualifiedName, true);
        }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            WorkflowQueuingService queueService = executionContext.GetService<WorkflowQueuingService>();
            WorkflowQueue queue = queueService.GetWorkflowQueue(this.QualifiedName);
            // The handler is attached before the service is asked, so a reply that arrives quickly
            // still raises it.
            queue.QueueItemAvailable += new EventHandler<QueueEventArgs>(q_QueueItemAvailable);

            CustomerQueuedFromService customerService = executionContext.GetService<CustomerQueuedFromService>();
            // Passes QualifiedName as the reply queue name, and the service enqueues its string
            // there from a worker thread.
            customerService.GetCustomerCalledFromActivity(this.QualifiedName);

            // Stays Executing until the handler calls CloseActivity.
            return ActivityExecutionStatus.Executing;
        }

        private void q_QueueItemAvailable(object sender, QueueEventArgs e)
        {
            ActivityExecutionContext executionContext = sender as ActivityExecutionContext;
            WorkflowQueuingService queueService = executionContext.GetService<WorkflowQueuingService>();
            // Looked up under QualifiedName, the name it was created under in Initialize.
            WorkflowQueue queue = queueService.GetWorkflowQueue(this.QualifiedName);

            // The service enqueues a string, so ToString returns it unchanged.
            this.CustomerNumber = queue.Dequeue().ToString();
            // A new delegate for the same method and target compares equal to the one added in
            // Execute, so this line removes that handler.
            queue.QueueItemAvailable -= new EventHandler<QueueEventArgs>(q_QueueItemAvailable);
            // The queue is deleted once its single reply has been read.
            queueService.DeleteWorkflowQueue(this.QualifiedName);

            Console.WriteLine("The customer number retrieved from the service is" + this.CustomerNumber);
            // Closes the activity only after the value is stored and the queue is cleaned up.
            executionContext.CloseActivity();
        }
    }
}
