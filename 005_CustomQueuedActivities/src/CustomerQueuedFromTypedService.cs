/*
 * Host-side service that looks up one customer in a database and returns the record to the
 * requesting workflow. The request runs on a thread-pool thread carrying the instance id, the
 * reply queue name and the customer number. The worker calls the GetCustomer stored procedure,
 * reads at most one row into a CustomerEventArgs, and enqueues that object into the named queue of
 * the instance it fetches from the runtime.
 */
using System;
using System.Threading;
using System.Workflow.Runtime;
using System.Workflow.ComponentModel;
using System.Data.SqlClient;
using System.Data;

namespace CustomQueuedActivities
{
    public class CustomerQueuedFromTypedService
    {
        /// <summary>
        /// The same connection string is used for every lookup; with Integrated Security the
        /// process's Windows identity signs in to the database.
        /// </summary>
        private static string ConnectionString = "Initial Catalog=CustomActivity;Data Source=localhost\\SQLEXPRESS; Integrated Security=SSPI;";
        private WorkflowRuntime runtime;

        public CustomerQueuedFromTypedService(WorkflowRuntime runtime)
        {
            this.runtime = runtime;
        }

        public void GetCustomerCalledFromActivity(IComparable resultQueueName, string customerNumber)
        {
            // The instance id is captured on the workflow thread, along with the reply queue name
            // and customer number, for use on the worker thread.
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.GetCustomerOnWorkerThread), new CustomerState(WorkflowEnvironment.WorkflowInstanceId, resultQueueName, customerNumber));
        }

        private void GetCustomerOnWorkerThread(object state)
        {
            CustomerState customerState = state as CustomerState;

            SqlConnection conn = new SqlConnection(ConnectionString);
            SqlCommand getCustomerCommand = new SqlCommand("GetCustomer", conn);
            getCustomerCommand.CommandType = CommandType.StoredProcedure;
            // The customer number is sent as a parameter value rather than placed into the command
            // text.
            getCustomerCommand.Parameters.AddWithValue("@CustomerNumber",
                customerState.customerNumber);

            conn.Open();

            // These defaults stand whenever no row comes back.
            String customerName = null;
            Double customerCreditLimit = 0;
            String customerType = null;
            Double customerYtdSales = 0;
            String customerHoldRules = null;

            // CloseConnection means disposing the reader also closes the connection that was
            // opened above; the connection and the command are disposed even when the call fails.
            using (conn)
            using (getCustomerCommand)
            using (SqlDataReader reader = getCustomerCommand.ExecuteReader(CommandBehavior.CloseConnection))
            {
                // Only the first row is read. With no row, the enqueued object still carries the
                // customer number, but with null strings and zero amounts.
                if (reader.Read())
                {
                    // DBNull.ToString returns an empty string, so a NULL name becomes "" rather
                    // than null. Trim then drops surrounding blanks, such as padding from
                    // fixed-width columns.
                    customerName = reader["CustomerName"].ToString().Trim();
                    // A NULL (DBNull) amount keeps its default of 0; any other goes through
                    // ToString then Parse.
                    customerCreditLimit = reader["CustomerCreditLimit"] is DBNull ? 0 : Double.Parse(reader["CustomerCreditLimit"].ToString());
                    customerType = reader["CustomerType"].ToString().Trim();
                    // The year-to-date sales follow the same rule as the credit limit. For
                    // example, a stored 1250.75 becomes "1250.75" and parses back to 1250.75 under
                    // a culture whose decimal separator is '.'.
                    customerYtdSales = reader["CustomerYtdSales"] is DBNull ? 0 : Double.Parse(reader["CustomerYtdSales"].ToString());
                    customerHoldRules = reader["CustomerHoldRules"].ToString().Trim();
                }
                // The instance is looked up by the id captured on the workflow thread.
                WorkflowInstance instance = runtime.GetWorkflow(customerState.instanceId);

                CustomerEventArgs customerEventArgs = new CustomerEventArgs(customerState.customerNumber,
                    customerName,
                    customerCreditLimit,
                    customerType,
                    customerYtdSales,
                    customerHoldRules);

                // The record is enqueued into the queue the activity named while the reader is
                // still open, inside the using blocks.
                instance.EnqueueItem(customerState.resultQueueName, customerEventArgs, null, null);
            }
        }

        /// <summary>
        /// Carries the instance id, reply queue name and customer number to the worker callback.
        /// </summary>
        private class CustomerState
        {
            public Guid instanceId;
            public IComparable resultQueueName;
            public String customerNumber;

            public CustomerState(Guid instanceId, IComparable resultQueueName,
                String customerNumber)
            {
                this.instanceId = instanceId;
                this.resultQueueName = resultQueueName;
                this.customerNumber = customerNumber;
            }
        }

    }
}
