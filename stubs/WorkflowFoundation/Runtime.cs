// Part of the stand-in for Windows Workflow Foundation 3.x: the runtime, its instances and their queues.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime.Tracking;

namespace System.Workflow.Runtime
{
    /// <summary>
    /// Offers only the Completed, Terminated and Idled events of the library's runtime, and has no
    /// StartRuntime or StopRuntime, so an instance runs as soon as it is started.
    /// </summary>
    public class WorkflowRuntime : IDisposable
    {
        private readonly List<object> services = new List<object>();
        private readonly Dictionary<Guid, WorkflowInstance> instances = new Dictionary<Guid, WorkflowInstance>();

        public event EventHandler<WorkflowCompletedEventArgs> WorkflowCompleted;
        public event EventHandler<WorkflowTerminatedEventArgs> WorkflowTerminated;
        public event EventHandler<WorkflowEventArgs> WorkflowIdled;

        public void AddService(object service)
        {
            lock (services)
                services.Add(service);
            ExternalDataExchangeService exchange = service as ExternalDataExchangeService;
            if (exchange != null)
                exchange.Runtime = this;
        }

        public object GetService(Type serviceType)
        {
            return Services<object>().FirstOrDefault(serviceType.IsInstanceOfType);
        }

        internal IEnumerable<T> Services<T>()
        {
            lock (services)
                return services.OfType<T>().ToList();
        }

        public WorkflowInstance CreateWorkflow(Type workflowType)
        {
            return CreateWorkflow(workflowType, null);
        }

        public WorkflowInstance CreateWorkflow(Type workflowType, Dictionary<string, object> namedArgumentValues)
        {
            Activity root = (Activity)Activator.CreateInstance(workflowType);
            if (namedArgumentValues != null)
                foreach (KeyValuePair<string, object> argument in namedArgumentValues)
                    workflowType.GetProperty(argument.Key).SetValue(root, argument.Value, null);
            WorkflowInstance instance = new WorkflowInstance(this, root);
            lock (instances)
                instances[instance.InstanceId] = instance;
            return instance;
        }

        public WorkflowInstance GetWorkflow(Guid instanceId)
        {
            lock (instances)
                return instances[instanceId];
        }

        internal void OnCompleted(WorkflowInstance instance)
        {
            WorkflowCompleted?.Invoke(this, new WorkflowCompletedEventArgs(instance));
        }

        internal void OnTerminated(WorkflowInstance instance, Exception exception)
        {
            WorkflowTerminated?.Invoke(this, new WorkflowTerminatedEventArgs(instance, exception));
        }

        internal void OnIdled(WorkflowInstance instance)
        {
            WorkflowIdled?.Invoke(this, new WorkflowEventArgs(instance));
        }

