namespace Obnevio.Workflow.ComponentModel {
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class used to store notification service event information for the current task operation
    /// </summary>
    [Serializable]
    public class NotificationEventData {

        /// <summary>
        /// The information set for the notification event
        /// </summary>
        private string notificationXml;

        /// <summary>
        /// The tokens that can be replaced on the notification, keyed on the token name.
        /// </summary>
        private Dictionary<string, object> tokens;

        /// <summary>
        /// The error that is currently occurring for an activity
        /// </summary>
        private string notificationError;

        /// <summary>
        /// The message of the information currently occurring for an activity
        /// </summary>
        private string notificationMessage;

        /// <summary>
        /// Backs TerminatingError. No member of this type is validated or defaulted: strings and
        /// Tokens stay null and flags stay false until set.
        /// </summary>
        private bool errorIsTerminating;

        /// <summary>
        /// Gets the specific type of notification. Constant describing types of notifications sent during activity
        /// execution are stored in class Obnevio.Workflow.ComponentModel.Notifications
        /// </summary>
        private string notificationType;

        /// <summary>
        /// Gets a flag indicating whether the notification was sent as a result of manually completing a work item.
        /// </summary>
        private bool isManualOverride;

        public bool IsManualOverride {
            get { return isManualOverride; }
            set { isManualOverride = value; }
        }

        /// <summary>
        /// Gets the specific type of notification. Constant describing types of notifications sent during activity
        /// execution are stored in class Obnevio.Workflow.ComponentModel.Notifications
        /// </summary>
        public string NotificationType {
            get { return notificationType; }
            set { notificationType = value; }
        }

        /// <summary>
        /// Gets the xml data sent to notification service for the current activity
        /// </summary>
        public string NotificationXml {
            get { return notificationXml; }
            set { notificationXml = value; }
        }

        /// <summary>
        /// Gets the error that is occurring for an activity
        /// </summary>
        public string NotificationError {
            get { return notificationError; }
            set { notificationError = value; }
        }

        /// <summary>
        /// Gets the message of the information currently occurring for an activity
        /// </summary>
        public string NotificationMessage {
            get { return notificationMessage; }
            set { notificationMessage = value; }
        }

        /// <summary>
        /// Gets a boolean flag indicating if the operation that caused the error is terminating
        /// </summary>
        public bool TerminatingError {
            get { return errorIsTerminating; }
            set { errorIsTerminating = value; }
        }

        /// <summary>
        /// Gets the tokens that can be replaced on the notification, keyed on the token name.
        /// </summary>
        public Dictionary<string, object> Tokens {
            // The setter stores the caller's dictionary itself, so later changes by the caller
            // show here. Because the type is marked [Serializable], every token value must be
            // serializable for the object to serialize.
            get { return tokens; }
            set { tokens = value; }
        }
    }
}
