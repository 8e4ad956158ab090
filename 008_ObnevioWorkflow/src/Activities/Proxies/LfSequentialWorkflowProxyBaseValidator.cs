/*
 * Checks the business-process settings of a sequential workflow proxy in two passes, each run
 * after the base sequential-workflow checks. Validate acts only on LfSequentialWorkflowProxyBase
 * proxies whose business-process options are enabled. For each flag that is set, it hands
 * ValidateTokenString the matching value, a display label and a token-lookup predicate.
 * ValidateDesign reads the same options but only adds design warnings: one for each flagged
 * milestone left blank, and one when starting from clients is allowed without history viewing. The
 * two private predicates search the root token tree for an exact token name, using a different
 * root token type for each group of settings.
 */
using System;
using System.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.BusinessProcess;

namespace Obnevio.Workflow.Activities.Proxies
{
    /// <summary>
    /// Validation for LfSequentialWorkflow activity proxies
    /// </summary>
    public class LfSequentialWorkflowProxyBaseValidator : SequentialWorkflowActivityProxyValidator
    {
        /// <summary>
        /// Validate LfSequentialWorkflow activity
        /// </summary>
        /// <param name="context">Validation context</param>
        public override void Validate(ValidationContext context)
        {
            // Validate whether proxy is LfSequentialWorkflowProxyBase
            base.Validate(context);
            // For any other proxy type the as cast yields null, so such proxies get only the base
            // checks that have already run.
            LfSequentialWorkflowProxyBase lfSequentialWorkflowProxyBase = context.Proxy as LfSequentialWorkflowProxyBase;
            if (lfSequentialWorkflowProxyBase == null)
            {
                return;
            }

            // Validate the values for business processes when this option is enabled
            WorkflowBusinessProcessOptions workflowBusinessProcessOptions = lfSequentialWorkflowProxyBase.BusinessProcessOptions;
            // When Enabled is false, none of the flagged values are checked, even if flags and
            // values are still set.
            if (workflowBusinessProcessOptions.Enabled)
            {
                // Each flag is tested on its own with HasFlag, so any mix of the four checks can
                // run in one pass. For example, SetCustomInstanceName | SetCanceledMilestone runs
                // only the first and last checks.
                if (workflowBusinessProcessOptions.Flags.HasFlag(WorkflowBusinessProcessFlags.SetCustomInstanceName))
                {
                    // The method group fits a (string, ValidationContext) to bool signature. The
                    // instance name shares the business-process token lookup with the starting
                    // milestone.
                    ValidateTokenString(context,
                                        workflowBusinessProcessOptions.CustomInstanceName,
                                        Resources.BusinessProcessOptions_InstanceName,
                                        IsTokenValidForNameOrStarting);
                }
                if (workflowBusinessProcessOptions.Flags.HasFlag(WorkflowBusinessProcessFlags.SetStartingMilestone))
                {
                    ValidateTokenString(context,
                                        workflowBusinessProcessOptions.StartingMilestone,
                                        Summaries.BusinessProcess_StartedStatus,
                                        IsTokenValidForNameOrStarting);
                }
                if (workflowBusinessProcessOptions.Flags.HasFlag(WorkflowBusinessProcessFlags.SetCompletedMilestone))
                {
                    // Completed and canceled milestones use the other predicate, which asks for
                    // root tokens with RootTokenTypes.None instead of
                    // RootTokenTypes.BusinessProcess.
                    ValidateTokenString(context,
                                        workflowBusinessProcessOptions.CompletedMilestone,
                                        Summaries.BusinessProcess_CompletedStatus,
                                        IsTokenValidForCompletedOrCanceled);
                }
                if (workflowBusinessProcessOptions.Flags.HasFlag(WorkflowBusinessProcessFlags.SetCanceledMilestone))
                {
                    ValidateTokenString(context,
                                        workflowBusinessProcessOptions.CanceledMilestone,
                                        Summaries.BusinessProcess_CanceledStatus,
                                        IsTokenValidForCompletedOrCanceled);
                }
            }
        }

