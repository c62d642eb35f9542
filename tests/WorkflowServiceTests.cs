/*
 * Runs 003's host, and while it serves, runs 002's client and 001's client workflow against it,
 * then lets the host end. The outputs are kept in one Lazy array in the order host, client, client
 * workflow. The last test runs 001 with no host running.
 */
using System;
using System.Diagnostics;
using Xunit;

namespace Tests
{
    /// <summary>003's host serving 002's client and 001's client workflow; then 001 with no service.</summary>
    public class WorkflowServiceTests
    {
        private static readonly Lazy<string[]> Served = new Lazy<string[]>(() =>
        {
            using (Process host = Programs.Start("003_ConsoleApplicationWcfWorkflowHos/src", "ConsoleApplicationWcfWorkflowHost"))
            {
                // Reading the ready line blocks until the host has printed it, so the clients
                // start only after that.
                Assert.Equal("The service is ready.", host.StandardOutput.ReadLine());
                string client = Programs.Run("002_ConsoleApplicationClient/src", "ConsoleApplicationClient");
                string clientWorkflow = Programs.Run("001_ClientWorkflow/src", "ClientWorkflow");
                // The line is written before ReadToEnd because ReadToEnd returns only when the
                // host's output closes.
                host.StandardInput.WriteLine();
                string hostOutput = host.StandardOutput.ReadToEnd();
                Assert.True(host.WaitForExit(10000));
                return new[] { hostOutput, client, clientWorkflow };
            }
        });

        [Fact]
        public void HostCompletesAWorkflowInstanceForEachCall()
        {
            Programs.AssertInOrder(Served.Value[0], "WorkflowServiceHost accessed runtime completed handler.", "WorkflowServiceHost accessed runtime completed handler.");
        }

        [Fact]
        public void ClientProxyGetsTheStatusFromTheWorkflow()
        {
            Assert.Contains("the status is from the status method is: Customer 1 is active", Served.Value[1]);
        }

        [Fact]
        public void ClientWorkflowSendsTheCustomerAndPrintsTheStatus()
        {
            Assert.Contains("The service returns the following: Customer 1 is active", Served.Value[2]);
        }

        [Fact]
        public void ClientWorkflowWithNoServiceTerminatesAndTheProgramEnds()
        {
            string output = Programs.Run("001_ClientWorkflow/src", "ClientWorkflow");
            Assert.DoesNotContain("The service returns", output);
            // The pattern needs exactly one non-empty line at the start, followed by the prompt.
            Assert.Matches("^.+\nPress enter to continue.", output);
        }
    }
}
