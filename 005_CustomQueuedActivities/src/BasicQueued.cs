/*
 * Waits for a single item on a workflow queue named after the activity's QualifiedName and stores
 * the item as CustomerNumber. Initialize creates the queue. Execute attaches a handler and leaves
 * the activity running. The handler dequeues the item, prints it and closes the activity, and
 * Uninitialize deletes the queue. Nothing in this class enqueues anything, so the item has to come
 * from code that calls EnqueueItem with the same queue name.
 */
using System;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;

namespace CustomQueuedActivities
{
    /// <summary>
    /// As a SequenceActivity, its child list holds the fault handlers and cancellation handler
    /// activities that InitializeComponent adds.
    /// </summary>
    public class BasicQueued: SequenceActivity
    {
        private CancellationHandlerActivity cancellationHandlerActivity1;
        private FaultHandlersActivity faultHandlersActivity1;

        public BasicQueued()
        {
            InitializeComponent();
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("CustomerNumber Category")]
        [System.ComponentModel.Description("CustomerNumber")]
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

        /// <summary>
        /// CustomerNumber reads and writes through this registered property with GetValue and
        /// SetValue rather than through a plain field.
        /// </summary>
        public static DependencyProperty CustomerNumberProperty = System.Workflow.ComponentModel.DependencyProperty.Register("CustomerNumber", typeof(string), typeof(BasicQueued));

        protected override void Initialize(IServiceProvider provider)
        {
            base.Initialize(provider);
            WorkflowQueuingService queueService = (WorkflowQueuingService)provider.GetService(typeof(WorkflowQueuingService));

            // The queue is created here, before Execute runs, so an item enqueued early waits in
            // the queue. The second argument makes the queue transactional.
            queueService.CreateWorkflowQueue(this.QualifiedName, true);
        }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            WorkflowQueuingService queueService = executionContext.GetService<WorkflowQueuingService>();
            WorkflowQueue queue = queueService.GetWorkflowQueue(this.QualifiedName);
            queue.QueueItemAvailable += new EventHandler<QueueEventArgs>(q_QueueItemAvailable);
            // Returning Executing keeps the activity open. It completes only when the handler
            // below calls CloseActivity.
            return ActivityExecutionStatus.Executing;
        }

        private void q_QueueItemAvailable(object sender, QueueEventArgs e)
        {
            // The sender is treated as this activity's execution context, which is used both to
            // find the queue and to close the activity.
            ActivityExecutionContext executionContext = sender as ActivityExecutionContext;
            WorkflowQueuingService queueService = executionContext.GetService<WorkflowQueuingService>();
            WorkflowQueue queue = queueService.GetWorkflowQueue(QualifiedName);
            // Dequeue takes the oldest item, and ToString turns whatever object was enqueued into
            // the stored number; for example, an int 42 becomes "42".
            this.CustomerNumber = queue.Dequeue().ToString();
            Console.WriteLine("The customer number is " + this.CustomerNumber);
            executionContext.CloseActivity();
        }

        protected override void Uninitialize(IServiceProvider provider)
        {
            base.Uninitialize(provider);
            WorkflowQueuingService queueService = (WorkflowQueuingService)provider.GetService(typeof(WorkflowQueuingService));
            // Removes the queue that Initialize created, using the same QualifiedName.
            queueService.DeleteWorkflowQueue(this.QualifiedName);

        }

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            this.cancellationHandlerActivity1 = new CancellationHandlerActivity();
            this.faultHandlersActivity1 = new FaultHandlersActivity();
            this.cancellationHandlerActivity1.Name = "cancellationHandlerActivity1";
            this.faultHandlersActivity1.Name = "faultHandlersActivity1";
            this.Activities.Add(this.faultHandlersActivity1);
            this.Activities.Add(this.cancellationHandlerActivity1);
            this.Name = "BasicQueued";
            this.CanModifyActivities = false;
        }

    }
}
