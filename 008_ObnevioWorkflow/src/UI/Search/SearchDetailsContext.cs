/*
 * Holds the lookup state used to show search details for one workflow instance: maps between
 * activity safe names, activity UI objects, display names and step ids, plus caches of the
 * instance's messages and business process steps. Callers fill the public properties first;
 * ActivityMap and ActivityNameMap must be set before any activity lookup, and WorkflowInstance
 * before any step lookup. An activity lookup checks ActivityMap, then scans AllActivityUI for an
 * exact or numbered-suffix match, and finally falls back to the longest-prefix parent for dynamic
 * activities, recording what it finds in both maps. Message queries build a per-type map on the
 * first call and return copies from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Instances;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.Search;
using Obnevio.Workflow.UI;
using System.Collections.ObjectModel;

namespace Obnevio.Workflow.UI.Search
{
    public class SearchDetailsContext
    {
        public StartingEntry StartingEntry { get; set; } 
        /// <summary>
        /// Cache of resolved activities keyed by safe name. GetActivityUI reads it first, and
        /// FindActivityBySafeName writes to it.
        /// </summary>
        public Dictionary<string, IActivityUI> ActivityMap { get; set; }
        /// <summary>
        /// Display text per safe name, read by GetActivityName. For a dynamic activity the entry
        /// also carries the suffix that follows the parent's name.
        /// </summary>
        public Dictionary<string, string> ActivityNameMap { get; set; }
        public Dictionary<string, long> ActivityStepIdMap { get; set; }
        public Dictionary<long, string> StepIdToActivityMap { get; set; }
        public IWorkflowUI WorkflowUI { get; set; }
        public WorkflowInstance WorkflowInstance { get; set; }
        /// <summary>
        /// Candidates scanned when a safe name is not yet in ActivityMap; when it is null, only
        /// cached entries can be found.
        /// </summary>
        public ReadOnlyCollection<IActivityUI> AllActivityUI { get; set; }

        public Dictionary<long, ActivityLogInfo> ActivitiesLogInformation { get; set; }

        /// <summary>
        /// Built on the first message query and never rebuilt, so messages added to the instance
        /// later are not seen. It stays null while WorkflowInstance is null.
        /// </summary>
        private Dictionary<WorkflowInstanceMessageType, List<WorkflowInstanceMessage>> messageMap;
        /// <summary>
        /// Steps keyed by step Id, filled once by GetStepIDMap.
        /// </summary>
        private Dictionary<long, BusinessProcessStep> stepIDMap;

        public SearchDetailsContext()
        {
        }

        public IEnumerable<WorkflowInstanceMessage> GetAllMessages()
        {
            BuildMessageMap();
            List<WorkflowInstanceMessage> allMessages = new List<WorkflowInstanceMessage>();
            
            // Messages come out grouped by type, in the dictionary's key order, each group keeping
            // the instance's original order.
            foreach (WorkflowInstanceMessageType messageType in this.messageMap.Keys)
            {
                allMessages.AddRange(this.messageMap[messageType]);
            }
            return allMessages;
        }

        /// <summary>
        /// Collects Informational, then Warning, then ErrorFromWorkflow messages in that order. Any
        /// other message type is left out.
        /// </summary>
        public IEnumerable<WorkflowInstanceMessage> GetAllStatusMessages()
        {
            BuildMessageMap();
            List<WorkflowInstanceMessage> statusMessages = new List<WorkflowInstanceMessage>();
            List<WorkflowInstanceMessage> list;

            if (this.messageMap.TryGetValue(WorkflowInstanceMessageType.Informational, out list))
            {
                statusMessages.AddRange(list);
            }

            if (this.messageMap.TryGetValue(WorkflowInstanceMessageType.Warning, out list))
            {
                statusMessages.AddRange(list);
            }

            if (this.messageMap.TryGetValue(WorkflowInstanceMessageType.ErrorFromWorkflow, out list))
            {
                statusMessages.AddRange(list);
            }

            return statusMessages;
        }

        public IEnumerable<WorkflowInstanceMessage> GetAllMessages(WorkflowInstanceMessageType type)
        {
            BuildMessageMap();
            // A new list is returned so callers cannot change the cached per-type list.
            List<WorkflowInstanceMessage> statusMessages = new List<WorkflowInstanceMessage>();

            List<WorkflowInstanceMessage> list;

            if (this.messageMap.TryGetValue(type, out list))
            {
                statusMessages.AddRange(list);
            }

            return statusMessages;
        }
        
        public IActivityUI FindActivityBySafeName(string safeName)
        {
            return FindActivityBySafeName(safeName, true);
        }

        /// <summary>
        /// Resolves a safe name and records the result in ActivityMap and ActivityNameMap. When
        /// searchDynamic is true and there is no direct match, it falls back to the parent activity
        /// whose name prefixes safeName.
        /// </summary>
        public IActivityUI FindActivityBySafeName(string safeName, bool searchDynamic)
        {
            IActivityUI activity = this.GetActivityUI(safeName);   

            //Dont treat regular workflows as activities.  
            if (activity is IWorkflowUI)
            {
                //IW workflows only have 1 activity to show (StartingEnty)
                //so we return null instead of StartingEntry.
                return null;
            }

            if (activity != null)
            {
                // A display name already recorded for this safe name is kept, not overwritten.
                if (!this.ActivityNameMap.ContainsKey(safeName))
                {
                    this.ActivityNameMap[safeName] = activity.Activity.DisplayName;
                }
                this.ActivityMap[safeName] = activity;
            }
            else if (searchDynamic)
            {
                activity = this.GetActivityUIForDynamicActivity(safeName);
                if (activity != null)
                {
                    // Index 2 puts a newline between the display name and the bracketed suffix.
                    // For example, safeName "ApproveReview1" with parent SafeName "Approve" and
                    // display name "Approve Task" gives "Approve Task", a newline, then
                    // "(Review1)".
                    string strFormat = "{0}{2}({1})";
                    // Mirrors the two prefix tests in GetActivityUIForDynamicActivity, so the
                    // suffix is cut after whichever name actually matched.
                    string matchedSafeName = safeName.StartsWith(activity.Activity.SafeName) ? activity.Activity.SafeName : activity.Activity.GetSafeName(activity.Activity.DisplayName);
                    string activityParentNameTemp = safeName.Substring(matchedSafeName.Length);
                    string activityNameTemp = string.Format(strFormat, activity.Activity.DisplayName, activityParentNameTemp, Environment.NewLine);
                    this.ActivityNameMap[safeName] = activityNameTemp;
                    this.ActivityMap[safeName] = activity;
                }
            }

            return activity;
        }

        /// <summary>
        /// Returns null for a null name, otherwise the cached entry, otherwise an exact SafeName
        /// match from AllActivityUI. Failing those, it returns the single activity whose SafeName
        /// extends safeName by a number. This method does not write to ActivityMap.
        /// </summary>
        public IActivityUI GetActivityUI(string safeName)
        {
            if (safeName == null)
            {
                return null;
            }

            IActivityUI activity;
            if (ActivityMap.TryGetValue(safeName, out activity))
            {
                return activity;
            }

            List<IActivityUI> matchingActivities = new List<IActivityUI>();
            if (AllActivityUI != null)
            {
                foreach (IActivityUI activityUI in AllActivityUI)
                {
                    if (safeName == activityUI.Activity.SafeName)
                    {
                        //Found Exact Match
                        return activityUI;
                    }
                    else if (activityUI.Activity.SafeName.StartsWith(safeName))
                    {
                        matchingActivities.Add(activityUI);
                    }
                }
            }

            // With "Approve" requested and only "Approve2" present, "Approve2" is returned. With
            // both "Approve2" and "Approve3", or with only "ApproveX", the result is null.
            if (matchingActivities.Count == 1)
            {
                try
                {
                    string safeNameTemp = matchingActivities[0].Activity.SafeName;
                    string sufixTemp = safeNameTemp.Substring(safeName.Length);
                    int number;
                    //Make sure that the remainder of the string is a simple number. 
                    if (Int32.TryParse(sufixTemp, out number))
                    {
                        return matchingActivities[0];
                    }
                }
                catch{}
            }

            return null;
        }

        /// <summary>
        /// Built lazily on the first call and reused after that. If the instance has no business
        /// process or no steps, the map stays empty. A repeated Id keeps the last step.
        /// </summary>
        internal Dictionary<long, BusinessProcessStep> GetStepIDMap()
        {
            if (this.stepIDMap == null)
            {
                this.stepIDMap = new Dictionary<long, BusinessProcessStep>();
                BusinessProcessInstance businessProcess = this.WorkflowInstance.GetBusinessProcessInstance();
                IEnumerable<BusinessProcessStep> steps = (businessProcess != null) ? businessProcess.GetBusinessProcessInstanceSteps() : null;
                if (steps != null)
                {
                    foreach (BusinessProcessStep step in steps)
                    {
                        this.stepIDMap[step.Id] = step;
                    }
                }
            }
            return this.stepIDMap;
        }
       
        /// <summary>
        /// Falls back to the safe name itself when no display name was recorded.
        /// </summary>
        internal string GetActivityName(string safeName)
        {
            string activityName;
            if (this.ActivityNameMap.TryGetValue(safeName, out activityName))
            {
                return activityName;
            }

            return safeName;
        }
        
        /// <summary>
        /// Picks the activity with the longest name that prefixes the input. Each activity is
        /// tested by its SafeName and, if that test fails, by a safe name derived from its display
        /// name. Because the comparison is a strict greater-than, the earliest activity wins a tie.
        /// For example, "ApproveReview1" with activities "App" and "Approve" returns "Approve".
        /// </summary>
        public IActivityUI GetActivityUIForDynamicActivity(string safeNameWithParentName)
        {
            IActivityUI parentActivity = null;
            int activitySafeNameLength = 0;
            if (AllActivityUI != null)
            {
                foreach (IActivityUI activityUI in AllActivityUI)
                {
                    if (safeNameWithParentName.StartsWith(activityUI.Activity.SafeName)
                        && activityUI.Activity.SafeName.Length > activitySafeNameLength)
                    {
                        parentActivity = activityUI;
                        activitySafeNameLength = parentActivity.Activity.SafeName.Length;
                        // Skips the display-name test once the SafeName test has matched, because
                        // that test could only give a name that is not longer.
                        continue;
                    }

                    // The safe name is also derived from the display name, so a dynamic step named
                    // after the display text still finds its parent.
                    string safeName = activityUI.Activity.GetSafeName(activityUI.Activity.DisplayName);
                    if (safeNameWithParentName.StartsWith(safeName)
                        && safeName.Length > activitySafeNameLength)
                    {
                        parentActivity = activityUI;
                        activitySafeNameLength = safeName.Length;
                    }

                }
            }

            return parentActivity;
        }

        public Image GetSmallActivityImage(string activitySafeName)
        {
            // Uses the plain lookup, so a dynamic activity name gets no image and nothing is
            // cached.
            IActivityUI activityUI = GetActivityUI(activitySafeName);
            if (activityUI != null)
            {
                return ActivityUIFactory.GetActivityImage(activityUI.Activity, 1.0m, false);
            }

            return null;
        }

        /// <summary>
        /// Groups the instance's messages by MessageType, keeping their order within each group. A
        /// second call does nothing.
        /// </summary>
        private void BuildMessageMap()
        {
            if (this.messageMap == null && this.WorkflowInstance != null)
            {
                this.messageMap = new Dictionary<WorkflowInstanceMessageType, List<WorkflowInstanceMessage>>();
                foreach (WorkflowInstanceMessage message in this.WorkflowInstance.GetAllMessages())
                {
                    List<WorkflowInstanceMessage> list = null;
                    if (!this.messageMap.TryGetValue(message.MessageType, out list))
                    {
                        list = new List<WorkflowInstanceMessage>();
                        this.messageMap[message.MessageType] = list;
                    }
                    list.Add(message);
                }
            }
        }  
    }
}
