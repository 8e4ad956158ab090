/*
 * Reports how a task was handled. The token constructor marks it PendingExecute for queued work,
 * and the collection constructor marks it ExecutedDirectly with those results. The parameterless
 * constructor leaves all three properties at their defaults.
 */
namespace Obnevio.Workflow.Activities
{
    public class ExecuteTaskResult
    {
        public ExecuteTaskResult()
        {
        }

        public ExecuteTaskResult(string taskToken)
        {
            TaskToken = taskToken;
            Status = ExecuteTaskStatus.PendingExecute;
        }

        public ExecuteTaskResult(Obnevio.Workflow.ComponentModel.ActivityQueueItemCollection collection)
        {
            this.DirectExecuteResults = collection;
            this.Status = ExecuteTaskStatus.ExecutedDirectly;
        }

        public ExecuteTaskStatus Status { get; set; }
        public string TaskToken { get; set; }
        public Obnevio.Workflow.ComponentModel.ActivityQueueItemCollection DirectExecuteResults { get; set; }
    }
}
