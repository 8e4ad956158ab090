/*
 * A recent-activity search window, given as a count Value in a SearchTimeUnit.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface IRecentActivitySearchItem
    {
        int Value { get; set; }

        Search.SearchTimeUnit Unit { get; set; }
    }
}
