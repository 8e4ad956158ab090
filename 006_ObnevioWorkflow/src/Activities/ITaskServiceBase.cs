/*
 * Declares task execution from two option objects, plus cancel and data-send calls that are keyed
 * by a task token string.
 */
namespace Obnevio.Workflow.Activities
{
    public interface ITaskServiceBase
    {
        ExecuteTaskResult Execute( ExecuteTaskOptions executeOptions, object taskOptions );

        void Cancel( string taskToken );

        void SendTaskData( string taskToken, string requestId, object data );
    }
}
