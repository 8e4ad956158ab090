using System;
using System.Collections.Generic;

namespace Obnevio.Workflow.Notifications
{
    /// <summary>
    /// Notification that indicates templates have been deleted.
    /// </summary>
    public sealed class TemplatesDeletedNotification : DesignerNotification
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TemplatesDeletedNotification"/> class.
        /// </summary>
        public TemplatesDeletedNotification(IEnumerable<Obnevio.Workflow.Objects.TemplateWorkflow> templates)
        {
            // Stored as given: null is kept and the sequence is not copied.
            this.Templates = templates;
        }

        /// <summary>
        /// The deleted templates.
        /// </summary>
        public IEnumerable<Obnevio.Workflow.Objects.TemplateWorkflow> Templates
        {
            get;
            private set;
        }

        public override DesignerNotificationType Type
        {
            get { return DesignerNotificationType.TemplatesDeleted; }
        }
    }
}
