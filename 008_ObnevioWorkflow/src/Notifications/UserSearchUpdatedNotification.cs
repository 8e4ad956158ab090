using System;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Notifications;


namespace Obnevio.Workflow.Notifications
{
    /// <summary>
    /// NameChanged and OldName are left false and null unless the caller sets them after
    /// construction.
    /// </summary>
    public sealed class UserSearchUpdatedNotification : DesignerNotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserSearchUpdatedNotification"/> class.
        /// </summary>
        public UserSearchUpdatedNotification(SearchFilter filter)
        {
            // The filter is the updated one; the previous name is available only through OldName.
            this.UserSearchFilter = filter;
        }

        /// <summary>
        /// Gets or sets whether the name changed. This is necessary to determine
        /// whether this needs to be updating in the FavoriteListing tooglebutton.
        /// </summary>
        public bool NameChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the old name. This is necessary to update the name in the
        /// FavoriteListing tooglebutton.
        /// </summary>
        public string OldName
        {
            get;
            set;
        }

        /// <summary>
        /// The updated SearchFilter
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
                return DesignerNotificationType.UpdatedUserSearchFilter;
            }
        }
    }
}
