/*
 * Takes one order through a two-level escalation using a local service. Main raises the
 * initialization event, and the workflow records the order number and calls MoreInfo. MoreInfo
 * prints and signals MoreInfoAsked, and only then does Main raise the approval or rejection. The
 * workflow's listen takes whichever of the two events arrives, answers with Approve or Reject, and
 * completes. Each call back to the service carries the recorded order number and a fixed status
 * text.
 */
using System;
using System.Threading;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using OrderEscalationLocalService;

namespace OrderEscalationExample
{
    /// <summary>The host's local service: prints each call that reaches it, and raises the events.</summary>
    public class OrderEscalationService : IOrderEscalationLocalService
    {
        /// <summary>
        /// Set by MoreInfo and awaited by Main. AutoResetEvent lets exactly one wait through per
        /// Set.
        /// </summary>
        public readonly AutoResetEvent MoreInfoAsked = new AutoResetEvent(false);

        /// <summary>
        /// These events are raised by Initialize and Decide. The ExternalDataExchangeService
        /// subscribes to them when the service is added, which is how the
        /// HandleExternalEventActivity instances receive them.
        /// </summary>
        public event EventHandler<OrderEscInitEventArgs> OrderWorkflowInitialization;
        public event EventHandler<OrderLevel2EventArgs> OrderWorkflowLevel2Approval;
        public event EventHandler<OrderLevel2EventArgs> OrderWorkflowLevel2Rejection;

        /// <summary>
        /// Reached through a CallExternalMethodActivity. For example, the approve call prints
        /// "Approve: order 1001 is approved at level 2."
        /// </summary>
        public void Approve(string status, string orderNumber)
        {
            Console.WriteLine("Approve: order {0} is {1}.", orderNumber, status);
        }

        public void Reject(string status, string orderNumber)
        {
            Console.WriteLine("Reject: order {0} is {1}.", orderNumber, status);
        }

        public void MoreInfo(string status, string orderNumber)
        {
            Console.WriteLine("MoreInfo: order {0} is {1}.", orderNumber, status);
            MoreInfoAsked.Set();
        }

        /// <summary>
        /// The event is raised without a null check, so the service must already be added to the
        /// exchange service, which subscribes, before this is called. The instance id routes the
        /// event to that workflow.
        /// </summary>
        public void Initialize(Guid instanceId, string orderNumber, double orderAmount)
        {
            OrderWorkflowInitialization(this, new OrderEscInitEventArgs(instanceId, orderNumber, orderAmount));
        }

        /// <summary>
        /// A single flag chooses both the event and the status text: true raises the level-2
        /// approval with "approved", and false raises the rejection with "rejected".
        /// </summary>
        public void Decide(Guid instanceId, bool approved)
        {
            (approved ? OrderWorkflowLevel2Approval : OrderWorkflowLevel2Rejection)(this, new OrderLevel2EventArgs(instanceId, approved ? "approved" : "rejected"));
        }
    }

    /// <summary>
    /// Takes an order, asks the host for more information, and waits for the level-2 approval or
    /// rejection, which it passes back.
    /// </summary>
    public sealed class EscalationWorkflow : SequentialWorkflowActivity
    {
        /// <summary>
        /// A public field rather than a dependency property. The initialized handler writes it, and
        /// each Call reads it through a binding to the path "OrderNumber".
        /// </summary>
        public string OrderNumber;

        public EscalationWorkflow()
        {
            this.CanModifyActivities = true;
            // As the first child, initialized makes the workflow wait for the initialization event
            // before it calls MoreInfo.
            HandleExternalEventActivity initialized = Handle("initialized", "OrderWorkflowInitialization");
            // The cast holds because Initialize raises this event with OrderEscInitEventArgs.
            initialized.Invoked += delegate(object sender, ExternalDataEventArgs e) { OrderNumber = ((OrderEscInitEventArgs)e).OrderNumber; };
            // The two branches below each begin with an event handler, and the first event to
            // arrive decides which reply is sent.
            ListenActivity level2 = new ListenActivity();
            level2.Name = "level2";
            level2.Activities.Add(Branch("approvedBranch", Handle("approved", "OrderWorkflowLevel2Approval"), Call("approve", "Approve", "approved at level 2")));
            level2.Activities.Add(Branch("rejectedBranch", Handle("rejected", "OrderWorkflowLevel2Rejection"), Call("reject", "Reject", "rejected at level 2")));
            this.Activities.Add(initialized);
            // MoreInfo is called between the initialization and the listen. That call is what lets
            // Main go on to raise the level-2 event.
            this.Activities.Add(Call("moreInfo", "MoreInfo", "escalated to level 2"));
            this.Activities.Add(level2);
            this.Name = "EscalationWorkflow";
            this.CanModifyActivities = false;
        }

