using System.Collections.Generic;
using Obnevio.Connection;
using Obnevio.Connection.Lfso;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.DirectoryServices;
using Obnevio.Workflow.Objects.Options;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Actions
{
    /// <summary>
    /// Class that defines a set of utility actions for managing
    /// Workflow Activities.
    /// </summary>
    public static class UtilityActions
    {
        #region User Functions

        /// <summary>
        /// Retrieves the search filters of the given user.
        /// </summary>
        /// <param name="userName">Name of user in domain\user format.</param>
        /// <param name="refresh">if set to <c>true</c> [refresh].</param>
        /// <returns>The user's search filters, or an empty list if no active connection was found.</returns>
        public static IEnumerable<SearchFilter> RetrieveUserSearchFilters(string userName, bool refresh)
        {
            // Returns an empty list when the application is not connected, rather than failing
            // while opening a connection.
            if (WorkflowApplication.Default.IsConnected)
            {
                using (WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection())
                {
                    return UtilityActions.RetrieveUserSearchFilters(connection, userName, refresh);
                }
            }
            else
            {
                return new List<SearchFilter>();
            }
        }

        /// <summary>
        /// Retrieves the search filters of the given user using the specified connection.
        /// </summary>
        /// <param name="connection">The connection to use to retrieve the search filters.</param>
        /// <param name="userName">Name of user in domain\user format.</param>
        /// <param name="refresh">if set to <c>true</c> [refresh].</param>
        /// <returns>The user's search filters</returns>
        public static IEnumerable<SearchFilter> RetrieveUserSearchFilters(WorkflowConnection connection, string userName, bool refresh)
        {
            // The refresh argument is not used by this overload; filters are always read from the
            // server.
            List<SearchFilter> output = new List<SearchFilter>();

            // Each filter is fetched one at a time by id, so a user with N filters costs N+1
            // server calls.
            foreach (SearchFilterInfo info in connection.Database.Tracking.GetUserSearchFilters(userName))
            {
                SearchFilter filter = connection.Database.Tracking.GetSearchFilter(info.Id);
                output.Add(filter);
            }

            return output;
        }

        #endregion
    }
}
