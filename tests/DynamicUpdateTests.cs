/*
 * Runs 006 and 007 afresh. The order of their printed messages and activity status lines shows
 * that the delay added at run time executes and closes between the code activities around it.
 */
using Xunit;

namespace Tests
{
    public class DynamicUpdateTests
    {
        [Fact]
        public void InsideWorkflowInsertsTheDelayAfterItsFirstActivity()
        {
            string output = Programs.Run("006_DynamicUpdateFromInside/src", "DynamicUpdateFromInside");
            // Fragments are matched ordinally, so the five spaces before StatusDescription must be
            // printed exactly.
            Programs.AssertInOrder(output,
                "Printed from Code activity before Dynamic Update",
                "Printed from Code activity after Dynamic Update",
                "codeActivityWDynamicUpdate     StatusDescription : Closed",
                "delayOrder     StatusDescription : Executing",
                "delayOrder     StatusDescription : Closed",
                "codeActivityAfterDynamicUpdate     StatusDescription : Executing");
        }

        [Fact]
        public void HostInsertsTheDelayBetweenThePrints()
        {
            string output = Programs.Run("007_DynmicUpdateFromOutside/src", "DynmicUpdateFromOutside");
            // Here the host's message must come between the two prints, and ForcePersist must
            // close before delayOrder starts executing.
            Programs.AssertInOrder(output,
                "Printed from Code activity before Dynamic Update",
                "Host is adding a new Delay Activity",
                "Printed from Code activity after Dynamic Update",
                "ForcePersist     StatusDescription : Closed",
                "delayOrder     StatusDescription : Executing",
                "delayOrder     StatusDescription : Closed",
                "codeActivityAfterDynamicUpdate     StatusDescription : Executing");
        }
    }
}
