// Part of the stand-in for Windows Workflow Foundation 3.x: activities, their properties and bindings.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Workflow.Runtime;

namespace System.Workflow.ComponentModel
{
    /// <summary>
    /// Only three states exist here; Workflow Foundation also has Canceling, Faulting and
    /// Compensating.
    /// </summary>
    public enum ActivityExecutionStatus { Initialized, Executing, Closed }

    public sealed class DependencyProperty
    {
        private DependencyProperty(Type propertyType)
        {
            PropertyType = propertyType;
        }

        internal Type PropertyType { get; }

        /// <summary>
        /// The name and owner type are ignored, so properties differ only by object identity;
        /// Workflow Foundation keeps them as the property's Name and OwnerType.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType)
        {
            return new DependencyProperty(propertyType);
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        private readonly Dictionary<DependencyProperty, ActivityBind> binds = new Dictionary<DependencyProperty, ActivityBind>();

        /// <summary>The activity from which this object's bindings are resolved.</summary>
        internal Activity Owner;

        public object GetValue(DependencyProperty property)
        {
            ActivityBind bind;
            object value;
            if (binds.TryGetValue(property, out bind))
                return bind.GetRuntimeValue(Owner);
            if (values.TryGetValue(property, out value))
                return value;
            return property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null;
        }

        public void SetValue(DependencyProperty property, object value)
        {
            ActivityBind bind;
            if (binds.TryGetValue(property, out bind))
                bind.SetRuntimeValue(Owner, value);
            else
                values[property] = value;
        }

        public void SetBinding(DependencyProperty property, ActivityBind bind)
        {
            binds[property] = bind;
        }
    }

    public sealed class ActivityBind
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public string Name { get; set; }
        public string Path { get; set; }

        internal object GetRuntimeValue(Activity from)
        {
            object target = Target(from);
            // Path is taken as a single member name; Workflow Foundation also resolves dotted
            // paths through nested members.
            PropertyInfo property = target.GetType().GetProperty(Path, Members);
            return property != null ? property.GetValue(target, null) : target.GetType().GetField(Path, Members).GetValue(target);
        }

        internal void SetRuntimeValue(Activity from, object value)
        {
            object target = Target(from);
            PropertyInfo property = target.GetType().GetProperty(Path, Members);
            if (property != null)
                property.SetValue(target, value, null);
            else
                target.GetType().GetField(Path, Members).SetValue(target, value);
        }

        private Activity Target(Activity from)
        {
            for (Activity ancestor = from; ancestor != null; ancestor = ancestor.Parent)
                if (ancestor.Name == Name || ancestor.GetType().Name == Name)
                    return ancestor;
            for (Activity ancestor = from; ancestor != null; ancestor = ancestor.Parent)
                foreach (Activity descendant in ancestor.Descendants())
                    if (descendant.Name == Name)
                        return descendant;
            return null;
        }
    }

