/*
 * Activity that sends its CustomerNumber to CustomerQueuedFromTypedService and waits for the full
 * customer record on its own queue. Initialize creates a queue named after QualifiedName. Execute
 * attaches a QueueItemAvailable handler, starts the lookup and stays Executing. When the worker
 * thread enqueues a CustomerEventArgs, the handler dequeues it, detaches itself, deletes the
 * queue, prints each field and closes the activity.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;

namespace CustomQueuedActivities
{
    public class CustomerQueuedFromTypedServiceActivity : Activity
    {
        public CustomerQueuedFromTypedServiceActivity()
        {
            InitializeComponent();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("CustomerNumber")]
        [Category("CustomerNumber Category")]
        [Browsable(true)]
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

        public static DependencyProperty CustomerNumberProperty = System.Workflow.ComponentModel.DependencyProperty.Register("CustomerNumber", typeof(string), typeof(CustomerQueuedFromTypedServiceActivity));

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
            // The handler is attached before the request is made, so the reply cannot arrive
            // unnoticed.
            queue.QueueItemAvailable += new EventHandler<QueueEventArgs>(q_QueueItemAvailable);

            CustomerQueuedFromTypedService customerService = executionContext.GetService<CustomerQueuedFromTypedService>();
            // Sends CustomerNumber as the lookup key; the service answers with a CustomerEventArgs
            // in the queue named QualifiedName.
            customerService.GetCustomerCalledFromActivity(this.QualifiedName, this.CustomerNumber);

            return ActivityExecutionStatus.Executing;
        }

        private void q_QueueItemAvailable(object sender, QueueEventArgs e)
        {
            ActivityExecutionContext executionContext = sender as ActivityExecutionContext;
            WorkflowQueuingService queueService = executionContext.GetService<WorkflowQueuingService>();
            // The queue is looked up under QualifiedName, the name it was created under.
            WorkflowQueue queue = queueService.GetWorkflowQueue(this.QualifiedName);

            // The cast relies on the service enqueueing CustomerEventArgs. A lookup that matches
            // no row still produces an object, with a null name and zero amounts.
            CustomerEventArgs customerEventArgs = (CustomerEventArgs)queue.Dequeue();
            // Removes the handler that Execute added; a new delegate for the same method and
            // target compares equal to it.
            queue.QueueItemAvailable -= new EventHandler<QueueEventArgs>(q_QueueItemAvailable);
            // The queue is deleted once its single reply has been read.
            queueService.DeleteWorkflowQueue(this.QualifiedName);

            Console.WriteLine("The customber is: " + customerEventArgs.CustomerName);
            Console.WriteLine("The credit limit is: " + customerEventArgs.CustomerCreditLimit);
            Console.WriteLine("The customer type is: " + customerEventArgs.CustomerType);
            Console.WriteLine("The ytd sales are: " + customerEventArgs.CustomerYtdSales);
            Console.WriteLine("The customer hold rule is: " + customerEventArgs.CustomerHoldRules);

            // Closing here completes the Execute that returned Executing, after the record is read
            // and the queue is removed.
            executionContext.CloseActivity();
        }

        [DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.Name = "CustomerQueuedFromTypedServiceActivity";
        }
    }
}
