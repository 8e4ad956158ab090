/*
 * A backend results view that shows, selects, clears and prints search results and saves and loads
 * its layout as XML.
 */
using System.Collections.Generic;
using System.Xml;
using Obnevio.Workflow.Objects;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ISearchResults : Obnevio.UI.IBackendItem, Obnevio.ComponentModel.ISupportEditMenu, IContainWorkflowInstance, Obnevio.UI.IRefreshView, Obnevio.ComponentModel.ISupportPrinting
    {
        bool ContainsFocus { get; }

        void ClearSearchResults();

        void LoadLayout(XmlReader reader);

        void SaveLayout(XmlWriter writer);

        /// <summary>
        /// Selects a result by row index; SelectedResults and SelectionCount report the current
        /// selection.
        /// </summary>
        void SelectResult(int rowindex);

        void ShowResults();

        IEnumerable<SearchResult> SelectedResults { get; }

        int SelectionCount { get; }
    }
}
