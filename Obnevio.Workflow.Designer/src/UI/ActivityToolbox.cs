using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.Toolbox2;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The toolbox pane of the activities the designer can place: the activity proxy types with a
    /// category of the assemblies given, in their categories, filtered by text and by the
    /// backend's callbacks. It is its own container (filter text, no categories button).
    /// </summary>
    public class ActivityToolbox : Toolbox, IActivityToolbox, IActivityToolboxContainer
    {
        /// <summary>
        /// This is the source of the view: FilterActivities rebuilds every category from it. Types
        /// go in through AddAssembly or RegisterActivityTypeInfo.
        /// </summary>
        private readonly List<ActivityTypeInfo> activityTypes = new List<ActivityTypeInfo>();
        private readonly List<AssemblyName> assemblies = new List<AssemblyName>();
        /// <summary>
        /// Never null, since FilterActivities maps null to empty; IsFilterApplied relies on that.
        /// </summary>
        private string filterText = string.Empty;

        public ActivityToolbox()
        {
            Key = "Toolbox";
            Title = "Toolbox";
        }

        /// <summary>
        /// Never raised: the base toolbox starts its drags itself.
        /// </summary>
        public event EventHandler<CancelEventArgs<IDataObject>> DragDropBeginning;

        public string Key { get; set; }

        public string Title { get; set; }

        public bool IsTabbedDocument
        {
            get { return false; }
        }

        Control IBackendItem.Control
        {
            get { return this; }
        }

        IActivityToolbox IActivityToolboxContainer.Toolbox
        {
            get { return this; }
        }

        public bool ShowCategoriesButton { get; set; }

        public string FilterText
        {
            get { return filterText; }
            // Setting the text refilters at once; setting the same text again still rebuilds.
            set { FilterActivities(value); }
        }

        public bool DisableToolTips { get; set; }

        public bool EnforceAlphabeticalOrder { get; set; }

        public bool AutoCollapseMode { get; set; }

        public bool ShowFrequentlyUsedCategory { get; set; }

        public int FrequentlyUsedCategoryMaxItemCount { get; set; }

        public bool UseOneMasterCategory { get; set; }

        public bool IsFilterApplied
        {
            get { return filterText.Length > 0; }
        }

        public bool FilterToolboxByActivityMetadata { get; set; }

        public ToolboxItemFilterCallback ItemFilterCallback { get; set; }

        public ToolboxCategoryFilterCallback CategoryFilterCallback { get; set; }

        public void ResetFilter()
        {
            FilterActivities(string.Empty);
        }

        /// <summary>
        /// Shows the activities whose name (or, when so set, metadata) holds the text and that the
        /// callbacks accept.
        /// </summary>
        public void FilterActivities(string filter)
        {
            filterText = filter ?? string.Empty;
            // Both ConfirmDelete settings are off only while members are removed. The finally puts
            // back the values they had, even when a callback throws.
            bool confirmItems = ItemSettings.ConfirmDelete, confirmCategories = CategorySettings.ConfirmDelete;
            ItemSettings.ConfirmDelete = CategorySettings.ConfirmDelete = false;
            try
            {
                // Everything is removed first, so the view is rebuilt from activityTypes alone.
                // ToList copies the categories because removing members changes them.
                foreach (ToolboxCategory category in Categories.ToList())
                {
                    RemoveMember(category);
                }
                foreach (ActivityTypeInfo typeInfo in GetFilteredActivityList(filterText))
                {
                    foreach (IToolboxItem item in typeInfo.AddToToolbox(this))
                    {
                        // A rejected item is added first and removed straight after, so the
                        // callback sees it in place in the toolbox.
                        if (ItemFilterCallback != null && !ItemFilterCallback(item))
                        {
                            RemoveMember((IToolboxMember)item);
                        }
                    }
                }
                // This second pass runs after all items are in. It drops categories that the
                // filter or the item callback left empty. The category callback is asked only
                // about categories that still hold items.
                foreach (ToolboxCategory category in Categories.ToList())
                {
                    if (category.Items.Count == 0 || (CategoryFilterCallback != null && !CategoryFilterCallback(category)))
                    {
                        RemoveMember(category);
                    }
                }
            }
            finally
            {
                ItemSettings.ConfirmDelete = confirmItems;
                CategorySettings.ConfirmDelete = confirmCategories;
            }
        }

        public IEnumerable<ActivityTypeInfo> GetFilteredActivityList(string filterText)
        {
            // A null or empty filter matches everything. Matching is case-insensitive in the
            // current culture: "seq" matches "Sequence". Metadata is searched only when
            // FilterToolboxByActivityMetadata is set.
            IEnumerable<ActivityTypeInfo> list = activityTypes.Where(a => string.IsNullOrEmpty(filterText)
                || a.DisplayName.IndexOf(filterText, StringComparison.CurrentCultureIgnoreCase) >= 0
                || (FilterToolboxByActivityMetadata && a.Metadata.Any(m => m.IndexOf(filterText, StringComparison.CurrentCultureIgnoreCase) >= 0)));
            // The result is a copy, so later registrations do not change a list already handed
            // out. Without alphabetical order, registration order is kept.
            return EnforceAlphabeticalOrder ? list.OrderBy(a => a.DisplayName).ToList() : list.ToList();
        }

        public bool IsAssemblyLoaded(AssemblyName assemblyName)
        {
            return assemblies.Any(a => AssemblyName.ReferenceMatchesDefinition(a, assemblyName));
        }

        public void AddAssembly(AssemblyName assemblyName, bool required = false)
        {
            AddAssembly(assemblyName, ToolboxAssemblyLoadStyle.LoadItems, required);
        }

        /// <summary>
        /// Loads the activity proxies of the assembly: its public, creatable activity types that
        /// name a category and are not hidden from the designer.
        /// </summary>
        public void AddAssembly(AssemblyName assemblyName, ToolboxAssemblyLoadStyle loadStyle, bool required = false)
        {
            // Adding an assembly again does nothing, so its types are never listed twice.
            if (IsAssemblyLoaded(assemblyName))
            {
                return;
            }
            // The name is recorded even for DontCreateToolboxItems. A later LoadItems add of the
            // same assembly then returns at the check above.
            assemblies.Add(assemblyName);
            if (loadStyle == ToolboxAssemblyLoadStyle.DontCreateToolboxItems)
            {
                return;
            }
            foreach (Type type in Assembly.Load(assemblyName).GetExportedTypes())
            {
                // A type qualifies when it is concrete, is an IActivityProxyEx and has a public
                // parameterless constructor. Its category must be declared on the type itself,
                // while DesignerVisible(false) is also honoured when inherited. A type without
                // DesignerVisible counts as visible.
                if (!type.IsAbstract && typeof(IActivityProxyEx).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null
                    && Attribute.IsDefined(type, typeof(CategoryAttribute), false)
                    && !(Attribute.GetCustomAttribute(type, typeof(DesignerVisibleAttribute)) is DesignerVisibleAttribute visible && !visible.Visible))
                {
                    activityTypes.Add(new ActivityTypeInfo(this, type));
                }
            }
            // One rebuild after the whole assembly, rather than one per type.
            FilterActivities(filterText);
        }

        public void AddAssemblyByPath(string path, bool required = false)
        {
            AddAssembly(AssemblyName.GetAssemblyName(path), required);
        }

        public void AddAssemblyByPath(string path, ToolboxAssemblyLoadStyle loadStyle, bool required = false)
        {
            AddAssembly(AssemblyName.GetAssemblyName(path), loadStyle, required);
        }

        public void AddAssemblyByName(string fullName, bool required = false)
        {
            AddAssembly(new AssemblyName(fullName), required);
        }

        public void AddAssemblyByName(string fullName, ToolboxAssemblyLoadStyle loadStyle, bool required = false)
        {
            AddAssembly(new AssemblyName(fullName), loadStyle, required);
        }

        /// <summary>
        /// Shows every activity again, unfiltered, in its own category.
        /// </summary>
        public bool RestoreDefault(bool prompt)
        {
            // Returns false only when the user declines; without a prompt it always restores.
            if (prompt && RtlMessageBox.Show(this, "Restore the default toolbox?", Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return false;
            }
            FilterActivities(string.Empty);
            return true;
        }

        public void RegisterActivityTypeInfo(ActivityTypeInfo typeInfo)
        {
            // Every registration or removal rebuilds the whole toolbox under the current filter.
            activityTypes.Add(typeInfo);
            FilterActivities(filterText);
        }

        public void UnregisterActivityTypeInfo(ActivityTypeInfo typeInfo)
        {
            activityTypes.Remove(typeInfo);
            FilterActivities(filterText);
        }

        #region ISupportEditMenu

        // the toolbox has nothing to cut, copy or paste

        public bool CanUndo() { return false; }
        public bool CanRedo() { return false; }
        public bool CanCut() { return false; }
        public bool CanCopy() { return false; }
        public bool CanPaste() { return false; }
        public bool CanDelete() { return false; }
        public bool CanSelectAll() { return false; }
        public void Undo() { }
        public void Redo() { }
        public void Cut() { }
        public void Copy() { }
        public void Paste() { }
        public void Delete() { }
        public void SelectAll() { }

        #endregion
    }
}
