/*
 * Keeps a tree of active steps, where each step holds its own child collection, and registers an
 * attached dependency property that can carry the tree. AddStep nests a new step under its parent
 * when that parent is found anywhere in the tree. RemoveStep and FindStep both search depth first
 * through the children, so callers can add, look up and remove steps by id without knowing how
 * deeply they are nested.
 */
namespace Obnevio.Workflow.ComponentModel.BusinessProcess
{
    using System;
    using System.Collections.Generic;
    using System.Workflow.ComponentModel;

    [Serializable]
    public class ActiveStepCollection : List<ActiveStepInformation>
    {
        public const string ActiveStepsPropertyName = "ActiveSteps";

        public static DependencyProperty ActiveStepsProperty;

        static ActiveStepCollection()
        {
            // Registered without metadata options, unlike the roles collection, so it is an
            // instance property rather than a metadata one.
            ActiveStepsProperty = DependencyProperty.RegisterAttached(
                ActiveStepsPropertyName,
                typeof(ActiveStepCollection),
                typeof(ActiveStepCollection));
        }

        public ActiveStepCollection()
        {
        }

        /// <summary>
        /// A parentStepId of zero or less, or one not found anywhere in the tree, puts the step at
        /// the top level. For example, AddStep(7, 3, ...) with step 3 nested two levels down adds 7
        /// to that step's Children. Duplicate step ids are not checked.
        /// </summary>
        public void AddStep(long stepId, long parentStepId, DateTime startStime, string reportingId)
        {
            ActiveStepInformation step = new ActiveStepInformation(stepId, startStime, reportingId);

            if (parentStepId > 0)
            {
                ActiveStepInformation parentStep = this.FindStep(parentStepId);
                if (parentStep != null)
                {
                    parentStep.Children.Add(step);
                }
                else
                {
                    this.Add(step);
                }
            }
            else
            {
                this.Add(step);
            }
        }

        public bool RemoveStep(long stepId)
        {
            // Walks this level backwards, and for each step that does not match, searches its
            // children recursively before moving on. The first match found is removed and the
            // search stops, so any other copies of a duplicate id stay in place.
            for (int i = this.Count - 1; i >= 0; i--)
            {
                ActiveStepInformation step = this[i];
                if (step.StepId == stepId)
                {
                    this.RemoveAt(i);
                    return true;
                }
                else
                {
                    // remove it from the children if it is found there.
                    if (step.Children.RemoveStep(stepId))
                    {
                        return true;
                    };
                }
            }

            return false;
        }

        public ActiveStepInformation FindStep(long stepId)
        {
            return FindStep(stepId, this, true);
        }

        /// <summary>
        /// Searches depth first in pre-order: a step is tested before its children, and an earlier
        /// sibling's whole subtree is searched before a later sibling, so the first match in that
        /// order is returned.
        /// </summary>
        private static ActiveStepInformation FindStep(long stepId, ActiveStepCollection collection, bool checkChildren)
        {
            foreach (ActiveStepInformation step in collection)
            {
                if (step.StepId == stepId)
                {
                    return step;
                }
                else
                {
                    if (checkChildren)
                    {
                        ActiveStepInformation foundChild = FindStep(stepId, step.Children, checkChildren);
                        if (foundChild != null)
                        {
                            return foundChild;
                        }
                    }
                }
            }

            return null;
        }
    }
}
