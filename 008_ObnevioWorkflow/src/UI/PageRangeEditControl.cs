/*
 * Edits a page-range string for an activity with two radio buttons and a token text box, storing
 * the choice in Value. An empty Value means all pages, BlankPageRange means specific pages with no
 * expression typed, and any other string is the expression itself. Load pushes Value into the
 * controls and Save pulls it back. The change handlers call Save and OnValueChanged calls Load, so
 * the isLoading flag keeps a Load from writing back through Save.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using Obnevio;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Activities;

using Resources = Obnevio.Workflow.Resources;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Edit control for a page range.
    /// </summary>
    public class PageRangeEditControl : EditPanelControlBase
    {
        /// <summary>
        /// A single space keeps the Pages choice with an empty box distinct from the empty string,
        /// which Load reads as all pages.
        /// </summary>
        public const string BlankPageRange = " ";
       

        /// <summary>
        /// True only while Load runs, so the handlers it fires make Save return without touching
        /// Value.
        /// </summary>
        private bool isLoading = false;

        /// <summary>
        /// Gets current value.
        /// </summary>
        private string PageRange
        {
            get
            {
                return (string)Value;
            }
        }

        /// <summary>
        /// Constructor. Immediately call the init method from the Visual Studio Designer.
        /// </summary>
        public PageRangeEditControl()
        {
            InitializeComponent();
            uxExpressionTokenBox.ValueChanged += new EventHandler<ChangedEventArgs<string>>(uxExpressionTokenBox_ValueChanged);
        }

        /// <summary>
        /// Save the UI.
        /// </summary>
        private void uxAllPages_CheckedChanged(object sender, EventArgs e)
        {
            // Only uxAllPages is wired here, but the sibling radio buttons switch each other, so
            // this also runs when uxPages is checked.
            this.uxExpressionTokenBox.Enabled = this.uxPages.Checked;
            this.uxPageRangeDescription.Enabled = this.uxPages.Checked;
            Save();
        }

        /// <summary>
        /// Save the UI.
        /// </summary>
        void uxExpressionTokenBox_ValueChanged(object sender, ChangedEventArgs<string> e)
        {
            Save();
        }

        /// <summary>
        /// Data type expected in the editing control is a string.
        /// </summary>
        public override Type ExpectedValueType
        {
            get
            {
                return typeof(string);
            }
        }

        /// <summary>
        /// Flags whether the control is for read only use
        /// </summary>
        public override bool ReadOnly
        {
            get
            {
                return base.ReadOnly;
            }
            set
            {
                if (base.ReadOnly != value)
                {
                    base.ReadOnly = value;
                }

                // Enabled is recomputed even when ReadOnly is unchanged, so the whole control
                // stays disabled while read-only.
                base.Enabled = !base.ReadOnly;
            }
        }

        protected IActivityProxyEx ContextActivity
        {
            get
            {
                if (this.Context != null && this.Context.Instance is IActivityProxyEx)
                {
                    return this.Context.Instance as IActivityProxyEx;
                }

                return null;
            }
        }

        #region Abstract members

        /// <summary>
        /// Assigns values or items to the control.
        /// </summary>
        public override void Load()
        {
            isLoading = true;

            // For example, null or "" checks All pages and clears the box, " " checks Pages with
            // an empty box, and "2-5" checks Pages and shows 2-5.
            if (string.IsNullOrEmpty(PageRange))
            {
                this.uxAllPages.Checked = true;
                this.uxExpressionTokenBox.Text = string.Empty;
            }
            else
            {
                this.uxPages.Checked = true;
                if (PageRange == BlankPageRange)
                {
                    this.uxExpressionTokenBox.Text = string.Empty;
                }
                else
                {
                    this.uxExpressionTokenBox.Text = this.PageRange;
                }
            }

            isLoading = false;
        }

        /// <summary>
        /// Assigns values to the parent class.
        /// </summary>
        public override void Save()
        {
            if (!isLoading)
            {
                if (this.uxAllPages.Checked)
                {
                    this.Value = string.Empty;
                }
                else
                {
                    if (string.IsNullOrEmpty(this.uxExpressionTokenBox.Text))
                    {
                        // An empty expression under Pages saves BlankPageRange, because an empty
                        // string would reload as All pages.
                        this.Value = BlankPageRange;
                    }
                    else
                    {
                        this.Value = this.uxExpressionTokenBox.Text;
                    }
                }
            }
        }

        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);

            // Reloads the controls whenever Value changes; isLoading stops the resulting radio and
            // text events from saving again.
            Load();
        }
        #endregion // Abstract members

        #region BlankSpaceControlRegion Members

        protected override void OnContextChanged()
        {
            // Token choices come from the context activity, or null when the context holds none.
            // Existing text is reparsed so its tokens match the new activity before the base class
            // handles the change.
            uxExpressionTokenBox.SetProxyTokens(this.ContextActivity,
                TokenMetaTypes.AllText | TokenMetaTypes.Volume | TokenMetaTypes.DocumentFieldsWithoutSize,
                TokenMetaTypes.Workflow);

            uxExpressionTokenBox.TextBox.ReparseTokens();

            base.OnContextChanged();
        }

        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.RadioButton uxAllPages;
        private System.Windows.Forms.RadioButton uxPages;
        private Obnevio.UI.AutoSizingLabel uxPageRangeDescription;
        private TokenTextboxWithMenu uxExpressionTokenBox;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PageRangeEditControl));
            this.uxAllPages = new System.Windows.Forms.RadioButton();
            this.uxPages = new System.Windows.Forms.RadioButton();
            this.uxPageRangeDescription = new Obnevio.UI.AutoSizingLabel();
            this.uxExpressionTokenBox = new TokenTextboxWithMenu();
            this.SuspendLayout();
            // 
            // uxAllPages
            // 
            resources.ApplyResources(this.uxAllPages, "uxAllPages");
            this.uxAllPages.Name = "uxAllPages";
            this.uxAllPages.TabStop = true;
            this.uxAllPages.UseVisualStyleBackColor = true;
            this.uxAllPages.CheckedChanged += new System.EventHandler(this.uxAllPages_CheckedChanged);
            // 
            // uxPages
            // 
            resources.ApplyResources(this.uxPages, "uxPages");
            this.uxPages.Name = "uxPages";
            this.uxPages.TabStop = true;
            this.uxPages.UseVisualStyleBackColor = true;
            // 
            // uxPageRangeDescription
            // 
            resources.ApplyResources(this.uxPageRangeDescription, "uxPageRangeDescription");
            this.uxPageRangeDescription.Name = "uxPageRangeDescription";
            // 
            // uxExpressionTokenBox
            // 
            resources.ApplyResources(this.uxExpressionTokenBox, "uxExpressionTokenBox");
            this.uxExpressionTokenBox.BackColor = System.Drawing.Color.Transparent;
            this.uxExpressionTokenBox.CacheTokens = false;
            this.uxExpressionTokenBox.MaxTokenCount = 40;
            this.uxExpressionTokenBox.MinimumSize = new System.Drawing.Size(142, 20);
            this.uxExpressionTokenBox.Name = "uxExpressionTokenBox";
            this.uxExpressionTokenBox.ReadOnly = false;
            this.uxExpressionTokenBox.RightToLeftLayout = false;
            this.uxExpressionTokenBox.ShowSpecialTokensAtTop = true;
            this.uxExpressionTokenBox.ShowTokenDialogItem = true;
            // 
            // PageRangeEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.uxExpressionTokenBox);
            this.Controls.Add(this.uxPageRangeDescription);
            this.Controls.Add(this.uxPages);
            this.Controls.Add(this.uxAllPages);
            this.MinimumSize = new System.Drawing.Size(216, 90);
            this.Name = "PageRangeEditControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
