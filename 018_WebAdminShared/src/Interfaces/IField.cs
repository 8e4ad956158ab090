/*
 * Field operations: lookup by name or id, creation, editing, cloning, deletion, indexing, merging,
 * clipboard paste and XML import and export.
 */
using System.Collections.Generic;
using System.Xml;
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface IField
    {
        /// <summary>
        /// Security members read and set trustee entries and effective rights per field and
        /// security id, and explain why rights were granted.
        /// </summary>
        string[] GetAllFieldNames();
        /// <summary>
        /// Ids are strings in most members but ints in GetFieldsById, GetFieldById, CloneField,
        /// CanReadSecurity and GetEffectiveRights, so callers convert between the two.
        /// </summary>
        WebField[] GetAllFields(bool loadFull);
        WebField[] GetTemplateFields(string id);
        /// <summary>
        /// useSessionLocale is passed through to the implementation with the ids; GetAllFields
        /// takes a loadFull flag in the same way.
        /// </summary>
        WebField[] GetFieldsById(int[] ids, bool useSessionLocale);
        WebField[] GetFieldsByName(string[] names);
        WebField GetFieldByName(string name);
        WebField GetFieldById(int id, bool useSessionLocale);
        AssignedTemplate[] GetAssignedTemplates(string id);
        void DeleteFields(string[] ids);
        void IndexFields(string[] ids, bool indexed);
        int[] FieldsAssociatedDataCounts(string[] ids);
        /// <summary>
        /// EditField returns a WebField and CreateField returns nothing, so only an edit hands a
        /// field object back.
        /// </summary>
        WebField EditField(WebField field);
        void CreateField(WebField field);
        void PasteFields(ClipboardObject clipFieldObject, IRepositoryConnection conn);
        WebField CloneField(int id);
        AccessControlTrusee[] GetAccessControlTrusteesByName(string name);
        AccessControlTrusee[] GetAccessControlTrusteesById(string id);
        SingleFieldEffectiveRights[] GetSingleFieldEffectiveRightsById(string id, string sid);
        FieldGrantedExplain[] LoadWhyGrantedFieldRights(string sid, string fieldID);
        /// <summary>
        /// Same inputs as LoadWhyGrantedFieldRights plus an int index.
        /// </summary>
        FieldGrantedExplain[] LoadWhyGrantedSingleFieldRights(string sid, string fieldID, int index);
        bool HasPrivilege(string sid);
        string GetFieldNameById(string id);
        bool HasChangeSecurityPermission(string id);
        bool HasReadSecurityPermission(string id);
        bool HasDeletePermission(string id);
        void RemoveAccessControlTrusee(string id, string sid);
        WebFieldSecurity[] GetFieldSecurityById(string id);
        void SetFieldSecurity(WebFieldSecurity[] fieldSecurities);
        /// <summary>
        /// Takes one merged-field description and returns an int.
        /// </summary>
        int MergeFields(WebFieldMergedField mergedField);
        bool HasManageTemplateAndFieldPrivilege();
        bool HasCreateTemplateAndFieldPrivilege();

        void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict,
            Dictionary<string, object> inputedFields);

        string BuildFieldXMLString(string[] ids);
        string GetLocaleCurrency();

        /// <summary>
        /// Pairs a WebFieldType with a WebFieldFormat, for example ShortDate (10) or Currency (41),
        /// and takes the sample, custom value and currency strings as well.
        /// </summary>
        string GetFormatExample(WebFieldType type, string sample, WebFieldFormat format, string customValue,
            string currency);

        bool CanReadSecurity(int id);
        bool CanChangeField(string name);
        /// <summary>
        /// Each result is a WebFieldRights mask, for example 3 for ReadValue|SetValue.
        /// </summary>
        WebFieldRights[] GetEffectiveRights(int[] ids);
    }
}
