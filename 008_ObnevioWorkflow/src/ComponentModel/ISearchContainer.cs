/*
 * A backend search panel holding a SearchFilter and its options, with display flags and notices of
 * renamed searches.
 */
using System;
using Obnevio.Workflow.Objects;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ISearchContainer : Obnevio.UI.IBackendItem
    {
        SearchFilter SearchFilter { get; set; }

        bool ShowCategories { get; set; }

        bool DisableToolTips { get; set; }

        SearchFilterOptions GetFilterOptions();

        void LoadFilterOptions(SearchFilterOptions options);

        /// <summary>
        /// Carries the old and new names together with the filter's Guid.
        /// </summary>
        void NotifySearchRenamed(string oldName, string newName, Guid filterId);
    }
}
