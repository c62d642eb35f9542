/*
 * Runs a workflow whose only step calls the host's ApprovalService.Approve with the workflow's
 * Message field, so the host prints that message. Main creates the runtime, registers an
 * ExternalDataExchangeService holding the service object, starts the workflow and blocks until the
 * runtime reports completion or termination. ApprovalWorkflow's constructor builds its single
 * CallExternalMethodActivity in code, binding the method's message parameter to the Message field.
 */
using System;
using System.Threading;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.Runtime;
using EventHandlingLocalServices;

namespace EventHandlingExample
{
    /// <summary>The host's local service: prints each message that reaches it.</summary>
    public class ApprovalService : EventHandlingLocalService
    {
        public void Approve(string message)
        {
            Console.WriteLine("Approve: {0}", message);
        }
    }

    /// <summary>Calls the host's Approve with its message.</summary>
    public sealed class ApprovalWorkflow : SequentialWorkflowActivity
    {
        /// <summary>
        /// Read through the binding when the approve activity runs, not copied when the workflow is
        /// built.
        /// </summary>
        public string Message = "Order 3001 is approved.";

        public ApprovalWorkflow()
        {
            this.CanModifyActivities = true;
            ActivityBind messageBind = new ActivityBind();
            WorkflowParameterBinding message = new WorkflowParameterBinding();
            CallExternalMethodActivity approve = new CallExternalMethodActivity();
            // The bind finds its target by this name, so it has to match the Name given to the
            // workflow at the end of the constructor.
            messageBind.Name = "ApprovalWorkflow";
            messageBind.Path = "Message";
            // Must equal the name of Approve's parameter; the bound value is matched to the method
            // by this name.
            message.ParameterName = "message";
            message.SetBinding(WorkflowParameterBinding.ValueProperty, messageBind);
            approve.Name = "approve";
            approve.InterfaceType = typeof(EventHandlingLocalService);
            approve.MethodName = "Approve";
            approve.ParameterBindings.Add(message);
            this.Activities.Add(approve);
            this.Name = "ApprovalWorkflow";
            this.CanModifyActivities = false;
        }
    }

    class Program
    {
        static void Main(string[] args)
        {
            using (WorkflowRuntime workflowRuntime = new WorkflowRuntime())
            {
                // Created unset so WaitOne blocks until a handler sets it; otherwise Main would
                // dispose the runtime while the workflow still runs on another thread.
                AutoResetEvent waitHandle = new AutoResetEvent(false);
                workflowRuntime.WorkflowCompleted += delegate(object sender, WorkflowCompletedEventArgs e) { waitHandle.Set(); };
                workflowRuntime.WorkflowTerminated += delegate(object sender, WorkflowTerminatedEventArgs e)
                {
                    Console.WriteLine(e.Exception.Message);
                    waitHandle.Set();
                };
                ExternalDataExchangeService exchangeService = new ExternalDataExchangeService();
                // The exchange service goes into the runtime before the local service is added to
                // it, which Workflow Foundation requires.
                workflowRuntime.AddService(exchangeService);
                exchangeService.AddService(new ApprovalService());

                workflowRuntime.CreateWorkflow(typeof(ApprovalWorkflow)).Start();
                waitHandle.WaitOne();
            }
        }
    }
}
