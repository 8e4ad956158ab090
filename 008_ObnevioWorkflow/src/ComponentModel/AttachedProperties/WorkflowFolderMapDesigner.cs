using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using Obnevio.Connection;
using Obnevio.Project;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Objects.DirectoryServices;
using Obnevio.Workflow.UI.AttachedProperties;
using System.Windows;
using Obnevio.Workflow;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Folder maps are local only: add, remove and edit are supported, with no manage or
    /// synchronize step against the server.
    /// </summary>
    internal sealed class WorkflowFolderMapDesigner : AttachedPropertyCollectionDesigner<WorkflowFolderMap>
    {
        /// <summary>
        /// The name of the attached activity property.
        /// </summary>
        public const string CustomFolderMapIdPropertyName = "CustomFolderMapId";

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowFolderMapDesigner"/> class.
        /// </summary>
        public WorkflowFolderMapDesigner()
        {
            Flags = AttachedPropertyDesignerFlags.SupportsAdd
                | AttachedPropertyDesignerFlags.SupportsRemove
                | AttachedPropertyDesignerFlags.SupportsEdit;
        }

        /// <summary>
        /// Used to get the name of the activity property that should reference the attached properties.
        /// </summary>
        /// <value>The name of the activity property.</value>
        public override string ActivityPropertyName
        {
            get { return CustomFolderMapIdPropertyName; }
        }

        /// <summary>
        /// Used to categorize the types of attached properties.
        /// </summary>
        /// <value>The type of the attached property.</value>
        public override AttachedPropertyType ActivityPropertyType
        {
            get { return AttachedPropertyType.EntryMap; }
        }

        /// <summary>
        /// Indicates the properties are only published to the server when the item is referenced.
        /// </summary>
        public override bool OnlyPublishIfReferenced
        {
            // Published only when some activity references the map, but saved whether or not it is
            // referenced.
            get { return true; }
        }

        /// <summary>
        /// Indicates whether the properties are only saved to the server when the are referenced.
        /// </summary>
        public override bool OnlySaveIfReferenced
        {
            get { return false; }
        }

        /// <summary>
        /// Determines whether to add this attached property to new activities automatically when added.
        /// </summary>
        protected override bool AddDefaultPropertyToNewActivities
        {
            get { return false; }
        }

        /// <summary>
        /// Creates a collection that is used to store attached properties. Typically
        /// there is only one collection that needs to be contained by the attached property designer.
        /// </summary>
        /// <returns>An <see cref="IAttachedPropertyCollection" /> instance that serves as a collection contianer.</returns>
        public override IAttachedPropertyCollection CreateCollection()
        {
            return new WorkflowFolderMapCollection();
        }

        /// <summary>
        /// Determines whether this property indicates an offline instance on the workflow canvas.
        /// </summary>
        /// <param name="property">The property to analyze.</param>
        /// <returns>
        /// 	<c>true</c> if the property is not available from the server; otherwise, <c>false</c>.
        /// </returns>
        /// <seealso cref="AttachedPropertyCollectionDesignerBase.IsPropertyOffline"/>
        public override bool IsPropertyOffline(IAttachedProperty property)
        {
            // Always offline, since maps exist only in the workflow and never on the server.
            return true; // since the Map objects are local, we should indicate that they are never available online.
        }

        /// <summary>
        /// Adds a folder map item to the attached property collection.
        /// </summary>
        /// <param name="options">The <see cref="PropertyDesignerOptions"/> instance to use when adding.</param>
        /// <returns>A <see cref="IEnumerable&lt;IAttachedProperty&gt;"/> instance containing new properties added.</returns>
        public override IEnumerable<IAttachedProperty> AddItem(PropertyDesignerOptions options)
        {
            using (FolderMappingDialog folderMapping = new FolderMappingDialog(options.ContextActivity, null, false))
            {
                System.Windows.Forms.IWin32Window owner = null;
                // The connection stays null here, so trustee directories always come from the
                // default source.
                WorkflowConnection connection = null;
                
                folderMapping.AllowEditMapName = true;
                if (options != null)
                {
                    owner = options.OwnerWindow;
                    // Profile selection is disabled when no connection profiles are available.
                    folderMapping.SetProfiles(options.AvailableConnectionProfiles, options.SelectedConnectionProfile, 
                        options.AvailableConnectionProfiles.Count == 0);
                }
                if (null == connection)
                {
                    folderMapping.SetProviders(Actions.ActivityActions.GetTrusteeDirectories(), null);
                }
                else
                {
                    folderMapping.SetProviders(Actions.ActivityActions.GetTrusteeDirectories(options.WorkflowConnection), null);
                }

                if (folderMapping.ShowDialogRtl(owner) == System.Windows.Forms.DialogResult.OK)
                {
                    TrusteeFolderMap map = new TrusteeFolderMap();
                    map.Name = folderMapping.MapName;
                    map.Items = new List<TrusteeFolderMapItem>(folderMapping.FolderMapItems);

                    WorkflowFolderMap item = new WorkflowFolderMap();
                    // The map is wrapped and added to the designer collection before it is
                    // returned to the caller.
                    item.SetMap(map);

                    Collection.Add(item);

                    return new List<IAttachedProperty>() { item };
                }
            }
            // Returns null, not an empty list, when the dialog is cancelled.
            return null;
        }

        /// <summary>
        /// Edits the item.
        /// </summary>
        /// <param name="options">The <see cref="PropertyDesignerOptions"/> instance to use when editing.</param>
        /// <returns>
        /// 	<c>true</c> if edited; otherwise, return <c>false</c>.
        /// </returns>
        public override bool EditItem(IAttachedProperty property, PropertyDesignerOptions options)
        {
            WorkflowFolderMap map = property as WorkflowFolderMap;
            if (null == map)
            {
                return false;
            }
            // A map that cannot be read back is treated as unchanged and no dialog is shown.
            TrusteeFolderMap edited = map.GetMap(null, null);
            if (null == edited)
            {
                return false;
            }

            using (FolderMappingDialog folderMapping = new FolderMappingDialog(options.ContextActivity, null, false))
            {
                IWin32Window owner = null;
                WorkflowConnection connection = null;

                if (options != null)
                {
                    folderMapping.ReadOnly = options.ReadOnly;
                    owner = options.OwnerWindow;
                    folderMapping.SetProfiles(options.AvailableConnectionProfiles, options.SelectedConnectionProfile, 
                        options.AvailableConnectionProfiles.Count == 0);
                }
                if (null == connection)
                {
                    folderMapping.SetProviders(Actions.ActivityActions.GetTrusteeDirectories(), null);
                }
                else
                {
                    folderMapping.SetProviders(Actions.ActivityActions.GetTrusteeDirectories(options.WorkflowConnection), null);
                }
                

                folderMapping.FolderMapItems = edited.Items;
                folderMapping.MapName = edited.Name;
                if (folderMapping.ShowDialogRtl(owner) == System.Windows.Forms.DialogResult.OK)
                {
                    TrusteeFolderMap newMap = new TrusteeFolderMap();
                    // The name is taken from the original map, so a name changed in the dialog is
                    // not kept.
                    newMap.Name = edited.Name;
                    newMap.Items = new List<TrusteeFolderMapItem>(folderMapping.FolderMapItems);
                    map.SetMap(newMap);
                    return true;                    
                }
            }
            return false;
        }

        /// <summary>
        /// Gets a string representation of the attached properties.
        /// </summary>
        /// <returns>A window title bar "version" of the attached properties.</returns>
        protected internal override string GetSummaryOfAttachedProperties()
        {
            IAttachedPropertyCollection collection = GetReferencedProperties(true);

            if (collection.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendSummaryLine("{0}:", CommonWorkflowStrings.FolderCollections);

                TrusteeFolderMap map;
                Dictionary<string, int> counts;
                string dirName;
                int count;
                List<string> elements;
                string elementText;
                foreach (WorkflowFolderMap mapItem in collection)
                {
                    map = mapItem.GetMap(null, null);
                    counts = new Dictionary<string, int>();

                    // build a count of each provider.
                    foreach (TrusteeFolderMapItem item in map.Items)
                    {
                        // Counts map entries per directory provider; entries whose provider cannot
                        // be parsed are left out of the count.
                        dirName = UserFactory.ParseProvider(item.UserQualifiedName);
                        if (!String.IsNullOrEmpty(dirName))
                        {
                            if (!counts.TryGetValue(dirName, out count))
                            {
                                count = 0;
                            }
                            counts[dirName] = ++count;
                        }
                    }

                    elements = new List<string>();
                    foreach (KeyValuePair<string, int> kvp in counts)
                    {
                        elements.Add(String.Format(Resources.WorkflowFolderMap_Summary_DirectoryFormat, kvp.Key, kvp.Value));
                    }

                    // Sorted so the summary text is stable regardless of dictionary order; for
                    // example two entries in "A" and one in "B" give the formatted A part, then
                    // the B part.
                    elements.Sort();
                    elementText = String.Join(", ", elements.ToArray());
                    if (String.IsNullOrEmpty(elementText))
                    {
                        // A map with no countable entries still gets a bullet, showing the
                        // empty-value text.
                        elementText = CommonWorkflowStrings.EmptyValue;
                    }
                    sb.AppendBulletLine("{0} ({1})", map.Name, elementText);
                }
                return sb.ToString();
            }
            return base.GetSummaryOfAttachedProperties();
        }

        /// <summary>
        /// Determines whether two property instances are equal to each other for the 
        /// purpose of building a state snapshot.
        /// </summary>
        /// <param name="sourceProperty">The source property.</param>
        /// <param name="targetProperty">The target property.</param>
        /// <returns>
        /// 	<c>true</c> if the specified source property is equal; otherwise, <c>false</c>.
        /// </returns>
        protected override bool PropertiesAreEqual(WorkflowFolderMap sourceProperty, WorkflowFolderMap targetProperty)
        {
            if (sourceProperty == null && targetProperty == null)
            {
                return true;
            }

            if (sourceProperty == null || targetProperty == null)
            {
                return false;
            }

            TrusteeFolderMap sourceMap = sourceProperty.GetMap(null, null);
            TrusteeFolderMap targetMap = targetProperty.GetMap(null, null);

            if (sourceMap != null && targetMap != null)
            {
                // Fails fast when the target has fewer items than the source.
                if (targetMap.Items.Count < sourceMap.Items.Count)
                {
                    return false;
                }

                Dictionary<string, string> items = new Dictionary<string, string>();
                // enumerate through each items.
                foreach (TrusteeFolderMapItem sourceMapItem in sourceMap.Items)
                {
                    // Duplicate user names in the source keep the last folder given.
                    items[sourceMapItem.UserQualifiedName] = sourceMapItem.Folder;
                }

                string existing;
                foreach (TrusteeFolderMapItem targetItem in targetMap.Items)
                {
                    // try to get the entry path if it exists
                    var key = targetItem.UserQualifiedName;
                    if (items.TryGetValue(key, out existing))
                    {
                        // make sure they are the same
                        if (!String.Equals(existing, targetItem.Folder, StringComparison.OrdinalIgnoreCase))
                        {
                            // Folder paths compare case-insensitively; the user key uses the
                            // dictionary's default comparer, which is case-sensitive.
                            return false;
                        }
                    }
                    else if (!sourceMap.Items.Any(i => i.UserQualifiedName == key))
                    {
                        // the target holds a user that the source does not have.
                        return false;
                    }
                    // if it doesn't exist, remove the existing item.
                    items.Remove(key);
                }

                // make sure we have parsed all the items.
                return items.Count == 0;
            }
            return false;
        }
    }
}
