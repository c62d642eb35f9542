/*
 * Declares the one-operation contract, GetStatus, that Workflow1's receive activity serves.
 */
using System.ServiceModel;

namespace ContractsAndWorkflows
{
    [ServiceContract]
    public interface IWorkflow1
    {
        [OperationContract]
        string GetStatus(string customer);
    }
}
