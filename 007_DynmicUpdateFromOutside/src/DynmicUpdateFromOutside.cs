/*
 * Runs a three-step sequential workflow and changes the running instance from the host the first
 * time it goes idle. The workflow prints a timestamped line, waits three seconds, then prints
 * again. That first delay idles it, and OnWorkflowIdled uses this moment to insert a further
 * two-second delay into the live instance. Main blocks on an AutoResetEvent that the completed or
 * terminated handler sets. It then prints the workflow and activity events that SqlTrackingService
 * recorded for the instance.
 */
using System;
using System.CodeDom;
using System.Diagnostics;
using System.Threading;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Hosting;
using System.Workflow.Runtime.Tracking;

namespace DynmicUpdateFromOutside
{
    public sealed class OutsideWorkflow : SequentialWorkflowActivity
    {
        private CodeActivity codeActivityAfterDynamicUpdate;
        private DelayActivity ForcePersist;
        private CodeActivity codeActivityWDynamicUpdate;

        public OutsideWorkflow()
        {
            InitializeComponent();
        }

        private void codeActivityWDynamicUpdate_ExecuteCode(object sender, EventArgs e)
        {
            Console.WriteLine("Printed from Code activity before Dynamic Update Code activity at {0}", DateTime.Now.TimeOfDay);
        }

        private void codeActivityAfterDynamicUpdate_ExecuteCode(object sender, EventArgs e)
        {
            Console.WriteLine("Printed from Code activity after Dynamic Update Code activity at {0}", DateTime.Now.TimeOfDay);
        }

        /// <summary>
        /// Builds the activity tree in execution order: print, three-second delay, print.
        /// CanModifyActivities is true while children are added and is reset afterwards so the
        /// definition is locked.
        /// </summary>
        [DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            this.codeActivityAfterDynamicUpdate = new CodeActivity();
            this.ForcePersist = new DelayActivity();
            this.codeActivityWDynamicUpdate = new CodeActivity();

            this.codeActivityAfterDynamicUpdate.Name = "codeActivityAfterDynamicUpdate";
            this.codeActivityAfterDynamicUpdate.ExecuteCode += new EventHandler(this.codeActivityAfterDynamicUpdate_ExecuteCode);

            this.ForcePersist.Name = "ForcePersist";
            this.ForcePersist.TimeoutDuration = TimeSpan.Parse("00:00:03");

            this.codeActivityWDynamicUpdate.Name = "codeActivityWDynamicUpdate";
            this.codeActivityWDynamicUpdate.ExecuteCode += new EventHandler(this.codeActivityWDynamicUpdate_ExecuteCode);

            this.Activities.Add(this.codeActivityWDynamicUpdate);
            this.Activities.Add(this.ForcePersist);
            this.Activities.Add(this.codeActivityAfterDynamicUpdate);
            this.Name = "OutsideWorkflow";
            this.CanModifyActivities = false;
        }
    }

    class Program
    {
        static string connectionString = "Initial Catalog=WFTRackingAndPersistence;Data Source=localhost; Integrated Security=SSPI;";
        /// <summary>
        /// Static flag so the idle handler edits the instance only once; the inserted delay idles
        /// the workflow again and would otherwise add yet another delay.
        /// </summary>
        static bool wasChanged = false;

        static void Main(string[] args)
        {
            using (WorkflowRuntime workflowRuntime = new WorkflowRuntime())
            {
                // Starts unsignalled so Main waits until completion or termination; on termination
                // the exception message is printed first.
                AutoResetEvent waitHandle = new AutoResetEvent(false);
                workflowRuntime.WorkflowCompleted += delegate(object sender, WorkflowCompletedEventArgs e) { waitHandle.Set(); };
                workflowRuntime.WorkflowTerminated += delegate(object sender, WorkflowTerminatedEventArgs e)
                {
                    Console.WriteLine(e.Exception.Message);
                    waitHandle.Set();
                };

                workflowRuntime.WorkflowIdled += OnWorkflowIdled;

                // Registered before CreateWorkflow so this instance's events go to the database
                // that ShowTracking later queries with the same connection string.
                SqlTrackingService trackingService = new SqlTrackingService(connectionString);
                workflowRuntime.AddService(trackingService);

                WorkflowInstance instance = workflowRuntime.CreateWorkflow(typeof(OutsideWorkflow));
                instance.Start();

                waitHandle.WaitOne();
                ShowTracking(instance.InstanceId);
                Console.WriteLine("Press Enter to continue.");
                Console.Read();
            }
        }
        
        /// <summary>
        /// Fires for each idle of any instance in this runtime: first during ForcePersist, later
        /// during the inserted delay.
        /// </summary>
        static void OnWorkflowIdled(object sender, WorkflowEventArgs e)
        {
            if (wasChanged) return;
            wasChanged = true;
            WorkflowInstance instance = e.WorkflowInstance;
            Activity definition = instance.GetWorkflowDefinition();
            // Edits are made on the TransientWorkflow copy of the instance's definition and affect
            // the instance only once ApplyWorkflowChanges runs.
            WorkflowChanges changes = new WorkflowChanges(definition);
            
            Console.WriteLine("  Host is adding a new Delay Activity");
            DelayActivity delayOrder = new DelayActivity();
            delayOrder.Name = "delayOrder";
            delayOrder.TimeoutDuration = new TimeSpan(0, 0, 2);
            
            // Index 2 puts the new two-second delay after ForcePersist, between the two prints.
            changes.TransientWorkflow.Activities.Insert(2, delayOrder);

            instance.ApplyWorkflowChanges(changes);
        }
 
        private static void ShowTracking(Guid instanceId)
        {
            SqlTrackingQuery sqlTrackingQuery = new SqlTrackingQuery(connectionString);

            SqlTrackingWorkflowInstance instance;
            // If no record exists for the id, instance stays null and nothing is printed.
            sqlTrackingQuery.TryGetWorkflow(instanceId, out instance);

            if (instance != null)
            {
                Console.WriteLine("Workflow Events:");
                foreach (WorkflowTrackingRecord record in instance.WorkflowEvents)
                    Console.WriteLine("EventDescription : " + record.TrackingWorkflowEvent + "  DateTime : " + record.EventDateTime);

                Console.WriteLine("");
                Console.WriteLine("Activity Events:");
                foreach (ActivityTrackingRecord record in instance.ActivityEvents)
                    Console.WriteLine("Activity Qualified ID " + record.QualifiedName + "     StatusDescription : " + record.ExecutionStatus + "     DateTime : " + record.EventDateTime);
            }
        }
    }
}
