using System;

namespace Obnevio.Workflow
{
    /// <summary>
    /// Base class for all notifications that can be reported and processed
    /// as a result of a <see cref="DesignerAction"/>.
    /// </summary>
    /// <remarks>
    /// Notifications are UI operations that are to be performed as a
    /// result of the user's request. It is defined so that the
    /// notification can be passed to the UI layer and processed there.
    /// </remarks>
    public abstract class DesignerNotification
    {
        #region Public Properties

        /// <summary>
        /// Returns an empty notification.
        /// </summary>
        public static DesignerNotification Empty
        {
            // Each read builds a new instance, so two reads never share Handled, Error or
            // NotificationId; compare results by Type, not by reference.
            get { return new EmptyNotification(); }
        }

        /// <summary>
        /// Returns the type of notification.
        /// </summary>
        public abstract DesignerNotificationType Type { get; }

        /// <summary>
        /// Returns true if this notification was handled.
        /// </summary>
        public bool Handled { get; set; }

        /// <summary>
        /// Gets a unique identifier for the notification. This may be used to
        /// correlate notifications.
        /// </summary>
        public Guid NotificationId { get; protected set; }

        /// <summary>
        /// Gets or sets the unique identifier for the action that produced this notification.
        /// </summary>
        public Guid ActionId { get; set; }

        /// <summary>
        /// Gets or sets the notification's correlation ID.
        /// </summary>
        /// <remarks>
        /// Correlation IDs allow multiple notifications to be groups together
        /// for the purpose of processing. For example, a client can ask for notifications
        /// with a specific correlation ID.
        /// </remarks>
        public Guid CorrelationId { get; set; }

        /// <summary>
        /// Gets or sets the error that occurred while trying to perform an action.
        /// </summary>
        public Exception Error { get; set; }

        /// <summary>
        /// Gets or sets the owner of this notification. This object handles
        /// the notification once it is reported.
        /// </summary>
        internal IDesignerNotificationProcessor Owner { get; set; }

        /// <summary>
        /// Sets a custom type for this notification. The UI must check for this type in order to properly
        /// handle the notification. If this is not set, the designer will handle the notification based
        /// on the notification type.
        /// </summary>
        public int CustomType { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns a notification that returns an error result.
        /// </summary>
        public static DesignerNotification ReportError(Exception error)
        {
            // A null error is stored as given; the result still reports
            // DesignerNotificationType.Error.
            return new ErrorNotification(error);
        }

        #endregion

        #region Protected Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DesignerNotification"/> class.
        /// </summary>
        protected DesignerNotification()
        {
            // Every notification, including each Empty read, gets a fresh identifier at
            // construction; ActionId and CorrelationId stay Guid.Empty until a caller sets them.
            NotificationId = Guid.NewGuid();
        }

        #endregion

        #region EmptyNotification

        /// <summary>
        /// Represents an null and empty result.
        /// </summary>
        internal class EmptyNotification : DesignerNotification
        {
            #region DesignerNotification Members

            public override DesignerNotificationType Type
            {
                // NoResult lets callers hand back a notification object without a null check when
                // an action has nothing to report.
                get { return DesignerNotificationType.NoResult; }
            }
            #endregion
        }

        #endregion

        #region ErrorNotification

        /// <summary>
        /// Represents an notification caused as a result of an error.
        /// </summary>
        internal class ErrorNotification : DesignerNotification
        {
            #region "Constructors"

            public ErrorNotification(Exception error)
            {
                Error = error;
            }

            #endregion

            #region DesignerNotification Members

            public override DesignerNotificationType Type
            {
                // Type is Error whatever the exception holds; other notifications may also carry
                // an Error while keeping their own Type.
                get { return DesignerNotificationType.Error; }
            }

            #endregion
        }

        #endregion
    }
}
