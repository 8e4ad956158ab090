using System;

namespace Obnevio.Workflow.ComponentModel {
  /// <summary>
  /// Represents the flow modifications made by an activity's execution.  
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class FlowModificationAttribute : Attribute {
    /// <summary>
    /// Initializes a new instance of this class.  
    /// </summary>
    /// <param name="style"></param>
    public FlowModificationAttribute(FlowModificationStyle style) {
      // The style is set once here; only subclasses can change it later.
      Style = style;
    }

    /// <summary>
    /// The default style of behavior.  
    /// </summary>
    public FlowModificationStyle Style { get; protected set; }
  }
}
