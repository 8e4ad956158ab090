namespace Obnevio.Workflow.Notifications
{
    /// <summary>
    /// Notification that indicates a message box that should be shown.
    /// </summary>
    public class MessageBoxNotification : Obnevio.Workflow.DesignerNotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoxNotification"/> class.
        /// </summary>
        public MessageBoxNotification(string message, string caption)
        {
            this.Message = message;
            this.Caption = caption;
            // Handled is already false on a new object; setting it keeps the initial state
            // explicit.
            this.Handled = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageBoxNotification"/> class.
        /// </summary>
        public MessageBoxNotification(string message, string caption, bool isError)
            : this(message, caption)
        {
            // Without this constructor IsError stays false and the message shows as a plain
            // message box.
            IsError = isError;
        }

        /// <summary>
        /// The message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// The caption.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// If true, this message will be displayed as an error.
        /// </summary>
        public bool IsError { get; set; }

        public override Obnevio.Workflow.DesignerNotificationType Type
        {
            get { return DesignerNotificationType.MessageBox; }
        }
    }
}
