using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;
using RepAccessWrapper;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using WebAdminResources.Properties;

namespace RepAccessInterface
{
    /// <summary>
    /// Server-side handler for metadata fields: definitions, list items, security and XML
    /// import/export. Every call runs against the repository session held by the connection, so
    /// rights checks reflect that session's user and privileges. An empty field id stands for
    /// the default ACL given to new fields.
    /// </summary>
    class FieldHandler : IField
    {
        /// <summary>
        /// Every repository call goes through this connection's session, so rights and privileges
        /// are those of its user.
        /// </summary>
        private RepositoryConnection m_repConn;

        //FieldRights and order is FIXED!!!! (the order of WebFieldRights)
        FieldRights[] FieldRightsArray = {	FieldRights.Read,
											FieldRights.Edit,
											FieldRights.Create,
											FieldRights.Modify,
											FieldRights.Delete,
											FieldRights.ReadSecurity,
											FieldRights.ChangeSecurity};

        // Type and format names of the field XML, as TemplateHandler writes them.
        static readonly Dictionary<string, FieldType> TypeTexts = new Dictionary<string, FieldType>
        {
            { "string", FieldType.String }, { "list", FieldType.List }, { "number", FieldType.Number }, { "long", FieldType.Long },
            { "short", FieldType.Short }, { "date", FieldType.Date }, { "datetime", FieldType.DateTime }, { "time", FieldType.Time },
            { "blob", FieldType.Blob }
        };

        /// <summary>
        /// Keys are lower case and matched exactly. Reading an unknown text falls back to General
        /// (or String in TypeTexts). Writing a format or type that is missing from a map makes
        /// First throw during export.
        /// </summary>
        static readonly Dictionary<string, FieldFormat> FormatTexts = new Dictionary<string, FieldFormat>
        {
            { "general", FieldFormat.General }, { "currency", FieldFormat.Currency }, { "percent", FieldFormat.Percent },
            { "scientific", FieldFormat.Scientific }, { "shortdate", FieldFormat.ShortDate }, { "longdatetime", FieldFormat.LongDatetime },
            { "shortdatetime", FieldFormat.ShortDateTime }, { "shorttime", FieldFormat.ShortTime }, { "longtime", FieldFormat.LongTime },
            { "custom", FieldFormat.Custom }
        };

        internal FieldHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        internal string ServerName
        {
            get
            {
                // This is "server:port", for example "repo1:4000". CopyField compares it with the
                // origin recorded on the clipboard.
                return m_repConn.Session.Repository.ServerName + ":" + m_repConn.Session.Repository.Port;
            }
        }

        internal string RepoName
        {
            get
            {
                return m_repConn.Session.Repository.Name;
            }
        }

        public string[] GetAllFieldNames()
        {
            return Field.EnumAll(m_repConn.Session).Select(f => f.Name).ToArray();
        }

        public WebField[] GetAllFields(bool loadFull)
        {
            return Field.EnumAll(m_repConn.Session).Select(f => GetField(f, loadFull, false)).ToArray();
        }

        public WebField[] GetTemplateFields(string id)
        {
            // id must parse as an int, or this throws FormatException. The same holds for every
            // string id in this class.
            FieldInfo[] fields = Template.GetInfo(int.Parse(id), m_repConn.Session).Fields;
            List<WebField> arrFields = new List<WebField>();
            for (int i = 0; i != fields.Length; i++)
            {
                WebField field = GetField(fields[i], true, false);
                // Position is 1-based and follows the field order of the template.
                field.Position = i + 1;
                arrFields.Add(field);
            }
            return arrFields.ToArray();
        }

        public WebField[] GetFieldsById(int[] ids, bool useSessionLocale)
        {
            return ids.Select(id => GetField(Field.GetInfo(id, m_repConn.Session), false, useSessionLocale)).ToArray();
        }

        public WebField[] GetFieldsByName(string[] names)
        {
            return names.Select(name => GetField(Field.GetInfo(name, m_repConn.Session), false, false)).ToArray();
        }

        public WebField GetFieldByName(string name)
        {
            // A single field by name is loaded in full and rendered in the session's locale.
            return GetField(Field.GetInfo(name, m_repConn.Session), true, true);
        }

        public WebField GetFieldById(int id, bool useSessionLocale)
        {
            return GetField(Field.GetInfo(id, m_repConn.Session), true, useSessionLocale);
        }

        public string GetFieldNameById(string id)
        {
            return Field.GetInfo(int.Parse(id), m_repConn.Session).Name;
        }

