using System;
using System.Workflow.Activities;

namespace ContractsAndWorkflows
{
    /// <summary>
    /// Serves IWorkflow1.GetStatus: each call starts an instance, which answers with the status of
    /// the customer received.
    /// </summary>
    public sealed partial class Workflow1 : SequentialWorkflowActivity
    {
        /// <summary>
        /// Bound by name through ActivityBind paths to GetStatus's customer and return value.
        /// </summary>
        public string CustomerReceived = null;
        public string StatusReturned = null;

        public Workflow1()
        {
            InitializeComponent();
        }

        private void codeActivity1_ExecuteCode(object sender, EventArgs e)
        {
            StatusReturned = "Customer " + CustomerReceived + " is active";
        }
    }
}
