namespace Obnevio.Workflow.Activities
{
  using System;

   /// <summary>
  /// Options used when registering a activity queue.
  /// </summary>
  [Flags]
  public enum ActivityQueueServiceFlags
  {
    /// <summary>
    /// No flags are set.
    /// </summary>
    None = 0x0,
    
    /// <summary>
    /// Marks a registered queue as one that a later registration may replace.
    /// </summary>
    CanBeOverriden = 0x1,
  }
}
