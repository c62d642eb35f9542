/*
 * Loads one customer's record for the number it holds and fills the shared customer properties and
 * the year-to-date sales from the first returned row. Execute raises Invoking before it reads
 * CustomerNumber, so a handler can still change the number. The connection and the reader are
 * disposed before the activity reports Closed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Workflow.ComponentModel;

namespace CustomBasicActivities
{
    /// <summary>
    /// Raises Invoking, then reads its customer by CustomerNumber through the GetCustomer stored
    /// procedure of the CustomActivity database. With no matching row the properties keep their
    /// defaults, and so does a NULL amount.
    /// </summary>
    public class Customer : CustomerActivity
    {
        /// <summary>
        /// Uses Windows integrated authentication against the local SQLEXPRESS instance.
        /// </summary>
        private static string ConnectionString = "Initial Catalog=CustomActivity;Data Source=localhost\\SQLEXPRESS; Integrated Security=SSPI;";

        public static DependencyProperty CustomerYtdSalesProperty = DependencyProperty.Register("CustomerYtdSales", typeof(double), typeof(Customer));

        public event EventHandler Invoking;

        public double CustomerYtdSales
        {
            get { return (double)GetValue(CustomerYtdSalesProperty); }
            set { SetValue(CustomerYtdSalesProperty, value); }
        }

        protected override ActivityExecutionStatus Execute(ActivityExecutionContext executionContext)
        {
            // The null check covers the case of no subscribers. Handlers run synchronously, before
            // the query.
            if (Invoking != null)
                Invoking(this, EventArgs.Empty);

            using (SqlConnection connection = new SqlConnection(ConnectionString))
            {
                SqlCommand command = new SqlCommand("GetCustomer", connection) { CommandType = CommandType.StoredProcedure };
                command.Parameters.AddWithValue("@CustomerNumber", CustomerNumber);
                connection.Open();
                using (SqlDataReader reader = command.ExecuteReader())
                {
                    // Only the first row is read; any further rows are ignored.
                    if (reader.Read())
                    {
                        // A NULL name or type becomes an empty string, because DBNull's ToString
                        // returns an empty string.
                        CustomerName = reader["CustomerName"].ToString().Trim();
                        // For example, NULL gives 0 and "2500.00" gives 2500. Double.Parse uses
                        // the current culture and throws on text that is not a number, which ends
                        // Execute with that exception.
                        CustomerCreditLimit = reader["CustomerCreditLimit"] is DBNull ? 0 : Double.Parse(reader["CustomerCreditLimit"].ToString());
                        CustomerType = reader["CustomerType"].ToString().Trim();
                        CustomerYtdSales = reader["CustomerYtdSales"] is DBNull ? 0 : Double.Parse(reader["CustomerYtdSales"].ToString());
                        CustomerHoldRules = reader["CustomerHoldRules"].ToString().Trim();
                    }
                }
            }
            // SQL errors are not caught here, so they leave Execute; reaching this line means the
            // query ran.
            return ActivityExecutionStatus.Closed;
        }
    }
}
