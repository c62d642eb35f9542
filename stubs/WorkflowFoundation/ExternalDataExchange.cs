// Part of the stand-in for Windows Workflow Foundation 3.x: local services (external data exchange).
using System.Linq;
using System.Reflection;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;

namespace System.Workflow.Activities
{
    /// <summary>
    /// Carries only the instance id; the library's class also has Identity, WaitForIdle, WorkItem
    /// and WorkHandler, and more constructors.
    /// </summary>
    [Serializable]
    public class ExternalDataEventArgs : EventArgs
    {
        public ExternalDataEventArgs(Guid instanceId)
        {
            InstanceId = instanceId;
        }

        public Guid InstanceId { get; set; }
    }

    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class ExternalDataExchangeAttribute : Attribute
    {
    }

    /// <summary>
    /// Posts each event that a local service raises to the instance that its arguments name, on a
    /// queue named for the interface and the event.
    /// </summary>
    public class ExternalDataExchangeService
    {
        internal WorkflowRuntime Runtime;

        public void AddService(object service)
        {
            Runtime.AddService(service);
            foreach (Type contract in service.GetType().GetInterfaces().Where(type => type.IsDefined(typeof(ExternalDataExchangeAttribute), false)))
                foreach (EventInfo exchanged in contract.GetEvents())
                {
                    EventRelay relay = new EventRelay { Runtime = Runtime, QueueName = QueueName(contract, exchanged.Name) };
                    exchanged.AddEventHandler(service, Delegate.CreateDelegate(exchanged.EventHandlerType, relay, typeof(EventRelay).GetMethod(nameof(EventRelay.Raise))));
                }
        }

        internal static string QueueName(Type contract, string eventName)
        {
            return contract.FullName + "." + eventName;
        }

        private sealed class EventRelay
        {
            public WorkflowRuntime Runtime;
            public string QueueName;

            public void Raise(object sender, ExternalDataEventArgs e)
            {
                Runtime.GetWorkflow(e.InstanceId).EnqueueItem(QueueName, e, null, null);
            }
        }
    }

    public sealed class HandleExternalEventActivity : Activity, IEventActivity, IActivityEventListener<QueueEventArgs>
    {
        public HandleExternalEventActivity()
        {
            ParameterBindings = new WorkflowParameterBindingCollection(this);
        }

        public Type InterfaceType { get; set; }
        public string EventName { get; set; }
        public WorkflowParameterBindingCollection ParameterBindings { get; }

        public event EventHandler<ExternalDataEventArgs> Invoked;

        public IComparable QueueName
        {
            get { return ExternalDataExchangeService.QueueName(InterfaceType, EventName); }
        }

        protected internal override void Initialize(IServiceProvider provider)
        {
            WorkflowQueuingService queues = (WorkflowQueuingService)provider.GetService(typeof(WorkflowQueuingService));
            if (!queues.Exists(QueueName))
                queues.CreateWorkflowQueue(QueueName, false);
        }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            WorkflowQueue queue = executionContext.GetService<WorkflowQueuingService>().GetWorkflowQueue(QueueName);
            if (queue.Count == 0)
            {
                queue.RegisterForQueueItemAvailable(this);
                return ActivityExecutionStatus.Executing;
            }
            ExternalDataEventArgs e = (ExternalDataEventArgs)queue.Dequeue();
            if (ParameterBindings["e"] != null)
                ParameterBindings["e"].Value = e;
            Invoked?.Invoke(this, e);
            return ActivityExecutionStatus.Closed;
        }

        public void Subscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            parentContext.GetService<WorkflowQueuingService>().GetWorkflowQueue(QueueName).RegisterForQueueItemAvailable(parentEventHandler);
        }

        public void Unsubscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            parentContext.GetService<WorkflowQueuingService>().GetWorkflowQueue(QueueName).UnregisterForQueueItemAvailable(parentEventHandler);
        }

        void IActivityEventListener<QueueEventArgs>.OnEvent(object sender, QueueEventArgs e)
        {
            ActivityExecutionContext context = (ActivityExecutionContext)sender;
            Unsubscribe(context, this);
            if (Execute(context) == ActivityExecutionStatus.Closed)
                context.CloseActivity();
        }
    }

    public sealed class CallExternalMethodActivity : Activity
    {
        public CallExternalMethodActivity()
        {
            ParameterBindings = new WorkflowParameterBindingCollection(this);
        }

        public Type InterfaceType { get; set; }
        public string MethodName { get; set; }
        public WorkflowParameterBindingCollection ParameterBindings { get; }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            MethodInfo method = InterfaceType.GetMethod(MethodName);
            // The return value is dropped and no MethodInvoking event is raised; the library's
            // activity raises MethodInvoking before the call and writes the result to the
            // (ReturnValue) binding.
            method.Invoke(executionContext.GetService(InterfaceType), ParameterBindings.ValuesFor(method));
            return ActivityExecutionStatus.Closed;
        }
    }
}