        /// <summary>
        /// Binds the activity to the named event of the local service interface. The event name
        /// must match a member of IOrderEscalationLocalService.
        /// </summary>
        private static HandleExternalEventActivity Handle(string name, string eventName)
        {
            HandleExternalEventActivity handle = new HandleExternalEventActivity();
            handle.Name = name;
            handle.InterfaceType = typeof(IOrderEscalationLocalService);
            handle.EventName = eventName;
            return handle;
        }

        /// <summary>
        /// The binding's Name "EscalationWorkflow" must equal the workflow's Name for the order
        /// number to resolve. The status is a fixed literal that is passed as the method's status
        /// parameter.
        /// </summary>
        private static CallExternalMethodActivity Call(string name, string methodName, string status)
        {
            ActivityBind orderNumberBind = new ActivityBind();
            WorkflowParameterBinding orderNumber = new WorkflowParameterBinding();
            WorkflowParameterBinding statusValue = new WorkflowParameterBinding();
            CallExternalMethodActivity call = new CallExternalMethodActivity();
            orderNumberBind.Name = "EscalationWorkflow";
            orderNumberBind.Path = "OrderNumber";
            orderNumber.ParameterName = "orderNumber";
            orderNumber.SetBinding(WorkflowParameterBinding.ValueProperty, orderNumberBind);
            statusValue.ParameterName = "status";
            statusValue.Value = status;
            call.Name = name;
            call.InterfaceType = typeof(IOrderEscalationLocalService);
            call.MethodName = methodName;
            call.ParameterBindings.Add(orderNumber);
            call.ParameterBindings.Add(statusValue);
            return call;
        }

        /// <summary>
        /// An EventDrivenActivity expects an event activity such as a HandleExternalEventActivity
        /// as its first child, so first is the handler and then is the reply.
        /// </summary>
        private static EventDrivenActivity Branch(string name, Activity first, Activity then)
        {
            EventDrivenActivity branch = new EventDrivenActivity();
            branch.Name = name;
            branch.Activities.Add(first);
            branch.Activities.Add(then);
            return branch;
        }
    }

    /// <summary>
    /// The host's part: raises the order's initialization, then, once asked for more information,
    /// its level-2 approval, or its rejection when the first argument is "reject".
    /// </summary>
    class Program
    {
        /// <summary>
        /// Runs the host side in order: start the instance, raise initialization, wait for
        /// MoreInfo, then decide.
        /// </summary>
        static void Main(string[] args)
        {
            using (WorkflowRuntime workflowRuntime = new WorkflowRuntime())
            {
                AutoResetEvent waitHandle = new AutoResetEvent(false);
                workflowRuntime.WorkflowCompleted += delegate(object sender, WorkflowCompletedEventArgs e) { waitHandle.Set(); };
                workflowRuntime.WorkflowTerminated += delegate(object sender, WorkflowTerminatedEventArgs e)
                {
                    Console.WriteLine(e.Exception.Message);
                    waitHandle.Set();
                };
                // The exchange service is added to the runtime first, and the local service is
                // then added to it so that its events are subscribed and its methods can be
                // called.
                ExternalDataExchangeService exchangeService = new ExternalDataExchangeService();
                workflowRuntime.AddService(exchangeService);
                OrderEscalationService orderService = new OrderEscalationService();
                exchangeService.AddService(orderService);

                WorkflowInstance instance = workflowRuntime.CreateWorkflow(typeof(EscalationWorkflow));
                instance.Start();
                // Order "1001" for 2500; the amount travels in the event arguments but this
                // workflow does not read it.
                orderService.Initialize(instance.InstanceId, "1001", 2500);
                // Holds the decision until the workflow has asked for more information.
                orderService.MoreInfoAsked.WaitOne();
                // Only the exact first argument "reject" gives false and raises the rejection; any
                // other argument, or none, raises the approval.
                orderService.Decide(instance.InstanceId, !(args.Length > 0 && args[0] == "reject"));
                // Blocks until completion or termination releases the handle.
                waitHandle.WaitOne();
            }
        }
    }
}
