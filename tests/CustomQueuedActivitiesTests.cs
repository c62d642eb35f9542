/*
 * Checks what 005's example program prints for its queued, service and event-driven activities.
 * The first four tests read one shared run with no arguments. The last two start their own runs
 * with 9999 or 0003 as the argument and look at the typed service's lines, which must come before
 * Birch Supplies' answer.
 */
using System;
using Xunit;

namespace Tests
{
    /// <summary>Through 005's example, with the SQL Server stand-in serving CustomActivity.sql.</summary>
    public class CustomQueuedActivitiesTests
    {
        private static readonly Lazy<string> Output = new Lazy<string>(() => Programs.Run("005_CustomQueuedActivities/example", "CustomQueuedExample"));

        [Fact]
        public void BasicQueuedGetsTheNumberThatTheHostEnqueues()
        {
            Assert.Contains("The customer number is 0003", Output.Value);
        }

        [Fact]
        public void ServiceActivityGetsTheNumberFromItsService()
        {
            Assert.Contains("The customer number retrieved from the service is0001 from service", Output.Value);
        }

        [Fact]
        public void TypedServiceActivityPrintsTheCustomerFromTheDatabase()
        {
            // The typed service's five lines are one fragment, so they must follow each other with
            // nothing between them, and they must come after "from service".
            Programs.AssertInOrder(Output.Value, "from service",
                "The customber is: Alder Hardware\nThe credit limit is: 5000\nThe customer type is: Retail\nThe ytd sales are: 4500\nThe customer hold rule is: Hold over credit limit");
        }

        [Fact]
        public void EventDrivenActivityAnswersOnItsOwnAndAtTheHeadOfABranch()
        {
            Programs.AssertInOrder(Output.Value,
                "Standard queued, Execute method", "The customber is: Birch Supplies", "The customer hold rule is: Never hold",
                "EventDriven permutation in IEventActivity.Subscribe", "The customber is: Alder Hardware",
                "EventDriven-enabled, Execute method: Returned true from ProcessQueueItem.");
            // The timeout message must be absent, so the event-driven branch has to be answered by
            // a customer rather than by its timeout.
            Assert.DoesNotContain("No customer came before the timeout.", Output.Value);
        }

        [Fact]
        public void AnUnknownCustomerIsStillAnsweredWithTheDefaults()
        {
            string output = Programs.Run("005_CustomQueuedActivities/example", "CustomQueuedExample", "9999");
            // Birch Supplies' answer after the empty defaults shows that the run goes on past
            // customer 9999.
            Programs.AssertInOrder(output, "from service", "The customber is: \nThe credit limit is: 0\nThe customer type is: \nThe ytd sales are: 0\n", "The customber is: Birch Supplies");
        }

        [Fact]
        public void ACustomerWithNullAmountsIsAnsweredWithZeros()
        {
            string output = Programs.Run("005_CustomQueuedActivities/example", "CustomQueuedExample", "0003");
            Programs.AssertInOrder(output, "from service", "The customber is: Cedar Traders\nThe credit limit is: 0\nThe customer type is: Retail\nThe ytd sales are: 0\n", "The customber is: Birch Supplies");
        }
    }
}
