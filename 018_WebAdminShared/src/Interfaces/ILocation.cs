/*
 * Location operations: listing, lookup and edit by int id, creation returning the new id,
 * deletion, clipboard paste and XML export.
 */
using System.Collections.Generic;
using System.Xml;
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface ILocation
    {
        WebLocation[] GetLocations();
        void DeleteLocations(int[] ids);
        WebLocation GetLocationById(int id);
        /// <summary>
        /// Unlike the cycle and cutoff edits, this edit returns an int.
        /// </summary>
        int EditLocationById(int id, WebLocation webLocation);
        int CreateLocation(WebLocation webLocation);
        void PasteLocations(ClipboardObject clipFieldObject, IRepositoryConnection conn);
        string BuildLocationXMLString(string[] ids);

        /// <summary>
        /// Import takes XML nodes, a conflict rule and a string-keyed dictionary.
        /// </summary>
        void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict,
            Dictionary<string, object> inputedLocations);
    }
}
