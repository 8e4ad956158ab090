using System.Collections.Generic;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The view state of one activity (selection, expansion, run state and its own custom data),
    /// kept while the activity's UI is rebuilt so it can be restored.
    /// </summary>
    public class ActivityUIStateInfo
    {
        private Dictionary<string, object> customData = new Dictionary<string, object>();

        public ActivityUIStateInfo(IActivityUI activityUI)
        {
            this.IsSelected = activityUI.IsSelected;
            this.IsSelectionFocus = activityUI.IsSelectionFocus;
            this.IsExpanded = (activityUI is ICompositeActivityUI) ? ((ICompositeActivityUI)activityUI).IsExpanded : true;
            this.ExecutionState = activityUI.ExecutionState;
        }

        private ActivityUIStateInfo()
        {
        }

        public bool IsSelected { get; set; }

        public bool IsSelectionFocus { get; set; }

        public bool IsExpanded { get; set; }

        public ExecutionState ExecutionState { get; set; }

        public IDictionary<string, object> CustomData
        {
            get { return this.customData; }
        }

        public ActivityUIStateInfo Clone()
        {
            ActivityUIStateInfo copy = (ActivityUIStateInfo)this.MemberwiseClone();
            copy.customData = new Dictionary<string, object>(this.customData);
            return copy;
        }
    }
}
