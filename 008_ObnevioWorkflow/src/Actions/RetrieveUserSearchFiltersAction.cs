using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Notifications;

namespace Obnevio.Workflow.Actions
{
    /// <summary>
    /// Represents an action that retrieves the search filters
    /// of the current user.
    /// </summary>
    public class RetrieveUserSearchFiltersAction : DesignerAction
    {
        #region RetrieveUserSearchFiltersAction Implementation

        public RetrieveUserSearchFiltersAction()
        {
        }

        #endregion

        /// <summary>
        /// Does the required processing.
        /// This function will be called on the chosen thread.
        /// </summary>
        protected internal override DesignerNotification Execute()
        {
            // Searches load for the Windows login name of the process, not any other identity the
            // designer may use.
            return new UpdateUserSearchListingNotification(UtilityActions.RetrieveUserSearchFilters(System.Environment.UserName, true));
        }
    }
}
