/*
 * Runs three steps in order. The first code step sets the customer value, the send step calls
 * GetStatus on IWorkflow1 with it, and the last code step prints the reply.
 */
using System;
using System.ComponentModel.Design;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.Runtime;

namespace ClientWorkflow
{
    public sealed partial class Workflow1 : SequentialWorkflowActivity
    {
        /// <summary>
        /// The send step's bindings refer to these fields by name, so renaming them breaks the
        /// parameter and return-value binding.
        /// </summary>
        public string StatusValueReturned = null;
        public string CustomerValueSent = null;

        public Workflow1()
        {
            InitializeComponent();
        }

        private void codeActivity1_ExecuteCode(object sender, EventArgs e)
        {
            CustomerValueSent = "1";
        }

        private void codeActivity2_ExecuteCode(object sender, EventArgs e)
        {
            Console.WriteLine("The service returns the following: {0}", StatusValueReturned);
        }
    }
}
