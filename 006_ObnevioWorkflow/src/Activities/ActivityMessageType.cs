namespace Obnevio.Workflow.Activities
{
  /// <summary>
  /// Possible types of messages that can be sent from an activity.
  /// </summary>
  public enum ActivityMessageType
  {
    /// <summary>
    /// Listed from least to most severe.
    /// </summary>
    Information,
    Warning,
    Error
  }
}
