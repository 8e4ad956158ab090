namespace Obnevio.Workflow.Activities
{
  using System.Workflow.ComponentModel;
  using System.Workflow.ComponentModel.Compiler;
  using System.Workflow.ComponentModel.Serialization;
  using System.Workflow.Runtime;

  /// <summary>
  /// Supports tracking while in the context of a task.
  /// </summary>
  public interface IActivityTracking
  {
    /// <summary>
    /// Track an error.
    /// </summary>
    /// <param name="value">The value to track.</param>
    void TrackError(object value);

    /// <summary>
    /// Track a warning.
    /// </summary>
    /// <param name="value">The value to track.</param>
    void TrackWarning(object value);

    /// <summary>
    /// Track data using a tracking key.
    /// </summary>
    /// <param name="trackingKey">The tracking key.</param>
    /// <param name="value">The value to track.</param>
    void TrackData(string trackingKey, object value);
  }
}
