/*
 * A backend item whose find-activities settings are read from and written to XML.
 */
using System.Xml;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IFindActivities : Obnevio.UI.IBackendItem
    {
        void LoadSettings(XmlReader reader);

        void SaveSettings(XmlWriter writer);
    }
}
