/*
 * Wraps an IActivityToolbox with filter text, a categories button setting and focus state;
 * ResetFilter resets the filter.
 */
using Obnevio.ComponentModel;
using Obnevio.UI;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IActivityToolboxContainer : IBackendItem, ISupportEditMenu
    {
        IActivityToolbox Toolbox { get; }
        bool ContainsFocus { get; }

        bool ShowCategoriesButton { get; set; }

        string FilterText { get; set; }

        void ResetFilter();
    }
}
