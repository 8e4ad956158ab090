/*
 * Cutoff operations: listing, lookup and edit by int id, creation that returns the new id, and
 * deletion.
 */
using System.Xml;
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface ICutoff
    {
        WebCutoff[] GetCutoffs();
        void DeleteCutoffs(int[] ids);
        /// <summary>
        /// Paste, BuildCutoffXMLString and AddXMLItems move cutoffs between repositories through a
        /// clipboard object or an XML string with a conflict rule.
        /// </summary>
        void PasteCutoffs(ClipboardObject clipFieldObject, IRepositoryConnection conn);
        WebCutoff GetCutoffById(int id);
        void EditCutoffById(int id, WebCutoff webCutoff);
        int CreateCutoff(WebCutoff webCutoff);
        WebCutoff GetCutoffInformation();
        void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict);
        string BuildCutoffXMLString(string[] ids);
    }
}
