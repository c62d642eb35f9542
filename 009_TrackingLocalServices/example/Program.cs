/*
 * Routes one order through an amount check using a local service. Main adds OrderService to an
 * ExternalDataExchangeService, starts OrderWorkflow and raises its initialization event. The
 * workflow copies the number and amount into fields, and an IfElse picks approve or reject on the
 * amount. The chosen call comes back into OrderService, which prints it, and Main blocks until
 * completion or termination.
 */
using System;
using System.Threading;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using TrackingLocalServices;

namespace TrackingExample
{
    /// <summary>The host's local service: prints each call that reaches it, and raises the order.</summary>
    public class OrderService : ILocalService
    {
        /// <summary>
        /// The exchange service subscribes to this event when OrderService is added, and the
        /// workflow's initialized activity receives it.
        /// </summary>
        public event EventHandler<OrderInitEventArgs> OrderWorkflowInitialization;

        /// <summary>
        /// Reached by the approve call, with status "approved" and the order number taken from the
        /// workflow's field.
        /// </summary>
        public void Approve(string status, string orderNumber)
        {
            Console.WriteLine("Approve: order {0} is {1}.", orderNumber, status);
        }

        public void Reject(string status, string orderNumber)
        {
            Console.WriteLine("Reject: order {0} is {1}.", orderNumber, status);
        }

        /// <summary>
        /// The event is raised without a null check, so OrderService must be added to the exchange
        /// service before this is called. The instance id routes the event to that workflow.
        /// </summary>
        public void Initialize(Guid instanceId, string orderNumber, double orderAmount)
        {
            OrderWorkflowInitialization(this, new OrderInitEventArgs(instanceId, orderNumber, orderAmount));
        }
    }

    /// <summary>Takes an order and approves it up to 1000, else rejects it.</summary>
    public sealed class OrderWorkflow : SequentialWorkflowActivity
    {
        /// <summary>
        /// Both fields are written by the initialized handler and read later: the number by each
        /// call's binding, and the amount by the condition.
        /// </summary>
        public string OrderNumber;
        public double OrderAmount;

        public OrderWorkflow()
        {
            this.CanModifyActivities = true;
            HandleExternalEventActivity initialized = new HandleExternalEventActivity();
            initialized.Name = "initialized";
            initialized.InterfaceType = typeof(ILocalService);
            initialized.EventName = "OrderWorkflowInitialization";
            // The cast holds because Initialize raises OrderInitEventArgs.
            initialized.Invoked += delegate(object sender, ExternalDataEventArgs e)
            {
                OrderNumber = ((OrderInitEventArgs)e).OrderNumber;
                OrderAmount = ((OrderInitEventArgs)e).OrderAmount;
            };
            // The condition is evaluated when byAmount runs, after initialized, so the amount has
            // been set by then. For example, 800 and exactly 1000 approve, while 1000.01 rejects.
            CodeCondition withinLimit = new CodeCondition();
            withinLimit.Condition += delegate(object sender, ConditionalEventArgs e) { e.Result = OrderAmount <= 1000; };
            IfElseBranchActivity approveBranch = new IfElseBranchActivity();
            approveBranch.Name = "approveBranch";
            approveBranch.Condition = withinLimit;
            approveBranch.Activities.Add(Call("approve", "Approve", "approved"));
            // Having no condition, this last branch is the else and runs only when withinLimit is
            // false.
            IfElseBranchActivity rejectBranch = new IfElseBranchActivity();
            rejectBranch.Name = "rejectBranch";
            rejectBranch.Activities.Add(Call("reject", "Reject", "rejected"));
            IfElseActivity byAmount = new IfElseActivity();
            byAmount.Name = "byAmount";
            byAmount.Activities.Add(approveBranch);
            byAmount.Activities.Add(rejectBranch);
            // initialized comes first, so the workflow waits for the event before it checks the
            // amount.
            this.Activities.Add(initialized);
            this.Activities.Add(byAmount);
            this.Name = "OrderWorkflow";
            this.CanModifyActivities = false;
        }

        /// <summary>
        /// The binding's Name "OrderWorkflow" must equal the workflow's Name for the order number
        /// to resolve; the status is a fixed literal.
        /// </summary>
        private static CallExternalMethodActivity Call(string name, string methodName, string status)
        {
            ActivityBind orderNumberBind = new ActivityBind();
            WorkflowParameterBinding orderNumber = new WorkflowParameterBinding();
            WorkflowParameterBinding statusValue = new WorkflowParameterBinding();
            CallExternalMethodActivity call = new CallExternalMethodActivity();
            orderNumberBind.Name = "OrderWorkflow";
            orderNumberBind.Path = "OrderNumber";
            orderNumber.ParameterName = "orderNumber";
            orderNumber.SetBinding(WorkflowParameterBinding.ValueProperty, orderNumberBind);
            statusValue.ParameterName = "status";
            statusValue.Value = status;
            call.Name = name;
            call.InterfaceType = typeof(ILocalService);
            call.MethodName = methodName;
            call.ParameterBindings.Add(orderNumber);
            call.ParameterBindings.Add(statusValue);
            return call;
        }
    }

    /// <summary>The host's part: raises the initialization of order 2001, of 800.</summary>
    class Program
    {
        /// <summary>
        /// Sets up the exchange, starts the instance, raises the initialization and waits for the
        /// end.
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
                // The exchange service goes into the runtime before OrderService is added to it.
                ExternalDataExchangeService exchangeService = new ExternalDataExchangeService();
                workflowRuntime.AddService(exchangeService);
                OrderService orderService = new OrderService();
                exchangeService.AddService(orderService);

                WorkflowInstance instance = workflowRuntime.CreateWorkflow(typeof(OrderWorkflow));
                instance.Start();
                // 800 is at most 1000, so the approve branch runs and prints "Approve: order 2001
                // is approved."
                orderService.Initialize(instance.InstanceId, "2001", 800);
                // Blocks until the completion or termination handler sets the event.
                waitHandle.WaitOne();
            }
        }
    }
}
