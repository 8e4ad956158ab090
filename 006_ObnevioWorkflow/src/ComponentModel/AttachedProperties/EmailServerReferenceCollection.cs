namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    using System;
    using System.Workflow.ComponentModel;

    /// <summary>
    /// Represents a collection of email server references.
    /// </summary>
    [Serializable]
    [Obnevio.ComponentModel.MemberwiseSerializable]
    [System.ComponentModel.Designer(
        "Obnevio.Workflow.ComponentModel.AttachedProperties.EmailServerReferenceDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda",
        "Obnevio.Workflow.ComponentModel.AttachedPropertyCollectionDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda")]
    public sealed class EmailServerReferenceCollection : LinkedPropertyCollectionBase<EmailServerReference>
    {
        /// <summary>
        /// Represents the name of email server reference collection which facilitates the serialiazation and desrialization.
        /// </summary>
        public const string EmailServerReferenceCollectionPropertyName = "EmailServerReferenceCollection";

        /// <summary>
        /// The <see cref="EmailServerReferenceCollectionProperty">EmailServerReferenceCollectionProperty</see> is a <see cref="DependencyProperty">dependency properties</see>
        /// with the identifier of "EmailServerReferenceCollection" that represents the email servers the activity would use.
        /// </summary>
        public static readonly DependencyProperty EmailServerReferenceCollectionProperty =
            DependencyProperty.RegisterAttached(
                EmailServerReferenceCollectionPropertyName,
                typeof(EmailServerReferenceCollection),
                typeof(EmailServerReferenceCollection),
                new PropertyMetadata(DependencyPropertyOptions.Metadata));

        /// <summary>
        /// Gets the attached <see cref="DependencyProperty"/>.
        /// </summary>
        public override DependencyProperty Property
        {
            // All instances share one registered dependency property, which the attached-property
            // infrastructure looks up under EmailServerReferenceCollection.
            get { return EmailServerReferenceCollectionProperty; }
        }

        /// <summary>
        /// Gets the workflw <see cref="AttachedProperties.AttachedPropertyType"/>.
        /// </summary>
        public override AttachedPropertyType Type
        {
            // The type tag selects how this collection is handled among attached properties; it
            // must differ from the other collection kinds.
            get { return AttachedPropertyType.EmailServers; }
        }

        /// <summary>
        /// Gets the name of the attached property.
        /// </summary>
        public override string Name
        {
            // The name must equal the string used to register
            // EmailServerReferenceCollectionProperty, or lookup by name and by property will
            // disagree.
            get { return EmailServerReferenceCollectionPropertyName; }
        }
    }
}
