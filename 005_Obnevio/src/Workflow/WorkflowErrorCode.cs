namespace Obnevio.Workflow
{
    /// <summary>
    /// Codes of the workflow errors (WER) about an activity's entry.
    /// </summary>
    public static class WorkflowErrorCode
    {
        /// <summary>The entry bound to this activity is empty.</summary>
        public const int ErrorEntryInformationNotSpecified = 472;

        /// <summary>The workflow has no starting entry.</summary>
        public const int ErrorNoStartingEntryInformationSpecified = 263;

        /// <summary>The entry has no valid ID.</summary>
        public const int ErrorInvalidEntryInfo = 576;
    }

    /// <summary>
    /// The same errors under the names the custom-activity bases use.
    /// </summary>
    internal static class SRId
    {
        public const int RelatedEntryIsNullException = WorkflowErrorCode.ErrorEntryInformationNotSpecified;

        public const int EntryIsNullException = WorkflowErrorCode.ErrorNoStartingEntryInformationSpecified;

        public const int EntryInfoRequiresId = WorkflowErrorCode.ErrorInvalidEntryInfo;
    }

    /// <summary>
    /// Messages of the errors the custom task executor raises, for WER's message overloads.
    /// </summary>
    internal static class WERCode
    {
        public const string CannotCastToType = "The task module for '{0}' is not a {1}.";

        public const string FailToLoadTypeFromModule = "The task module type for '{0}' could not be loaded.";
    }
}
