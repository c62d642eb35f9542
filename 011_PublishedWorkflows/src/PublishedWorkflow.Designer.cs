using System.Workflow.Activities;

namespace PublishedWorkflows
{
    partial class PublishedWorkflow
    {
        #region Designer generated code
        private CodeActivity codeActivity3;
        private WebServiceFaultActivity webServiceFaultActivity1;
        private IfElseBranchActivity ifElseBranchActivity2;
        /// <summary>
        /// Holds the normal path, and runs only when NullCustomerRule is true; otherwise the fault
        /// branch runs.
        /// </summary>
        private IfElseBranchActivity ifElseBranchActivity1;
        private IfElseActivity CheckForFaults;
        private CodeActivity codeActivity2;
        private CodeActivity codeActivity1;
        private IfElseBranchActivity Rejected;
        /// <summary>
        /// Evaluated first; Rejected has no condition, so it runs whenever ApprovedCustomerRule is
        /// false.
        /// </summary>
        private IfElseBranchActivity Approved;
        private WebServiceOutputActivity webServiceOutputActivity1;
        private IfElseActivity CheckApprovalStatus;
        private WebServiceInputActivity webServiceInputActivity1;

        [System.Diagnostics.DebuggerNonUserCode]
        private void InitializeComponent()
        {
            this.CanModifyActivities = true;
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference1 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.ComponentModel.ActivityBind activitybind1 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.ActivityBind activitybind2 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.WorkflowParameterBinding workflowparameterbinding1 = new System.Workflow.ComponentModel.WorkflowParameterBinding();
            System.Workflow.Activities.Rules.RuleConditionReference ruleconditionreference2 = new System.Workflow.Activities.Rules.RuleConditionReference();
            System.Workflow.ComponentModel.ActivityBind activitybind3 = new System.Workflow.ComponentModel.ActivityBind();
            System.Workflow.ComponentModel.WorkflowParameterBinding workflowparameterbinding2 = new System.Workflow.ComponentModel.WorkflowParameterBinding();
            this.codeActivity2 = new System.Workflow.Activities.CodeActivity();
            this.codeActivity1 = new System.Workflow.Activities.CodeActivity();
            this.Rejected = new System.Workflow.Activities.IfElseBranchActivity();
            this.Approved = new System.Workflow.Activities.IfElseBranchActivity();
            this.codeActivity3 = new System.Workflow.Activities.CodeActivity();
            this.webServiceFaultActivity1 = new System.Workflow.Activities.WebServiceFaultActivity();
            this.webServiceOutputActivity1 = new System.Workflow.Activities.WebServiceOutputActivity();
            this.CheckApprovalStatus = new System.Workflow.Activities.IfElseActivity();
            this.ifElseBranchActivity2 = new System.Workflow.Activities.IfElseBranchActivity();
            this.ifElseBranchActivity1 = new System.Workflow.Activities.IfElseBranchActivity();
            this.CheckForFaults = new System.Workflow.Activities.IfElseActivity();
            this.webServiceInputActivity1 = new System.Workflow.Activities.WebServiceInputActivity();
            // 
            // codeActivity2
            // 
            this.codeActivity2.Name = "codeActivity2";
            this.codeActivity2.ExecuteCode += new System.EventHandler(this.codeActivity2_ExecuteCode);
            // 
            // codeActivity1
            // 
            this.codeActivity1.Name = "codeActivity1";
            this.codeActivity1.ExecuteCode += new System.EventHandler(this.codeActivity1_ExecuteCode);
            // 
            // Rejected
            // 
            this.Rejected.Activities.Add(this.codeActivity2);
            this.Rejected.Name = "Rejected";
            // 
            // Approved
            // 
            this.Approved.Activities.Add(this.codeActivity1);
            ruleconditionreference1.ConditionName = "ApprovedCustomerRule";
            this.Approved.Condition = ruleconditionreference1;
            this.Approved.Name = "Approved";
            // 
            // codeActivity3
            // 
            this.codeActivity3.Name = "codeActivity3";
            this.codeActivity3.ExecuteCode += new System.EventHandler(this.codeActivity3_ExecuteCode);
            // 
            // webServiceFaultActivity1
            // 
            activitybind1.Name = "PublishedWorkflow";
            activitybind1.Path = "ex";
            this.webServiceFaultActivity1.InputActivityName = "webServiceInputActivity1";
            this.webServiceFaultActivity1.Name = "webServiceFaultActivity1";
            this.webServiceFaultActivity1.SetBinding(System.Workflow.Activities.WebServiceFaultActivity.FaultProperty, activitybind1);
            // 
            // webServiceOutputActivity1
            // 
            this.webServiceOutputActivity1.InputActivityName = "webServiceInputActivity1";
            this.webServiceOutputActivity1.Name = "webServiceOutputActivity1";
            activitybind2.Name = "PublishedWorkflow";
            activitybind2.Path = "CustomerStatus";
            workflowparameterbinding1.ParameterName = "CustomerStatus";
            workflowparameterbinding1.SetBinding(System.Workflow.ComponentModel.WorkflowParameterBinding.ValueProperty, activitybind2);
            this.webServiceOutputActivity1.ParameterBindings.Add(workflowparameterbinding1);
            this.webServiceOutputActivity1.SendingOutput += new System.EventHandler(this.WebServiceReturning);
            // 
            // CheckApprovalStatus
            // 
            this.CheckApprovalStatus.Activities.Add(this.Approved);
            this.CheckApprovalStatus.Activities.Add(this.Rejected);
            this.CheckApprovalStatus.Name = "CheckApprovalStatus";
            // 
            // ifElseBranchActivity2
            // 
            this.ifElseBranchActivity2.Activities.Add(this.webServiceFaultActivity1);
            this.ifElseBranchActivity2.Activities.Add(this.codeActivity3);
            this.ifElseBranchActivity2.Name = "ifElseBranchActivity2";
            // 
            // ifElseBranchActivity1
            // 
            this.ifElseBranchActivity1.Activities.Add(this.CheckApprovalStatus);
            this.ifElseBranchActivity1.Activities.Add(this.webServiceOutputActivity1);
            ruleconditionreference2.ConditionName = "NullCustomerRule";
            this.ifElseBranchActivity1.Condition = ruleconditionreference2;
            this.ifElseBranchActivity1.Name = "ifElseBranchActivity1";
            // 
            // CheckForFaults
            // 
            this.CheckForFaults.Activities.Add(this.ifElseBranchActivity1);
            this.CheckForFaults.Activities.Add(this.ifElseBranchActivity2);
            this.CheckForFaults.Name = "CheckForFaults";
            // 
            // webServiceInputActivity1
            // 
            this.webServiceInputActivity1.InterfaceType = typeof(PublishedWorkflows.ICustomers);
            this.webServiceInputActivity1.IsActivating = true;
            this.webServiceInputActivity1.MethodName = "CheckCustomer";
            this.webServiceInputActivity1.Name = "webServiceInputActivity1";
            activitybind3.Name = "PublishedWorkflow";
            activitybind3.Path = "CustomerId";
            workflowparameterbinding2.ParameterName = "CustomerId";
            workflowparameterbinding2.SetBinding(System.Workflow.ComponentModel.WorkflowParameterBinding.ValueProperty, activitybind3);
            this.webServiceInputActivity1.ParameterBindings.Add(workflowparameterbinding2);
            this.webServiceInputActivity1.InputReceived += new System.EventHandler(this.WebServiceExecuting);
            // 
            // PublishedWorkflow
            // 
            this.Activities.Add(this.webServiceInputActivity1);
            this.Activities.Add(this.CheckForFaults);
            this.Name = "PublishedWorkflow";
            this.CanModifyActivities = false;

        }

        #endregion

    }
}
