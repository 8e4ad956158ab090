namespace Obnevio.Workflow.Activities
{
  /// <summary>
  /// Execute tasks all have a status to indicate whether an
  /// execute task needs to execution with the next queue
  /// item.
  /// </summary>
  public enum ExecuteTaskStatus
  {
    /// <summary>
    /// None means no execution is pending for the next queue item.
    /// </summary>
    None,
    PendingExecute,
    ExecutedDirectly,
  }
}
