using System;
using System.Collections.Generic;
using Obnevio.Workflow;

namespace Obnevio.Workflow.Notifications
{
    /// <summary>
    /// Represents a list set of notifications processed in response to a request.
    /// </summary>
    /// <remarks>
    /// In the simplest case, a notification returns only one set of instructions
    /// for the UI to follow. However, in cases where many notifications are requested
    /// at once, or where a top level notifications aggregates multiple results, a
    /// notification list is used to maintain only the sequence of notifications needed
    /// for the UI.
    /// </remarks>
    public sealed class DesignerNotificationList : DesignerNotification, 
        System.Collections.Generic.IEnumerable<DesignerNotification>
    {
        /// <summary>
        /// The sequence is kept as passed, not copied, so a lazy or later-modified source is
        /// enumerated at the time the list is read, possibly more than once.
        /// </summary>
        private System.Collections.Generic.IEnumerable<DesignerNotification> notifications;

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignerNotificationList"/> class.
        /// </summary>
        public DesignerNotificationList(IEnumerable<DesignerNotification> notifications)
        {
            // Null is rejected here so enumeration never fails later; an empty sequence is
            // accepted and yields nothing.
            if (notifications == null)
            {
                throw WER.NewArgumentNullException("notifications");
            }

            this.notifications = notifications;
        }

        public override DesignerNotificationType Type
        {
            // Composite tells the UI to walk the inner notifications, which may themselves be
            // lists.
            get { return DesignerNotificationType.Composite; }
        }

        #region IEnumerable<DesignerNotification> Members

        public IEnumerator<DesignerNotification> GetEnumerator()
        {
            return this.notifications.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
        #endregion
    }
}
