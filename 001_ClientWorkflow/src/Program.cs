/*
 * Hosts the client workflow in a workflow runtime. It starts one Workflow1 instance and blocks
 * until that instance completes or terminates, then waits for input before the runtime is
 * disposed.
 */
using System;
using System.Workflow.Activities;
using System.Workflow.Runtime;
using System.ServiceModel;
using ContractsAndWorkflows;

namespace ClientWorkflow
{
    class Program
    {
        static void Main(string[] args)
        {
            using (WorkflowRuntime workflowRuntime = new WorkflowRuntime())
            {
                // Created unsignaled, so WaitOne blocks until one of the two handlers below sets
                // it; without it Main would leave the using block and dispose the runtime while
                // the workflow is still running.
                System.Threading.AutoResetEvent waitHandle = new System.Threading.AutoResetEvent(false);
                workflowRuntime.WorkflowCompleted += delegate(object sender, WorkflowCompletedEventArgs e) { waitHandle.Set(); };
                // Termination also releases the wait after printing the exception message, so a
                // failed service call does not leave Main waiting.
                workflowRuntime.WorkflowTerminated += delegate(object sender, WorkflowTerminatedEventArgs e)
                {
                    Console.WriteLine(e.Exception.Message);
                    waitHandle.Set();
                };

                WorkflowInstance instance = workflowRuntime.CreateWorkflow(typeof(Workflow1));
                instance.Start();

                waitHandle.WaitOne();
                Console.WriteLine("Press enter to continue.");
                Console.Read();
            }
        }
    }
}
