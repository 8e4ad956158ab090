namespace Obnevio.Workflow.Activities
{
  /// <summary>
  /// For use in tracking.
  /// </summary>
  public static class TrackSpecialItem
  {
    /// <summary>
    /// The Tracking ID for the WorkflowInfo.
    /// </summary>
    public const string WorkflowInfoTrackingId = "{10}";

    /// <summary>
    /// The Tracking ID for the Entry.
    /// </summary>
    public const string EntryTrackingId = "{11}";
    /// <summary>
    /// The Tracking ID for the Starting Entry.
    /// </summary>
    public const string StartingEntryTrackingId = "{12}";

    /// <summary>
    /// The Tracking ID for the Error Message.
    /// </summary>
    public const string ErrorTrackingId = "{20}";
    /// <summary>
    /// The Tracking ID for the Warning Message.
    /// </summary>
    public const string WarningTrackingId = "{21}";
    /// <summary>
    /// The Tracking ID for the Information Message.
    /// </summary>
    public const string InformationTrackingId = "{22}";
    /// <summary>
    /// The Tracking ID for the amount of time a task too.
    /// </summary>
    public const string TaskExecutionTimeId = "{23}";
    /// <summary>
    /// The Tracking ID for the Business Process Step Information.
    /// </summary>
    public const string BusinessProcessStepId = "{24}";

    /// <summary>
    /// The Tracking ID for the tokens.
    /// </summary>
    public const string TokenTrackingId = "{30}";

    /// <summary>
    /// The Tracking ID for the condition evaluated.
    /// </summary>
    public const string ConditionTrackingId = "{31}";
    /// <summary>
    /// The Tracking ID for the success condition evaluated.
    /// </summary>
    public const string SuccessConditionTrackingId = "{32}";

    /// <summary>
    /// The Tracking ID for the Cookie data.
    /// </summary>
    public const string CookieTrackingId = "{33}";

    /// <summary>
    /// The Tracking ID for the input parameter cached data.
    /// </summary>
    public const string InputParameterTrackingId = "{40}";

    /// <summary>
    /// A legacy Tracking ID for the Error Message.
    /// </summary>
    public const string LegacyErrorTrackingId = "{20000000-0000-0000-0000-000000000000}";
    /// <summary>
    /// A legacy Tracking ID for the Warning Message.
    /// </summary>
    public const string LegacyWarningTrackingId = "{30000000-0000-0000-0000-000000000000}";

    /// <summary>
    /// Marks a completion reason so it can be told apart from other reasons.
    /// </summary>
    public const string CompleteWorkflowReasonPrefix = "~completed~";

    /// <summary>
    /// A null or empty reason yields the bare prefix; otherwise the reason is appended, for example
    /// "done" becomes "~completed~done".
    /// </summary>
    public static string CreateCompletedWorkflowReason(string reason)
    {
      if (string.IsNullOrEmpty(reason))
      {
        return TrackSpecialItem.CompleteWorkflowReasonPrefix;
      }

      return TrackSpecialItem.CompleteWorkflowReasonPrefix + reason;
    }
  }
}
