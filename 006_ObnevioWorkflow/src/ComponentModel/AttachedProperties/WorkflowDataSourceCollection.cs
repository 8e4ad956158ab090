using System;
using System.ComponentModel;
using Obnevio.Serialization;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// The WorkflowDataSourceCollection holds a collection of
    /// WorkflowDataSource objects that will be made available to all the components in the 
    /// workflow that have the HasDataSource activity flag attribute set.
    /// </summary>
    [Serializable]
    [Designer("Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowDataSourceDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda", "Obnevio.Workflow.ComponentModel.AttachedPropertyCollectionDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda")]
    [Obnevio.ComponentModel.MemberwiseSerializableAttribute]
    public sealed class WorkflowDataSourceCollection : LinkedPropertyCollectionBase<WorkflowDataSource>
    { 
        /// <summary>
        /// The name of the DependencyProperty used to embed a data sources collection.
        /// </summary>
        public const string WorkflowDataSourceCollectionPropertyName = "WorkflowDataSourceCollection";

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Property"/>
        /// </summary>
        public static readonly DependencyProperty WorkflowDataSourceCollectionProperty = DependencyProperty.RegisterAttached(WorkflowDataSourceCollectionPropertyName, typeof(WorkflowDataSourceCollection), typeof(WorkflowDataSourceCollection), new PropertyMetadata(DependencyPropertyOptions.Metadata));

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Property"/>
        /// </summary>
        public override DependencyProperty Property
        {
            // This getter returns the static property, so every instance shares one registration.
            get { return WorkflowDataSourceCollectionProperty; }
        }

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Type"/>
        /// </summary>
        public override AttachedPropertyType Type
        {
            // Type, Name and Property identify this collection to the attached-property framework
            // and must agree with each other.
            get { return AttachedPropertyType.DataSources; }
        }

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Name"/>
        /// </summary>
        public override string Name
        {
            // The name matches the string used to register the DependencyProperty above.
            get { return WorkflowDataSourceCollectionPropertyName; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public WorkflowDataSourceCollection()
        {
        }

    }

}
