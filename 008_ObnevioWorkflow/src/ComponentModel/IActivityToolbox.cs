/*
 * Toolbox contract for activities: it loads activity assemblies, filters and lists activity types,
 * and raises events for item activation and drag-and-drop. Assemblies can be added by
 * AssemblyName, by file path or by full name, each with an optional load style; required defaults
 * to false in every overload.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.Toolbox2;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IActivityToolbox : IToolbox, IBackendItem, ISupportEditMenu, IWin32Window
    {
        event EventHandler<Toolbox.ItemActivatedEventArgs> ItemActivated;

        /// <summary>
        /// DragDropBeginning carries the data object in a cancelable argument, so a handler can
        /// cancel the drag; DragDropEnded reports the resulting effects.
        /// </summary>
        event EventHandler<CancelEventArgs<IDataObject>> DragDropBeginning;
        event EventHandler<EventArgs<DragDropEffects>> DragDropEnded;

        bool DisableToolTips { get; set; }
        bool EnforceAlphabeticalOrder { get; set; }

        bool AutoCollapseMode { get; set; }

        bool ShowFrequentlyUsedCategory { get; set; }
        int FrequentlyUsedCategoryMaxItemCount { get; set; }
        bool UseOneMasterCategory { get; set; }

        bool IsFilterApplied { get; }

        /// <summary>
        /// FilterActivities applies a text filter, while GetFilteredActivityList returns the
        /// matching types for a given text.
        /// </summary>
        void FilterActivities(string filter);

        bool FilterToolboxByActivityMetadata { get; set; }

        ToolboxItemFilterCallback ItemFilterCallback { get; set; }
        ToolboxCategoryFilterCallback CategoryFilterCallback { get; set; }

        bool IsAssemblyLoaded(AssemblyName assemblyName);
        void AddAssembly(AssemblyName assemblyName, bool required = false);
        void AddAssembly(AssemblyName assemblyName, ToolboxAssemblyLoadStyle loadStyle, bool required = false);
        void AddAssemblyByPath(string path, bool required = false);
        void AddAssemblyByPath(string path, ToolboxAssemblyLoadStyle loadStyle, bool required = false);
        void AddAssemblyByName(string fullName, bool required = false);
        void AddAssemblyByName(string fullName, ToolboxAssemblyLoadStyle loadStyle, bool required = false);
        bool RestoreDefault(bool prompt);
        void RegisterActivityTypeInfo(ActivityTypeInfo typeInfo);
        void UnregisterActivityTypeInfo(ActivityTypeInfo typeInfo);

        IEnumerable<ActivityTypeInfo> GetFilteredActivityList(string filterText);
    }
}
