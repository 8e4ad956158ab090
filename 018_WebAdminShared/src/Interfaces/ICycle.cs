/*
 * Cycle operations: listing, lookup and edit by int id, creation that returns the new id,
 * deletion, clipboard paste and XML export.
 */
using System.Collections.Generic;
using System.Xml;
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface ICycle
    {
        WebCycle[] GetCycles();
        void DeleteCycles(int[] ids);
        void PasteCycles(ClipboardObject clipFieldObject, IRepositoryConnection conn);
        WebCycle GetCycleById(int id);
        void EditCycleById(int id, WebCycle webCycle);
        int CreateCycle(WebCycle webCycle);
        string BuildCycleXMLString(string[] ids);

        /// <summary>
        /// Unlike the ICutoff version, this AddXMLItems also takes a string-keyed dictionary with
        /// the node list and conflict rule.
        /// </summary>
        void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict,
            Dictionary<string, object> inputedCycles);
    }
}