        /// <summary>
        /// loadFull adds the number of templates holding the field. useSessionLocale renders the
        /// default value and the date patterns in the session's locale rather than the server's.
        /// </summary>
        internal WebField GetField(FieldInfo fieldInfo, bool loadFull, bool useSessionLocale)
        {
            WebField field = new WebField();
            field.ID = fieldInfo.Id;
            field.Name = fieldInfo.Name;
            field.Description = fieldInfo.Description ?? "";
            field.Type = ToWebFieldType(fieldInfo.FieldType);
            field.Width = fieldInfo.Length;
            field.IsMultiple = fieldInfo.IsMultiValue;
            field.IsRequired = fieldInfo.IsRequired;
            field.IsIndexed = fieldInfo.IsIndexed;
            field.Constraint = fieldInfo.Constraint ?? "";
            field.ConstraintError = fieldInfo.ConstraintError ?? "";
            field.Format = ToWebFieldFormat(fieldInfo.Format, fieldInfo.FieldType);
            field.FormatPattern = fieldInfo.FormatPattern ?? "";
            field.Currency = fieldInfo.Currency ?? "";

            // A leading empty item is the blank choice of a list; it is shown as AddBlank, not as
            // an item.
            List<string> items = (fieldInfo.FieldType == FieldType.List) ? fieldInfo.GetItemList() : new List<string>();
            // The blank choice counts only as the first item. An empty item further down stays in
            // ListItems.
            field.AddBlank = items.Count > 0 && items[0].Length == 0;
            // For example, items "", "A", "B" give AddBlank true and ListItems "A", "B".
            field.ListItems = items.Skip(field.AddBlank ? 1 : 0).ToArray();

            // The server's patterns are used unless the caller asks for the session's.
            DateTimeFormatInfo dtFormat = CultureInfo.CurrentCulture.DateTimeFormat;
            field.ShortDatePattern = dtFormat.ShortDatePattern;
            field.LongTimePattern = dtFormat.LongTimePattern;
            if (useSessionLocale)
            {
                SessionLocale locale = m_repConn.Session.GetSessionLocale();
                field.ShortDatePattern = locale.ShortDatePattern;
                field.LongTimePattern = locale.LongTimePattern;
            }

            // A date, time or date-time default travels as its parts; DefaultValue keeps it in an
            // invariant form and DisplayDefaultValue in the chosen patterns.
            if (fieldInfo.DefaultValue is DateTime)
            {
                DateTime dt = (DateTime)fieldInfo.DefaultValue;
                field.Year = dt.Year;
                field.Month = dt.Month;
                field.Day = dt.Day;
                field.Hour = dt.Hour;
                field.Minute = dt.Minute;
                field.Second = dt.Second;
                // The "s" form (yyyy-MM-ddTHH:mm:ss) does not depend on any culture.
                field.DefaultValue = dt.ToString("s", CultureInfo.InvariantCulture);
                string pattern = (fieldInfo.FieldType == FieldType.Date) ? field.ShortDatePattern :
                                 (fieldInfo.FieldType == FieldType.Time) ? field.LongTimePattern :
                                 field.ShortDatePattern + " " + field.LongTimePattern;
                // The pattern comes from the chosen locale, but it is applied with the invariant
                // culture. Separators and month or day names therefore render as in the invariant
                // culture.
                field.DisplayDefaultValue = dt.ToString(pattern, CultureInfo.InvariantCulture);
            }
            else
            {
                // No default gives "".
                field.DefaultValue = Convert.ToString(fieldInfo.DefaultValue, CultureInfo.InvariantCulture) ?? "";
                field.DisplayDefaultValue = field.DefaultValue;
            }

            // Holding the privilege is enough; otherwise Modify must be among the field's
            // effective rights.
            field.CanChange = HasManageTemplateAndFieldPrivilege() ||
                              (fieldInfo.GetEffectiveRights() & FieldRights.Modify) == FieldRights.Modify;
            if (loadFull)
            {
                // The template count costs one more repository call per field, so it is read only
                // when loadFull is set.
                field.AssignedTemplateCount = fieldInfo.GetContainingTemplates().Count;
            }
            return field;
        }

