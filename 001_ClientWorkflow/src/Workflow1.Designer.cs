using System;
using System.Diagnostics;
using System.Workflow.Activities;
using System.Workflow.ComponentModel;

namespace ClientWorkflow
{
    partial class Workflow1
    {
        [DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            ChannelToken channelToken1 = new ChannelToken();
            ActivityBind returnValueBind = new ActivityBind();
            WorkflowParameterBinding returnValueBinding = new WorkflowParameterBinding();
            ActivityBind customerBind = new ActivityBind();
            WorkflowParameterBinding customerBinding = new WorkflowParameterBinding();
            TypedOperationInfo operationInfo = new TypedOperationInfo();
            this.codeActivity2 = new CodeActivity();
            this.sendActivity1 = new SendActivity();
            this.codeActivity1 = new CodeActivity();
            // 
            // codeActivity2
            // 
            this.codeActivity2.Name = "codeActivity2";
            this.codeActivity2.ExecuteCode += new EventHandler(this.codeActivity2_ExecuteCode);
            // 
            // sendActivity1
            // 
            channelToken1.EndpointName = "WSHttpContextBinding_IWorkflow1";
            channelToken1.Name = "TheChannelToUse";
            channelToken1.OwnerActivityName = "Workflow1";
            this.sendActivity1.ChannelToken = channelToken1;
            this.sendActivity1.Name = "sendActivity1";
            returnValueBind.Name = "Workflow1";
            returnValueBind.Path = "StatusValueReturned";
            returnValueBinding.ParameterName = "(ReturnValue)";
            returnValueBinding.SetBinding(WorkflowParameterBinding.ValueProperty, returnValueBind);
            customerBind.Name = "Workflow1";
            customerBind.Path = "CustomerValueSent";
            customerBinding.ParameterName = "customer";
            customerBinding.SetBinding(WorkflowParameterBinding.ValueProperty, customerBind);
            this.sendActivity1.ParameterBindings.Add(returnValueBinding);
            this.sendActivity1.ParameterBindings.Add(customerBinding);
            operationInfo.ContractType = typeof(ContractsAndWorkflows.IWorkflow1);
            operationInfo.Name = "GetStatus";
            this.sendActivity1.ServiceOperationInfo = operationInfo;
            // 
            // codeActivity1
            // 
            this.codeActivity1.Name = "codeActivity1";
            this.codeActivity1.ExecuteCode += new EventHandler(this.codeActivity1_ExecuteCode);
            // 
            // Workflow1
            // 
            this.Activities.Add(this.codeActivity1);
            this.Activities.Add(this.sendActivity1);
            this.Activities.Add(this.codeActivity2);
            this.Name = "Workflow1";
            this.CanModifyActivities = false;
        }

        private CodeActivity codeActivity2;
        private SendActivity sendActivity1;
        private CodeActivity codeActivity1;
    }
}
