/*
 * View contract hosted by ISearchInstanceHost that reports an item count and refreshes on request.
 */
namespace Obnevio.Workflow.UI.Search
{
    public interface ISearchInstanceView
    {
        ISearchInstanceHost Host { get; set; }
        int ItemsCount { get; }
        void RefreshView();
    }
}
