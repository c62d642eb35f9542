/*
 * Hosts the workflow runtime and runs two workflows one after another, CompoundActivityWorkflow
 * and then Workflow1, both given the same OrderAmount argument. An auto-reset event is signalled
 * when a workflow completes or terminates, and it blocks the main thread until each run finishes.
 * If a workflow terminates, its exception message is printed.
 */
using System;
using System.Collections.Generic;
using System.Workflow.Activities;
using System.Workflow.Runtime;
using System.Threading;

namespace CustomActivityTester
{
    class Program
    {
        static void Main(string[] args)
        {
            using (WorkflowRuntime workflowRuntime = new WorkflowRuntime())
            {
                // Starts unsignalled, and each Set releases one WaitOne, so one wait per started
                // workflow keeps the runs in sequence.
                AutoResetEvent waitHandle = new AutoResetEvent(false);
                workflowRuntime.WorkflowCompleted +=
                delegate(object sender, WorkflowCompletedEventArgs e)
                {
                    waitHandle.Set();
                };

                workflowRuntime.WorkflowTerminated +=
                delegate(object sender, WorkflowTerminatedEventArgs e)
                {
                    Console.WriteLine(e.Exception.Message);
                    waitHandle.Set();
                };

                Dictionary<string, object> workflowArguments =
                     new Dictionary<string, object>();
                // The key must match the OrderAmount property name on each workflow type.
                workflowArguments.Add("OrderAmount", 1200);

                WorkflowInstance workflowInstance = workflowRuntime.CreateWorkflow(typeof(CompoundActivityWorkflow), workflowArguments);

                workflowInstance.Start();

                //wait until our event handlers get called
                waitHandle.WaitOne();

                workflowInstance = workflowRuntime.CreateWorkflow(typeof(Workflow1), workflowArguments);
                workflowInstance.Start();
                waitHandle.WaitOne();

                Console.WriteLine("Press enter to continue.");
                Console.Read();
            }
        }
    }
}