        /// <summary>
        /// Does nothing in this stub; the library's Dispose stops the runtime and its services.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class WorkflowInstance : IServiceProvider
    {
        private readonly Queue<Action> work = new Queue<Action>();
        private readonly WorkflowQueuingService queuingService = new WorkflowQueuingService();
        private readonly CompositeActivity root;
        private Thread thread;
        private bool ended;

        internal WorkflowInstance(WorkflowRuntime runtime, Activity root)
        {
            WorkflowRuntime = runtime;
            InstanceId = Guid.NewGuid();
            this.root = (CompositeActivity)root;
            root.instance = this;
            Link(root, null);
            Track(TrackingWorkflowEvent.Created);
        }

        public Guid InstanceId { get; }
        public WorkflowRuntime WorkflowRuntime { get; }

        public Activity GetWorkflowDefinition()
        {
            return root;
        }

        public void Start()
        {
            Track(TrackingWorkflowEvent.Started);
            Post(() => ExecuteActivity(root));
            // Each instance gets its own background thread that lives until the workflow ends; the
            // library runs instances through its scheduler service on pooled threads instead.
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
        }

        public void EnqueueItem(IComparable queueName, object item, object pendingWork, object workItem)
        {
            // pendingWork and workItem are ignored here, so nothing is told when the item is
            // delivered; the library notifies pendingWork with workItem at that point.
            Post(() => queuingService.GetWorkflowQueue(queueName).Enqueue(item));
        }

        public void ApplyWorkflowChanges(WorkflowChanges workflowChanges)
        {
            if (Thread.CurrentThread == thread)
            {
                Apply(workflowChanges);
                return;
            }
            Exception error = null;
            ManualResetEvent applied = new ManualResetEvent(false);
            Post(() =>
            {
                try { Apply(workflowChanges); }
                catch (Exception e) { error = e; }
                applied.Set();
            });
            applied.WaitOne();
            if (error != null)
                throw error;
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(WorkflowQueuingService) ? queuingService : WorkflowRuntime.GetService(serviceType);
        }

        internal void Post(Action action)
        {
            lock (work)
            {
                work.Enqueue(action);
                Monitor.Pulse(work);
            }
        }

        internal void ExecuteActivity(Activity activity)
        {
            activity.ExecutionStatus = ActivityExecutionStatus.Executing;
            Track(activity);
            if (activity.Execute(new ActivityExecutionContext(activity)) == ActivityExecutionStatus.Closed)
                Close(activity);
        }

        internal void Close(Activity activity)
        {
            if (activity.ExecutionStatus == ActivityExecutionStatus.Closed)
                return;
            activity.OnClosing();
            activity.ExecutionStatus = ActivityExecutionStatus.Closed;
            Track(activity);
            activity.Uninitialize(this);
            if (activity.Parent != null)
            {
                activity.Parent.OnChildClosed(activity);
                return;
            }
            ended = true;
            Track(TrackingWorkflowEvent.Completed);
            WorkflowRuntime.OnCompleted(this);
        }

        private void Run()
        {
            WorkflowEnvironment.instanceId = InstanceId;
            bool idle = false;
            while (!ended)
            {
                Action item;
                lock (work)
                {
                    if (work.Count == 0 && !idle)
                    {
                        idle = true;
                        item = OnIdled;
                    }
                    else
                    {
                        while (work.Count == 0)
                            Monitor.Wait(work);
                        item = work.Dequeue();
                        idle = false;
                    }
                }
                try
                {
                    item();
                }
                catch (Exception e) when (!(e is ThreadAbortException))
                {
                    while (e is TargetInvocationException && e.InnerException != null)
                        e = e.InnerException;
                    ended = true;
                    Track(TrackingWorkflowEvent.Terminated);
                    WorkflowRuntime.OnTerminated(this, e);
                }
            }
        }

        private void OnIdled()
        {
            Track(TrackingWorkflowEvent.Idle);
            WorkflowRuntime.OnIdled(this);
        }

        private void Apply(WorkflowChanges changes)
        {
            ActivityCondition condition = (ActivityCondition)root.GetValue(WorkflowChanges.ConditionProperty);
            if (condition != null && !condition.Evaluate(root, this))
                throw new InvalidOperationException("The workflow's DynamicUpdateCondition does not allow this change.");
            List<Activity> added = changes.TransientWorkflow.Activities.Except(root.Activities).ToList();
            root.Activities.Clear();
            root.Activities.AddRange(changes.TransientWorkflow.Activities);
            foreach (Activity activity in added)
                Link(activity, root);
            Track(TrackingWorkflowEvent.Changed);
        }

        /// <summary>Links the activity and its children to their parents and initializes them, parents first.</summary>
        private void Link(Activity activity, CompositeActivity parent)
        {
            activity.Parent = parent;
            activity.Initialize(this);
            CompositeActivity composite = activity as CompositeActivity;
            if (composite != null)
                foreach (Activity child in composite.Activities)
                    Link(child, composite);
        }

        private void Track(TrackingWorkflowEvent workflowEvent)
        {
            foreach (SqlTrackingService service in WorkflowRuntime.Services<SqlTrackingService>())
                service.Records(InstanceId).WorkflowEvents.Add(new WorkflowTrackingRecord(workflowEvent));
        }

        private void Track(Activity activity)
        {
            foreach (SqlTrackingService service in WorkflowRuntime.Services<SqlTrackingService>())
                service.Records(InstanceId).ActivityEvents.Add(new ActivityTrackingRecord(activity.QualifiedName, activity.ExecutionStatus));
        }
    }

