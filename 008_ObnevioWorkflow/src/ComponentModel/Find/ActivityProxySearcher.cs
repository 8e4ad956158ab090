using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.Workflow;
using Obnevio.Workflow.UI;
using Obnevio.Workflow.UI.Adornments;


namespace Obnevio.Workflow.ComponentModel.Find
{
    /// <summary>
    /// object to perform search and use options.
    /// </summary>
    public class ActivityProxySearcher
    {
        /// <summary>
        /// A weak reference lets the searcher hold an activity without keeping it alive, so
        /// Activity can become null once the activity is collected.
        /// </summary>
        private WeakReference activity;
        private bool? foundByError;
        private bool? foundByName;
        private bool? foundByProperty;
        private string propertyName;


        /// <summary>
        /// Creates a new instance of the ActivityProxySearcher.
        /// </summary>
        public ActivityProxySearcher()
        {
        }
        /// <summary>
        /// Gets or Sets the Activity Proxy instance used to search
        /// </summary>
        public IActivityProxyEx Activity
        {
            get
            {
                if (this.activity != null && this.activity.IsAlive)
                {
                    return (IActivityProxyEx)this.activity.Target;
                }
                return null;
            }
            set
            {
                if (value == null)
                {
                    this.activity = null;
                }
                else
                {
                    this.activity = new WeakReference(value);
                }

            }
        }

        /// <summary>
        /// Determines if activity proxy meets the requirements of the search
        /// </summary>
        /// <param name="context">Find Context object used to define the search</param>
        /// <returns>True or False base on the search context</returns>
        public virtual bool IsMatch(FindContext context)
        {
            // The found flags are cleared on each call. A criterion that is switched off
            // stays unevaluated.
            this.foundByError = null;
            this.foundByName = null;
            this.foundByProperty = null;
            this.propertyName = null;
            if (context.IsOptionSet(FindOptions.FindByErrors))
            {
                // The activity must still be alive here, because a collected target makes Activity
                // null and this line throws.
                this.foundByError = !this.Activity.IsValid;
            }

            if (context.IsOptionSet(FindOptions.FindByName))
            {
                this.foundByName = this.CompareText(context, this.Activity.DisplayName, context.NameSearchText);
                if (this.foundByName.Value)
                {
                    this.propertyName = "DisplayName";
                }
            }

            if (context.IsOptionSet(FindOptions.FindByProperty))
            {
                // Description is tried only when Summary does not match, and propertyName is set
                // on either match.
                this.foundByProperty = this.CompareText(context, this.Activity.Description.Summary, context.PropertySearchText);
                if (this.foundByProperty.Value)
                {
                    this.propertyName = "Description";
                }
                if(!this.foundByProperty.Value)
                {
                    if(this.CompareText(context, this.Activity.Description.Description, context.PropertySearchText))
                    {
                        this.foundByProperty = true;
                        this.propertyName = "Description";
                    }
                }
            }

            if (context.IsOptionSet(FindOptions.ConjunctiveSearch))
            {
                // In a conjunctive search, a criterion that has never been evaluated counts as
                // true, so it does not block the match. In a disjunctive search it counts as
                // false.
                return (this.foundByError ?? true) && (this.foundByName ?? true) && (this.foundByProperty ?? true);
            }
            return (this.foundByError ?? false)
                || (this.foundByName ?? false)
                || (this.foundByProperty ?? false);
        }

        /// <summary>
        /// Selects activity during the search and determine if the search was based on properties or errors.
        /// </summary>
        /// <param name="document">Workflow document used to select activities on canvas</param>
        public virtual void SelectMatchedProperty(IWorkflowUIDocument document)
        {
            IActivityProxyEx activity = this.Activity;
            // The activity is selected only while it is still attached to a tree, either with a
            // parent or as its own root.
            if (activity != null && (activity.Parent != null || activity.RootActivity == activity))
            {
                DUIManagerBase.Instance.Form.Activate((IBackendItem)document);
                if (document != null && document.WorkflowUI != null && document.WorkflowUI.SelectionManager != null)
                {
                    document.WorkflowUI.SelectionManager.SelectActivity(activity, true);
                    IActivityUI activityUI = document.WorkflowUI.GetActivityUI(activity);
                    document.WorkflowUIControl.ScrollIntoView(activityUI, true);
                } 
                // A property match takes priority over an error match, so the error adornment
                // opens only when no property name was recorded.
                if (!string.IsNullOrEmpty(this.propertyName))
                {
                    ((IPropertySelector)DUIManagerBase.Instance.PropertiesViewer).SelectProperty(this.propertyName);
                    DUIManagerBase.Instance.CurrentDocument.Control.Focus();
                }
                else if (this.foundByError ?? false)
                {
                    this.SelectActivityErrorAdornment(document, activity);
                }
            }
        }

        /// <summary>
        /// Activate the validation adornments that are visible
        /// </summary>
        /// <param name="document">Workflow document used to select activities on canvas</param>
        /// <param name="activity">The activity proxy to select in the canvas</param>
        protected virtual void SelectActivityErrorAdornment(IWorkflowUIDocument document, IActivityProxyEx activity)
        {
            ((Control)(object)document.WorkflowUIControl).Focus();
            IActivityUI activityUI = document.WorkflowUI.GetActivityUI(activity);

            foreach (IActivityUIAdornment adornment in activityUI.Adornments)
            {
                if (adornment.Visible && adornment is ValidationAdornment)
                {
                    Rectangle rect = adornment.Bounds;
                    // The click goes to the centre of the adornment. For example, bounds of
                    // (10,20,30,40) give the point (25,40).
                    Point point = new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
                    adornment.HandleClick(point, MouseButtons.Left);
                }

            }
        }

        /// <summary>
        /// Compares text using the search context parameters
        /// </summary>
        /// <param name="context">Search context object</param>
        /// <param name="valueToSearch">string to compare</param>
        /// <param name="searchValue">string to use to search</param>
        /// <returns>True if input string contains the search value</returns>
        protected virtual bool CompareText(FindContext context, string valueToSearch, string searchValue)
        {
            if (context.IsOptionSet(FindOptions.UseRegEx))
            {
                return RegExUtility.IsMatch(valueToSearch, searchValue, context.IsOptionSet(FindOptions.MatchCase));
            }
            else
            {
                return this.StringContains(valueToSearch, searchValue, context.IsOptionSet(FindOptions.MatchCase));
            }
        }
        
        private bool StringContains(string input, string target, bool caseSensitive)
        {
            // Null text never matches, even when the search text is null too.
            if(input == null || target == null)
            {
                return false;
            }
            if(!caseSensitive)
            {
                // ToLower uses the current culture, so case-insensitive results can depend on the
                // user's locale.
                input = input.ToLower();
                target = target.ToLower();
            }
            return input.Contains(target);
        }
    }
}
