/*
 * Captures and restores per-activity designer state (selection, expansion, execution state, custom
 * data) keyed by activity proxy, so it can be reapplied after activity UIs are rebuilt or copied.
 * GetStateInfo walks each activity UI's subtree into a dictionary, and SetStateInfo later walks
 * the live UIs and applies whichever entries match. Duplicate and CreateMapping pair originals
 * with copies by index through nested composites. That mapping then feeds DuplicateStateInfo,
 * DuplicateBounds, UpdateFlowchartConnectors and the copy branch of SetStateInfo, which moves
 * state onto the copies. The remaining helpers query selection, flatten trees, format display
 * names, refresh validation and move attached-property profiles between canvases.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obnevio.Collections;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using System.Collections.ObjectModel;
using Obnevio.Project;
using System.Drawing.Design;
using System.Drawing;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// A static class which provides useful methods which span multiple parts of workflow designer's user interface.
    /// </summary>
    public static class WorkflowUIUtil
    {
        /// <summary>
        /// Gets the current state information (like selection state, scroll position etc) for the activities
        /// so that they can be restored after Activities are recreated etc.
        /// </summary>
        public static IDictionary<IActivityProxyEx, ActivityUIStateInfo> GetStateInfo(IWorkflowUI workflowUI, ReadOnlyCollection<IActivityProxyEx> minimalActivities)
        {
            // One flat dictionary collects entries for every activity in every listed subtree.
            // Keys must be distinct across subtrees, so the list should not hold both an activity
            // and one of its descendants.
            Dictionary<IActivityProxyEx, ActivityUIStateInfo> stateInfos = new Dictionary<IActivityProxyEx, ActivityUIStateInfo>();
            foreach (IActivityProxyEx activity in minimalActivities)
            {
                // Activities that have no UI on this canvas are skipped and contribute no entries.
                IActivityUI activityUI = workflowUI.GetActivityUI(activity);
                if (activityUI != null)
                {
                    IDictionary<IActivityProxyEx, ActivityUIStateInfo> newStateInfos = GetStateInfo(activityUI);
                    stateInfos.AddRange(newStateInfos, DuplicateKeyResolution.ExceptionAlways);
                }
            }
            return stateInfos;
        }

        public static IDictionary<IActivityProxyEx, Rectangle> GetBounds(IWorkflowUI workflowUI, ReadOnlyCollection<IActivityProxyEx> activities)
        {
            Dictionary<IActivityProxyEx, Rectangle> bounds = new Dictionary<IActivityProxyEx, Rectangle>();
            foreach (IActivityProxyEx activity in activities)
            {
                // Unlike GetStateInfo, this has no null check, so every listed activity must have
                // a UI on the canvas. Only the listed activities are recorded, not their
                // descendants.
                IActivityUI activityUI = workflowUI.GetActivityUI(activity);
                bounds[activity] = activityUI.Bounds;
            }
            return bounds;
        }

        /// <summary>
        /// Gets the current state information (like selection state, scroll position etc) for the activities 
        /// so that they can be restored after Activities are recreated etc.
        /// </summary>
        public static IDictionary<IActivityProxyEx, ActivityUIStateInfo> GetStateInfo(IActivityUI activityUI)
        {
            Dictionary<IActivityProxyEx, ActivityUIStateInfo> stateInfos = new Dictionary<IActivityProxyEx, ActivityUIStateInfo>();
            // The state object is built from the UI itself. UIs that expose custom state then add
            // their own data into its CustomData before it is stored.
            ActivityUIStateInfo stateInfo = new ActivityUIStateInfo(activityUI);
            if (activityUI is IActivityUICustomStateInfo)
            {
                ((IActivityUICustomStateInfo)activityUI).GetCustomData(stateInfo.CustomData);
            }
            // The entry for this UI goes in before its children, so the result covers the whole
            // subtree rooted here, keyed by each UI's activity.
            stateInfos.Add(activityUI.Activity, stateInfo);

            if (activityUI is ICompositeActivityUI)
            {
                IDictionary<IActivityProxyEx, ActivityUIStateInfo> newStateInfos;
                foreach (IActivityUI child in ((ICompositeActivityUI)activityUI).Children)
                {
                    newStateInfos = GetStateInfo(child);
                    stateInfos.AddRange(newStateInfos, DuplicateKeyResolution.ExceptionAlways);
                }
            }
            return stateInfos;
        }

        /// <summary>
        /// Sets the current state information (like selection state, scroll position etc) for the activities.
        /// Mainly for reloading.
        /// </summary>
        public static void SetStateInfo(IWorkflowUI workflowUI, ReadOnlyCollection<IActivityProxyEx> minimalActivities, IDictionary<IActivityProxyEx, ActivityUIStateInfo> stateInfos, IDictionary<IActivityProxyEx, IActivityProxyEx> mappingOfCopies, SetStateInfoReason reason)
        {
            #region Figuring out what's meant to be selected when everything is done
            // foundSelection records whether any entry was selected at all. selectionFocus holds
            // the activity, or its copy, that should end up as the focus.
            bool foundSelection = false;
            IActivityProxyEx selectionFocus = null;
            foreach (KeyValuePair<IActivityProxyEx, ActivityUIStateInfo> pair in stateInfos)
            {
                if (pair.Value.IsSelectionFocus)
                {
                    foundSelection = true;
                    // With no mapping the focus is the original activity. With a mapping it must
                    // be the copy, so a focus whose activity was not copied is passed over. The
                    // loop then keeps looking, and any later selected entry can still set
                    // foundSelection.
                    if (mappingOfCopies == null)
                    {
                        selectionFocus = pair.Key;
                    }
                    else
                    {
                        if (mappingOfCopies.ContainsKey(pair.Key))
                        {
                            selectionFocus = mappingOfCopies[pair.Key];
                        }
                        else
                        {
                            continue;
                        }
                    }
                    // Only the first usable focus is taken. Any remaining entries are not
                    // examined.
                    break;
                }
                else if (pair.Value.IsSelected)
                {
                    foundSelection = true;
                }
            }
            #endregion

            // Clearing the selection happens only when the saved state selected something, so
            // restoring unselected state leaves the current selection alone.
            if (foundSelection)
            {
                if (workflowUI.SelectionManager != null)
                {
                    workflowUI.SelectionManager.DeselectAllActivities();
                }
            }

            // Without a mapping, state is applied to the listed activities' own UIs and looked up
            // under their own keys.
            if (mappingOfCopies == null)
            {
                foreach (IActivityProxyEx activity in minimalActivities)
                {
                    IActivityUI activityUI = workflowUI.GetActivityUI(activity);
                    if (activityUI != null)
                    {
                        SetStateInfo(activityUI, stateInfos, reason);
                    }
                }
            }
            else
            {
                // The state is re-keyed from each original to its copy, so the per-UI lookup in
                // the other SetStateInfo overload finds entries under the copies' activities.
                // Originals without a copy are dropped.
                Dictionary<IActivityProxyEx, ActivityUIStateInfo> copiedStatesInfos = null;
                if (mappingOfCopies != null)
                {
                    copiedStatesInfos = new Dictionary<IActivityProxyEx, ActivityUIStateInfo>();
                    foreach (KeyValuePair<IActivityProxyEx, ActivityUIStateInfo> pair in stateInfos)
                    {
                        if (mappingOfCopies.ContainsKey(pair.Key))
                        {
                            copiedStatesInfos.Add(mappingOfCopies[pair.Key], pair.Value);
                        }
                    }
                }

                // Only listed activities that were copied are visited, and the walk starts from
                // the copy's UI. Its descendants are reached by the recursive overload.
                foreach (IActivityProxyEx activity in minimalActivities)
                {
                    if (mappingOfCopies != null && mappingOfCopies.ContainsKey(activity))
                    {
                        IActivityUI activityUI = workflowUI.GetActivityUI(mappingOfCopies[activity]);
                        if (activityUI != null)
                        {
                            SetStateInfo(activityUI, copiedStatesInfos, reason);
                        }
                    }
                }
            }

            // Restoring selection last makes the saved focus, or failing that the first selected
            // UI, the final SelectActivity call after all the per-UI selects and deselects above.
            if (workflowUI.SelectionManager != null)
            {
                if (selectionFocus != null)
                {
                    workflowUI.SelectionManager.SelectActivity(selectionFocus, false);
                }
                else
                {
                    ReadOnlyCollection<IActivityUI> selectedActivityUIs = workflowUI.SelectionManager.SelectedActivities;
                    if (selectedActivityUIs.Count > 0)
                    {
                        workflowUI.SelectionManager.SelectActivity(selectedActivityUIs[0], false);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the current state information (like selection state, scroll position etc) for the activities
        /// </summary>
        public static void SetStateInfo(IActivityUI activityUI, IDictionary<IActivityProxyEx, ActivityUIStateInfo> stateInfo, SetStateInfoReason reason)
        {
            // A UI with no saved entry keeps its current state, but its children are still visited
            // below.
            if (stateInfo.ContainsKey(activityUI.Activity))
            {
                ActivityUIStateInfo info = stateInfo[activityUI.Activity];
                IWorkflowUI workflowUI = activityUI.GetWorkflowUI();
                // The saved entry drives both outcomes: selected UIs are selected, and all others
                // are actively deselected.
                if (workflowUI.SelectionManager != null)
                {
                    if (info.IsSelected)
                    {
                        workflowUI.SelectionManager.SelectActivity(activityUI, false);
                    }
                    else
                    {
                        workflowUI.SelectionManager.DeselectActivity(activityUI);
                    }
                }

                // Notifications stay off while the saved values are written, and are turned back
                // on once the custom data has been applied.
                activityUI.SuppressPropertyChangedNotifications = true;

                if (activityUI is ICompositeActivityUI)
                {
                    ((ICompositeActivityUI)activityUI).IsExpanded = info.IsExpanded;
                }

                // The cut flag is only ever set here, never cleared. It is set when the last
                // clipboard action was a cut that included this activity.
                if (CanvasClipboardManager.WasCut && CanvasClipboardManager.CutActivities.Contains(activityUI.Activity))
                {
                    activityUI.IsCut = true;
                }

                activityUI.ExecutionState = info.ExecutionState;

                if (activityUI is IActivityUICustomStateInfo)
                {
                    ((IActivityUICustomStateInfo)activityUI).ApplyCustomData(info.CustomData, reason);
                }
                activityUI.SuppressPropertyChangedNotifications = false;
            }

            // The recursion runs whether or not this UI had an entry, so one call restores the
            // whole subtree.
            if (activityUI is ICompositeActivityUI)
            {
                foreach (IActivityUI child in ((ICompositeActivityUI)activityUI).Children)
                {
                    SetStateInfo(child, stateInfo, reason);
                }
            }
        }
        
        /// <summary>
        /// Checks to see if the given activity ui (or one of its ancestors) is selected.
        /// </summary>
        public static bool HasSelectedAncestor(IActivityUI activity)
        {
            if (activity.IsSelected)
            {
                return true;
            }
            else
            {
                // The walk stops at the workflow UI itself. The canvas root's own selection never
                // counts as a selected ancestor.
                for (ICompositeActivityUI parent = activity.Parent; parent != null && !(parent is IWorkflowUI); parent = parent.Parent)
                {
                    if (parent.IsSelected)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public static IDictionary<IActivityProxyEx, IActivityProxyEx> CreateMapping(ReadOnlyCollection<IActivityProxyEx> sources, ReadOnlyCollection<IActivityProxyEx> copies)
        {
            Dictionary<IActivityProxyEx, IActivityProxyEx> mapping = new Dictionary<IActivityProxyEx, IActivityProxyEx>();

            // copies must have at least as many items as sources, and each copy must be shaped
            // like its source. A composite source is cast to a composite copy.
            for (int i = 0; i < sources.Count; i++)
            {
                IActivityProxyEx source = sources[i];
                IActivityProxyEx copy = copies[i];
                // Composites are expanded into a mapping of every nested activity. Sources and
                // copies must line up by index.
                if (source is ICompositeActivityProxyEx)
                {
                    IDictionary<IActivityProxyEx, IActivityProxyEx> nestedMapping = CreateMapping((ICompositeActivityProxyEx)source, (ICompositeActivityProxyEx)copy);
                    // The nested mapping already contains the composite itself, so only leaves are
                    // added directly in the else branch.
                    mapping.AddRange(nestedMapping);
                }
                else
                {
                    mapping.Add(source, copy);
                }
            }

            return mapping;
        }

        public static IDictionary<IActivityProxyEx, IActivityProxyEx> CreateMapping(ICompositeActivityProxyEx source, ICompositeActivityProxyEx copy)
        {
            Dictionary<IActivityProxyEx, IActivityProxyEx> mapping = new Dictionary<IActivityProxyEx, IActivityProxyEx>();
            mapping.Add(source, copy);

            // increment offsets the source index when the copy sits among the source's own
            // children. For example, with source children [X, C, Y], where C is the copy, and copy
            // children [X', Y']: at i=0, X pairs with X'. At i=1 the slot holds C, so increment
            // becomes 1 and Y pairs with Y'.
            int increment = 0;
            // The loop is driven by the copy's child count. Apart from one skipped slot, the
            // source children must match the copy children position by position.
            for (int i = 0; i < copy.Children.Count; i++)
            {
                IActivityProxyEx nextSource = source.Children[i + increment];
                IActivityProxyEx nextCopy = copy.Children[i];

                if (nextSource == copy)
                {
                    increment++;
                    nextSource = source.Children[i + increment];
                }

                // Nested composites recurse, so the mapping covers every descendant, with each
                // composite mapped to its counterpart.
                if (nextSource is ICompositeActivityProxyEx)
                {
                    mapping.AddRange(CreateMapping((ICompositeActivityProxyEx)nextSource, (ICompositeActivityProxyEx)nextCopy));
                }
                else
                {
                    mapping.Add(nextSource, nextCopy);
                }
            }

            return mapping;
        }

        public static ReadOnlyCollection<IActivityProxyEx> GetMinimumSelectedActivities(IWorkflowUI workflowUI)
        {
            List<IActivityProxyEx> list = new List<IActivityProxyEx>();
            foreach (IActivityUI activityUI in GetMinimumSelectedActivityUIs(workflowUI))
            {
                list.Add(activityUI.Activity);
            }
            return list.AsReadOnly();
        }

        public static ReadOnlyCollection<IActivityUI> GetMinimumSelectedActivityUIs(IWorkflowUI workflowUI)
        {
            List<IActivityUI> list = new List<IActivityUI>();
            // The depth-first walk stops descending at a selected UI, so only the topmost selected
            // UIs are returned, never one nested in another. The root UI itself is never tested,
            // only its children downward.
            Stack<IActivityUI> stack = new Stack<IActivityUI>();

            foreach (IActivityUI child in workflowUI.RootActivityUI.Children)
            {
                stack.Push(child);
            }

            while (stack.Count > 0)
            {
                // Popping from the stack visits the last-pushed child first. For example, with
                // root children [A, B] both selected, the list becomes [B, A] before the reversal
                // below turns it into [A, B].
                IActivityUI activityUI = stack.Pop();
                if (activityUI.IsSelected)
                {
                    list.Add(activityUI);
                }
                else if (activityUI is ICompositeActivityUI)
                {
                    foreach (IActivityUI child in ((ICompositeActivityUI)activityUI).Children)
                    {
                        stack.Push(child);
                    }
                }
            }

            // Because they are pushed to the front of the list, a top-down search will result
            // in the list being organized in reverse
            list.Reverse();

            return list.AsReadOnly();
        }

        /// <summary>
        /// Moves attached properties from the source canvas to the target canvas.
        /// </summary>
        /// <param name="sourceCanvas">The canvas to move from</param>
        /// <param name="targetCanvas">The canvas to move to</param>
        /// <param name="activities">A list of activities from the source activity to move. If the list is empty, then all activities are moved.</param>
        public static void TransferProfilesToCanvas(IWorkflowUI sourceCanvas, IWorkflowUI targetCanvas, ReadOnlyCollection<IActivityProxyEx> activities)
        {
            // Transfer happens only when both root activities hold attached properties. Otherwise
            // the call does nothing.
            if (sourceCanvas.RootActivityUI.Activity is IAttachedPropertyContainer &&
                    targetCanvas.RootActivityUI.Activity is IAttachedPropertyContainer)
            {
                IAttachedPropertyContainer sourceContainer = (IAttachedPropertyContainer)sourceCanvas.RootActivityUI.Activity;
                IAttachedPropertyContainer targetContainer = (IAttachedPropertyContainer)targetCanvas.RootActivityUI.Activity;


                // Each profile collection is transferred by its own designer created from the
                // source container.
                foreach (IAttachedPropertyCollection collection in sourceContainer.Collections)
                {
                    AttachedPropertyCollectionDesigner designer;
                    try
                    {

                        // A failure in one collection is caught and reported. The loop then
                        // continues with the next collection, so one bad profile does not stop the
                        // others.
                        designer = sourceContainer.CreateDesigner(collection);
                        designer.TransferToCanvas(sourceCanvas, targetCanvas, sourceContainer, targetContainer, activities);
                    }
                    catch (Exception e)
                    {
                        string profileName = AttributeHelper.GetDisplayName<AttachedPropertyType>(collection.Type);
                        // The error names the profile in lower case together with both canvases'
                        // root display names.
                        BaseProject.ShowErrorMessage(WER.NewException(648, e, profileName.ToLower(), sourceCanvas.RootActivityUI.Activity.DisplayName, targetCanvas.RootActivityUI.Activity.DisplayName));
                    }
                }
            }
        }

        /// <summary>
        /// Duplicates the given activities.
        /// </summary>
        /// <param name="sourceCanvas">The source Canvas.</param>
        /// <param name="activitiesToDuplicate">The activities to duplicate.</param>
        /// <param name="mapping">Output: A mapping of the original activities to the new copies.</param>
        /// <returns>A list of the new copies.</returns>
        public static ReadOnlyCollection<IActivityProxyEx> Duplicate(IWorkflowUI sourceCanvas, ReadOnlyCollection<IActivityProxyEx> activitiesToDuplicate, out IDictionary<IActivityProxyEx, IActivityProxyEx> mapping)
        {
            List<IActivityProxyEx> copies = new List<IActivityProxyEx>();
            List<IActivityProxyEx> copiedSources = new List<IActivityProxyEx>();
            foreach (IActivityProxyEx activity in activitiesToDuplicate)
            {
                // A null copy means the activity could not be copied. It is left out of both
                // lists, which keeps copies and copiedSources the same length.
                IActivityProxyEx copy = sourceCanvas.Workflow.CreateActivityCopy(activity);
                if (copy != null)
                {
                    copies.Add(copy);
                    copiedSources.Add(activity);
                }
            }
            ReadOnlyCollection<IActivityProxyEx> returnList = copies.AsReadOnly();

            // Mapping is built by index over the originals that produced a copy, so each copy
            // pairs with its own original.
            mapping = CreateMapping(copiedSources.AsReadOnly(), returnList);

            return returnList;
        }

        public static IDictionary<IActivityProxyEx, ActivityUIStateInfo> DuplicateStateInfo(IDictionary<IActivityProxyEx, IActivityProxyEx> mapping, IDictionary<IActivityProxyEx, ActivityUIStateInfo> stateInfo)
        {
            // Every key in mapping, including nested descendants, must have an entry in stateInfo.
            // Each copy receives its own Clone of the original's state.
            IDictionary<IActivityProxyEx, ActivityUIStateInfo> copyStateInfo = new Dictionary<IActivityProxyEx, ActivityUIStateInfo>();
            foreach (KeyValuePair<IActivityProxyEx, IActivityProxyEx> pair in mapping)
            {
                copyStateInfo[pair.Value] = stateInfo[pair.Key].Clone();
            }
            return copyStateInfo;
        }

        public static IDictionary<IActivityProxyEx, Rectangle> DuplicateBounds(IDictionary<IActivityProxyEx, IActivityProxyEx> mapping, IDictionary<IActivityProxyEx, Rectangle> bounds)
        {
            // Rectangle is a value type, so each copy receives its own bounds value. Every
            // original in mapping must have an entry in bounds.
            IDictionary<IActivityProxyEx, Rectangle> copyBounds = new Dictionary<IActivityProxyEx, Rectangle>();
            foreach (KeyValuePair<IActivityProxyEx, IActivityProxyEx> pair in mapping)
            {
                copyBounds[pair.Value] = bounds[pair.Key];
            }
            return copyBounds;
        }

        /// <summary>
        /// Convert a collection of IActivityUis into the corresponding activities.
        /// </summary>
        public static ReadOnlyCollection<IActivityProxyEx> GetActivities(ReadOnlyCollection<IActivityUI> activityUIs)
        {
            List<IActivityProxyEx> list = new List<IActivityProxyEx>();
            foreach (IActivityUI activityUI in activityUIs)
            {
                list.Add(activityUI.Activity);
            }
            return list.AsReadOnly();
        }

        public static ReadOnlyCollection<ICompositeActivityUI> GetCompositeUIs(ReadOnlyCollection<IActivityUI> activityUIs)
        {
            List<ICompositeActivityUI> list = new List<ICompositeActivityUI>();
            foreach (IActivityUI activityUI in activityUIs)
            {
                if (activityUI is ICompositeActivityUI)
                {
                    list.Add((ICompositeActivityUI)activityUI);
                }
            }
            return list.AsReadOnly();
        }

        public static ReadOnlyCollection<IActivityUI> GetAllDescendents(ICompositeActivityUI activity)
        {
            // The order is pre-order depth-first: each child comes before its own descendants. The
            // starting composite is not included.
            List<IActivityUI> list = new List<IActivityUI>();
            foreach (IActivityUI child in activity.Children)
            {
                list.Add(child);
                if (child is ICompositeActivityUI)
                {
                    ReadOnlyCollection<IActivityUI> descendents = GetAllDescendents((ICompositeActivityUI)child);
                    list.AddRange(descendents);
                }
            }
            return list.AsReadOnly();
        }

        public static string ActivitiesToString(ReadOnlyCollection<ICompositeActivityUI> activityUIs)
        {
            // The composite UIs are reduced to their activities, and the activities overload does
            // the formatting.
            List<IActivityProxyEx> activities = new List<IActivityProxyEx>();
            foreach (ICompositeActivityUI activityUI in activityUIs)
            {
                activities.Add(activityUI.Activity);
            }
            return ActivitiesToString(activities.AsReadOnly());
        }
        public static string ActivitiesToString(ReadOnlyCollection<IActivityProxyEx> activities)
        {
            // An empty list gives an empty string and a single item gives its bare name. For
            // example, three activities named A, B and C give "A, B, C".
            if (activities.Count == 0)
                return String.Empty;
            else if (activities.Count == 1)
                return activities[0].DisplayName;

            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < activities.Count; i++)
            {
                if (i != 0)
                {
                    sb.Append(", ");
                }
                sb.Append(activities[i].DisplayName);
            }
            return sb.ToString();
        }
        public static string ActivitiesToString(ReadOnlyCollection<IActivityUI> activityUIs)
        {
            // The UIs are mapped to their activities in order, and formatting is left to the
            // activities overload.
            List<IActivityProxyEx> activities = new List<IActivityProxyEx>();
            foreach (IActivityUI activityUI in activityUIs)
            {
                activities.Add(activityUI.Activity);
            }
            return ActivitiesToString(activities.AsReadOnly());
        }

        public static void RefreshValidationOfActivitiesAndDescendents(ReadOnlyCollection<IActivityProxyEx> activities)
        {
            foreach (IActivityProxyEx activity in activities)
            {
                // Each named property's validation errors are refreshed, then the activity's
                // non-property errors.
                foreach (string propertyName in activity.GetPropertyNames())
                {
                    activity.RefreshPropertyValidationErrors(propertyName);
                }
                activity.RefreshOtherValidationErrors();
                // Children are refreshed recursively before this activity's description summary is
                // refreshed.
                if (activity is ICompositeActivityProxyEx)
                {
                    RefreshValidationOfActivitiesAndDescendents(((ICompositeActivityProxyEx)activity).Children);
                }
                activity.Description.RefreshSummary();
            }
        }

        public static void UpdateFlowchartConnectors(IDictionary<IActivityProxyEx, IActivityProxyEx> mappingOfCopies)
        {
            // Only pairs where both the original and the copy are connectors are re-linked. Every
            // other mapping entry is ignored.
            foreach (KeyValuePair<IActivityProxyEx, IActivityProxyEx> entry in mappingOfCopies)
            {
                if (entry.Key is IFlowchartConnector && entry.Value is IFlowchartConnector)
                {
                    UpdateFlowchartConnectors((IFlowchartConnector)entry.Key, (IFlowchartConnector)entry.Value, mappingOfCopies);
                }
            }
        }
        public static void UpdateFlowchartConnectors(IFlowchartConnector original, IFlowchartConnector copy, IDictionary<IActivityProxyEx, IActivityProxyEx> mappingOfCopies)
        {
            // Source
            IFlowchartActivityProxy oldSource = original.Source;
            // The copy's source end points at the copy of the original's source. If that source
            // was not copied, the end is set to null, so the copy never attaches to the original
            // activity.
            if (oldSource != null && mappingOfCopies.ContainsKey(oldSource))
            {
                // The mapped copy must itself be a flowchart activity for this cast to hold.
                copy.Source = (IFlowchartActivityProxy)mappingOfCopies[oldSource];
            }
            else
            {
                copy.Source = null;
            }

            // Target
            IFlowchartActivityProxy oldTarget = original.Target;
            // The target end follows the same rule: the mapped copy if there is one, otherwise
            // null.
            if (oldTarget != null && mappingOfCopies.ContainsKey(oldTarget))
            {
                copy.Target = (IFlowchartActivityProxy)mappingOfCopies[oldTarget];
            }
            else
            {
                copy.Target = null;
            }
        }
    }
}
