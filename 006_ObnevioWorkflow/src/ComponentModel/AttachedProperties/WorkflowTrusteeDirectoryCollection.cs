/*
 * Holds the trustee directories attached to a workflow through the TrusteeDirectoryCollection
 * dependency property and reports its name, property and attached-property type to the base
 * collection. Find scans the list for a directory by internal identifier, ignoring case, and has
 * no default fallback: an empty identifier or a miss both give null.
 */
using System;
using System.ComponentModel;
using Obnevio.Serialization;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Contains a collection of trustee directories.
    /// </summary>
    [Serializable]
    [Designer("Obnevio.Workflow.ComponentModel.AttachedProperties.TrusteeDirectoryDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda", "Obnevio.Workflow.ComponentModel.AttachedPropertyCollectionDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda")]
    [Obnevio.ComponentModel.MemberwiseSerializableAttribute]
    public class WorkflowTrusteeDirectoryCollection : LinkedPropertyCollectionBase<WorkflowTrusteeDirectory>
    {
        #region Constructors
        /// <summary>
        /// The name of the DependencyProperty used to embed a trustee directory collection.
        /// </summary>
        public const string TrusteeDirectoryCollectionPropertyName = "TrusteeDirectoryCollection";

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Property"/>
        /// </summary>
        public static readonly DependencyProperty TrusteeDirectoryCollectionProperty = DependencyProperty.RegisterAttached(TrusteeDirectoryCollectionPropertyName, typeof(WorkflowTrusteeDirectoryCollection), typeof(WorkflowTrusteeDirectoryCollection), new PropertyMetadata(DependencyPropertyOptions.Metadata));

        #endregion

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Name"/>
        /// </summary>
        public override string Name
        {
            // Matches the name the dependency property was registered under.
            get { return TrusteeDirectoryCollectionPropertyName; }
        }
        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Property"/>
        /// </summary>
        public override DependencyProperty Property
        {
            get
            {
                // Returns the single static registration, so every collection instance reports the
                // same property.
                return TrusteeDirectoryCollectionProperty;
            }
        }
        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Type"/>
        /// </summary>
        public override AttachedPropertyType Type
        {
            // Tells the base class which kind of attached property this collection is.
            get { return AttachedPropertyType.TrusteeDirectories; }
        }

        /// <summary>
        /// Finds a WorkflowTrusteeDirectory by its unique identifier.
        /// </summary>
        /// <param name="internalId">The unique identifier.</param>
        /// <returns>The matching WorkflowTrusteeDirectory.</returns>
        public WorkflowTrusteeDirectory Find(string internalId)
        {
            // A null or empty identifier returns null at once, without scanning or falling back to
            // the first item.
            if (string.IsNullOrEmpty(internalId))
            {
                return null;
            }
            // A linear scan in list order, so the cost grows with the number of directories.
            foreach (WorkflowTrusteeDirectory wtd in this)
            {
                // OrdinalIgnoreCase makes "ABC" match "abc"; if two entries differ only in case,
                // the first one in the list wins.
                if (string.Equals(wtd.InternalId, internalId, StringComparison.OrdinalIgnoreCase))
                {
                    return wtd;
                }
            }
            // No match returns null, so callers must check before using the result.
            return null;
        }
    }
}
