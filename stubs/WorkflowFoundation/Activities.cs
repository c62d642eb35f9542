// Part of the stand-in for Windows Workflow Foundation 3.x: the basic activities and conditions.
using System.Linq;
using System.Threading;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;

namespace System.Workflow.Activities
{
    public class SequenceActivity : CompositeActivity
    {
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            return ExecuteFrom(0);
        }

        internal override void OnChildClosed(Activity child)
        {
            // The next child is taken from the list as it is now, so a dynamic change is seen.
            if (ExecuteFrom(Activities.IndexOf(child) + 1) == ActivityExecutionStatus.Closed)
                Instance.Close(this);
        }

        private ActivityExecutionStatus ExecuteFrom(int index)
        {
            foreach (Activity child in Activities.Skip(index))
                if (!(child is FaultHandlersActivity) && !(child is CancellationHandlerActivity))
                {
                    Instance.ExecuteActivity(child);
                    return ActivityExecutionStatus.Executing;
                }
            return ActivityExecutionStatus.Closed;
        }
    }

    public class SequentialWorkflowActivity : SequenceActivity
    {
        public ActivityCondition DynamicUpdateCondition
        {
            get { return (ActivityCondition)GetValue(WorkflowChanges.ConditionProperty); }
            set { SetValue(WorkflowChanges.ConditionProperty, value); }
        }
    }

    public sealed class CodeActivity : Activity
    {
        public event EventHandler ExecuteCode;

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            ExecuteCode?.Invoke(this, EventArgs.Empty);
            return ActivityExecutionStatus.Closed;
        }
    }

    public interface IEventActivity
    {
        IComparable QueueName { get; }
        void Subscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler);
        void Unsubscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler);
    }

    /// <summary>
    /// Closes when its timer has put an item on its queue; waits on its own, or for a listen.
    /// </summary>
    public sealed class DelayActivity : Activity, IEventActivity, IActivityEventListener<QueueEventArgs>
    {
        private Timer timer;

        public TimeSpan TimeoutDuration { get; set; }

        public IComparable QueueName
        {
            get { return QualifiedName; }
        }

        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            WorkflowQueuingService queues = executionContext.GetService<WorkflowQueuingService>();
            if (queues.Exists(QueueName) && queues.GetWorkflowQueue(QueueName).Count > 0)
            {
                queues.DeleteWorkflowQueue(QueueName);
                return ActivityExecutionStatus.Closed;
            }
            Subscribe(executionContext, this);
            return ActivityExecutionStatus.Executing;
        }

        public void Subscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            WorkflowQueuingService queues = parentContext.GetService<WorkflowQueuingService>();
            WorkflowQueue queue = queues.Exists(QueueName) ? queues.GetWorkflowQueue(QueueName) : queues.CreateWorkflowQueue(QueueName, false);
            queue.RegisterForQueueItemAvailable(parentEventHandler);
            WorkflowInstance instance = Instance;
            // The delay runs on a thread-pool Timer of its own; in Workflow Foundation the delay
            // is a timer subscription that the runtime's scheduler service fires.
            timer = new Timer(state => instance.EnqueueItem(QueueName, DateTime.Now, null, null), null, TimeoutDuration, Timeout.InfiniteTimeSpan);
        }

        public void Unsubscribe(ActivityExecutionContext parentContext, IActivityEventListener<QueueEventArgs> parentEventHandler)
        {
            timer.Dispose();
            parentContext.GetService<WorkflowQueuingService>().GetWorkflowQueue(QueueName).UnregisterForQueueItemAvailable(parentEventHandler);
        }

        void IActivityEventListener<QueueEventArgs>.OnEvent(object sender, QueueEventArgs e)
        {
            ActivityExecutionContext context = (ActivityExecutionContext)sender;
            Unsubscribe(context, this);
            context.GetService<WorkflowQueuingService>().DeleteWorkflowQueue(QueueName);
            context.CloseActivity();
        }
    }

    public sealed class IfElseActivity : CompositeActivity
    {
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            foreach (IfElseBranchActivity branch in Activities)
                if (branch.Condition == null || branch.Condition.Evaluate(branch, executionContext))
                {
                    Instance.ExecuteActivity(branch);
                    return ActivityExecutionStatus.Executing;
                }
            return ActivityExecutionStatus.Closed;
        }

        internal override void OnChildClosed(Activity child)
        {
            Instance.Close(this);
        }
    }

    public sealed class IfElseBranchActivity : SequenceActivity
    {
        public ActivityCondition Condition { get; set; }
    }

    public class ConditionalEventArgs : EventArgs
    {
        public bool Result { get; set; }
    }

    public class CodeCondition : ActivityCondition
    {
        public event EventHandler<ConditionalEventArgs> Condition;

        public override bool Evaluate(Activity activity, IServiceProvider provider)
        {
            ConditionalEventArgs e = new ConditionalEventArgs();
            Condition?.Invoke(activity, e);
            return e.Result;
        }
    }

    /// <summary>
    /// Subscribes the first activity of each branch; the branch whose event comes first runs.
    /// </summary>
    public sealed class ListenActivity : CompositeActivity, IActivityEventListener<QueueEventArgs>
    {
        protected internal override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            // No check is made here; in Workflow Foundation, validation requires at least two
            // branches, each starting with an event activity, while here a first child that is not
            // an IEventActivity throws InvalidCastException.
            foreach (EventDrivenActivity branch in Activities)
                ((IEventActivity)branch.Activities[0]).Subscribe(executionContext, this);
            return ActivityExecutionStatus.Executing;
        }

        void IActivityEventListener<QueueEventArgs>.OnEvent(object sender, QueueEventArgs e)
        {
            EventDrivenActivity chosen = null;
            foreach (EventDrivenActivity branch in Activities)
            {
                IEventActivity first = (IEventActivity)branch.Activities[0];
                first.Unsubscribe((ActivityExecutionContext)sender, this);
                if (first.QueueName.Equals(e.QueueName))
                    chosen = branch;
            }
            Instance.ExecuteActivity(chosen);
        }

        internal override void OnChildClosed(Activity child)
        {
            Instance.Close(this);
        }
    }

    public sealed class EventDrivenActivity : SequenceActivity
    {
    }
}
