/*
 * Hosts the workflow runtime and runs one InsideWorkflow instance to its end with SQL tracking
 * enabled, then reads that instance's tracking records back and prints them. Main blocks on a wait
 * handle that either the completed or the terminated handler sets. Only after that does it call
 * ShowTracking with the instance id. The tracking service and the query share one connection
 * string.
 */
using System;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Tracking;
using System.Workflow.Activities;
using System.Threading;

namespace DynamicUpdateFromInside
{
    class Program
    {
        /// <summary>
        /// Used both by SqlTrackingService to write records and by SqlTrackingQuery to read them,
        /// so both must name the same tracking database.
        /// </summary>
        static string connectionString = @"Initial Catalog=WFTRackingAndPersistence;Data Source=localhost; Integrated Security=SSPI;";

        static void Main(string[] args)
        {
            using (WorkflowRuntime workflowRuntime = new WorkflowRuntime())
            {
                // Starts unsignalled, so WaitOne below blocks until a handler sets it.
                AutoResetEvent waitHandle = new AutoResetEvent(false);
                workflowRuntime.WorkflowCompleted +=
                    delegate(object sender, WorkflowCompletedEventArgs e)
                    {
                        waitHandle.Set();
                    };
                // Termination also releases the wait; otherwise Main would block forever when the
                // workflow fails.
                workflowRuntime.WorkflowTerminated +=
                    delegate(object sender, WorkflowTerminatedEventArgs e)
                    {
                        Console.WriteLine(e.Exception.Message);
                        waitHandle.Set();
                    };

                SqlTrackingService sqlTrackingService =
                    new SqlTrackingService(connectionString);
                // Added before the instance is created and started, so that instance's execution
                // is tracked.
                workflowRuntime.AddService(sqlTrackingService);

                WorkflowInstance instance = workflowRuntime.CreateWorkflow(typeof(InsideWorkflow));
                instance.Start();
                waitHandle.WaitOne();

                ShowTracking(instance.InstanceId);

                Console.WriteLine("Press Enter to continue.");
                Console.Read();
            }
        }

        private static void ShowTracking(Guid instanceId)
        {
            // Query the Tracking Store for the completed workflow instance
            SqlTrackingQuery sqlTrackingQuery = new SqlTrackingQuery(connectionString);
            SqlTrackingWorkflowInstance workflowInstance;
            // When no record matches instanceId, the out value is null, which the check below
            // handles.
            sqlTrackingQuery.TryGetWorkflow(instanceId, out workflowInstance);

            if (workflowInstance != null)
            {
                Console.WriteLine("Workflow Events:");
                foreach (WorkflowTrackingRecord record in workflowInstance.WorkflowEvents)
                {
                    Console.WriteLine("EventDescription : " + record.TrackingWorkflowEvent + "  DateTime : " + record.EventDateTime);
                }

                Console.WriteLine("");
                Console.WriteLine("Activity Events:");
                foreach (ActivityTrackingRecord record in workflowInstance.ActivityEvents)
                {
                    Console.WriteLine("Activity Qualified ID " + record.QualifiedName + "     StatusDescription : " + record.ExecutionStatus + "     DateTime : " + record.EventDateTime);
                }
            }
        }
    }
}
