using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Text;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;
using CommonWorkflowSR = Obnevio.Workflow.CommonWorkflowSR;
using ControlExtensions = Obnevio.UI.ControlExtensions;
using DataGridViewEx = Obnevio.UI.DataGridViewEx;
using LfPageSettings = Obnevio.UI.Printing.LfPageSettings;
using RtlUserControl = Obnevio.UI.RtlUserControl;


namespace Obnevio.Workflow.UI.Canvas
{
    /// <summary>
    /// A Windows Control that provides a summary of a process
    /// </summary>
    public class WorkflowSummaryPage : RtlUserControl, ISupportPrinting
    {
        #region private variables

        /// <summary>
        /// The indent amount for the summary
        /// </summary>
        private int indentAmount = 8;

        /// <summary>
        /// The xml element name
        /// </summary>
        private const string XmlElementName = "WorkflowDetailsSummary";

        /// <summary>
        /// The un-indented summary text
        /// </summary>
        private string unindentedSummaryText;

        /// <summary>
        /// The indented summary text
        /// </summary>
        private string indentedSummaryText;

        /// <summary>
        /// The summary table print manager.
        /// </summary>
        private WorkflowSummaryTablePrintManager summaryTablePrintManager;

        /// <summary>
        /// The summary text print manager.
        /// </summary>
        private WorkflowSummaryTextPrintManager summaryTextPrintManager;

        /// <summary>
        /// The page settings
        /// </summary>
        private LfPageSettings pageSettings;

        /// <summary>
        /// Dictionary of activities to hierarchy information
        /// </summary>
        private Dictionary<string, ActivityHierarchyInformation> hierarchyInformation = new Dictionary<string, ActivityHierarchyInformation>();

        /// <summary>
        /// The root activity
        /// </summary>
        private ICompositeActivityProxyEx rootActivity;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private DataGridViewTextBoxColumn uxSummaryColumn;
        private DataGridViewTextBoxColumn uxNameColumn;
        private DataGridViewImageColumn uxIconColumn;
        private DataGridViewEx uxSummaryAsTable;
        private RichTextBox uxSummaryAsText;
        private CheckBox uxHeirarchySortCheckbox;
        private Button uxSaveSummary;
        private Button uxPrintSummary;
        private CheckBox uxSummaryTableCheckbox;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        #endregion

        #region public WorkflowSummaryPage()

        /// <summary>
        /// Initializes a new instance of the <see cref="WorkflowSummaryPage"/> class.
        /// </summary>
        public WorkflowSummaryPage()
        {
            InitializeComponent();

            // Rows whose icon is null show an empty cell instead of the grid's default placeholder
            // image for a missing value.
            uxIconColumn.DefaultCellStyle.NullValue = null;
        }
        #endregion

        #region properties

