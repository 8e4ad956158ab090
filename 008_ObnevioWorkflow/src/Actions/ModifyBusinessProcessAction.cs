/*
 * Pushes edits made to a client-side starting rule back to its business process on the server,
 * then refreshes the rule from the server's copy. Execute reads the workflow's business process
 * properties and opens the process through the base GetBusinessProcess. It then calls the
 * overridable MakeChanges, which merges the rule's instructions into the server document and
 * updates the process. The rebuilt rule document is saved into the rule. A null process sets
 * WasCancelled, and the profile captured during login is exposed through GetService.
 */
using System;

using Obnevio.Workflow.BusinessProcess;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Actions
{
    public class ModifyBusinessProcessAction : Actions.BusinessProcessAction, IServiceProvider
    {
        private PublishedWorkflow workflow;
        private Connection.ConnectionProfile profile;

        private StartingRule editedRule;

        private bool wasCancelled;
        /// <summary>Gets a value indicating whether the Business Process edit operation was cancelled.</summary>
        public bool WasCancelled
        {
            get
            {
                return wasCancelled;
            }
        }

        /// <summary>
        /// Both arguments must be non-null and of the business process kind; otherwise the
        /// constructor throws before any state is stored.
        /// </summary>
        public ModifyBusinessProcessAction(PublishedWorkflow workflow, StartingRule clientStartingRule)
        {
            if (workflow == null)
            {
                throw WER.NewArgumentNullException("workflow");
            }
            if (clientStartingRule == null)
            {
                throw WER.NewArgumentNullException("editedRule");
            }

            if (workflow.WorkflowType != PublishedWorkflowType.BusinessProcess)
            {
                throw WER.NewInvalidOperationException(WAR.BusinessProcess_NotBusinessProcess_Exception);
            }

            if (clientStartingRule.RuleType != StartingRuleType.BusinessProcess)
            {
                throw WER.NewInvalidOperationException(WAR.BusinessProcess_NotBusinessProcess_Exception);
            }
            this.workflow = workflow;
            this.editedRule = clientStartingRule;
        }

        protected Connection.ConnectionProfile Profile
        {
            get
            {
                return profile;
            }
        }

        protected internal override DesignerNotification Execute()
        {
            try
            {
                var properties = this.workflow.GetBusinessProcessProperties();
                if (properties == null)
                {
                    return DesignerNotification.ReportError(WER.NewInvalidOperationException(WAR.BusinessProcess_NotBusinessProcess_Exception));
                }

                Connection.Lfso.LFConnection connection = null;
                try
                {
                    // this.profile is passed by ref. While it is null, the first Execute goes
                    // through the login prompt, and the profile filled in there is reused by later
                    // Execute calls on this instance.
                    using (var process = GetBusinessProcess(properties, ref this.profile, out connection))
                    {
                        // GetBusinessProcess returns null when no connection was made or an error
                        // was already shown; both count as cancelled here, not as a reported
                        // error.
                        if (process != null)
                        {
                            var c = MakeChanges(process, this.editedRule);

                            // An override may return null to skip writing the rule; the base
                            // MakeChanges returns the process's rule document.
                            if (c != null)
                            {
                                this.editedRule.RuleValue = c.SaveXml();
                                this.editedRule.Update();
                            }
                        }
                        else
                            MarkCancelled();
                    }
                }
                finally
                {
                    // The connection opened by GetBusinessProcess is owned here and disposed even
                    // if MakeChanges throws.
                    if (connection != null)
                        connection.Dispose();
                }
            }
            catch (Exception ex)
            {
                ShowErrorDialog(ex);
            }

            return DesignerNotification.Empty;
        }

        protected override object GetService(Type serviceType)
        {
            // Lets anything resolving services through this action get the profile captured at
            // login; it is null before the first Execute.
            if (typeof(Connection.ConnectionProfile) == serviceType)
            {
                return this.Profile;
            }

            return base.GetService(serviceType);
        }

        protected virtual Workflow.ComponentModel.Objects.ClientStartingRuleDocument MakeChanges(Connection.Lfso.LFBusinessProcess process, StartingRule editedRule)
        {
            // The condition XML may not be loaded yet; an empty value triggers PreFetchData to
            // fill it before parsing.
            string xml = editedRule.BackingObject.ConditionXml;
            if (string.IsNullOrEmpty(xml))
            {
                editedRule.PreFetchData();
                xml = editedRule.BackingObject.ConditionXml;
            }
            Workflow.ComponentModel.Objects.ClientStartingRuleDocument startingRule = new Workflow.ComponentModel.Objects.ClientStartingRuleDocument();
            startingRule.LoadXml(xml);

            var instructions = new BusinessProcess.StartingInstructionsDocument();
            instructions.LoadXml(startingRule.StartingInstructionsDocument);

            // Starts from the server's current instructions, so fields not copied below keep their
            // server values. Only the active flag, icon, instructions and entry filters come from
            // the client rule.
            StartingInstructionsDocument doc = GetStartingInstructions(process);            
            doc.IsActive = instructions.IsActive;
            doc.IconIndex = instructions.IconIndex;
            doc.Instructions = instructions.Instructions;
            doc.EntryFilters = instructions.EntryFilters;

            // The process flag is set from the same document value, so both agree after Update.
            process.IsActive = doc.IsActive;
            process.StartInstructions = doc.SaveXml();
            process.SecurityPolicy = startingRule.SecurityPolicyDocument;
            process.Update();

            // These rule fields change in memory only; they are persisted by the Update in Execute
            // when a document is returned.
            editedRule.Description = doc.Instructions;
            editedRule.IsActive = doc.IsActive;

            return process.ToStartingRuleDocument();
        }

        protected StartingInstructionsDocument GetStartingInstructions(Connection.Lfso.LFBusinessProcess process)
        {
            StartingInstructionsDocument doc = new StartingInstructionsDocument();

            // A missing or blank instructions string yields a default document instead of a parse
            // failure; the active flag is copied from the process only when something was loaded.
            if (process != null && !string.IsNullOrWhiteSpace(process.StartInstructions))
            {
                doc.LoadXml(process.StartInstructions);
                doc.IsActive = process.IsActive;
            }

            return doc;
        }

        protected virtual void MarkCancelled()
        {
            this.wasCancelled = true;
        }
    }
}
