namespace Obnevio.Workflow.ComponentModel.Search
{
    /// <summary>
    /// Class the serves as the base class for searching items in the platform.
    /// </summary>
    public abstract class SearchItem
    {
        /// <summary>
        /// Gets the name of the search item.
        /// </summary>
        /// <value>The search item's name.</value>
        public string Name { get; protected set; } = string.Empty;

        /// <summary>
        /// Processes the filter for this <see cref="SearchItem"/>.
        /// </summary>
        /// <param name="filter">The filter.</param>
        public abstract void ProcessFilter(Obnevio.Workflow.Objects.SearchFilterOptions filter);

        /// <summary>
        /// Loads the filter for this <see cref="SearchItem"/>.
        /// </summary>
        /// <param name="filter">The filter.</param>
        public abstract bool LoadFilter(Obnevio.Workflow.Objects.SearchFilterOptions filter);
    }
}
