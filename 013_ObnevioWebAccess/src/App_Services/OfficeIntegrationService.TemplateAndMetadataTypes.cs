/*
 * Nested data types carry repository templates, field values, Outlook field mappings and entry
 * metadata, along with static helpers that fill them from the repository and write them back.
 * OPTemplate lists templates, builds one template with its fields and independent form-logic list
 * values, and recomputes dependent lists when a field value changes. OPMetadataValue.Get reads an
 * entry's template, field values and tags into plain objects. OPMetadataValue.Set writes back only
 * the parts chosen by its Options flags and checks field rights before assigning or clearing a
 * value. Repository COM objects are copied into these plain types and then released with
 * Marshal.ReleaseComObject where the code does so.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Data;
using LFSO91Lib;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.App_Services
{
    public partial class OfficeIntegrationService : System.Web.Services.WebService
    {
        public partial class OPFieldValue
        {
            private int id = -1;
            private string name = String.Empty;
            private object[] value = new object[0];
            /// <summary>
            /// Tri-state request from the caller: null means no request, and Set passes it on to
            /// CanAssignField only when it has a value, where an explicit false blocks assigning or
            /// clearing the field.
            /// </summary>
            private bool? canBeAssigned = null;

            public OPFieldType FieldType
            {
                set { fieldType = value; }
                get { return fieldType; }
            }

            /// <summary>
            /// Holds one or more values, so one instance can carry a multi-value field. Get stores
            /// each value as a string, and a field with no value becomes a single empty string.
            /// </summary>
            public object[] FieldValue
            {
                set { this.value = value; }
                get { return this.value; }
            }
            public Nullable<bool> FieldCanBeAssigned
            {
                set { canBeAssigned = value; }
                get { return canBeAssigned; }
            }
        }

        /// <summary>
        /// Pairs an Outlook field name with the id stored for it in the user's message-import
        /// settings.
        /// </summary>
        public class OPOutlookFieldMap
        {
            private string name = String.Empty;
            private int mappedId = -1;

            public OPOutlookFieldMap()
            { }

            public OPOutlookFieldMap(string name, int mappedId)
            {
                this.name = name;
                this.mappedId = mappedId;
            }

            public int MappedId
            {
                set { mappedId = value; }
                get { return mappedId; }
            }

            public string FieldName
            {
                set { name = value; }
                get { return name; }
            }

            /// <summary>
            /// Reads the setting "[SETTINGS]MsgImp_Field_&lt;name&gt;" for each requested name and
            /// keeps only names whose setting parses as an Int32. A null or non-numeric setting is
            /// skipped. For example, {"Subject","From"} with Subject set to "12" and From unset
            /// yields one map (Subject, 12). The db argument is not read here.
            /// </summary>
            public static OfficeIntegrationService.OPOutlookFieldMap[] GetEmailFieldMap(LFDatabase db, UserSettings settings, string[] fieldsNames)
            {
                List<OfficeIntegrationService.OPOutlookFieldMap> result = new List<OPOutlookFieldMap>();
                int mappedId;
                string mappedIdString;
                foreach (string fieldName in fieldsNames)
                {
                    mappedIdString = settings[String.Format("[SETTINGS]MsgImp_Field_{0}", fieldName)];
                    if (Int32.TryParse(mappedIdString, out mappedId))
                    {
                        result.Add(new OfficeIntegrationService.OPOutlookFieldMap(fieldName, mappedId));
                    }
                }
                return result.ToArray();
            }
        }

        public class OPTemplate
        {
            /// <summary>
            /// Marker values a client can send as the single element of fieldValue. NeedUpdate
            /// compares against them to tell an initial load or a template switch apart from an
            /// edit.
            /// </summary>
            private static readonly string FieldsFirstTimeLoadIndicator = "{D1EAB2F3-05A9-44E3-96A1-4366DF54B378}";
            private static readonly string TemplateChangeIndicator = "{2D69B4C7-004E-400A-8A32-769E181A35BF}";

            private int id = -1;
            private string name = string.Empty;
            private OPField[] fields = new OPField[0];

            public OPTemplate()
            {
            }
            public OPTemplate(int id, string name)
            {
                this.id = id;
                this.name = name;
            }

            public int Id
            {
                set { id = value; }
                get { return id; }
            }

            public string Name
            {
                set { name = value; }
                get { return name; }
            }

            public OPField[] Fields
            {
                set { fields = value; }
                get { return fields; }
            }

            /// <summary>
            /// Counts as empty a null array, a single null element, or a single empty string. A
            /// zero-length array or a longer array of blanks is not empty under this rule.
            /// </summary>
            private static bool IsEmpty(object[] value)
            {
                return value == null ||
                    (value.Length == 1 && value[0] == null) ||
                    (value.Length == 1 && value[0] is string && (string)value[0] == string.Empty);
            }

            /// <summary>
            /// Both-empty means equal and one-empty means different. Otherwise the arrays must
            /// match in length and element by element with Equals. For example, {"a"} against {"a"}
            /// is false and {"a"} against {"b"} is true. A null in value1 is only compared when
            /// value2 also has a non-null there, so a null against a value is not counted as a
            /// difference.
            /// </summary>
            private static bool FieldValueAreDiff(object[] value1, object[] value2)
            {
                bool emptyValue1 = IsEmpty(value1);
                bool emptyValue2 = IsEmpty(value2);
                if (emptyValue1 && emptyValue2)
                {
                    return false;
                }
                if ((emptyValue1 && !emptyValue2) || (!emptyValue1 && emptyValue2))
                {
                    return true;
                }
                if (value2.Length != value1.Length)
                {
                    return true;
                }
                for (int i = 0, length = value1.Length; i < length; i++)
                {
                    object item1 = value1[i];
                    object item2 = value2[i];
                    if (null != item1 && null != item2)
                    {
                        if (!item1.Equals(item2))
                        {
                            return true;
                        }
                    }
                    else if (null != item1)
                    {
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Decides whether a dependent rule's list must be requeried. fieldValue must not be
            /// null, since its Length is read. Returns true when the rule has no parent fields. The
            /// checks run parent by parent, and the first failure returns false.
            /// </summary>
            private static bool NeedUpdate(LFDatabase db, ILFFormLogicRule formLogicRule, int updatedFieldId, IDictionary<string, object[]> fieldValues, object[] fieldValue)
            {
                bool firstTimeLoad = false;
                bool changeTemplate = false;
                // The change-template check only runs when the load marker didn't match, so at
                // most one of the two flags is set.
                firstTimeLoad = fieldValue.Length == 1 &&
                           object.Equals(fieldValue[0], FieldsFirstTimeLoadIndicator);
                if (!firstTimeLoad)
                {
                    changeTemplate = fieldValue.Length == 1 &&
                           object.Equals(fieldValue[0], TemplateChangeIndicator);
                }
                foreach (int parentFieldId in formLogicRule.ParentFieldIDs)
                {
                    LFTemplateField templateField = db.GetTemplateFieldByID(parentFieldId);
                    var fieldName = templateField.Name;
                    // A parent missing from the client's values means the rule can't be evaluated.
                    // The lookup uses the dictionary's own key comparison against the repository
                    // name.
                    if (!fieldValues.ContainsKey(fieldName))
                    {
                        return false;
                    }
                    else
                    {
                        // On a first load or a template switch, every parent must already hold a
                        // non-empty value before the dependent list is worth querying.
                        if (firstTimeLoad || changeTemplate)
                        {
                            if (IsEmpty(fieldValues[fieldName]))
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // On an ordinary edit, only the parent that was changed is compared.
                            // If its stored value equals the incoming one, nothing changed and no
                            // requery is done.
                            if (parentFieldId == updatedFieldId)
                            {
                                if (!FieldValueAreDiff(fieldValues[fieldName], fieldValue))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                return true;
            }

            /// <summary>
            /// Runs the rule's query against the given field data and collects the trimmed text of
            /// column 1 of each row, skipping null cells. Columns are indexed from 1, so a result
            /// needs at least one column. The using block disposes the query even if reading fails.
            /// </summary>
            private static List<string> GetFormFieldList(ILFFormLogicRule rule, LFFieldData fieldData)
            {
                List<string> list = new List<string>();
                using (ILFQuery query = rule.GetQuery(fieldData))
                {
                    LFQueryResult result = query.GetResult();
                    var columnCount = result.ColumnCount;
                    if (columnCount >= 1)
                    {
                        while (result.Next())
                        {
                            ILFQueryColumn column = result.GetColumnByIndex(1) as ILFQueryColumn;
                            if (null != column && false == column.IsNull)
                            {
                                list.Add(column.String.Trim());
                            }
                        }
                    }
                }
                return list;
            }

            /// <summary>
            /// Copies only the id and name of each template, so Fields stays empty. Each COM
            /// template is released right after copying. The collection is disposed and then
            /// released.
            /// </summary>
            public static OPTemplate[] RetrieveAllTemplates(LFDatabase db)
            {
                ILFCollection allTemplates = db.GetAllTemplates();
                List<OPTemplate> results = new List<OPTemplate>(allTemplates.Count);
                foreach (ILFTemplate t in allTemplates)
                {
                    results.Add(new OPTemplate(t.ID, t.Name));
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(t);
                }
                allTemplates.Dispose();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(allTemplates);
                return results.ToArray();
            }

            /// <summary>
            /// Returns a default OPTemplate (Id -1, empty name, no fields) when the id is unknown.
            /// Otherwise it builds every field, lets the form-logic rules adjust each one, and
            /// fills lists only for rules with no parent fields.
            /// </summary>
            public static OPTemplate GetFullTemplate(LFDatabase db, int templateId, int maxListCount)
            {
                LFTemplate lfTemplate = db.GetTemplateByID(templateId);
                if (null == lfTemplate)
                {
                    return new OPTemplate();
                }
                OPTemplate result = new OPTemplate(lfTemplate.ID, lfTemplate.Name);
                var rule = OfficeIntegrationManager.GetTemplateFormLogicRule(lfTemplate);

                List<OPField> opFields = new List<OPField>(lfTemplate.Count);
                // Template fields are indexed from 1 up to Count inclusive.
                for (int i = 1; i <= lfTemplate.Count; i++)
                {
                    LFTemplateField field = (LFTemplateField)lfTemplate[i];
                    OPField opField = OPField.Create(field, false);
                    if (field.Type == Field_Type.List)
                    {
                        // A maxListCount of zero or less leaves the field's own limit in place.
                        if (maxListCount > 0)
                        {
                            opField.MaxListCount = maxListCount;
                        }
                    }
                    // Passed by ref, so the rule set may swap in a different OPField instance.
                    // Only the returned reference is added to the list.
                    rule.SetFormField(ref opField);
                    opFields.Add(opField);
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(field);
                }

                // Every field's default value is written into fieldData before any query runs,
                // because a rule's query reads its inputs from this field data.
                if (rule.Count > 0)
                {
                    LFFieldData fieldData = new LFFieldDataClass();
                    fieldData.Template = lfTemplate;
                    foreach (OPField opField in opFields)
                    {
                        fieldData.set_Field(opField.Name, opField.DefaultValue);
                    }

                    foreach (OPField opField in opFields)
                    {
                        if (opField.IsFormField)
                        {
                            // Lists are only filled for fields the user may create or edit.
                            // Read-only form fields keep whatever SetFormField gave them.
                            if ((opField.HasRight(OPFieldSecurities.Create) || opField.HasRight(OPFieldSecurities.Edit)))
                            {
                                ILFFormLogicRule formLogicRule = rule[opField.Id];
                                // Only rules without parent fields are queried here. Lists for
                                // rules with parents are not filled by this method.
                                if (formLogicRule.ParentFieldIDs.Length == 0)
                                {
                                    opField.ListValues = GetFormFieldList(formLogicRule, fieldData).ToArray();
                                    if (maxListCount > 0)
                                    {
                                        opField.MaxListCount = maxListCount;
                                    }
                                }
                            }
                        }
                    }
                }

                result.Fields = opFields.ToArray();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(lfTemplate);
                return result;
            }

            /// <summary>
            /// No null check is made on the lookup, so the template name must exist. The COM object
            /// is released once its id and name are copied.
            /// </summary>
            public static OPTemplate GetTemplateByName(LFDatabase db, string templateName)
            {
                LFTemplate t = db.GetTemplateByName(templateName);
                OPTemplate result = new OPTemplate(t.ID, t.Name);
                System.Runtime.InteropServices.Marshal.ReleaseComObject(t);
                return result;
            }

            /// <summary>
            /// Recomputes the lists of the form-logic rules affected by a change to updatedFieldId.
            /// Returns an empty array when the template is unknown or has no rules.
            /// </summary>
            public static OPFieldValue[] GetFormFieldsNeedUpdate(LFDatabase db, int templateId, int updatedFieldId,
                Dictionary<string, object[]> fieldValues, object[] fieldValue)
            {
                LFTemplate lfTemplate = db.GetTemplateByID(templateId);
                if (null != lfTemplate)
                {
                    var rule = OfficeIntegrationManager.GetTemplateFormLogicRule(lfTemplate);
                    if (rule.Count > 0)
                    {
                        LFFieldData fieldData = new LFFieldDataClass();
                        fieldData.Template = lfTemplate;
                        // Field data indexes are 1-based. Client values whose names are not in the
                        // template are ignored here, but NeedUpdate still sees the full
                        // dictionary.
                        for (int i = 1; i <= fieldData.FieldCount; i++)
                        {
                            var fieldName = fieldData.get_FieldName(i);
                            if (fieldValues.ContainsKey(fieldName))
                            {
                                fieldData.set_Field(fieldName, fieldValues[fieldName]);
                            }
                        }

                        List<OPFieldValue> result = new List<OPFieldValue>();
                        IEnumerable<ILFFormLogicRule> enumerable = (IEnumerable<ILFFormLogicRule>)rule.GetEffectiveRules(updatedFieldId);
                        foreach (ILFFormLogicRule formLogicRule in enumerable)
                        {
                            List<string> list = new List<string>();
                            // A rule that needs no update still yields an entry with an empty
                            // value array for its target field.
                            if (NeedUpdate(db, formLogicRule, updatedFieldId, fieldValues, fieldValue))
                            {
                                list.AddRange(GetFormFieldList(formLogicRule, fieldData));
                            }
                            result.Add(new OPFieldValue()
                            {
                                FieldId = formLogicRule.TemplateFieldID,
                                FieldValue = list.ToArray()
                            });
                        }
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(lfTemplate);
                        return result.ToArray();
                    }
                }
                return new OPFieldValue[0];
            }
        }

        public class OPMetadataValue
        {
            /// <summary>
            /// Defaults describe an entry with a template (EmptyTemplate false), no template id
            /// (-1) and no field values or tags.
            /// </summary>
            private bool emptyTemplate = false;
            private string templateName = String.Empty;
            private int templateId = -1;
            private bool fromExistEntry = false;
            private OPFieldValue[] fieldValues = new OPFieldValue[0];
            private OPTagValue[] tagValue = new OPTagValue[0];
            /// <summary>
            /// Bit flags that choose which of Template, Fields and Tags Set writes. With None, Set
            /// returns before opening the document.
            /// </summary>
            private OPMetadataOptions options;

            public bool EmptyTemplate
            {
                set { emptyTemplate = value; }
                get { return emptyTemplate; }
            }

            public string TemplateName
            {
                set { templateName = value; }
                get { return templateName; }
            }

            public int TemplateId
            {
                set { templateId = value; }
                get { return templateId; }
            }

            public bool FromExistEntry
            {
                set { fromExistEntry = value; }
                get { return fromExistEntry; }
            }

            public OPFieldValue[] FieldValues
            {
                set { fieldValues = value; }
                get { return fieldValues; }
            }

            public OPTagValue[] TagValues
            {
                set { tagValue = value; }
                get { return tagValue; }
            }

            public OPMetadataOptions Options
            {
                set { options = value; }
                get { return options; }
            }

            /// <summary>
            /// Uses a Hashtable as a set of the template's field names, with null values. Add
            /// throws if the same name appears twice. The default Hashtable compares keys
            /// case-sensitively.
            /// </summary>
            private static Hashtable GetFields(LFTemplate template)
            {
                Hashtable fields = new Hashtable();
                foreach (LFTemplateField templateField in template)
                {
                    fields.Add(templateField.Name, null);
                }
                return fields;
            }

            /// <summary>
            /// Checks run in order, and the first failure returns false. An explicit false from the
            /// caller wins. Link fields are never assigned. A new entry needs the Create right. An
            /// existing entry without the ChangeValue right is blocked only for date, date-time,
            /// time and alphanumeric fields, so other field types still pass.
            /// </summary>
            private static bool CanAssignField(LFDatabase repo, string fieldName, bool fromExistEntry, Dictionary<string, bool> requestedSecurities)
            {
                bool requested;
                if (requestedSecurities.TryGetValue(fieldName, out requested) && false == requested)
                {
                    return false;
                }
                var lfField = repo.GetTemplateFieldByName(fieldName);
                if (lfField.Type == Field_Type.Link)
                {
                    return false;
                }
                if (false == fromExistEntry && false == lfField.EffectiveRights.get_HasRight(Access_Right.LFAR_Create))
                {
                    return false;
                }
                if (fromExistEntry && false == lfField.EffectiveRights.get_HasRight(Access_Right.LFAR_ChangeValue))
                {
                    if (lfField.Type == Field_Type.Date ||
                        lfField.Type == Field_Type.DateTime ||
                        lfField.Type == Field_Type.Time ||
                        lfField.Type == Field_Type.AlphaNumeric)
                    {
                        return false;
                    }
                }
                return true;
            }

            /// <summary>
            /// Turns one raw repository value into a string in invariant culture. Null, DBNull and
            /// types not listed in the switch give an empty string. The casts unbox, so the boxed
            /// value must be exactly uint, UInt16, decimal or DateTime for the matching field type.
            /// </summary>
            private static string GetFieldValue(Field_Type fieldType, object fieldValue)
            {
                if (null != fieldValue)
                {
                    switch (fieldType)
                    {
                        case Field_Type.Date:
                        case Field_Type.DateTime:
                        case Field_Type.Time:
                            if (false == Convert.IsDBNull(fieldValue))
                            {
                                return ((DateTime)fieldValue).ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        case Field_Type.List:
                        case Field_Type.AlphaNumeric:
                            if (false == Convert.IsDBNull(fieldValue))
                            {
                                return fieldValue.ToString();
                            }
                            break;
                        case Field_Type.Long_Integer:
                            if (false == Convert.IsDBNull(fieldValue))
                            {
                                return ((uint)fieldValue).ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        case Field_Type.Short_Integer:
                            if (false == Convert.IsDBNull(fieldValue))
                            {
                                return ((UInt16)fieldValue).ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                        case Field_Type.Double_Precision_Number:
                            if (false == Convert.IsDBNull(fieldValue))
                            {
                                return ((decimal)fieldValue).ToString(CultureInfo.InvariantCulture);
                            }
                            break;
                    }
                }
                return string.Empty;
            }

            /// <summary>
            /// Entries that are neither documents nor folders leave template, field data and tag
            /// data null. Such an entry comes back with EmptyTemplate true and no fields or tags.
            /// </summary>
            public static OPMetadataValue Get(LFDatabase repo, int entryId)
            {
                OPMetadataValue result = new OPMetadataValue();
                ILFEntry entry = repo.GetEntryByID(entryId);
                LFTemplate template = null;
                LFFieldData fieldData = null;
                LFTagData tagData = null;
                if (entry is LFDocument)
                {
                    LFDocument document = (LFDocument)entry;
                    template = document.Template;
                    fieldData = document.FieldData;
                    tagData = document.TagData;
                }
                else if (entry is LFFolder)
                {
                    LFFolder folder = (LFFolder)entry;
                    template = folder.Template;
                    fieldData = folder.FieldData;
                    tagData = folder.TagData;
                }
                if (null != template)
                {
                    result.EmptyTemplate = false;
                    result.TemplateName = template.Name;
                    result.TemplateId = template.ID;
                }
                else
                {
                    result.EmptyTemplate = true;
                }
                if (null != fieldData)
                {
                    List<OPFieldValue> values = new List<OPFieldValue>(fieldData.FieldCount);
                    for (int i = 1; i <= fieldData.FieldCount; i++)
                    {
                        string fieldName = fieldData.get_FieldName(i);
                        object value = fieldData.get_Field(fieldName);
                        Field_Type fieldType = fieldData.get_FieldType(fieldName);
                        if (null != value)
                        {
                            List<object> fvs = new List<object>();
                            Array arrayValues = value as Array;
                            // A multi-value field arrives as an array and is converted element by
                            // element, keeping its order. For example, a two-value list field
                            // becomes two strings.
                            if (null != arrayValues)
                            {
                                foreach (object singleValue in arrayValues)
                                {
                                    fvs.Add(GetFieldValue(fieldType, singleValue));
                                }
                            }
                            else
                            {
                                fvs.Add(GetFieldValue(fieldType, value));
                            }
                            values.Add(new OPFieldValue()
                            {
                                FieldName = fieldName,
                                FieldType = From(fieldType),
                                FieldValue = fvs.ToArray()
                            });
                        }
                        else
                        {
                            values.Add(new OPFieldValue()
                            {
                                FieldName = fieldName,
                                FieldType = From(fieldType),
                                FieldValue = new object[] { string.Empty }
                            });
                        }
                    }
                    result.FieldValues = values.ToArray();
                }
                if (null != tagData)
                {
                    List<OPTagValue> tags = new List<OPTagValue>(tagData.Count);
                    // Tags are indexed from 1. Each tag's notes become the comment of the returned
                    // value.
                    for (int i = 1; i <= tagData.Count; i++)
                    {
                        LFTag tag = tagData[i];
                        tags.Add(new OPTagValue(tag.Name, tagData.get_Notes(tag)));
                    }
                    result.TagValues = tags.ToArray();
                }
                return result;
            }

            /// <summary>
            /// Writes only the parts flagged in Options. Template changes run before field values
            /// so that values are set against the new template. Field data is committed once after
            /// both steps, and the document is committed at the end.
            /// </summary>
            public static void Set(LFDatabase repo, int entryId, OPMetadataValue metadata)
            {
                if (OPMetadataOptions.None == metadata.Options)
                {
                    return;
                }
                var document = OfficeIntegrationManager.GetDocument(repo, entryId);

                if ((metadata.Options & OPMetadataOptions.Template) == OPMetadataOptions.Template ||
                    (metadata.Options & OPMetadataOptions.Fields) == OPMetadataOptions.Fields)
                {
                    var fieldData = document.FieldData;
                    if ((metadata.Options & OPMetadataOptions.Template) == OPMetadataOptions.Template)
                    {
                        var template = fieldData.Template;
                        // Clearing the template is committed with Update before the old template's
                        // fields are removed from the field data.
                        if (metadata.EmptyTemplate)
                        {
                            if (null != template)
                            {
                                fieldData.Template = null;
                                fieldData.Update();
                                foreach (string fieldName in GetFields(template).Keys)
                                {
                                    fieldData.RemoveField(fieldName);
                                }
                            }
                        }
                        else
                        {
                            // The name must resolve to a template. When an old template exists,
                            // fields shared with the new one are kept with their values, and only
                            // fields missing from the new template are removed.
                            LFTemplate newTemplate = repo.GetTemplateByName(metadata.TemplateName);
                            if (null == template)
                            {
                                fieldData.Template = newTemplate;
                            }
                            else
                            {
                                // Both name sets are read before the template is swapped, while
                                // the old template is still available.
                                var oldFields = GetFields(template);
                                var newFields = GetFields(newTemplate);
                                fieldData.Template = newTemplate;
                                foreach (string fieldName in oldFields.Keys)
                                {
                                    if (false == newFields.ContainsKey(fieldName))
                                    {
                                        fieldData.RemoveField(fieldName);
                                    }
                                }
                            }
                        }
                    }

                    if ((metadata.Options & OPMetadataOptions.Fields) == OPMetadataOptions.Fields && metadata.FieldValues != null)
                    {
                        Dictionary<string, object[]> inputFieldValues = new Dictionary<string, object[]>();
                        Dictionary<string, OPFieldType> inputFieldTypes = new Dictionary<string, OPFieldType>();
                        Dictionary<string, bool> inputFieldSecurities = new Dictionary<string, bool>();
                        // Dictionary.Add throws when two incoming values share a field name.
                        foreach (OPFieldValue fieldValue in metadata.FieldValues)
                        {
                            inputFieldValues.Add(fieldValue.FieldName, fieldValue.FieldValue);
                            inputFieldTypes.Add(fieldValue.FieldName, fieldValue.FieldType);
                            if (fieldValue.FieldCanBeAssigned != null)
                                inputFieldSecurities.Add(fieldValue.FieldName, fieldValue.FieldCanBeAssigned.Value);
                        }

                        List<string> fieldsNeedToBeInit = new List<string>();
                        Dictionary<string, bool> currentFieldSecurities = new Dictionary<string, bool>();

                        // check whether the current fieldData contains field(s) does not exist in the new fieldData, if so we will init the field with null value
                        // then check whether the current fieldData contains field, but its value is null, if so we need check the current user's right
                        // if the current user has set right we need set it with the default value, otherwise, remove the field
                        for (int i = 1; i <= fieldData.FieldCount; i++)
                        {
                            string fieldName = fieldData.get_FieldName(i);
                            if (false == inputFieldValues.ContainsKey(fieldName))
                            {
                                fieldsNeedToBeInit.Add(fieldName);
                                continue;
                            }
                            object[] fieldValue = inputFieldValues[fieldName];
                            // A zero-length array, or one whose first element is null, empty or
                            // not a string, counts as empty here.
                            if (fieldValue.Length == 0 ||
                                string.IsNullOrEmpty(fieldValue[0] as string))
                            {
                                // if value is null, check the current user right
                                bool fieldSecurity;
                                // Results of CanAssignField are cached per field name, so the
                                // second pass reuses them instead of querying rights again.
                                if (false == currentFieldSecurities.TryGetValue(fieldName, out fieldSecurity))
                                {
                                    fieldSecurity = CanAssignField(repo, fieldName, metadata.FromExistEntry, inputFieldSecurities);
                                    currentFieldSecurities.Add(fieldName, fieldSecurity);
                                }
                                if (fieldSecurity)
                                {
                                    fieldsNeedToBeInit.Add(fieldName);
                                }
                            }
                        }

                        // delay part: because we use the dictionary with string key to store the templates fields, while the field name is case insensitive in db, so we need re-check
                        foreach (var pair in inputFieldValues)
                        {
                            // Incoming fields not checked in the first pass are checked here
                            // without caching. Fields the user can't assign are skipped and keep
                            // their stored value.
                            bool fieldSecurity = false;
                            if (currentFieldSecurities.TryGetValue(pair.Key, out fieldSecurity))
                            {
                                // if we can get the securities from currentFieldSecurities then we don't need to do anything
                            }
                            else
                            {
                                fieldSecurity = CanAssignField(repo, pair.Key, metadata.FromExistEntry, inputFieldSecurities);
                            }
                            if (fieldSecurity)
                            {
                                bool emptyValue = true;
                                // Unlike the first pass, every element is checked: the value is
                                // empty only if no element is a non-empty string.
                                foreach (var value in pair.Value)
                                {
                                    if (false == string.IsNullOrEmpty(value as string))
                                    {
                                        emptyValue = false;
                                        break;
                                    }
                                }
                                if (emptyValue)
                                {
                                    // The Contains check avoids removing the same field twice when
                                    // both passes mark it.
                                    if (false == fieldsNeedToBeInit.Contains(pair.Key))
                                    {
                                        fieldsNeedToBeInit.Add(pair.Key);
                                    }
                                }
                                else
                                {
                                    OPFieldType fieldType = inputFieldTypes[pair.Key];
                                    switch (fieldType)
                                    {
                                        case OPFieldType.Date:
                                        case OPFieldType.DateTime:
                                        case OPFieldType.Time:
                                            // Each string is parsed in invariant culture first,
                                            // then in the current culture. A string neither parse
                                            // accepts is passed through unchanged, and a
                                            // non-string element also fails both parses and passes
                                            // through as it is.
                                            var convertedFieldValue = new object[pair.Value.Length];
                                            int index = 0;
                                            foreach (object input in pair.Value)
                                            {
                                                DateTime v;
                                                if (DateTime.TryParse(input as string, CultureInfo.InvariantCulture, DateTimeStyles.None, out v) ||
                                                    DateTime.TryParse(input as string, CultureInfo.CurrentCulture, DateTimeStyles.None, out v))
                                                {
                                                    convertedFieldValue[index] = v;
                                                }
                                                else
                                                {
                                                    convertedFieldValue[index] = input;
                                                }
                                                index++;
                                            }
                                            fieldData.set_Field(pair.Key, convertedFieldValue);
                                            break;
                                        default:
                                            fieldData.set_Field(pair.Key, pair.Value);
                                            break;
                                    }
                                }
                            }
                        }
                        // Removals run after all assignments, so a field marked in either pass
                        // ends up removed from the entry even if it was set above.
                        foreach (string fieldName in fieldsNeedToBeInit)
                        {
                            fieldData.RemoveField(fieldName);
                        }
                    }
                    fieldData.Update();
                }

                // Tags are replaced as a whole: tags missing from the input are removed, matching
                // tags get new notes, and the rest are added. For example, existing {A,B} with
                // input {B,C} removes A, updates B's notes and adds C.
                if ((metadata.Options & OPMetadataOptions.Tags) == OPMetadataOptions.Tags && metadata.TagValues != null)
                {
                    var tagData = document.TagData;
                    List<LFTag> tagsNeedToBeRemoved = new List<LFTag>();
                    List<LFTag> tagsNeedToBeKeep = new List<LFTag>();
                    Dictionary<string, string> inputTagData = new Dictionary<string, string>();

                    foreach (OPTagValue tag in metadata.TagValues)
                    {
                        // Add throws when two incoming tags share a name.
                        inputTagData.Add(tag.TagName, tag.Comment);
                    }

                    // Tags are sorted into two lists first, so the indexed walk over tagData
                    // doesn't change while it runs.
                    for (int i = 1; i <= tagData.Count; i++)
                    {
                        var tag = tagData[i];
                        if (inputTagData.ContainsKey(tag.Name))
                        {
                            tagsNeedToBeKeep.Add(tag);
                        }
                        else
                        {
                            tagsNeedToBeRemoved.Add(tag);
                        }
                    }

                    foreach (LFTag tag in tagsNeedToBeRemoved)
                    {
                        tagData.RemoveTag(tag);
                    }

                    foreach (LFTag tag in tagsNeedToBeKeep)
                    {
                        tagData.set_Notes(tag, inputTagData[tag.Name]);
                        // Each kept tag is dropped from the input map, so the names left
                        // afterwards are only the tags to add.
                        inputTagData.Remove(tag.Name);
                    }

                    foreach (var pair in inputTagData)
                    {
                        // Each remaining name must match a tag in the repository, and its comment
                        // becomes the new tag's notes.
                        var tag = repo.GetTagByName(pair.Key);
                        tagData.AddTag(tag, pair.Value);
                    }
                    tagData.Update();
                }
                document.Update();
            }
        }

        public partial class OPLinkType
        {
            private bool isSource;

            public int Id
            {
                set { id = value; }
                get { return id; }
            }
            public string CounterpartName
            {
                set { counterpartName = value; }
                get { return counterpartName; }
            }
        }
    }
}
