/*
 * Tag operations: listing, edit, create and delete, clone and lookup by int id, names by string
 * id, trustee lists, watermarks, access rights and XML import and export.
 */
using System.Collections.Generic;
using System.Xml;
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface ITag
    {
        WebTag[] GetAllTags();
        void DeleteTags(string[] ids);
        void EditTag(WebTag tag);
        void CreateTag(WebTag tag);
        void PasteTags(ClipboardObject clipFieldObject, IRepositoryConnection conn);
        WebTag CloneTag(int id);
        /// <summary>
        /// Returns a bool array where the other interfaces return a single bool.
        /// </summary>
        bool[] HasManagePrivilege();
        string BuildTagXMLString(string[] ids);

        /// <summary>
        /// Beyond the dictionary shared with other imports, justCompareName is passed through to
        /// the implementation.
        /// </summary>
        void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict, Dictionary<string, object> inputedTags,
            bool justCompareName);

        string GetTagNameById(string id);
        WebTag GetTagById(int id);
        AccessControlTrusee[] GetAssignedTrustees(string tagId);
        /// <summary>
        /// The watermark and access rights are applied to the tag with the given int id.
        /// </summary>
        void SetWatermark(WebWatermark webWM, int id);
        void SetAccessRights(WebTagAccessRights[] rights, int tagId);
        bool CanViewTagWatermark();
    }
}
