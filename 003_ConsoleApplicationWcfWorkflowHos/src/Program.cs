/*
 * Hosts the Workflow1 workflow as a WCF service from a console window until Enter is pressed.
 * Before opening the host, it takes the workflow runtime from the host's behaviors, hooks
 * completion and termination events to console messages, and adds SQL tracking so workflow
 * instances record tracking data.
 */
using System;
using System.ServiceModel.Description;
using ContractsAndWorkflows;
using System.ServiceModel;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Tracking;

namespace ConsoleApplicationWcfWorkflowHost
{
    class Program
    {

        /// <summary>
        /// Read by the SQL tracking service; SSPI means the process's Windows account is used to
        /// log in.
        /// </summary>
        private static string connectionString =
            "Initial Catalog=WFTRackingAndPersistence;" +
            @"Data Source=localhost\SQLEXPRESS; " +
            "Integrated Security=SSPI;";
        static void Main(string[] args)
        {
            WorkflowServiceHost workflowServiceHost =
                new WorkflowServiceHost(typeof(Workflow1));

            // Handlers and services are attached to this runtime here, before Open starts it.
            WorkflowRuntimeBehavior wrb =
                workflowServiceHost.Description
                .Behaviors.Find<WorkflowRuntimeBehavior>();
            WorkflowRuntime workflowRuntime = wrb.WorkflowRuntime;
            workflowRuntime.WorkflowCompleted +=
                new EventHandler<WorkflowCompletedEventArgs>(
                workflowRuntime_WorkflowCompleted);

            workflowRuntime.WorkflowTerminated +=
                new  EventHandler<WorkflowTerminatedEventArgs>(
                    workflowRuntime_WorkflowTerminated);
            SqlTrackingService sqlTrackingService =
                new SqlTrackingService(connectionString);
            workflowRuntime.AddService(sqlTrackingService);

            workflowServiceHost.Open();
            Console.WriteLine("The service is ready.");
            Console.WriteLine("Press <ENTER> to terminate service.");
            Console.WriteLine();
            // Blocks the main thread so the host keeps serving until Enter is pressed.
            Console.ReadLine();

            workflowServiceHost.Close();
        }

        /// <summary>
        /// Prints only a fixed message and ignores the event arguments.
        /// </summary>
        static  void workflowRuntime_WorkflowTerminated(
            object sender, WorkflowTerminatedEventArgs e)
        {
            Console.WriteLine("Workflow terminated.");
        }
        static void workflowRuntime_WorkflowCompleted(
            object sender, WorkflowCompletedEventArgs e)
        {
            Console.WriteLine(
                "WorkflowServiceHost accessed runtime completed handler. ");
        }

    }
}
