using System;

namespace Obnevio.Workflow.Notifications
{
    /// <summary>
    /// Notification that a template has been published.
    /// </summary>
    public sealed class TemplatePublishedNotification : DesignerNotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatePublishedNotification"/> class.
        /// </summary>
        public TemplatePublishedNotification()
        {
            // The parameterless form means the user cancelled: no Template, nothing created.
            this.IsCancelled = true;
            this.CreatedNew = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatePublishedNotification"/> class.
        /// </summary>
        public TemplatePublishedNotification(Obnevio.Workflow.Objects.TemplateWorkflow template, bool createdNew)
        {
            this.Template = template;
            this.CreatedNew = createdNew;
            // A successful publish always has IsCancelled false, even when template is null.
            this.IsCancelled = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatePublishedNotification"/> class.
        /// </summary>
        public TemplatePublishedNotification(Exception error)
        {
            // IsCancelled and CreatedNew stay false and Template null here, so an error result
            // reads as not cancelled; check Error first.
            this.Error = error;
        }

        /// <summary>
        /// If true, the returned template was a newly created instance.
        /// </summary>
        public bool CreatedNew
        {
            get;
            set;
        }

        /// <summary>
        /// If true, the action to publish the template was cancelled by the user.
        /// </summary>
        public bool IsCancelled
        {
            get;
            set;
        }

        /// <summary>
        /// The template that was published.
        /// </summary>
        public Obnevio.Workflow.Objects.TemplateWorkflow Template
        {
            get;
            set;
        }

        public override DesignerNotificationType Type
        {
            // The type is TemplatePublished for success, cancel and error alike; IsCancelled and
            // Error tell them apart.
            get { return DesignerNotificationType.TemplatePublished; }
        }

    }
}
