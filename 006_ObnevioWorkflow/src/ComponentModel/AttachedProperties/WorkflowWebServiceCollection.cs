namespace Obnevio.Workflow.ComponentModel.AttachedProperties {

    /// <summary>
    /// A LinkedPropertyCollection of WorkflowWebService objects.
    /// </summary>
    [Obnevio.ComponentModel.MemberwiseSerializable()]
    [System.ComponentModel.Designer("Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowWebServiceDesigner, Obnevio." +
        "Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428f" +
        "f9263e6cda", "Obnevio.Workflow.ComponentModel.AttachedPropertyCollectionDesigner, Obnevio.Wo" +
        "rkflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff92" +
        "63e6cda")]
    [System.Serializable()]
    public sealed class WorkflowWebServiceCollection : Obnevio.Workflow.ComponentModel.AttachedProperties.LinkedPropertyCollectionBase<Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowWebService> {

        /// <summary>
        /// The name of the collection in workflow that holds a set of webservice objects.
        /// </summary>
        public const string WorkflowWebServiceCollectionPropertyName = "WorkflowWebServiceCollection";

        /// <summary>
        /// Performs the static initialization of the WorkflowWebServiceCollection type.
        /// </summary>
        static WorkflowWebServiceCollection() {
            // The readonly field is set here, so the property is registered before Property is
            // first read. It is attached and marked as metadata, so the collection is stored on an
            // activity as part of the workflow definition rather than changed at runtime. Name
            // returns the same string used for this registration.
            WorkflowWebServiceCollectionProperty = System.Workflow.ComponentModel.DependencyProperty.RegisterAttached(Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowWebServiceCollection.WorkflowWebServiceCollectionPropertyName, typeof(Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowWebServiceCollection), typeof(Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowWebServiceCollection), new System.Workflow.ComponentModel.PropertyMetadata(System.Workflow.ComponentModel.DependencyPropertyOptions.Metadata));
        }

        /// <summary>
        /// The dependancy property for the web service collection.
        /// </summary>
        public static readonly System.Workflow.ComponentModel.DependencyProperty WorkflowWebServiceCollectionProperty;

        /// <summary>
        /// Gets the property type of this collection.
        /// </summary>
        public override System.Workflow.ComponentModel.DependencyProperty Property { get { return Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowWebServiceCollection.WorkflowWebServiceCollectionProperty; } }

        /// <summary>
        /// Gets the collection type of workflow external object collection.
        /// </summary>
        public override Obnevio.Workflow.ComponentModel.AttachedProperties.AttachedPropertyType Type { get { return Obnevio.Workflow.ComponentModel.AttachedProperties.AttachedPropertyType.WebServices; } }

        /// <summary>
        /// Gets the name of this collection.
        /// </summary>
        public override string Name { get { return Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowWebServiceCollection.WorkflowWebServiceCollectionPropertyName; } }
    }
}
