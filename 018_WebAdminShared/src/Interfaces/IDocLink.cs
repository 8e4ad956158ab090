/*
 * Document link operations keyed by string ids: listing, lookup, edit, create, delete and a
 * manage-privilege check.
 */
using System.Collections.Generic;
using System.Xml;
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface IDocLink
    {
        WebDocLink[] GetAllDocLinks();
        void DeleteDocLinks(string[] ids);
        void EditDocLink(WebDocLink link);
        void CreateDocLink(WebDocLink link);
        bool HasManagePrivilege();
        /// <summary>
        /// Paste takes a clipboard object and connection, while BuildDocLinkXMLString and
        /// AddXMLItems export and import links as XML, the import taking a string-keyed dictionary.
        /// </summary>
        void PasteDocLinks(ClipboardObject clipDocLinkObject, IRepositoryConnection conn);
        WebDocLink GetDocLinkById(string id);
        void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict,
            Dictionary<string, object> inputedDocLinks);

        string BuildDocLinkXMLString(string[] ids);
    }
}
