using System.Collections.ObjectModel;

using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities
{
  /// <summary>
  /// Base for composite activities. It adds access to the dynamic child instance and tracking
  /// helpers that stay silent at design time.
  /// </summary>
  public abstract class CompositeActivityBase : System.Workflow.ComponentModel.CompositeActivity
  {
    /// <summary>
    /// Gets the dynamically instantiated child activity.
    /// </summary>
    public Activity DynamicActivity
    {
      get
      {
        // Only the first enabled child is considered. The result is null when there are no enabled
        // children or when no dynamic instance of that child exists.
        ReadOnlyCollection<Activity> activities = EnabledActivities;
        if (activities.Count > 0)
        {
          Activity[] dynamicActivities = GetDynamicActivities(activities[0]);
          if (dynamicActivities.Length > 0)
          {
            return (dynamicActivities[0]);
          }
        }
        return null;
      }
    }

    /// <summary>
    /// Logs an informational message.
    /// </summary>
    /// <param name="information">The informational message.</param>
    protected void TrackInformation(object information)
    {
      // Nothing is tracked in design mode. Information, warning and error each use their own
      // tracking key.
      if (!DesignMode)
      {
        TrackData("{22}", information);
      }
    }

    /// <summary>
    /// Logs an warning message.
    /// </summary>
    /// <param name="warning">The warning message.</param>
    protected void TrackWarning(object warning)
    {
      if (!DesignMode)
      {
        TrackData("{21}", warning);
      }
    }

    /// <summary>
    /// Logs an error message.
    /// </summary>
    /// <param name="error">The error message.</param>
    protected void TrackError(object error)
    {
      if (!DesignMode)
      {
        TrackData("{20}", error);
      }
    }
  }
}
