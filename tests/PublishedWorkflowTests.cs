/*
 * Calls the 011 web service's CheckCustomer directly in this process, on a new service object each
 * time, and checks the status it gives back or the exception it throws.
 */
using System;
using PublishedWorkflows;
using Xunit;

namespace Tests
{
    /// <summary>011 through CheckCustomer, the web method that ASP.NET calls.</summary>
    public class PublishedWorkflowTests
    {
        private static string CheckCustomer(string customerId)
        {
            string customerStatus;
            new PublishedWorkflow_WebService().CheckCustomer(customerId, out customerStatus);
            return customerStatus;
        }

        [Fact]
        public void Customer0001IsApproved()
        {
            Assert.Equal("Approved", CheckCustomer("0001"));
        }

        [Fact]
        public void AnotherCustomerIsRejected()
        {
            Assert.Equal("Rejected", CheckCustomer("0002"));
        }

        [Fact]
        public void NoCustomerIdAnswersTheWorkflowsFault()
        {
            // Assert.Throws requires exactly System.Exception, not a subclass. The expected
            // message is the one a parameterless Exception carries.
            Exception fault = Assert.Throws<Exception>(() => CheckCustomer(null));
            Assert.Equal("Exception of type 'System.Exception' was thrown.", fault.Message);
        }
    }
}