        /// <summary>
        /// Copies the definition of a web field onto fieldInfo. The list items are kept only for a
        /// list field, with an empty first item when AddBlank is set.
        /// </summary>
        private void SetFieldInfo(FieldInfo fieldInfo, WebField field)
        {
            // Name must not be null. Surrounding spaces are dropped before saving.
            fieldInfo.Name = field.Name.Trim();
            fieldInfo.Description = field.Description;
            fieldInfo.FieldType = ToFieldType(field.Type);
            fieldInfo.Length = field.Width;
            fieldInfo.IsMultiValue = field.IsMultiple;
            fieldInfo.IsRequired = field.IsRequired;
            fieldInfo.IsIndexed = field.IsIndexed;
            fieldInfo.Constraint = field.Constraint;
            fieldInfo.ConstraintError = field.ConstraintError;
            fieldInfo.Format = ToFieldFormat(field.Format);
            fieldInfo.FormatPattern = field.FormatPattern;
            fieldInfo.Currency = field.Currency;

            List<string> items = new List<string>();
            if (fieldInfo.FieldType == FieldType.List)
            {
                if (field.AddBlank)
                {
                    items.Add("");
                }
                // Empty items are dropped, so the only blank item is the one AddBlank adds. Null
                // ListItems means no items.
                items.AddRange((field.ListItems ?? new string[0]).Where(item => item.Length > 0));
            }
            // This is called for every type, so a field that is no longer a list loses its items.
            fieldInfo.SetItemList(items);

            // Date, time and date-time defaults are built from their parts; an empty DefaultValue
            // means no default.
            if (string.IsNullOrEmpty(field.DefaultValue))
            {
                fieldInfo.DefaultValue = null;
            }
            else if (fieldInfo.FieldType == FieldType.Date)
            {
                // Parts out of range, such as month 0 or day 31 in a 30-day month, make the
                // DateTime constructor throw.
                fieldInfo.DefaultValue = new DateTime(field.Year, field.Month, field.Day);
            }
            else if (fieldInfo.FieldType == FieldType.DateTime)
            {
                fieldInfo.DefaultValue = new DateTime(field.Year, field.Month, field.Day, field.Hour, field.Minute, field.Second);
            }
            else if (fieldInfo.FieldType == FieldType.Time)
            {
                // A time default is kept as the minimum DateTime plus the time of day. For
                // example, 13:05:00 becomes DateTime.MinValue plus 13 h 5 min.
                fieldInfo.DefaultValue = DateTime.MinValue.Add(new TimeSpan(field.Hour, field.Minute, field.Second));
            }
            else
            {
                // Text defaults are read in the invariant culture, so a number must use "." as its
                // decimal point.
                fieldInfo.DefaultValue = ToDefaultValue(fieldInfo.FieldType, field.DefaultValue, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Reads a default value written as text; numbers must parse as the field's type, or the
        /// call throws.
        /// </summary>
        private static object ToDefaultValue(FieldType type, string value, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value))
                return null;
            switch (type)
            {
                case FieldType.Date:
                case FieldType.DateTime:
                case FieldType.Time:
                    return DateTime.Parse(value, culture);
                case FieldType.Long:
                case FieldType.Short:
                    // Long and short fields both hold an int. A value beyond int range throws
                    // OverflowException.
                    return int.Parse(value, culture);
                case FieldType.Number:
                    return decimal.Parse(value, culture);
            }
            // String, list and blob defaults stay as text.
            return value;
        }

        public WebField EditField(WebField field)
        {
            FieldInfo fieldInfo = Field.GetInfo(field.ID, m_repConn.Session);
            // Every definition setting is overwritten from the web field, so anything the web
            // field leaves out is cleared.
            SetFieldInfo(fieldInfo, field);
            fieldInfo.Save();
            // The saved field is read back in full, in the session's locale.
            return GetField(fieldInfo, true, true);
        }

        public void CreateField(WebField field)
        {
            FieldInfo fieldInfo = new FieldInfo();
            // The session must be set before Save so the new field is created in this repository.
            fieldInfo.Session = m_repConn.Session;
            SetFieldInfo(fieldInfo, field);
            fieldInfo.Save();
        }

        /// <summary>
        /// A field still held by a template cannot be deleted. A failing delete stops the loop and
        /// leaves the earlier fields deleted.
        /// </summary>
        public void DeleteFields(string[] ids)
        {
            foreach (string id in ids)
            {
                try
                {
                    Field.Delete(int.Parse(id), m_repConn.Session);
                }
                catch (ObnevioRepositoryException e)
                {
                    // Error 9013 (in use) is rethrown with only the message, as for templates.
                    if (e.ErrorCode == 9013)
                    {
                        throw new ObnevioRepositoryException(e.Message);
                    }
                    throw e;
                }
            }
        }

        public void IndexFields(string[] ids, bool indexed)
        {
            foreach (string id in ids)
            {
                FieldInfo fieldInfo = Field.GetInfo(int.Parse(id), m_repConn.Session);
                fieldInfo.IsIndexed = indexed;
                // Each field is saved on its own. A failure leaves the earlier fields already
                // changed.
                fieldInfo.Save();
            }
        }

        public int[] FieldsAssociatedDataCounts(string[] ids)
        {
            // Counts are returned in the order of ids.
            return ids.Select(id => Field.GetInfo(int.Parse(id), m_repConn.Session).GetAssignedEntryCount()).ToArray();
        }

        public AssignedTemplate[] GetAssignedTemplates(string id)
        {
            int fieldId = int.Parse(id);
            FieldInfo fieldInfo = Field.GetInfo(fieldId, m_repConn.Session);
            return fieldInfo.GetContainingTemplates().Select(t => new AssignedTemplate()
            {
                ID = t.Id.ToString(),
                Name = t.Name,
                Position = Array.FindIndex(t.Fields, f => f.Id == fieldId) + 1
            }).ToArray();
        }

        public void PasteFields(ClipboardObject clipFieldObject, IRepositoryConnection conn)
        {
            foreach (string id in clipFieldObject.IDs)
            {
                // conn is the repository the fields were copied from, which may differ from this
                // one.
                CopyField(int.Parse(id), clipFieldObject, conn);
            }
        }

        public WebField CloneField(int id)
        {
            // A clone has no clipboard object, so it always keeps the field's security.
            int newFieldId = CopyField(id, null, m_repConn);
            return GetFieldById(newFieldId, true);
        }

        /// <summary>
        /// Copies a field from conn's repository into this one under a free name. Its security
        /// goes along only when cloning or pasting within the same repository, where the trustee
        /// SIDs still mean the same accounts.
        /// </summary>
        private int CopyField(int id, ClipboardObject clipFieldObject, IRepositoryConnection conn)
        {
            // conn must be a RepositoryConnection, or the cast throws InvalidCastException.
            FieldInfo fieldInfo = Field.GetInfo(id, ((RepositoryConnection)conn).Session);
            // For example, a clip from "repo1:4000" into "repo1:4000" with the same repository
            // name keeps security. Any other origin drops it.
            bool keepSecurity = clipFieldObject == null || (ServerName == clipFieldObject.ServerName && RepoName == clipFieldObject.RepoName);
            // The ACL is read here, while the info is still bound to the source session.
            FieldSecurity security = keepSecurity ? fieldInfo.GetAccessControl() : null;

            // The info is detached from the source session; Field.Create makes the copy in this
            // connection's session.
            fieldInfo.Session = null;
            // The free name is looked up among this repository's fields.
            fieldInfo.Name = GetFreeName(fieldInfo.Name);
            FieldInfo newField = Field.Create(fieldInfo, true, m_repConn.Session);
            if (security != null)
            {
                // The copied ACL is applied after creation and needs a second save.
                newField.SetAccessControl(security);
                newField.Save();
            }
            return newField.Id;
        }

        /// <summary>
        /// Returns name, or name with the first free " (n)" suffix from 2 up when a field of that
        /// name exists.
        /// </summary>
        private string GetFreeName(string name)
        {
            string[] names = GetAllFieldNames();
            string freeName = name;
            // The comparison ignores case. For example, if "Amount" and "Amount (2)" exist, the
            // result is "Amount (3)".
            for (int i = 2; names.Contains(freeName, StringComparer.OrdinalIgnoreCase); i++)
            {
                freeName = string.Format("{0} ({1})", name, i);
            }
            return freeName;
        }

        /// <summary>
        /// The merged field takes the place of the source fields in every template, at the
        /// position of the first of them there, and the sources are deleted. A source named like
        /// the merged field is kept and redefined. Returns the merged field's id.
        /// </summary>
        public int MergeFields(WebFieldMergedField mergedField)
        {
            // All sources are loaded up front. Their names are needed for the template scan, even
            // after the target has been redefined.
            List<FieldInfo> sources = mergedField.IDs.Select(id => Field.GetInfo(int.Parse(id), m_repConn.Session)).ToList();
            // Width comes as text here; it hides the int Width of WebField.
            int width;
            // A width that does not parse leaves 0, because TryParse sets the out value to 0 on
            // failure.
            int.TryParse(mergedField.Width, out width);
            ((WebField)mergedField).Width = width;
            if (mergedField.Strategy == WebFieldMergeResolutionStrategy.MakeMultivalue)
            {
                // The MakeMultivalue strategy always makes the merged field multi-valued, whatever
                // IsMultiple was sent.
                mergedField.IsMultiple = true;
            }

            // A source whose name matches the trimmed merged name, ignoring case, becomes the
            // target. That keeps its id and its place in templates.
            FieldInfo target = sources.FirstOrDefault(f => string.Equals(f.Name, mergedField.Name.Trim(), StringComparison.OrdinalIgnoreCase));
            if (target == null)
            {
                target = new FieldInfo();
                target.Session = m_repConn.Session;
            }
            SetFieldInfo(target, mergedField);
            // The target is saved before templates are changed, so a new target exists by name
            // when it is added to them.
            target.Save();

            foreach (TemplateInfo template in Template.EnumAll(m_repConn.Session))
            {
                List<string> names = template.Fields.Select(f => f.Name).ToList();
                // This is the 1-based position of the first source in the template, with names
                // compared exactly. For example, in A, X, B with sources X and B it is 2; 0 means
                // the template holds no source.
                int position = names.FindIndex(n => sources.Any(s => s.Name == n)) + 1;
                if (position == 0)
                    continue;

                foreach (FieldInfo source in sources.Where(s => s.Id != target.Id && names.Contains(s.Name)))
                {
                    template.RemoveField(source.Name);
                }
                if (!names.Contains(target.Name))
                {
                    template.AddField(target.Name);
                }
                // Continuing the example: removing X and B leaves A, adding T gives A, T, and
                // moving T to 2 keeps it where X was.
                template.MoveField(target.Name, position);
                template.Save();
            }

            // Sources are deleted only after every template has dropped them, since a field still
            // held by a template cannot be deleted.
            foreach (FieldInfo source in sources.Where(s => s.Id != target.Id))
            {
                Field.Delete(source.Id, m_repConn.Session);
            }
            return target.Id;
        }

        #region Security

        /// <summary>
        /// The ACL of a field, or the default ACL for new fields when id is empty; fieldInfo is
        /// then null.
        /// </summary>
        private FieldSecurity GetFieldSecurity(string id, out FieldInfo fieldInfo)
        {
            // A null or empty id selects the default ACL for new fields.
            fieldInfo = (id != null && id.Length > 0) ? Field.GetInfo(int.Parse(id), m_repConn.Session) : null;
            return (fieldInfo != null) ? fieldInfo.GetAccessControl() : Field.GetDefaultAccessControl(m_repConn.Session);
        }

        private void SaveFieldSecurity(FieldInfo fieldInfo, FieldSecurity security)
        {
            if (fieldInfo != null)
            {
                fieldInfo.SetAccessControl(security);
                fieldInfo.Save();
            }
            else
            {
                // With no field, the ACL is stored as the default for fields created later.
                Field.SetDefaultAccessControl(security, m_repConn.Session);
            }
        }

        private AccessControlTrusee GetTrustee(SecurityIdentifier sid)
        {
            AccountReference ar = new AccountReference(sid, m_repConn.Session);
            AccessControlTrusee trustee = new AccessControlTrusee();
            trustee.ID = sid.Value;
            // LDAP trustees show their friendly name; other trustees show their account name.
            trustee.Name = (ar.TrusteeType == TrusteeType.Ldap) ? ar.LdapFriendlyName : ar.AccountName;
            trustee.Type = WebTrusteeTypeFormatter.FormattWebTrusteeType(sid.Value, ar.TrusteeType, ar.IsUser);
            return trustee;
        }

        public AccessControlTrusee[] GetAccessControlTrusteesByName(string name)
        {
            return GetAccessControlTrusteesById(Field.GetInfo(name, m_repConn.Session).Id.ToString());
        }

        public AccessControlTrusee[] GetAccessControlTrusteesById(string id)
        {
            FieldInfo fieldInfo;
            FieldSecurity fieldSecurity = GetFieldSecurity(id, out fieldInfo);
            List<AccessControlTrusee> data = new List<AccessControlTrusee>();
            foreach (FieldAccessRule rule in fieldSecurity.GetAccessRules())
            {
                // A trustee may have both an allow and a deny rule. It is listed once, keyed by
                // SID.
                SecurityIdentifier sid = (SecurityIdentifier)rule.IdentityReference.Translate(typeof(SecurityIdentifier));
                if (!data.Any(t => t.ID == sid.Value))
                {
                    data.Add(GetTrustee(sid));
                }
            }
            return data.ToArray();
        }

        /// <summary>
        /// One entry per trustee with rules on the field: its allowed and denied rights, and one
        /// pair per right as TemplateHandler gives them. A field whose security the session cannot
        /// read shows every right as Invisible.
        /// </summary>
        public WebFieldSecurity[] GetFieldSecurityById(string id)
        {
            FieldInfo fieldInfo;
            FieldSecurity fieldSecurity = GetFieldSecurity(id, out fieldInfo);
            // A holder of the Manage Templates and Fields privilege may read and change any ACL.
            FieldRights effectiveRight = (fieldInfo != null && !HasManageTemplateAndFieldPrivilege()) ? fieldInfo.GetEffectiveRights() : FieldRights.All;
            List<WebFieldSecurity> arData = new List<WebFieldSecurity>();

            foreach (FieldAccessRule rule in fieldSecurity.GetAccessRules())
            {
                SecurityIdentifier sid = (SecurityIdentifier)rule.IdentityReference.Translate(typeof(SecurityIdentifier));
                // Allow and deny rules of one trustee are merged into one entry.
                WebFieldSecurity fs = arData.Find(item => item.Trustee.ID == sid.Value);
                if (fs == null)
                {
                    fs = new WebFieldSecurity();
                    fs.Trustee = GetTrustee(sid);
                    fs.FieldID = (fieldInfo != null) ? fieldInfo.Id.ToString() : "";
                    fs.FieldName = (fieldInfo != null) ? fieldInfo.Name : "";
                    fs.CanChange = (effectiveRight & FieldRights.ChangeSecurity) == FieldRights.ChangeSecurity;
                    fs.CanRead = (effectiveRight & FieldRights.ReadSecurity) == FieldRights.ReadSecurity;
                    fs.State = WebSecurityState.Normal;
                    arData.Add(fs);
                }

                if (rule.AccessControlType == AccessControlType.Allow)
                {
                    fs.FieldAllowRights |= (WebFieldRights)rule.FieldRights;
                }
                else
                {
                    fs.FieldDenyRights |= (WebFieldRights)rule.FieldRights;
                }
            }

            foreach (WebFieldSecurity fs in arData)
            {
                // Pairs follow the order of FieldRightsArray. A right present in both masks shows
                // as Allow, because the allow mask is checked first.
                fs.FieldRights = FieldRightsArray.Select(r => new WebFieldRightPair()
                {
                    right = (WebFieldRights)r,
                    value = !fs.CanRead ? AccessRightType.Invisible :
                            ((fs.FieldAllowRights & (WebFieldRights)r) != 0) ? AccessRightType.Allow :
                            ((fs.FieldDenyRights & (WebFieldRights)r) != 0) ? AccessRightType.Deny : AccessRightType.NotSet
                }).ToArray();
            }
            return arData.ToArray();
        }

        /// <summary>
        /// Each entry replaces its trustee's rules on its field (FieldID, empty for the default
        /// ACL). The rights come from the pairs when there are any, else from the allow and deny
        /// masks. A Removed entry only drops the rules; an entry the session may not change is
        /// skipped.
        /// </summary>
        public void SetFieldSecurity(WebFieldSecurity[] fieldSecurities)
        {
            foreach (WebFieldSecurity fs in fieldSecurities)
            {
                // Null entries and entries the caller may not change are skipped without an error.
                if (fs == null || fs.Trustee == null || !fs.CanChange)
                    continue;

                FieldRights allow = (FieldRights)fs.FieldAllowRights;
                FieldRights deny = (FieldRights)fs.FieldDenyRights;
                // When pairs are present they replace the masks completely; pairs set to NotSet or
                // Invisible add nothing.
                if (fs.FieldRights != null)
                {
                    allow = deny = 0;
                    foreach (WebFieldRightPair pair in fs.FieldRights.Where(p => p != null))
                    {
                        if (pair.value == AccessRightType.Allow)
                            allow |= (FieldRights)pair.right;
                        else if (pair.value == AccessRightType.Deny)
                            deny |= (FieldRights)pair.right;
                    }
                }

                FieldInfo fieldInfo;
                // The ACL is loaded and saved once per entry. Several entries for one field each
                // build on the save before them.
                FieldSecurity fieldSecurity = GetFieldSecurity(fs.FieldID, out fieldInfo);
                SecurityIdentifier sid = new SecurityIdentifier(fs.Trustee.ID);
                // The trustee's old rules are removed first, so an entry replaces its rules rather
                // than adding to them.
                fieldSecurity.PurgeAccessRules(sid);
                if (fs.State != WebSecurityState.Removed)
                {
                    // An empty mask adds no rule, so a trustee with neither allow nor deny rights
                    // ends up with no rules.
                    if (allow != 0)
                        fieldSecurity.SetAccessRule(new FieldAccessRule(sid, allow, AccessControlType.Allow));
                    if (deny != 0)
                        fieldSecurity.SetAccessRule(new FieldAccessRule(sid, deny, AccessControlType.Deny));
                }
                SaveFieldSecurity(fieldInfo, fieldSecurity);
            }
        }

        public void RemoveAccessControlTrusee(string id, string sid)
        {
            FieldInfo fieldInfo;
            FieldSecurity fieldSecurity = GetFieldSecurity(id, out fieldInfo);
            // This removes every allow and deny rule of that SID.
            fieldSecurity.PurgeAccessRules(new SecurityIdentifier(sid));
            SaveFieldSecurity(fieldInfo, fieldSecurity);
        }

        /// <summary>
        /// The rights the field's own rules allow the trustee, one entry per right.
        /// </summary>
        public SingleFieldEffectiveRights[] GetSingleFieldEffectiveRightsById(string id, string sid)
        {
            FieldInfo fieldInfo;
            FieldSecurity fieldSecurity = GetFieldSecurity(id, out fieldInfo);
            SecurityIdentifier securityIdentifier = new SecurityIdentifier(sid);
            // For the default ACL, only allow rules written for exactly this SID string count.
            // Deny rules and group membership are not applied.
            FieldRights rights = (fieldInfo != null) ? fieldInfo.GetAclDisplayRights(securityIdentifier) :
                fieldSecurity.GetAccessRules().Cast<FieldAccessRule>()
                    .Where(r => r.AccessControlType == AccessControlType.Allow && r.IdentityReference.Value == sid)
                    .Aggregate((FieldRights)0, (m, r) => m | r.FieldRights);

            return FieldRightsArray.Select(r => new SingleFieldEffectiveRights()
            {
                ID = (WebFieldRights)r,
                Granted = (rights & r) == r
            }).ToArray();
        }

        public FieldGrantedExplain[] LoadWhyGrantedFieldRights(string sid, string fieldID)
        {
            List<FieldGrantedExplain> explains = new List<FieldGrantedExplain>();
            for (int index = 0; index != FieldRightsArray.Length; index++)
            {
                explains.AddRange(LoadWhyGrantedSingleFieldRights(sid, fieldID, index));
            }
            return explains.ToArray();
        }

        /// <summary>
        /// Lists the trustees whose own rules explain why right index (a position in
        /// FieldRightsArray) is granted or not: the trustee, the groups it belongs to, and
        /// Everyone last.
        /// </summary>
        public FieldGrantedExplain[] LoadWhyGrantedSingleFieldRights(string sid, string fieldID, int index)
        {
            FieldInfo fieldInfo;
            ReadOnlyCollectionBase rules = GetFieldSecurity(fieldID, out fieldInfo).GetAccessRules();
            // The explanation follows the granted or not-granted state computed above for the same
            // right.
            bool isGranted = GetSingleFieldEffectiveRightsById(fieldID, sid)[index].Granted;
            SecurityIdentifier securityIdentifier = new SecurityIdentifier(sid);

            List<string> names = new List<string>();
            // The SID used with the Everyone name below is not walked here, so it is looked at
            // only once, at the end.
            if (securityIdentifier.Value != "S-1-1-0")
            {
                RecursiveWhyGrantedFieldRights(rules, index, GetTrustee(securityIdentifier), names, new List<string>(), isGranted);
            }
            DoRecursiveFieldWork(rules, index, names, "S-1-1-0", Resources.STR_EVERYONE, isGranted);

            List<FieldGrantedExplain> explains = names.Select(name => new FieldGrantedExplain()
            {
                Type = isGranted ? AccessRightType.Allow : AccessRightType.Deny,
                Name = name,
                Right = (WebFieldRights)FieldRightsArray[index]
            }).ToList();
            // A right that is not granted and denied by nobody gets one unnamed NotSet entry.
            if (explains.Count == 0 && !isGranted)
            {
                explains.Add(new FieldGrantedExplain() { Type = AccessRightType.NotSet, Right = (WebFieldRights)FieldRightsArray[index] });
            }
            return explains.ToArray();
        }

        /// <summary>
        /// checkedSids stops the walk from visiting a group twice through shared or cyclic
        /// membership.
        /// </summary>
        private void RecursiveWhyGrantedFieldRights(ReadOnlyCollectionBase rules, int index, AccessControlTrusee trustee,
            List<string> names, List<string> checkedSids, bool granted)
        {
            // The SID is marked before the walk goes down, so a cycle back to it stops here.
            checkedSids.Add(trustee.ID);
            DoRecursiveFieldWork(rules, index, names, trustee.ID, trustee.Name, granted);

            SecurityIdentifier sid = new SecurityIdentifier(trustee.ID);
            // An account's groups come from its account info; for any other trustee, the inherited
            // groups are used.
            IEnumerable<SecurityIdentifier> groups = AccountReference.IsAccountSid(sid) ?
                Account.GetInfo(sid, m_repConn.Session).Groups.Select(g => new AccountReference(g, m_repConn.Session).ToSecurityIdentifier()) :
                Trustee.EnumInheritedGroups(sid, m_repConn.Session).Cast<AccountReference>().Select(g => g.ToSecurityIdentifier());
            // The groups are collected before the walk goes down.
            foreach (SecurityIdentifier group in groups.ToList())
            {
                if (!checkedSids.Contains(group.Value))
                {
                    RecursiveWhyGrantedFieldRights(rules, index, GetTrustee(group), names, checkedSids, granted);
                }
            }
        }

        /// <summary>
        /// For a granted right, a trustee is listed when its own rules allow the right and do not
        /// deny it; for a right not granted, when its own rules deny it.
        /// </summary>
        private void DoRecursiveFieldWork(ReadOnlyCollectionBase rules, int index, List<string> names, string sid, string accountName, bool granted)
        {
            FieldRights granRights = 0;
            FieldRights deniedRights = 0;
            foreach (FieldAccessRule rule in rules)
            {
                if (rule.IdentityReference.Value == sid)
                {
                    if (rule.AccessControlType == AccessControlType.Allow)
                        granRights |= rule.FieldRights;
                    else
                        deniedRights |= rule.FieldRights;
                }
            }

            FieldRights right = FieldRightsArray[index];
            // For example, with Edit granted, a trustee that allows Edit and does not deny it is
            // listed. With Edit not granted, only a trustee that denies Edit is listed.
            if (granted ? ((granRights & right) == right && (deniedRights & right) != right) : (deniedRights & right) == right)
            {
                names.Add(accountName);
            }
        }

        /// <summary>
        /// Whether the trustee with this SID holds the Manage Templates and Fields privilege.
        /// </summary>
        public bool HasPrivilege(string sid)
        {
            // This checks the trustee given by sid, not the session's user as
            // HasManageTemplateAndFieldPrivilege does.
            return Trustee.GetInfo(new SecurityIdentifier(sid), m_repConn.Session).HasAnyPrivileges(Privileges.ManageTemplateAndField);
        }

        public bool HasChangeSecurityPermission(string id)
        {
            return HasFieldRight(id, FieldRights.ChangeSecurity);
        }

        public bool HasReadSecurityPermission(string id)
        {
            return HasFieldRight(id, FieldRights.ReadSecurity);
        }

        public bool HasDeletePermission(string id)
        {
            return HasFieldRight(id, FieldRights.Delete);
        }

        public bool CanReadSecurity(int id)
        {
            return HasFieldRight(id.ToString(), FieldRights.ReadSecurity);
        }

        public bool CanChangeField(string name)
        {
            return HasManageTemplateAndFieldPrivilege() ||
                   (Field.GetEffectiveRights(name, m_repConn.Session) & FieldRights.Modify) == FieldRights.Modify;
        }

        /// <summary>
        /// A holder of the Manage Templates and Fields privilege has every right; anyone else
        /// needs the right in the field's effective rights.
        /// </summary>
        private bool HasFieldRight(string id, FieldRights right)
        {
            if (HasManageTemplateAndFieldPrivilege())
                return true;

            return (Field.GetEffectiveRights(int.Parse(id), m_repConn.Session) & right) == right;
        }

        public bool HasManageTemplateAndFieldPrivilege()
        {
            return m_repConn.Session.HasAnyPrivileges(Privileges.ManageTemplateAndField);
        }

        public bool HasCreateTemplateAndFieldPrivilege()
        {
            // As for templates, this needs the CreateTemplate privilege itself.
            return m_repConn.Session.HasAllPrivileges(Privileges.CreateTemplate);
        }

        public WebFieldRights[] GetEffectiveRights(int[] ids)
        {
            // The repository rights mask is cast straight to WebFieldRights; both use the same bits.
            return ids.Select(id => (WebFieldRights)Field.GetEffectiveRights(id, m_repConn.Session)).ToArray();
        }

        #endregion

        #region XML

        /// <summary>
        /// Imports the prop elements of a field export. The conflict rule decides, for a field
        /// whose name exists, as for templates: AlwaysCreate always adds a field (under a free
        /// name), NotExistCreate adds one only when the definitions differ, Update changes the
        /// existing field, and UpdateCreate changes it or creates a missing one. inputedFields maps
        /// each element's id to the field it ended up as, for templates that refer to it.
        /// </summary>
        public void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict, Dictionary<string, object> inputedFields)
        {
            foreach (XmlNode node in nodeList)
            {
                XmlElement item = node as XmlElement;
                // Only elements with a name are imported; text, comments and unnamed elements are
                // passed over.
                if (item == null || item.GetAttribute("name").Length == 0)
                    continue;

                FieldInfo imported = new FieldInfo();
                // The element is read into a fresh info first so it can be compared with an
                // existing field.
                ReadFieldElement(item, imported);
                FieldInfo fieldInfo = null;
                bool equal = false;
                try
                {
                    // An ObnevioRepositoryException here is taken to mean no field of that name.
                    // fieldInfo then stays null and equal stays false.
                    fieldInfo = Field.GetInfo(imported.Name, m_repConn.Session);
                    // Only type, length, multi-value and list items are compared; description,
                    // format and flags are not.
                    equal = fieldInfo.FieldType == imported.FieldType && fieldInfo.Length == imported.Length &&
                            fieldInfo.IsMultiValue == imported.IsMultiValue && fieldInfo.GetItemList().SequenceEqual(imported.GetItemList());
                }
                catch (ObnevioRepositoryException)
                {
                }

                // && binds before ||. AlwaysCreate always creates. NotExistCreate creates when the
                // field is missing or differs. UpdateCreate creates only when the field is
                // missing.
                if (!equal && (conflict == ConflictReolution.AlwaysCreate || conflict == ConflictReolution.NotExistCreate) ||
                    (conflict == ConflictReolution.AlwaysCreate || conflict == ConflictReolution.UpdateCreate && fieldInfo == null))
                {
                    imported.Name = GetFreeName(imported.Name);
                    fieldInfo = Field.Create(imported, false, m_repConn.Session);
                }
                else if ((conflict == ConflictReolution.UpdateCreate || conflict == ConflictReolution.Update) && fieldInfo != null)
                {
                    // The element is read again onto the existing field, replacing its whole
                    // definition.
                    ReadFieldElement(item, fieldInfo);
                    fieldInfo.Save();
                }
                else if (fieldInfo == null)
                {
                    // With Update and no field of that name, the element is skipped and no id is
                    // mapped.
                    continue;
                }

                XmlAttribute attr;
                if ((attr = item.GetAttributeNode("id")) != null)
                {
                    // An element without an id is imported but cannot be referred to by templates.
                    inputedFields[attr.Value] = fieldInfo;
                }
            }
        }