    public static class WorkflowEnvironment
    {
        [ThreadStatic]
        internal static Guid instanceId;

        public static Guid WorkflowInstanceId
        {
            get { return instanceId; }
        }
    }

    public class WorkflowEventArgs : EventArgs
    {
        internal WorkflowEventArgs(WorkflowInstance instance)
        {
            WorkflowInstance = instance;
        }

        public WorkflowInstance WorkflowInstance { get; }
    }

    public class WorkflowCompletedEventArgs : WorkflowEventArgs
    {
        internal WorkflowCompletedEventArgs(WorkflowInstance instance) : base(instance)
        {
        }
    }

    public class WorkflowTerminatedEventArgs : WorkflowEventArgs
    {
        internal WorkflowTerminatedEventArgs(WorkflowInstance instance, Exception exception) : base(instance)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }

    public class WorkflowQueuingService
    {
        private readonly Dictionary<IComparable, WorkflowQueue> queues = new Dictionary<IComparable, WorkflowQueue>();

        public WorkflowQueue CreateWorkflowQueue(IComparable queueName, bool transactional)
        {
            // The transactional flag is ignored; every queue here behaves the same whatever is
            // passed.
            WorkflowQueue queue = new WorkflowQueue(queueName);
            queues.Add(queueName, queue);
            return queue;
        }

        public WorkflowQueue GetWorkflowQueue(IComparable queueName)
        {
            return queues[queueName];
        }

        public bool Exists(IComparable queueName)
        {
            return queues.ContainsKey(queueName);
        }

        public void DeleteWorkflowQueue(IComparable queueName)
        {
            queues.Remove(queueName);
        }
    }

    public class WorkflowQueue
    {
        private readonly Queue<object> items = new Queue<object>();
        private readonly List<IActivityEventListener<QueueEventArgs>> listeners = new List<IActivityEventListener<QueueEventArgs>>();

        internal WorkflowQueue(IComparable queueName)
        {
            QueueName = queueName;
        }

        public IComparable QueueName { get; }

        public int Count
        {
            get { return items.Count; }
        }

        public event EventHandler<QueueEventArgs> QueueItemAvailable;

        public object Dequeue()
        {
            return items.Dequeue();
        }

        public void RegisterForQueueItemAvailable(IActivityEventListener<QueueEventArgs> eventListener)
        {
            listeners.Add(eventListener);
        }

        public void UnregisterForQueueItemAvailable(IActivityEventListener<QueueEventArgs> eventListener)
        {
            listeners.Remove(eventListener);
        }

        /// <summary>
        /// Puts the item on the queue and tells the subscribers; each gets the context of the
        /// activity that subscribed.
        /// </summary>
        internal void Enqueue(object item)
        {
            items.Enqueue(item);
            QueueEventArgs args = new QueueEventArgs(QueueName);
            if (QueueItemAvailable != null)
                foreach (EventHandler<QueueEventArgs> handler in QueueItemAvailable.GetInvocationList())
                    handler(ContextOf(handler.Target), args);
            foreach (IActivityEventListener<QueueEventArgs> listener in listeners.ToList())
                listener.OnEvent(ContextOf(listener), args);
        }

        private static ActivityExecutionContext ContextOf(object subscriber)
        {
            Activity activity = subscriber as Activity;
            return activity == null ? null : new ActivityExecutionContext(activity);
        }
    }

    public class QueueEventArgs : EventArgs
    {
        internal QueueEventArgs(IComparable queueName)
        {
            QueueName = queueName;
        }

        public IComparable QueueName { get; }
    }
}

namespace System.Workflow.Runtime.Hosting
{
    // There only so that the project's using lines for this namespace compile.
    internal static class Placeholder
    {
    }
}
