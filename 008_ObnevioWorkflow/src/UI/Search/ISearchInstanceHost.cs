/*
 * Host giving search views the current context and selecting a view, which may be null.
 */
namespace Obnevio.Workflow.UI.Search
{
    public interface ISearchInstanceHost
    {
        SearchDetailsContext CurrentContext { get; }
        void SelectView(SearchInstanceView? view);
    }
}
