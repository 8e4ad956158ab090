using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI.Parameters
{
    /// <summary>
    /// The grid of the input or output parameters of a workflow: one row per parameter with its
    /// name, whether it holds several values, its type, its value (the default value of an input,
    /// the value of an output; several values separated by ';') and, for inputs, the names it is
    /// also known by. Edits change the parameter objects in place and raise
    /// <see cref="ValueChanged"/>; a new name is checked through <see cref="ValidateName"/> first.
    /// </summary>
    public class ParametersControl : RtlUserControl
    {
        public const string NameColumnName = "uxNameColumn";
        public const string MultivaluedColumnName = "uxMultivaluedColumn";
        public const string TokenTagsColumnName = "uxTokenTagsColumn";
        public const string ValueColumnName = "uxValueColumn";
        public const string SourcesColumnName = "uxSourcesColumn";

        private const char ValueSeparator = ';';

        /// <summary>
        /// The types a parameter can be given.
        /// </summary>
        private static readonly TokenMetaTypes[] ParameterTypes = new TokenMetaTypes[]
        {
            TokenMetaTypes.String, TokenMetaTypes.Integer, TokenMetaTypes.Numeric, TokenMetaTypes.Date,
            TokenMetaTypes.Time, TokenMetaTypes.DateTime, TokenMetaTypes.Boolean,
        };

        public enum ConfigureWhat
        {
            InputParameters,
            OutputParameters
        }

        /// <summary>
        /// A cell of a parameter changed: the column, the old and the new value.
        /// </summary>
        public class ValueChangedEventArgs : EventArgs
        {
            public ValueChangedEventArgs(IWorkflowParameter parameter, string columnName, object oldValue, object newValue)
            {
                this.Parameter = parameter;
                this.ColumnName = columnName;
                this.OldValue = oldValue;
                this.NewValue = newValue;
            }

            public IWorkflowParameter Parameter { get; private set; }

            public string ColumnName { get; private set; }

            public object OldValue { get; private set; }

            public object NewValue { get; private set; }
        }

        /// <summary>
        /// Asks whether a parameter may take a name: a handler that finds it invalid sets
        /// <see cref="InvalidReason"/>. <see cref="OtherNames"/> starts with the names of the other
        /// rows; handlers add the names of elsewhere.
        /// </summary>
        public class ValidateNameEventArgs : EventArgs
        {
            private readonly List<string> otherNames;

            public ValidateNameEventArgs(IWorkflowParameter parameter, string newName, IEnumerable<string> otherNames)
            {
                this.Parameter = parameter;
                this.NewName = newName ?? string.Empty;
                this.otherNames = new List<string>(otherNames);
            }

            public IWorkflowParameter Parameter { get; private set; }

            public string NewName { get; private set; }

            public List<string> OtherNames
            {
                get { return otherNames; }
            }

            public string InvalidReason { get; set; }
        }

        private readonly DataGridView uxGrid = new DataGridView();
        private readonly DataGridViewTextBoxColumn uxNameColumn = new DataGridViewTextBoxColumn();
        private readonly DataGridViewCheckBoxColumn uxMultivaluedColumn = new DataGridViewCheckBoxColumn();
        private readonly DataGridViewComboBoxColumn uxTokenTagsColumn = new DataGridViewComboBoxColumn();
        private readonly DataGridViewTextBoxColumn uxValueColumn = new DataGridViewTextBoxColumn();
        private readonly DataGridViewTextBoxColumn uxSourcesColumn = new DataGridViewTextBoxColumn();
        private readonly AutoCompleteStringCollection tokenNames = new AutoCompleteStringCollection();
        private ConfigureWhat purpose;
        private IActivityProxyEx contextActivity;
        private bool readOnly;
        private bool showSources;
        private bool showValues = true;
        private bool filling;

        public ParametersControl()
        {
            this.SuspendLayout();
            this.uxNameColumn.Name = NameColumnName;
            this.uxNameColumn.HeaderText = DesignerStrings.GetString("Parameters_NameColumn");
            this.uxNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.uxNameColumn.FillWeight = 40;
            this.uxMultivaluedColumn.Name = MultivaluedColumnName;
            this.uxMultivaluedColumn.HeaderText = DesignerStrings.GetString("Parameters_MultivaluedColumn");
            this.uxMultivaluedColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.uxTokenTagsColumn.Name = TokenTagsColumnName;
            this.uxTokenTagsColumn.HeaderText = DesignerStrings.GetString("Parameters_TypeColumn");
            this.uxTokenTagsColumn.ValueType = typeof(TokenMetaTypes);
            this.uxTokenTagsColumn.DataSource = ParameterTypes.ToList();
            this.uxTokenTagsColumn.FlatStyle = FlatStyle.Flat;
            this.uxTokenTagsColumn.Width = 90;
            this.uxValueColumn.Name = ValueColumnName;
            this.uxValueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.uxValueColumn.FillWeight = 60;
            this.uxSourcesColumn.Name = SourcesColumnName;
            this.uxSourcesColumn.HeaderText = DesignerStrings.GetString("Parameters_SourcesColumn");
            this.uxSourcesColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.uxSourcesColumn.FillWeight = 40;
            this.uxSourcesColumn.Visible = false;

            this.uxGrid.Name = "uxGrid";
            this.uxGrid.Dock = DockStyle.Fill;
            this.uxGrid.AllowUserToAddRows = false;
            this.uxGrid.AllowUserToDeleteRows = false;
            this.uxGrid.AllowUserToResizeRows = false;
            this.uxGrid.RowHeadersVisible = false;
            this.uxGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.uxGrid.MultiSelect = false;
            this.uxGrid.BackgroundColor = SystemColors.Window;
            this.uxGrid.BorderStyle = BorderStyle.None;
            this.uxGrid.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
            this.uxGrid.Columns.AddRange(new DataGridViewColumn[] { this.uxNameColumn, this.uxMultivaluedColumn, this.uxTokenTagsColumn, this.uxValueColumn, this.uxSourcesColumn });
            this.uxGrid.SelectionChanged += this.HandleGridSelectionChanged;
            this.uxGrid.CellValidating += this.HandleCellValidating;
            this.uxGrid.CellValueChanged += this.HandleCellValueChanged;
            this.uxGrid.CurrentCellDirtyStateChanged += this.HandleCurrentCellDirtyStateChanged;
            this.uxGrid.EditingControlShowing += this.HandleEditingControlShowing;
            this.uxGrid.DataError += this.HandleDataError;
            this.uxGrid.KeyUp += (sender, e) => this.OnKeyUp(e);

            this.Controls.Add(this.uxGrid);
            this.Name = "ParametersControl";
            this.Size = new Size(400, 150);
            this.ResumeLayout(false);
            this.Purpose = ConfigureWhat.InputParameters;
        }

        /// <summary>
        /// Occurs when another parameter (or none) is selected.
        /// </summary>
        public event EventHandler SelectionChanged;

        public event EventHandler<ValueChangedEventArgs> ValueChanged;

        public event EventHandler<ValidateNameEventArgs> ValidateName;

        /// <summary>
        /// Occurs when the tokens offered while a value is typed are gathered; a handler may
        /// change the collection.
        /// </summary>
        public event EventHandler<RequestEventArgs<TokenCollection>> CustomizeTokens;

        [DefaultValue(ConfigureWhat.InputParameters)]
        public ConfigureWhat Purpose
        {
            get { return purpose; }
            set
            {
                purpose = value;
                this.uxValueColumn.HeaderText = DesignerStrings.GetString(value == ConfigureWhat.InputParameters ? "Parameters_DefaultValueColumn" : "Parameters_ValueColumn");
                this.uxSourcesColumn.Visible = showSources && value == ConfigureWhat.InputParameters;
            }
        }

        /// <summary>
        /// Gets or sets the activity (the workflow root) whose tokens values may use.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IActivityProxyEx ContextActivity
        {
            get { return contextActivity; }
            set
            {
                contextActivity = value;
                this.RefreshTokens();
            }
        }

        /// <summary>
        /// Gets the parameters in the order shown, or shows others (each kept as a
        /// <see cref="WorkflowUserParameter"/>, the ones that are not copied into one).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<IWorkflowParameter> Parameters
        {
            get { return this.uxGrid.Rows.Cast<DataGridViewRow>().Select(r => (IWorkflowParameter)r.Tag).ToList().AsReadOnly(); }
            set
            {
                this.filling = true;
                try
                {
                    this.uxGrid.Rows.Clear();
                    if (value != null)
                    {
                        foreach (IWorkflowParameter parameter in value)
                        {
                            this.AddRow(parameter);
                        }
                    }
                }
                finally
                {
                    this.filling = false;
                }
                this.OnSelectionChanged(EventArgs.Empty);
            }
        }

        [Browsable(false)]
        public int VisibleRowCount
        {
            get { return this.uxGrid.Rows.GetRowCount(DataGridViewElementStates.Visible); }
        }

        [Browsable(false)]
        public IWorkflowParameter SelectedParameter
        {
            get
            {
                DataGridViewRow row = this.uxGrid.CurrentRow;
                return row != null && row.Selected ? (IWorkflowParameter)row.Tag : null;
            }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                this.uxGrid.ReadOnly = value;
                this.uxSourcesColumn.ReadOnly = true;
            }
        }

        /// <summary>
        /// Gets or sets whether the names an input is also known by are shown (inputs only).
        /// </summary>
        [DefaultValue(false)]
        public bool ShowSources
        {
            get { return showSources; }
            set
            {
                showSources = value;
                this.uxSourcesColumn.Visible = value && purpose == ConfigureWhat.InputParameters;
            }
        }

        [DefaultValue(true)]
        public bool ShowValues
        {
            get { return showValues; }
            set
            {
                showValues = value;
                this.uxValueColumn.Visible = value;
            }
        }

        /// <summary>
        /// The names of the parameters, leaving out the one given (null: all).
        /// </summary>
        public IEnumerable<string> GetParameterNames(IWorkflowParameter except)
        {
            return this.Parameters.Where(p => p != except).Select(p => p.TokenName).ToList();
        }

        public void AddParameter(IWorkflowParameter parameter, bool select)
        {
            DataGridViewRow row = this.AddRow(parameter);
            if (select)
            {
                this.uxGrid.ClearSelection();
                this.uxGrid.CurrentCell = row.Cells[NameColumnName];
                row.Selected = true;
            }
        }

        public void RemoveParameter(IWorkflowParameter parameter)
        {
            DataGridViewRow row = this.FindRow(parameter);
            if (row != null)
            {
                this.uxGrid.Rows.Remove(row);
                this.OnSelectionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Shows the values of the parameter again (after it was changed outside the grid).
        /// </summary>
        public void UpdateParameter(IWorkflowParameter parameter)
        {
            DataGridViewRow row = this.FindRow(parameter);
            if (row != null)
            {
                this.FillRow(row, parameter);
            }
        }

        /// <summary>
        /// Starts editing the name of the parameter (null: the selected one).
        /// </summary>
        public void EditTokenName(IWorkflowParameter parameter)
        {
            DataGridViewRow row = parameter != null ? this.FindRow(parameter) : this.uxGrid.CurrentRow;
            if (row == null || this.readOnly)
            {
                return;
            }
            this.uxGrid.CurrentCell = row.Cells[NameColumnName];
            this.uxGrid.BeginEdit(true);
        }

        /// <summary>
        /// Gathers again the tokens offered while a value is typed.
        /// </summary>
        public void RefreshTokens()
        {
            this.tokenNames.Clear();
            if (contextActivity == null)
            {
                return;
            }
            IProxyTokenService service = contextActivity.GetTokenService();
            if (service == null)
            {
                return;
            }
            TokenCollection tokens = service.RetrieveTokenDataFromContextActivity(contextActivity);
            if (CustomizeTokens != null)
            {
                RequestEventArgs<TokenCollection> args = new RequestEventArgs<TokenCollection>(tokens);
                CustomizeTokens(this, args);
                tokens = args.Value;
            }
            if (tokens != null)
            {
                foreach (Token token in tokens.GetAllTokens())
                {
                    this.tokenNames.Add(Obnevio.TokenParser.CreateToken(token.FullName));
                }
            }
        }

        protected virtual void OnSelectionChanged(EventArgs e)
        {
            if (SelectionChanged != null)
            {
                SelectionChanged(this, e);
            }
        }

        protected virtual void OnValueChanged(ValueChangedEventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        protected virtual void OnValidateName(ValidateNameEventArgs e)
        {
            if (ValidateName != null)
            {
                ValidateName(this, e);
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.uxGrid.Focus();
        }

        private static string JoinValues(string[] values)
        {
            return values == null ? string.Empty : string.Join(ValueSeparator + " ", values);
        }

        private static string[] SplitValues(string text, bool multivalued)
        {
            text = text ?? string.Empty;
            if (!multivalued)
            {
                return new string[] { text };
            }
            string[] values = text.Split(ValueSeparator).Select(v => v.Trim()).ToArray();
            return values.Length == 0 ? new string[] { string.Empty } : values;
        }

        private DataGridViewRow FindRow(IWorkflowParameter parameter)
        {
            return this.uxGrid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => r.Tag == parameter);
        }

        private DataGridViewRow AddRow(IWorkflowParameter parameter)
        {
            WorkflowUserParameter userParameter = parameter as WorkflowUserParameter ?? new WorkflowUserParameter(parameter);
            bool wasFilling = this.filling;
            this.filling = true;
            try
            {
                int index = this.uxGrid.Rows.Add();
                DataGridViewRow row = this.uxGrid.Rows[index];
                row.Tag = userParameter;
                this.FillRow(row, userParameter);
                return row;
            }
            finally
            {
                this.filling = wasFilling;
            }
        }

        private void FillRow(DataGridViewRow row, IWorkflowParameter parameter)
        {
            bool wasFilling = this.filling;
            this.filling = true;
            try
            {
                row.Cells[NameColumnName].Value = parameter.TokenName;
                row.Cells[MultivaluedColumnName].Value = parameter.IsMultivalued;
                TokenMetaTypes type = ParameterTypes.FirstOrDefault(t => (parameter.TokenTags & t) == t && t != TokenMetaTypes.None);
                row.Cells[TokenTagsColumnName].Value = type == TokenMetaTypes.None ? TokenMetaTypes.String : type;
                row.Cells[ValueColumnName].Value = JoinValues(parameter.Value);
                row.Cells[SourcesColumnName].Value = parameter.SourceNames == null ? string.Empty : string.Join(", ", parameter.SourceNames);
            }
            finally
            {
                this.filling = wasFilling;
            }
        }

        private void HandleGridSelectionChanged(object sender, EventArgs e)
        {
            if (!this.filling)
            {
                this.OnSelectionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// A new name is taken only when no handler of <see cref="ValidateName"/> objects; the
        /// reason is shown in the row until the name is changed.
        /// </summary>
        private void HandleCellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (this.filling || this.uxGrid.Columns[e.ColumnIndex].Name != NameColumnName)
            {
                return;
            }
            DataGridViewRow row = this.uxGrid.Rows[e.RowIndex];
            IWorkflowParameter parameter = (IWorkflowParameter)row.Tag;
            string newName = Convert.ToString(e.FormattedValue);
            if (string.Equals(newName, parameter.TokenName, StringComparison.Ordinal))
            {
                row.ErrorText = string.Empty;
                return;
            }
            ValidateNameEventArgs args = new ValidateNameEventArgs(parameter, newName, this.GetParameterNames(parameter));
            this.OnValidateName(args);
            if (!string.IsNullOrEmpty(args.InvalidReason))
            {
                row.ErrorText = args.InvalidReason;
                e.Cancel = true;
            }
            else
            {
                row.ErrorText = string.Empty;
            }
        }

        private void HandleCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (this.filling || e.RowIndex < 0)
            {
                return;
            }
            DataGridViewRow row = this.uxGrid.Rows[e.RowIndex];
            WorkflowUserParameter parameter = (WorkflowUserParameter)row.Tag;
            string column = this.uxGrid.Columns[e.ColumnIndex].Name;
            object value = row.Cells[e.ColumnIndex].Value;
            object oldValue;
            object newValue;
            switch (column)
            {
                case NameColumnName:
                    oldValue = parameter.TokenName;
                    newValue = (Convert.ToString(value) ?? string.Empty).Trim();
                    parameter.TokenName = (string)newValue;
                    break;
                case MultivaluedColumnName:
                    oldValue = parameter.IsMultivalued;
                    newValue = value is bool && (bool)value;
                    parameter.IsMultivalued = (bool)newValue;
                    break;
                case TokenTagsColumnName:
                    oldValue = parameter.TokenTags;
                    newValue = value is TokenMetaTypes ? (TokenMetaTypes)value : TokenMetaTypes.String;
                    parameter.TokenTags = (TokenMetaTypes)newValue;
                    break;
                case ValueColumnName:
                    oldValue = parameter.Value;
                    newValue = SplitValues(Convert.ToString(value), parameter.IsMultivalued);
                    parameter.Value = (string[])newValue;
                    break;
                default:
                    return;
            }
            this.FillRow(row, parameter);
            this.OnValueChanged(new ValueChangedEventArgs(parameter, column, oldValue, newValue));
        }

        /// <summary>
        /// Check boxes and lists commit at once, so their change is seen without leaving the cell.
        /// </summary>
        private void HandleCurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.uxGrid.IsCurrentCellDirty && !(this.uxGrid.CurrentCell is DataGridViewTextBoxCell))
            {
                this.uxGrid.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void HandleEditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            TextBox box = e.Control as TextBox;
            if (box == null)
            {
                return;
            }
            if (this.uxGrid.CurrentCell != null && this.uxGrid.Columns[this.uxGrid.CurrentCell.ColumnIndex].Name == ValueColumnName)
            {
                box.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                box.AutoCompleteSource = AutoCompleteSource.CustomSource;
                box.AutoCompleteCustomSource = this.tokenNames;
            }
            else
            {
                box.AutoCompleteMode = AutoCompleteMode.None;
            }
        }

        private void HandleDataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            e.ThrowException = false;
        }
    }
}
