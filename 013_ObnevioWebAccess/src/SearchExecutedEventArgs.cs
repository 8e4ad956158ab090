using System;

namespace Obnevio.WebAccess
{
    /// <summary>
    /// Represents the call back for when a search is clicked.
    /// </summary>
    public class SearchExecutedEventArgs : EventArgs
    {
        /// <summary>
        /// Repository to search on.
        /// </summary>
        public readonly string RepositoryName;
        /// <summary>
        /// The current search id.
        /// </summary>
        public readonly string SearchId;
        /// <summary>
        /// The previous search id.
        /// </summary>
        public readonly string PrevSearchId;

        /// <summary>
        /// SearchExecutedEventArgs constructor.
        /// </summary>
        /// <param name="reposName">Repository to search on.</param>
        /// <param name="searchId">The current search id.</param>
        public SearchExecutedEventArgs(string reposName, string searchId)
        {
            // PrevSearchId stays null with this overload.
            RepositoryName = reposName;
            SearchId = searchId;
        }

        /// <summary>
        /// SearchExecutedEventArgs constructor.
        /// </summary>
        /// <param name="reposName">Repository to search on.</param>
        /// <param name="searchId">The current search id.</param>
        /// <param name="prevSearchId">The previous search id.</param>
        public SearchExecutedEventArgs(string reposName, string searchId, string prevSearchId)
        {
            RepositoryName = reposName;
            SearchId = searchId;
            PrevSearchId = prevSearchId;
        }
    }
}
