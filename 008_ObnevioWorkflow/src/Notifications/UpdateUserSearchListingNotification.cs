using Obnevio.Workflow.Objects;
using System;
using System.Collections.Generic;


namespace Obnevio.Workflow.Notifications
{
    public sealed class UpdateUserSearchListingNotification : DesignerNotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateUserSearchListingNotification"/> class.
        /// </summary>
        public UpdateUserSearchListingNotification(IEnumerable<SearchFilter> searchFilters)
        {
            // The filters are stored as given, so a null result stays null for the UI.
            this.UserSearches = searchFilters;
        }

        /// <summary>
        /// The UserSearches.
        /// </summary>
        public IEnumerable<SearchFilter> UserSearches
        {
            get;
            private set;
        }

        /// <summary>
        /// We are Updating the User Search Listing
        /// </summary>
        public override DesignerNotificationType Type
        {
            get { return DesignerNotificationType.UpdateUserSearchListing; }
        }
    }
}
