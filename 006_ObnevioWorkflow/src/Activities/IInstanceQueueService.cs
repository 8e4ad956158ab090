namespace Obnevio.Workflow.Activities
{
  using System;
  using System.Workflow.Activities;

  using Obnevio.Workflow.ComponentModel;

  /// <summary>
  /// Provides the ability to queue a activity instance.
  /// </summary>
  public interface IInstanceQueueService
  {
    /// <summary>
    /// Register a new instance queue.
    /// </summary>
    /// <param name="workflowId">The workflow id of the instance.</param>
    /// <param name="instanceId">The instance id of the instance.</param>
    /// <param name="queueName">A unique queue name for the instance queue.</param>
    /// <param name="activityName">The name of the activity creating the instance queue.</param>
    /// <param name="queueType">The type name of the instance queue.</param>
    /// <param name="queueData">The data to store in the instance queue.</param>
    /// <param name="expirationTime">Time the instnace queue expires on.</param>
    /// <param name="flags">Flags used when registering the instance queue.</param>
    /// <returns>An instance queuing token.</returns>
    InstanceQueueToken RegisterInstanceQueue(
      int workflowId,
      Guid instanceId,
      Guid queueName,
      string activityName,
      string queueType,
      string queueData,
      DateTime? expirationTime,
      ActivityQueueServiceFlags flags);
    /// <summary>
    /// Delete an instance queue.
    /// </summary>
    /// <param name="queueId">The queue id of the instance queue.</param>
    void DeleteInstanceQueue(long queueId);
  }
}
