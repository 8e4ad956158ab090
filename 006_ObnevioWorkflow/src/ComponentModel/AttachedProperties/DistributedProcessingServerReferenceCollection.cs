/*
 * Ties the shared linked-property collection to distributed processing server references and
 * exposes it as a workflow attached property, with a designer pair for design-time editing. Its
 * name, dependency property and attached-property type are all fixed constants, so every instance
 * reports the same identity.
 */
using System;
using System.ComponentModel;
using Obnevio.Serialization;
using System.Workflow.ComponentModel;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    [Serializable]
    [MemberwiseSerializable]
    [Designer(
        "Obnevio.Workflow.ComponentModel.AttachedProperties.DistributedProcessingServerReferenceDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda",
        "Obnevio.Workflow.ComponentModel.AttachedPropertyCollectionDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda")]
    public sealed class DistributedProcessingServerReferenceCollection
        : LinkedPropertyCollectionBase<DistributedProcessingServerReference>
    {
        public const string DistributedProcessingServerReferenceCollectionPropertyName = "DistributedProcessingServerReferenceCollection";
        /// <summary>
        /// Registered once, as an attached property both typed and owned by this collection. The
        /// Metadata option makes it a metadata property, whose value belongs to the workflow
        /// definition rather than to each running instance.
        /// </summary>
        public static readonly DependencyProperty DistributedProcessingServerReferenceCollectionProperty =
            DependencyProperty.RegisterAttached(
            DistributedProcessingServerReferenceCollectionPropertyName,
            typeof(DistributedProcessingServerReferenceCollection),
            typeof(DistributedProcessingServerReferenceCollection),
            new PropertyMetadata(DependencyPropertyOptions.Metadata));

        public override DependencyProperty Property
        {
            get { return DistributedProcessingServerReferenceCollectionProperty; }
        }        

        public override AttachedPropertyType Type
        {
            get { return AttachedPropertyType.DistributedProcessingServers; }
        }

        public override string Name
        {
            get { return DistributedProcessingServerReferenceCollectionPropertyName; }
        }
    }
}
