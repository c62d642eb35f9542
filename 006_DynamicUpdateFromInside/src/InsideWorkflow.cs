/*
 * Runs a two-step sequential workflow that changes its own structure while it executes. The first
 * code activity prints a timestamp, inserts a two-second DelayActivity into the running instance
 * and applies the change, so the second code activity prints only after that delay. The code
 * condition assigned as DynamicUpdateCondition governs whether such changes are accepted.
 */
namespace DynamicUpdateFromInside
{
    using System;
    using System.ComponentModel.Design;
    using System.Linq;
    using System.Workflow.ComponentModel.Compiler;
    using System.Workflow.ComponentModel.Serialization;
    using System.Workflow.ComponentModel;
    using System.Workflow.ComponentModel.Design;
    using System.Workflow.Runtime;
    using System.Workflow.Activities;
    using System.Workflow.Activities.Rules;

    public sealed class InsideWorkflow : SequentialWorkflowActivity
    {
        private CodeActivity codeActivityAfterDynamicUpdate;
        private CodeActivity codeActivityWDynamicUpdate;

        public InsideWorkflow()
        {
            InitializeComponent();
        }

        private void codeActivityAfterDynamicUpdate_ExecuteCode(object sender, EventArgs e)
        {
            Console.WriteLine("Printed from Code activity after Dynamic Update Code activity at {0}",
                DateTime.Now.TimeOfDay);
        }

        private void DynamicCondition(object sender, ConditionalEventArgs e)
        {
            // This is the condition the workflow installs as its DynamicUpdateCondition; it
            // allows the change that codeActivityWDynamicUpdate applies.
            e.Result = true;
        }

        private void codeActivityWDynamicUpdate_ExecuteCode(object sender, EventArgs e)
        {
            Console.WriteLine("Printed from Code activity before Dynamic Update Code activity at {0}",
                DateTime.Now.TimeOfDay);

            // The edit is made on TransientWorkflow, a working copy, and takes effect only when
            // ApplyWorkflowChanges runs below.
            WorkflowChanges workflowChanges = new WorkflowChanges(this);
            DelayActivity delayActivity = new DelayActivity();
            delayActivity.Name = "delayOrder";
            delayActivity.TimeoutDuration = new TimeSpan(0, 0, 2);
            // Activities hold [codeActivityWDynamicUpdate, codeActivityAfterDynamicUpdate] in the
            // order InitializeComponent adds them, so index 1 places the delay between them;
            // changing the order of those Add calls would move where it lands.
            workflowChanges.TransientWorkflow.Activities.Insert(1, delayActivity);
            ApplyWorkflowChanges(workflowChanges);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            CodeCondition codeCondition = new CodeCondition();
            this.codeActivityAfterDynamicUpdate = new CodeActivity();
            this.codeActivityWDynamicUpdate = new CodeActivity();

            this.codeActivityAfterDynamicUpdate.Name = "codeActivityAfterDynamicUpdate";
            this.codeActivityAfterDynamicUpdate.ExecuteCode += new EventHandler(this.codeActivityAfterDynamicUpdate_ExecuteCode);

            this.codeActivityWDynamicUpdate.Name = "codeActivityWDynamicUpdate";
            this.codeActivityWDynamicUpdate.ExecuteCode += new EventHandler(this.codeActivityWDynamicUpdate_ExecuteCode);

            this.Activities.Add(this.codeActivityWDynamicUpdate);
            this.Activities.Add(this.codeActivityAfterDynamicUpdate);
            codeCondition.Condition += new EventHandler<ConditionalEventArgs>(this.DynamicCondition);
            this.DynamicUpdateCondition = codeCondition;
            this.Name = "InsideWorkflow";
            this.SetValue(WorkflowChanges.ConditionProperty, codeCondition);
            this.CanModifyActivities = false;
        }
    }
}
