/*
 * Shows a workflow's properties dialog and edits the workflow's author fields and attribute flags
 * through a CanvasMetadataStore. Callers set MetadataStore and ContextActivity before the form
 * loads. OnLoad then fills the General, Author, Statistics, Summary and History tabs from the
 * store and from a breadth-first walk of the activity tree. While loading, the isLoading flag
 * stops checkbox handlers from writing the values being filled back into the store. Checkbox
 * changes are written to the store straight away, and the author text boxes are written back when
 * the form closes. The overridden XML methods save and restore the list view layouts and the
 * summary page options in a fixed element order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Obnevio;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Serialization;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI.Canvas;
using WorkflowResources = Obnevio.Workflow.Resources;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Displays and edits the properties of a workflow.
    /// </summary>
    public class WorkflowMetadataProperties : AbstractDialogForm
    {
        /// <summary>
        /// Key for the "TableEnabled" entry in the xml.
        /// Note XML is written in English and requires no string localization.
        /// </summary>
        private string tableEnabledXML = "TableEnabled";

        /// <summary>
        /// Key for the "HierarchyEnabled" entry in the xml.
        /// Note XML is written in English and requires no string localization.
        /// </summary>
        private string hierarchyEnabledXML = "HierarchyEnabled";

        /// <summary>
        /// Create a new WorkflowMetadataProperties.
        /// </summary>
        public WorkflowMetadataProperties()
        {
            // InitializeComponent creates every control, so all later setup in this constructor
            // depends on it running first.
            this.InitializeComponent();
            // InitializeComponent leaves PrintVisible false; the ordinary dialog turns it on here,
            // and the printing constructor turns it off again afterwards.
            this.uxWorkflowSummaryPage.PrintVisible = true;
            // The designer code assigns no Name to these column headers, so names are set here;
            // the date header gets "uxDateColumn", which differs from its field name.
            this.uxStatsNameColumn.Name = "uxStatsNameColumn";
            this.uxStatsValueColumn.Name = "uxStatsValueColumn";
            this.uxVersionColumn.Name = "uxVersionColumn";
            this.uxFileAuthorColumn.Name = "uxFileAuthorColumn";
            this.uxDateColumnHeader.Name = "uxDateColumn";
            this.uxFileEditTimeColumn.Name = "uxFileEditTimeColumn";
            // Clears any text that ApplyResources put on the help link, so the link starts out
            // blank.
            this.uxStartingEntryHelpLink.Text = string.Empty;
            // The Icon constructor picks the icon image closest to 32 by 32. The using block
            // disposes only the icon, while the bitmap from ToBitmap stays on the picture box
            // until Dispose releases it.
            using (System.Drawing.Icon icon = new Icon(WorkflowResources.Workflow, 32, 32))
            {
                this.uxPictureBox.Image = icon.ToBitmap();
            }
        }

        /// <summary>
        /// Create a new WorkflowMetadataProperties.
        /// </summary>
        /// <param name="openForPrinting">open the dialog ready to print a workflow</param>
        public WorkflowMetadataProperties(bool openForPrinting) : this()
        {
            // Chaining to this() means every control already exists, so the tab and button changes
            // below act on built controls.
            this.OpenForPrinting = openForPrinting;
            if (openForPrinting)
            {
                // Selecting the summary tab before removing the other four leaves the summary tab
                // as the only page and as the selected one.
                this.uxPropertyTabs.SelectedTab = this.uxSummaryPage;
                this.uxPropertyTabs.TabPages.Remove(uxGeneralPage);
                this.uxPropertyTabs.TabPages.Remove(uxAuthorPage);
                this.uxPropertyTabs.TabPages.Remove(uxStatisticsPage);
                this.uxPropertyTabs.TabPages.Remove(uxHistory);
                this.Text = Resources.PrintSummary;
                // Inside this branch openForPrinting is true, so this sets PrintVisible to false
                // and undoes the true set by the parameterless constructor; the relabelled OK
                // button takes over printing.
                this.uxWorkflowSummaryPage.PrintVisible = !openForPrinting;
                // With the label changed to Print, uxOK_Click opens the print preview, because
                // OpenForPrinting is now true.
                this.uxOK.Text = Resources.Print;
                this.ShowIcon = false;
                this.MaximizeBox = false;
            }
        }

        /// <summary>
        /// Gets or sets whether the dialog is opened to print a workflow.
        /// </summary>
        public bool OpenForPrinting { get; set; }

        #region Public Methods

        /// <summary>
        /// Gets or sets the object used to access metadata for the associated activity
        /// </summary>
        public CanvasMetadataStore MetadataStore
        {
            // OnLoad, OnFormClosed, the checkbox handlers and the version history handlers all use
            // this store directly, so it must be set before the form is shown.
            get{return this.metadataStore;}
            set{this.metadataStore = value;}            
        }

        /// <summary>
        /// Gets or sets the context activity to view properties for.
        /// </summary>
        public IActivityProxyEx ContextActivity
        {
            // OnLoad and CalculateStatistics cast this value to ICompositeActivityProxyEx, so an
            // activity that is not composite makes loading throw InvalidCastException.
            get {return this.contextActivity;}
            set {this.contextActivity = value;}
        }

        #endregion
        #region Protected Methods


        /// <summary>
        /// Read the metadata from Xml.
        /// </summary>
        /// <param name="reader">reads the Xml</param>
        protected override void ReadCustomXmlElements(XmlReader reader)
        {
            // Elements are read in exactly the order WriteCustomXmlElements writes them; both list
            // views use the same element name "ListView", so only their position tells them apart.
            reader.ReadStartElement("Form");            
            this.uxWorkflowSummaryPage.LfPageSettings.ReadXml(reader);
            this.ReadListView(reader, this.uxStatisticsView, "ListView");
            // The return value records whether the version list layout was restored, and OnLoad
            // uses it to decide whether to auto-size the date column.
            this.loadedVersionGrid = this.ReadListView(reader, this.uxVersionView, "ListView");
            // The two boolean entries are optional: each is read only if the reader is positioned
            // on its key, so XML without them still loads and the designer defaults of false stay
            // in place.
            if (reader.Name == this.tableEnabledXML)
            {
                this.uxWorkflowSummaryPage.TableVisible = reader.ReadElementContentAsBoolean();
            }
            if (reader.Name == this.hierarchyEnabledXML)
            {
                this.uxWorkflowSummaryPage.HierarchyChecked = reader.ReadElementContentAsBoolean();
            }
            // Consumes the closing "Form" tag, leaving the reader just past this block for the
            // base class.
            reader.ReadEndElement();
        }

        /// <summary>
        /// Write the metadata to xml.
        /// </summary>
        /// <param name="writer">writes Xml</param>
        protected override void WriteCustomXmlElements(XmlWriter writer)
        {
            // The write order here sets the read order: page settings, statistics view, version
            // view, table flag, hierarchy flag. Changing one method without the other breaks
            // restoring saved layouts.
            writer.WriteStartElement("Form");
            this.uxWorkflowSummaryPage.LfPageSettings.WriteXml(writer);
            this.SaveListView(writer, this.uxStatisticsView, "ListView");
            this.SaveListView(writer, this.uxVersionView, "ListView");
            // The two summary page options are written as boolean element values under the fixed
            // English keys held in the fields above.
            XmlUtility.WriteElementString(writer, this.tableEnabledXML, this.uxWorkflowSummaryPage.TableVisible);
            XmlUtility.WriteElementString(writer, this.hierarchyEnabledXML, this.uxWorkflowSummaryPage.HierarchyChecked);
            writer.WriteEndElement();                       
        }


        /// <summary>
        /// Updates the metadata store
        /// </summary>
        /// <param name="e">Information about the event</param>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // This runs on every close, whichever button closed the form, so the author, company
            // and email text is written to the store before the base handler runs.
            this.metadataStore.SetMetadataItem(CanvasMetadataItem.Author, this.uxAuthor.Text);
            this.metadataStore.SetMetadataItem(CanvasMetadataItem.AuthorCompany, this.uxCompany.Text);
            this.metadataStore.SetMetadataItem(CanvasMetadataItem.AuthorEmail, this.uxEmail.Text);
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Set the form content
        /// </summary>
        /// <param name="e">Event args</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // isLoading is raised before any checkbox is set, so the CheckedChanged handlers skip
            // their store writes while the saved values are being shown.
            this.isLoading = true;
            try
            {
                this.uxStartingEntryHelpLink.ToolTipText = Resources.SchedulableInstructions;

                // The form's current title acts as a format string, and any "{0}" in it is
                // replaced by the activity's display name. This includes the PrintSummary title
                // set by the printing constructor.
                this.Text = string.Format(this.Text, this.ContextActivity.DisplayName);
                this.uxWorkflowName.Text = this.ContextActivity.DisplayName;

                this.SetFileProperties();
                this.uxServerName.Text = this.metadataStore.GetMetadataItem<string>(CanvasMetadataItem.WorkflowServerURL, string.Empty);
                this.SetDateLabel(CanvasMetadataItem.PublishedDate, this.uxPublishedDate);
                this.SetIntegerLabel(CanvasMetadataItem.WorkflowVersion, this.uxPublishedVersion);

                // The text boxes and the starting entry and validate design checkboxes follow the
                // form's ReadOnly state; the read-only and forms-start checkboxes stay enabled
                // whatever that state is.
                this.uxAuthor.ReadOnly = this.ReadOnly;
                this.uxAuthor.Text = this.metadataStore.GetMetadataString(CanvasMetadataItem.Author);
                this.uxCompany.ReadOnly = this.ReadOnly;
                this.uxCompany.Text = this.metadataStore.GetMetadataString(CanvasMetadataItem.AuthorCompany);
                this.uxEmail.ReadOnly = this.ReadOnly;
                this.uxEmail.Text = this.metadataStore.GetMetadataString(CanvasMetadataItem.AuthorEmail);

                // The statistics rows are appended to the statistics list view, after any rows
                // already in it.
                this.CalculateStatistics();

                // The summary page gets the same activity, cast as composite, as the root of what
                // it displays.
                this.uxWorkflowSummaryPage.RootActivity = (ICompositeActivityProxyEx)this.contextActivity;

                // Version rows must exist before the date column auto-size below, because
                // ColumnContent sizing measures the rows already present.
                this.LoadFileVersions();

                this.uxStartingEntryAttribute.Enabled = !this.ReadOnly;
                this.uxValidateDesign.Enabled = !this.ReadOnly;

                // These assignments raise CheckedChanged, but the isLoading guard in each handler
                // keeps them from writing back to the store.
                this.uxStartingEntryAttribute.Checked = this.metadataStore.HasAttribute(CanvasAttributeFlag.ExpectsStartingEntry);
                this.uxValidateDesign.Checked = this.metadataStore.HasAttribute(CanvasAttributeFlag.ValidateDesign);
                this.uxReadOnlyAttribute.Checked = this.metadataStore.HasAttribute(CanvasAttributeFlag.ReadOnly);
                this.uxStartedByForms.Checked = this.metadataStore.HasAttribute(CanvasAttributeFlag.ExpectsFormsInitiation);
                // The date column is sized to its content only when no saved version list layout
                // was restored, so a restored width is kept.
                if (!this.loadedVersionGrid)
                {
                    this.uxDateColumnHeader.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
                }
            }
            finally
            {
                // Resetting isLoading in finally means an exception during loading cannot leave
                // the checkbox handlers switched off for good.
                this.isLoading = false;
            }
        }

        /// <summary>
        /// Set the label to display the file name and size
        /// </summary>
        private void SetFileProperties()
        {
            // An empty path, or a path to a file that no longer exists, leaves the file name,
            // folder and size labels with their designer text.
            string filePath = this.metadataStore.GetMetadataItem<string>(CanvasMetadataItem.WorkflowFilePath, string.Empty);
            if (!string.IsNullOrEmpty(filePath))
            {
                FileInfo fileInfo = new FileInfo(filePath);
                if (fileInfo.Exists)
                {
                    this.uxFile.Text = fileInfo.Name;
                    this.uxFilePath.Text = fileInfo.DirectoryName;
                    // fileInfo.Length is the size in bytes, and StringConvert.GetSizeString
                    // formats it for display.
                    this.uxFileSize.Text = StringConvert.GetSizeString(fileInfo.Length);
                }
            }
        }

        /// <summary>
        /// Calculate and display statistics for the current workflow
        /// </summary>
        private void CalculateStatistics()
        {
            // The counters are long and the per-type counts live in a dictionary keyed by display
            // name, which is later sorted into rows.
            long totalActivities = 0;
            long customActivities = 0;
            long disabledActivities = 0;
            Dictionary<string, long> statistics = new Dictionary<string, long>();

            // This is a breadth-first walk over composite activities. The root itself is never
            // counted, only its descendants. Example: a root holding Seq (composite, with two
            // Email children) and one Email gives a total of 4, with Email counted 3 times and Seq
            // once.
            Queue<ICompositeActivityProxyEx> activityQueue = new Queue<ICompositeActivityProxyEx>();
            activityQueue.Enqueue((ICompositeActivityProxyEx)ContextActivity);
            while (activityQueue.Count > 0)
            {
                ICompositeActivityProxyEx currentActivity = activityQueue.Dequeue();

                // Every child counts toward the total, and a composite child is also queued so
                // that its own children are visited later.
                foreach (IActivityProxyEx child in currentActivity.Children)
                {
                    totalActivities++;
                    System.Type activityType = child.GetType();
                    
                    // A child is counted as custom when its assembly-qualified type name does not
                    // end with this fixed public key token suffix; a type with the same token but
                    // a different assembly still counts as built in.
                    if (!activityType.AssemblyQualifiedName.EndsWith("PublicKeyToken=d8428ff9263e6cda"))
                    {
                        customActivities++;
                    }

                    // Disabled children are counted whatever their type, and the children of a
                    // disabled composite are still walked and counted.
                    if (!child.Enabled)
                    {
                        disabledActivities++;
                    }

                    // Falls back to the full type name when the type has no display name, so
                    // distinct types that share a display name are merged into one row.
                    string displayName = Obnevio.AttributeHelper.GetDisplayName(activityType);
                    if (string.IsNullOrEmpty(displayName))
                    {
                        displayName = activityType.FullName;
                    }

                    // A name not yet in the dictionary starts at zero, so its first occurrence
                    // stores a count of 1.
                    long statCount = 0;
                    if (!statistics.TryGetValue(displayName, out statCount))
                    {
                        statCount = 0;
                    }

                    statistics[displayName] = statCount + 1;

                    // Only children that implement ICompositeActivityProxyEx are queued; leaf
                    // activities end the walk on their branch.
                    ICompositeActivityProxyEx childAsFolder = child as ICompositeActivityProxyEx;
                    if (childAsFolder != null)
                    {
                        activityQueue.Enqueue(childAsFolder);
                    }
                }
            }

            // The three summary rows use fixed English captions and always come before the
            // per-type rows.
            ListViewItem item = new ListViewItem("Total Activities");
            item.SubItems.Add(StringConvert.GetString(totalActivities));
            this.uxStatisticsView.Items.Add(item);

            item = new ListViewItem("Custom Activities");
            item.SubItems.Add(StringConvert.GetString(customActivities));
            this.uxStatisticsView.Items.Add(item);

            item = new ListViewItem("Disabled Activities");
            item.SubItems.Add(StringConvert.GetString(disabledActivities));
            this.uxStatisticsView.Items.Add(item);

            // The keys are copied and sorted with the default string comparison, so the per-type
            // rows appear in that order and not in the order they were found.
            List<string> activitySplitList = new List<string>(statistics.Keys);
            activitySplitList.Sort();

            foreach (string name in activitySplitList)
            {
                long count = statistics[name];
                item = new ListViewItem(name);
                item.SubItems.Add(StringConvert.GetString(count));
                this.uxStatisticsView.Items.Add(item);
            }
        }

        /// <summary>
        /// Parse a date from a metadata stream, and display it in a label.
        /// </summary>
        /// <param name="canvasMetadataItem">Metadata stream key</param>
        /// <param name="label">Label to display the date in</param>
        private void SetDateLabel(CanvasMetadataItem canvasMetadataItem, Label label)
        {
            // GetMetadataItem with a default of null returns null when the item is missing, and
            // that leaves the label unchanged.
            object value = this.metadataStore.GetMetadataItem<object>(canvasMetadataItem, null);
            if (value != null && value is DateTime)
            {
                // The stored value is converted to local time before formatting, so a value stored
                // as UTC is shown in the user's time zone.
                label.Text = StringConvert.GetDateTimeString(((DateTime)value).ToLocalTime());
            }
        }

        /// <summary>
        /// Parse a integer from a metadata stream, and display it in a label.
        /// </summary>
        /// <param name="canvasMetadataItem">Metadata stream key</param>
        /// <param name="label">Label to display the integer in</param>
        private void SetIntegerLabel(CanvasMetadataItem canvasMetadataItem, Label label)
        {
            // Only a boxed int is shown; a missing item or a value of any other type, even a long,
            // leaves the label text as it was.
            object value = this.metadataStore.GetMetadataItem<object>(canvasMetadataItem, null);
            if (value != null && value is int)
            {
                label.Text = StringConvert.GetString((int)value);
            }
        }

        /// <summary>
        /// Updates the metadata store when the checkbox value changes
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Information about the event</param>
        private void HandleStartingEntryCheckChanged(object sender, EventArgs e)
        {
            // The isLoading check stops OnLoad's own Checked assignment from writing the value it
            // just read back into the store.
            if (!this.isLoading)
            {
                this.metadataStore.SetAttribute(CanvasAttributeFlag.ExpectsStartingEntry, this.uxStartingEntryAttribute.Checked);
            }
        }

        /// <summary>
        /// Updates the metadata store when the checkbox value changes
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Information about the event</param>
        private void uxStartedByForms_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.isLoading)
            {
                this.metadataStore.SetAttribute(CanvasAttributeFlag.ExpectsFormsInitiation, this.uxStartedByForms.Checked);
            }
        }

        /// <summary>
        /// Updates the metadata store when the checkbox value changes
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Information about the event</param>
        private void HandleValidateDesignCheckChanged(object sender, EventArgs e)
        {
            if (!this.isLoading)
            {
                this.metadataStore.SetAttribute(CanvasAttributeFlag.ValidateDesign, this.uxValidateDesign.Checked);
            }
        }
        
        /// <summary>
        /// Does nothing.
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Information about the event</param>
        private void HandleTrackVersionsForThisWorkflowClicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Updates the metadata store when the checkbox value changes
        /// </summary>
        /// <param name="sender">Event source</param>
        /// <param name="e">Information about the event</param>
        private void HandleReadOnlyCheckChanged(object sender, EventArgs e)
        {
            if (!this.isLoading)
            {
                // Changing this flag does not change the form's ReadOnly state for the dialog that
                // is already open.
                this.metadataStore.SetAttribute(CanvasAttributeFlag.ReadOnly, uxReadOnlyAttribute.Checked);
            }
        }

        /// <summary>
        /// Creates versions header and add them to the version list.
        /// </summary>
        private void LoadFileVersions()
        {
            // One row is added per entry in the version history, and the subitems follow the
            // column order: version number, editor, end time, duration.
            foreach (CanvasVersionInfo versionInfo in this.metadataStore.VersionHistory.Versions)
            {
                ListViewItem item = new ListViewItem(StringConvert.GetString(versionInfo.FileVersionNumber));
                item.SubItems.Add(versionInfo.Editor);
                // The end time is held in UTC and converted to local time before short date
                // formatting.
                item.SubItems.Add(StringConvert.GetShortDateTimeString(versionInfo.EndTimeUTC.ToLocalTime()));
                item.SubItems.Add(StringConvert.ConvertTimeSpanToLongString(versionInfo.Duration));
                // The file name is shown only as a tooltip, which works because ShowItemToolTips
                // is true on the version view.
                item.ToolTipText = versionInfo.FileName;
                this.uxVersionView.Items.Add(item);
            }
        }

        /// <summary>
        /// View help for the specified control.
        /// </summary>
        /// <param name="hevent">The help event args.</param>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            // F1 help is reported with the F1 event source, while uxHelp_Click passes true to
            // report the Button source.
            this.ShowHelp(false);
            base.OnHelpRequested(hevent);
            // Marking the event handled after the base call stops the help request from bubbling
            // up to parent controls.
            hevent.Handled = true;
        }

        /// <summary>
        /// Shows help for form.
        /// </summary>
        private void ShowHelp(bool fromButton)
        {
            // Every help request opens the same fixed topic held in helpTopic, whichever control
            // had focus.
            LfHelpProvider.ShowHelp(
                this,
                HelpNavigator.Topic,
                this.helpTopic,
                true,
                fromButton ? HelpEventSource.Button : HelpEventSource.F1,
                null);
        }

        /// <summary> 
        /// Move the help link when the starting entry checkbox moves
        /// </summary> 
        private void uxStartingEntryAttribute_Move(object sender, EventArgs e)
        {
            this.UpdateHelpLinkLocation();
        }

        /// <summary> 
        /// Move the help link when the starting entry checkbox is resized
        /// </summary> 
        private void uxStartingEntryAttribute_Resize(object sender, EventArgs e)
        {
            this.UpdateHelpLinkLocation();
        }


        /// <summary>
        /// Update the help link location. Must be done manually because it's inside of another panel.
        /// </summary>
        private void UpdateHelpLinkLocation()
        {
            // The link sits in a flow panel inside another panel, so it is placed by hand next to
            // the checkbox each time the checkbox moves or resizes.
            if (this.RightToLeft == RightToLeft.No)
            {
                // Left to right: the link goes just past the checkbox's right edge plus both
                // margins. For example, Right 150 with margins 3 and 3 gives a Left of 156.
                this.uxStartingEntryHelpLink.Left = this.uxStartingEntryAttribute.Right + this.uxStartingEntryAttribute.Margin.Right + uxStartingEntryHelpLink.Margin.Left;
            }
            else
            {
                // Right to left: the link is placed before the checkbox, also subtracting its own
                // width. For example, checkbox Left 200, margins 3 and 3 and a link width of 16
                // give a Left of 178.
                this.uxStartingEntryHelpLink.Left = this.uxStartingEntryAttribute.Left - this.uxStartingEntryAttribute.Margin.Right - uxStartingEntryHelpLink.Margin.Left - this.uxStartingEntryHelpLink.Width;
            }
        }

        /// <summary>
        /// Clears the metadata that stores separate file versions. (WF versions)
        /// Clears the version view.
        /// </summary>
        private void HandleVersionHistoryCleared(object sender, EventArgs e)
        {
            // The store's history is cleared first and then the view, so the two match; nothing
            // asks for confirmation first.
            this.metadataStore.VersionHistory.Clear();
            this.uxVersionView.Items.Clear();
        }

        /// <summary>
        /// Triggers showing the help topic for this property dialog when the help button is clicked.
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">Information about the event</param>
        private void uxHelp_Click(object sender, EventArgs e)
        {
            this.ShowHelp(true);
        }

        /// <summary>
        /// Starts printing when the ok button is clicked
        /// </summary>
        /// <param name="sender">source of the event</param>
        /// <param name="e">Information about the event</param>
        private void uxOK_Click(object sender, EventArgs e)
        {
            // Outside printing mode the click does nothing here; the button's DialogResult of OK
            // closes a modal dialog, and OnFormClosed saves the author fields.
            if (this.OpenForPrinting)
            {
                try
                {
                    uxWorkflowSummaryPage.ShowPrintPreviewDialog();
                }
                catch (Exception ex)
                {
                    // Any exception from the print preview is shown in an error dialog owned by
                    // this form instead of being passed on to the caller.
                    ShortErrorDialog.ShowDialog(ex, this);
                }
            }
        }

        #endregion Protected Methods

        #region Clean up

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Boolean to indicate whether Dispose was called by the programmer.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The designer container owns the context menu and is disposed only on an explicit
                // Dispose call.
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            // Dropping these references breaks the form's links to the store and the activity tree
            // after disposal.
            this.metadataStore = null;
            this.contextActivity = null;
            // The bitmap made from the icon in the constructor is disposed and detached so that
            // the picture box no longer refers to it.
            if (this.uxPictureBox.Image != null)
            {
                this.uxPictureBox.Image.Dispose();
                this.uxPictureBox.Image = null;
            }
            // Removes this form's registration from the help provider before the base disposal
            // runs.
            LfHelpProvider.UnregisterControl(this);
            base.Dispose(disposing);
        }

        #endregion Clean up

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label uxGeneralDiv1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WorkflowMetadataProperties));
            this.uxLocationLabel = new System.Windows.Forms.Label();
            this.uxFileSizeLabel = new System.Windows.Forms.Label();
            this.uxVersionLabel = new System.Windows.Forms.Label();
            this.uxPublishedLabel = new System.Windows.Forms.Label();
            this.uxFileNameLabel = new System.Windows.Forms.Label();
            this.uxServerLabel = new System.Windows.Forms.Label();
            this.uxFilePath = new System.Windows.Forms.Label();
            this.uxFileSize = new System.Windows.Forms.Label();
            this.uxFile = new System.Windows.Forms.Label();
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxPropertyTabs = new System.Windows.Forms.TabControl();
            this.uxGeneralPage = new Obnevio.UI.RtlTabPage();
            this.uxWorkflowName = new System.Windows.Forms.Label();
            this.uxPictureBox = new System.Windows.Forms.PictureBox();
            this.uxFlowPanelWithLabels = new Obnevio.UI.FlowPanelWithLabels();
            this.uxServerName = new System.Windows.Forms.Label();
            this.uxPublishedDate = new System.Windows.Forms.Label();
            this.uxPublishedVersion = new System.Windows.Forms.Label();
            this.uxAttributesContainer = new Obnevio.UI.RtlPanel();
            this.uxStartingEntryFlowPanel = new Obnevio.UI.FlowPanel();
            this.uxStartingEntryAttribute = new System.Windows.Forms.CheckBox();
            this.uxStartingEntryHelpLink = new Obnevio.UI.HelpLink();
            this.uxValidateDesign = new System.Windows.Forms.CheckBox();
            this.uxReadOnlyAttribute = new System.Windows.Forms.CheckBox();
            this.uxAuthorPage = new Obnevio.UI.RtlTabPage();
            this.uxAuthorFlowPanelWithLabels = new Obnevio.UI.FlowPanelWithLabels();
            this.uxAuthor = new Obnevio.UI.LfTextBox();
            this.uxEmail = new Obnevio.UI.LfTextBox();
            this.uxCompany = new Obnevio.UI.LfTextBox();
            this.uxAuthorLabel = new System.Windows.Forms.Label();
            this.uxAuthorEmailLabel = new System.Windows.Forms.Label();
            this.uxAuthorCompanyLabel = new System.Windows.Forms.Label();
            this.uxStatisticsPage = new Obnevio.UI.RtlTabPage();
            this.uxStatisticsView = new Obnevio.UI.LfListView();
            this.uxStatsNameColumn = new System.Windows.Forms.ColumnHeader();
            this.uxStatsValueColumn = new System.Windows.Forms.ColumnHeader();
            this.uxSummaryPage = new Obnevio.UI.RtlTabPage();
            this.uxHistory = new Obnevio.UI.RtlTabPage();
            this.uxPrintFileVersions = new System.Windows.Forms.Button();
            this.uxVersionView = new Obnevio.UI.LfListView();
            this.uxVersionColumn = new System.Windows.Forms.ColumnHeader();
            this.uxFileAuthorColumn = new System.Windows.Forms.ColumnHeader();
            this.uxDateColumnHeader = new System.Windows.Forms.ColumnHeader();
            this.uxFileEditTimeColumn = new System.Windows.Forms.ColumnHeader();
            this.uxFileVersionListContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.uxClearVersionHistoryCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.uxStartedByForms = new System.Windows.Forms.CheckBox();
            this.uxWorkflowSummaryPage = new Obnevio.Workflow.UI.Canvas.WorkflowSummaryPage();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            uxGeneralDiv1 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label uxGeneralDiv2 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label uxGeneralDiv3 = new System.Windows.Forms.Label();
            System.Windows.Forms.Label uxAttributesLabel = new System.Windows.Forms.Label();
            this.uxPropertyTabs.SuspendLayout();
            this.uxGeneralPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxPictureBox)).BeginInit();
            this.uxFlowPanelWithLabels.SuspendLayout();
            this.uxAttributesContainer.SuspendLayout();
            this.uxStartingEntryFlowPanel.SuspendLayout();
            this.uxAuthorPage.SuspendLayout();
            this.uxAuthorFlowPanelWithLabels.SuspendLayout();
            this.uxStatisticsPage.SuspendLayout();
            this.uxSummaryPage.SuspendLayout();
            this.uxHistory.SuspendLayout();
            this.uxFileVersionListContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxGeneralDiv1
            // 
            resources.ApplyResources(uxGeneralDiv1, "uxGeneralDiv1");
            uxGeneralDiv1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            uxGeneralDiv1.Name = "uxGeneralDiv1";
            // 
            // uxGeneralDiv2
            // 
            resources.ApplyResources(uxGeneralDiv2, "uxGeneralDiv2");
            uxGeneralDiv2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            uxGeneralDiv2.Name = "uxGeneralDiv2";
            // 
            // uxGeneralDiv3
            // 
            resources.ApplyResources(uxGeneralDiv3, "uxGeneralDiv3");
            uxGeneralDiv3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            uxGeneralDiv3.Name = "uxGeneralDiv3";
            // 
            // uxAttributesLabel
            // 
            uxAttributesLabel.AutoEllipsis = true;
            resources.ApplyResources(uxAttributesLabel, "uxAttributesLabel");
            uxAttributesLabel.Name = "uxAttributesLabel";
            // 
            // uxLocationLabel
            // 
            this.uxLocationLabel.AutoEllipsis = true;
            resources.ApplyResources(this.uxLocationLabel, "uxLocationLabel");
            this.uxLocationLabel.Name = "uxLocationLabel";
            // 
            // uxFileSizeLabel
            // 
            resources.ApplyResources(this.uxFileSizeLabel, "uxFileSizeLabel");
            this.uxFileSizeLabel.Name = "uxFileSizeLabel";
            // 
            // uxVersionLabel
            // 
            this.uxVersionLabel.AutoEllipsis = true;
            resources.ApplyResources(this.uxVersionLabel, "uxVersionLabel");
            this.uxVersionLabel.Name = "uxVersionLabel";
            // 
            // uxPublishedLabel
            // 
            this.uxPublishedLabel.AutoEllipsis = true;
            resources.ApplyResources(this.uxPublishedLabel, "uxPublishedLabel");
            this.uxPublishedLabel.Name = "uxPublishedLabel";
            // 
            // uxFileNameLabel
            // 
            resources.ApplyResources(this.uxFileNameLabel, "uxFileNameLabel");
            this.uxFileNameLabel.Name = "uxFileNameLabel";
            // 
            // uxServerLabel
            // 
            resources.ApplyResources(this.uxServerLabel, "uxServerLabel");
            this.uxServerLabel.Name = "uxServerLabel";
            // 
            // uxFilePath
            // 
            resources.ApplyResources(this.uxFilePath, "uxFilePath");
            this.uxFilePath.AutoEllipsis = true;
            this.uxFilePath.Name = "uxFilePath";
            // 
            // uxFileSize
            // 
            resources.ApplyResources(this.uxFileSize, "uxFileSize");
            this.uxFileSize.AutoEllipsis = true;
            this.uxFileSize.Name = "uxFileSize";
            // 
            // uxFile
            // 
            resources.ApplyResources(this.uxFile, "uxFile");
            this.uxFile.AutoEllipsis = true;
            this.uxFile.Name = "uxFile";
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            this.uxOK.Click += new System.EventHandler(this.uxOK_Click);
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.uxHelp_Click);
            // 
            // uxPropertyTabs
            // 
            resources.ApplyResources(this.uxPropertyTabs, "uxPropertyTabs");
            this.uxPropertyTabs.Controls.Add(this.uxGeneralPage);
            this.uxPropertyTabs.Controls.Add(this.uxAuthorPage);
            this.uxPropertyTabs.Controls.Add(this.uxStatisticsPage);
            this.uxPropertyTabs.Controls.Add(this.uxSummaryPage);
            this.uxPropertyTabs.Controls.Add(this.uxHistory);
            this.uxPropertyTabs.Name = "uxPropertyTabs";
            this.uxPropertyTabs.SelectedIndex = 0;
            // 
            // uxGeneralPage
            // 
            this.uxGeneralPage.Controls.Add(uxGeneralDiv3);
            this.uxGeneralPage.Controls.Add(uxGeneralDiv2);
            this.uxGeneralPage.Controls.Add(uxGeneralDiv1);
            this.uxGeneralPage.Controls.Add(this.uxWorkflowName);
            this.uxGeneralPage.Controls.Add(this.uxPictureBox);
            this.uxGeneralPage.Controls.Add(this.uxFlowPanelWithLabels);
            resources.ApplyResources(this.uxGeneralPage, "uxGeneralPage");
            this.uxGeneralPage.Name = "uxGeneralPage";
            this.uxGeneralPage.RightToLeftLayout = false;
            this.uxGeneralPage.UseVisualStyleBackColor = true;
            // 
            // uxWorkflowName
            // 
            resources.ApplyResources(this.uxWorkflowName, "uxWorkflowName");
            this.uxWorkflowName.AutoEllipsis = true;
            this.uxWorkflowName.Name = "uxWorkflowName";
            // 
            // uxPictureBox
            // 
            resources.ApplyResources(this.uxPictureBox, "uxPictureBox");
            this.uxPictureBox.Name = "uxPictureBox";
            this.uxPictureBox.TabStop = false;
            // 
            // uxFlowPanelWithLabels
            // 
            resources.ApplyResources(this.uxFlowPanelWithLabels, "uxFlowPanelWithLabels");
            this.uxFlowPanelWithLabels.Control1 = this.uxFile;
            this.uxFlowPanelWithLabels.Control2 = this.uxFileSize;
            this.uxFlowPanelWithLabels.Control3 = this.uxFilePath;
            this.uxFlowPanelWithLabels.Control4 = this.uxServerName;
            this.uxFlowPanelWithLabels.Control5 = this.uxPublishedDate;
            this.uxFlowPanelWithLabels.Control6 = this.uxPublishedVersion;
            this.uxFlowPanelWithLabels.Control7 = this.uxAttributesContainer;
            this.uxFlowPanelWithLabels.Controls.Add(this.uxFile);
            this.uxFlowPanelWithLabels.Controls.Add(this.uxFileSize);
            this.uxFlowPanelWithLabels.Controls.Add(this.uxFilePath);
            this.uxFlowPanelWithLabels.Controls.Add(this.uxServerName);
            this.uxFlowPanelWithLabels.Controls.Add(this.uxPublishedDate);
            this.uxFlowPanelWithLabels.Controls.Add(this.uxPublishedVersion);
            this.uxFlowPanelWithLabels.Controls.Add(this.uxAttributesContainer);
            this.uxFlowPanelWithLabels.Controls.Add(this.uxFileNameLabel);
            this.uxFlowPanelWithLabels.Controls.Add(this.uxFileSizeLabel);
            this.uxFlowPanelWithLabels.Controls.Add(this.uxLocationLabel);
            this.uxFlowPanelWithLabels.Controls.Add(this.uxServerLabel);
            this.uxFlowPanelWithLabels.Controls.Add(this.uxPublishedLabel);
            this.uxFlowPanelWithLabels.Controls.Add(this.uxVersionLabel);
            this.uxFlowPanelWithLabels.Controls.Add(uxAttributesLabel);
            this.uxFlowPanelWithLabels.Label1 = this.uxFileNameLabel;
            this.uxFlowPanelWithLabels.Label2 = this.uxFileSizeLabel;
            this.uxFlowPanelWithLabels.Label3 = this.uxLocationLabel;
            this.uxFlowPanelWithLabels.Label4 = this.uxServerLabel;
            this.uxFlowPanelWithLabels.Label5 = this.uxPublishedLabel;
            this.uxFlowPanelWithLabels.Label6 = this.uxVersionLabel;
            this.uxFlowPanelWithLabels.Label7 = uxAttributesLabel;
            this.uxFlowPanelWithLabels.MinimumControlWidth = 0;
            this.uxFlowPanelWithLabels.Name = "uxFlowPanelWithLabels";
            // 
            // uxServerName
            // 
            resources.ApplyResources(this.uxServerName, "uxServerName");
            this.uxServerName.AutoEllipsis = true;
            this.uxServerName.Name = "uxServerName";
            // 
            // uxPublishedDate
            // 
            resources.ApplyResources(this.uxPublishedDate, "uxPublishedDate");
            this.uxPublishedDate.AutoEllipsis = true;
            this.uxPublishedDate.Name = "uxPublishedDate";
            // 
            // uxPublishedVersion
            // 
            resources.ApplyResources(this.uxPublishedVersion, "uxPublishedVersion");
            this.uxPublishedVersion.AutoEllipsis = true;
            this.uxPublishedVersion.Name = "uxPublishedVersion";
            // 
            // uxAttributesContainer
            // 
            resources.ApplyResources(this.uxAttributesContainer, "uxAttributesContainer");
            this.uxAttributesContainer.Controls.Add(this.uxStartedByForms);
            this.uxAttributesContainer.Controls.Add(this.uxStartingEntryFlowPanel);
            this.uxAttributesContainer.Controls.Add(this.uxReadOnlyAttribute);
            this.uxAttributesContainer.Controls.Add(this.uxValidateDesign);
            this.uxAttributesContainer.Name = "uxAttributesContainer";
            this.uxAttributesContainer.RightToLeftLayout = false;
            // 
            // uxStartingEntryFlowPanel
            // 
            resources.ApplyResources(this.uxStartingEntryFlowPanel, "uxStartingEntryFlowPanel");
            this.uxStartingEntryFlowPanel.ArrangeByTabOrder = true;
            this.uxStartingEntryFlowPanel.Controls.Add(this.uxStartingEntryAttribute);
            this.uxStartingEntryFlowPanel.Controls.Add(this.uxStartingEntryHelpLink);
            this.uxStartingEntryFlowPanel.Name = "uxStartingEntryFlowPanel";
            // 
            // uxStartingEntryAttribute
            // 
            resources.ApplyResources(this.uxStartingEntryAttribute, "uxStartingEntryAttribute");
            this.uxStartingEntryAttribute.Name = "uxStartingEntryAttribute";
            this.uxStartingEntryAttribute.UseVisualStyleBackColor = true;
            this.uxStartingEntryAttribute.CheckedChanged += new System.EventHandler(this.HandleStartingEntryCheckChanged);
            this.uxStartingEntryAttribute.Move += new System.EventHandler(this.uxStartingEntryAttribute_Move);
            this.uxStartingEntryAttribute.Resize += new System.EventHandler(this.uxStartingEntryAttribute_Resize);
            // 
            // uxStartingEntryHelpLink
            // 
            resources.ApplyResources(this.uxStartingEntryHelpLink, "uxStartingEntryHelpLink");
            this.uxStartingEntryHelpLink.HelpLinkStyle = HelpLinkStyle.Icon;
            this.uxStartingEntryHelpLink.Name = "uxStartingEntryHelpLink";
            this.uxStartingEntryHelpLink.SpaceBarClicksLink = true;
            this.uxStartingEntryHelpLink.TabStop = false;
            this.uxStartingEntryHelpLink.VideoUrl = null;
            this.uxStartingEntryHelpLink.WebsiteUrl = null;
            // 
            // uxValidateDesign
            // 
            resources.ApplyResources(this.uxValidateDesign, "uxValidateDesign");
            this.uxValidateDesign.Name = "uxValidateDesign";
            this.uxValidateDesign.UseVisualStyleBackColor = true;
            this.uxValidateDesign.CheckedChanged += new System.EventHandler(this.HandleValidateDesignCheckChanged);
            // 
            // uxReadOnlyAttribute
            // 
            resources.ApplyResources(this.uxReadOnlyAttribute, "uxReadOnlyAttribute");
            this.uxReadOnlyAttribute.Name = "uxReadOnlyAttribute";
            this.uxReadOnlyAttribute.UseVisualStyleBackColor = true;
            this.uxReadOnlyAttribute.CheckedChanged += new System.EventHandler(this.HandleReadOnlyCheckChanged);
            // 
            // uxAuthorPage
            // 
            this.uxAuthorPage.Controls.Add(this.uxAuthorFlowPanelWithLabels);
            resources.ApplyResources(this.uxAuthorPage, "uxAuthorPage");
            this.uxAuthorPage.Name = "uxAuthorPage";
            this.uxAuthorPage.RightToLeftLayout = false;
            this.uxAuthorPage.UseVisualStyleBackColor = true;
            // 
            // uxAuthorFlowPanelWithLabels
            // 
            resources.ApplyResources(this.uxAuthorFlowPanelWithLabels, "uxAuthorFlowPanelWithLabels");
            this.uxAuthorFlowPanelWithLabels.Control1 = this.uxAuthor;
            this.uxAuthorFlowPanelWithLabels.Control2 = this.uxEmail;
            this.uxAuthorFlowPanelWithLabels.Control3 = this.uxCompany;
            this.uxAuthorFlowPanelWithLabels.Controls.Add(this.uxAuthor);
            this.uxAuthorFlowPanelWithLabels.Controls.Add(this.uxEmail);
            this.uxAuthorFlowPanelWithLabels.Controls.Add(this.uxCompany);
            this.uxAuthorFlowPanelWithLabels.Controls.Add(this.uxAuthorLabel);
            this.uxAuthorFlowPanelWithLabels.Controls.Add(this.uxAuthorEmailLabel);
            this.uxAuthorFlowPanelWithLabels.Controls.Add(this.uxAuthorCompanyLabel);
            this.uxAuthorFlowPanelWithLabels.Label1 = this.uxAuthorLabel;
            this.uxAuthorFlowPanelWithLabels.Label2 = this.uxAuthorEmailLabel;
            this.uxAuthorFlowPanelWithLabels.Label3 = this.uxAuthorCompanyLabel;
            this.uxAuthorFlowPanelWithLabels.MinimumControlWidth = 0;
            this.uxAuthorFlowPanelWithLabels.Name = "uxAuthorFlowPanelWithLabels";
            // 
            // uxAuthor
            // 
            resources.ApplyResources(this.uxAuthor, "uxAuthor");
            this.uxAuthor.Name = "uxAuthor";
            this.uxAuthor.UseInternalContextMenu = true;
            // 
            // uxEmail
            // 
            resources.ApplyResources(this.uxEmail, "uxEmail");
            this.uxEmail.Name = "uxEmail";
            this.uxEmail.UseInternalContextMenu = true;
            // 
            // uxCompany
            // 
            resources.ApplyResources(this.uxCompany, "uxCompany");
            this.uxCompany.Name = "uxCompany";
            this.uxCompany.UseInternalContextMenu = true;
            // 
            // uxAuthorLabel
            // 
            this.uxAuthorLabel.AutoEllipsis = true;
            resources.ApplyResources(this.uxAuthorLabel, "uxAuthorLabel");
            this.uxAuthorLabel.Name = "uxAuthorLabel";
            // 
            // uxAuthorEmailLabel
            // 
            this.uxAuthorEmailLabel.AutoEllipsis = true;
            resources.ApplyResources(this.uxAuthorEmailLabel, "uxAuthorEmailLabel");
            this.uxAuthorEmailLabel.Name = "uxAuthorEmailLabel";
            // 
            // uxAuthorCompanyLabel
            // 
            this.uxAuthorCompanyLabel.AutoEllipsis = true;
            resources.ApplyResources(this.uxAuthorCompanyLabel, "uxAuthorCompanyLabel");
            this.uxAuthorCompanyLabel.Name = "uxAuthorCompanyLabel";
            // 
            // uxStatisticsPage
            // 
            this.uxStatisticsPage.Controls.Add(this.uxStatisticsView);
            resources.ApplyResources(this.uxStatisticsPage, "uxStatisticsPage");
            this.uxStatisticsPage.Name = "uxStatisticsPage";
            this.uxStatisticsPage.RightToLeftLayout = false;
            this.uxStatisticsPage.UseVisualStyleBackColor = true;
            // 
            // uxStatisticsView
            // 
            this.uxStatisticsView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.uxStatsNameColumn,
            this.uxStatsValueColumn});
            resources.ApplyResources(this.uxStatisticsView, "uxStatisticsView");
            this.uxStatisticsView.FullRowSelect = true;
            this.uxStatisticsView.Name = "uxStatisticsView";
            this.uxStatisticsView.ReadOnly = false;
            this.uxStatisticsView.UseCompatibleStateImageBehavior = false;
            this.uxStatisticsView.View = System.Windows.Forms.View.Details;
            // 
            // uxStatsNameColumn
            // 
            resources.ApplyResources(this.uxStatsNameColumn, "uxStatsNameColumn");
            // 
            // uxStatsValueColumn
            // 
            resources.ApplyResources(this.uxStatsValueColumn, "uxStatsValueColumn");
            // 
            // uxSummaryPage
            // 
            this.uxSummaryPage.Controls.Add(this.uxWorkflowSummaryPage);
            resources.ApplyResources(this.uxSummaryPage, "uxSummaryPage");
            this.uxSummaryPage.Name = "uxSummaryPage";
            this.uxSummaryPage.RightToLeftLayout = false;
            this.uxSummaryPage.UseVisualStyleBackColor = true;
            // 
            // uxHistory
            // 
            this.uxHistory.Controls.Add(this.uxPrintFileVersions);
            this.uxHistory.Controls.Add(this.uxVersionView);
            resources.ApplyResources(this.uxHistory, "uxHistory");
            this.uxHistory.Name = "uxHistory";
            this.uxHistory.RightToLeftLayout = false;
            this.uxHistory.UseVisualStyleBackColor = true;
            // 
            // uxPrintFileVersions
            // 
            resources.ApplyResources(this.uxPrintFileVersions, "uxPrintFileVersions");
            this.uxPrintFileVersions.Name = "uxPrintFileVersions";
            this.uxPrintFileVersions.UseVisualStyleBackColor = true;
            // 
            // uxVersionView
            // 
            resources.ApplyResources(this.uxVersionView, "uxVersionView");
            this.uxVersionView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.uxVersionColumn,
            this.uxFileAuthorColumn,
            this.uxDateColumnHeader,
            this.uxFileEditTimeColumn});
            this.uxVersionView.ContextMenuStrip = this.uxFileVersionListContextMenu;
            this.uxVersionView.FullRowSelect = true;
            this.uxVersionView.Name = "uxVersionView";
            this.uxVersionView.ReadOnly = false;
            this.uxVersionView.ShowItemToolTips = true;
            this.uxVersionView.UseCompatibleStateImageBehavior = false;
            this.uxVersionView.View = System.Windows.Forms.View.Details;
            // 
            // uxVersionColumn
            // 
            resources.ApplyResources(this.uxVersionColumn, "uxVersionColumn");
            // 
            // uxFileAuthorColumn
            // 
            resources.ApplyResources(this.uxFileAuthorColumn, "uxFileAuthorColumn");
            // 
            // uxDateColumnHeader
            // 
            resources.ApplyResources(this.uxDateColumnHeader, "uxDateColumnHeader");
            // 
            // uxFileEditTimeColumn
            // 
            resources.ApplyResources(this.uxFileEditTimeColumn, "uxFileEditTimeColumn");
            // 
            // uxFileVersionListContextMenu
            // 
            this.uxFileVersionListContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.uxClearVersionHistoryCommand});
            this.uxFileVersionListContextMenu.Name = "uxFileVersionListContextMenu";
            resources.ApplyResources(this.uxFileVersionListContextMenu, "uxFileVersionListContextMenu");
            // 
            // uxClearVersionHistoryCommand
            // 
            this.uxClearVersionHistoryCommand.Name = "uxClearVersionHistoryCommand";
            resources.ApplyResources(this.uxClearVersionHistoryCommand, "uxClearVersionHistoryCommand");
            this.uxClearVersionHistoryCommand.Click += new System.EventHandler(this.HandleVersionHistoryCleared);
            // 
            // uxStartedByForms
            // 
            resources.ApplyResources(this.uxStartedByForms, "uxStartedByForms");
            this.uxStartedByForms.Name = "uxStartedByForms";
            this.uxStartedByForms.UseVisualStyleBackColor = true;
            this.uxStartedByForms.CheckedChanged += new System.EventHandler(this.uxStartedByForms_CheckedChanged);
            // 
            // uxWorkflowSummaryPage
            // 
            resources.ApplyResources(this.uxWorkflowSummaryPage, "uxWorkflowSummaryPage");
            this.uxWorkflowSummaryPage.HierarchyChecked = false;
            this.uxWorkflowSummaryPage.Name = "uxWorkflowSummaryPage";
            this.uxWorkflowSummaryPage.PrintVisible = false;
            this.uxWorkflowSummaryPage.RightToLeftLayout = false;
            this.uxWorkflowSummaryPage.RootActivity = null;
            this.uxWorkflowSummaryPage.TableVisible = false;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.FillWeight = 60F;
            resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            // 
            // WorkflowMetadataProperties
            // 
            this.AcceptButton = this.uxOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxPropertyTabs);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.MaximizeBox = true;
            this.Name = "WorkflowMetadataProperties";
            this.uxPropertyTabs.ResumeLayout(false);
            this.uxGeneralPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uxPictureBox)).EndInit();
            this.uxFlowPanelWithLabels.ResumeLayout(false);
            this.uxFlowPanelWithLabels.PerformLayout();
            this.uxAttributesContainer.ResumeLayout(false);
            this.uxAttributesContainer.PerformLayout();
            this.uxStartingEntryFlowPanel.ResumeLayout(false);
            this.uxStartingEntryFlowPanel.PerformLayout();
            this.uxAuthorPage.ResumeLayout(false);
            this.uxAuthorFlowPanelWithLabels.ResumeLayout(false);
            this.uxAuthorFlowPanelWithLabels.PerformLayout();
            this.uxStatisticsPage.ResumeLayout(false);
            this.uxSummaryPage.ResumeLayout(false);
            this.uxHistory.ResumeLayout(false);
            this.uxFileVersionListContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        #region Class Member Declarations

        /// <summary>
        /// Help topic linking to help on Workflow Properties dialog.
        /// </summary>
        private string helpTopic = "Workflow Properties";

        /// <summary>
        /// This store is read in OnLoad, written by the checkbox handlers, the version history
        /// command and OnFormClosed, and set to null in Dispose.
        /// </summary>
        private CanvasMetadataStore metadataStore;
        private IActivityProxyEx contextActivity;
        /// <summary>
        /// True only while OnLoad is filling the controls; the CheckedChanged handlers check it
        /// before writing to the store.
        /// </summary>
        private bool isLoading;
        private bool loadedVersionGrid; //Keeps track of whether or not the version grid was loaded from metadata.

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button uxOK;
        private System.Windows.Forms.Button uxCancel;
        private System.Windows.Forms.Button uxHelp;
        private System.Windows.Forms.TabControl uxPropertyTabs;
        private System.Windows.Forms.CheckBox uxStartingEntryAttribute;
        private System.Windows.Forms.Label uxWorkflowName;
        private System.Windows.Forms.PictureBox uxPictureBox;
        private System.Windows.Forms.CheckBox uxReadOnlyAttribute;
        private System.Windows.Forms.Label uxAuthorCompanyLabel;
        private System.Windows.Forms.Label uxAuthorLabel;
        private Obnevio.UI.LfTextBox uxEmail;
        private Obnevio.UI.LfTextBox uxCompany;
        private Obnevio.UI.LfTextBox uxAuthor;
        private System.Windows.Forms.Label uxAuthorEmailLabel;
        /// <summary>
        /// Holds the fixed total, custom and disabled rows, then one sorted row per activity
        /// display name, with counts formatted by StringConvert.
        /// </summary>
        private Obnevio.UI.LfListView uxStatisticsView;
        /// <summary>
        /// Shows one row per version history entry; its layout is saved and restored through the
        /// custom XML methods, and its context menu offers the clear history command.
        /// </summary>
        private Obnevio.UI.LfListView uxVersionView;
        private System.Windows.Forms.Button uxPrintFileVersions;
        private System.Windows.Forms.ColumnHeader uxStatsNameColumn;
        private System.Windows.Forms.ColumnHeader uxStatsValueColumn;
        private System.Windows.Forms.ColumnHeader uxVersionColumn;
        private System.Windows.Forms.ColumnHeader uxFileAuthorColumn;
        private System.Windows.Forms.ColumnHeader uxDateColumnHeader;
        private System.Windows.Forms.ColumnHeader uxFileEditTimeColumn;
        private System.Windows.Forms.Label uxFilePath;
        private System.Windows.Forms.Label uxFileSize;
        private System.Windows.Forms.Label uxFile;
        private System.Windows.Forms.Label uxPublishedVersion;
        private System.Windows.Forms.Label uxPublishedDate;
        private System.Windows.Forms.Label uxServerName;
        /// <summary>
        /// Positioned by UpdateHelpLinkLocation, not by its panel, so it follows the starting entry
        /// checkbox in both reading directions.
        /// </summary>
        private Obnevio.UI.HelpLink uxStartingEntryHelpLink;
        private Obnevio.UI.FlowPanelWithLabels uxFlowPanelWithLabels;
        private Obnevio.UI.RtlPanel uxAttributesContainer;
        private System.Windows.Forms.CheckBox uxValidateDesign;
        private Obnevio.UI.FlowPanelWithLabels uxAuthorFlowPanelWithLabels;
        private System.Windows.Forms.Label uxLocationLabel;
        private System.Windows.Forms.Label uxFileSizeLabel;
        private System.Windows.Forms.Label uxVersionLabel;
        private System.Windows.Forms.Label uxPublishedLabel;
        private System.Windows.Forms.Label uxFileNameLabel;
        private System.Windows.Forms.Label uxServerLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private Obnevio.UI.RtlTabPage uxGeneralPage;
        private Obnevio.UI.RtlTabPage uxAuthorPage;
        private Obnevio.UI.RtlTabPage uxStatisticsPage;
        private Obnevio.UI.RtlTabPage uxSummaryPage;
        private Obnevio.UI.RtlTabPage uxHistory;
        /// <summary>
        /// Its page settings, table and hierarchy options go through the custom XML methods, and
        /// its root activity is set in OnLoad.
        /// </summary>
        private Obnevio.Workflow.UI.Canvas.WorkflowSummaryPage uxWorkflowSummaryPage;
        private System.Windows.Forms.ContextMenuStrip uxFileVersionListContextMenu;
        private System.Windows.Forms.ToolStripMenuItem uxClearVersionHistoryCommand;
        private Obnevio.UI.FlowPanel uxStartingEntryFlowPanel;
        private System.Windows.Forms.CheckBox uxStartedByForms;

        #endregion
    }
}
