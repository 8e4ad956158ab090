namespace Obnevio.Workflow.Notifications
{
    /// <summary>
    /// Notification that indicates whether a connection is healthy.
    /// </summary>
    public class ConnectionHealthNotification : DesignerNotification
    {
        private DesignerNotificationType type;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionHealthNotification"/> class.
        /// </summary>
        public ConnectionHealthNotification(bool healthy)
        {
            // The flag is fixed at construction; a change in health needs a new notification.
            this.type = healthy ? DesignerNotificationType.ConnectionIssueResolved : DesignerNotificationType.ConnectionIssueOccurred;
        }

        public override Obnevio.Workflow.DesignerNotificationType Type
        {
            // Only ConnectionOK or BadConnection can be returned.
            get { return type; }
        }
    }
}
