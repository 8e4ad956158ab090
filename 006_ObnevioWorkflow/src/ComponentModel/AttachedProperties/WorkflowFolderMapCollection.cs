using System;
using System.ComponentModel;
using Obnevio.Serialization;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Contains a collection of WorkflowFolderMaps.
    /// </summary>
    [Serializable]
    [Designer("Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowFolderMapDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda", "Obnevio.Workflow.ComponentModel.AttachedPropertyCollectionDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda")]
    [Obnevio.ComponentModel.MemberwiseSerializableAttribute]
    public class WorkflowFolderMapCollection :LinkedPropertyCollectionBase<WorkflowFolderMap>
    {
        /// <summary>
        /// The name of the DependencyProperty used to embed a folder map collection.
        /// </summary>
        public const string FolderMapCollectionPropertyName = "FolderMapCollection";

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Property"/>
        /// </summary>
        public static readonly DependencyProperty FolderMapCollectionProperty = DependencyProperty.RegisterAttached(FolderMapCollectionPropertyName, typeof(WorkflowFolderMapCollection), typeof(WorkflowFolderMapCollection), new PropertyMetadata(DependencyPropertyOptions.Metadata));

        /// <summary>
        /// The default folder map that will be retrieved when none is specified.
        /// </summary>
        public WorkflowFolderMap DefaultMap
        {
            get
            {
                return GetFolderMap(DefaultInternaId);
            }
            set
            {
                if (value != null)
                {
                    // Maps are keyed by InternalId, not by a Guid. The value is added only if no
                    // member has that id.
                    this.DefaultInternaId = value.InternalId;
                    if (this.DefaultMap == null)
                    {
                        this.Add(value);
                    }
                }
                else
                {
                    DefaultInternaId = string.Empty;
                }
            }
        }

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Name"/>
        /// </summary>
        public override string Name
        {
            get { return FolderMapCollectionPropertyName; }
        }

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Property"/>
        /// </summary>
        public override DependencyProperty Property
        {
            get { return FolderMapCollectionProperty; }
        }

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Type"/>
        /// </summary>
        public override AttachedPropertyType Type
        {
            get { return AttachedPropertyType.FolderMaps; }
        }

        /// <summary>
        /// Retrieves the folder map specified by the string id.  If null/empty is specified, the default map is returned.
        /// </summary>
        /// <param name="mapId">The unique identifier of the map.</param>
        /// <returns>A WorkflowFolderMap</returns>
        public WorkflowFolderMap GetFolderMap(string mapId)
        {
            // A null or empty id returns the first map. On an empty collection GetProperty is
            // called with the empty id.
            if (string.IsNullOrEmpty(mapId) && this.Count > 0)
            {
                return this[0];
            }
            else
            {
                return this.GetProperty(mapId);
            }
        }
    }
}
