// Part of the stand-in for Windows Workflow Foundation 3.x: workflows published as ASMX web
// services, on Mono's own System.Web.Services.
using System.Linq;
using System.Web.Services;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;

namespace System.Workflow.Activities
{
    public class WorkflowWebService : WebService
    {
        private static readonly WorkflowRuntime Runtime = new WorkflowRuntime();
        private readonly Type workflowType;

        protected WorkflowWebService(Type workflowType)
        {
            this.workflowType = workflowType;
        }

        /// <summary>
        /// Starts a new instance of the workflow with the call's parameters, and answers the out
        /// parameters that its output activity sends, or throws the fault that it sends.
        /// </summary>
        protected object[] Invoke(Type interfaceType, string methodName, bool isActivation, object[] parameters)
        {
            Func<Activity, bool> isInput = activity =>
            {
                WebServiceInputActivity input = activity as WebServiceInputActivity;
                return input != null && input.InterfaceType == interfaceType && input.MethodName == methodName;
            };
            // The stub ignores isActivation, so every call starts a fresh instance. In the
            // library, a call to a method that is not activating goes to the instance that an
            // earlier activating call started.
            return WorkflowCall.Invoke(Runtime, workflowType, isInput, interfaceType.GetMethod(methodName), parameters);
        }
    }

    public sealed class WebServiceInputActivity : Activity, IActivityEventListener<QueueEventArgs>
    {
        internal WorkflowCall Call;

        public WebServiceInputActivity()
        {
            ParameterBindings = new WorkflowParameterBindingCollection(this);
        }

        public Type InterfaceType { get; set; }
        public string MethodName { get; set; }
        public bool IsActivating { get; set; }
        public WorkflowParameterBindingCollection ParameterBindings { get; }

        public event EventHandler InputReceived;

        protected internal override void Initialize(IServiceProvider provider)
        {
            WorkflowCall.CreateQueue(this, provider);
        }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            Call = WorkflowCall.Receive(executionContext, this, ParameterBindings);
            if (Call == null)
                return ActivityExecutionStatus.Executing;
            InputReceived?.Invoke(this, EventArgs.Empty);
            return ActivityExecutionStatus.Closed;
        }

        void IActivityEventListener<QueueEventArgs>.OnEvent(object sender, QueueEventArgs e)
        {
            WorkflowCall.OnEvent(this, (ActivityExecutionContext)sender);
        }

        internal static WebServiceInputActivity Named(Activity from, string name)
        {
            return (WebServiceInputActivity)from.Instance.GetWorkflowDefinition().Descendants().First(activity => activity.Name == name);
        }
    }

    public sealed class WebServiceOutputActivity : Activity
    {
        public WebServiceOutputActivity()
        {
            ParameterBindings = new WorkflowParameterBindingCollection(this);
        }

        public string InputActivityName { get; set; }
        public WorkflowParameterBindingCollection ParameterBindings { get; }

        public event EventHandler SendingOutput;

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            SendingOutput?.Invoke(this, EventArgs.Empty);
            WebServiceInputActivity input = WebServiceInputActivity.Named(this, InputActivityName);
            // The stub answers only out parameters. The library's output activity also sends the
            // method's return value through a binding named (ReturnValue), which this stub never
            // reads.
            input.Call.Answer(input.InterfaceType.GetMethod(input.MethodName).GetParameters()
                .Where(parameter => parameter.IsOut).Select(parameter => ParameterBindings[parameter.Name].Value).ToArray());
            return ActivityExecutionStatus.Closed;
        }
    }

    public sealed class WebServiceFaultActivity : Activity
    {
        public static readonly DependencyProperty FaultProperty = DependencyProperty.Register("Fault", typeof(Exception), typeof(WebServiceFaultActivity));

        public string InputActivityName { get; set; }

        public Exception Fault
        {
            get { return (Exception)GetValue(FaultProperty); }
            set { SetValue(FaultProperty, value); }
        }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            WebServiceInputActivity.Named(this, InputActivityName).Call.Fail(Fault);
            return ActivityExecutionStatus.Closed;
        }
    }
}
