/*
 * Adds to the base task service an ExecuteTask overload taking IObnevioTaskOptions instead of a
 * plain object.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface IObnevioTaskService : Obnevio.Workflow.Activities.ITaskServiceBase
    {
        Obnevio.Workflow.Activities.ExecuteTaskResult ExecuteTask( Obnevio.Workflow.Activities.ExecuteTaskOptions executeOptions, IObnevioTaskOptions taskOptions );
    }
}
