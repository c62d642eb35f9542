// Part of the stand-in for Windows Workflow Foundation 3.x: workflow services over WCF (the workflow
// parts of .NET 3.5), on Mono's own System.ServiceModel.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;

namespace System.Workflow.Activities
{
    public class WorkflowServiceAttributes
    {
        public string ConfigurationName { get; set; }
        public string Name { get; set; }
    }

    public class TypedOperationInfo
    {
        public Type ContractType { get; set; }
        public string Name { get; set; }
    }

    public class ChannelToken
    {
        public string EndpointName { get; set; }
        public string Name { get; set; }
        public string OwnerActivityName { get; set; }
    }

    /// <summary>
    /// Takes a call from its queue, runs its children, and answers with its (ReturnValue) binding.
    /// </summary>
    public sealed class ReceiveActivity : SequenceActivity, IActivityEventListener<QueueEventArgs>
    {
        public static readonly DependencyProperty WorkflowServiceAttributesProperty = DependencyProperty.Register("WorkflowServiceAttributes", typeof(WorkflowServiceAttributes), typeof(ReceiveActivity));

        private WorkflowCall call;

        public ReceiveActivity()
        {
            ParameterBindings = new WorkflowParameterBindingCollection(this);
        }

        public TypedOperationInfo ServiceOperationInfo { get; set; }
        public bool CanCreateInstance { get; set; }
        public WorkflowParameterBindingCollection ParameterBindings { get; }

        protected internal override void Initialize(IServiceProvider provider)
        {
            WorkflowCall.CreateQueue(this, provider);
        }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            call = WorkflowCall.Receive(executionContext, this, ParameterBindings);
            return call == null ? ActivityExecutionStatus.Executing : base.Execute(executionContext);
        }

        internal override void OnClosing()
        {
            call.Answer(new[] { ParameterBindings["(ReturnValue)"].Value });
        }

        void IActivityEventListener<QueueEventArgs>.OnEvent(object sender, QueueEventArgs e)
        {
            WorkflowCall.OnEvent(this, (ActivityExecutionContext)sender);
        }
    }

    public sealed class SendActivity : Activity
    {
        public SendActivity()
        {
            ParameterBindings = new WorkflowParameterBindingCollection(this);
        }

        public ChannelToken ChannelToken { get; set; }
        public TypedOperationInfo ServiceOperationInfo { get; set; }
        public WorkflowParameterBindingCollection ParameterBindings { get; }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            Type contract = ServiceOperationInfo.ContractType;
            // A channel factory is built and closed for every send; the library keeps the channel
            // for a ChannelToken and reuses it across sends that name the same token.
            ChannelFactory factory = (ChannelFactory)Activator.CreateInstance(typeof(ChannelFactory<>).MakeGenericType(contract), ChannelToken.EndpointName);
            object channel = factory.GetType().GetMethod("CreateChannel", Type.EmptyTypes).Invoke(factory, null);
            MethodInfo operation = contract.GetMethod(ServiceOperationInfo.Name);
            ParameterBindings["(ReturnValue)"].Value = operation.Invoke(channel, ParameterBindings.ValuesFor(operation));
            factory.Close();
            return ActivityExecutionStatus.Closed;
        }
    }

    /// <summary>
    /// A call from outside that starts a new instance of a workflow, is handed to one of its
    /// receiving activities through that activity's queue, and waits for the workflow's answer.
    /// </summary>
    internal sealed class WorkflowCall
    {
        private readonly ManualResetEvent answered = new ManualResetEvent(false);
        private Dictionary<string, object> inputs;
        private object[] results;
        private Exception fault;

        public static object[] Invoke(WorkflowRuntime runtime, Type workflowType, Func<Activity, bool> isReceiver, MethodInfo method, object[] inputs)
        {
            // Every call starts a new instance, and CanCreateInstance is never read; the library
            // sends calls that carry a context to the instance they name and creates an instance
            // only through receive activities with CanCreateInstance set.
            WorkflowInstance instance = runtime.CreateWorkflow(workflowType);
            Activity receiver = instance.GetWorkflowDefinition().Descendants().First(isReceiver);
            WorkflowCall call = new WorkflowCall();
            call.inputs = method.GetParameters().Where(parameter => !parameter.IsOut).Zip(inputs, (parameter, value) => new { parameter.Name, value }).ToDictionary(input => input.Name, input => input.value);
            EventHandler<WorkflowTerminatedEventArgs> terminated = (sender, e) =>
            {
                if (e.WorkflowInstance == instance)
                    call.Fail(e.Exception);
            };
            runtime.WorkflowTerminated += terminated;
            instance.Start();
            instance.EnqueueItem(receiver.QualifiedName, call, null, null);
            call.answered.WaitOne();
            runtime.WorkflowTerminated -= terminated;
            if (call.fault != null)
                throw call.fault;
            return call.results;
        }

        public void Answer(object[] results)
        {
            this.results = results;
            answered.Set();
        }

        public void Fail(Exception fault)
        {
            this.fault = fault;
            answered.Set();
        }

        public static void CreateQueue(Activity receiver, IServiceProvider provider)
        {
            ((WorkflowQueuingService)provider.GetService(typeof(WorkflowQueuingService))).CreateWorkflowQueue(receiver.QualifiedName, false);
        }

        /// <summary>
        /// Takes the call from the receiver's queue and sets its inputs on the bindings; when none
        /// has come yet, the receiver listens for it and null is answered.
        /// </summary>
        public static WorkflowCall Receive(ActivityExecutionContext context, Activity receiver, WorkflowParameterBindingCollection bindings)
        {
            WorkflowQueue queue = context.GetService<WorkflowQueuingService>().GetWorkflowQueue(receiver.QualifiedName);
            IActivityEventListener<QueueEventArgs> listener = (IActivityEventListener<QueueEventArgs>)receiver;
            if (queue.Count == 0)
            {
                queue.RegisterForQueueItemAvailable(listener);
                return null;
            }
            queue.UnregisterForQueueItemAvailable(listener);
            WorkflowCall call = (WorkflowCall)queue.Dequeue();
            foreach (KeyValuePair<string, object> input in call.inputs)
                bindings[input.Key].Value = input.Value;
            return call;
        }

        public static void OnEvent(Activity receiver, ActivityExecutionContext context)
        {
            if (receiver.Execute(context) == ActivityExecutionStatus.Closed)
                context.CloseActivity();
        }
    }
}

