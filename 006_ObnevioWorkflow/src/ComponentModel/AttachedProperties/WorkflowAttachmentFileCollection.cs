namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    using System;
    using System.Workflow.ComponentModel;

    /// <summary>
    /// Collection of references to the attachment files
    /// </summary>
    [Serializable]
    [Obnevio.ComponentModel.MemberwiseSerializable]
    [System.ComponentModel.Designer(
        "Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowAttachmentFileDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda",
        "Obnevio.Workflow.ComponentModel.AttachedPropertyCollectionDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda")]
    public sealed class WorkflowAttachmentFileCollection : LinkedPropertyCollectionBase<WorkflowAttachmentFile>
    {
        /// <summary>
        /// Represents the name of the attachment collection
        /// This attachment collection will correspond to a specific attachment
        /// </summary>
        public const string AttachmentCollectionPropertyName = "AttachmentCollection";

        /// <summary>
        /// The <see cref="AttachmentCollectionProperty">AttachmentCollectionProperty</see> is a <see cref="System.Workflow.ComponentModel.DependencyProperty">DependencyProperty</see>
        /// with the identifier of "AttachmentCollection" that represents an output property to store the attachments of an e-mail in a obnevio workflow activity.
        /// </summary>
        public static readonly DependencyProperty AttachmentCollectionProperty =
            DependencyProperty.RegisterAttached(
                AttachmentCollectionPropertyName,
                typeof(WorkflowAttachmentFileCollection),
                typeof(WorkflowAttachmentFileCollection),
                new PropertyMetadata(DependencyPropertyOptions.Metadata));
      
        /// <summary>
        /// Gets the attached <see cref="System.Workflow.ComponentModel.DependencyProperty">DependencyProperty</see>.
        /// </summary>
        public override DependencyProperty Property
        {
            get
            {
                // Always the single static property registered for this type, so every instance
                // attaches under "AttachmentCollection".
                return WorkflowAttachmentFileCollection.AttachmentCollectionProperty;
            }
        }

        /// <summary>
        /// Gets the workflw <see cref="AttachedProperties.AttachedPropertyType"/>. <see cref="AttachedProperties.AttachedPropertyType">AttachedPropertyType</see>
        /// </summary>
        public override AttachedPropertyType Type
        {
            // Attachments identifies this collection's kind to the attached-property machinery and
            // must stay distinct from EmailServers and Trustees.
            get { return AttachedPropertyType.Attachments; }
        }
        /// <summary>
        /// Gets the name of the attached property.
        /// </summary>
        public override string Name
        {
            get
            {
                // Must match the name used in RegisterAttached above for name-based and
                // property-based lookups to agree.
                return WorkflowAttachmentFileCollection.AttachmentCollectionPropertyName;
            }
        }
    }
}
