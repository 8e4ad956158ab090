/*
 * Shows a collapsible details block: a name row, a description link and up to six extra
 * label/value rows, all laid out by a flow panel. Callers fill it with SetName, SetDescription,
 * ResetHiddenLabels and then AddInformation calls. Each AddInformation call claims the next slot
 * in two parallel lists, and numHiddenEntries counts the claimed slots. Expanded shows or hides
 * the claimed slots. Expanded, AddInformation, ResumeLayout and becoming visible each set Height
 * to the flow panel's top plus the height it reports at its current width. Link clicks on the
 * description and on the last two value slots are forwarded to delegates the caller supplies.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Obnevio.UI;

namespace Obnevio.Workflow.UI.Search
{
    public class Details : RtlUserControl
    {
        #region Constants

        /// <summary>
        /// Equals the number of slots the constructor adds to each of the two lists.
        /// </summary>
        private const int MaxNumberHiddenEntries = 6;

        #endregion // Constants

        #region Static Member Vars

        /// <summary>
        /// Cached on first use and shared by every instance, so each icon resource is converted to
        /// a bitmap at most once.
        /// </summary>
        private static System.Drawing.Image plusBoxImage;
        private static System.Drawing.Image minusBoxImage;

        #endregion

        #region Member Vars

        /// <summary>
        /// Parallel to hiddenValueLabelsList: index i in both lists is the caption and the value of
        /// the same entry.
        /// </summary>
        private List<Label> hiddenLabelsList = new List<Label>();
        /// <summary>
        /// Typed as Control because slots 0 to 3 are LfTextBox and slots 4 and 5 are LfLinkLabel.
        /// </summary>
        private List<Control> hiddenValueLabelsList = new List<Control>();
        /// <summary>
        /// Number of slots claimed from index 0 upward; only ResetHiddenLabels sets it back to
        /// zero.
        /// </summary>
        private int numHiddenEntries;
        /// <summary>
        /// Starts true so the constructor's Expanded = false passes the change check and actually
        /// runs the collapse logic.
        /// </summary>
        private bool expanded = true;
        private bool headerLinkVisible = true;
        private bool allowCollapsing = true;

        /// <summary>
        /// Invoked on link clicks; when null, the click does nothing.
        /// </summary>
        private VoidDelegate descripLinkCallback;
        private VoidDelegate hiddenValue6Callback;
        private VoidDelegate hiddenValue7Callback;

        private String toolTipMessage;

        private System.ComponentModel.IContainer components;
        private FlowPanelWithLabels uxDetailsFlowPanel;
        private Label uxNameLabel;
        private Label uxHiddenLabel3;
        private Label uxHiddenLabel4;
        private Label uxHiddenLabel5;
        private Label uxHiddenLabel6;
        private LfLinkLabel uxDescriptionLabel;
        private Label uxHiddenLabel2;
        private LfLinkLabel uxHiddenValue7;
        private FlatButton uxExpand;
        private Label uxHiddenLabel7;
        private LfLinkLabel uxHiddenValue6;
        private System.Windows.Forms.ToolTip uxToolTip;
        private LfTextBox uxName;
        private LfTextBox uxHiddenValue2;
        private LfTextBox uxHiddenValue3;
        private LfTextBox uxHiddenValue4;
        private LfTextBox uxHiddenValue5;

        #endregion // Member Vars

        #region Constructor

        public Details()
        {
            InitializeComponent();

            // put all my hidden labels into one common collection for easier parsing when we
            // want to add hidden values

            hiddenLabelsList.Add(uxHiddenLabel2);
            hiddenLabelsList.Add(uxHiddenLabel3);
            hiddenLabelsList.Add(uxHiddenLabel4);
            hiddenLabelsList.Add(uxHiddenLabel5);
            hiddenLabelsList.Add(uxHiddenLabel6);
            hiddenLabelsList.Add(uxHiddenLabel7);

            hiddenValueLabelsList.Add(uxHiddenValue2);
            hiddenValueLabelsList.Add(uxHiddenValue3);
            hiddenValueLabelsList.Add(uxHiddenValue4);
            hiddenValueLabelsList.Add(uxHiddenValue5);
            hiddenValueLabelsList.Add(uxHiddenValue6);
            hiddenValueLabelsList.Add(uxHiddenValue7);

            // With visual styles on, the five text boxes get the window background; the two
            // link-label slots are left unchanged.
            if (Application.RenderWithVisualStyles)
            {
                uxName.BackColor = SystemColors.Window;
                uxHiddenValue2.BackColor = SystemColors.Window;
                uxHiddenValue3.BackColor = SystemColors.Window;
                uxHiddenValue4.BackColor = SystemColors.Window;
                uxHiddenValue5.BackColor = SystemColors.Window;
            }

            // turn off all hidden labels
            // the actual settings will set events to be raised so they can be setup
            // appropriately
            Expanded = false;
        }

        #endregion

        #region Properties

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Expanded
        {
            get
            {
                return expanded;
            }
            set
            {
                if (expanded != value)
                {
                    // note that we just got expanded and need to hide/show my fields
                    expanded = value;
                    // The minus image is shown while expanded and the plus image while collapsed.
                    uxExpand.Image = (expanded == true) ? MinusBoxImage : PlusBoxImage;
                    UpdateVisibleStates();
                    // Runs after UpdateVisibleStates, so the panel measures the new visibility and
                    // the control resizes to fit it.
                    this.Height = uxDetailsFlowPanel.Top + uxDetailsFlowPanel.GetHeight(this.uxDetailsFlowPanel.Width);
                }
            }
        }

        public bool AllowCollapsing
        {
            get
            {
                return allowCollapsing;
            }
            set
            {
                if (allowCollapsing != value)
                {
                    allowCollapsing = value;

                    // If we're going to allow them to collapse, then if they want to expand,
                    // we need to take up all the space and give the "Plus/Minus" button some
                    // room so we don't overlap those two...
                    // if we don't allow for collapsing, we also get rid the of the "Plus/minus"
                    // button
                    if (!allowCollapsing)
                    {
                        // Entries cannot stay collapsed once the toggle button is gone, so turning
                        // collapsing off forces them visible first.
                        Expanded = true;
                    }

                    // The button appears only if at least one entry exists, matching what
                    // AddInformation does for the first entry.
                    uxExpand.Visible = (numHiddenEntries > 0) && allowCollapsing;

                    // Example: Width 300 and button width 16. Left-to-right with collapsing
                    // allowed gives left 16 and width 284. With collapsing off the panel gets left
                    // 0 and width 300. Right-to-left always keeps left 0 and only narrows the
                    // width.
                    int newLeft = ((RightToLeft == RightToLeft.No) ?
                        ((allowCollapsing) ? this.uxExpand.Width : 0) : 0);
                    int newWidth = this.Width - ((allowCollapsing) ? this.uxExpand.Width : 0);

                    // aside:  we'll use Bounds here so we don't have to worry about the order operations
                    // are performed to keep from clipping it
                    uxDetailsFlowPanel.Bounds =
                        new Rectangle(newLeft,
                        uxDetailsFlowPanel.Top, newWidth,
                        uxDetailsFlowPanel.Height);
                }
            }
        }

        public string ToolTipMessage
        {
            get
            {
                return toolTipMessage;
            }
            set
            {
                toolTipMessage = value;
                // A non-empty message is attached to the description link. Null or empty calls
                // RemoveAll, which is fine because this control only ever sets one tooltip.
                if (!String.IsNullOrEmpty(toolTipMessage))
                {
                    uxToolTip.SetToolTip(uxDescriptionLabel, value);
                }
                else
                {
                    uxToolTip.RemoveAll();
                }
            }
        }

        public bool HeaderLinkVisible
        {
            get
            {
                return headerLinkVisible;
            }
            set
            {
                if (headerLinkVisible != value)
                {
                    headerLinkVisible = value;

                    // if the header link is not this, then move my "Plus/minus" button and my
                    // detail flow panel up to where it would be if the header link were visible
                    if (!headerLinkVisible)
                    {
                        uxDescriptionLabel.Visible = false;
                        // The button and the panel move up to the hidden label's top, closing the
                        // gap it leaves.
                        uxExpand.Top = uxDescriptionLabel.Top;
                        uxDetailsFlowPanel.Top = uxDescriptionLabel.Top;
                    }
                }
            }
        }

        /// <summary>
        /// Called by uxDescriptionLabel_LinkClicked. It is hidden from the designer and not
        /// serialized, so it must be set in code.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VoidDelegate DescripLinkCallback
        {
            get
            {
                return descripLinkCallback;
            }
            set
            {
                descripLinkCallback = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VoidDelegate HiddenValue6Callback
        {
            get
            {
                return hiddenValue6Callback;
            }
            set
            {
                hiddenValue6Callback = value;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VoidDelegate HiddenValue7Callback
        {
            get
            {
                return hiddenValue7Callback;
            }
            set
            {
                hiddenValue7Callback = value;
            }
        }

        #endregion

        #region Static Properties

        private static System.Drawing.Image PlusBoxImage
        {
            get
            {
                if (plusBoxImage == null)
                {
                    // The Icon is disposed right after ToBitmap; only the resulting 16x16 bitmap
                    // is kept in the static field.
                    using (Icon icon = new Icon(Obnevio.Workflow.Resources.ExpandActivity,16,16))
                    {
                        plusBoxImage = icon.ToBitmap();
                    }
                }

                return plusBoxImage;
            }
        }

        private static System.Drawing.Image MinusBoxImage
        {
            get
            {
                if (minusBoxImage == null)
                {
                    using (Icon icon16 = new Icon(Obnevio.Workflow.Resources.CollapseActivity, 16, 16))
                    {
                        minusBoxImage = icon16.ToBitmap();
                    }
                }
                return minusBoxImage;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Only the count is reset. Text and visibility of slots used earlier stay as they are
        /// until AddInformation overwrites them or Expanded changes.
        /// </summary>
        public void ResetHiddenLabels()
        {
            // this number denotes how many label controls in the flow panel are "active"
            // so, we set it to zero and each time we add a set set of hidden labels,
            // it's incremented

            numHiddenEntries = 0;
        }

        public void AddInformation(string name, string value)
        {
            AddInformation(name, value, false);
        }

        /// <summary>
        /// The first call also shows the toggle button, as long as collapsing is allowed.
        /// </summary>
        public void AddInformation(string name, string value, bool enabled)
        {
            if (numHiddenEntries == 0)
            {
                if (allowCollapsing)
                {
                    uxExpand.Visible = true;
                }
            }

            // A colon is appended when missing: "Owner" becomes "Owner:", and "Owner:" stays as it
            // is.
            if (!name.EndsWith(":"))
            {
                name = System.String.Format("{0}:", name);
            }

            // The slot is chosen by numHiddenEntries. A seventh call without ResetHiddenLabels
            // indexes past the six-entry lists and throws ArgumentOutOfRangeException.
            hiddenLabelsList[numHiddenEntries].Text = name;
            hiddenValueLabelsList[numHiddenEntries].Text = value;
            hiddenLabelsList[numHiddenEntries].Visible = Expanded;
            hiddenValueLabelsList[numHiddenEntries].Visible = Expanded;
            // enabled only affects the fifth and sixth entries, which are link labels; the
            // two-argument overload passes false, so those links start disabled.
            if (hiddenValueLabelsList[numHiddenEntries] is LfLinkLabel)
            {
                ((LfLinkLabel)hiddenValueLabelsList[numHiddenEntries]).Enabled = enabled;
            }

            ++numHiddenEntries;

            // adjust my height to account for the new stuff we added
            Height = uxDetailsFlowPanel.Top + uxDetailsFlowPanel.GetHeight(this.uxDetailsFlowPanel.Width);
        }

        public void SetName(string name)
        {
            uxName.Text = name;
        }

        public void SetDescription(string description)
        {
            uxDescriptionLabel.Text = description;
        }

        /// <summary>
        /// A slot is visible only if it is claimed and the block is expanded. Example: with two
        /// entries and expanded, slots 0 and 1 show and slots 2 to 5 hide.
        /// </summary>
        private void UpdateVisibleStates()
        {
            for (int i = 0; i < hiddenLabelsList.Count; i++)
            {
                this.hiddenLabelsList[i].Visible = ((i < numHiddenEntries) && Expanded);
            }

            for (int i = 0; i < hiddenValueLabelsList.Count; i++)
            {
                this.hiddenValueLabelsList[i].Visible = ((i < numHiddenEntries) && Expanded);
            }
        }


        public void SetNameLabelText(String text)
        {
            uxNameLabel.Text = text;
        }

        /// <summary>
        /// Hides, not overrides, the base method and only suspends the flow panel. A call made
        /// through a Control reference reaches the base SuspendLayout instead.
        /// </summary>
        public void SuspendLayout()
        {
             uxDetailsFlowPanel.SuspendLayout();
        }

        public void ResumeLayout()
        {
             ResumeLayout(true);
        }

        /// <summary>
        /// After layout resumes, the height is recomputed so any changes made while suspended are
        /// reflected.
        /// </summary>
        public void ResumeLayout(Boolean performLayout)
        {
            uxDetailsFlowPanel.ResumeLayout(performLayout);
            Height = uxDetailsFlowPanel.Top + uxDetailsFlowPanel.GetHeight(this.uxDetailsFlowPanel.Width);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Events

        /// <summary>
        /// Height is recomputed each time the control is shown, picking up entries or width changes
        /// made while it was hidden.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                Height = uxDetailsFlowPanel.Top + uxDetailsFlowPanel.GetHeight(this.uxDetailsFlowPanel.Width);
            }
        }

        /// <summary>
        /// Each link handler forwards to its delegate; a null delegate makes the click a no-op.
        /// </summary>
        private void uxDescriptionLabel_LinkClicked(object sender,
            System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            if (descripLinkCallback != null)
            {
                descripLinkCallback();
            }
        }

        private void uxHiddenValue6_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (hiddenValue6Callback != null)
            {
                hiddenValue6Callback();
            }
        }

        private void uxHiddenValue7_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (hiddenValue7Callback != null)
            {
                hiddenValue7Callback();
            }
        }

        /// <summary>
        /// The toggle only works while collapsing is allowed; otherwise Expanded stays true.
        /// </summary>
        private void uxPlusMinusFlatButton_Click(object sender, EventArgs e)
        {
            if (AllowCollapsing)
            {
                Expanded = !Expanded;
            }
        }

        // Serves the same function as the "Plus/Minus" button 
        private void NameOrValue_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Wired only to uxNameLabel's double-click in InitializeComponent.
            if (AllowCollapsing)
            {
                Expanded = !Expanded;
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Builds the child controls and pairs them with the flow panel: Label1/Control1 is the
        /// name row, and Label2 to Label7 with Control2 to Control7 are the six slots. Positions
        /// and texts come from the resource file. Both the panel and the control keep layout
        /// suspended until setup is complete.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Details));
            this.uxExpand = new FlatButton();
            this.uxDescriptionLabel = new LfLinkLabel();
            this.uxDetailsFlowPanel = new FlowPanelWithLabels();
            this.uxName = new LfTextBox();
            this.uxHiddenValue2 = new LfTextBox();
            this.uxHiddenValue3 = new LfTextBox();
            this.uxHiddenValue4 = new LfTextBox();
            this.uxHiddenValue5 = new LfTextBox();
            this.uxHiddenValue6 = new LfLinkLabel();
            this.uxHiddenValue7 = new LfLinkLabel();
            this.uxNameLabel = new Label();
            this.uxHiddenLabel2 = new Label();
            this.uxHiddenLabel3 = new Label();
            this.uxHiddenLabel4 = new Label();
            this.uxHiddenLabel5 = new Label();
            this.uxHiddenLabel6 = new Label();
            this.uxHiddenLabel7 = new Label();
            this.uxToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.uxDetailsFlowPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxExpand
            // 
            resources.ApplyResources(this.uxExpand, "uxExpand");
            this.uxExpand.DisabledAlpha = ((byte)(200));
            this.uxExpand.Name = "uxExpand";
            this.uxExpand.RightToLeftLayout = false;
            this.uxExpand.Click += new System.EventHandler(this.uxPlusMinusFlatButton_Click);
            // 
            // uxDescriptionLabel
            // 
            resources.ApplyResources(this.uxDescriptionLabel, "uxDescriptionLabel");
            this.uxDescriptionLabel.AutoEllipsis = true;
            this.uxDescriptionLabel.Cursor = Cursors.Default;
            this.uxDescriptionLabel.LookStupidLikeStandardLinkLabel = true;
            this.uxDescriptionLabel.Name = "uxDescriptionLabel";
            this.uxDescriptionLabel.TabStop = true;
            this.uxDescriptionLabel.UseSystemPainting = true;
            this.uxDescriptionLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.uxDescriptionLabel_LinkClicked);
            // 
            // uxDetailsFlowPanel
            // 
            resources.ApplyResources(this.uxDetailsFlowPanel, "uxDetailsFlowPanel");
            this.uxDetailsFlowPanel.AutoSizeHeight = true;
            this.uxDetailsFlowPanel.Control1 = this.uxName;
            this.uxDetailsFlowPanel.Control2 = this.uxHiddenValue2;
            this.uxDetailsFlowPanel.Control3 = this.uxHiddenValue3;
            this.uxDetailsFlowPanel.Control4 = this.uxHiddenValue4;
            this.uxDetailsFlowPanel.Control5 = this.uxHiddenValue5;
            this.uxDetailsFlowPanel.Control6 = this.uxHiddenValue6;
            this.uxDetailsFlowPanel.Control7 = this.uxHiddenValue7;
            this.uxDetailsFlowPanel.Controls.Add(this.uxHiddenValue7);
            this.uxDetailsFlowPanel.Controls.Add(this.uxHiddenValue6);
            this.uxDetailsFlowPanel.Controls.Add(this.uxName);
            this.uxDetailsFlowPanel.Controls.Add(this.uxHiddenValue2);
            this.uxDetailsFlowPanel.Controls.Add(this.uxHiddenValue3);
            this.uxDetailsFlowPanel.Controls.Add(this.uxHiddenValue4);
            this.uxDetailsFlowPanel.Controls.Add(this.uxHiddenValue5);
            this.uxDetailsFlowPanel.Controls.Add(this.uxNameLabel);
            this.uxDetailsFlowPanel.Controls.Add(this.uxHiddenLabel2);
            this.uxDetailsFlowPanel.Controls.Add(this.uxHiddenLabel3);
            this.uxDetailsFlowPanel.Controls.Add(this.uxHiddenLabel4);
            this.uxDetailsFlowPanel.Controls.Add(this.uxHiddenLabel5);
            this.uxDetailsFlowPanel.Controls.Add(this.uxHiddenLabel6);
            this.uxDetailsFlowPanel.Controls.Add(this.uxHiddenLabel7);
            this.uxDetailsFlowPanel.Label1 = this.uxNameLabel;
            this.uxDetailsFlowPanel.Label2 = this.uxHiddenLabel2;
            this.uxDetailsFlowPanel.Label3 = this.uxHiddenLabel3;
            this.uxDetailsFlowPanel.Label4 = this.uxHiddenLabel4;
            this.uxDetailsFlowPanel.Label5 = this.uxHiddenLabel5;
            this.uxDetailsFlowPanel.Label6 = this.uxHiddenLabel6;
            this.uxDetailsFlowPanel.Label7 = this.uxHiddenLabel7;
            this.uxDetailsFlowPanel.MinimumControlWidth = 0;
            this.uxDetailsFlowPanel.Name = "uxDetailsFlowPanel";
            // 
            // uxName
            // 
            resources.ApplyResources(this.uxName, "uxName");
            this.uxName.BorderStyle = BorderStyle.None;
            this.uxName.Name = "uxName";
            this.uxName.ReadOnly = true;
            this.uxName.UseInternalContextMenu = true;
            // 
            // uxHiddenValue2
            // 
            resources.ApplyResources(this.uxHiddenValue2, "uxHiddenValue2");
            this.uxHiddenValue2.BorderStyle = BorderStyle.None;
            this.uxHiddenValue2.Name = "uxHiddenValue2";
            this.uxHiddenValue2.ReadOnly = true;
            this.uxHiddenValue2.UseInternalContextMenu = true;
            // 
            // uxHiddenValue3
            // 
            resources.ApplyResources(this.uxHiddenValue3, "uxHiddenValue3");
            this.uxHiddenValue3.BorderStyle = BorderStyle.None;
            this.uxHiddenValue3.Name = "uxHiddenValue3";
            this.uxHiddenValue3.ReadOnly = true;
            this.uxHiddenValue3.UseInternalContextMenu = true;
            // 
            // uxHiddenValue4
            // 
            resources.ApplyResources(this.uxHiddenValue4, "uxHiddenValue4");
            this.uxHiddenValue4.BorderStyle = BorderStyle.None;
            this.uxHiddenValue4.Name = "uxHiddenValue4";
            this.uxHiddenValue4.ReadOnly = true;
            this.uxHiddenValue4.UseInternalContextMenu = true;
            // 
            // uxHiddenValue5
            // 
            resources.ApplyResources(this.uxHiddenValue5, "uxHiddenValue5");
            this.uxHiddenValue5.BorderStyle = BorderStyle.None;
            this.uxHiddenValue5.Name = "uxHiddenValue5";
            this.uxHiddenValue5.ReadOnly = true;
            this.uxHiddenValue5.UseInternalContextMenu = true;
            // 
            // uxHiddenValue6
            // 
            resources.ApplyResources(this.uxHiddenValue6, "uxHiddenValue6");
            this.uxHiddenValue6.AutoEllipsis = true;
            this.uxHiddenValue6.DisabledLinkColor = SystemColors.ControlText;
            this.uxHiddenValue6.LookStupidLikeStandardLinkLabel = true;
            this.uxHiddenValue6.Name = "uxHiddenValue6";
            this.uxHiddenValue6.TabStop = true;
            this.uxHiddenValue6.UseSystemPainting = true;
            this.uxHiddenValue6.LinkClicked += new LinkLabelLinkClickedEventHandler(this.uxHiddenValue6_LinkClicked);
            // 
            // uxHiddenValue7
            // 
            resources.ApplyResources(this.uxHiddenValue7, "uxHiddenValue7");
            this.uxHiddenValue7.AutoEllipsis = true;
            this.uxHiddenValue7.DisabledLinkColor = SystemColors.ControlText;
            this.uxHiddenValue7.LookStupidLikeStandardLinkLabel = true;
            this.uxHiddenValue7.Name = "uxHiddenValue7";
            this.uxHiddenValue7.TabStop = true;
            this.uxHiddenValue7.UseSystemPainting = true;
            this.uxHiddenValue7.LinkClicked += new LinkLabelLinkClickedEventHandler(this.uxHiddenValue7_LinkClicked);
            // 
            // uxNameLabel
            // 
            this.uxNameLabel.AutoEllipsis = true;
            resources.ApplyResources(this.uxNameLabel, "uxNameLabel");
            this.uxNameLabel.Name = "uxNameLabel";
            this.uxNameLabel.MouseDoubleClick += new MouseEventHandler(this.NameOrValue_MouseDoubleClick);
            // 
            // uxHiddenLabel2
            // 
            this.uxHiddenLabel2.AutoEllipsis = true;
            resources.ApplyResources(this.uxHiddenLabel2, "uxHiddenLabel2");
            this.uxHiddenLabel2.Name = "uxHiddenLabel2";
            // 
            // uxHiddenLabel3
            // 
            this.uxHiddenLabel3.AutoEllipsis = true;
            resources.ApplyResources(this.uxHiddenLabel3, "uxHiddenLabel3");
            this.uxHiddenLabel3.Name = "uxHiddenLabel3";
            // 
            // uxHiddenLabel4
            // 
            this.uxHiddenLabel4.AutoEllipsis = true;
            resources.ApplyResources(this.uxHiddenLabel4, "uxHiddenLabel4");
            this.uxHiddenLabel4.Name = "uxHiddenLabel4";
            // 
            // uxHiddenLabel5
            // 
            this.uxHiddenLabel5.AutoEllipsis = true;
            resources.ApplyResources(this.uxHiddenLabel5, "uxHiddenLabel5");
            this.uxHiddenLabel5.Name = "uxHiddenLabel5";
            // 
            // uxHiddenLabel6
            // 
            this.uxHiddenLabel6.AutoEllipsis = true;
            resources.ApplyResources(this.uxHiddenLabel6, "uxHiddenLabel6");
            this.uxHiddenLabel6.Name = "uxHiddenLabel6";
            // 
            // uxHiddenLabel7
            // 
            this.uxHiddenLabel7.AutoEllipsis = true;
            resources.ApplyResources(this.uxHiddenLabel7, "uxHiddenLabel7");
            this.uxHiddenLabel7.Name = "uxHiddenLabel7";
            // 
            // Details
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxExpand);
            this.Controls.Add(this.uxDescriptionLabel);
            this.Controls.Add(this.uxDetailsFlowPanel);
            this.DoubleBuffered = true;
            this.Name = "Details";
            this.uxDetailsFlowPanel.ResumeLayout(false);
            this.uxDetailsFlowPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

    }

}