namespace System.ServiceModel.Description
{
    /// <summary>
    /// Dispatches each operation of the service to a new instance of the workflow.
    /// </summary>
    public class WorkflowRuntimeBehavior : IServiceBehavior, IInstanceProvider
    {
        private readonly Type workflowType;

        internal WorkflowRuntimeBehavior(Type workflowType)
        {
            this.workflowType = workflowType;
        }

        public WorkflowRuntime WorkflowRuntime { get; } = new WorkflowRuntime();

        public void AddBindingParameters(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase, Collection<ServiceEndpoint> endpoints, BindingParameterCollection bindingParameters)
        {
        }

        public void ApplyDispatchBehavior(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
            foreach (ChannelDispatcher channelDispatcher in serviceHostBase.ChannelDispatchers)
                foreach (EndpointDispatcher endpoint in channelDispatcher.Endpoints)
                {
                    endpoint.DispatchRuntime.InstanceProvider = this;
                    foreach (DispatchOperation operation in endpoint.DispatchRuntime.Operations)
                        operation.Invoker = new WorkflowOperationInvoker(this, endpoint.ContractName, operation.Name);
                }
        }

        public void Validate(ServiceDescription serviceDescription, ServiceHostBase serviceHostBase)
        {
        }

        public object GetInstance(InstanceContext instanceContext)
        {
            return this;
        }

        public object GetInstance(InstanceContext instanceContext, Message message)
        {
            return this;
        }

        public void ReleaseInstance(InstanceContext instanceContext, object instance)
        {
        }

        private sealed class WorkflowOperationInvoker : IOperationInvoker
        {
            private readonly WorkflowRuntimeBehavior behavior;
            private readonly Func<Activity, bool> isReceiver;
            private readonly MethodInfo method;

            public WorkflowOperationInvoker(WorkflowRuntimeBehavior behavior, string contractName, string operationName)
            {
                this.behavior = behavior;
                isReceiver = activity =>
                {
                    ReceiveActivity receive = activity as ReceiveActivity;
                    return receive != null && receive.ServiceOperationInfo.ContractType.Name == contractName && receive.ServiceOperationInfo.Name == operationName;
                };
                TypedOperationInfo operation = ((Activity)Activator.CreateInstance(behavior.workflowType)).Descendants().Where(isReceiver).Cast<ReceiveActivity>().First().ServiceOperationInfo;
                method = operation.ContractType.GetMethod(operation.Name);
            }

            public bool IsSynchronous
            {
                get { return true; }
            }

            public object[] AllocateInputs()
            {
                return new object[method.GetParameters().Length];
            }

            public object Invoke(object instance, object[] inputs, out object[] outputs)
            {
                // No out or ref values are returned and only the first result is passed back; the
                // library's receive activity also sends bound out parameters.
                outputs = new object[0];
                return WorkflowCall.Invoke(behavior.WorkflowRuntime, behavior.workflowType, isReceiver, method, inputs)[0];
            }

            public IAsyncResult InvokeBegin(object instance, object[] inputs, AsyncCallback callback, object state)
            {
                throw new NotSupportedException();
            }

            public object InvokeEnd(object instance, out object[] outputs, IAsyncResult result)
            {
                throw new NotSupportedException();
            }
        }
    }
}

namespace System.ServiceModel
{
    /// <summary>
    /// Serves the contracts of a workflow's receive activities, with its endpoints from the
    /// configuration under the workflow type's full name.
    /// </summary>
    public class WorkflowServiceHost : ServiceHostBase
    {
        private readonly Type workflowType;

        public WorkflowServiceHost(Type workflowType, params Uri[] baseAddresses)
        {
            this.workflowType = workflowType;
            InitializeDescription(new UriSchemeKeyedCollection(baseAddresses));
        }

        protected override ServiceDescription CreateDescription(out IDictionary<string, ContractDescription> implementedContracts)
        {
            ServiceDescription description = new ServiceDescription { Name = workflowType.Name, ConfigurationName = workflowType.FullName, ServiceType = workflowType };
            implementedContracts = new Dictionary<string, ContractDescription>();
            foreach (ReceiveActivity receive in ((Activity)Activator.CreateInstance(workflowType)).Descendants().OfType<ReceiveActivity>())
            {
                ContractDescription contract = ContractDescription.GetContract(receive.ServiceOperationInfo.ContractType);
                implementedContracts[contract.ConfigurationName] = contract;
            }
            description.Behaviors.Add(new WorkflowRuntimeBehavior(workflowType));
            return description;
        }
    }
}
