namespace Obnevio.Workflow.ComponentModel.AttachedProperties {

    /// <summary>
    /// Class reprsenting a collection of X509Certificate Reference object used by the <see cref="Obnevio.Workflow.Activities.DigitalSignEntryActivity"/>.
    /// </summary>
    [Obnevio.ComponentModel.MemberwiseSerializable()]
    [System.ComponentModel.Designer("Obnevio.Workflow.ComponentModel.AttachedProperties.X509CertificateReferenceDesign" +
        "er, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKe" +
        "yToken=d8428ff9263e6cda", "Obnevio.Workflow.ComponentModel.AttachedPropertyCollectionDesigner," +
        " Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyTo" +
        "ken=d8428ff9263e6cda")]
    [System.Serializable()]
    public class X509CertificateReferenceCollection : Obnevio.Workflow.ComponentModel.AttachedProperties.LinkedPropertyCollectionBase<Obnevio.Workflow.ComponentModel.AttachedProperties.X509CertificateReference> {

        /// <summary>
        /// Name of the X509Certificate Reference Property.
        /// </summary>
        public const string X509CertificateReferenceCollectionPropertyName = "X509CertificateReferenceCollection";

        /// <summary>
        /// Performs the static initialization of the X509CertificateReferenceCollection type.
        /// </summary>
        static X509CertificateReferenceCollection() {
            // Runs once, when the type is first used and before the readonly property field is
            // read. The attached metadata property keeps the collection on an activity as part of
            // the workflow definition. Name returns the registration string, so the two must stay
            // in step.
            X509CertificateReferenceCollectionProperty = System.Workflow.ComponentModel.DependencyProperty.RegisterAttached(Obnevio.Workflow.ComponentModel.AttachedProperties.X509CertificateReferenceCollection.X509CertificateReferenceCollectionPropertyName, typeof(Obnevio.Workflow.ComponentModel.AttachedProperties.X509CertificateReferenceCollection), typeof(Obnevio.Workflow.ComponentModel.AttachedProperties.X509CertificateReferenceCollection), new System.Workflow.ComponentModel.PropertyMetadata(System.Workflow.ComponentModel.DependencyPropertyOptions.Metadata));
        }

        /// <summary>
        /// The dependancy property for the X509Certificate Reference collection.
        /// </summary>
        public static readonly System.Workflow.ComponentModel.DependencyProperty X509CertificateReferenceCollectionProperty;

        /// <summary>
        /// Returns the name of this collection.
        /// </summary>
        public override string Name { get { return Obnevio.Workflow.ComponentModel.AttachedProperties.X509CertificateReferenceCollection.X509CertificateReferenceCollectionPropertyName; } }

        /// <summary>
        /// The property type of this collection.
        /// </summary>
        public override System.Workflow.ComponentModel.DependencyProperty Property { get { return Obnevio.Workflow.ComponentModel.AttachedProperties.X509CertificateReferenceCollection.X509CertificateReferenceCollectionProperty; } }

        /// <summary>
        /// The collection type.
        /// </summary>
        public override Obnevio.Workflow.ComponentModel.AttachedProperties.AttachedPropertyType Type { get { return Obnevio.Workflow.ComponentModel.AttachedProperties.AttachedPropertyType.X509Certificates; } }
    }
}
