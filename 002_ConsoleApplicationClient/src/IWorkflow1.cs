using System;
using System.ServiceModel;


[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
[System.ServiceModel.ServiceContractAttribute(ConfigurationName="IWorkflow1")]
public interface IWorkflow1 {
    
    [System.ServiceModel.OperationContractAttribute(Action="http://tempuri.org/IWorkflow1/GetStatus", ReplyAction="http://tempuri.org/IWorkflow1/GetStatusResponse")]
    string GetStatus(string customer);
}
