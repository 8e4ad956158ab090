/*
 * Summarises a workflow parameter collection as two comma-separated lists of names and lets the
 * user edit that collection in a ParametersDialog. Load walks the collection held in Value. It
 * puts InputFromWorkflow and InOut parameters in the input label and Output parameters in the
 * output label, and it runs again each time OnValueChanged fires. The link handler fills the
 * dialog from Value, the context activity and the read-only flag. On OK it writes a new collection
 * back to Value, but only when something differs.
 */
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Workflow.ComponentModel;
using Obnevio.Collections;

namespace Obnevio.Workflow.UI.Parameters
{
    /// <summary>
    /// Edit control for the parameters
    /// </summary>
    public partial class ParametersEditControl : Obnevio.UI.EditPanel.EditPanelControlBase
    {
        /// <summary>
        /// Create a new parameters edit control
        /// </summary>
        public ParametersEditControl()
        {
            InitializeComponent();
            // Both labels start with the parenthesised "none" text, so an empty or unset
            // collection reads the same before and after Load.
            uxInputParameters.Text = string.Format("({0})", Obnevio.Workflow.CommonWorkflowStrings.None);
            uxOutputParameters.Text = string.Format("({0})", Obnevio.Workflow.CommonWorkflowStrings.None);
        }

        #region Public Properties
        /// <summary>
        /// Returns the context instance as IActivityProxyEx for the dialog, or null when there is
        /// no context or the instance is some other type.
        /// </summary>
        private Obnevio.Workflow.ComponentModel.IActivityProxyEx ContextActivity
        {
            get
            {
                if (Context != null && Context.Instance is Obnevio.Workflow.ComponentModel.IActivityProxyEx)
                {
                    return (Obnevio.Workflow.ComponentModel.IActivityProxyEx)Context.Instance;
                }

                return null;
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Handle lots of changes
        /// </summary>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);

            // Rebuilds both summaries from the new value, so the labels follow edits made through
            // the dialog or anywhere else.
            Load();
        }

        /// <summary>
        /// Load the value into the control
        /// </summary>
        public override void Load()
        {
            // Value is cast directly, so it must be a ParameterCollection or null; null leaves
            // both builders empty and both labels show the "none" text.
            Obnevio.Workflow.ComponentModel.ParameterCollection args = (Obnevio.Workflow.ComponentModel.ParameterCollection)Value;

            StringBuilder workflowParametersBuilder = new StringBuilder();
            StringBuilder activityWorkflowOutputBuilder = new StringBuilder();

            if (args != null)
            {
                foreach (Obnevio.Workflow.ComponentModel.IWorkflowParameter param in args)
                {
                    // Parameters with any other style go in neither list. Example: A as
                    // InputFromWorkflow, B as Output and C as InOut give inputs "A, C" and outputs
                    // "B".
                    if (param.Style == Obnevio.Workflow.ComponentModel.ParameterStyle.InputFromWorkflow || 
                        param.Style == Obnevio.Workflow.ComponentModel.ParameterStyle.InOut)
                    {
                        // The separator is added only after the builder already holds a name, so
                        // the list never starts with a comma.
                        if (workflowParametersBuilder.Length > 0)
                        {
                            workflowParametersBuilder.Append(", ");
                        }

                        workflowParametersBuilder.Append(param.TokenName);
                    }
                    else if (param.Style == Obnevio.Workflow.ComponentModel.ParameterStyle.Output)
                    {
                        if (activityWorkflowOutputBuilder.Length > 0)
                        {
                            activityWorkflowOutputBuilder.Append(", ");
                        }

                        activityWorkflowOutputBuilder.Append(param.TokenName);
                    }
                }
            }

            // An empty list falls back to the same parenthesised "none" text the constructor sets.
            uxInputParameters.Text = workflowParametersBuilder.Length > 0 ? workflowParametersBuilder.ToString() : string.Format("({0})", Obnevio.Workflow.CommonWorkflowStrings.None);
            uxOutputParameters.Text = activityWorkflowOutputBuilder.Length > 0 ? activityWorkflowOutputBuilder.ToString() : string.Format("({0})", Obnevio.Workflow.CommonWorkflowStrings.None);
        }

        /// <summary>
        /// Save the control back out
        /// </summary>
        public override void Save()
        {
            // Edits are committed by the link handler assigning Value, so nothing is copied back
            // here.
            return;
        }
        #endregion

        #region Event Handler
        /// <summary>
        /// Link label to the Activity Workflow Parameters dialog
        /// </summary>
        private void HandleViewWorkflowParameters(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (ParametersDialog dialog = new ParametersDialog())
            {
                // data may be null; the token flag is then passed to the dialog as false.
                Obnevio.Workflow.ComponentModel.ParameterCollection data = (Obnevio.Workflow.ComponentModel.ParameterCollection)Value;
                dialog.Parameters = data;
                dialog.SetOutputValuesViaTokens = data != null && data.SetOutputValuesViaTokens;
                dialog.ContextActivity = this.ContextActivity;
                dialog.ReadOnly = this.ReadOnly;
                // Only OK commits; Cancel or closing the dialog leaves Value untouched.
                if (dialog.ShowDialogRtl(this) == DialogResult.OK)
                {
                    ReadOnlyCollection<Obnevio.Workflow.ComponentModel.IWorkflowParameter> newParameters = dialog.Parameters;
                    // A new collection is assigned when there was none, or when the token flag or
                    // the parameter contents differ. Pressing OK with no edits to an existing
                    // collection therefore raises no value change.
                    if (data == null || data.SetOutputValuesViaTokens != dialog.SetOutputValuesViaTokens ||
                        !new List<Obnevio.Workflow.ComponentModel.IWorkflowParameter>(data).HasSameContents(newParameters, true))
                    {
                        // The dialog's list is wrapped in a fresh collection rather than changing
                        // data in place.
                        this.Value = new Obnevio.Workflow.ComponentModel.ParameterCollection(newParameters, dialog.SetOutputValuesViaTokens);
                    }
                }
            }
        }
        #endregion
    }
}
