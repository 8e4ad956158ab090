/*
 * A search toolbox backend item, serializable to XML, with flags for three categories and a
 * recent-activity search item.
 */
using System.Xml.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ISearchToolbox : Obnevio.UI.IBackendItem, IXmlSerializable
    {
        bool ShowRecentActivityCategory { get; set; }

        bool ShowUserSearchesCategory { get; set; }

        bool ShowWorkflowsCategory { get; set; }

        IRecentActivitySearchItem RecentActivitySearchItem { get; }
    }
}
