/*
 * Keeps condition trees in step with activity and token renames and with entry-target changes, and
 * also validates, initializes, assigns profiles to, summarizes and flattens those trees. Each
 * Update method seeds a queue with the root and walks breadth-first through Children wherever
 * SupportsChildren is true. It edits matching nodes in place and returns a bool saying whether any
 * node was changed or found to refer to the named activity. GetSummary and
 * GetConditionsAsFlattenedList use a stack instead, giving a depth-first pre-order with siblings
 * in their stored order. SetConditionProfile recurses through CompositeConditionEx.Conditions. No
 * state is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Obnevio.Workflow.Conditions;
using System.ComponentModel;
using Obnevio.Workflow.ComponentModel.Conditions;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;
using System.Collections;
using System.Workflow.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.ComponentModel.Design;

namespace Obnevio.Workflow.ComponentModel
{
    public static class ActivityConditionUtil
    {
        
        /// <summary>
        /// Returns false for a null root; otherwise every reachable node is visited once per tree
        /// occurrence. Which rename a node takes depends on part: activity-name dependents are
        /// matched only for ActivityName renames, and token-dependent conditions only for TokenName
        /// renames carrying a RenamedToken in data. Operator conditions get their string values
        /// rewritten for any part.
        /// </summary>
        public static bool UpdateTokenNames(IActivityProxyEx contextActivity, IConditionNode conditionNode, string oldName, string newName, TokenRenamedPart part, object data)
        {
            if (conditionNode == null)
                return false;

            bool updated = false;

            Queue<IConditionNode> jobs = new Queue<IConditionNode>();
            jobs.Enqueue(conditionNode);
            
            while (jobs.Count > 0)
            {
                IConditionNode conditionUnderExamination = jobs.Dequeue();

                // The else-if means a node implementing both interfaces is handled as an
                // activity-name dependent for ActivityName renames and falls through to the token
                // branch otherwise.
                if (conditionUnderExamination is IActivityNameDependent && part == TokenRenamedPart.ActivityName)
                {
                    IActivityNameDependent dependent = (IActivityNameDependent)conditionUnderExamination;
                    // Exact ordinal comparison, so a name differing only in case is not renamed.
                    if (dependent.ActivityName == oldName)
                    {
                        dependent.ActivityName = newName;
                        updated = true;
                    }
                }
                else if (conditionUnderExamination is ITokenNameDependentCondition && part == TokenRenamedPart.TokenName
                    && data is RenamedToken)
                {
                    ITokenNameDependentCondition tokenDependent = (ITokenNameDependentCondition)conditionUnderExamination;
                    // The node applies the rename itself with the context activity; only its
                    // reported result sets the flag.
                    if (tokenDependent.UpdateTokenNames(contextActivity, (RenamedToken)data))
                    {
                        updated = true;
                    }
                }

                //update tokens in simple conditions
                if (conditionUnderExamination is OperatorCondition)
                {
                    OperatorCondition simpleCondition = (OperatorCondition)conditionUnderExamination;
                    // Values are replaced in place by index; only string entries are passed to the
                    // token helper. For Value = ["x", 5], only index 0 is examined and 5 is left
                    // untouched.
                    for (int i = 0; i < simpleCondition.Value.Count; ++i)
                    {
                        if (simpleCondition.Value[i] is string)
                        {
                            string updatedValue = string.Empty;
                            // The entry is overwritten only when the helper reports a change, so
                            // unchanged strings keep their original instance.
                            if (ActivityTokenUtil.UpdateNameOfTokens((string)(simpleCondition.Value[i]), oldName, newName, part, data, out updatedValue, null))
                            {
                                simpleCondition.Value[i] = updatedValue;
                                updated = true;
                            }
                        }
                    }
                }

                // Children are queued after their parent has been processed, so a parent's edits
                // are made before any descendant is visited, level by level.
                if (conditionUnderExamination.SupportsChildren)
                {
                    foreach (IConditionNode child in conditionUnderExamination.Children)
                    {
                        jobs.Enqueue(child);
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Renames references from oldSafeName to the source activity's current SafeName and
        /// DisplayName. Entry conditions are never edited here, but they still make the result true
        /// when they point at the source activity. Callers can therefore learn that the tree
        /// depends on the source even when no name changed.
        /// </summary>
        public static bool UpdateActivityNames(IConditionNode condition, IActivityProxyEx context, string oldSafeName, IActivityProxyEx sourceActivity)
        {
            if (condition == null)
                return false;

            // When the source is its own RootActivity, the method returns false at once without
            // visiting any node.
            if (sourceActivity != null)
            {
                //Do not update branch activities as targets
                //this will cause process performance degradation
                if (sourceActivity == sourceActivity.RootActivity)
                    return false;
            }

            bool updated = false;

            Queue<IConditionNode> jobs = new Queue<IConditionNode>();
            jobs.Enqueue(condition);

            while (jobs.Count > 0)
            {
                IConditionNode conditionUnderExamination = jobs.Dequeue();

                if (conditionUnderExamination is IActivityNameDependent)
                {
                    IActivityNameDependent dependent = (IActivityNameDependent)conditionUnderExamination;
                    if (dependent.ActivityName == oldSafeName)
                    {
                        // A match is found by safe name alone, but both names are copied so the
                        // display name cannot drift from the safe name.
                        dependent.ActivityDisplayName = sourceActivity.DisplayName;
                        dependent.ActivityName = sourceActivity.SafeName;
                        updated = true;
                    }
                }

                if (conditionUnderExamination is IEntryCondition)
                {
                    // A direct cast, so EntryInformation must be an ActivityBindingProxy or null;
                    // any other type throws InvalidCastException.
                    ActivityBindingProxy target = (ActivityBindingProxy)((IEntryCondition)conditionUnderExamination).EntryInformation;

                    if (target != null && target.BoundActivityProxy != null &&
                         target.BoundActivityProxy.SafeName == sourceActivity.SafeName)
                    {
                        // Only reported, not changed: the bound proxy already carries the source's
                        // SafeName.
                        updated = true;
                    }
                    else if (target == null && context != null && context.RootActivity.SafeName == sourceActivity.SafeName)
                    {
                        // in the case of entry in the composite condition, the bound activity for the
                        // entry condition could be null. We want to handle the situation where we have
                        // an entry condition bound to null, and we want to update this to the name of 
                        // the source activity 
                        updated = true;
                    }
                }
                
                if (conditionUnderExamination.SupportsChildren)
                {
                    foreach (IConditionNode child in conditionUnderExamination.Children)
                    {
                        jobs.Enqueue(child);
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Matches by display name instead of safe name and writes both new names into each match.
        /// Entry conditions are reported, not edited, when their BoundActivity equals
        /// oldDisplayName, when their proxy's SafeName already equals newSafeName, or when they are
        /// unbound and the context root's SafeName equals newSafeName.
        /// </summary>
        [Obsolete("Use UpdateActivityNames instead")]
        public static bool UpdateActivityDisplayName(IConditionNode condition, IActivityProxyEx context, string oldDisplayName, string newDisplayName, string newSafeName)
        {
            if (condition == null)
                return false;

            bool updated = false;

            Queue<IConditionNode> jobs = new Queue<IConditionNode>();
            jobs.Enqueue(condition);

            while (jobs.Count > 0)
            {
                IConditionNode conditionUnderExamination = jobs.Dequeue();

                if (conditionUnderExamination is IActivityNameDependent)
                {
                    IActivityNameDependent dependent = (IActivityNameDependent)conditionUnderExamination;
                    if (dependent.ActivityDisplayName == oldDisplayName)
                    {
                        dependent.ActivityDisplayName = newDisplayName;
                        dependent.ActivityName = newSafeName;
                        updated = true;
                    }
                }

                if (conditionUnderExamination is IEntryCondition)
                {
                    ActivityBindingProxy target = (ActivityBindingProxy)((IEntryCondition)conditionUnderExamination).EntryInformation;

                    if (target != null)
                    {
                        //update rename-in-process activty display name present in branch-entry conditions
                        if (target.BoundActivity == oldDisplayName)
                        {
                            updated = true;
                        }
                        //update rename-in-process activity safeName present in branch-entry conditions
                        else if (target.BoundActivityProxy != null &&
                         target.BoundActivityProxy.SafeName == newSafeName)
                        {
                            updated = true;
                        }                        
                    }
                    else if (target == null && context != null && context.RootActivity.SafeName == newSafeName)
                    {
                        // in the case of entry in the composite condition, the bound activity for the
                        // entry condition could be null. We want to handle the situation where we have
                        // an entry condition bound to null, and we want to update this to the name of 
                        // the source activity 
                        updated = true;
                    }
                }

                if (conditionUnderExamination.SupportsChildren)
                {
                    foreach (IConditionNode child in conditionUnderExamination.Children)
                    {
                        jobs.Enqueue(child);
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Rebinds entry conditions whose EntryInformation equals oldTarget. Passing a null
        /// oldTarget instead rebinds every entry whose information is null or not an
        /// ActivityBindingProxy, because the as-cast turns those into null.
        /// </summary>
        public static bool UpdateTarget(IConditionNode condition, ActivityBindingProxy oldTarget, ActivityBindingProxy newTarget)
        {
            if (condition == null)
                return false;

            bool updated = false;

            Queue<IConditionNode> jobs = new Queue<IConditionNode>();
            jobs.Enqueue(condition);

            while (jobs.Count > 0)
            {
                IConditionNode conditionUnderExamination = jobs.Dequeue();

                if (conditionUnderExamination is IEntryCondition)
                {
                    ActivityBindingProxy entryInfo = ((IEntryCondition)conditionUnderExamination).EntryInformation as ActivityBindingProxy;
                    // Equality goes through entryInfo.Equals, so whatever equality
                    // ActivityBindingProxy defines decides the match, not reference identity.
                    if (entryInfo != null && entryInfo.Equals(oldTarget))
                    {
                        ((IEntryCondition)conditionUnderExamination).EntryInformation = newTarget;
                        updated = true;
                    }
                    else if (entryInfo == null && oldTarget == null)
                    {
                        ((IEntryCondition)conditionUnderExamination).EntryInformation = newTarget;
                        updated = true;
                    }
                }

                if (conditionUnderExamination.SupportsChildren)
                {
                    foreach (IConditionNode child in conditionUnderExamination.Children)
                    {
                        jobs.Enqueue(child);
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Overwrites EntryInformation on every entry condition in the tree, but reports true only
        /// for a real change. Both non-null and unequal, or exactly one of them null, count as
        /// changed. Old and new both null, or Equals returning true, do not, so re-applying the
        /// same target returns false.
        /// </summary>
        public static bool UpdateAllEntryConditionTargets(IConditionNode condition, ActivityBindingProxy newTarget)
        {
            if (condition == null)
                return false;

            bool updated = false;

            Queue<IConditionNode> jobs = new Queue<IConditionNode>();
            jobs.Enqueue(condition);

            while (jobs.Count > 0)
            {
                IConditionNode conditionUnderExamination = jobs.Dequeue();

                if (conditionUnderExamination is IEntryCondition)
                {
                    // The old value is read before the overwrite so the comparison below can see
                    // it.
                    ActivityBindingProxy entryInfo = ((IEntryCondition)conditionUnderExamination).EntryInformation as ActivityBindingProxy;
                    ((IEntryCondition)conditionUnderExamination).EntryInformation = newTarget;

                    if (entryInfo != null && newTarget != null && !entryInfo.Equals(newTarget))
                    {
                        updated = true;
                    }
                    else if ((entryInfo == null && newTarget != null) || (entryInfo != null && newTarget == null))
                    {
                        updated = true;
                    }
                }

                if (conditionUnderExamination.SupportsChildren)
                {
                    foreach (IConditionNode child in conditionUnderExamination.Children)
                    {
                        jobs.Enqueue(child);
                    }
                }
            }

            return updated;
        }

        /// <summary>
        /// Returns an empty list for a null condition or one that validates. Otherwise it returns
        /// one message per ConditionValidationError, built from the resource format with the
        /// error's Message as argument 0 and LineNumber as argument 1.
        /// </summary>
        public static List<string> ValidateCondition(CompositeConditionEx condition)
        {
            List<string> errors = new List<string>();

            List<ConditionValidationError> validationError = new List<ConditionValidationError>();
            // Errors are read only when Validate returns false; anything added to the list on
            // success is ignored.
            if (condition != null && !condition.Validate(validationError, true, 0))
            {
                string errMsg;

                foreach (ConditionValidationError err in validationError)
                {
                    errMsg = string.Format(Resources.Validation_ConditionInvalid,
                        err.Message, err.LineNumber);
                    
                    errors.Add(errMsg);
                }
            }

            return errors;
        }

        /// <summary>
        /// Does nothing when the activity has no condition; the activity itself is dereferenced, so
        /// it must be non-null.
        /// </summary>
        public static void InitializeCondition(IConditionalActivityProxy activity, IWorkflow workflow)
        {
            if (activity.Condition != null)
            {
                // evaluating a condition can require IWorkflow  - see ServerQueryConditionEvaluator where the search clauses require acces to IWorkflow
                ServiceContainer serviceContainer = null;
                // A temporary container over the workflow is made only when the workflow does not
                // already resolve IWorkflow itself. If workflow is null, Initialize receives a
                // null provider.
                if (workflow != null && workflow.GetService(typeof(IWorkflow)) == null)
                {
                    serviceContainer = new ServiceContainer(workflow);
                    serviceContainer.AddService(typeof(IWorkflow), workflow);
                }

                // The cast gives both operands of ?? a common type, so either the container or the
                // workflow is passed.
                activity.Condition.Initialize(serviceContainer ?? (IServiceProvider)workflow, true);

                // Cleanup runs after Initialize so the service is available during it. Removing
                // the service and clearing Parent detaches the container from the workflow.
                if (serviceContainer != null)
                {
                    serviceContainer.RemoveService(typeof(IWorkflow));
                    serviceContainer.Parent = null;
                }
            }
        }

        /// <summary>
        /// Composites are handled children first, then the node itself. A node that is both
        /// IWorkflowProfile and IEntryCondition is set only through IWorkflowProfile, and a null
        /// condition matches no check and is ignored.
        /// </summary>
        public static void SetConditionProfile(IConditionNode condition, Guid profileId)
        {
            if (condition is CompositeConditionEx)
            {
                foreach (IConditionNode child in ((CompositeConditionEx)condition).Conditions)
                {
                    SetConditionProfile(child, profileId);
                }
            }

            if (condition is IWorkflowProfile)
            {
                ((IWorkflowProfile)condition).ProfileId = profileId;
            }
            else if (condition is IEntryCondition)
            {
                ((IEntryCondition)condition).ProfileId = profileId;
            }
        }



        /// <summary>
        /// Renders one line per node, with lines joined by newlines and no trailing newline. Each
        /// line is indented 4 * 2 spaces per Depth level, so a node at Depth 2 gets 16 spaces. Each
        /// node's text comes from ToString with a descriptor context holding the activity and the
        /// optional provider. A null condition yields an empty string.
        /// </summary>
        public static string GetSummary(IActivityProxyEx activity, CompositeConditionEx activityCondition, IServiceProvider provider = null)
        {
            if (activityCondition != null)
            {
                TypeDescriptorContext context = new TypeDescriptorContext(null, activity, null);
                context.ServiceProvider = provider;

                StringBuilder builder = new StringBuilder();
                Stack<IConditionNode> stack = new Stack<IConditionNode>();
                stack.Push(activityCondition);
                while (stack.Count > 0)
                {
                    IConditionNode currentnode = stack.Pop();
                    string strIndent = new string(' ', 4 * 2 * currentnode.Depth);

                    if (builder.Length > 0)
                        builder.AppendLine();
                    builder.Append(strIndent);
                    builder.Append(currentnode.ToString(context));

                    if (currentnode.SupportsChildren)
                    {
                        List<IConditionNode> children = new List<IConditionNode>(currentnode.Children);
                        // Pushing children in reverse makes the first child pop first: children A,
                        // B, C are pushed C, B, A, then A is printed right after its parent.
                        children.Reverse();
                        foreach (IConditionNode child in children)
                        {
                            stack.Push(child);
                        }
                    }
                }

                return builder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the root followed by every descendant in the same depth-first pre-order
        /// GetSummary prints, so index i here matches line i of the summary.
        /// </summary>
        public static List<IConditionNode> GetConditionsAsFlattenedList(CompositeConditionEx activityCondition)
        {
            List<IConditionNode> flattenedList = new List<IConditionNode>();

            Stack<IConditionNode> stack = new Stack<IConditionNode>();
            stack.Push(activityCondition);
            while (stack.Count > 0)
            {
                IConditionNode node = stack.Pop();
                flattenedList.Add(node);
                if (node.SupportsChildren)
                {
                    List<IConditionNode> children = new List<IConditionNode>(node.Children);
                    children.Reverse();
                    foreach (IConditionNode child in children)
                    {
                        stack.Push(child);
                    }
                }
            }

            return flattenedList;
        }
    }
}
