using System;
using System.Drawing;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Instances;

namespace Obnevio.Workflow.ComponentModel.Search
  {
  /// <summary>
  /// Information for an activity log entry
  /// </summary>
  public class ActivityLogInfo
    {
    /// <summary>
    /// An activity log entry: its timing, status and display image, with a duration worked out once
    /// in the constructor.
    /// </summary>
    private string name;
    private string type;
    private DateTime startTime;
    private DateTime endTime;
    private WorkflowActivityStatus status;
    private Image image;
    private TimeSpan duration;
    private bool isInteresting;
    private long activityId;
    private bool isDynamicActivity;
    /// <summary>
    /// WorkTime can be null. It is stored as given and is never derived from the start and end
    /// times.
    /// </summary>
    private TimeSpan? workTime;

    /// <summary>
    /// Initializes a new instance of the ActivityLogInfo class.
    /// </summary>
    public ActivityLogInfo(string name, string type, DateTime startTime, DateTime endTime, WorkflowActivityStatus status, Image image, long activityId, TimeSpan? workTime)
      {
      this.name = name;
      this.type = type;
      this.startTime = startTime;
      this.endTime = endTime;
      this.status = status;
      this.image = image;
      // An activity that is still executing has no end yet, so the current UTC time is used as its
      // end. Its duration is therefore how long it has run so far.
      if (status == WorkflowActivityStatus.Executing)
        {
        // This assumes startTime is UTC. A local start time would shift the duration by the UTC
        // offset.
        this.endTime = DateTime.UtcNow;
        }
      // Duration is computed only here. Setting StartTime, EndTime or Status later does not change
      // it. For example, a start at 10:00:00 and an end at 10:00:45 give 45 seconds.
      duration = this.endTime - this.startTime;
      this.activityId = activityId;
      this.workTime = workTime;
      }

    /// <summary>
    /// Gets name of the activity.
    /// </summary>
    public string Name
      {
      get { return name; }
      }

    /// <summary>
    /// Gets type name of the activity.
    /// </summary>
    public string Type
      {
      get { return type; }
      }

    /// <summary>
    /// Gets or sets start time of the activity log entry.
    /// </summary>
    public DateTime StartTime
      {
      get
        {
        return startTime;
        }
      set
        {
        startTime = value;
        }
      }

    /// <summary>
    /// Gets or sets end time of the activity log entry.
    /// </summary>
    public DateTime EndTime
      {
      get
        {
        return endTime;
        }
      set
        {
        endTime = value;
        }
      }

    /// <summary>
    /// Gets or sets work time of the activity log entry.
    /// </summary>
    public TimeSpan? WorkTime
      {
      get
        {
        return workTime;
        }
      set
        {
        workTime = value;
        }
      }

    /// <summary>
    /// Gets or sets status of the activity log entry.
    /// </summary>
    public WorkflowActivityStatus Status
      {
      get
        {
        return status;
        }
      set
        {
        status = value;
        }
      }

    /// <summary>
    /// Gets image of the activity log entry.
    /// </summary>
    public Image Image
      {
      get
        {
        return image;
        }
      }

    /// <summary>
    /// Gets duration of the activity log entry.
    /// </summary>
    public TimeSpan Duration
      {
      get { return duration; }
      }

    /// <summary>
    /// Gets or sets whether the activity log entry is interesting.
    /// </summary>
    public bool IsInteresting
      {
      get
        {
        return isInteresting;
        }
      set
        {
        isInteresting = value;
        }
      }

    /// <summary>
    /// Gets or sets whether the activity log entry is a dynamic activity.
    /// </summary>
    public bool IsDynamicActivity
      {
      get
        {
        return isDynamicActivity;
        }
      set
        {
        isDynamicActivity = value;
        }
      }

    /// <summary>
    /// Gets or sets the Id of the activity log entry.
    /// </summary>
    public long ActivityId
      {
      get
        {
        return activityId;
        }
      set
        {
        activityId = value;
        }
      }

    /// <summary>
    /// Gets or sets whether the activity log entry is a composite activity.
    /// </summary>
    public bool IsComposite
      {
      get;
      set;
      }
    }
  }