        /// <summary>
        /// Sets the definition of fieldInfo from a prop element.
        /// </summary>
        private void ReadFieldElement(XmlElement item, FieldInfo fieldInfo)
        {
            fieldInfo.Name = item.GetAttribute("name");
            fieldInfo.Description = item.GetAttribute("description");
            FieldType type;
            fieldInfo.FieldType = TypeTexts.TryGetValue(item.GetAttribute("type"), out type) ? type : FieldType.String;
            int len;
            // A missing or unreadable len gives 0.
            fieldInfo.Length = int.TryParse(item.GetAttribute("len"), out len) ? len : 0;
            // Only "1" counts as set; any other value, or none, is false.
            fieldInfo.IsIndexed = item.GetAttribute("is_indexed") == "1";
            fieldInfo.IsRequired = item.GetAttribute("is_required") == "1";
            fieldInfo.IsMultiValue = item.GetAttribute("is_multiple") == "1";
            fieldInfo.Constraint = item.GetAttribute("condition");
            fieldInfo.ConstraintError = item.GetAttribute("conditionerr");
            fieldInfo.Currency = item.GetAttribute("currency");
            fieldInfo.FormatPattern = item.GetAttribute("custom");
            FieldFormat format;
            fieldInfo.Format = FormatTexts.TryGetValue(item.GetAttribute("format"), out format) ? format : FieldFormat.General;

            // The export writes just one of these attributes per field, so joining them yields
            // that one value.
            string defaultValue = item.GetAttribute("defdate") + item.GetAttribute("deftime") + item.GetAttribute("defnum") +
                                  item.GetAttribute("defblob") + item.GetAttribute("defstr");
            // This is read in the server's current culture, matching the way BuildFieldXMLString
            // writes defaults.
            fieldInfo.DefaultValue = ToDefaultValue(fieldInfo.FieldType, defaultValue, CultureInfo.CurrentCulture);

            XmlNodeList values = item.GetElementsByTagName("v");
            // Every v element anywhere below the prop becomes a list item, whatever the field
            // type.
            fieldInfo.SetItemList(values.Cast<XmlNode>().Select(v => v.InnerText));
        }

