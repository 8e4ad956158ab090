/*
 * Template operations: listing, lookup, editing, cloning, deletion, paste, security reads and
 * writes, effective-rights explanations and XML import and export.
 */
using System.Xml;
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface ITemplate
    {
        string GetTemplateNameById(string id);
        WebTemplate[] GetAllTemplates();
        /// <summary>
        /// fieldIds is passed with the template id, so the implementation receives both when
        /// loading a template.
        /// </summary>
        WebTemplate GetTemplateById(int id, int[] fieldIds);
        WebTemplateSecurity[] GetTemplateSecurityById(string id);
        WebTemplateAssociatedField[] TemplatesAssociatedData(int[] ids);
        /// <summary>
        /// Takes both template ids and field ids in one call.
        /// </summary>
        void DeleteTemplates(string[] tempIds, string[] fieldIds);
        /// <summary>
        /// Saves the template with its form logic rules and returns an array of fields.
        /// </summary>
        WebField[] EditTemplate(WebTemplate template, WebFormLogicRule[] rules);
        void PasteTempaltes(ClipboardObject clipTemplateObject, IRepositoryConnection conn);
        WebTemplate CloneTemplate(int id);
        AccessControlTrusee[] GetAccessControlTrusteesByName(string name);
        AccessControlTrusee[] GetAccessControlTrusteesById(string id);
        void SetTemplateSecurityById(WebTemplateSecurity[] securities, string id);

        /// <summary>
        /// Effective rights are read per template id and security id, for the template and for its
        /// fields.
        /// </summary>
        TemplateEffectiveRights[] GetTemplateEffectiveRightsById(string id, string sid);
        WebFieldRight[] GetFieldEffectiveRightsById(string id, string sid);
        /// <summary>
        /// The int index is passed with the security and template ids.
        /// </summary>
        TemplateGrantedExplain[] LoadWhyGrantedTemplateRights(string sid, string templateID, int index);
        bool HasChangeSecurityPermission(string id);
        bool HasReadSecurityPermission(string id);
        bool HasDeletePermission(string id);
        void RemoveAccessControlTrusee(string id, string sid);
        string BuildTemplateXMLString(string[] ids);
        void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict);
        bool HasManageTemplateAndFieldPrivilege();
        bool HasCreateTemplateAndFieldPrivilege();
        bool CanReadSecurity(int id);
        /// <summary>
        /// Returns a bool array for one template id, in place of the separate read and change
        /// checks.
        /// </summary>
        bool[] CanReadAndChange(int id);
        /// <summary>
        /// Each result holds WebTemplateRights bits: 1, 2, 0x10000, 0x20000 and 0x40000.
        /// </summary>
        WebTemplateRights[] GetEffectiveRights(int[] ids);
    }
}
