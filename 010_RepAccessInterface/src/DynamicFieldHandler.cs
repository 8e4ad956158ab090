/*
 * Reads and writes a template's form logic rules (dynamic fields) through the repository session
 * held by the connection given at construction. GetAllFormLogicRules builds one snapshot for the
 * client: the template's fields, the names of all external tables, and the rules attached to those
 * fields. GetExternalTableColumns lists the columns of a table the client picked by name.
 * EditFormLogicRules takes the edited rule set back and saves the rules so that each rule's parent
 * fields are saved before it. It then deletes stored rules that were left out of the set, but only
 * on fields where the caller has Delete rights.
 */
using System;
using System.Collections.Generic;
using System.Web;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;
using Obnevio.RepositoryAccess.Data;
using System.Linq;

namespace RepAccessInterface
{
    public class DynamicFieldHandler : IDynamicField
    {
        /// <summary>
        /// Every repository call in this class goes through this connection's Session; it is set
        /// once by the internal constructor.
        /// </summary>
        private RepositoryConnection m_repConn;

        /// <summary>
        /// Initialize datasource manager
        /// </summary>
        /// <param name="repConn">RepositoryConnection</param>
        internal DynamicFieldHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        /// <summary>
        /// Get all defined dynamic fields of a template
        /// </summary>
        /// <returns>TemplateDynamicFields</returns>
        public TemplateDynamicFields GetAllFormLogicRules(string templateId)
        {
            TemplateDynamicFields resultObj = new TemplateDynamicFields();
            // An empty templateId gives TemplateId 0 and skips loading fields and rules, but the
            // external tables are still listed; non-numeric text makes int.Parse throw.
            resultObj.TemplateId = (templateId.Length > 0) ? int.Parse(templateId) : 0;

            //get template fields
            List<WebField> fields = new List<WebField>();
            if (templateId.Length > 0)
            {
                TemplateInfo templInfo = Template.GetInfo(int.Parse(templateId), m_repConn.Session);
                // The indexer is read from 1 through FieldCount inclusive, so a template with
                // three fields reads templInfo[1], templInfo[2] and templInfo[3].
                for (int i = 1; i <= templInfo.FieldCount; i++)
                {
                    WebField temp = new WebField();
                    FieldInfo fieldInfo = templInfo[i];
                    temp.ID = fieldInfo.Id;
                    temp.Name = fieldInfo.Name;
                    fields.Add(temp);
                }
            }

            resultObj.Fields = fields.ToArray();

            //get tables
            List<WebExtTable> tables = new List<WebExtTable>();
            // Lists every external table in the repository, whatever the template.
            LfExternalTableInfoReader externTable = LfExternalTable.EnumAll(m_repConn.Session);
            foreach (LfExternalTableInfo ext in externTable)
            {
                WebExtTable temp = new WebExtTable();
                temp.Name = ext.ObnevioName;
                tables.Add(temp);
            }

            resultObj.Tables = tables.ToArray();

            //get dynamic rules
            List<WebFormLogicRule> rules = new List<WebFormLogicRule>();

            FormLogicRuleInfoReader formLogics = null;

            if (templateId.Length > 0)
            {
                try
                {
                    formLogics = FormLogicRule.GetAll(int.Parse(templateId), m_repConn.Session);
                    using (formLogics)
                    {
                        foreach (FormLogicRuleInfo rule in formLogics)
                        {
                            rule.Refresh(false);
                            // Only rules whose FieldId matches one of the template's fields are
                            // returned; any other rule is dropped without notice.
                            if (resultObj.Fields.Select(field => field.ID).Contains(rule.FieldId))
                            {
                                WebFormLogicRule webRule = new WebFormLogicRule();
                                webRule.TemplateId = rule.TemplateId;
                                webRule.FieldId = rule.FieldId;
                                webRule.Name = Field.GetInfo(rule.FieldId, m_repConn.Session).Name;
                                // The rule stores the bound table by id; the client gets its
                                // ObnevioName, which EditFormLogicRules turns back into an id.
                                webRule.BoundTable = LfExternalTable.GetInfo(rule.BoundTable, m_repConn.Session).ObnevioName;
                                webRule.BoundColumn = rule.BoundColumn;
                                webRule.ParentFields = rule.ParentFields;
                                webRule.SortColumn = rule.SortColumn;
                                // The cast is by numeric value, so WebSortDirection and
                                // SortDirection must keep matching underlying values;
                                // EditFormLogicRules casts back the same way.
                                webRule.SortDirection = (WebSortDirection)rule.SortDirection;
                                webRule.Validate = rule.Validate;
                                rules.Add(webRule);
                            }
                        }
                    }
                }
                catch(ObnevioRepositoryException e)
                {
                    // An invalid-entry-id error is swallowed, and the rules gathered before it are
                    // still returned; any other error code is rethrown as a new
                    // ObnevioRepositoryException built from the message alone.
                    if(e.ErrorCode != (int)ObnevioRepositoryExceptionErrorCode.lfRepositoryErrorInvalidEntryId)
                        throw new ObnevioRepositoryException(e.Message);
                }
            }

            resultObj.Rules = rules.ToArray();
            return resultObj;
        }

        /// <summary>
        /// Get columns in a specific external table
        /// </summary>
        public string[] GetExternalTableColumns(string tableName)
        {
            // tableName is expected to be an ObnevioName, as sent to the client in Tables.
            LfExternalTableInfo ext = LfExternalTable.GetInfo(tableName, m_repConn.Session);
            return ext.GetColumns();
        }

