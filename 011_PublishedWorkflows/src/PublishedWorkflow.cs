/*
 * Publishes a Windows Workflow Foundation sequential workflow as an ASMX web service with a single
 * CheckCustomer operation. The web service class starts a new workflow instance for each call,
 * passes in the customer id through the ICustomers contract, and returns the status that the
 * workflow sets. The workflow's code handlers set CustomerStatus to "Approved" or "Rejected" and
 * write event log entries around the call. The activity tree built in InitializeComponent decides
 * which handlers run and in what order.
 */
using System;
using System.Workflow.Runtime;
using System.Workflow.Runtime.Hosting;
using System.Workflow.ComponentModel;
using System.Workflow.Activities;
using System.Diagnostics;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using System.Xml.XPath;
using System.Workflow.Activities.Rules;

namespace PublishedWorkflows
{
    public sealed partial class PublishedWorkflow : SequentialWorkflowActivity
    {
        /// <summary>
        /// CustomerId and CustomerStatus are registered as dependency properties, so their values
        /// live in the activity's property store and are reached only through GetValue and
        /// SetValue.
        /// </summary>
        public static DependencyProperty CustomerIdProperty = System.Workflow.ComponentModel.DependencyProperty.Register("CustomerId", typeof(System.String), typeof(PublishedWorkflow));
        public static DependencyProperty CustomerStatusProperty = System.Workflow.ComponentModel.DependencyProperty.Register("CustomerStatus", typeof(System.String), typeof(PublishedWorkflow));
        public System.Exception ex = new Exception();
        public PublishedWorkflow()
        {
            // Builds the workflow's activity tree and wires up the handlers below, so it must run
            // before the runtime executes the instance.
            InitializeComponent();
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("CustomerId")]
        [Category("CustomerId Category")]
        [Browsable(true)]
        
        public System.String CustomerId
        {
            get
            {
                // Returns null until a value has been set, because the registration supplies no
                // default.
                return ((String)(base.GetValue(PublishedWorkflow.CustomerIdProperty)));
            }
            set
            {
                base.SetValue(PublishedWorkflow.CustomerIdProperty, value);
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Description("CustomerStatus")]
        [Category("CustomerStatus Category")]
        [Browsable(true)]
        
        public System.String CustomerStatus
        {
            get
            {
                return ((String)(base.GetValue(PublishedWorkflow.CustomerStatusProperty)));
            }
            set
            {
                base.SetValue(PublishedWorkflow.CustomerStatusProperty, value);
            }
        }

        private void WebServiceExecuting(object sender, EventArgs e)
        {
            // Writes an informational entry under the event source "PublishedWorkflow", stamped
            // with the local time.
            System.Diagnostics.EventLog.WriteEntry("PublishedWorkflow", "CheckCustomer method invoked at " + System.DateTime.Now);
        }

        private void codeActivity1_ExecuteCode(object sender, EventArgs e)
        {
            // This is the value the web method sends back as its out parameter when this branch
            // runs.
            CustomerStatus = "Approved";
        }

        private void codeActivity2_ExecuteCode(object sender, EventArgs e)
        {
            CustomerStatus = "Rejected";
        }

        private void WebServiceReturning(object sender, EventArgs e)
        {
            System.Diagnostics.EventLog.WriteEntry("PublishedWorkflow", "CheckCustomer method returning results at " + System.DateTime.Now);
        }

        private void codeActivity3_ExecuteCode(object sender, EventArgs e)
        {
            System.Diagnostics.EventLog.WriteEntry("PublishedWorkflow", "After SOAP Fault " + System.DateTime.Now);
        }
    }
}

namespace PublishedWorkflows
{
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1, EmitConformanceClaims = true)]
    public class PublishedWorkflow_WebService : WorkflowWebService
    {
        /// <summary>
        /// Passing the workflow type tells the base class which workflow to create and route calls
        /// to.
        /// </summary>
        public PublishedWorkflow_WebService() : base(typeof(PublishedWorkflow))
        {
        }

        [WebMethod(EnableSession = false, Description = "CheckCustomer")]
        public virtual void CheckCustomer(System.String CustomerId, out System.String CustomerStatus)
        {
            // The true argument marks this as an activating call, so each request starts a new
            // workflow instance. Only the input argument is sent, and the out value comes back as
            // results[0].
            object[] results = this.Invoke(typeof(ICustomers), "CheckCustomer", true, new object[] { CustomerId});
            CustomerStatus = ((System.String)(results[0]));
        }
    
    }

}

namespace PublishedWorkflows
{
    using System.Web.Services;
/// <summary>
/// This contract must match the operation the workflow's receive activity expects; its out
/// parameter becomes the response value.
/// </summary>
internal interface ICustomers 
    {
        void CheckCustomer(string CustomerId, out string CustomerStatus);
    }
}