        /// <summary>
        /// Gets or sets the root activity.
        /// </summary>
        public ICompositeActivityProxyEx RootActivity
        {
            get
            {
                return rootActivity;
            }
            set
            {
                // The summary is rebuilt only when a different root is assigned; assigning the
                // same instance again keeps the current rows and text. A rebuild leaves the text
                // view showing the unindented summary.
                if (value != rootActivity)
                {
                    rootActivity = value;
                    this.GenerateHierarchicalSummary();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Table view is visible instead of text.
        /// </summary>
        public bool TableVisible
        {
            get
            {
                return uxSummaryTableCheckbox.Checked;
            }
            set
            {
                uxSummaryTableCheckbox.Checked = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the hierarchy is sorted.
        /// </summary>
        public bool HierarchyChecked
        {
            get
            {
                return uxHeirarchySortCheckbox.Checked;
            }
            set
            {
                uxHeirarchySortCheckbox.Checked = value;
                // CheckedChanged fires only when the value actually changes, so this call covers
                // assigning true while the box is already checked. When the value does change, the
                // sort runs from both the handler and here.
                if (uxHeirarchySortCheckbox.Checked)
                {
                    SortByHierarchy();
                }
            }
        }

        #endregion

        #region ISupportPrinting Members

        /// <summary>
        /// Gets the page settings.
        /// </summary>
        /// <value>The page settings.</value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public LfPageSettings LfPageSettings
        {
            get
            {
                if (pageSettings == null)
                {
                    pageSettings = new LfPageSettings();
                    // Default page settings are requested lazily, and the handler picks table or
                    // text defaults from whichever view is selected at that moment.
                    pageSettings.RequestDefaultPageSettings += PageSettings_RequestDefaultPageSettings;
                }

                return pageSettings;
            }
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                // Unhook the previous settings object so it no longer calls back into this page
                // for defaults.
                if (pageSettings != null)
                {
                    pageSettings.RequestDefaultPageSettings -= PageSettings_RequestDefaultPageSettings;
                }

                pageSettings = value;
                pageSettings.RequestDefaultPageSettings += PageSettings_RequestDefaultPageSettings;
            }
        }

        /// <summary>
        /// Gets or sets the page settings for the WorkflowSummaryPage.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PageSettings PageSettings
        {
            get
            {
                return LfPageSettings.PageSettings;
            }
            set
            {
                LfPageSettings.PageSettings = value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the user can print the WorkflowSummaryPage.
        /// </summary>
        /// <value><c>true</c> if this instance can print; otherwise, <c>false</c>.</value>
        public bool CanPrint
        {
            get
            {
                return true;
            }
        }

        #endregion
        /// <summary>
        /// Gets or sets a value indicating whether the print button is visible.
        /// </summary>
        public bool PrintVisible
        {
            get
            {
                return uxPrintSummary.Visible;
            }
            set
            {
                uxPrintSummary.Visible = value;
            }
        }

        /// <summary>
        /// Gets the summary table print manager.
        /// </summary>
        private WorkflowSummaryTablePrintManager SummaryTablePrintManager
        {
            get
            {
                if (summaryTablePrintManager == null)
                {
                    // The table manager holds the grid itself, so it prints the rows in their
                    // current order and indentation.
                    summaryTablePrintManager = new WorkflowSummaryTablePrintManager(this.uxSummaryAsTable);
                }

                return summaryTablePrintManager;
            }
        }

        /// <summary>
        /// Gets the summary text print manager.
        /// </summary>
        private WorkflowSummaryTextPrintManager SummaryTextPrintManager
        {
            get
            {
                if (summaryTextPrintManager == null)
                {
                    // The text manager keeps a copy of the text, so every access pushes the
                    // current text. This lets printing follow the indented or unindented state
                    // shown at the time.
                    summaryTextPrintManager = new WorkflowSummaryTextPrintManager(this.uxSummaryAsText.Text);
                }
                else
                {
                    summaryTextPrintManager.SetText(this.uxSummaryAsText.Text);
                }

                return summaryTextPrintManager;
            }
        }

        /// <summary>
        /// Pages the settings_ request default page settings.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RequestEventArgs{PageSettings}"/> instance containing the event data.</param>
        public void PageSettings_RequestDefaultPageSettings(object sender, RequestEventArgs<PageSettings> e)
        {
            // Table and text each have their own defaults. The choice follows the view checkbox
            // when the request arrives, not when the settings were created.
            if (uxSummaryTableCheckbox.Checked)
            {
                e.Value = SummaryTablePrintManager.CreateDefaultPageSettings();
            }
            else
            {
                e.Value = SummaryTextPrintManager.CreateDefaultPageSettings();
            }
        }

        #region Printing Members

        /// <summary>
        /// Displays the page setup dialog.
        /// </summary>
        public void ShowPageSetupDialog()
        {
            // Page setup, print and preview all go through the manager that matches the visible
            // view, like the default page settings.
            if (uxSummaryTableCheckbox.Checked)
            {
                SummaryTablePrintManager.ShowPageSetupDialog(this);
            }
            else
            {
                SummaryTextPrintManager.ShowPageSetupDialog(this);
            }
        }

        /// <summary>
        /// Displays the Print Dialogue.
        /// </summary>
        public void ShowPrintDialog()
        {
            if (uxSummaryTableCheckbox.Checked)
            {
                SummaryTablePrintManager.ShowPrintDialog(this);
            }
            else
            {
                SummaryTextPrintManager.ShowPrintDialog(this);
            }
        }

        /// <summary>
        /// Displays the print preview dialog.
        /// </summary>
        public void ShowPrintPreviewDialog()
        {
            if (uxSummaryTableCheckbox.Checked)
            {
                SummaryTablePrintManager.ShowPrintPreviewDialog(this);
            }
            else
            {
                SummaryTextPrintManager.ShowPrintPreviewDialog(this);
            }
        }
        #endregion

        /// <summary>
        /// Handles the print summary clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void HandlePrintSummaryClicked(object sender, EventArgs e)
        {
            // The print button opens the preview rather than sending straight to the printer.
            this.ShowPrintPreviewDialog();
        }

        /// <summary>
        /// Handles the table checkbox checked changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void HandleTableCheckboxCheckedChanged(object sender, EventArgs e)
        {
            // Exactly one of the two views is visible at a time.
            if (uxSummaryTableCheckbox.Checked)
            {
                uxSummaryAsText.Visible = false;
                uxSummaryAsTable.Visible = true;
            }
            else
            {
                uxSummaryAsText.Visible = true;
                uxSummaryAsTable.Visible = false;
            }
        }

        /// <summary>
        /// Handles the CheckedChanged event of the uxHeirarchySortCheckbox control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void uxHeirarchySortCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            if (uxHeirarchySortCheckbox.Checked)
            {
                SortByHierarchy();
            }
            else
            {
                // Only clear the indentation when the user changed the checkbox.
                if (uxHeirarchySortCheckbox.Focused)
                {
                    ClearHierarchyIndentation();
                }
            }
        }

        /// <summary>
        /// Sorts the summary by the activity hierarchy
        /// </summary>
        private void SortByHierarchy()
        {
            // Sorting by an IComparer belongs to no column, so the glyph resets below clear any
            // arrow left from an earlier header-click sort.
            uxSummaryAsTable.Sort(new HierarchicalComparer(hierarchyInformation));

            uxSummaryColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
            uxNameColumn.HeaderCell.SortGlyphDirection = SortOrder.None;
            uxIconColumn.HeaderCell.SortGlyphDirection = SortOrder.None;

            // The rows are in hierarchy order now, so indenting them by nesting depth lines them
            // up as a tree.
            IndentEntries();
        }

        /// <summary>
        /// Indents entries in the table and adjust the menu.
        /// </summary>
        private void IndentEntries()
        {
            uxSummaryAsTable.SuspendCellFormatting();

            foreach (DataGridViewRow row in uxSummaryAsTable.Rows)
            {
                IActivityProxyEx activity = (IActivityProxyEx)row.Tag;
                Padding currentPadding = row.Cells[uxNameColumn.Index].Style.Padding;
                // Only the left padding changes: depth times indentAmount. With indentAmount 8, a
                // step two levels deep gets 16 pixels. Every row has an entry here because
                // AddActivityToSummary records one for each row it adds.
                row.Cells[uxNameColumn.Index].Style.Padding = new Padding(hierarchyInformation[activity.SafeName].Indentation * indentAmount, currentPadding.Top, currentPadding.Right, currentPadding.Bottom);
            }

            uxSummaryAsTable.ResumeCellFormatting(true);

            // The text view switches to the indented text together with the table.
            uxSummaryAsText.Text = indentedSummaryText;
        }

        /// <summary>
        /// Clears the hierarchy idnetation and adjust the menu.
        /// </summary>
        private void ClearHierarchyIndentation()
        {
            uxSummaryAsTable.SuspendCellFormatting();

            foreach (DataGridViewRow row in uxSummaryAsTable.Rows)
            {
                Padding currentPadding = row.Cells[uxNameColumn.Index].Style.Padding;
                // Left padding goes back to 3 pixels.
                row.Cells[uxNameColumn.Index].Style.Padding = new Padding(3, this.Padding.Top, this.Padding.Right, this.Padding.Bottom);
            }

            uxSummaryAsTable.ResumeCellFormatting(true);
            uxSummaryAsText.Text = unindentedSummaryText;
        }

        /// <summary>
        /// Handles the save summary clicked event on the menu.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void HandleSaveSummaryClicked(object sender, EventArgs e)
        {
            try
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.AddExtension = true;
                    dialog.CheckPathExists = true;
                    dialog.Filter = CommonWorkflowSR.Files.TextFileFilter;
                    dialog.DefaultExt = ".txt";

                    if (dialog.ShowDialog(this) == DialogResult.OK)
                    {
                        // RichTextBox separates lines with "\n" only, so the text is converted to
                        // Environment.NewLine line breaks before it is written. Encoding.Default
                        // is the system's ANSI code page.
                        string text = uxSummaryAsText.Text.Replace("\n", Environment.NewLine);
                        System.IO.File.WriteAllText(dialog.FileName, text, System.Text.Encoding.Default);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in the dialog or the write is reported to the user instead of
                // propagating.
                ShortErrorDialog.ShowDialog(ex, this);
            }
        }

        /// <summary>
        /// Generates the hierarchical summary.
        /// </summary>
        private void GenerateHierarchicalSummary()
        {
            DataGridViewAutoSizeColumnMode[] oldValues = { DataGridViewAutoSizeColumnMode.AllCells };

            // oldValues receives the columns' current auto-size modes so they can be restored
            // after the rows are added.
            ControlExtensions.SuspendColumnAutoSizing(uxSummaryAsTable, out oldValues);
            uxSummaryAsTable.Rows.Clear();
            indentedSummaryText = string.Empty;
            unindentedSummaryText = string.Empty;
            // Orders are taken from the dictionary's Count, so it must be empty before the walk
            // for numbering to start at 0.
            hierarchyInformation.Clear();

            if (this.RootActivity != null)
            {
                StringBuilder indentedSb = new StringBuilder(indentedSummaryText);
                StringBuilder unindentedSb = new StringBuilder(unindentedSummaryText);
                // The root is added at depth 0.
                AddActivityAndChildrenToSummary(this.RootActivity, 0, indentedSb, unindentedSb);

                this.indentedSummaryText = indentedSb.ToString();
                this.unindentedSummaryText = unindentedSb.ToString();
            }

            ControlExtensions.ResumeColumnAutoSizing(uxSummaryAsTable, oldValues);
            // The text view starts unindented, whatever the hierarchy checkbox says.
            uxSummaryAsText.Text = this.unindentedSummaryText;
        }

        /// <summary>
        /// Handles the Load event of the WorkflowSummaryPage control.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (uxHeirarchySortCheckbox.Checked)
            {
                SortByHierarchy();
            }

            // We need to set it after the DataGridView sorts RTL, otherwise the control and datagridview fail to compute the correct RTL scrollbars
            if (this.RightToLeft == RightToLeft.Yes)
            {
                // BeginInvoke posts the call to the message queue, so it runs after OnLoad and the
                // pending sort have finished.
                base.BeginInvoke(new Action(ReassignUnindentedSummaryText));
            }
        }

        /// <summary>
        /// Reassigns the unindented summary text once the load has completed.
        /// </summary>
        private void ReassignUnindentedSummaryText()
        {
            uxSummaryAsText.Text = this.unindentedSummaryText;
        }

        /// <summary>
        /// Adds the activity and children to the summary.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="indent">the indent.</param>
        /// <param name="indentedString">The indented string.</param>
        /// <param name="unindentedString">The unindented string.</param>
        /// <exception cref="System.ArgumentNullException">indentedString or unindentedString</exception>
        private void AddActivityAndChildrenToSummary(ICompositeActivityProxyEx activity, int indent, StringBuilder indentedString, StringBuilder unindentedString)
        {
            // A disabled composite is skipped together with its whole subtree, including enabled
            // children. A disabled root gives an empty summary.
            if (activity.Enabled)
            {
                this.AddActivityToSummary(activity, indent, indentedString, unindentedString);
                if (activity.Children.Count > 0)
                {
                    // All direct children share one depth, one more than their parent.
                    indent = indent + 1;
                    
                    foreach (IActivityProxyEx childActivity in activity.Children)
                    {
                        if (childActivity.Enabled)
                        {
                            try
                            {
                                // Composites recurse so their own children get listed and indented
                                // beneath them.
                                if (childActivity is ICompositeActivityProxyEx)
                                {
                                    this.AddActivityAndChildrenToSummary((ICompositeActivityProxyEx)childActivity, indent, indentedString, unindentedString);
                                }
                                else
                                {
                                    this.AddActivityToSummary(childActivity, indent, indentedString, unindentedString);
                                }
                            }
                            catch 
                            { 
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the activity to the summary.
        /// </summary>
        /// <param name="activity">The activity.</param>
        /// <param name="indent">The indent amount.</param>
        /// <param name="indentedString">The indented summary string.</param>
        /// <param name="unindentedString">The un-indented summary string.</param>
        /// <exception cref="System.ArgumentNullException">indentedString or unindentedString</exception>
        private void AddActivityToSummary(IActivityProxyEx activity, int indent = 0, StringBuilder indentedString = null, StringBuilder unindentedString = null)
        {
            // Order is the walk position, because Count grows by one per new name. For example:
            // root 0 at depth 0, its first child 1 at depth 1, and that child's child 2 at depth
            // 2. If two activities share a SafeName, the later one replaces the entry, and both
            // rows take its order and depth.
            this.hierarchyInformation[activity.SafeName] = new ActivityHierarchyInformation(hierarchyInformation.Count, indent);
            Image activityIcon = ActivityUIFactory.GetActivityImage(activity, 1.0M, false);
            int index = this.uxSummaryAsTable.Rows.Add(activityIcon, activity.DisplayName, activity.Description.Summary);
            // The comparer, the icon sort and the indentation all read the activity back from the
            // row Tag.
            this.uxSummaryAsTable.Rows[index].Tag = activity;

            // The same count is used as pixels in the table and as spaces in the text. For
            // example, depth 2 gives 16 spaces.
            string indentText = new string(' ', indent * indentAmount);

            if (indentedString == null ||
                unindentedString == null)
            {
                throw new ArgumentNullException("indentedString or unindentedString");
            }

            indentedString.Append(indentText);
            indentedString.Append(activity.DisplayName);
            indentedString.AppendLine(":");
            indentedString.Append(indentText);
            // Every line break inside a multi-line summary is followed by the indent, so
            // continuation lines line up with the first line.
            indentedString.AppendLine(activity.Description.Summary.Replace("\n", "\n" + indentText));
            indentedString.AppendLine();

            unindentedString.Append(activity.DisplayName);
            unindentedString.AppendLine(":");
            unindentedString.AppendLine(activity.Description.Summary);
            unindentedString.AppendLine();
        }

        /// <summary>
        /// Handles the SortCompare event of the uxSummaryAsTable control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewSortCompareEventArgs"/> instance containing the event data.</param>
        private void uxSummaryAsTable_SortCompare(object sender, DataGridViewSortCompareEventArgs e)
        {
            // The icon column sorts by the display name of the activity's type, because images
            // cannot be compared. The other columns keep the grid's default comparison of cell
            // values.
            if (e.Column.Index == uxIconColumn.Index)
            {
                string typeNameX = 
                    AttributeHelper.GetDisplayName(((IActivityProxyEx)uxSummaryAsTable.Rows[e.RowIndex1].Tag).GetType());
                string typeNameY =
                    AttributeHelper.GetDisplayName(((IActivityProxyEx)uxSummaryAsTable.Rows[e.RowIndex2].Tag).GetType());
              
                // string.Compare with no options is culture-sensitive and case-sensitive.
                e.SortResult = string.Compare(typeNameX, typeNameY);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handles the ColumnHeaderMouseClick event of the uxSummaryAsTable control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Forms.DataGridViewCellMouseEventArgs"/> instance containing the event data.</param>
        private void uxSummaryAsTable_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Unchecking from code leaves indentation in place, because the checkbox lacks focus
            // in its handler. So it is cleared explicitly here, before the grid's automatic column
            // sort.
            uxHeirarchySortCheckbox.Checked = false;
            ClearHierarchyIndentation();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(WorkflowSummaryPage));
            DataGridViewCellStyle tableCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowsCellStyle = new DataGridViewCellStyle();
            this.uxIconColumn = new DataGridViewImageColumn();
            this.uxSummaryAsTable = new DataGridViewEx();
            this.uxNameColumn = new DataGridViewTextBoxColumn();
            this.uxSummaryColumn = new DataGridViewTextBoxColumn();
            this.uxSummaryAsText = new RichTextBox();
            this.uxHeirarchySortCheckbox = new CheckBox();
            this.uxSaveSummary = new Button();
            this.uxPrintSummary = new Button();
            this.uxSummaryTableCheckbox = new CheckBox();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.uxSummaryAsTable)).BeginInit();
            this.SuspendLayout();

            this.uxIconColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            resources.ApplyResources(this.uxIconColumn, "uxIconColumn");
            this.uxIconColumn.Name = "uxIconColumn";
            this.uxIconColumn.ReadOnly = true;
            this.uxIconColumn.Resizable = DataGridViewTriState.False;
            this.uxIconColumn.SortMode = DataGridViewColumnSortMode.Automatic;

            this.uxSummaryAsTable.AllowUserToAddRows = false;
            this.uxSummaryAsTable.AllowUserToDeleteRows = false;
            resources.ApplyResources(this.uxSummaryAsTable, "uxSummaryAsTable");
            this.uxSummaryAsTable.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.uxSummaryAsTable.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.uxSummaryAsTable.BackgroundColor = SystemColors.Window;
            this.uxSummaryAsTable.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            this.uxSummaryAsTable.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.uxSummaryAsTable.Columns.AddRange(new DataGridViewColumn[] {
                this.uxIconColumn,
                this.uxNameColumn,
                this.uxSummaryColumn});
            tableCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            tableCellStyle.BackColor = SystemColors.Window;
            tableCellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tableCellStyle.ForeColor = SystemColors.ControlText;
            tableCellStyle.SelectionBackColor = SystemColors.Highlight;
            tableCellStyle.SelectionForeColor = SystemColors.HighlightText;
            tableCellStyle.WrapMode = DataGridViewTriState.True;
            this.uxSummaryAsTable.DefaultCellStyle = tableCellStyle;
            this.uxSummaryAsTable.Name = "uxSummaryAsTable";
            this.uxSummaryAsTable.ReadOnly = true;
            this.uxSummaryAsTable.RowHeadersVisible = false;
            rowsCellStyle.WrapMode = DataGridViewTriState.True;
            this.uxSummaryAsTable.RowsDefaultCellStyle = rowsCellStyle;
            this.uxSummaryAsTable.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.uxSummaryAsTable.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.uxSummaryAsTable_ColumnHeaderMouseClick);
            this.uxSummaryAsTable.SortCompare += new DataGridViewSortCompareEventHandler(this.uxSummaryAsTable_SortCompare);

            this.uxNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.uxNameColumn.FillWeight = 60F;
            resources.ApplyResources(this.uxNameColumn, "uxNameColumn");
            this.uxNameColumn.Name = "uxNameColumn";
            this.uxNameColumn.ReadOnly = true;

            this.uxSummaryColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.uxSummaryColumn, "uxSummaryColumn");
            this.uxSummaryColumn.Name = "uxSummaryColumn";
            this.uxSummaryColumn.ReadOnly = true;

            resources.ApplyResources(this.uxSummaryAsText, "uxSummaryAsText");
            this.uxSummaryAsText.Name = "uxSummaryAsText";
            this.uxSummaryAsText.ReadOnly = true;

            resources.ApplyResources(this.uxHeirarchySortCheckbox, "uxHeirarchySortCheckbox");
            this.uxHeirarchySortCheckbox.AutoEllipsis = true;
            this.uxHeirarchySortCheckbox.Name = "uxHeirarchySortCheckbox";
            this.uxHeirarchySortCheckbox.UseVisualStyleBackColor = true;
            this.uxHeirarchySortCheckbox.CheckedChanged += new EventHandler(this.uxHeirarchySortCheckbox_CheckedChanged);

            resources.ApplyResources(this.uxSaveSummary, "uxSaveSummary");
            this.uxSaveSummary.AutoEllipsis = true;
            this.uxSaveSummary.Name = "uxSaveSummary";
            this.uxSaveSummary.UseVisualStyleBackColor = true;
            this.uxSaveSummary.Click += new EventHandler(this.HandleSaveSummaryClicked);

            resources.ApplyResources(this.uxPrintSummary, "uxPrintSummary");
            this.uxPrintSummary.AutoEllipsis = true;
            this.uxPrintSummary.Name = "uxPrintSummary";
            this.uxPrintSummary.UseVisualStyleBackColor = true;
            this.uxPrintSummary.Click += new EventHandler(this.HandlePrintSummaryClicked);

            resources.ApplyResources(this.uxSummaryTableCheckbox, "uxSummaryTableCheckbox");
            this.uxSummaryTableCheckbox.AutoEllipsis = true;
            this.uxSummaryTableCheckbox.Name = "uxSummaryTableCheckbox";
            this.uxSummaryTableCheckbox.UseVisualStyleBackColor = true;
            this.uxSummaryTableCheckbox.CheckedChanged += new EventHandler(this.HandleTableCheckboxCheckedChanged);

            this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.FillWeight = 60F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;

            this.dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;

            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxHeirarchySortCheckbox);
            this.Controls.Add(this.uxSaveSummary);
            this.Controls.Add(this.uxPrintSummary);
            this.Controls.Add(this.uxSummaryTableCheckbox);
            this.Controls.Add(this.uxSummaryAsTable);
            this.Controls.Add(this.uxSummaryAsText);
            this.Name = "WorkflowSummaryPage";
            ((ISupportInitialize)(this.uxSummaryAsTable)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// A comparer used to sort activities by their hierarchy order
        /// </summary>
        private class HierarchicalComparer : IComparer
        {
            /// <summary>
            /// This is shared with the page, so entries added by later rebuilds are visible to this
            /// comparer.
            /// </summary>
            private Dictionary<string, ActivityHierarchyInformation> dictionary;

            /// <summary>
            /// Initializes a new instance of the <see cref="HierarchicalComparer"/> class.
            /// </summary>
            /// <param name="dictionary">The dictionary of hierarchy information.</param>
            public HierarchicalComparer(Dictionary<string, WorkflowSummaryPage.ActivityHierarchyInformation> dictionary)
            {
                this.dictionary = dictionary;
            }

            /// <summary>
            /// Compares two objects and returns a value indicating whether one is less than, equal to, or greater than the other.
            /// </summary>
            /// <param name="x">The first object to compare.</param>
            /// <param name="y">The second object to compare.</param>
            /// <returns>
            /// Value Condition Less than zero <paramref name="x"/> is less than <paramref name="y"/>. Zero <paramref name="x"/> equals <paramref name="y"/>. Greater than zero <paramref name="x"/> is greater than <paramref name="y"/>.
            /// </returns>
            public int Compare(object x, object y)
            {
                DataGridViewRow rowOne = (DataGridViewRow)x;
                DataGridViewRow rowTwo = (DataGridViewRow)y;

                IActivityProxyEx activityOne = (IActivityProxyEx)rowOne.Tag;
                IActivityProxyEx activityTwo = (IActivityProxyEx)rowTwo.Tag;

                // Ascending order reproduces the depth-first walk in which the rows were first
                // added. A row whose SafeName has no entry throws KeyNotFoundException.
                return dictionary[activityOne.SafeName].Order.CompareTo(dictionary[activityTwo.SafeName].Order);
            }
        }

        /// <summary>
        /// A class to store hierarchy information on an activity
        /// </summary>
        private class ActivityHierarchyInformation
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="ActivityHierarchyInformation"/> class.
            /// </summary>
            /// <param name="order">The order number.</param>
            /// <param name="indentation">The indentation.</param>
            public ActivityHierarchyInformation(int order, int indentation)
            {
                // Order is the position in the depth-first walk and Indentation is the nesting
                // depth, 0 for the root.
                this.Order = order;
                this.Indentation = indentation;
            }

            /// <summary>
            /// Gets or sets the order.
            /// </summary>
            /// <value>The order.</value>
            public int Order { get; set; }

            /// <summary>
            /// Gets or sets the indentation.
            /// </summary>
            /// <value>The indentation.</value>
            public int Indentation { get; set; }
        }
    }
}
