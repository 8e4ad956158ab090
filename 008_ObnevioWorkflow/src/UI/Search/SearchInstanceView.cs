namespace Obnevio.Workflow.UI.Search
{
    /// <summary>
    /// Determines the initial view that is displayed when an instance is shown.
    /// </summary>
    public enum SearchInstanceView
    {
        /// <summary>
        /// The details/overview page.
        /// </summary>
        Details,
        /// <summary>
        /// The workflow XML.
        /// </summary>
        Workflow,
        /// <summary>
        /// The entries.
        /// </summary>
        Entries,
        /// <summary>
        /// The activities view.
        /// </summary>
        Activities,
        /// <summary>
        /// The messages view.
        /// </summary>
        Messages,
        /// <summary>
        /// The tasks view.
        /// </summary>
        Tasks,
        /// <summary>
        /// An obsolete and empty old view.
        /// </summary>
        Condition,
        /// <summary>
        /// The tokens view.
        /// </summary>
        Tokens,
        /// <summary>
        /// The user data view.
        /// </summary>
        UserData,
        /// <summary>
        /// The parameters view.
        /// </summary>
        Parameters,
        /// <summary>
        /// The steps view.
        /// </summary>
        Steps,
        /// <summary>
        /// The overview view.
        /// </summary>
        Overview
    }
}
