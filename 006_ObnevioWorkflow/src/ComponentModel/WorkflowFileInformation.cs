namespace Obnevio.Workflow.ComponentModel
{
  using System;
  using System.Workflow.ComponentModel;
  using System.Workflow.Runtime;
  using System.Xml.Serialization;

  using Obnevio.Workflow;

  /// <summary>
  /// Represents metadata for a file path used in an Electronic Workflow.
  /// </summary>
  [Serializable]
  public class WorkflowFileInformation
  {
    /// <summary>
    /// The file information property name.
    /// </summary>
    public const string WorkflowFileInformationPropertyName = "WorkflowFileInformation";

    /// <summary>
    /// Initializes the <see cref="WorkflowFileInformationProperty"/> field.
    /// </summary>
    static WorkflowFileInformation()
    {
      // Registered once per AppDomain in the static constructor, so the attached property exists
      // before any instance is made.
      WorkflowFileInformationProperty = DependencyProperty.RegisterAttached(
          WorkflowFileInformationPropertyName,
          typeof(WorkflowFileInformation),
          typeof(WorkflowFileInformation));
    }

    #region Constructor and Fields.

    /// <summary>
    /// The path.
    /// </summary>
    private string path;
    /// <summary>
    /// The workflow id.
    /// </summary>
    private string workflowId;
    /// <summary>
    /// The attachment id.
    /// </summary>
    private int? attachmentId;
    /// <summary>
    /// The flags.
    /// </summary>
    private WorkflowFileFlags flags;

    /// <summary>
    /// Set only by the static constructor; the field itself is not readonly.
    /// </summary>
    public static DependencyProperty WorkflowFileInformationProperty;

    /// <summary>
    /// Initializes a new instance of the WorkflowFileInformation class.
    /// </summary>
    public WorkflowFileInformation()
      : this(string.Empty, WorkflowFileFlags.None)
    {
    }

    /// <summary>
    /// Initializes a new instance of the WorkflowFileInformation class.
    /// </summary>
    /// <param name="path">The path represented by the workflow information.</param>
    public WorkflowFileInformation(string path)
      : this(path, WorkflowFileFlags.None)
    {
    }

    /// <summary>
    /// Initializes a new instance of the WorkflowFileInformation class.
    /// </summary>
    /// <param name="path">The path represented by the workflow information.</param>
    /// <param name="flags">File position and retention flags.</param>
    public WorkflowFileInformation(string path, WorkflowFileFlags flags)
      : this(path, flags, Guid.NewGuid().ToString())
    {
    }

    /// <summary>
    /// Initializes a new instance of the WorkflowFileInformation class.
    /// </summary>
    /// <param name="path">The path represented by the workflow information.</param>
    /// <param name="flags">File position and retention flags.</param>
    /// <param name="uniqueId">A unique id for the file.</param>
    public WorkflowFileInformation(string path, WorkflowFileFlags flags, string uniqueId)
    {
      // The path is stored as given; the parameterless constructor supplies an empty string and a
      // new GUID id.
      this.flags = flags;
      this.path = path;
      this.workflowId = uniqueId;
    }
    #endregion

    /// <summary>
    /// Gets or sets a value to determine whether or not the file is stored in Obnevio Volume.
    /// </summary>
    /// <remarks>
    /// This value is stored in the file information flags.
    /// </remarks>
    public bool IsVolumeFile
    {
      get
      {
        return this.HasFlag(WorkflowFileFlags.VolumeFile);
      }
      set
      {
        this.SetFlag(WorkflowFileFlags.VolumeFile, value);
      }
    }

    /// <summary>
    ///   Gets or sets the path represented by the workflow information.
    /// </summary>
    public string Path
    {
      get
      {
        return this.path;
      }
      set
      {
        this.path = value;
      }
    }

    /// <summary>
    /// Gets or sets a unique id for the file.
    /// </summary>
    /// <remarks>
    /// This value is unique for virtual path activity call data.
    /// </remarks>
    public string WorkflowId
    {
      get
      {
        return this.workflowId;
      }
      set
      {
        this.workflowId = value;
      }
    }

    /// <summary>
    /// Gets or sets the attachment id.
    /// </summary>
    /// <remarks>
    /// This value is only relevant if the physical files referenced in the virtual path call data are attached to the
    /// workflow instance. However, it will still be unique this case, even in the absence of a value.
    /// </remarks>
    public int? AttachmentId
    {
      get
      {
        return this.attachmentId;
      }
      set
      {
        this.attachmentId = value;
      }
    }

    /// <summary>
    /// Query information about this file information relative to a flag.
    /// </summary>
    /// <param name="flag">The flag to query.</param>
    /// <returns>True if the flag is set, false if the flag is not set.</returns>
    public bool HasFlag(WorkflowFileFlags flag)
    {
      // Every bit of the given flag must be set, so a combined flag returns true only if all its
      // bits are present, and None always returns true.
      return (this.flags & flag) == flag;
    }

    /// <summary>
    /// Set or unset a file information flag.
    /// </summary>
    /// <param name="flag">The flag to set.</param>
    /// <param name="isSet">True to set the flag, false to unset it.</param>
    public void SetFlag(WorkflowFileFlags flag, bool isSet)
    {
      if (isSet)
      {
        // Setting or clearing leaves other bits untouched; clearing None leaves the flags
        // unchanged.
        this.flags |= flag;
      }
      else
      {
        this.flags = this.flags & (~flag);
      }
    }

    /// <summary>
    /// Returns a string representation of this instance.
    /// </summary>
    /// <returns>The string representation of this instance.</returns>
    public override string ToString()
    {
      // Returns null when the path was set to null.
      return this.path;
    }
  }
}