        /// <summary>
        /// Exports the fields in the format TemplateHandler writes for the fields of templates,
        /// so a field export and a template export read back the same way.
        /// </summary>
        public string BuildFieldXMLString(string[] ids)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateNode(XmlNodeType.XmlDeclaration, "", ""));

            XmlElement repository = doc.CreateElement("repository");
            repository.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            repository.SetAttribute("version", "1.1");
            repository.SetAttribute("app", Resources.STR_ADMIN_CURRENT_VERSION);
            doc.AppendChild(repository);

            XmlElement fields = doc.CreateElement("props");
            fields.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            fields.SetAttribute("version", "1.1");
            fields.SetAttribute("app", Resources.STR_ADMIN_CURRENT_VERSION);
            fields.SetAttribute("onconflict", "CO");
            repository.AppendChild(fields);

            // Export ids count from 1 in this document and are not repository ids. AddXMLItems
            // maps them back to the fields created.
            int id = 1;
            foreach (string fid in ids)
            {
                FieldInfo fieldInfo = Field.GetInfo(int.Parse(fid), m_repConn.Session);
                XmlElement field = doc.CreateElement("prop");
                field.SetAttribute("name", fieldInfo.Name);
                field.SetAttribute("id", (id++).ToString());
                field.SetAttribute("type", TypeTexts.First(t => t.Value == fieldInfo.FieldType).Key);
                field.SetAttribute("len", fieldInfo.Length.ToString());
                field.SetAttribute("description", fieldInfo.Description);
                field.SetAttribute("is_indexed", fieldInfo.IsIndexed ? "1" : "0");
                field.SetAttribute("is_required", fieldInfo.IsRequired ? "1" : "0");
                field.SetAttribute("is_multiple", fieldInfo.IsMultiValue ? "1" : "0");
                field.SetAttribute("condition", fieldInfo.Constraint);
                field.SetAttribute("conditionerr", fieldInfo.ConstraintError);
                field.SetAttribute("currency", fieldInfo.Currency);
                field.SetAttribute("custom", fieldInfo.FormatPattern);
                field.SetAttribute("format", FormatTexts.First(f => f.Value == fieldInfo.Format).Key);

                string defaultValue = "";
                if (fieldInfo.DefaultValue is DateTime)
                {
                    // Date defaults are written as short dates, and date-time and time defaults in
                    // the full current-culture form.
                    defaultValue = (fieldInfo.FieldType == FieldType.Date) ? ((DateTime)fieldInfo.DefaultValue).ToShortDateString() : fieldInfo.DefaultValue.ToString();
                }
                else if (fieldInfo.DefaultValue != null)
                {
                    defaultValue = fieldInfo.DefaultValue.ToString();
                }
                // Exactly one default attribute is written, chosen by type, as ReadFieldElement
                // expects.
                switch (fieldInfo.FieldType)
                {
                    case FieldType.Date:
                    case FieldType.DateTime:
                        field.SetAttribute("defdate", defaultValue);
                        break;
                    case FieldType.Time:
                        field.SetAttribute("deftime", defaultValue);
                        break;
                    case FieldType.Number:
                    case FieldType.Long:
                    case FieldType.Short:
                        field.SetAttribute("defnum", defaultValue);
                        break;
                    case FieldType.Blob:
                        field.SetAttribute("defblob", defaultValue);
                        break;
                    default:
                        field.SetAttribute("defstr", defaultValue);
                        break;
                }

                if (fieldInfo.FieldType == FieldType.List)
                {
                    XmlElement arrList = doc.CreateElement("list");
                    foreach (string value in fieldInfo.GetItemList())
                    {
                        XmlElement listItem = doc.CreateElement("v");
                        listItem.InnerText = value;
                        arrList.AppendChild(listItem);
                    }
                    field.AppendChild(arrList);
                }
                fields.AppendChild(field);
            }
            return doc.OuterXml;
        }

        #endregion

        #region Formats

        public string GetLocaleCurrency()
        {
            return GetSessionCulture().NumberFormat.CurrencySymbol;
        }

        /// <summary>
        /// Renders sample (text in the session's locale) as a value of the given type in the given
        /// format; a sample that does not parse is returned as it is.
        /// </summary>
        public string GetFormatExample(WebFieldType type, string sample, WebFieldFormat format, string customValue, string currency)
        {
            // GetCultureInfo returns a read-only culture, so it is cloned before the currency
            // symbol is changed.
            CultureInfo culture = (CultureInfo)GetSessionCulture().Clone();
            if (!string.IsNullOrEmpty(currency))
            {
                culture.NumberFormat.CurrencySymbol = currency;
            }

            string pattern;
            switch (format)
            {
                case WebFieldFormat.ShortDate: pattern = "d"; break;
                case WebFieldFormat.LongDate: pattern = "D"; break;
                case WebFieldFormat.ShortDateTime: pattern = "g"; break;
                case WebFieldFormat.LongDateTime: pattern = "F"; break;
                case WebFieldFormat.ShortTime: pattern = "t"; break;
                case WebFieldFormat.LongTime: pattern = "T"; break;
                case WebFieldFormat.GeneralNumber: pattern = "G"; break;
                case WebFieldFormat.Currency: pattern = "C"; break;
                case WebFieldFormat.Percent: pattern = "P"; break;
                case WebFieldFormat.Scientific: pattern = "E"; break;
                case WebFieldFormat.Custom: pattern = customValue; break;
                // Formats without a pattern here, such as None, show the sample unchanged.
                default: return sample;
            }

            try
            {
                // The sample is parsed in the session's culture. Text types come back as a string,
                // which is not IFormattable, so the sample is returned as is.
                object value = ToDefaultValue(ToFieldType(type), sample, culture);
                return (value is IFormattable) ? ((IFormattable)value).ToString(pattern, culture) : sample;
            }
            catch (FormatException)
            {
                return sample;
            }
        }

        private CultureInfo GetSessionCulture()
        {
            try
            {
                // Repository locales use "_", for example "en_US", which is read as "en-US".
                return CultureInfo.GetCultureInfo(m_repConn.Session.GetSessionLocale().LocaleName.Replace('_', '-'));
            }
            catch (CultureNotFoundException)
            {
                // A locale name .NET does not know falls back to the invariant culture.
                return CultureInfo.InvariantCulture;
            }
        }

        private static WebFieldType ToWebFieldType(FieldType type)
        {
            switch (type)
            {
                case FieldType.Long: return WebFieldType.LongInteger;
                case FieldType.Short: return WebFieldType.ShortInteger;
                case FieldType.Number: return WebFieldType.Number;
                case FieldType.Date: return WebFieldType.Date;
                case FieldType.Time: return WebFieldType.Time;
                case FieldType.DateTime: return WebFieldType.DateTime;
                case FieldType.List: return WebFieldType.List;
                case FieldType.Blob: return WebFieldType.Blob;
            }
            return WebFieldType.String;
        }

        private static FieldType ToFieldType(WebFieldType type)
        {
            switch (type)
            {
                case WebFieldType.LongInteger: return FieldType.Long;
                case WebFieldType.ShortInteger: return FieldType.Short;
                case WebFieldType.Number: return FieldType.Number;
                case WebFieldType.Date: return FieldType.Date;
                case WebFieldType.Time: return FieldType.Time;
                case WebFieldType.DateTime: return FieldType.DateTime;
                case WebFieldType.List: return FieldType.List;
                case WebFieldType.Blob: return FieldType.Blob;
            }
            return FieldType.String;
        }

        /// <summary>
        /// General is GeneralNumber for a number field and None for any other.
        /// </summary>
        private static WebFieldFormat ToWebFieldFormat(FieldFormat format, FieldType type)
        {
            switch (format)
            {
                case FieldFormat.Currency: return WebFieldFormat.Currency;
                case FieldFormat.Percent: return WebFieldFormat.Percent;
                case FieldFormat.Scientific: return WebFieldFormat.Scientific;
                case FieldFormat.ShortDate: return WebFieldFormat.ShortDate;
                case FieldFormat.LongDatetime: return WebFieldFormat.LongDateTime;
                case FieldFormat.ShortDateTime: return WebFieldFormat.ShortDateTime;
                case FieldFormat.ShortTime: return WebFieldFormat.ShortTime;
                case FieldFormat.LongTime: return WebFieldFormat.LongTime;
                case FieldFormat.Custom: return WebFieldFormat.Custom;
            }
            // General maps to GeneralNumber only for number, long and short fields, so dates and
            // text get None.
            return (type == FieldType.Number || type == FieldType.Long || type == FieldType.Short) ? WebFieldFormat.GeneralNumber : WebFieldFormat.None;
        }

        /// <summary>
        /// Formats the repository has no member for (None, LongDate, NotApplicable) are stored as
        /// General.
        /// </summary>
        private static FieldFormat ToFieldFormat(WebFieldFormat format)
        {
            switch (format)
            {
                case WebFieldFormat.Currency: return FieldFormat.Currency;
                case WebFieldFormat.Percent: return FieldFormat.Percent;
                case WebFieldFormat.Scientific: return FieldFormat.Scientific;
                case WebFieldFormat.ShortDate: return FieldFormat.ShortDate;
                case WebFieldFormat.LongDateTime: return FieldFormat.LongDatetime;
                case WebFieldFormat.ShortDateTime: return FieldFormat.ShortDateTime;
                case WebFieldFormat.ShortTime: return FieldFormat.ShortTime;
                case WebFieldFormat.LongTime: return FieldFormat.LongTime;
                case WebFieldFormat.Custom: return FieldFormat.Custom;
            }
            return FieldFormat.General;
        }

        #endregion
    }
}
