namespace Obnevio.Workflow.Notifications
{
    /// <summary>
    /// Action that takes a notification and says that it is complete.
    /// </summary>
    public class QueueNotificationAction : DesignerAction
    {
        private DesignerNotification notification;

        public QueueNotificationAction(DesignerNotification notification)
        {
            // The notification is held and returned unchanged by Execute.
            this.notification = notification;
        }

        /// <summary>
        /// Processes the specified notification.
        /// </summary>
        public static void Report(DesignerNotification notification)
        {
            Report(notification, null);
        }

        /// <summary>
        /// Processes the specified notification.
        /// </summary>
        public static void Report(DesignerNotification notification, IDesignerNotificationProcessor owner)
        {
            // Passing null replaces any owner set earlier; a null notification throws here.
            notification.Owner = owner;
            // The notification goes through the normal action pipeline so it reaches the UI the
            // same way as results from real actions.
            Obnevio.Workflow.UI.DUIManagerBase.ProcessAction(new QueueNotificationAction(notification), false);
        }

        protected internal override DesignerNotification Execute()
        {
            return this.notification;
        }
    }
}
