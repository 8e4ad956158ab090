using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Project;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Manages the selection of and focus on activities in the UI.
    /// </summary>
    public class CanvasSelectionManager : IActivitySelector, IDisposable
    {
        #region Fields

        /// <summary>
        /// The canvas upon which the activities are drawn.
        /// </summary>
        private ICanvasUI canvas;

        /// <summary>
        /// The activity where the focus is set (usually for scrolling).
        /// </summary>
        private IActivityUI selectionFocus;

        /// <summary>
        /// The activities that are currently selected.
        /// </summary>
        private List<IActivityUI> selectedActivities = new List<IActivityUI>();

        /// <summary>
        /// Indicates whether to suppress the SelectedActivitiesChanged event.
        /// </summary>
        private bool suppressSelectedActivitiesChangedEvent;

        /// <summary>
        /// The number of times SuspendChangedEvents method is called. Every SuspendChangedEvents
        /// call needs to have a matching ResumeChangedEvents call.
        /// </summary>
        private int suspendChangedEvents;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CanvasSelectionManager"/> class.
        /// </summary>
        /// <param name="canvas">The canvas upon which the activities are drawn.</param>
        public CanvasSelectionManager(ICanvasUI canvas)
        {
            this.canvas = canvas;
        }

        #endregion Constructors

        #region Events

        /// <summary>
        /// Occurs when the selection focus has changed from one activity to another.
        /// </summary>
        public event EventHandler SelectionFocusChanged;

        /// <summary>
        /// Occurs when the selected activities have changed based on selection or deselection.
        /// </summary>
        public event EventHandler SelectedActivitiesChanged;

        #endregion Events

        #region Property Wrappers

        /// <summary>
        /// Gets the activity that has the focus.
        /// </summary>
        public IActivityUI SelectionFocus
        {
            get { return selectionFocus; }
            // The old focus is told of the change before the new one, and the event is raised only
            // when the focus really changes.
            private set
            {
                if (selectionFocus != value)
                {
                    IActivityUI oldFocus = selectionFocus;
                    selectionFocus = value;

                    if (oldFocus != null) { oldFocus.OnIsSelectionFocusChanged(); }
                    if (selectionFocus != null) { selectionFocus.OnIsSelectionFocusChanged(); }

                    OnSelectionFocusChanged();
                }
            }
        }

        /// <summary>
        /// Gets the activities that are currently selected.
        /// </summary>
        public ReadOnlyCollection<IActivityUI> SelectedActivities
        {
            get { return selectedActivities.AsReadOnly(); }
        }

        #endregion Property Wrappers

        #region Methods

        /// <summary>
        /// Selects the specified activity.
        /// </summary>
        /// <param name="activityToSelect">The activity to select.</param>
        /// <param name="deselectOthers">Indicates whether to deselect all others.</param>
        public void SelectActivity(IActivityProxyEx activityToSelect, bool deselectOthers)
        {
            IActivityUI activityUIToSelect = canvas.GetActivityUI(activityToSelect);

            if (activityUIToSelect != null)
            {
                SelectActivity(activityUIToSelect, deselectOthers);
            }
        }

        /// <summary>
        /// Selects the specified activity.
        /// </summary>
        /// <param name="activityToSelect">The activity to select.</param>
        /// <param name="deselectOthers">Indicates whether to deselect all others.</param>
        public void SelectActivity(IActivityUI activityToSelect, bool deselectOthers)
        {
            if (activityToSelect == null)
            {
                throw new ArgumentNullException("activityToSelect");
            }

            // Focus is set before the activity is added to the selection, so the activity already
            // has focus when its SelectedChanged notification is raised.
            SelectionFocus = activityToSelect;
            SelectActivity(activityToSelect);

            // Deselect everything the other activities since 'deselectOthers' argument is true.
            if (deselectOthers && selectedActivities.Count > 1)
            {
                foreach (IActivityUI otherActivity in canvas.GetAllActivities())
                {
                    if (otherActivity != activityToSelect) { DeselectActivity(otherActivity); }
                }
            }
        }

        /// <summary>
        /// Selects all activities in the UI.
        /// </summary>
        public void SelectAllActivities()
        {
            // Add all accessible (i.e. no collapsed ancestors) activities to the selection.
            List<IActivityUI> activitiesToSelect = new List<IActivityUI>();
            foreach (IActivityUI activity in canvas.GetAllActivities())
            {
                // Activities hidden inside collapsed ancestors are left out. Selecting them would
                // expand their ancestors (see the private SelectActivity).
                if (!activity.IsAncestorCollapsed) { activitiesToSelect.Add(activity); }
            }
            
            SelectActivities(activitiesToSelect.AsReadOnly(), null);
        }

        /// <summary>
        /// Selects the specified activities and sets the focus to the specified activity.        
        ///  </summary>
        /// <param name="activitiesToSelect">The activities to select.</param>
        /// <param name="activityToGetFocus">The activity to set the focus to.</param>
        public void SelectActivities(ReadOnlyCollection<IActivityProxyEx> activitiesToSelect, IActivityProxyEx activityToGetFocus)
        {
            List<IActivityUI> activityUIsToSelect = new List<IActivityUI>();
            IActivityUI activityUIToGetFocus = null;
            IActivityUI activityUIToSelect;
            foreach (IActivityProxyEx activity in activitiesToSelect)
            {
                // The result is added without a null check, so each proxy passed in is expected to
                // have a UI on this canvas.
                activityUIToSelect = canvas.GetActivityUI(activity);
                activityUIsToSelect.Add(activityUIToSelect);
                if (activity == activityToGetFocus)
                {
                    activityUIToGetFocus = activityUIToSelect;
                }
            }

            SelectActivities(activityUIsToSelect.AsReadOnly(), activityUIToGetFocus);
        }


        /// <summary>
        /// Selects the specified activities and sets the focus to the specified activity.        
        ///  </summary>
        /// <param name="activitiesToSelect">The activities to select.</param>
        /// <param name="activityToGetFocus">The activity to set the focus to.</param>
        public void SelectActivities(ReadOnlyCollection<IActivityUI> activitiesToSelect, IActivityUI activityToGetFocus)
        {
            // We will set this flag to true while selecting and deselecting the activities to
            // avoid raising the SelectedActivitiesChanged events multiple times and raise it
            // only once all the selections/deselections are complete +/- change of focus
            suppressSelectedActivitiesChangedEvent = true;

            // Deselect everything else.
            DeselectAllActivities();

            // The null check runs after the current selection has already been cleared. An empty
            // list with no focus just leaves everything deselected and returns early.
            if (activitiesToSelect == null)
            {
                throw new ArgumentNullException("activitiesToSelect");
            }

            if (activityToGetFocus == null)
            {
                if (activitiesToSelect.Count > 0) // null is passed in on 'Select All'
                {
                    activityToGetFocus = activitiesToSelect[0];
                }
                else
                {
                    // Nothing to select. Shortcircuit.
                    return;
                }
            }

            foreach (IActivityUI activity in activitiesToSelect)
            {
                SelectActivity(activity);
            }

            // The focus activity is selected even if it is not in the list.
            SelectActivity(activityToGetFocus);
            SelectionFocus = activityToGetFocus;

            if (activityToGetFocus != null)
            {
                canvas.Container.ScrollIntoView(activityToGetFocus);
            }

            suppressSelectedActivitiesChangedEvent = false;
            OnSelectedActivitiesChanged();
        }

        /// <summary>
        /// Deselects the specified activity.
        /// </summary>
        /// <param name="activity">The activity to deselect.</param>
        public void DeselectActivity(IActivityUI activity)
        {
            if (selectedActivities.Contains(activity))
            {
                if (SelectionFocus == activity)
                {
                    // Focus moves back to the nearest earlier activity that is still selected.
                    // This relies on some other selected activity being reachable by going
                    // backwards; otherwise the loop does not end.
                    if (selectedActivities.Count >= 2)
                    {
                        IActivityUI previous = activity;
                        do
                        {
                            previous = canvas.GetNextActivity(previous, ActivityNavigationType.PreviousActivity);
                        }
                        while (!previous.IsSelected);
                        SelectionFocus = previous;
                    }
                    else
                    {
                        SelectionFocus = null;
                    }
                }
                selectedActivities.Remove(activity);

                // Raise IActivityProxy.SelectedChanged event
                if (!activity.SuppressPropertyChangedNotifications) { activity.OnSelectedChanged(); }

                OnSelectedActivitiesChanged();
            }
        }

        /// <summary>
        /// Deselects all activities in the UI.
        /// </summary>
        public void DeselectAllActivities()
        {
            suppressSelectedActivitiesChangedEvent = true;
            // Clearing focus first means DeselectActivity never has to search for another activity
            // to take the focus.
            SelectionFocus = null;

            // We need to make a copy since the selectedActivities might be changed during while iterating.
            // Be careful here, since this is not a deep copy.
            foreach (IActivityUI activity in selectedActivities.ToArray())
            {
                DeselectActivity(activity);
            }

            // The flag is cleared unconditionally, including when this is called from
            // SelectActivities, so SelectActivities raises its own event only at the end.
            suppressSelectedActivitiesChangedEvent = false;
            OnSelectedActivitiesChanged();
        }

        /// <summary>
        /// Temporarily removes event handlers to avoid excessive firing of events as
        /// large amounts of data is changed. ResumeChangedEvents should always be called
        /// after a matching call to this method.
        /// </summary>
        public void SuspendChangedEvents()
        {
            suspendChangedEvents++;
        }

        /// <summary>
        /// Restores temporarily removed event handlers to a working state. This method
        /// can be called after SuspendChangedEvents has been called.
        /// </summary>
        public void ResumeChangedEvents()
        {
            suspendChangedEvents--;
            // The count is clamped at zero so extra Resume calls do not underflow, and both events
            // are raised once suspension ends, whether or not anything changed.
            if (suspendChangedEvents <= 0)
            {
                suspendChangedEvents = 0;
                OnSelectionFocusChanged();
                OnSelectedActivitiesChanged();
            }
        }

        #endregion Methods

        #region IDisposable Members

        /// <summary>
        /// Performs memory cleanup.
        /// </summary>
        public virtual void Dispose()
        {
            canvas = null;
            selectedActivities = null;
            selectionFocus = null;
        }

        #endregion IDisposable Members

        #region Protected Methods

        /// <summary>
        /// Returns whether changed events are temporarily removed  to avoid excessive
        /// firing of events as large amounts of data is changed.
        /// </summary>
        /// <returns>True if the event handler is removed.</returns>
        protected bool AreChangedEventsSuspended()
        {
            return suspendChangedEvents > 0;
        }

        /// <summary>
        /// Raises the OnSelectionFocusChanged event.
        /// </summary>
        protected virtual void OnSelectionFocusChanged()
        {
            if(!AreChangedEventsSuspended())
            {
                if(SelectionFocusChanged != null)
                {
                    SelectionFocusChanged(this, EventArgs.Empty);
                }
            }           
        }

        /// <summary>
        /// Raises the OnSelectedActivitiesChanged event.
        /// </summary>
        protected virtual void OnSelectedActivitiesChanged()
        {
            // The status message is refreshed on every call, even when the event itself is
            // suppressed.
            BaseProject.SetStatusMessage();
            if (suppressSelectedActivitiesChangedEvent || AreChangedEventsSuspended())
            {
                return;
            }

            if (SelectedActivitiesChanged != null) {                
                SelectedActivitiesChanged(this, EventArgs.Empty);
            }
        }
        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Selects the specified activity.
        /// </summary>
        /// <param name="activity">The activity to select.</param>
        /// <returns>True if the activity gets selected, false if it is already selected.</returns>
        private bool SelectActivity(IActivityUI activity)
        {
            if (!selectedActivities.Contains(activity))
            {
                selectedActivities.Add(activity);

                // Raise IActivityProxy.SelectedChanged event
                if (!activity.SuppressPropertyChangedNotifications) { activity.OnSelectedChanged(); }

                OnSelectedActivitiesChanged();

                // Selecting an activity inside collapsed ancestors expands the collapsed ones,
                // walking up to the nearest ancestor that is expanded and has no collapsed
                // ancestors.
                if (activity.IsAncestorCollapsed)
                {
                    ICompositeActivityUI parent = activity.Parent;
                    while (parent != null && (!parent.IsExpanded || parent.IsAncestorCollapsed))
                    {
                        if (!parent.IsExpanded) { parent.IsExpanded = true; }
                        parent = parent.Parent;
                    }
                }

                return true;
            }
            return false;
        }

        #endregion Private Methods
    }
}
