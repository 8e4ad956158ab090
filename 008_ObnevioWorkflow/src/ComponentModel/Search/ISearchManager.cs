using Obnevio.Workflow;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Instances;
using Obnevio.Workflow.UI.Search;

namespace Obnevio.Workflow.ComponentModel.Search
{
    /// <summary>
    /// Defines methods and properties used to aid with searching for workflows.
    /// </summary>
    public interface ISearchManager : IFilterProvider
    {
        /// <summary>
        /// Gets or sets the archive status of the search filter that will be used in <see cref="RunSearch"/>.
        /// </summary>
        /// <value>The archive status of the search filter.</value>
        SearchFilterOptions.ArchiveStatus ArchiveStatus { get; set; }

        /// <summary>
        /// Opens instance details for the specified workflow instance.
        /// </summary>
        /// <param name="instance">The workflow instance to open.</param>
        /// <param name="suggestedEntry">Optional entry that the details control can use when finding the view to show initially.</param>
        /// <param name="defaultView">An optional default view to show for the specified object.</param>
        void OpenDetails(WorkflowInstance instance, StartingEntry suggestedEntry = null, SearchInstanceView? defaultView = null);

        /// <summary>
        /// Reruns a search.
        /// </summary>
        /// <param name="filter">The search filter used for this search.</param>
        /// <param name="searchId">ID of the search to be rerun. Specify null to search all results.</param>
        /// <param name="isCommonSearch">Whether or not to use the CommonInstances properties for the filter property</param>
        /// <returns>True if the permissions filter was not modified by the search.</returns>
        bool RunSearch(SearchFilterOptions filter, string searchId = null, bool isCommonSearch = false);
    }
}
