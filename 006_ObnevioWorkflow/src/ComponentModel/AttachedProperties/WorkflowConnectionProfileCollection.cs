using System;
using System.ComponentModel;
using System.Transactions;
using Obnevio.Connection;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// A collection of connection profiles.
    /// </summary>
    [Serializable]
    [Designer("Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowProfilesAttachedPropertyDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda", "Obnevio.Workflow.ComponentModel.AttachedPropertyCollectionDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda")]
    [Obnevio.ComponentModel.MemberwiseSerializableAttribute]
    public class WorkflowConnectionProfileCollection : LinkedPropertyCollectionBase<WorkflowConnectionProfile>
    {
        /// <summary>
        /// The name of the DependencyProperty used to embed a connection profile collection.
        /// </summary>
        public const string ProfileCollectionPropertyName = "ProfileCollection";

        /// <summary>
        /// The ProfilId attribute.
        /// </summary>
        public const string ProfileIdPropertyName = "ProfileId";

        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Property"/>
        /// </summary>
        public static readonly DependencyProperty ProfileCollectionProperty = DependencyProperty.RegisterAttached(ProfileCollectionPropertyName, typeof(WorkflowConnectionProfileCollection), typeof(WorkflowConnectionProfileCollection), new PropertyMetadata(DependencyPropertyOptions.Metadata));
        
        /// <summary>
        /// The default connection profile for the collection.
        /// </summary>
        public WorkflowConnectionProfile DefaultProfile
        {
            get
            {
                // An empty or invalid DefaultInternaId resolves to the first profile in the
                // collection, or to null when the collection is empty.
                return GetProfile(this.DefaultInternaId);
            }
            set
            {
                if (value != null)
                {
                    // Set the id first so the getter below looks up this profile. The value is
                    // added only if no member has its ProfileId, which avoids duplicates.
                    this.DefaultInternaId = value.ProfileId.ToString();
                    // Caveat: with an empty Guid and a nonempty collection, the getter returns the
                    // first item. Then value is not added.
                    if (DefaultProfile == null)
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
            get { return ProfileCollectionPropertyName; }
        }
        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Property"/>
        /// </summary>
        public override DependencyProperty Property
        {
            get { return ProfileCollectionProperty; }
        }
        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedProperty.Type"/>
        /// </summary>
        public override AttachedPropertyType Type
        {
            get { return AttachedPropertyType.Profiles; }
        }
        /// <summary>
        /// Retrieves the connection profile with the unique identifier specified.  
        /// If null/empty/invalid identifier is specified, the first connection profile is returned.
        /// </summary>
        /// <param name="profileId">The unique identifier for the desired connection profile.</param>
        /// <returns></returns>
        public WorkflowConnectionProfile GetProfile(string profileId)
        {
            Guid guid;
            // Null, empty and unparsable ids all become Guid.Empty, which selects the first
            // profile.
            if (string.IsNullOrEmpty(profileId) || !Guid.TryParse(profileId, out guid))
            {
                guid = Guid.Empty;
            }
            return this.GetProfile(guid);

        }

        /// <summary>
        /// Retrieves the connection profile with the unique identifier specified.  
        /// If an emtpy Guid is specified, the first connection profile is returned.
        /// </summary>
        /// <param name="profileId">The unique identifier for the desired connection profile.</param>
        /// <returns></returns>
        public WorkflowConnectionProfile GetProfile(Guid profileId)
        {
            // Guid.Empty selects the first profile. On an empty collection the loop below finds
            // nothing and null is returned.
            if (profileId == Guid.Empty && this.Count > 0)
            {
                return this[0];
            }
            // Linear search; the first match wins if ids are duplicated.
            foreach (WorkflowConnectionProfile profileProperty in this)
            {
                if (profileProperty.ProfileId == profileId)
                {
                    return profileProperty;
                }
            }
            return null;
        }
    }
}
