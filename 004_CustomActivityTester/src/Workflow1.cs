/*
 * Constructs Workflow1. Its activities, bindings, OrderAmount property and code handlers are in
 * the designer partial, and the constructor only runs InitializeComponent to assemble them.
 */
using System.ComponentModel.Design;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;
using System.Workflow.Runtime;
using System.Workflow.Activities;
using System.Workflow.Activities.Rules;
using CustomBasicActivities;

namespace CustomActivityTester
{
    public sealed partial class Workflow1 : SequentialWorkflowActivity
    {
        public Workflow1()
        {
            InitializeComponent();
        }

    }
}
