/*
 * Fetches a customer record through CustomerQueuedFromTypedService and can run either on its own
 * or as the event an enclosing event-driven parent waits on. Used alone, Execute finds no queue
 * yet, subscribes itself as listener and stays Executing, and OnEvent later consumes the reply and
 * closes the activity. As an event, the parent calls Subscribe with its own listener first; once
 * the reply has arrived, Execute consumes it directly and returns Closed. Both paths go through
 * DoSubscribe, which creates the queue, registers the listener and starts the lookup.
 * ProcessQueueItem reads the reply, unregisters this activity and deletes the queue.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;

namespace CustomQueuedActivities
{
    public class CustomerEventDrivenActivity : Activity, IEventActivity, IActivityEventListener<QueueEventArgs>
    {
        /// <summary>
        /// Set from QualifiedName in Initialize and used as the queue name for every create, lookup
        /// and delete below.
        /// </summary>
        private IComparable queueName;

        public CustomerEventDrivenActivity()
        {
            InitializeComponent();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(true)]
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

        public static DependencyProperty CustomerNumberProperty = 
            System.Workflow.ComponentModel.DependencyProperty.Register("CustomerNumber", typeof(string), typeof(CustomerEventDrivenActivity));

        protected override void Initialize(IServiceProvider provider)
        {
            queueName = QualifiedName;
        }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            // The queue is created only in DoSubscribe, so when Execute runs alone
            // ProcessQueueItem finds no queue and returns false. After a parent subscription whose
            // reply has arrived, the item is consumed here and the activity closes at once.
            if (ProcessQueueItem(executionContext))
            {
                Console.WriteLine("EventDriven-enabled, Execute method: Returned true from ProcessQueueItem.");
                return ActivityExecutionStatus.Closed;
            }

            Console.WriteLine("Standard queued, Execute method activity made it past check for EventDriven.");
            // Registers the activity itself as the listener, so the reply arrives through OnEvent
            // below.
            this.DoSubscribe(executionContext, this);
            return ActivityExecutionStatus.Executing;
        }

        [Browsable(false)]
        public IComparable QueueName
        {
            get { return queueName; }
        }

        /// <summary>
        /// This is the IEventActivity entry point: the parent passes its own listener, and the
        /// lookup starts before this activity's Execute is called.
        /// </summary>
        public void Subscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            Console.WriteLine("EventDriven permutation in IEventActivity.Subscribe");
            this.DoSubscribe(parentContext, parentEventHandler);
        }

        public void Unsubscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            Console.WriteLine("Unsubscribe called for EventDriven permutation");
            this.DoUnsubscribe(parentContext, parentEventHandler);
        }

        private bool DoSubscribe(ActivityExecutionContext executionContext, IActivityEventListener<QueueEventArgs> listener)
        {
            Console.WriteLine("In DoSubscribe: Both permutations should call.");
            // The queue is created and the listener registered before the service call, so the
            // queue exists by the time the worker thread enqueues the reply.
            WorkflowQueue queue = this.CreateQueue(executionContext);
            queue.RegisterForQueueItemAvailable(listener);

            CustomerQueuedFromTypedService customerService = executionContext.GetService<CustomerQueuedFromTypedService>();
            customerService.GetCustomerCalledFromActivity(this.QualifiedName, this.CustomerNumber);
            // Always returns true.
            return true;
        }

        private void DoUnsubscribe(ActivityExecutionContext context, IActivityEventListener<QueueEventArgs> listener)
        {
            WorkflowQueuingService queueService = context.GetService<WorkflowQueuingService>();
            // Looks the queue up by name, so the queue has to exist when this runs.
            WorkflowQueue queue = queueService.GetWorkflowQueue(this.QueueName);
            queue.UnregisterForQueueItemAvailable(listener);
        }

        void IActivityEventListener<QueueEventArgs>.OnEvent(object sender, QueueEventArgs e)
        {
            Console.WriteLine("In OnQueueItemAvailable in both cases.");

            // Items are processed only while the activity is Executing. In any other state the
            // notification is ignored and the item stays in the queue.
            if (ExecutionStatus == ActivityExecutionStatus.Executing)
            {
                ActivityExecutionContext context = sender as ActivityExecutionContext;
                if (ProcessQueueItem(context))
                {
                    context.CloseActivity();
                }
            }
        }

        private bool ProcessQueueItem(ActivityExecutionContext executionContext)
        {
            Console.WriteLine("In ProcessQueueItem");
            WorkflowQueuingService queueService = executionContext.GetService<WorkflowQueuingService>();
            // Returns false when the queue has not been created yet or is empty, as in a
            // standalone Execute before any subscription.
            if (!queueService.Exists(QueueName))
            {
                return false;
            }
            WorkflowQueue queue = queueService.GetWorkflowQueue(QueueName);
            if (queue.Count == 0)
            {
                return false;
            }
            // The cast expects the CustomerEventArgs that the typed service enqueues; any other
            // item type throws InvalidCastException.
            CustomerEventArgs customerEventArgs = (CustomerEventArgs)queue.Dequeue();

            Console.WriteLine("The customber is: " + customerEventArgs.CustomerName);
            Console.WriteLine("The credit limit is: " + customerEventArgs.CustomerCreditLimit);
            Console.WriteLine("The customer type is: " + customerEventArgs.CustomerType);
            Console.WriteLine("The ytd sales are: " + customerEventArgs.CustomerYtdSales);
            Console.WriteLine("The customer hold rule is: " + customerEventArgs.CustomerHoldRules);

            // Once the item is consumed, this activity's own listener is removed and the queue is
            // deleted, so a later lookup by the same name finds nothing.
            this.DoUnsubscribe(executionContext, this);
            this.DeleteQueue(executionContext);
            return true;
        }

        private WorkflowQueue CreateQueue(ActivityExecutionContext context)
        {
            Console.WriteLine("CreateQueue");
            WorkflowQueuingService queueService = context.GetService<WorkflowQueuingService>();
            // Creates the queue only if it is absent, so a repeated subscribe reuses the existing
            // queue instead of colliding on a duplicate name.
            if (!queueService.Exists(QueueName))
            {
                queueService.CreateWorkflowQueue(this.QueueName, true);
            }
            return queueService.GetWorkflowQueue(QueueName);
        }

        private void DeleteQueue(ActivityExecutionContext context)
        {
            Console.WriteLine("DeleteQueue");
            WorkflowQueuingService queueService = context.GetService<WorkflowQueuingService>();
            queueService.DeleteWorkflowQueue(this.QueueName);
        }

        [DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "CustomerEventDrivenActivity";
        }
    }
}
