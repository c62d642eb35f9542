/*
 * Drives a workflow whose children each wait on queued input. Main registers the two services that
 * feed lookup's children and passes the customer number argument into the workflow's
 * CustomerNumber. On the first idle it enqueues a number on the queue named basicQueued. The
 * workflow runs basicQueued, then lookup's two children, then eventDriven with a fixed number,
 * then a listen in which eventDrivenInBranch races a ten-second delay. Main blocks until the
 * instance completes or terminates.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using CustomQueuedActivities;

namespace CustomQueuedExample
{
    /// <summary>
    /// Holds each of the custom queued activities, the two that services feed inside a composite of
    /// its own, the last one at the head of an EventDriven branch.
    /// </summary>
    public sealed class QueuedWorkflow : SequentialWorkflowActivity
    {
        /// <summary>
        /// A dependency property so that fromTypedService can bind to it. CreateWorkflow sets it
        /// from the "CustomerNumber" entry in the workflow arguments.
        /// </summary>
        public static DependencyProperty CustomerNumberProperty = DependencyProperty.Register("CustomerNumber", typeof(string), typeof(QueuedWorkflow));

        private BasicQueued basicQueued;
        private CustomerLookup lookup;
        private CustomerQueuedFromServiceActivity fromService;
        private CustomerQueuedFromTypedServiceActivity fromTypedService;
        private CustomerEventDrivenActivity eventDriven;
        /// <summary>
        /// The listen completes with whichever branch's first activity finishes first, and the
        /// other branch is cancelled.
        /// </summary>
        private ListenActivity listen;
        private EventDrivenActivity customerBranch;
        private CustomerEventDrivenActivity eventDrivenInBranch;
        private EventDrivenActivity timeoutBranch;
        private DelayActivity timeout;
        private CodeActivity timedOut;

        public QueuedWorkflow()
        {
            InitializeComponent();
        }

        /// <summary>The customer that fromTypedService looks up.</summary>
        public string CustomerNumber
        {
            get { return (string)GetValue(CustomerNumberProperty); }
            set { SetValue(CustomerNumberProperty, value); }
        }

        /// <summary>
        /// Runs only if the ten-second delay wins the listen.
        /// </summary>
        private void timedOut_ExecuteCode(object sender, EventArgs e)
        {
            Console.WriteLine("No customer came before the timeout.");
        }

        /// <summary>
        /// fromTypedService's binding names "QueuedWorkflow", which resolves because the same Name
        /// is assigned at the end. eventDriven and eventDrivenInBranch get literal customer numbers
        /// instead of bindings.
        /// </summary>
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            ActivityBind customerNumberBind = new ActivityBind();
            this.basicQueued = new BasicQueued();
            this.lookup = new CustomerLookup();
            this.fromService = new CustomerQueuedFromServiceActivity();
            this.fromTypedService = new CustomerQueuedFromTypedServiceActivity();
            this.eventDriven = new CustomerEventDrivenActivity();
            this.listen = new ListenActivity();
            this.customerBranch = new EventDrivenActivity();
            this.eventDrivenInBranch = new CustomerEventDrivenActivity();
            this.timeoutBranch = new EventDrivenActivity();
            this.timeout = new DelayActivity();
            this.timedOut = new CodeActivity();
            this.basicQueued.Name = "basicQueued";
            this.fromService.Name = "fromService";
            customerNumberBind.Name = "QueuedWorkflow";
            customerNumberBind.Path = "CustomerNumber";
            this.fromTypedService.Name = "fromTypedService";
            this.fromTypedService.SetBinding(CustomerQueuedFromTypedServiceActivity.CustomerNumberProperty, customerNumberBind);
            this.lookup.Activities.Add(this.fromService);
            this.lookup.Activities.Add(this.fromTypedService);
            this.lookup.Name = "lookup";
            this.eventDriven.CustomerNumber = "0002";
            this.eventDriven.Name = "eventDriven";
            this.eventDrivenInBranch.CustomerNumber = "0001";
            this.eventDrivenInBranch.Name = "eventDrivenInBranch";
            this.customerBranch.Activities.Add(this.eventDrivenInBranch);
            this.customerBranch.Name = "customerBranch";
            this.timeout.TimeoutDuration = TimeSpan.FromSeconds(10);
            this.timeout.Name = "timeout";
            this.timedOut.Name = "timedOut";
            this.timedOut.ExecuteCode += new EventHandler(this.timedOut_ExecuteCode);
            this.timeoutBranch.Activities.Add(this.timeout);
            this.timeoutBranch.Activities.Add(this.timedOut);
            this.timeoutBranch.Name = "timeoutBranch";
            this.listen.Activities.Add(this.customerBranch);
            this.listen.Activities.Add(this.timeoutBranch);
            this.listen.Name = "listen";
            this.Activities.Add(this.basicQueued);
            this.Activities.Add(this.lookup);
            this.Activities.Add(this.eventDriven);
            this.Activities.Add(this.listen);
            this.Name = "QueuedWorkflow";
            this.CanModifyActivities = false;
        }
    }

    /// <summary>
    /// A composite of the example's own, so that the activities in it have qualified names
    /// (lookup.fromService) that differ from their names.
    /// </summary>
    public sealed class CustomerLookup : SequenceActivity
    {
    }

    /// <summary>
    /// The host's part: the services that feed the activities, and the customer number that
    /// BasicQueued waits for. The first argument, if any, is the customer that fromTypedService
    /// looks up (0001 otherwise).
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            using (WorkflowRuntime workflowRuntime = new WorkflowRuntime())
            {
                AutoResetEvent waitHandle = new AutoResetEvent(false);
                // Releasing the handle lets Main leave the using block, which disposes the
                // runtime.
                workflowRuntime.WorkflowCompleted += delegate(object sender, WorkflowCompletedEventArgs e) { waitHandle.Set(); };
                // A termination also releases Main, after printing the exception's message.
                workflowRuntime.WorkflowTerminated += delegate(object sender, WorkflowTerminatedEventArgs e)
                {
                    Console.WriteLine(e.Exception.Message);
                    waitHandle.Set();
                };
                // WorkflowIdled can fire more than once, so the flag limits the enqueue to the
                // first idle. Whatever is waiting at that moment receives "0003" on the queue
                // named basicQueued.
                bool customerSent = false;
                workflowRuntime.WorkflowIdled += delegate(object sender, WorkflowEventArgs e)
                {
                    if (customerSent) return;
                    customerSent = true;
                    e.WorkflowInstance.EnqueueItem("basicQueued", "0003", null, null);
                };
                // Both services are added before the instance is created and started, so they are
                // present when lookup's children run.
                workflowRuntime.AddService(new CustomerQueuedFromService(workflowRuntime));
                workflowRuntime.AddService(new CustomerQueuedFromTypedService(workflowRuntime));

                Dictionary<string, object> workflowArguments = new Dictionary<string, object>();
                // With no arguments the number is "0001"; with "0005" as the first argument it is
                // "0005".
                workflowArguments.Add("CustomerNumber", args.Length > 0 ? args[0] : "0001");
                WorkflowInstance instance = workflowRuntime.CreateWorkflow(typeof(QueuedWorkflow), workflowArguments);
                instance.Start();
                // Blocks until one of the completion or termination handlers sets the event.
                waitHandle.WaitOne();
            }
        }
    }
}
