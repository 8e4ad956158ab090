/*
 * Selection contract for the canvas: one focused activity plus a set of selected ones, with an
 * event when either changes. Select methods accept either UI objects or proxies, and
 * SuspendChangedEvents and ResumeChangedEvents bracket batch changes.
 */
using System;
using System.Collections.ObjectModel;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IActivitySelector
    {
        event EventHandler SelectionFocusChanged;
        event EventHandler SelectedActivitiesChanged;

        IActivityUI SelectionFocus { get; }

        ReadOnlyCollection<IActivityUI> SelectedActivities { get; }

        void SelectActivity(IActivityUI activityToSelect, bool deselectOthers);

        void SelectActivity(IActivityProxyEx activityToSelect, bool deselectOthers);

        void SelectActivities(ReadOnlyCollection<IActivityProxyEx> activitiesToSelect, IActivityProxyEx activityToGetFocus);

        void SelectActivities(ReadOnlyCollection<IActivityUI> activitiesToSelect, IActivityUI activityToGetFocus);

        void SelectAllActivities();

        void DeselectActivity(IActivityUI activity);

        void DeselectAllActivities();

        void SuspendChangedEvents();

        void ResumeChangedEvents();
    }
}
