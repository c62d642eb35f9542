using System.ServiceModel;


[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
public class Workflow1Client : System.ServiceModel.ClientBase<IWorkflow1>, IWorkflow1 {
    
    public Workflow1Client() {
    }
    
    public Workflow1Client(string endpointConfigurationName) : 
            base(endpointConfigurationName) {
    }
    
    public Workflow1Client(string endpointConfigurationName, string remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public Workflow1Client(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(endpointConfigurationName, remoteAddress) {
    }
    
    public Workflow1Client(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
            base(binding, remoteAddress) {
    }
    
    public string GetStatus(string customer) {
        return base.Channel.GetStatus(customer);
    }
}
