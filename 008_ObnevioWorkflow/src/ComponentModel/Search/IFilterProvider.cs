using Obnevio.Workflow;
using Obnevio.Workflow.Objects;
using System;

namespace Obnevio.Workflow.ComponentModel.Search
{
    /// <summary>
    /// Interface for editing and accessing search filters.
    /// </summary>
    public interface IFilterProvider
    {
        /// <summary>
        /// Gets the search filters available.
        /// </summary>
        /// <value>The search filters available.</value>
        SearchFilterInfo[] Filters { get; }

        /// <summary>
        /// Gets the filter with the specified ID.
        /// </summary>
        /// <param name="filterId">The ID of the filter to retrieve.</param>
        SearchFilter GetFilter(Guid filterId);

        /// <summary>
        /// Creates a new search filter with the the specified name and user.
        /// </summary>
        /// <param name="name">The name of the new filter.</param>
        /// <param name="user">The user that will own the new filter.</param>
        SearchFilter CreateFilter(string name, string user);

        /// <summary>
        /// Saves the specified search filter.
        /// </summary>
        /// <param name="filter">The search filter to save.</param>
        void SaveFilter(SearchFilter filter);

        /// <summary>
        /// Removes the specified search filter.
        /// </summary>
        /// <param name="filterId">The ID of the filter to remove.</param>
        void RemoveFilter(Guid filterId);
    }
}