        /// <summary>
        /// This function implements the logic to add, remove, or update dynamic fields
        /// </summary>
        public void EditFormLogicRules(int templateId, WebFormLogicRule[] rules)
        {
            FormLogicRuleInfoReader oldFormLogics = null;
            try
            {
                // The stored rules are read before anything is saved, so the removal pass at the
                // end can compare them with the fields saved in this call.
                oldFormLogics = FormLogicRule.GetAll(templateId, m_repConn.Session);

                //logic to list dependent cascading fields first
                Stack<WebFormLogicRule> stack = new Stack<WebFormLogicRule>(rules);
                Stack<WebFormLogicRule> addLast = new Stack<WebFormLogicRule>();
                List<int> addedFields = new List<int>();
                // Stays true during a pass until some rule is saved. If the pass reaches its last
                // rule without saving anything, that rule is forced through, so parent chains that
                // can never be satisfied still end.
                bool isAcceptRootField = true;
                // Each saved rule adds one FieldId, so the loop ends once every rule is saved.
                // With an empty rules array it does not run at all, and every stored rule becomes
                // a deletion candidate.
                while (addedFields.Count != rules.Length)
                {
                    WebFormLogicRule rule = stack.Pop();
                    bool isAccept = false;
                    if (rule.ParentFields.Length == 0)
                    {
                        isAccept = true;
                    }
                    else
                    {
                        isAccept = true;
                        for (int i = 0; i < rule.ParentFields.Length; i++)
                        {
                            // A parent id below 1 is looked up by name from ParentFieldNames at
                            // the same index and written back into the rule, so the saved
                            // ParentFields holds real ids.
                            if (rule.ParentFields[i] < 1)
                                rule.ParentFields[i] = Field.GetInfo(rule.ParentFieldNames[i], m_repConn.Session).Id;

                            // A parent counts only once it has been saved earlier in this call. In
                            // the A, B, C example, pass one saves A and defers C and B, pass two
                            // saves B, and pass three saves C.
                            if (!addedFields.Contains(rule.ParentFields[i]))
                            {
                                isAccept = false;
                                break;
                            }
                        }
                    }

                    if(!isAccept)
                    {
                        if(stack.Count == 0)
                        {
                            if (isAcceptRootField)
                                isAccept = true;
                        }
                    }

                    if (isAccept)
                    {
                        //update rule
                        FormLogicRuleInfo formLogicInfo = null;
                        // Any failure to load the rule is treated as "no rule yet", and a new rule
                        // is created for this template and field on the same session.
                        try { formLogicInfo = FormLogicRule.GetInfo(templateId, rule.FieldId, m_repConn.Session); }
                        catch (Exception)
                        {
                            formLogicInfo = new FormLogicRuleInfo();
                            formLogicInfo.TemplateId = templateId;
                            formLogicInfo.FieldId = rule.FieldId;
                            formLogicInfo.Session = m_repConn.Session;
                        }
                        // The client sends the bound table by name; it is turned back into the
                        // table id the rule stores.
                        formLogicInfo.BoundTable = LfExternalTable.GetInfo(rule.BoundTable, m_repConn.Session).Id;
                        formLogicInfo.BoundColumn = rule.BoundColumn;
                        formLogicInfo.ParentFields = rule.ParentFields;
                        formLogicInfo.SortColumn = rule.SortColumn;
                        formLogicInfo.SortDirection = (SortDirection)rule.SortDirection;
                        formLogicInfo.Validate = rule.Validate;
                            
                        formLogicInfo.Save();
                        addedFields.Add(rule.FieldId);
                        isAcceptRootField = false;
                    }
                    else
                    {
                        addLast.Push(rule);
                    }

                    // When a pass ends, the deferred rules are moved back. Popping addLast and
                    // pushing each onto stack restores their earlier pop order, and the flag is
                    // reset for the new pass.
                    if (stack.Count == 0)
                    {
                        while(addLast.Count > 0)
                        {
                            stack.Push(addLast.Pop());
                        }

                        isAcceptRootField = true;
                    }
                }

                //remove rule
                foreach (FormLogicRuleInfo formLogic in oldFormLogics)
                {
                    // A stored rule whose field was not saved in this call is removed only when
                    // the caller's effective rights on that field include Delete; otherwise it is
                    // kept without notice.
                    if(!addedFields.Contains(formLogic.FieldId))
                    {
                        if ((Field.GetInfo(formLogic.FieldId, m_repConn.Session).GetEffectiveRights() & FieldRights.Delete) == FieldRights.Delete)
                        {
                            // Delete marks the rule, and the following Save commits the removal.
                            formLogic.Delete();
                            formLogic.Save();
                        }
                    }
                }
            }
            catch (ObnevioRepositoryException lrex)
            {
                // A rule-exists error is rethrown as a new exception built from its message; any
                // other repository error is rethrown as is.
                if (lrex.ErrorCode == (int)ObnevioRepositoryExceptionErrorCode.lfRepositoryErrorFormLogicRuleExists)
                    throw new ObnevioRepositoryException(lrex.Message);
                else
                    throw lrex;
            }
            finally
            {
                // The reader is enumerated only after the save loop, so it is closed here rather
                // than in a using block. The finally closes it on success and on failure.
                if (oldFormLogics != null)
                    ((IDisposable)oldFormLogics).Dispose();
            }
        }
    }
}
