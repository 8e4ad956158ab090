/*
 * Bridges repository templates and the web admin layer through the session of one
 * RepositoryConnection: it reads templates, their fields and their access rules and turns them
 * into Web* data objects, and it writes edits, security changes, copies and XML imports back.
 * Security reads merge template and field rules per trustee SID into WebTemplateSecurity rows, and
 * SetTemplateSecurityById writes those rows back by slot position against TemplateRightsArray.
 * Field work goes to FieldHandler and form logic rules to DynamicFieldHandler, both built on the
 * same connection. BuildTemplateXMLString writes field definitions ahead of templates, which is
 * the order AddXMLItems relies on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;
using WebAdminShared.DataObjects;
using WebAdminResources;
using WebAdminResources.Properties;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Xml;

namespace RepAccessInterface
{
    /// <summary>
    /// Every public member acts on m_repConn.Session, so its results and rights checks reflect the
    /// user who owns that session.
    /// </summary>
    class TemplateHandler : WebAdminShared.Interfaces.ITemplate
    {
        /// <summary>
        /// Sole source of the session for every repository call here; each FieldHandler and
        /// DynamicFieldHandler this class creates is given the same connection.
        /// </summary>
        private RepositoryConnection m_repConn;

        //TemplateRigts and order is FIXED!!!!
        TemplateRights[] TemplateRightsArray = {	TemplateRights.AddEntry,
													TemplateRights.ModifyTemplate,
													TemplateRights.RemoveTemplate,
													TemplateRights.ReadSecurity,
													TemplateRights.ChangeSecurity};

        /// <summary>
        /// Stores the connection without checking it; a null connection only fails later, when a
        /// member reads its Session.
        /// </summary>
        internal TemplateHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        /// <summary>
        /// Joins host and port with a colon, so a server named srv on port 80 gives "srv:80".
        /// CopyTemplate splits this text at the colon and compares only the host part.
        /// </summary>
        internal string ServerName
        {
            get
            {
                return m_repConn.Session.Repository.ServerName + ":" + m_repConn.Session.Repository.Port;
            }
        }

        /// <summary>
        /// CopyTemplate compares this name, together with the host part of ServerName, against the
        /// clipboard object to decide whether source and destination are the same repository.
        /// </summary>
        internal string RepoName
        {
            get
            {
                return m_repConn.Session.Repository.Name;
            }
        }

        /// <summary>
        /// int.Parse throws on text that is not a whole number, so callers must pass a numeric id;
        /// the lookup result is used only for its name.
        /// </summary>
        public string GetTemplateNameById(string id)
        {
            TemplateInfo template = Template.GetInfo(int.Parse(id), false, m_repConn.Session);
            return template.Name;
        }

        /// <summary>
        /// Walks every template the session can enumerate and maps each one to a WebTemplate with
        /// id, name, description, form logic flag and a web colour string.
        /// </summary>
        public WebTemplate[] GetAllTemplates()
        {
            List<WebTemplate> arrData = new List<WebTemplate>();

            TemplateInfoReader infoReader = Template.EnumAll(m_repConn.Session);
            foreach(TemplateInfo templateInfo in infoReader)
            {
                WebTemplate template = new WebTemplate();
                template.ID = templateInfo.Id.ToString();
                template.Name = templateInfo.Name;
                template.Description = templateInfo.Description;
                template.HasFormLogicRules = templateInfo.HasFormLogicRules();
                if (templateInfo.Color != null)
                {
                    // X06 writes the RGB value as at least six uppercase hex digits, so 0xFF8000
                    // becomes "#FF8000" and 255 becomes "#0000FF". EditTemplate reads this form
                    // back by dropping the first character.
                    template.Color = string.Format(System.Globalization.CultureInfo.InvariantCulture, "#{0:X06}", templateInfo.Color.Value.ToRgb());
                }
                else
                {
                    // A template with no colour is sent as an empty string, which EditTemplate
                    // turns back into a null colour.
                    template.Color = "";
                }
                arrData.Add(template);
            }
            return arrData.ToArray();
        }

        /// <summary>
        /// Holders of the manage privilege pass without the template being looked up; otherwise the
        /// ReadSecurity bit must be present in the effective rights.
        /// </summary>
        public bool CanReadSecurity(int id)
        {
            if (HasManageTemplateAndFieldPrivilege())
                return true;

            return ((Template.GetEffectiveRights(id, m_repConn.Session) & TemplateRights.ReadSecurity) == TemplateRights.ReadSecurity);
        }

        /// <summary>
        /// Returns exactly two flags: index 0 is AddEntry and index 1 is ModifyTemplate. The manage
        /// privilege makes both true without any template lookup.
        /// </summary>
        public bool[] CanReadAndChange(int id)
        {
            List<bool> arrData = new List<bool>();

            if (HasManageTemplateAndFieldPrivilege())
            {
                arrData.Add(true);
                arrData.Add(true);
                
                return arrData.ToArray();
            }

            // Each flag asks for the effective rights again, so the template id is looked up twice
            // on this path.
            arrData.Add((Template.GetEffectiveRights(id, m_repConn.Session) & TemplateRights.AddEntry) == TemplateRights.AddEntry);
            arrData.Add((Template.GetEffectiveRights(id, m_repConn.Session) & TemplateRights.ModifyTemplate) == TemplateRights.ModifyTemplate);
             return arrData.ToArray();           
        }

        /// <summary>
        /// Builds the editor view of one template. A null templateInfo stands for a new template
        /// and gives ID "0", empty text and CanChange true. RemainFields lists repository fields
        /// not yet on the template: with repository fields A, B, C and a template holding B, it
        /// ends as A and C.
        /// </summary>
        private WebTemplate GetTemplate(TemplateInfo templateInfo)
        {
            WebTemplate template = new WebTemplate();
            FieldHandler fieldHandler = new FieldHandler(m_repConn);

            fieldHandler.GetAllFields(false);
            
            List<WebField> arrFields = new List<WebField>();
            // Starts as the names of every repository field; each field found on the template is
            // removed below, so what is left are the fields the template does not use.
            List<string> arrDeletedFields = fieldHandler.GetAllFields(false).Select(f => f.Name).ToList();
            if (templateInfo != null)
            {
                // Fields are converted in template order, so the Fields array keeps the layout
                // position of each field.
                foreach (FieldInfo fieldInfo in templateInfo.Fields)
                {
                    arrFields.Add(fieldHandler.GetField(fieldInfo, false, true));

                    if (arrDeletedFields.Contains(fieldInfo.Name))
                        arrDeletedFields.Remove(fieldInfo.Name);
                }
                template.ID = templateInfo.Id.ToString();
                template.Name = templateInfo.Name;
                template.Description = templateInfo.Description;

                if (templateInfo.Color != null)
                {
                    template.Color = string.Format(System.Globalization.CultureInfo.InvariantCulture, "#{0:X06}", templateInfo.Color.Value.ToRgb());
                }
                else
                {
                    template.Color = "";
                }

                // The manage privilege allows changing any template; without it the template's own
                // ModifyTemplate right decides.
                if (m_repConn.Session.HasAnyPrivileges(Privileges.ManageTemplateAndField))
                {
                    template.CanChange = true;
                }
                else
                {
                    TemplateRights tRights = templateInfo.GetEffectiveRights();
                    template.CanChange = (tRights & TemplateRights.ModifyTemplate) == TemplateRights.ModifyTemplate;
                }
            }
            else
            {
                template.ID = "0";
                template.Name = "";
                template.Description = "";
                template.Color = "";

                template.CanChange = true;
            }
            
            template.Fields = arrFields.ToArray();
            template.RemainFields = arrDeletedFields.ToArray();

            // Time and date patterns come from the session locale so the client can format values
            // the same way the repository user sees them.
            SessionLocale locale = m_repConn.Session.GetSessionLocale();
            template.LongTimePattern = locale.LongTimePattern;
            template.ShortDatePattern = locale.ShortDatePattern;

            return template;
        }

        /// <summary>
        /// An id of 0 skips the lookup and yields the blank new-template view. A non-empty fieldIds
        /// replaces Fields with exactly those fields, in the order FieldHandler returns them, and
        /// then takes their names out of RemainFields.
        /// </summary>
        public WebTemplate GetTemplateById(int id, int[] fieldIds)
        {
            TemplateInfo templateInfo = (id == 0) ? null : Template.GetInfo(id, m_repConn.Session);
            WebTemplate template = GetTemplate(templateInfo);

            if (fieldIds.Length > 0)
            {
                FieldHandler fieldHandler = new FieldHandler(m_repConn);
                template.Fields = fieldHandler.GetFieldsById(fieldIds, true);
                // Except also drops duplicate names, so RemainFields ends with each remaining name
                // once.
                template.RemainFields = template.RemainFields.ToList().Except(template.Fields.Select(f => f.Name)).ToArray();
            }

            return template;
        }

        /// <summary>
        /// Collects every field used by the given templates, listed once per field id even when
        /// several templates share it. CanDelete is true only when no entry holds a value for the
        /// field and exactly one template contains it.
        /// </summary>
        public WebTemplateAssociatedField[] TemplatesAssociatedData(int[] ids)
        {
            List<WebTemplateAssociatedField> arrDeatil = new List<WebTemplateAssociatedField>();

            foreach (int i in ids)
            {
                TemplateInfo templateInfo = Template.GetInfo(i, m_repConn.Session);

                // Template field positions are 1-based here, running from 1 to FieldCount
                // inclusive.
                for (int j = 1; j <= templateInfo.FieldCount; j++)
                {
                    FieldInfo fieldInfo = templateInfo[j];
                    fieldInfo.Refresh(false);
                    // The ID check keeps only the first sighting of a field, so a field found in a
                    // later template adds no second row.
                    if (!arrDeatil.Select(f => f.ID).Contains(fieldInfo.Id.ToString()))
                    {
                        WebTemplateAssociatedField field = new WebTemplateAssociatedField();
                        field.ID = fieldInfo.Id.ToString();
                        field.Name = fieldInfo.Name;
                        field.AssignedTemplateCount = fieldInfo.GetContainingTemplates().Count();
                        // The entry count and the containing templates are each queried twice for
                        // one field, once for the flag and once for CanDelete.
                        field.HasFieldData = (fieldInfo.GetAssignedEntryCount()>0)?true:false;
                        field.CanDelete = ((fieldInfo.GetAssignedEntryCount() == 0) && (fieldInfo.GetContainingTemplates().Count() == 1));
                        arrDeatil.Add(field);
                    }
                }               
            }
            return arrDeatil.ToArray();
        }

        /// <summary>
        /// Fields are deleted first and templates second. An exception from any field deletion
        /// stops the whole call before any template is touched; ids must be numeric text for
        /// int.Parse.
        /// </summary>
        public void DeleteTemplates(string[] tempIds, string[] fieldIds)
		{   
            foreach (string id in fieldIds)
            {
                Field.Delete(int.Parse(id), m_repConn.Session);
            }

            foreach (string id in tempIds)
			{
                try
                {
                    Template.Delete(int.Parse(id), m_repConn.Session);
                }
                catch (ObnevioRepositoryException e)
                {
                    // For error code 9013 a new repository exception is raised from the message
                    // text alone; every other code leaves the caught exception to propagate.
                    if (e.ErrorCode == 9013)
                    {
                        throw new ObnevioRepositoryException(e.Message);
                    }
                    throw e;
                }
            }
		}

        /// <summary>
        /// Creates a template when template.ID is empty, otherwise edits the stored one; then
        /// applies name, description and colour, edits or creates changed fields, sets field order,
        /// removes dropped fields, saves, and finally writes form logic rules. It returns the
        /// edited fields and the fields newly added to the template.
        /// </summary>
        public WebField[] EditTemplate(WebTemplate template, WebFormLogicRule[] rules)
        {
            TemplateInfo templateInfo = null;
            List<WebField> fieldsToPass = new List<WebField>();

            if (template.ID == "")
            {
                templateInfo = new TemplateInfo();
                // A new TemplateInfo needs the session attached before AddField and Save are
                // called on it further down.
                templateInfo.Session = m_repConn.Session;
            }
            else
            {
                templateInfo = Template.GetInfo(int.Parse(template.ID), m_repConn.Session);
            }

            List<string> arrFieldNames = new List<string>();

            templateInfo.Name = template.Name;
            templateInfo.Description = template.Description;
            if (template.Color.Length == 0)
            {
                templateInfo.Color = null;
            }
            else
            {
                // Drops the leading "#" written by GetAllTemplates or GetTemplate, so "#FF8000"
                // becomes "FF8000", which parses as hex to 16744448 and is turned into a colour
                // with FromRgb.
                string colorValue = template.Color.Substring(1);
                int iColor = int.Parse(colorValue, System.Globalization.NumberStyles.HexNumber);
                templateInfo.Color = LfColor.FromRgb(iColor);
            }

            // Records the field names as stored before any change, in template order.
            foreach (FieldInfo fieldInfo in templateInfo.Fields)
            {
                arrFieldNames.Add(fieldInfo.Name);
            }

            // A fixed snapshot is taken so that fields added in the loop below do not count as old
            // fields when deciding what to remove.
            string[] arrOldFieldNames = arrFieldNames.ToArray();

            FieldHandler fieldHandler = new FieldHandler(m_repConn);
            // A changed field is edited when a field of that name exists; its ID is first taken
            // from the repository by name so the edit targets the stored field.
            foreach (WebField field in template.ChangedFields)
            {
                try
                {
                    field.ID = Field.GetInfo(field.Name, m_repConn.Session).Id;
                    fieldsToPass.Add(fieldHandler.EditField(field));
                }
                catch (ObnevioRepositoryException err)
                {
                    // Error code 9016 from the name lookup leads to creating the field instead;
                    // any other repository error stops the edit before the template is saved.
                    if (err.ErrorCode == 9016)
                    {
                        // A field created here is not put in the return list; it reaches that list
                        // only if the loop below also adds it to the template.
                        fieldHandler.CreateField(field);
                    }
                    else
                    {
                        throw err;
                    }
                }
            }

            // cur is the 1-based target position. With old fields A, B and FieldNames C, A: C is
            // added and moved to 1, A is moved to 2, and the next loop removes B.
            int cur = 1;
            //Add new fields
            foreach (string fieldName in template.FieldNames)
            {
                if (!arrOldFieldNames.Contains(fieldName))
                {
                    templateInfo.AddField(fieldName);
                    fieldsToPass.Add(fieldHandler.GetFieldByName(fieldName));
                }

                // Every listed name is moved, old or new, so the final order matches FieldNames
                // exactly.
                templateInfo.MoveField(fieldName, cur++);
            }

            //Remove deleted filed
            foreach (string oldFieldName in arrOldFieldNames)
            {
                // Removes old fields whose names are no longer listed; names only in FieldNames
                // were already handled above.
                if (!template.FieldNames.Contains(oldFieldName))
                {
                    templateInfo.RemoveField(oldFieldName);
                    continue;
                }
            }

            // Rules are written after Save and read templateInfo.Id from the saved template, so a
            // new template's rules point at its stored id.
            templateInfo.Save();          

            if (rules.Length > 0)
            {
                //Changing template so I need to reset templateid for all rules
                foreach (WebFormLogicRule rule in rules)
                {
                    rule.TemplateId = templateInfo.Id;
                    // A FieldId below 1 means the rule has no field id yet; it is resolved from
                    // the rule's Name, and a missing field makes the lookup throw.
                    if (rule.FieldId < 1)
                    {
                        rule.FieldId = Field.GetInfo(rule.Name, m_repConn.Session).Id;
                    }                    
                }
                DynamicFieldHandler dfHandler = new DynamicFieldHandler(m_repConn);
                dfHandler.EditFormLogicRules(templateInfo.Id, rules);                
            }
       
            return fieldsToPass.ToArray();
        }

        /// <summary>
        /// Copies each clipboard id from the source connection into this handler's session; ids are
        /// parsed with int.Parse, and an error on one id stops the rest.
        /// </summary>
        public void PasteTempaltes(WebAdminShared.DataObjects.ClipboardObject clipTemplateObject, WebAdminShared.Interfaces.IRepositoryConnection conn)
        {
            foreach(string id in clipTemplateObject.IDs)
            {
                CopyTemplate(int.Parse(id), clipTemplateObject, conn);
            }

        }

        /// <summary>
        /// Copies within this handler's own connection with no clipboard object, so access rules
        /// and form logic rules are not copied and fields are re-added by name. The copy is
        /// returned through GetTemplateById with no field filter.
        /// </summary>
        public WebTemplate CloneTemplate(int id)
        {
            int cloneId = CopyTemplate(id, null, m_repConn);

            return GetTemplateById(cloneId, new int[0]);
        }

        /// <summary>
        /// Reads template id from conn's session and creates it in this handler's session. conn
        /// must be a RepositoryConnection, or the cast throws. For the same host and repository,
        /// the copy keeps its fields and gets the source access rules and form logic rules;
        /// otherwise its fields are stripped and rebuilt by name in the destination.
        /// </summary>
        private int CopyTemplate(int id, ClipboardObject clipTemplateObject, WebAdminShared.Interfaces.IRepositoryConnection conn)
        {
            TemplateInfo te = Template.GetInfo(id, ((RepositoryConnection)conn).Session);

            TemplateSecurity ts = null;

            List<int> allFields = new List<int>();
            // Only the host part before the colon is compared, so "srv:80" and "srv:81" count as
            // the same server. A null clipboard object always takes the other branch.
            if (clipTemplateObject != null &&
              ((ServerName.Split(':')[0] == clipTemplateObject.ServerName.Split(':')[0]) && RepoName == clipTemplateObject.RepoName))
            {
                // Copies each source rule into a fresh TemplateSecurity, which is applied to the
                // new template after it exists.
                TemplateSecurity oldts = te.GetAccessControl();
                ts = new TemplateSecurity();

                ReadOnlyCollectionBase rcoll = oldts.GetAccessRules();
                foreach (AuthorizationRule ar in rcoll)
                {
                    ts.AddAccessRule((TemplateAccessRule)ar);
                }
            }
            else
            {
                int fieldCount = te.FieldCount;
                // Removing from the last position keeps the lower positions valid. With three
                // fields, positions 3, 2 and 1 are removed in turn, and allFields holds their ids
                // in that order.
                while (fieldCount > 0)
                {
                    FieldInfo fi = te[fieldCount];
                    allFields.Add(fi.Id);
                    te.RemoveFieldAt(fieldCount--);
                }
            }

            // Create is handed the destination session explicitly, after the source session is
            // cleared from the object.
            te.Session = null;
            TemplateInfo newTemplate = Template.Create(te, true, m_repConn.Session);
            // An Id of -1 from Create is turned into a repository exception carrying the
            // STR_ADMIN_DEFTEM_ALREADYEXIST resource text.
            if (newTemplate.Id == -1)
            {
                throw new ObnevioRepositoryException(Resources.STR_ADMIN_DEFTEM_ALREADYEXIST);
            }
            if (clipTemplateObject != null &&
              ((ServerName.Split(':')[0] == clipTemplateObject.ServerName.Split(':')[0]) && RepoName == clipTemplateObject.RepoName))
            {

                newTemplate.SetAccessControl(ts);

                // The copied access rules are saved before form logic rules are written for the
                // new template.
                newTemplate.Save();

                // Rules are read by the source id through this handler's session, which holds only
                // on this branch, where both sides are the same repository.
                FormLogicRuleInfoReader reader = FormLogicRule.GetAll(id, m_repConn.Session);
             
                List<WebFormLogicRule> rules = new List<WebFormLogicRule>();                
                
                foreach (FormLogicRuleInfo info in reader)
                {
                    info.Refresh(false);
                    WebFormLogicRule ruleForCreating = new WebFormLogicRule();
                    ruleForCreating.FieldId = info.FieldId;
                    ruleForCreating.BoundColumn = info.BoundColumn;
                    // The bound table is stored on the rule by its name rather than by its id in
                    // the source.
                    ruleForCreating.BoundTable = Obnevio.RepositoryAccess.Data.LfExternalTable.GetInfo(info.BoundTable, m_repConn.Session).ObnevioName;
                    ruleForCreating.IsValueRequired = info.IsValueRequired;
                    ruleForCreating.ParentFields = info.ParentFields;
                    ruleForCreating.SortColumn = info.SortColumn;
                    ruleForCreating.SortDirection = (WebSortDirection)info.SortDirection;
                    ruleForCreating.Validate = info.Validate;
                    rules.Add(ruleForCreating);
                }

                DynamicFieldHandler dfHandler = new DynamicFieldHandler(m_repConn);
                dfHandler.EditFormLogicRules(newTemplate.Id, rules.ToArray());
            }
            else
            {
                // Each source field is found by name in the destination; when that lookup throws
                // for any reason, the field is created from the source definition.
                foreach (int fieldId in allFields)
                {
                    FieldInfo fi = Field.GetInfo(fieldId, ((RepositoryConnection)conn).Session);
                    fi.Session = null;
                    FieldInfo newFi = null;
                    try
                    {
                        newFi = Field.GetInfo(fi.Name, m_repConn.Session);
                    }
                    catch (Exception)
                    {
                        newFi = Field.Create(fi, true, m_repConn.Session);
                    }

                    // Fields are appended in the order held in allFields, and the template is
                    // saved once after the last one.
                    newTemplate.AddField(newFi.Name);
                }

                newTemplate.Save();
            }

            return newTemplate.Id;
        }

        /// <summary>
        /// Makes an empty security row for one trustee with no rights set, State Normal and one
        /// field row per template field. All field rows share the same trustee object. The name
        /// comes from the LDAP friendly name for LDAP trustees and from the account name otherwise.
        /// </summary>
        private WebTemplateSecurity NewTemplateSecurity(SecurityIdentifier sid, int fieldCount)
        {
            WebTemplateSecurity ts = new WebTemplateSecurity();

            AccountReference ar = new AccountReference(sid, m_repConn.Session);

            AccessControlTrusee trustee = new AccessControlTrusee();

            trustee.ID = sid.Value;
            if (ar.TrusteeType == TrusteeType.Ldap)
            {
                trustee.Name = ar.LdapFriendlyName;
            }
            else
            {
                trustee.Name = ar.AccountName;
            }
            trustee.Type = GetTrusteeType(ar, sid.Value);

            ts.Trustee = trustee;

            ts.TemplateAllowRights = 0;
            ts.TemplateDenyRights = 0;
            ts.State = WebSecurityState.Normal;

            // Five slots, one per entry of TemplateRightsArray; SetTemplateSecurity reads slot i
            // back as TemplateRightsArray[i], so the slot order and that array must agree.
            ts.TemplateRights = new WebTemplateRightPair[5];

            ts.FieldsSecurity = new WebFieldSecurity[fieldCount];
            for (int i = 0; i != fieldCount; i++)
            {
                ts.FieldsSecurity[i] = new WebFieldSecurity();
                ts.FieldsSecurity[i].Trustee = trustee;
                ts.FieldsSecurity[i].FieldAllowRights = 0;
                ts.FieldsSecurity[i].FieldDenyRights = 0;
                // Seven slots per field; GetTemplateSecurity fills one for each WebFieldRights
                // value in enum order.
                ts.FieldsSecurity[i].FieldRights = new WebFieldRightPair[7];
            }

            return ts;
        }

        /// <summary>
        /// Builds one row per trustee SID found in the template rules or in any field rule. Allow
        /// and deny bits are merged per row, then flattened into Allow, Deny, NotSet or Invisible
        /// pairs. A null templateInfo reads the default template security with no fields. With no
        /// rules at all, a single placeholder row is returned.
        /// </summary>
        private WebTemplateSecurity[] GetTemplateSecurity(TemplateInfo templateInfo)
        {
             
            List<WebTemplateSecurity> arData = new List<WebTemplateSecurity>();

            int fieldCount = (templateInfo == null) ? 0 : templateInfo.FieldCount;
            // With no template, effective rights are 0, but CanChange is still set to true on rows
            // further down because the null check comes first.
            TemplateRights effectiveRight = (templateInfo != null) ? templateInfo.GetEffectiveRights() : 0;
            TemplateSecurity templateSecurity = (templateInfo != null) ? templateInfo.GetAccessControl() :
                                                      Template.GetDefaultAccessControl(m_repConn.Session);

            ReadOnlyCollectionBase rules = templateSecurity.GetAccessRules();
            foreach (AuthorizationRule rule in rules)
            {
                TemplateAccessRule templateRule = (TemplateAccessRule)rule;
                // Rules are keyed by SID text after translation, so two rules naming the same
                // account in different forms land on one row.
                SecurityIdentifier sid = (SecurityIdentifier) templateRule.IdentityReference.Translate(typeof(SecurityIdentifier));

                WebTemplateSecurity ts = arData.Find(item => item.Trustee.ID == sid.Value);

                if (ts == null)
                {
                    ts = NewTemplateSecurity(sid, fieldCount);
                    ts.CanChange = (templateInfo == null || ((effectiveRight & TemplateRights.ChangeSecurity) == TemplateRights.ChangeSecurity));
                    arData.Add(ts);
                }

                if (templateRule.AccessControlType == AccessControlType.Allow)
                {
                    // Rights from several rules are OR-merged: one allow rule for ReadSecurity and
                    // another for AddEntry give a row allowing both.
                    ts.TemplateAllowRights |= (WebTemplateRights)templateRule.TemplateRights;
                }
                else
                {
                    ts.TemplateDenyRights |= (WebTemplateRights)templateRule.TemplateRights;
                }
            }

            if(templateInfo != null)
            {
                // Field rules are walked in 1-based template order; row index countFields - 1 is
                // the matching 0-based slot in FieldsSecurity.
                for (int countFields = 1; countFields <= fieldCount; countFields++)
                {
                    FieldInfo fieldInfo = templateInfo[countFields];
                    FieldSecurity fieldSecurity = fieldInfo.GetAccessControl();
                    FieldRights fieldRight = fieldInfo.GetEffectiveRights();

                    ReadOnlyCollectionBase fieldRules = null;
                    try
                    {
                        // A field whose rules cannot be read is skipped; its slot keeps a null
                        // FieldID and is filled by the pass that follows.
                        fieldRules = fieldSecurity.GetAccessRules();
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                    
                    foreach (AuthorizationRule rule in fieldRules)
                    {
                        FieldAccessRule fieldRule = (FieldAccessRule)rule;
                        SecurityIdentifier sid = (SecurityIdentifier) rule.IdentityReference.Translate(typeof(SecurityIdentifier));

                        // A SID that appears only in field rules still gets a full row, with
                        // template rights left at 0.
                        WebTemplateSecurity ts = arData.Find(item => item.Trustee.ID == sid.Value);

                        if (ts == null)
                        {
                            ts = NewTemplateSecurity(sid, fieldCount);
                            ts.CanChange = (templateInfo == null || ((effectiveRight & TemplateRights.ChangeSecurity) == TemplateRights.ChangeSecurity));
                            arData.Add(ts);
                        }

                        if (fieldRule.AccessControlType == AccessControlType.Allow)
                        {
                            ts.FieldsSecurity[countFields - 1].FieldAllowRights |= (WebFieldRights)fieldRule.FieldRights;
                        }
                        else
                        {
                            ts.FieldsSecurity[countFields - 1].FieldDenyRights |= (WebFieldRights)fieldRule.FieldRights;
                        }
                        // Id, name and the caller's own rights on the field are rewritten for each
                        // matching rule; the values are the same each time for one field.
                        ts.FieldsSecurity[countFields - 1].FieldID = fieldInfo.Id.ToString();
                        ts.FieldsSecurity[countFields - 1].FieldName = fieldInfo.Name;
                        ts.FieldsSecurity[countFields - 1].CanChange = (fieldRight & FieldRights.ChangeSecurity) == FieldRights.ChangeSecurity;
                        ts.FieldsSecurity[countFields - 1].CanRead = (fieldRight & FieldRights.ReadSecurity) == FieldRights.ReadSecurity;
                    }
                }
            }

            //Make sure that all fields has initialized
            Dictionary<int, FieldRights> dictFields = new Dictionary<int,FieldRights>();
            // Fills field slots that no rule reached for that trustee, so every row ends with ids
            // and names for every field. Effective rights are cached by field id in dictFields, so
            // each field is queried once across all trustees.
            foreach (WebTemplateSecurity ts in arData)
            {
                FieldInfo readFieldInfo = null;
                for (int i = 0; i != fieldCount; ++i)
                {
                    if (ts.FieldsSecurity[i].FieldID == null)
                    {
                        readFieldInfo = templateInfo[i + 1];
                        if (!dictFields.ContainsKey(readFieldInfo.Id))
                        {
                            dictFields.Add(readFieldInfo.Id, readFieldInfo.GetEffectiveRights());
                        }
                        FieldRights readFieldRight = dictFields[readFieldInfo.Id];

                        ts.FieldsSecurity[i].FieldID = readFieldInfo.Id.ToString();
                        ts.FieldsSecurity[i].FieldName = readFieldInfo.Name;
                        ts.FieldsSecurity[i].CanChange = (readFieldRight & FieldRights.ChangeSecurity) == FieldRights.ChangeSecurity;
                        ts.FieldsSecurity[i].CanRead = (readFieldRight & FieldRights.ReadSecurity) == FieldRights.ReadSecurity;
                    }
                }
            }
            foreach (WebTemplateSecurity ts in arData)
            {
                FieldInfo readFieldInfo = null;
                for (int i = 0; i != fieldCount; ++i)
                {
                    if (ts.FieldsSecurity[i].FieldID == null)
                    {
                        readFieldInfo = templateInfo[i + 1];
                        readFieldInfo.Refresh(false);
                        FieldRights readFieldRight = readFieldInfo.GetEffectiveRights();

                        ts.FieldsSecurity[i].FieldID = readFieldInfo.Id.ToString();
                        ts.FieldsSecurity[i].FieldName = readFieldInfo.Name;
                        ts.FieldsSecurity[i].CanChange = (readFieldRight & FieldRights.ChangeSecurity) == FieldRights.ChangeSecurity;
                        ts.FieldsSecurity[i].CanRead = (readFieldRight & FieldRights.ReadSecurity) == FieldRights.ReadSecurity;
                    }
                }

                // One pair per WebTemplateRights value in enum order, and Allow is checked before
                // Deny. With allow ReadSecurity and deny ReadSecurity plus ChangeSecurity,
                // ReadSecurity shows Allow, ChangeSecurity shows Deny and the rest NotSet.
                Array trRightsArray = Enum.GetValues(typeof(WebTemplateRights));
                int index = 0;
                foreach (WebTemplateRights right in trRightsArray)
                {
                    if ((ts.TemplateAllowRights & right) == right)
                    {
                        ts.TemplateRights[index] = new WebTemplateRightPair()
                        {
                            right = right,
                            value = AccessRightType.Allow
                        };
                    }
                    else if ((ts.TemplateDenyRights & right) == right)
                    {
                        ts.TemplateRights[index] = new WebTemplateRightPair()
                        {
                            right = right,
                            value = AccessRightType.Deny
                        };
                    }
                    else
                    {
                        ts.TemplateRights[index] = new WebTemplateRightPair()
                        {
                            right = right,
                            value = AccessRightType.NotSet
                        };
                    }
                    index++;
                }

                foreach (WebFieldSecurity fieldSecurity in ts.FieldsSecurity)
                {
                    Array frRightsArray = Enum.GetValues(typeof(WebFieldRights));
                    int fIndex = 0;
                    foreach (WebFieldRights right in frRightsArray)
                    {
                        // When the caller cannot read the field's security, every right of that
                        // field is shown as Invisible, whatever the rules hold.
                        if (!fieldSecurity.CanRead)
                        {
                            fieldSecurity.FieldRights[fIndex] = new WebFieldRightPair()
                            {
                                right = right,
                                value = AccessRightType.Invisible
                            };
                        }
                        else if ((fieldSecurity.FieldAllowRights & right) == right)
                        {
                            fieldSecurity.FieldRights[fIndex] = new WebFieldRightPair()
                            {
                                right = right,
                                value = AccessRightType.Allow
                            };
                        }
                        else if ((fieldSecurity.FieldDenyRights & right) == right)
                        {
                            fieldSecurity.FieldRights[fIndex] = new WebFieldRightPair()
                            {
                                right = right,
                                value = AccessRightType.Deny
                            };
                        }
                        else
                        {
                            fieldSecurity.FieldRights[fIndex] = new WebFieldRightPair()
                            {
                                right = right,
                                value = AccessRightType.NotSet
                            };
                        }
                        fIndex++;
                    }
                }
            }

            // With no rules on template or fields, one row marked Added is returned so the client
            // has field slots to fill; it has no Trustee and no TemplateRights array set.
            if (arData.Count == 0)
            {
                WebTemplateSecurity ts = new WebTemplateSecurity();
                ts.State = WebSecurityState.Added;
                ts.FieldsSecurity = new WebFieldSecurity[fieldCount];

                ts.CanChange = (templateInfo == null || ((effectiveRight & TemplateRights.ChangeSecurity) == TemplateRights.ChangeSecurity));

                for (int i = 0; i != fieldCount; i++)
                {
                    ts.FieldsSecurity[i] = new WebFieldSecurity();
                   
                    // templateInfo is not null here whenever fieldCount is above 0, because
                    // fieldCount is 0 for a null template.
                    FieldInfo readFieldInfo = templateInfo[i + 1];
                    readFieldInfo.Refresh(false);
                    FieldRights readFieldRight = readFieldInfo.GetEffectiveRights();

                    ts.FieldsSecurity[i].FieldID = readFieldInfo.Id.ToString();
                    ts.FieldsSecurity[i].FieldName = readFieldInfo.Name;
                    ts.FieldsSecurity[i].CanChange = (readFieldRight & FieldRights.ChangeSecurity) == FieldRights.ChangeSecurity;
                    ts.FieldsSecurity[i].CanRead = (readFieldRight & FieldRights.ReadSecurity) == FieldRights.ReadSecurity;
                }
                arData.Add(ts);
            }
            return arData.ToArray();
        }

        /// <summary>
        /// An empty id reads the default template security instead of a stored template; a
        /// non-empty id must be numeric.
        /// </summary>
        public WebTemplateSecurity[] GetTemplateSecurityById(string id)
        {
            TemplateInfo templateInfo = (id.Length > 0) ? Template.GetInfo(int.Parse(id), m_repConn.Session) : null;
            return GetTemplateSecurity(templateInfo);
        }

        /// <summary>
        /// Lists each trustee once, by SID text: first those named in template rules, then new ones
        /// found in field rules in field order. A null templateInfo lists only the default template
        /// trustees.
        /// </summary>
        private AccessControlTrusee[] GetAccessControlTrustees(TemplateInfo templateInfo)
        {
            List<AccessControlTrusee> data = new List<AccessControlTrusee>();

            TemplateSecurity templateSecurity = (templateInfo != null) ? templateInfo.GetAccessControl() : 
                                                            Template.GetDefaultAccessControl(m_repConn.Session);

            ReadOnlyCollectionBase rules = templateSecurity.GetAccessRules();
            List<string> strChekedList = new List<string>();
            foreach (AuthorizationRule rule in rules)
            {
                TemplateAccessRule templateRule = (TemplateAccessRule)rule;
                SecurityIdentifier sid = (SecurityIdentifier)templateRule.IdentityReference.Translate(typeof(SecurityIdentifier));

                // strChekedList holds SIDs already listed, so a trustee named in several rules
                // appears once.
                if (!strChekedList.Contains(sid.Value))
                {
                    strChekedList.Add(sid.Value);
                    AccountReference ar = new AccountReference(sid, m_repConn.Session);
                    AccessControlTrusee acData = new AccessControlTrusee();

                    if (ar.TrusteeType == TrusteeType.Ldap)
                    {
                        acData.Name = ar.LdapFriendlyName;
                    }
                    else
                    {
                        acData.Name = ar.AccountName;
                    }
                    acData.ID = sid.Value;
                    acData.Type = GetTrusteeType(ar, sid.Value);

                    data.Add(acData);
                }
            }

            if(templateInfo != null)
            {
                for (int countRule = 0; countRule != templateInfo.FieldCount; countRule++)
                {
                    FieldInfo fieldInfo = templateInfo[countRule + 1];

                    FieldSecurity fieldSecurity = fieldInfo.GetAccessControl();
                    ReadOnlyCollectionBase fieldRules = fieldSecurity.GetAccessRules();

                    // A field with no rule collection is skipped rather than ending the scan.
                    if (fieldRules == null)
                        continue;

                    foreach (AuthorizationRule rule in fieldRules)
                    {
                        FieldAccessRule fieldRule = (FieldAccessRule)rule;
                        SecurityIdentifier sid = (SecurityIdentifier)fieldRule.IdentityReference.Translate(typeof(SecurityIdentifier));

                        if (!strChekedList.Contains(sid.Value))
                        {
                            strChekedList.Add(sid.Value);
                            AccountReference ar = new AccountReference(sid, m_repConn.Session);
                            AccessControlTrusee acData = new AccessControlTrusee();

                            if (ar.TrusteeType == TrusteeType.Ldap)
                            {
                                acData.Name = ar.LdapFriendlyName;
                            }
                            else
                            {
                                acData.Name = ar.AccountName;
                            }
                            acData.ID = sid.Value;
                            acData.Type = GetTrusteeType(ar, sid.Value);

                            data.Add(acData);
                        }
                    }
                }
            }
            return data.ToArray();
        }

        /// <summary>
        /// The well-known Everyone (S-1-1-0) and Creator Owner (S-1-3-0) SIDs are tested first, so
        /// they map to those types whatever the account kind. Other trustees map by TrusteeType,
        /// with IsUser splitting LDAP and local accounts into user or group; any other kind gives
        /// Unknown.
        /// </summary>
        private WebTrusteeType GetTrusteeType(AccountReference account, String sid)
        {
            if (sid == "S-1-1-0")
            {
                return WebTrusteeType.Everyone;
            }
            else if (sid == "S-1-3-0")
            {
                return WebTrusteeType.Creator;
            }
            else if (account.TrusteeType == TrusteeType.System)
            {
                return WebTrusteeType.SystemUser;
            }
            else if (account.TrusteeType == TrusteeType.SystemGroup)
            {
                return WebTrusteeType.SystemGroup;
            }
            else if (account.TrusteeType == TrusteeType.Ldap)
            {
                if (account.IsUser)
                {
                    return WebTrusteeType.LdapUser;
                }
                else
                {
                    return WebTrusteeType.LdapGroup;
                }
            }
            else if (account.TrusteeType == TrusteeType.Local)
            {
                if (account.IsUser)
                {
                    return WebTrusteeType.LocalUser;
                }
                else
                {
                    return WebTrusteeType.LocalGroup;
                }
            }
            return WebTrusteeType.Unknown;
        }

        /// <summary>
        /// Looks the template up by name; unlike the id-based overload there is no default-template
        /// path here.
        /// </summary>
        public AccessControlTrusee[] GetAccessControlTrusteesByName(string name)
        {
            TemplateInfo templateInfo = Template.GetInfo(name, m_repConn.Session);
            return GetAccessControlTrustees(templateInfo); 
        }

        public AccessControlTrusee[] GetAccessControlTrusteesById(string id)
        {
            TemplateInfo templateInfo = (id.Length > 0) ? Template.GetInfo(int.Parse(id), m_repConn.Session) : null;
            return GetAccessControlTrustees(templateInfo);            
        }

        /// <summary>
        /// Writes rows back into one TemplateSecurity. Each non-Normal row has its rights rebuilt
        /// from its five slots against TemplateRightsArray, its SID's rules purged, and, when
        /// Modified, new allow and deny rules added. The result is stored after each row.
        /// </summary>
        private void SetTemplateSecurity(WebTemplateSecurity[] securities, TemplateInfo templateInfo)
        {
            TemplateSecurity templateSecurity = (templateInfo != null) ? templateInfo.GetAccessControl() : 
                                                        Template.GetDefaultAccessControl(m_repConn.Session);
            foreach (WebTemplateSecurity templateSecurityToModify in securities)
            {
                // Normal entries are left untouched. Modified entries have their old rules purged
                // and then rebuilt. Any other state, such as a removal, is only purged.
                if (templateSecurityToModify.State == WebSecurityState.Normal)
                {
                    continue;
                }

                // The trustee ID must be valid SID text, or the SecurityIdentifier constructor
                // throws.
                SecurityIdentifier sid = new SecurityIdentifier(templateSecurityToModify.Trustee.ID);

                TemplateRights trGranted = 0;
                TemplateRights trDenied = 0;               

                // Slots map by position: Allow, NotSet, Deny, Allow, NotSet give granted AddEntry
                // and ReadSecurity, and denied RemoveTemplate.
                for (int countRights = 0; countRights != TemplateRightsArray.Length; countRights++)
                {
                    if (templateSecurityToModify.TemplateRights[countRights].value == AccessRightType.Allow)
                    {
                        trGranted |= TemplateRightsArray[countRights];
                    }
                    else if (templateSecurityToModify.TemplateRights[countRights].value == AccessRightType.Deny)
                    {
                        trDenied |= TemplateRightsArray[countRights];
                    }
                }

                // Purging first makes the new rules replace the old ones for this SID instead of
                // being merged with them.
                templateSecurity.PurgeAccessRules(sid);

                if (templateSecurityToModify.State == WebSecurityState.Modified)
                {
                    // A zero mask writes no rule, so a Modified row with every slot NotSet ends
                    // with no rules for that SID.
                    if (trGranted != 0)
                    {
                        TemplateAccessRule trRule = new TemplateAccessRule(sid, trGranted, AccessControlType.Allow);
                        templateSecurity.SetAccessRule(trRule);
                    }

                    if (trDenied != 0)
                    {
                        TemplateAccessRule tDeniedRule = new TemplateAccessRule(sid, trDenied, AccessControlType.Deny);
                        templateSecurity.SetAccessRule(tDeniedRule);
                    }
                }

                // Storing happens inside the loop, once per changed row, on the same
                // TemplateSecurity object.
                if (templateInfo != null)
                {
                    templateInfo.SetAccessControl(templateSecurity);
                    templateInfo.Save();
                }
                else
                {
                    Template.SetDefaultAccessControl(templateSecurity, m_repConn.Session);
                }
            }
        }

        /// <summary>
        /// Template rules are written first; field rules are written for each row only when a real
        /// template id is given, so the default template never touches field security.
        /// </summary>
        public void SetTemplateSecurityById(WebTemplateSecurity[] securities, string id)
        {
            TemplateInfo templateInfo = (id.Length > 0) ? Template.GetInfo(int.Parse(id), false, m_repConn.Session) : null;
            SetTemplateSecurity(securities, templateInfo);

            if (templateInfo != null)
            {
                FieldHandler fieldHandler = new FieldHandler(m_repConn);
                foreach (WebTemplateSecurity templateSecurityToModify in securities)
                {
                    fieldHandler.SetFieldSecurity(templateSecurityToModify.FieldsSecurity);
                }
            }
        }

        /// <summary>
        /// Returns one entry per TemplateRightsArray position, in that order. An empty templateID
        /// asks for the default template's display rights. A right counts as granted only when all
        /// of its bits are set in the returned mask.
        /// </summary>
        private TemplateEffectiveRights[] GetTemplateEffectiveRights(string templateID, string sid)
        {
            TemplateEffectiveRights[] tefRights = new TemplateEffectiveRights[TemplateRightsArray.Length];

            TemplateRights templateRights = ((templateID.Length > 0) ? 
                                                      Template.GetAclDisplayRights(int.Parse(templateID), new SecurityIdentifier(sid), m_repConn.Session)
                                                      :
                                            	      Template.GetDefaultAclDisplayRights(new SecurityIdentifier(sid), m_repConn.Session));

            for (int i = 0; i != TemplateRightsArray.Length; i++)
            {
                tefRights[i] = new TemplateEffectiveRights();
                tefRights[i].ID = (WebTemplateRights)TemplateRightsArray[i];
                if ((templateRights & TemplateRightsArray[i]) == TemplateRightsArray[i])
                {
                    tefRights[i].Granted = true;
                }
                else
                {
                    tefRights[i].Granted = false;
                }
            }

            return tefRights;
        }

        public TemplateEffectiveRights[] GetTemplateEffectiveRightsById(string id, string sid)
        {
            return GetTemplateEffectiveRights(id, sid);
        }

        /// <summary>
        /// Gives one row per template field in 1-based order. When the caller lacks ReadSecurity on
        /// a field, all seven values are Deny and the SID's rights are not queried. Otherwise each
        /// right is Allow or Deny from the SID's display rights, never NotSet.
        /// </summary>
        private WebFieldRight[] GetFieldEffectiveRights(TemplateInfo templateInfo, string sid)
        {
            List<WebFieldRight> ret = new List<WebFieldRight>();

            int fieldCount = templateInfo.Fields.Count();
            FieldInfo fieldInfo = null;
            for (int i = 1; i <= fieldCount; ++i)
            {
                WebFieldRight wfr = new WebFieldRight();

                fieldInfo = templateInfo[i];

                wfr.ID = fieldInfo.Id.ToString();
                wfr.Name = fieldInfo.Name;

                if ((fieldInfo.GetEffectiveRights() & FieldRights.ReadSecurity) == FieldRights.ReadSecurity)
                {
                    FieldRights rights = fieldInfo.GetAclDisplayRights(new SecurityIdentifier(sid));

                    if ((rights & FieldRights.Read) == FieldRights.Read)
                    {
                        wfr.Read = AccessRightType.Allow;
                    }
                    else
                    {
                        wfr.Read = AccessRightType.Deny;
                    }

                    if ((rights & FieldRights.Create) == FieldRights.Create)
                    {
                        wfr.Create = AccessRightType.Allow;
                    }
                    else
                    {
                        wfr.Create = AccessRightType.Deny;
                    }

                    if ((rights & FieldRights.Edit) == FieldRights.Edit)
                    {
                        wfr.Edit = AccessRightType.Allow;
                    }
                    else
                    {
                        wfr.Edit = AccessRightType.Deny;
                    }

                    if ((rights & FieldRights.Modify) == FieldRights.Modify)
                    {
                        wfr.Modify = AccessRightType.Allow;
                    }
                    else
                    {
                        wfr.Modify = AccessRightType.Deny;
                    }

                    if ((rights & FieldRights.Delete) == FieldRights.Delete)
                    {
                        wfr.Delete = AccessRightType.Allow;
                    }
                    else
                    {
                        wfr.Delete = AccessRightType.Deny;
                    }

                    if ((rights & FieldRights.ReadSecurity) == FieldRights.ReadSecurity)
                    {
                        wfr.ReadSecurity = AccessRightType.Allow;
                    }
                    else
                    {
                        wfr.ReadSecurity = AccessRightType.Deny;
                    }

                    if ((rights & FieldRights.ChangeSecurity) == FieldRights.ChangeSecurity)
                    {
                        wfr.ModifySecurity = AccessRightType.Allow;
                    }
                    else
                    {
                        wfr.ModifySecurity = AccessRightType.Deny;
                    }
                }
                else
                {
                    wfr.Read = AccessRightType.Deny;
                    wfr.Create = AccessRightType.Deny;
                    wfr.Edit = AccessRightType.Deny;
                    wfr.Modify = AccessRightType.Deny;
                    wfr.Delete = AccessRightType.Deny;
                    wfr.ModifySecurity = AccessRightType.Deny;
                    wfr.ReadSecurity = AccessRightType.Deny;

                }

                ret.Add(wfr);
            }            

            return ret.ToArray();
        }

        /// <summary>
        /// The id must be numeric and name an existing template; there is no default-template path
        /// here.
        /// </summary>
        public WebFieldRight[] GetFieldEffectiveRightsById(string id, string sid)
        {
            TemplateInfo templateInfo = Template.GetInfo(int.Parse(id), m_repConn.Session);
            return GetFieldEffectiveRights(templateInfo, sid);
        }

        /// <summary>
        /// Explains one right, chosen by index into TemplateRightsArray, for one SID: it gathers
        /// the trustee names whose own rules account for the result. The SID, its groups or linked
        /// accounts, Everyone and, for the default template and the session user, Creator Owner are
        /// checked. It returns one entry per name found, a single NotSet entry when the right is
        /// denied and no rule explains it, or nothing.
        /// </summary>
        public TemplateGrantedExplain[] LoadWhyGrantedTemplateRights(string sid, string templateID, int index)
        {
            List<TemplateGrantedExplain> tExplainDataList = new List<TemplateGrantedExplain>();

            TemplateEffectiveRights[] trRightsData = GetTemplateEffectiveRights(templateID, sid);
            TemplateSecurity tplSecurity = (templateID.Length > 0) ? Template.GetAccessControl(int.Parse(templateID), m_repConn.Session) :
                                                        Template.GetDefaultAccessControl(m_repConn.Session);
            System.Collections.ReadOnlyCollectionBase rules = tplSecurity.GetAccessRules();
            // index must be 0 to 4, matching TemplateRightsArray; the granted flag decides whether
            // allow rules or deny rules are searched.
            bool isGranted = trRightsData[index].Granted;

            SecurityIdentifier securityIdentifier = new SecurityIdentifier(sid);
            AccountReference account = new AccountReference(securityIdentifier, m_repConn.Session);
            String accountName = "";
            if (account.TrusteeType == TrusteeType.Ldap)
            {
                accountName = account.LdapFriendlyName;
            }
            else
            {
                accountName = account.AccountName;
            }
            System.Collections.ArrayList strDataList = new System.Collections.ArrayList();

            // An account SID is walked through its own group memberships directly.
            if (AccountReference.IsAccountSid(securityIdentifier))
            {
                System.Collections.ArrayList strListChecked = new System.Collections.ArrayList();
                RecursiveWhyGrantedTemplateRights(rules, index, securityIdentifier, accountName, strDataList, strListChecked, isGranted);
            }
            else if (securityIdentifier.Value != "S-1-1-0") //not Everyone
            {
                AccountReference accRef = null;
                System.Collections.ArrayList otherStrDataList = new System.Collections.ArrayList();

                AccountReferenceCollection linkedAccounts = Trustee.GetLinkedAccounts(securityIdentifier, m_repConn.Session);

                // The first linked System account ends the scan; accounts before it are kept in
                // otherStrDataList but are used only when no System account is found.
                foreach (AccountReference acRef in linkedAccounts)
                {
                    if (acRef.TrusteeType == TrusteeType.System)
                    {
                        accRef = acRef;
                        break;
                    }
                    otherStrDataList.Add(acRef);
                }

                if (accRef != (AccountReference)null)
                {
                    System.Collections.ArrayList strListChecked = new System.Collections.ArrayList();
                    string furtherAccountName = "";

                    if (accRef.TrusteeType == TrusteeType.Ldap)
                    {
                        furtherAccountName = accRef.LdapFriendlyName;
                    }
                    else
                    {
                        furtherAccountName = accRef.AccountName;
                    }
                    // With a System account found, only that account and its groups are checked,
                    // and the original SID's own rules are not looked at.
                    RecursiveWhyGrantedTemplateRights(rules, index, accRef.ToSecurityIdentifier(), furtherAccountName, strDataList, strListChecked, isGranted);
                }
                else
                {
                    // One visited list is shared across all linked accounts and the original SID,
                    // so each group is checked only once in total.
                    System.Collections.ArrayList strListChecked = new System.Collections.ArrayList();

                    foreach (AccountReference acRef in otherStrDataList)
                    {
                        string accName = "";
                        if (acRef.TrusteeType == TrusteeType.Ldap)
                        {
                            accName = acRef.LdapFriendlyName;
                        }
                        else
                        {
                            accName = acRef.AccountName;
                        }
                        RecursiveWhyGrantedTemplateRights(rules, index, acRef.ToSecurityIdentifier(), accName, strDataList, strListChecked, isGranted);
                    }
                    RecursiveWhyGrantedTemplateRights(rules, index, securityIdentifier, accountName, strDataList, strListChecked, isGranted);
                }
            }

            // Everyone is checked for every SID, after the walk; its name is added only if the
            // rules for S-1-1-0 explain the result.
            DoRecursiveTemplateWork(rules, index, strDataList, new SecurityIdentifier("S-1-1-0"), Resources.STR_EVERYONE, isGranted);
            if (templateID.Length == 0)
            {
                // Creator Owner is checked only for the default template and only when the SID is
                // the session's own user.
                if (securityIdentifier == m_repConn.Session.UserIdentity)
                {
                    DoRecursiveTemplateWork(rules, index, strDataList, new SecurityIdentifier("S-1-3-0"), Resources.STR_ADMIN_SECURITY_CREATOROWNER, isGranted);
                }
            }


            // Every collected name becomes one entry with the same Right and the same Type, Allow
            // when granted and Deny otherwise.
            if (strDataList.Count > 0)
            {
                for (int i = 0; i != strDataList.Count; i++)
                {
                    TemplateGrantedExplain gtExData = new TemplateGrantedExplain();
                    gtExData.Type = isGranted ? AccessRightType.Allow :
                                                  AccessRightType.Deny;

                    gtExData.Name = (String)strDataList[i];
                    gtExData.Right = (WebTemplateRights)TemplateRightsArray[index];
                    tExplainDataList.Add(gtExData);
                }
            }
            else
            {
                // A granted right with no explaining rule returns an empty array; a denied one
                // returns a single NotSet entry with no Name.
                if(!isGranted)
                {
                    TemplateGrantedExplain gtExData = new TemplateGrantedExplain();
                    gtExData.Type = AccessRightType.NotSet;
                    gtExData.Right = (WebTemplateRights)TemplateRightsArray[index];
                    tExplainDataList.Add(gtExData);
                }
            }

            return tExplainDataList.ToArray();
        }

        /// <summary>
        /// Checks one SID, then recurses into its groups. The SID is marked visited before
        /// recursing, so circular memberships end. An account SID uses the account's group list;
        /// any other SID uses its inherited groups plus linked accounts of type SystemGroup.
        /// </summary>
        private void RecursiveWhyGrantedTemplateRights(System.Collections.ReadOnlyCollectionBase rules, int index, SecurityIdentifier securityIdentifier,
           String accountName, System.Collections.ArrayList astrData, System.Collections.ArrayList strListChecked, bool granted)
        {
            strListChecked.Add(securityIdentifier.Value);

            DoRecursiveTemplateWork(rules, index, astrData, securityIdentifier, accountName, granted);

            AccountReferenceCollection groups = null;
            System.Collections.ArrayList reverseGroup = new System.Collections.ArrayList();
            if (AccountReference.IsAccountSid(securityIdentifier))
            {
                foreach (string asid in Account.GetInfo(securityIdentifier, m_repConn.Session).Groups)
                {
                    reverseGroup.Add(new AccountReference(asid, m_repConn.Session));
                }
            }
            else
            {
                groups = Trustee.EnumInheritedGroups(securityIdentifier, m_repConn.Session);
                foreach (AccountReference group in groups)
                {
                    reverseGroup.Add(group);
                }

                AccountReferenceCollection linkedAccounts = Trustee.GetLinkedAccounts(securityIdentifier, m_repConn.Session);
                foreach (AccountReference groupAccount in linkedAccounts)
                {

                    if (groupAccount.TrusteeType == TrusteeType.SystemGroup)
                    {
                        reverseGroup.Add(groupAccount);
                    }
                }
            }

            foreach (AccountReference group in reverseGroup)
            {
                // Groups already checked through another path are skipped, so a group reached
                // twice adds its name at most once.
                if (!strListChecked.Contains(group.ToSecurityIdentifier().Value))
                {
                    String groupName = "";
                    if (group.TrusteeType == TrusteeType.Ldap)
                    {
                        groupName = group.LdapFriendlyName;
                    }
                    else
                    {
                        groupName = group.AccountName;
                    }
                    RecursiveWhyGrantedTemplateRights(rules, index, 
                                         group.ToSecurityIdentifier(), groupName, 
                                         astrData, strListChecked, granted);
                }
            }
        }

        /// <summary>
        /// Adds accountName when this SID's own rules explain the result. For granted, the SID must
        /// allow the right without denying it: allow ReadSecurity and AddEntry with no deny
        /// qualifies, and a deny of ReadSecurity as well does not. For denied, a deny of the right
        /// is enough.
        /// </summary>
        private void DoRecursiveTemplateWork(System.Collections.ReadOnlyCollectionBase rules, int index, 
                      System.Collections.ArrayList astrData, SecurityIdentifier securityIdentifier, String accountName, bool granted)
        {
            TemplateRights granRights = 0;
            TemplateRights deniedRights = 0;

            foreach (AuthorizationRule tempRule in rules)
            {
                TemplateAccessRule rule = (TemplateAccessRule)tempRule;

                // Matches by comparing the rule's IdentityReference.Value text with the SID string
                // directly, without translating the rule's identity.
                if (rule.IdentityReference.Value == securityIdentifier.Value)
                {
                    if (rule.AccessControlType == AccessControlType.Allow)
                    {
                        granRights |= rule.TemplateRights;
                    }
                    else
                    {
                        deniedRights |= rule.TemplateRights;
                    }
                }
            }

            if (granted)
            {
                if (((granRights & TemplateRightsArray[index]) == TemplateRightsArray[index]) &&
                             (deniedRights & TemplateRightsArray[index]) != TemplateRightsArray[index])
                {
                    astrData.Add(accountName);
                }
            }
            else
            {
                if ((deniedRights & TemplateRightsArray[index]) == TemplateRightsArray[index])
                {
                    astrData.Add(accountName);
                }
            }
        }

        /// <summary>
        /// True for the manage privilege, for ChangeSecurity on the template, or for ChangeSecurity
        /// on any one of its fields; the field scan returns at the first match.
        /// </summary>
        public bool HasChangeSecurityPermission(string id)
        {
            if (m_repConn.Session.HasAnyPrivileges(Privileges.ManageTemplateAndField))
                return true;             
            if ((Template.GetEffectiveRights(int.Parse(id), m_repConn.Session) & TemplateRights.ChangeSecurity) == TemplateRights.ChangeSecurity)
                return true;
            TemplateInfo templateInfo = Template.GetInfo(int.Parse(id), false, m_repConn.Session);
            int fieldCount = templateInfo.Fields.Count();
            FieldInfo fieldInfo = null;
            for (int i = 1; i <= fieldCount; ++i)
            {
                fieldInfo = templateInfo[i];

                // Field rights are looked up by field name through the session rather than through
                // the FieldInfo held by the template.
                if ((Field.GetEffectiveRights(fieldInfo.Name, m_repConn.Session) & FieldRights.ChangeSecurity) == FieldRights.ChangeSecurity)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Same test as CanReadSecurity, but the id arrives as text and goes through int.Parse.
        /// </summary>
        public bool HasReadSecurityPermission(string id)
        {
            if (m_repConn.Session.HasAnyPrivileges(Privileges.ManageTemplateAndField))
                return true;

            return ((Template.GetEffectiveRights(int.Parse(id), m_repConn.Session) & TemplateRights.ReadSecurity) == TemplateRights.ReadSecurity);
        }

        /// <summary>
        /// RemoveTemplate is the right that decides deletion when the manage privilege is missing.
        /// </summary>
        public bool HasDeletePermission(string id)
        {
            if (m_repConn.Session.HasAnyPrivileges(Privileges.ManageTemplateAndField))
                return true;

            return ((Template.GetEffectiveRights(int.Parse(id), m_repConn.Session) & TemplateRights.RemoveTemplate) == TemplateRights.RemoveTemplate);
        }

        /// <summary>
        /// Removes every rule for the SID from the template, or from the default template when id
        /// is empty, and stores it. For a real template it then removes the SID's rules from each
        /// field and saves every field, changed or not.
        /// </summary>
        public void RemoveAccessControlTrusee(string id, string sid)
        {
            TemplateInfo templateInfo = (id.Length > 0) ? Template.GetInfo(int.Parse(id), m_repConn.Session) : null;
            TemplateSecurity templateSecurity = (templateInfo != null) ? templateInfo.GetAccessControl() : 
                                                        Template.GetDefaultAccessControl(m_repConn.Session);
            ReadOnlyCollectionBase rules = templateSecurity.GetAccessRules();

            foreach (AuthorizationRule rule in rules)
            {
                TemplateAccessRule templateRule = (TemplateAccessRule)rule;
                SecurityIdentifier securityIdentifier = (SecurityIdentifier)templateRule.IdentityReference.Translate(typeof(SecurityIdentifier));

                if (securityIdentifier.Value == sid)
                {
                    templateSecurity.RemoveAccessRule(templateRule);
                }
            }

            if (templateInfo != null)
            {
                templateInfo.SetAccessControl(templateSecurity);
                templateInfo.Save();
            }
            else
            {
                Template.SetDefaultAccessControl(templateSecurity, m_repConn.Session);                
            }

            if (templateInfo != null)
            {
                for (int j = 0; j != templateInfo.FieldCount; j++)
                {
                    FieldInfo fieldinfo = templateInfo[j+1];
                    FieldSecurity fieldSecurity = fieldinfo.GetAccessControl();
                    rules = fieldSecurity.GetAccessRules();
                    foreach (AuthorizationRule rule in rules)
                    {
                        FieldAccessRule fieldRule = (FieldAccessRule)rule;
                        SecurityIdentifier securityIdentifier = (SecurityIdentifier)fieldRule.IdentityReference.Translate(typeof(SecurityIdentifier));

                        if (securityIdentifier.Value == sid)
                        {
                            fieldSecurity.RemoveAccessRule(fieldRule);
                        }
                    }
                    fieldinfo.SetAccessControl(fieldSecurity);
                    fieldinfo.Save();
                } 
            }

        }

        /// <summary>
        /// Imports pset elements that have a non-empty name. Each prop is resolved first through
        /// inputedFields by propid, which the field import fills, and otherwise by its text as a
        /// field name. An existing template is equal when its field names match in order and its
        /// description and colour match. The template's field list is then replaced and the
        /// template created or saved.
        /// </summary>
        private void AddTemplateXMLItems(XmlNodeList nodeList, ConflictReolution conflict, System.Collections.Generic.Dictionary<string, object> inputedFields)
        {
            foreach (XmlElement item in nodeList)
            {
                if (!item.GetAttribute("name").Equals(string.Empty))
                {
                    List<FieldInfo> fieldItems = new List<FieldInfo>();
                    string des = "";
                    LfColor? color = null;

                    XmlAttribute attr = null;

                    if ((attr = item.GetAttributeNode("description")) != null)
                        des = attr.Value;

                    // The colour attribute holds a decimal BGR integer, matching
                    // BuildTemplateXMLString; an empty value leaves the colour null.
                    if ((attr = item.GetAttributeNode("color")) != null && attr.Value.Length>0)
                        color = LfColor.FromBgr(int.Parse(attr.Value));                      

                    foreach (XmlNode props in item.ChildNodes)
                    {
                        if (props.Name == "prop")
                        {
                            bool added = false;

                            if (inputedFields.ContainsKey(props.Attributes["propid"].Value))
                            {
                                // An entry in inputedFields may be null, and then the field is
                                // looked up by the prop's text instead.
                                FieldInfo fieldInfo = (FieldInfo) inputedFields[props.Attributes["propid"].Value];                            

                                if (fieldInfo != null)
                                {
                                    fieldItems.Add(fieldInfo);
                                    added = true;
                                }
                            }

                            if (!added)
                            {
                                fieldItems.Add(Field.GetInfo(props.InnerText, m_repConn.Session));
                            }
                        }
                    }

                    TemplateInfo template = null;

                    bool equal = false;

                    try
                    {
                        // When no template has this name the lookup throws, the catch below
                        // swallows it, template stays null and equal stays false.
                        template = Template.GetInfo(item.GetAttribute("name"), m_repConn.Session);
                        if (template.FieldCount == fieldItems.Count)
                        {
                            equal = true;

                            int c = 1;
                            foreach (FieldInfo field in fieldItems)
                            {
                                FieldInfo cField = template[c];
                                if (cField.Name != fieldItems[c - 1].Name)
                                {
                                    equal = false;
                                    break;
                                }
                                c++;
                            }
                        }

                        if (des != template.Description)
                            equal = false;

                        if (color != template.Color)
                            equal = false;
                    }
                    catch (Exception)
                    {
                    }

                    bool needCreate = false;

                    // && binds tighter than ||. AlwaysCreate therefore always creates, NotExistCreate
                    // creates when the templates differ, and UpdateCreate creates when no template
                    // exists. An equal template under NotExistCreate, or Update with no template,
                    // falls to the branches below.
                    if (!equal && (conflict == ConflictReolution.AlwaysCreate || conflict == ConflictReolution.NotExistCreate) ||
                        (conflict == ConflictReolution.AlwaysCreate || conflict == ConflictReolution.UpdateCreate && template == null))
                    {
                        template = new TemplateInfo();
                        template.Session = m_repConn.Session;
                        needCreate = true;
                    }
                    else if ((conflict == ConflictReolution.UpdateCreate || conflict == ConflictReolution.Update) && template != null)
                    {
                        needCreate = false;
                    }
                    else
                    {
                        continue;//do nth
                    }

                    // All fields are cleared from the last position back to the first, then
                    // re-added in XML order, so the stored order ends up matching the file.
                    for (int i = template.FieldCount; i > 0; i--)
                    {
                        template.RemoveFieldAt(i);
                    }

                    foreach (FieldInfo field in fieldItems)
                    {
                        template.AddField(field.Name);
                    }

                    if ((attr = item.GetAttributeNode("description")) != null)
                        template.Description = des;

                    // A colour attribute that is present but empty sets the colour to null; with
                    // no colour attribute the stored colour is kept.
                    if ((attr = item.GetAttributeNode("color")) != null)
                    {
                        template.Color = color;
                    }

                    if (needCreate)
                    {
                        // The name is set only for a new template; an updated template keeps the
                        // name it was found by, which equals the attribute value.
                        template.Name = item.GetAttribute("name");
                        Template.Create(template, true, m_repConn.Session);
                    }
                    else
                    {
                        template.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Field elements fill dictFields with propid to FieldInfo entries that later template
        /// elements resolve, so field definitions must come before the templates that use them in
        /// nodeList; BuildTemplateXMLString writes them in that order.
        /// </summary>
        public void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict)
        {
            System.Collections.Generic.Dictionary<string, object> dictFields = new System.Collections.Generic.Dictionary<string, object>();
            XmlAttribute attr = null;
            FieldHandler fieldhandler = new FieldHandler(m_repConn);
           
            // An element with onconflict holds field definitions, and its code picks the field
            // conflict mode. An unknown code falls back to NotExistCreate. Any other element holds
            // templates and uses the conflict mode passed in.
            foreach (XmlElement item in nodeList)
            {
                // An unknown code leaves cr at its NotExistCreate default, since no switch case
                // matches.
                if ((attr = item.GetAttributeNode("onconflict")) != null)
                {
                    ConflictReolution cr = ConflictReolution.NotExistCreate;

                    switch (attr.Value)
                    {
                        case "CO":
                            cr = ConflictReolution.NotExistCreate;
                            break;
                        case "CN":
                            cr = ConflictReolution.AlwaysCreate;
                            break;
                        case "UO":
                            cr = ConflictReolution.Update;
                            break;
                        case "UC":
                            cr = ConflictReolution.UpdateCreate;
                            break;
                    }
                    fieldhandler.AddXMLItems(item.ChildNodes, cr, dictFields);
                    continue;
                }
                else
                {
                    AddTemplateXMLItems(item.ChildNodes, conflict, dictFields);
                }                
            }
        }

        /// <summary>
        /// Writes the given templates as XML: a repository root holding one props container of
        /// field definitions per template with fields, followed by one props container of pset
        /// elements. A single counter numbers psets and new field definitions, so ids are unique
        /// across the document. A field shared by templates is defined once and referenced by
        /// propid.
        /// </summary>
        public string BuildTemplateXMLString(string[] ids)
        {
            int id = 1;
            // Maps a field name to the id of its definition. Example: T1 with A and B, then T2
            // with B. T1 gets id 1, A gets 2 and B gets 3, T2 gets 4, and T2's prop for B refers
            // to propid 3.
            System.Collections.Generic.Dictionary<string, int> fiDic = new System.Collections.Generic.Dictionary<string, int>();

            XmlDocument doc = new XmlDocument();

            XmlNode decl = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            doc.AppendChild(decl);

            XmlElement repository = doc.CreateElement("repository");
            repository.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            repository.SetAttribute("version", "1.1");
            repository.SetAttribute("app", Resources.STR_ADMIN_CURRENT_VERSION);
            doc.AppendChild(repository);

            // The template container is appended to the root only at the end, after every field
            // container, so readers meet field definitions first.
            XmlElement templates = doc.CreateElement("props");
            templates.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            templates.SetAttribute("version", "1.1");
            templates.SetAttribute("app", Resources.STR_ADMIN_CURRENT_VERSION);
           
            foreach (string tid in ids)
            {
                TemplateInfo template = Template.GetInfo(int.Parse(tid), m_repConn.Session);

                XmlElement tplNode = doc.CreateElement("pset");
                tplNode.SetAttribute("id", (id++).ToString());
                tplNode.SetAttribute("name", template.Name);
                tplNode.SetAttribute("description", template.Description);
                if(template.Color!=null)
                {
                    // Colour is written as a decimal BGR integer, which AddTemplateXMLItems reads
                    // with FromBgr; this differs from the "#RRGGBB" form used for the web objects.
                    tplNode.SetAttribute("color", template.Color.Value.ToBgr().ToString());
                }
                else
                {
                    tplNode.SetAttribute("color", "");
                }
                templates.AppendChild(tplNode);

                // A template with no fields gets no field container; one whose fields were all
                // defined earlier still gets a container, but an empty one.
                if (template.FieldCount > 0)
                {
                    XmlElement fields = doc.CreateElement("props");
                    fields.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
                    fields.SetAttribute("version", "1.1");
                    fields.SetAttribute("app", Resources.STR_ADMIN_CURRENT_VERSION);
                    // "CO" is read by AddXMLItems as NotExistCreate for the fields in this
                    // container.
                    fields.SetAttribute("onconflict", "CO");
                    foreach (FieldInfo fieldInfo in template.Fields)
                    {
                        bool hasReach = fiDic.ContainsKey(fieldInfo.Name);

                        XmlElement propNode = doc.CreateElement("prop");
                        // A first sighting takes the current counter as propid, and the definition
                        // below takes the same number as its id before the counter moves on.
                        if (!hasReach)
                        {
                            propNode.SetAttribute("propid", id.ToString());
                        }
                        else
                        {
                            propNode.SetAttribute("propid", fiDic[fieldInfo.Name].ToString());
                        }
                        propNode.InnerText = fieldInfo.Name;
                        tplNode.AppendChild(propNode);

                        if (!hasReach)
                        {
                            fiDic[fieldInfo.Name] = id;
                            XmlElement field = doc.CreateElement("prop");
                            field.SetAttribute("name", fieldInfo.Name);
                            field.SetAttribute("id", (id++).ToString());
                            
                            field.SetAttribute("type", GetTypeText(fieldInfo.FieldType));
                            field.SetAttribute("description", fieldInfo.Description);

                            field.SetAttribute("len", fieldInfo.Length.ToString());
                            field.SetAttribute("description", fieldInfo.Description);
                            field.SetAttribute("is_indexed", fieldInfo.IsIndexed ? "1" : "0");
                            field.SetAttribute("is_required", fieldInfo.IsRequired ? "1" : "0");
                            field.SetAttribute("is_multiple", fieldInfo.IsMultiValue ? "1" : "0");
                            field.SetAttribute("condition", fieldInfo.Constraint);
                            field.SetAttribute("conditionerr", fieldInfo.ConstraintError);
                            field.SetAttribute("currency", fieldInfo.Currency);
                            field.SetAttribute("custom", fieldInfo.FormatPattern);

                            // The attribute name for the default value depends on the field type.
                            // Date first tries a DateTime cast and ToShortDateString, which uses
                            // the current culture, and falls back to plain ToString when the cast
                            // fails.
                            switch (fieldInfo.FieldType)
                            {
                                case FieldType.Date:
                                    try
                                    {
                                        field.SetAttribute("defdate",
                                            (fieldInfo.DefaultValue != null) ?
                                            ((System.DateTime)fieldInfo.DefaultValue).ToShortDateString() : "");
                                    }
                                    catch (Exception)
                                    {
                                        field.SetAttribute("defdate",
                                            (fieldInfo.DefaultValue != null) ? fieldInfo.DefaultValue.ToString() : "");
                                    }
                                    break;
                                case FieldType.DateTime:
                                    field.SetAttribute("defdate",
                                       (fieldInfo.DefaultValue != null) ? fieldInfo.DefaultValue.ToString() : "");
                                    break;
                                case FieldType.Time:
                                    field.SetAttribute("deftime",
                                       (fieldInfo.DefaultValue != null) ? fieldInfo.DefaultValue.ToString() : "");
                                    break;
                                case FieldType.Number:
                                case FieldType.Long:
                                case FieldType.Short:
                                    field.SetAttribute("defnum",
                                       (fieldInfo.DefaultValue != null) ? fieldInfo.DefaultValue.ToString() : "");
                                    break;
                                case FieldType.Blob:
                                    field.SetAttribute("defblob",
                                       (fieldInfo.DefaultValue != null) ? fieldInfo.DefaultValue.ToString() : "");
                                    break;
                                default:
                                    field.SetAttribute("defstr",
                                       (fieldInfo.DefaultValue != null) ? fieldInfo.DefaultValue.ToString() : "");
                                    break;
                            }

                            FieldFormat format = fieldInfo.Format;
                            string formatText = "";
                            // Formats with no case here leave formatText empty, so no format
                            // attribute is written.
                            switch(format)
                            {
                                case FieldFormat.ShortDate :
                                    formatText="shortdate";
                                    break;
                                case FieldFormat.ShortDateTime :
                                    formatText="shortdatetime";
                                    break;
                                case FieldFormat.LongDatetime :
                                    formatText="longdatetime";
                                    break;
                                case FieldFormat.ShortTime :
                                    formatText="shorttime";
                                    break;
                                case FieldFormat.LongTime :
                                    formatText="longtime";                                    
                                    break;
                                case FieldFormat.General :
                                    formatText="general";
                                    break;
                                case FieldFormat.Currency :
                                    formatText="currency";
                                    break;
                                case FieldFormat.Percent :
                                    formatText="percent";
                                    break;
                                case FieldFormat.Scientific :
                                    formatText="scientific";
                                    break;
                                case FieldFormat.Custom :
                                    formatText="custom";
                                    break;                                    
                            }

                            if(formatText.Length>0)
                                field.SetAttribute("format",formatText);

                            // Each list item becomes a v element under a list element, in the
                            // order GetItemList returns.
                            if (FieldType.List == fieldInfo.FieldType)
                            {
                                XmlElement arrList = doc.CreateElement("list");
                                System.Collections.Generic.List<string> list = fieldInfo.GetItemList();

                                foreach (string item in list)
                                {
                                    XmlElement listItem = doc.CreateElement("v");
                                    listItem.InnerText = item;
                                    arrList.AppendChild(listItem);
                                }
                                field.AppendChild(arrList);
                            }
                            fields.AppendChild(field);
                        }
                    }
                    repository.AppendChild(fields);
                }
            }
            repository.AppendChild(templates);
            return doc.OuterXml;
        }

        /// <summary>
        /// Maps each listed field type to its XML name; any type not listed gives "Unknow".
        /// </summary>
        private string GetTypeText(FieldType type)
        {
            switch (type)
            {
                case FieldType.String:
                    return "string";
                case FieldType.List:
                    return "list";
                case FieldType.Number:
                    return "number";
                case FieldType.Long:
                    return "long";
                case FieldType.Short:
                    return "short";
                case FieldType.Date:
                    return "date";
                case FieldType.DateTime:
                    return "datetime";
                case FieldType.Time:
                    return "time";
                case FieldType.Blob:
                    return "blob";
            }
            return "Unknow";
        }

        #region ITemplate Member Check Methods

        /// <summary>
        /// Returns the same result as a direct HasAnyPrivileges check for ManageTemplateAndField.
        /// </summary>
        public bool HasManageTemplateAndFieldPrivilege()
        {
            if (m_repConn.Session.HasAnyPrivileges(Privileges.ManageTemplateAndField))
                return true;

            return false;
        }

        public bool HasCreateTemplateAndFieldPrivilege()
        {
  
            // Requires the CreateTemplate privilege through HasAllPrivileges.
            if (m_repConn.Session.HasAllPrivileges(Obnevio.RepositoryAccess.Privileges.CreateTemplate))
                return true;

            return false;
        }

        #endregion

        #region ITemplate Member


        /// <summary>
        /// Returns one rights value per id, in input order, casting the repository flags straight
        /// to WebTemplateRights; any id that fails lookup stops the call.
        /// </summary>
        public WebTemplateRights[] GetEffectiveRights(int[] ids)
        {
            List<WebTemplateRights> arrRights = new List<WebTemplateRights>();
            foreach (int id in ids)
            {
                arrRights.Add((WebTemplateRights)Template.GetEffectiveRights(id, m_repConn.Session));
            }

            return arrRights.ToArray();
        }
        #endregion
    }
}
