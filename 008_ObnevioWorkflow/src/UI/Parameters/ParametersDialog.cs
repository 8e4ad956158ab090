/*
 * Hosts two ParametersControl grids side by side in a dialog, one for a workflow's input
 * parameters and one for its output parameters. InitializeComponent builds the layout, and the
 * constructor then adds each grid to its panel and wires its events. The Parameters setter splits
 * an incoming collection between the grids, and the getter merges them back, folding each recorded
 * input rename into that input's SourceNames. Edits in the input grid flow into the output grid:
 * renames rewrite tokens inside output values, and add, remove, type or multivalue changes refresh
 * the input tokens offered to outputs. A checkbox switches outputs to one token per output, named
 * after it, and asks before discarding existing values once the dialog has been shown.
 */
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Obnevio.Workflow.UI.Parameters
{
    public class ParametersDialog : AbstractDialogForm
    {
        private ParametersControl uxInputParameters;
        private ParametersControl uxOutputParameters;
        /// <summary>
        /// Maps an input's current name to the name it had before its first rename in this dialog.
        /// Entries are re-keyed on each rename, so a chain A to B to C leaves only C mapped to A.
        /// </summary>
        private Dictionary<string, string> nameChanges = new Dictionary<string, string>();
        /// <summary>
        /// Set in OnShown, so the value-loss warning appears only for user clicks and not when a
        /// caller sets SetOutputValuesViaTokens before showing the dialog.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// Stops the checkbox handler from acting again when it unchecks the box itself after the
        /// user declines the warning.
        /// </summary>
        private bool cancellingCheckChanged;

        private System.ComponentModel.IContainer components;
        private Button uxHelpButton;
        private Button uxCancel;
        private Button uxOK;
        private Button uxAddInput;
        private Button uxRemoveInput;
        private Button uxAddFrom;
        private CheckBox uxShowSources;
        private Panel uxInputContainer;
        private Panel uxOutputContainer;
        private Button uxAddOutput;
        private Button uxRemoveOutput;
        private RtlSplitContainer uxContainer;
        private Label uxOutputLabel;
        private Label uxInputLabel;
        private Label uxNoInputParameters;
        private Label uxNoOutputParameters;
        private CheckBox uxSetOutputValuesViaTokens;

        /// <summary>
        /// Constructor
        /// </summary>
        public ParametersDialog()
        {
            // Must run first: it creates the panels and placeholder labels that the grids below
            // are added to.
            InitializeComponent();

            uxInputParameters = new ParametersControl();
            uxInputParameters.Dock = DockStyle.Fill;
            uxInputParameters.Purpose = ParametersControl.ConfigureWhat.InputParameters;
            uxInputParameters.SelectionChanged += InputParameters_SelectionChanged;
            uxInputParameters.ValueChanged += InputParameters_ValueChanged;
            uxInputParameters.ValidateName += InputParameters_ValidateName;
            uxInputParameters.KeyUp += InputParameters_KeyUp;
            uxInputContainer.Controls.Add(uxInputParameters);

            uxOutputParameters = new ParametersControl();
            uxOutputParameters.Dock = DockStyle.Fill;
            uxOutputParameters.Purpose = ParametersControl.ConfigureWhat.OutputParameters;
            uxOutputParameters.SelectionChanged += OutputParameters_SelectionChanged;
            uxOutputParameters.CustomizeTokens += OutputParameters_CustomizeTokens;
            uxOutputParameters.ValueChanged += OutputParameters_ValueChanged;
            uxOutputParameters.ValidateName += OutputParameters_ValidateName;
            uxOutputParameters.KeyUp += OutputParameters_KeyUp;
            uxOutputContainer.Controls.Add(uxOutputParameters);

            // The placeholder labels were added to the panels before the docked grids, so they are
            // raised to cover the grid whenever they are visible.
            uxNoInputParameters.BringToFront();
            uxNoOutputParameters.BringToFront();
        }

        /// <summary>
        /// The getter reads from the input grid. The setter assigns to both grids so they share one
        /// context. Token generation and name validation dereference this value, so it needs to be
        /// set before the user edits.
        /// </summary>
        public IActivityProxyEx ContextActivity
        {
            get { return uxInputParameters.ContextActivity; }
            set
            {
                uxInputParameters.ContextActivity = value;
                uxOutputParameters.ContextActivity = value;
            }
        }

        /// <summary>
        /// Returns the inputs followed by the unchanged outputs. For a renamed input, the
        /// pre-rename name is added to its SourceNames. Example: Old renamed to New gives
        /// nameChanges[New] = Old, so the returned New parameter also lists Old as a source. The
        /// HashSet stops repeated reads from adding the name twice, but the input objects are
        /// modified in place.
        /// </summary>
        public ReadOnlyCollection<IWorkflowParameter> Parameters
        {
            get
            {
                List<IWorkflowParameter> parameters = new List<IWorkflowParameter>();

                foreach (IWorkflowParameter inputParam in uxInputParameters.Parameters)
                {
                    HashSet<string> sources = new HashSet<string>(inputParam.SourceNames);
                    // Renames whose first recorded name is the default new-input name add no
                    // source, because such a row did not exist before the dialog opened.
                    if (nameChanges.ContainsKey(inputParam.TokenName)
                        && nameChanges[inputParam.TokenName] != Resources.Parameters_NewInput)
                    {
                        sources.Add(nameChanges[inputParam.TokenName]);
                    }
                    inputParam.SourceNames = sources.ToArray();
                    parameters.Add(inputParam);
                }

                parameters.AddRange(uxOutputParameters.Parameters);

                return parameters.AsReadOnly();
            }
            set
            {
                // A null collection leaves both grids empty rather than keeping their earlier
                // rows.
                if (value != null)
                {
                    uxInputParameters.Parameters = value.ExtractInputParameters(true, false);
                    uxOutputParameters.Parameters = value.ExtractOutputParameters();
                }
                else
                {
                    ReadOnlyCollection<IWorkflowParameter> emptyCollection = new ReadOnlyCollection<IWorkflowParameter>(new List<IWorkflowParameter>());
                    uxInputParameters.Parameters = emptyCollection;
                    uxOutputParameters.Parameters = emptyCollection;
                }

                // Each placeholder shows only when its grid has no visible rows.
                uxNoInputParameters.Visible = (uxInputParameters.VisibleRowCount == 0);
                uxNoOutputParameters.Visible = (uxOutputParameters.VisibleRowCount == 0);
            }
        }

        public bool SetOutputValuesViaTokens
        {
            get { return this.uxSetOutputValuesViaTokens.Checked; }
            set { this.uxSetOutputValuesViaTokens.Checked = value; }
        }

        /// <summary>
        /// Pushes the read-only state to both grids and their buttons. The remove buttons also need
        /// a selected row. In read-only mode OK is hidden and Cancel is relabeled Close. The
        /// placeholder texts are replaced only when entering read-only mode.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            base.OnReadOnlyChanged();
            uxInputParameters.ReadOnly = ReadOnly;

            uxAddInput.Enabled = !ReadOnly;
            uxRemoveInput.Enabled = (uxInputParameters.SelectedParameter != null) && !ReadOnly;

            uxOutputParameters.ReadOnly = ReadOnly;
            uxSetOutputValuesViaTokens.Enabled = !ReadOnly;

            uxAddOutput.Enabled = !ReadOnly;
            uxRemoveOutput.Enabled = (uxOutputParameters.SelectedParameter != null) && !ReadOnly;

            uxAddFrom.Enabled = !ReadOnly;

            uxOK.Visible = !ReadOnly;

            uxCancel.Text = ReadOnly ? Workflow.Resources.Button_Close : Workflow.Resources.Button_Cancel;

            if (ReadOnly)
            {
                uxNoInputParameters.Text = Workflow.Resources.NoInputParameters;
                uxNoOutputParameters.Text = Workflow.Resources.NoOutputParameters;
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Set only after the form is first displayed. Any property setup done earlier does not
            // trigger the warning in uxSetOutputValuesInWF_CheckedChanged.
            initialized = true;
        }

        /// <summary>
        /// Delete goes through the remove button's click handler, so it removes the same selected
        /// row as a button click.
        /// </summary>
        private void InputParameters_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                uxRemoveInput.PerformClick();
            }
        }

        private void OutputParameters_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Delete)
            {
                uxRemoveOutput.PerformClick();
            }
        }

        /// <summary>
        /// Keeps the remove button in step with the selection, using the same rule as
        /// OnReadOnlyChanged.
        /// </summary>
        private void InputParameters_SelectionChanged(object sender, EventArgs e)
        {
            uxRemoveInput.Enabled = (uxInputParameters.SelectedParameter != null) && !ReadOnly;
        }

        private void OutputParameters_SelectionChanged(object sender, EventArgs e)
        {
            uxRemoveOutput.Enabled = (uxOutputParameters.SelectedParameter != null) && !ReadOnly;
        }

        /// <summary>
        /// Names are gathered from both grids because inputs and outputs share one namespace,
        /// matched case-insensitively. The new row's name is placed in edit mode at once. The
        /// output grid then refreshes because inputs are offered to outputs as tokens through
        /// OutputParameters_CustomizeTokens.
        /// </summary>
        private void uxAddInput_Click(object sender, EventArgs e)
        {
            uxNoInputParameters.Visible = false;

            // get a new name
            List<string> allNames = new List<string>();
            allNames.AddRange(uxInputParameters.GetParameterNames(null));
            allNames.AddRange(uxOutputParameters.GetParameterNames(null));

            string newName = Resources.Parameters_NewInput.Uniquify(allNames, false, true, true, StringComparison.CurrentCultureIgnoreCase);

            // add a new row
            WorkflowUserParameter newParam = new WorkflowUserParameter(newName,
                new string[] { string.Empty }, false, TokenMetaTypes.String, new string[] { });
            uxInputParameters.AddParameter(newParam, true);

            uxInputParameters.Focus();

            // enable the user to edit the new row's name
            uxInputParameters.EditTokenName(null);

            uxOutputParameters.RefreshTokens();
        }

        /// <summary>
        /// Refreshing the output grid's tokens drops the removed input from the tokens outputs can
        /// pick.
        /// </summary>
        private void uxRemoveInput_Click(object sender, EventArgs e)
        {
            uxInputParameters.RemoveParameter(uxInputParameters.SelectedParameter);
            uxNoInputParameters.Visible = (uxInputParameters.VisibleRowCount == 0);
            uxOutputParameters.RefreshTokens();
        }

        /// <summary>
        /// Follows the same naming and edit steps as uxAddInput_Click. No token refresh is needed
        /// because outputs are not offered as tokens.
        /// </summary>
        private void uxAddOutput_Click(object sender, EventArgs e)
        {
            uxNoOutputParameters.Visible = false;

            // get a new name
            List<string> allNames = new List<string>();
            allNames.AddRange(uxInputParameters.GetParameterNames(null));
            allNames.AddRange(uxOutputParameters.GetParameterNames(null));

            string newName = Resources.Parameters_NewOutput.Uniquify(allNames, false, true, true, StringComparison.CurrentCultureIgnoreCase);

            // add a new row
            WorkflowUserParameter newParam = new WorkflowUserParameter(newName,
                new string[] { string.Empty }, false, TokenMetaTypes.String, true);
            uxOutputParameters.AddParameter(newParam, true);

            uxOutputParameters.Focus();

            // enable the user to edit the new row's name
            uxOutputParameters.EditTokenName(null);
        }

        private void uxRemoveOutput_Click(object sender, EventArgs e)
        {
            uxOutputParameters.RemoveParameter(uxOutputParameters.SelectedParameter);
            uxNoOutputParameters.Visible = (uxOutputParameters.VisibleRowCount == 0);
        }

        private void uxShowSources_CheckedChanged(object sender, EventArgs e)
        {
            uxInputParameters.ShowSources = uxShowSources.Checked;
        }

        /// <summary>
        /// Handles edits in the input grid by column. A rename is recorded in nameChanges and
        /// rewritten inside every output value. A changed multivalue flag or token type only
        /// refreshes the output grid's tokens.
        /// </summary>
        private void InputParameters_ValueChanged(object sender, ParametersControl.ValueChangedEventArgs e)
        {
            if (e.ColumnName == "uxNameColumn" && (string)e.OldValue != (string)e.NewValue)
            {
                // add it to the record of the name change
                String firstOldName = nameChanges.GetValue((string)e.OldValue, (string)e.OldValue);
                // GetValue falls back to the old name itself, so the first rename records it as
                // the original. Later renames carry that original forward, and the old key is
                // removed so the map holds one entry per renamed input.
                nameChanges[(string)e.NewValue] = firstOldName;
                nameChanges.Remove((string)e.OldValue);

                // change the name in all parameters
                foreach (IWorkflowParameter outputParam in uxOutputParameters.Parameters)
                {
                    // renaming activity is irrelevant, so we pass null
                    string[] updatedTokenValues;
                    bool somethingUpdated = false;
                    // Each element of the output's value array is rewritten separately. Elements
                    // without the old token are copied unchanged.
                    updatedTokenValues = new string[outputParam.Value.Length];
                    for (int i = 0; i < outputParam.Value.Length; i++)
                    {
                        string valueWithNewToken;
                        if (ActivityTokenUtil.UpdateNameOfTokens(
                            outputParam.Value[i], (string)e.OldValue, (string)e.NewValue,
                            TokenRenamedPart.TokenName, null, out valueWithNewToken, null))
                        {
                            somethingUpdated = true;
                            updatedTokenValues[i] = valueWithNewToken;
                        }
                        else
                        {
                            updatedTokenValues[i] = outputParam.Value[i];
                        }
                    }
                    // Only outputs that actually contained the renamed token are written back and
                    // redrawn. The cast requires outputs to be WorkflowUserParameter instances.
                    if (somethingUpdated)
                    {
                        ((WorkflowUserParameter)outputParam).Value = updatedTokenValues;
                        uxOutputParameters.UpdateParameter(outputParam);
                    }
                }

                uxOutputParameters.RefreshTokens();
            }
            else if (e.ColumnName == "uxMultivaluedColumn" && (bool)e.OldValue != (bool)e.NewValue)
            {
                uxOutputParameters.RefreshTokens();
            }
            else if (e.ColumnName == "uxTokenTagsColumn" && (TokenMetaTypes)e.OldValue != (TokenMetaTypes)e.NewValue)
            {
                // When an input param that is a Dataset or Completed Activity Overview is used as an output param, special UI
                // logic must occur. Refresh the tokens in order to properly display the correct UI.
                uxOutputParameters.RefreshTokens();
            }
        }

        /// <summary>
        /// In token mode, renaming an output replaces its value with a single token built from the
        /// new name. This keeps the one-token-per-output mapping that
        /// uxSetOutputValuesInWF_CheckedChanged sets up.
        /// </summary>
        private void OutputParameters_ValueChanged(object sender, ParametersControl.ValueChangedEventArgs e)
        {
            if (e.ColumnName == "uxNameColumn" && (string)e.OldValue != (string)e.NewValue
                && uxSetOutputValuesViaTokens.Checked)
            {
                string valueToken = TokenParser.CreateToken(e.Parameter.Name);
                ((WorkflowUserParameter)e.Parameter).Value = new string[] { valueToken };
                uxOutputParameters.UpdateParameter(e.Parameter);
            }
        }

        /// <summary>
        /// Adjusts the token list offered to output values so it includes a group holding the
        /// current input parameters.
        /// </summary>
        private void OutputParameters_CustomizeTokens(object sender, RequestEventArgs<TokenCollection> e)
        {
            TokenData inputParametersTokenData = null;
            foreach (TokenData tokenData in e.Value)
            {
                if (tokenData.DisplayName == CommonWorkflowTokens.InputParametersTokenItems)
                {
                    inputParametersTokenData = tokenData;
                    break;
                }
            }

            // If the group is missing and inputs exist, the collection is rebuilt with a new group
            // placed right after the global tokens group. Without a global group, nothing is
            // inserted and the block below is skipped.
            if (inputParametersTokenData == null && uxInputParameters.Parameters.Count > 0)
            {
                List<TokenData> newTokenData = new List<TokenData>();
                foreach (TokenData tokenData in e.Value)
                {
                    newTokenData.Add(tokenData);
                    if (inputParametersTokenData == null && tokenData.DisplayName == CommonWorkflowTokens.GlobalTokenItems)
                    {
                        inputParametersTokenData = new TokenData(ContextActivity, CommonWorkflowTokens.InputParametersTokenItems);
                        newTokenData.Add(inputParametersTokenData);
                    }
                }
                e.Value = new TokenCollection(newTokenData);
            }

            // The group is emptied and refilled with one token per current input. With no inputs,
            // an existing group is left empty.
            if (inputParametersTokenData != null)
            {
                inputParametersTokenData.ManagedTokens.Clear();

                foreach (IWorkflowParameter param in uxInputParameters.Parameters)
                {
                    Token paramToken = param.GenerateInputToken(ContextActivity.SafeName);
                    inputParametersTokenData.ManagedTokens.Add(paramToken);
                }
            }
        }

        /// <summary>
        /// Switches outputs between free values and tokens, warning first when checking the box
        /// would overwrite existing values.
        /// </summary>
        private void uxSetOutputValuesInWF_CheckedChanged(object sender, EventArgs e)
        {
            if (cancellingCheckChanged)
            {
                return; // user has elected to cancel, so just reset to false and return.
            }
            // If the user has chosen to set output values via tokens and has existing tokens that aren't 1:1 tokens,
            // then remind them that the changes may result in loss of info.
            if (uxSetOutputValuesViaTokens.Checked && initialized)
            {
                // An output counts as losing data if it has a non-empty value other than exactly
                // one token of its own name. Example: output Total with value {x} triggers the
                // warning; with only the Total token it does not.
                bool foundSomeOutputValues = false;
                foreach (IWorkflowParameter outputParam in uxOutputParameters.Parameters)
                {
                    // if we find existing output that doesn't match that token.. prompt the user!
                    if (outputParam.Value != null && !outputParam.Value.OnlyHasEmptyValues())
                    {
                        // if there is only 1 value, and its the same as the token, its ok
                        if (outputParam.Value.Length == 1 && outputParam.Value[0] == TokenParser.CreateToken(outputParam.Name))
                        {
                            // this value is fine
                            continue;
                        }

                        foundSomeOutputValues = true;
                        break;
                    }
                }

                if (foundSomeOutputValues)
                {
                    DialogResult result = RtlMessageBox.Show(this,
                        Resources.Parameters_OutputValueLossWarning, Resources.Parameters_OutputValueLossWarningTitle,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    if (result != (DialogResult.Yes))
                    {
                        // Unchecking sets off this handler again. The flag makes that nested call
                        // return at once, so the outputs keep their values.
                        cancellingCheckChanged = true;
                        uxSetOutputValuesViaTokens.Checked = false;
                        cancellingCheckChanged = false;
                        return; // no change in action was taken
                    }
                }
            }

            // The value column is hidden before the values are replaced so the rebuilt rows are
            // not shown with values.
            if (uxSetOutputValuesViaTokens.Checked)
            {
                uxOutputParameters.ShowValues = false;
            }

            // go through the output parameters and translate any values to a 1:1 token mapping, or
            // strip out those values (when setting = false)
            List<IWorkflowParameter> updatedParms = new List<IWorkflowParameter>();
            // Every output gets a one-element value: its own name token when checked, or an empty
            // string when unchecked. Unchecking therefore clears all output values without a
            // prompt. Clone produces new parameter objects instead of changing the originals.
            foreach (IWorkflowParameter outputParam in uxOutputParameters.Parameters)
            {
                string valueWithNewToken = SetOutputValuesViaTokens ? TokenParser.CreateToken(outputParam.Name) : String.Empty;
                updatedParms.Add(outputParam.Clone("Value", new string[] { valueWithNewToken }));
            }

            uxOutputParameters.Parameters = updatedParms.AsReadOnly();
            if (!uxSetOutputValuesViaTokens.Checked)
            {
                // Do this at after setting the values so the column isn't shown and then re-hidden due to a refresh
                uxOutputParameters.ShowValues = true;
            }
        }

        /// <summary>
        /// Adding the output grid's names rejects an input name that an output already uses. The
        /// cast requires ContextActivity to be a composite activity proxy.
        /// </summary>
        private void InputParameters_ValidateName(object sender, ParametersControl.ValidateNameEventArgs e)
        {
            e.OtherNames.AddRange(uxOutputParameters.GetParameterNames(null));
            ParameterValidator.ValidateInputParameterName(e, (ICompositeActivityProxyEx)ContextActivity);
        }

        /// <summary>
        /// Adds the input grid's names so an output name can't repeat an input name.
        /// </summary>
        private void OutputParameters_ValidateName(object sender, ParametersControl.ValidateNameEventArgs e)
        {
            e.OtherNames.AddRange(uxInputParameters.GetParameterNames(null));
            ParameterValidator.ValidateOutputParameterName(e);
        }

        /// <summary>
        /// The grids are child controls of the panels, so they are disposed with the form through
        /// base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout: properties come from the form's resource file, with inputs in the
        /// split container's first panel and outputs in the second. Button and checkbox handlers
        /// are wired here, while grid events are wired in the constructor. OK and Cancel become the
        /// form's Enter and Escape buttons.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ParametersDialog));
            this.uxHelpButton = new Button();
            this.uxCancel = new Button();
            this.uxOK = new Button();
            this.uxAddFrom = new Button();
            this.uxContainer = new RtlSplitContainer();
            this.uxAddInput = new Button();
            this.uxShowSources = new CheckBox();
            this.uxRemoveInput = new Button();
            this.uxInputLabel = new Label();
            this.uxInputContainer = new Panel();
            this.uxNoInputParameters = new Label();
            this.uxSetOutputValuesViaTokens = new CheckBox();
            this.uxOutputContainer = new Panel();
            this.uxNoOutputParameters = new Label();
            this.uxAddOutput = new Button();
            this.uxOutputLabel = new Label();
            this.uxRemoveOutput = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.uxContainer)).BeginInit();
            this.uxContainer.Panel1.SuspendLayout();
            this.uxContainer.Panel2.SuspendLayout();
            this.uxContainer.SuspendLayout();
            this.uxInputContainer.SuspendLayout();
            this.uxOutputContainer.SuspendLayout();
            this.SuspendLayout();
            //
            // uxHelpButton
            //
            resources.ApplyResources(this.uxHelpButton, "uxHelpButton");
            this.uxHelpButton.Name = "uxHelpButton";
            this.uxHelpButton.UseVisualStyleBackColor = true;
            //
            // uxCancel
            //
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            //
            // uxOK
            //
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            //
            // uxAddFrom
            //
            resources.ApplyResources(this.uxAddFrom, "uxAddFrom");
            this.uxAddFrom.Name = "uxAddFrom";
            this.uxAddFrom.UseVisualStyleBackColor = true;
            //
            // uxContainer
            //
            resources.ApplyResources(this.uxContainer, "uxContainer");
            this.uxContainer.Name = "uxContainer";
            //
            // uxContainer.Panel1
            //
            this.uxContainer.Panel1.Controls.Add(this.uxAddInput);
            this.uxContainer.Panel1.Controls.Add(this.uxShowSources);
            this.uxContainer.Panel1.Controls.Add(this.uxRemoveInput);
            this.uxContainer.Panel1.Controls.Add(this.uxInputLabel);
            this.uxContainer.Panel1.Controls.Add(this.uxInputContainer);
            //
            // uxContainer.Panel2
            //
            this.uxContainer.Panel2.Controls.Add(this.uxSetOutputValuesViaTokens);
            this.uxContainer.Panel2.Controls.Add(this.uxOutputContainer);
            this.uxContainer.Panel2.Controls.Add(this.uxAddOutput);
            this.uxContainer.Panel2.Controls.Add(this.uxOutputLabel);
            this.uxContainer.Panel2.Controls.Add(this.uxRemoveOutput);
            this.uxContainer.RightToLeftLayout = false;
            //
            // uxAddInput
            //
            resources.ApplyResources(this.uxAddInput, "uxAddInput");
            this.uxAddInput.Name = "uxAddInput";
            this.uxAddInput.UseVisualStyleBackColor = true;
            this.uxAddInput.Click += new EventHandler(this.uxAddInput_Click);
            //
            // uxShowSources
            //
            resources.ApplyResources(this.uxShowSources, "uxShowSources");
            this.uxShowSources.AutoEllipsis = true;
            this.uxShowSources.Name = "uxShowSources";
            this.uxShowSources.UseVisualStyleBackColor = true;
            this.uxShowSources.CheckedChanged += new EventHandler(this.uxShowSources_CheckedChanged);
            //
            // uxRemoveInput
            //
            resources.ApplyResources(this.uxRemoveInput, "uxRemoveInput");
            this.uxRemoveInput.Name = "uxRemoveInput";
            this.uxRemoveInput.UseVisualStyleBackColor = true;
            this.uxRemoveInput.Click += new EventHandler(this.uxRemoveInput_Click);
            //
            // uxInputLabel
            //
            resources.ApplyResources(this.uxInputLabel, "uxInputLabel");
            this.uxInputLabel.Name = "uxInputLabel";
            //
            // uxInputContainer
            //
            resources.ApplyResources(this.uxInputContainer, "uxInputContainer");
            this.uxInputContainer.Controls.Add(this.uxNoInputParameters);
            this.uxInputContainer.Name = "uxInputContainer";
            //
            // uxNoInputParameters
            //
            resources.ApplyResources(this.uxNoInputParameters, "uxNoInputParameters");
            this.uxNoInputParameters.AutoEllipsis = true;
            this.uxNoInputParameters.BackColor = SystemColors.Window;
            this.uxNoInputParameters.Name = "uxNoInputParameters";
            //
            // uxSetOutputValuesViaTokens
            //
            resources.ApplyResources(this.uxSetOutputValuesViaTokens, "uxSetOutputValuesViaTokens");
            this.uxSetOutputValuesViaTokens.Name = "uxSetOutputValuesViaTokens";
            this.uxSetOutputValuesViaTokens.UseVisualStyleBackColor = true;
            this.uxSetOutputValuesViaTokens.CheckedChanged += new EventHandler(this.uxSetOutputValuesInWF_CheckedChanged);
            //
            // uxOutputContainer
            //
            resources.ApplyResources(this.uxOutputContainer, "uxOutputContainer");
            this.uxOutputContainer.Controls.Add(this.uxNoOutputParameters);
            this.uxOutputContainer.Name = "uxOutputContainer";
            //
            // uxNoOutputParameters
            //
            resources.ApplyResources(this.uxNoOutputParameters, "uxNoOutputParameters");
            this.uxNoOutputParameters.AutoEllipsis = true;
            this.uxNoOutputParameters.BackColor = SystemColors.Window;
            this.uxNoOutputParameters.Name = "uxNoOutputParameters";
            //
            // uxAddOutput
            //
            resources.ApplyResources(this.uxAddOutput, "uxAddOutput");
            this.uxAddOutput.Name = "uxAddOutput";
            this.uxAddOutput.UseVisualStyleBackColor = true;
            this.uxAddOutput.Click += new EventHandler(this.uxAddOutput_Click);
            //
            // uxOutputLabel
            //
            resources.ApplyResources(this.uxOutputLabel, "uxOutputLabel");
            this.uxOutputLabel.Name = "uxOutputLabel";
            //
            // uxRemoveOutput
            //
            resources.ApplyResources(this.uxRemoveOutput, "uxRemoveOutput");
            this.uxRemoveOutput.Name = "uxRemoveOutput";
            this.uxRemoveOutput.UseVisualStyleBackColor = true;
            this.uxRemoveOutput.Click += new EventHandler(this.uxRemoveOutput_Click);
            //
            // ParametersDialog
            //
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxAddFrom);
            this.Controls.Add(this.uxHelpButton);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.Controls.Add(this.uxContainer);
            this.HelpButton = this.uxHelpButton;
            this.HelpTopic = "Workflow Parameters";
            this.Name = "ParametersDialog";
            this.uxContainer.Panel1.ResumeLayout(false);
            this.uxContainer.Panel1.PerformLayout();
            this.uxContainer.Panel2.ResumeLayout(false);
            this.uxContainer.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxContainer)).EndInit();
            this.uxContainer.ResumeLayout(false);
            this.uxInputContainer.ResumeLayout(false);
            this.uxOutputContainer.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
