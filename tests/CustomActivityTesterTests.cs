/*
 * Checks the customer-hold messages that the 004 workflows print. The first two tests read one
 * shared run of the whole program. The third hosts Workflow1 in this process with an OrderAmount
 * of 400 and captures what it writes by swapping Console.Out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Workflow.Runtime;
using Xunit;

namespace Tests
{
    /// <summary>004's workflows, with the SQL Server stand-in serving CustomActivity.sql.</summary>
    public class CustomActivityTesterTests
    {
        private static readonly Lazy<string> Output = new Lazy<string>(() => Programs.Run("004_CustomActivityTester/src", "CustomActivityTester"));

        [Fact]
        public void CompoundCreditCheckLeavesCustomer0002OffHold()
        {
            Assert.Contains("customer 0002 (Birch Supplies) is not on hold.", Output.Value);
        }

        [Fact]
        public void Workflow1PreprocessesAndPutsCustomer0001OnHold()
        {
            // The first fragment matches the first "not on hold." anywhere in the output, so the
            // preprocessing and hold messages must come after it.
            Programs.AssertInOrder(Output.Value, "not on hold.", "I am preprocessing from an event handler.", "customer 0001 (Alder Hardware) is on hold.", "Customer is on hold.");
        }

        [Fact]
        public void Workflow1WithinTheCreditLimitTakesTheOtherBranch()
        {
            StringWriter output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try
            {
                using (WorkflowRuntime workflowRuntime = new WorkflowRuntime())
                {
                    ManualResetEvent ended = new ManualResetEvent(false);
                    // Termination also sets the event, so a failing workflow ends the wait at
                    // once. If neither event comes, WaitOne gives false after 30 seconds and the
                    // assertion fails.
                    workflowRuntime.WorkflowCompleted += delegate { ended.Set(); };
                    workflowRuntime.WorkflowTerminated += delegate { ended.Set(); };
                    workflowRuntime.CreateWorkflow(typeof(CustomActivityTester.Workflow1), new Dictionary<string, object> { { "OrderAmount", 400.0 } }).Start();
                    Assert.True(ended.WaitOne(30000));
                }
            }
            finally
            {
                // Console.Out is shared by the whole process, so it is put back even when an
                // assertion throws.
                Console.SetOut(console);
            }
            Programs.AssertInOrder(output.ToString(), "customer 0001 (Alder Hardware) is not on hold.", "Customer is not on hold.");
        }
    }
}