        /// <summary>
        /// Validate LfSequentialWorkflow activity using a context that has a Design scope.
        /// </summary>
        /// <param name="context">
        /// Validation context.
        /// <para>The Scope property is set to ValidationScope.Design </para>
        /// </param>
        public override void ValidateDesign(ValidationContext context)
        {
            // Validate whether proxy is LfSequentialWorkflowProxyBase
            base.ValidateDesign(context);
            // The design pass repeats the same cast; proxies of other types stop after the base
            // design checks.
            LfSequentialWorkflowProxyBase lfSequentialWorkflowProxyBase = context.Proxy as LfSequentialWorkflowProxyBase;
            if (lfSequentialWorkflowProxyBase == null)
            {
                return;
            }

            // Validate the values for business processes when the enabled option is selected
            WorkflowBusinessProcessOptions workflowBusinessProcessOptions = lfSequentialWorkflowProxyBase.BusinessProcessOptions;
            // The blank and combination checks below are skipped while Enabled is false.
            if (workflowBusinessProcessOptions.Enabled)
            {
                // IsNullOrEmpty catches null and "" but not whitespace, so a milestone of a single
                // space passes this check. The custom instance name gets no blank check in this
                // pass.
                if (workflowBusinessProcessOptions.Flags.HasFlag(WorkflowBusinessProcessFlags.SetStartingMilestone) &&
                    string.IsNullOrEmpty(workflowBusinessProcessOptions.StartingMilestone))
                {
                    string errorMessage = string.Format(Resources.BusinessProcessOptions_Blank, Summaries.BusinessProcess_StartedStatus);
                    // The error is raised at ErrorLevel.DesignWarning, so a blank milestone is
                    // shown as a warning. Its text is the Blank resource formatted with the
                    // milestone's label.
                    AddError(new MetadataValidationError(errorMessage, lfSequentialWorkflowProxyBase, ErrorLevel.DesignWarning, null), context);
                }
                if (workflowBusinessProcessOptions.Flags.HasFlag(WorkflowBusinessProcessFlags.SetCompletedMilestone) &&
                    string.IsNullOrEmpty(workflowBusinessProcessOptions.CompletedMilestone))
                {
                    string errorMessage = string.Format(Resources.BusinessProcessOptions_Blank, Summaries.BusinessProcess_CompletedStatus);
                    AddError(new MetadataValidationError(errorMessage, lfSequentialWorkflowProxyBase, ErrorLevel.DesignWarning, null), context);
                }
                if (workflowBusinessProcessOptions.Flags.HasFlag(WorkflowBusinessProcessFlags.SetCanceledMilestone) &&
                    string.IsNullOrEmpty(workflowBusinessProcessOptions.CanceledMilestone))
                {
                    string errorMessage = string.Format(Resources.BusinessProcessOptions_Blank, Summaries.BusinessProcess_CanceledStatus);
                    AddError(new MetadataValidationError(errorMessage, lfSequentialWorkflowProxyBase, ErrorLevel.DesignWarning, null), context);
                }
                // Only AllowStartingFromClients set together with AllowViewBPHistory cleared adds
                // this warning; every other combination of the two flags adds nothing.
                if (workflowBusinessProcessOptions.Flags.HasFlag(WorkflowBusinessProcessFlags.AllowStartingFromClients) &&
                   !workflowBusinessProcessOptions.Flags.HasFlag(WorkflowBusinessProcessFlags.AllowViewBPHistory))
                {
                    AddError(new MetadataValidationError(Resources.BusinessProcessOptions_StartWithoutViewWarning, lfSequentialWorkflowProxyBase, ErrorLevel.DesignWarning, null), context);
                }
            }
        }

        /// <summary>
        /// Walks every TokenData among the business-process root tokens and every token from
        /// GetAllTokens, returning true at the first name match. An empty collection yields false.
        /// The token service and root tokens are fetched again on every call.
        /// </summary>
        private bool IsTokenValidForNameOrStarting(string tokenName, ValidationContext context)
        {
            // Validate whether the referenced token is available
            IProxyTokenService proxyTokenService = context.Proxy.GetTokenService();
            TokenCollection businessProcessTokens = proxyTokenService.GetRootTokens(context.Proxy.RootActivity, RootTokenTypes.BusinessProcess);

            foreach (TokenData tokenData in businessProcessTokens)
            {
                foreach (Token token in tokenData.GetAllTokens())
                {
                    // String == is ordinal and case-sensitive, so a token named "Status" does not
                    // match "status".
                    if (token.Name == tokenName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Same search as IsTokenValidForNameOrStarting, differing only in passing
        /// RootTokenTypes.None when fetching the root tokens.
        /// </summary>
        private bool IsTokenValidForCompletedOrCanceled(string tokenName, ValidationContext context)
        {
            // Validate whether the referenced token is available
            IProxyTokenService proxyTokenService = context.Proxy.GetTokenService();
            TokenCollection businessProcessTokens = proxyTokenService.GetRootTokens(context.Proxy.RootActivity, RootTokenTypes.None);

            foreach (TokenData tokenData in businessProcessTokens)
            {
                foreach (Token token in tokenData.GetAllTokens())
                {
                    if (token.Name == tokenName)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
