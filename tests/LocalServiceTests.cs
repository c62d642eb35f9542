/*
 * Runs the 008, 009 and 010 example programs, each afresh, and checks the approval or rejection
 * messages they print.
 */
using Xunit;

namespace Tests
{
    /// <summary>008, 009 and 010 through their examples' workflows and hosts.</summary>
    public class LocalServiceTests
    {
        [Fact]
        public void EscalatedOrderIsApprovedAtLevel2()
        {
            string output = Programs.Run("008_OrderEscalationLocalService/example", "OrderEscalationExample");
            Programs.AssertInOrder(output, "MoreInfo: order 1001 is escalated to level 2.", "Approve: order 1001 is approved at level 2.");
            // A run that printed both outcomes would pass without this check.
            Assert.DoesNotContain("Reject", output);
        }

        [Fact]
        public void Level2RejectionReachesReject()
        {
            string output = Programs.Run("008_OrderEscalationLocalService/example", "OrderEscalationExample", "reject");
            Programs.AssertInOrder(output, "MoreInfo: order 1001", "Reject: order 1001 is rejected at level 2.");
            Assert.DoesNotContain("Approve", output);
        }

        [Fact]
        public void OrderWithinTheLimitIsApproved()
        {
            // Assert.Equal compares the whole output, trailing newline included, so any other line
            // the program prints fails the test.
            Assert.Equal("Approve: order 2001 is approved.\n", Programs.Run("009_TrackingLocalServices/example", "TrackingExample"));
        }

        [Fact]
        public void WorkflowCallsApproveWithItsMessage()
        {
            Assert.Equal("Approve: Order 3001 is approved.\n", Programs.Run("010_EventHandlingLocalServices/example", "EventHandlingExample"));
        }
    }
}
