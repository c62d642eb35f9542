using System;
using System.Diagnostics;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;

namespace ContractsAndWorkflows
{
    partial class Workflow1
    {
        [DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            ActivityBind returnValueBind = new ActivityBind();
            WorkflowParameterBinding returnValueBinding = new WorkflowParameterBinding();
            ActivityBind customerBind = new ActivityBind();
            WorkflowParameterBinding customerBinding = new WorkflowParameterBinding();
            TypedOperationInfo operationInfo = new TypedOperationInfo();
            this.receiveActivity1 = new ReceiveActivity();
            this.codeActivity1 = new CodeActivity();
            // 
            // codeActivity1
            // 
            this.codeActivity1.Name = "codeActivity1";
            this.codeActivity1.ExecuteCode += new EventHandler(this.codeActivity1_ExecuteCode);
            // 
            // receiveActivity1
            // 
            this.receiveActivity1.Activities.Add(this.codeActivity1);
            this.receiveActivity1.CanCreateInstance = true;
            this.receiveActivity1.Name = "receiveActivity1";
            returnValueBind.Name = "Workflow1";
            returnValueBind.Path = "StatusReturned";
            returnValueBinding.ParameterName = "(ReturnValue)";
            returnValueBinding.SetBinding(WorkflowParameterBinding.ValueProperty, returnValueBind);
            customerBind.Name = "Workflow1";
            customerBind.Path = "CustomerReceived";
            customerBinding.ParameterName = "customer";
            customerBinding.SetBinding(WorkflowParameterBinding.ValueProperty, customerBind);
            this.receiveActivity1.ParameterBindings.Add(returnValueBinding);
            this.receiveActivity1.ParameterBindings.Add(customerBinding);
            operationInfo.ContractType = typeof(ContractsAndWorkflows.IWorkflow1);
            operationInfo.Name = "GetStatus";
            this.receiveActivity1.ServiceOperationInfo = operationInfo;
            // 
            // Workflow1
            // 
            this.Activities.Add(this.receiveActivity1);
            this.Name = "Workflow1";
            this.CanModifyActivities = false;
        }

        private ReceiveActivity receiveActivity1;
        private CodeActivity codeActivity1;
    }
}
