using System;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Notifications;


namespace Obnevio.Workflow.Notifications
{
    /// <summary>
    /// Reports one newly created saved search; a null filter is stored as given.
    /// </summary>
    public sealed class NewUserSearchNotification : DesignerNotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewUserSearchNotification"/> class.
        /// </summary>
        public NewUserSearchNotification(SearchFilter filter)
        {
            // The filter is set once here; the private setter keeps it fixed afterwards.
            this.UserSearchFilter = filter;
        }

        /// <summary>
        /// The new SearchFilter
        /// </summary>
        public SearchFilter UserSearchFilter
        {
            get;
            private set;
        }


        public override DesignerNotificationType Type
        {
            get
            {
                return DesignerNotificationType.NewUserSearchFilter;
            }
        }
    }
}
