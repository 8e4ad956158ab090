using Obnevio.Workflow.Objects;
using System;

namespace Obnevio.Workflow.Notifications
{
    public class UpdateRuleListingNotification : DesignerNotification
    {
        /// <summary>
        /// The type of this notification
        /// </summary>
        public override DesignerNotificationType Type
        {
            // Carries no data; the type alone asks the UI to reload the rule listing.
            get { return DesignerNotificationType.RefreshRules; }
        }

        /// <summary>
        /// Simple contructor
        /// </summary>
        public UpdateRuleListingNotification()
            : base()
        {

        }

    }
}
