/*
 * Switches a set of business process starting rules on or off on the server and rewrites each rule
 * to match. ToggleRules walks the rules and opens each rule's process through the base
 * GetBusinessProcess. It passes the process to UpdateRule, which returns any exception instead of
 * throwing it. The rules that succeeded and the errors collected are exposed through UpdatedRules
 * and UpdateRuleErrors. Execute reports only the first error as its notification.
 */
using System;
using System.Collections.Generic;

using Obnevio.Workflow.BusinessProcess;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.Actions
{
    public class ToggleBusinessProcessAction : Actions.BusinessProcessAction
    {
        private bool enableRules = false;

        private List<ClientStartingRule> rulesToToggle = new List<ClientStartingRule>();
        private ToggleBusinessProcessAction()
        { }

        public ToggleBusinessProcessAction(List<ClientStartingRule> startingRules, bool enableRules)
        {
            if (startingRules == null)
                throw WER.NewArgumentNullException("startingRules");

            // The caller's list is stored, not copied.
            this.rulesToToggle = startingRules;
            this.enableRules = enableRules;
        }

        public List<ClientStartingRule> UpdatedRules { get; set; }
        public List<Exception> UpdateRuleErrors { get; set; }

        protected internal override DesignerNotification Execute()
        {
            List<Exception> updateErrors = new List<Exception>();
            // The error list is exposed before toggling starts, so it is the same instance
            // ToggleRules fills.
            this.UpdateRuleErrors = updateErrors;
            this.UpdatedRules = ToggleRules(this.rulesToToggle, updateErrors, this);

            if (updateErrors.Count > 0)
            {
                // Only the first error goes into the notification; the full set stays in
                // UpdateRuleErrors, and each update failure was already shown during the loop.
                return DesignerNotification.ReportError(updateErrors[0]);
            }

            return DesignerNotification.Empty;
        }

        private static List<ClientStartingRule> ToggleRules(List<ClientStartingRule> rulesToToggle, List<Exception> errors, ToggleBusinessProcessAction action)
        {
            List<ClientStartingRule> updatedRules = new List<ClientStartingRule>();

            PublishedWorkflow publishedWorkflow;
            Objects.BusinessProcessWorkflowProperties properties;
            Connection.ConnectionProfile profile;
            Connection.Lfso.LFConnection connection;
            Connection.Lfso.LFBusinessProcess process;
            Exception error;

            foreach (var rule in rulesToToggle)
            {
                publishedWorkflow = rule.Workflow;
                properties = publishedWorkflow.GetBusinessProcessProperties();
                // A rule whose workflow has no business process properties is recorded as an error
                // and skipped without opening a connection.
                if (properties == null)
                {
                    errors.Add(WER.NewInvalidOperationException(WAR.ToggleBusinessProcessAction_GetBusinessProcessProperties, WER.NewInvalidOperationException(WAR.BusinessProcess_NotBusinessProcess_Exception), rule.Name));
                    continue;
                }

                // Both are reset for every rule, so each rule's process is opened through the
                // login path with no profile carried over from the previous rule.
                profile = null;
                connection = null;
                try
                {
                    process = GetBusinessProcess(properties, ref profile, out connection);
                    // A null process, from a login that made no connection or from an error
                    // GetBusinessProcess already showed, leaves the rule out of both UpdatedRules
                    // and the error list.
                    if (process != null)
                    {
                        error = UpdateRule(process, rule, action);
                        if (error != null)
                        {
                            errors.Add(error);
                            Obnevio.Project.BaseProject.ShowErrorMessage(error, true);
                        }
                        else
                        {
                            updatedRules.Add(rule);
                        }
                    }
                }
                finally
                {
                    // The connection is disposed for each rule, whether or not UpdateRule
                    // succeeded.
                    if (connection != null)
                        connection.Dispose();
                }
            }

            return updatedRules;
        }

        private static Exception UpdateRule(Connection.Lfso.LFBusinessProcess process, ClientStartingRule rule, ToggleBusinessProcessAction action)
        {
            try
            {
                StartingInstructionsDocument doc = new StartingInstructionsDocument();
                // The existing instructions are loaded first, so only the active flag changes in
                // the document written back.
                doc.LoadXml(process.StartInstructions);
                doc.IsActive = action.enableRules;

                // The process flag and the document flag are set together so both read the same
                // after Update.
                process.IsActive = action.enableRules;
                process.StartInstructions = doc.SaveXml();
                process.Update();

                // The rule document is rebuilt from the server's state after Update, including
                // repository identity and definition, rather than edited in place.
                var connection = process.Connection;
                Workflow.ComponentModel.Objects.ClientStartingRuleDocument startingRule = new Workflow.ComponentModel.Objects.ClientStartingRuleDocument();
                startingRule.ObnevioRepository = connection.Repository.DatabaseName;
                startingRule.ObnevioServer = connection.Repository.ServerName;
                startingRule.ObnevioRepositoryId = connection.Repository.GUID;
                startingRule.SecurityPolicyDocument = process.SecurityPolicy;
                startingRule.StartingInstructionsDocument = process.StartInstructions;
                startingRule.DefinitionDocument = process.Definition;

                rule.IsActive = process.IsActive;
                rule.RuleValue = startingRule.SaveXml();
                rule.Update();
            }
            catch (Exception ex)
            {
                // Returning the exception instead of throwing lets the loop go on with the
                // remaining rules.
                return ex;
            }

            return null;
        }
    }
}