    public sealed class WorkflowParameterBinding : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(WorkflowParameterBinding));

        public string ParameterName { get; set; }

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }

    public sealed class WorkflowParameterBindingCollection : Collection<WorkflowParameterBinding>
    {
        private readonly Activity owner;

        internal WorkflowParameterBindingCollection(Activity owner)
        {
            this.owner = owner;
        }

        public WorkflowParameterBinding this[string parameterName]
        {
            get { return this.FirstOrDefault(binding => binding.ParameterName == parameterName); }
        }

        /// <summary>The bound values for the method's parameters, by parameter name.</summary>
        internal object[] ValuesFor(MethodInfo method)
        {
            return method.GetParameters().Select(parameter => this[parameter.Name].Value).ToArray();
        }

        protected override void InsertItem(int index, WorkflowParameterBinding item)
        {
            item.Owner = owner;
            base.InsertItem(index, item);
        }
    }

    public class Activity : DependencyObject
    {
        /// <summary>Set on the root activity of a running instance.</summary>
        internal WorkflowInstance instance;

        public Activity()
        {
            Owner = this;
        }

        public string Name { get; set; }
        public CompositeActivity Parent { get; internal set; }
        public ActivityExecutionStatus ExecutionStatus { get; internal set; }

        /// <summary>
        /// The children that a composite activity of the project's own declares are named after it.
        /// </summary>
        public string QualifiedName
        {
            get
            {
                for (Activity ancestor = Parent; ancestor != null && ancestor.Parent != null; ancestor = ancestor.Parent)
                    if (ancestor.GetType().Assembly != typeof(Activity).Assembly)
                        return ancestor.QualifiedName + "." + Name;
                return Name;
            }
        }

        internal WorkflowInstance Instance
        {
            get
            {
                Activity root = this;
                while (root.Parent != null)
                    root = root.Parent;
                return root.instance;
            }
        }

        protected internal virtual void Initialize(IServiceProvider provider)
        {
        }

        protected internal virtual void Uninitialize(IServiceProvider provider)
        {
        }

        protected internal virtual ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            return ActivityExecutionStatus.Closed;
        }

        /// <summary>Called just before the activity closes.</summary>
        internal virtual void OnClosing()
        {
        }

        protected void ApplyWorkflowChanges(WorkflowChanges workflowChanges)
        {
            Instance.ApplyWorkflowChanges(workflowChanges);
        }

        internal IEnumerable<Activity> Descendants()
        {
            yield return this;
            CompositeActivity composite = this as CompositeActivity;
            if (composite != null)
                foreach (Activity child in composite.Activities)
                    foreach (Activity descendant in child.Descendants())
                        yield return descendant;
        }
    }

    public class CompositeActivity : Activity
    {
        /// <summary>
        /// A plain list: adding a child neither sets its Parent nor checks CanModifyActivities,
        /// whereas Workflow Foundation's activity collection sets the parent and throws when
        /// modification is not allowed.
        /// </summary>
        public List<Activity> Activities { get; } = new List<Activity>();

        protected bool CanModifyActivities { get; set; }

        internal virtual void OnChildClosed(Activity child)
        {
        }
    }

    public sealed class ActivityExecutionContext : IServiceProvider
    {
        internal ActivityExecutionContext(Activity activity)
        {
            Activity = activity;
        }

        internal Activity Activity { get; }

        public T GetService<T>()
        {
            return (T)GetService(typeof(T));
        }

        public object GetService(Type serviceType)
        {
            return Activity.Instance.GetService(serviceType);
        }

        public void CloseActivity()
        {
            Activity.Instance.Close(Activity);
        }
    }

    public abstract class ActivityCondition : DependencyObject
    {
        public abstract bool Evaluate(Activity activity, IServiceProvider provider);
    }

    public interface IActivityEventListener<T> where T : EventArgs
    {
        void OnEvent(object sender, T e);
    }

    public sealed class FaultHandlersActivity : CompositeActivity
    {
    }

    public sealed class CancellationHandlerActivity : CompositeActivity
    {
    }

    public sealed class WorkflowChanges
    {
        public static readonly DependencyProperty ConditionProperty = DependencyProperty.Register("Condition", typeof(ActivityCondition), typeof(WorkflowChanges));

        public WorkflowChanges(Activity rootActivity)
        {
            // The transient workflow holds the same child objects as the running root; in Workflow
            // Foundation it is a clone, so edits stay apart until they are applied.
            TransientWorkflow.Activities.AddRange(((CompositeActivity)rootActivity).Activities);
        }

        public CompositeActivity TransientWorkflow { get; } = new CompositeActivity();
    }
}

namespace System.Workflow.ComponentModel.Compiler
{
    // There only so that the project's using lines for this namespace compile.
    internal static class Placeholder
    {
    }
}

namespace System.Workflow.ComponentModel.Serialization
{
    // There only so that the project's using lines for this namespace compile.
    internal static class Placeholder
    {
    }
}

namespace System.Workflow.ComponentModel.Design
{
    // There only so that the project's using lines for this namespace compile.
    internal static class Placeholder
    {
    }
}
