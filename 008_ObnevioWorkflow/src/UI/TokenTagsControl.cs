/*
 * Shows the browsable values of the TokenMetaTypes flags enum as a checkable two-column list, with
 * an optional instruction label above it. The constructor fills the list from enum attributes,
 * sizes the columns and installs the control itself as the list's sorter. The MetaTypes property
 * turns the checked rows into one combined flags value and back, using each item's Tag.
 * AdjustHeights keeps the list directly under the label whenever the label's height changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Obnevio;
using Obnevio.UI;
using Obnevio.Workflow.Activities;
using System.Collections;
using System.ComponentModel;

namespace Obnevio.Workflow.UI
{
    public class TokenTagsControl : RtlUserControl, IComparer
    {
        /// <summary>
        /// Extra pixels subtracted for the checkbox glyph when the description column is sized to
        /// fill the remaining width.
        /// </summary>
        private const int CheckboxWidthAdditionalOffset = 4;

        /// <summary>
        /// List-relative Top of the first added item before any scrolling; AdjustColumnWidths
        /// compares the current top against it to tell whether the list is scrolled down.
        /// </summary>
        private int unscrolledYOfFirstItem;
        private IContainer components;
        private LfListView uxTokenTags;
        private ColumnHeader uxTypeColumn;
        private ColumnHeader uxDescriptionColumn;
        private AutoSizingLabel uxInstructionLabel;

        public TokenTagsControl()
        {
            InitializeComponent();

            // Values marked [Browsable(false)] are skipped, and so are values with no display
            // name.
            foreach (TokenMetaTypes tokenMetaType in Enum.GetValues(typeof(TokenMetaTypes)))
            {
                BrowsableAttribute browsableAttr = AttributeHelper.GetEnumValueAttribute<BrowsableAttribute>(tokenMetaType);
                if (browsableAttr != null && !browsableAttr.Browsable)
                {
                    continue;
                }

                string description = AttributeHelper.GetEnumDisplayName(tokenMetaType);
                DescriptionAttribute additionalInfo = AttributeHelper.GetEnumValueAttribute<DescriptionAttribute>(tokenMetaType);
                if (!string.IsNullOrEmpty(description))
                {
                    ListViewItem item = new ListViewItem(
                        new string[] 
                        {
                            description,
                            additionalInfo != null ? additionalInfo.Description : string.Empty
                        });
                    // The enum value kept in Tag is what MetaTypes and Compare cast back, so every
                    // item must carry a TokenMetaTypes tag.
                    item.Tag = tokenMetaType;
                    this.uxTokenTags.Items.Add(item);

                    // Only set this the first time through the loop.
                    if (this.unscrolledYOfFirstItem == 0)
                    {
                        this.unscrolledYOfFirstItem = item.Bounds.Top;
                    }
                }
            }

            this.uxTokenTags.AutoResizeColumn(this.uxTypeColumn.Index, ColumnHeaderAutoResizeStyle.ColumnContent);
            // The description column takes what is left: for example, a 400-pixel list with a
            // 120-pixel type column gives 400 - 120 - 4 - scrollbar width.
            this.uxDescriptionColumn.Width = this.uxTokenTags.Width
                                             - this.uxTypeColumn.Width
                                             - CheckboxWidthAdditionalOffset
                                             - SystemInformation.VerticalScrollBarWidth;

            // Assigning the sorter after the items are added sorts the existing rows through
            // Compare.
            this.uxTokenTags.ListViewItemSorter = this;

            this.uxInstructionLabel.HeightChanged += this.HandleInstructionLabelHeightChanged;
            this.AdjustHeights();
        }

        #region Public Members

        public bool ReadOnly
        {
            get { return this.uxTokenTags.ReadOnly; }
            set { this.uxTokenTags.ReadOnly = value; }
        }

        [Localizable(true)]
        public string Instructions
        {
            get { return this.uxInstructionLabel.Text; }
            set { this.uxInstructionLabel.Text = value; }
        }

        public LfListView TagsControl
        {
            get { return this.uxTokenTags; }
        }

        public TokenMetaTypes MetaTypes
        {
            get
            {
                // An empty selection yields 0; otherwise the checked flags are ORed, so checking
                // two rows combines both bits.
                TokenMetaTypes retVal = 0;

                foreach (ListViewItem item in this.uxTokenTags.CheckedItems)
                {
                    TokenMetaTypes curType = (TokenMetaTypes)item.Tag;
                    retVal |= curType;
                }
                return retVal;
            }
            set
            {
                // BeginUpdate and EndUpdate wrap the loop so the list repaints once rather than
                // per item.
                this.uxTokenTags.BeginUpdate();
                foreach (ListViewItem item in this.uxTokenTags.Items)
                {
                    TokenMetaTypes curType = (TokenMetaTypes)item.Tag;
                    // A row is checked when all bits of its value are present in the assigned
                    // value.
                    item.Checked = value.HasFlag(curType);
                }
                this.uxTokenTags.EndUpdate();
            }
        }

        public void AdjustColumnWidths(bool allowEllipsedText = true)
        {
            if (allowEllipsedText)
            {
                // Needs at least one item, since Items[0] is read directly.
                Rectangle topBounds = this.uxTokenTags.Items[0].Bounds;
                bool isVerticallyScrolled = topBounds.Top < this.unscrolledYOfFirstItem;

                Rectangle lastBounds = this.uxTokenTags.Items[this.uxTokenTags.Items.Count - 1].Bounds;
                // The list can scroll when the last item's bottom extends past the visible height;
                // either condition reserves room for the vertical scrollbar.
                bool canScrollVertically = lastBounds.Bottom > this.uxTokenTags.Height;

                this.uxDescriptionColumn.Width
                    = this.uxTokenTags.Width
                      - this.uxTypeColumn.Width
                      - CheckboxWidthAdditionalOffset
                      - ((isVerticallyScrolled || canScrollVertically) ? SystemInformation.VerticalScrollBarWidth : 0);
            }
            else
            {
                // Sizes to the longest description, so text is not cut off but the column may
                // become wider than the list.
                this.uxDescriptionColumn.AutoResize(ColumnHeaderAutoResizeStyle.ColumnContent);
            }
        }

        public void UncheckAllTokenTypes()
        {
            foreach (ListViewItem item in this.uxTokenTags.Items)
            {
                item.Checked = false;
            }
        }

        #endregion Public Members

        private void HandleInstructionLabelHeightChanged(object sender, EventArgs e)
        {
            this.AdjustHeights();
        }

        private void AdjustHeights()
        {
            int top = 0;

            // With no instruction text the list starts at the very top; otherwise it starts below
            // the label plus both margins.
            if (!string.IsNullOrEmpty(this.Instructions))
            {
                top = this.uxInstructionLabel.Top
                      + this.uxInstructionLabel.Height
                      + this.uxInstructionLabel.Margin.Bottom;
                top += this.uxTokenTags.Margin.Top;
            }

            this.uxTokenTags.Top = top;
            // The list fills all height left below its top.
            this.uxTokenTags.Height = this.Height - top;
        }

        #region IComparer Members

        public int Compare(object left, object right)
        {
            // Only ListViewItem objects are expected; anything else throws.
            if (!(left is ListViewItem) || !(right is ListViewItem))
            {
                throw new InvalidOperationException();
            }

            TokenMetaTypes leftType = (TokenMetaTypes)(left as ListViewItem).Tag;
            TokenMetaTypes rightType = (TokenMetaTypes)(right as ListViewItem).Tag;

            // Description always sorts first; all other values sort by their display names.
            if (leftType == rightType)
            {
                return 0;
            }
            else if (leftType == TokenMetaTypes.Description)
            {
                // always sort Description tag at the top of the list of tags
                return -1;
            }
            else if (rightType == TokenMetaTypes.Description)
            {
                return 1;
            }
            else
            {
                // Uses string.Compare on the display names, so a name starting with "A" sorts
                // before one starting with "B".
                return string.Compare(
                    AttributeHelper.GetEnumDisplayName(leftType),
                    AttributeHelper.GetEnumDisplayName(rightType));
            }
        }

        #endregion IComparer Members

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // Disposes designer components only during an explicit Dispose, not from finalization.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Dispose

        #region Component Designer generated code

        /// <summary>
        /// Column widths and positions come from the resource file, and the constructor adjusts
        /// them after this runs.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TokenTagsControl));
            this.uxTokenTags = new LfListView();
            this.uxTypeColumn = new ColumnHeader();
            this.uxDescriptionColumn = new ColumnHeader();
            this.uxInstructionLabel = new AutoSizingLabel();
            this.SuspendLayout();
            // 
            // uxTokenTags
            // 
            resources.ApplyResources(this.uxTokenTags, "uxTokenTags");
            this.uxTokenTags.CheckBoxes = true;
            this.uxTokenTags.Columns.AddRange(new ColumnHeader[] {
                this.uxTypeColumn,
                this.uxDescriptionColumn});
            this.uxTokenTags.FullRowSelect = true;
            this.uxTokenTags.Name = "uxTokenTags";
            this.uxTokenTags.ReadOnly = false;
            this.uxTokenTags.ShowItemToolTips = true;
            this.uxTokenTags.SortOnColumnClicked = false;
            this.uxTokenTags.UseCompatibleStateImageBehavior = false;
            this.uxTokenTags.View = View.Details;
            // 
            // uxTypeColumn
            // 
            resources.ApplyResources(this.uxTypeColumn, "uxTypeColumn");
            // 
            // uxDescriptionColumn
            // 
            resources.ApplyResources(this.uxDescriptionColumn, "uxDescriptionColumn");
            // 
            // uxInstructionLabel
            // 
            resources.ApplyResources(this.uxInstructionLabel, "uxInstructionLabel");
            this.uxInstructionLabel.Name = "uxInstructionLabel";
            // 
            // TokenTagsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxInstructionLabel);
            this.Controls.Add(this.uxTokenTags);
            this.Name = "TokenTagsControl";
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code
    }
}
