namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Provides additional options used when adding new attachments to activities.
    /// </summary>
    public sealed class WorkflowAttachmentOptions
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowAttachmentOptions"/> class.
        /// </summary>
        public WorkflowAttachmentOptions(){}

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowAttachmentOptions"/> class.
        /// </summary>
        /// <param name="extensionFilter">The extension filter.</param>
        /// <param name="fileDialogFilter">The file dialog filter.</param>
        /// <param name="fileDialogCaption">The file dialog caption.</param>
        public WorkflowAttachmentOptions(string extensionFilter, string fileDialogFilter, string fileDialogCaption)
        {
            // Any of the three values may be null; they are stored as given without checks.
            this.ExtensionFilter = extensionFilter;
            this.FileDialogFilter = fileDialogFilter;
            this.FileDialogCaption = fileDialogCaption;
        }

        /// <summary>
        /// Gets or sets the extension filter used when presenting a <see cref="System.Windows.Forms.OpenFileDialog"/>.
        /// </summary>
        /// <value>A semi-column delimitted list of file extensions.</value>
        public string ExtensionFilter { get; set; }

        /// <summary>
        /// Gets or sets the file dialog filter used when presenting a <see cref="System.Windows.Forms.OpenFileDialog"/>.
        /// </summary>
        /// <value>The file dialog filter.</value>
        public string FileDialogFilter { get; set; }

        /// <summary>
        /// Gets or sets the file dialog caption used when presenting a <see cref="System.Windows.Forms.OpenFileDialog"/>.
        /// </summary>
        /// <value>The file dialog caption.</value>
        public string FileDialogCaption { get; set; }
    }
}
