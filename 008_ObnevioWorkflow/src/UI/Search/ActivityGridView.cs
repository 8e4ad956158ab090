using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Instances;

namespace Obnevio.Workflow.UI.Search
{
    /// <summary>
    /// Represents a view's type for the activity tree.
    /// </summary>
    public enum ActivityGridView
    {
        /// <summary>
        /// Filters for which activities the tree grid lists.
        /// </summary>
        All,
        Running,
        Completed,
        NonComposite,
        Composites,
        Performance
    }
}
