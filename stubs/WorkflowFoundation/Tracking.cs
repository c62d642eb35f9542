// Part of the stand-in for Windows Workflow Foundation 3.x: tracking. SQL Server is not here, so the
// records are kept in the process, keyed by connection string, instead of in a tracking database.
using System.Collections.Generic;
using System.Workflow.ComponentModel;

namespace System.Workflow.Runtime.Tracking
{
    /// <summary>
    /// The library's TrackingWorkflowEvent also has Suspended, Resumed, Persisted, Unloaded,
    /// Loaded, Exception and Aborted, but this stub keeps only these six, so code that names the
    /// others does not compile against it.
    /// </summary>
    public enum TrackingWorkflowEvent { Created, Started, Idle, Changed, Completed, Terminated }

    public class SqlTrackingService
    {
        private static readonly Dictionary<string, SqlTrackingWorkflowInstance> Store = new Dictionary<string, SqlTrackingWorkflowInstance>();
        private readonly string connectionString;

        public SqlTrackingService(string connectionString)
        {
            this.connectionString = connectionString;
        }

        internal SqlTrackingWorkflowInstance Records(Guid instanceId)
        {
            return Find(connectionString, instanceId, true);
        }

        internal static SqlTrackingWorkflowInstance Find(string connectionString, Guid instanceId, bool create)
        {
            string key = connectionString + "|" + instanceId;
            SqlTrackingWorkflowInstance records;
            lock (Store)
                if (!Store.TryGetValue(key, out records) && create)
                    Store[key] = records = new SqlTrackingWorkflowInstance();
            return records;
        }
    }

    public class SqlTrackingQuery
    {
        private readonly string connectionString;

        public SqlTrackingQuery(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public bool TryGetWorkflow(Guid workflowInstanceId, out SqlTrackingWorkflowInstance workflowInstance)
        {
            workflowInstance = SqlTrackingService.Find(connectionString, workflowInstanceId, false);
            return workflowInstance != null;
        }
    }

    public class SqlTrackingWorkflowInstance
    {
        public IList<WorkflowTrackingRecord> WorkflowEvents { get; } = new List<WorkflowTrackingRecord>();
        public IList<ActivityTrackingRecord> ActivityEvents { get; } = new List<ActivityTrackingRecord>();
    }

    public class WorkflowTrackingRecord
    {
        internal WorkflowTrackingRecord(TrackingWorkflowEvent trackingWorkflowEvent)
        {
            TrackingWorkflowEvent = trackingWorkflowEvent;
        }

        public TrackingWorkflowEvent TrackingWorkflowEvent { get; }
        public DateTime EventDateTime { get; } = DateTime.Now;
    }

    public class ActivityTrackingRecord
    {
        internal ActivityTrackingRecord(string qualifiedName, ActivityExecutionStatus executionStatus)
        {
            QualifiedName = qualifiedName;
            ExecutionStatus = executionStatus;
        }

        public string QualifiedName { get; }
        public ActivityExecutionStatus ExecutionStatus { get; }
        public DateTime EventDateTime { get; } = DateTime.Now;
    }
}
