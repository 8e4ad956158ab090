using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Shows what a property of an activity is bound to (the property of an earlier activity,
    /// "Activity: Property") and lets the user choose another through the
    /// <see cref="ActivityBindingDialog"/> or clear it. A property that is not bound reads
    /// <see cref="NoPropertiesSelected"/>, or the starting entry when
    /// <see cref="HandleNullBindingAsStartingEntry"/>.
    /// </summary>
    public class BindingControl : RtlUserControl
    {
        private readonly Label uxEntryLabel = new Label();
        private readonly Label uxBindingText = new Label();
        private readonly LinkLabel uxBrowse = new LinkLabel();
        private readonly LinkLabel uxClear = new LinkLabel();
        private ActivityBindingProxy binding;
        private IActivityProxyEx context;
        private Type[] allowedBindingTypes = new Type[0];
        private string noPropertiesSelected;
        private bool readOnly;
        private bool clearable;
        private bool handleNullBindingAsStartingEntry;
        private bool autoSizeHeight = true;

        public BindingControl()
        {
            this.SuspendLayout();
            this.uxEntryLabel.Name = "uxEntryLabel";
            this.uxEntryLabel.AutoSize = true;
            this.uxEntryLabel.Text = DesignerStrings.GetString("Binding_Entry");
            this.uxBindingText.Name = "uxBindingText";
            this.uxBindingText.AutoSize = true;
            this.uxBindingText.UseMnemonic = false;
            this.uxBrowse.Name = "uxBrowse";
            this.uxBrowse.AutoSize = true;
            this.uxBrowse.Text = DesignerStrings.GetString("Binding_Browse");
            this.uxBrowse.LinkClicked += delegate { this.EditBinding(); };
            this.uxClear.Name = "uxClear";
            this.uxClear.AutoSize = true;
            this.uxClear.Text = DesignerStrings.GetString("Binding_Clear");
            this.uxClear.LinkClicked += delegate { this.ClearBinding(); };
            this.Controls.AddRange(new Control[] { this.uxEntryLabel, this.uxBindingText, this.uxBrowse, this.uxClear });
            this.Name = "BindingControl";
            this.Size = new Size(240, 40);
            this.noPropertiesSelected = DesignerStrings.GetString("Binding_NoneSelected");
            this.ResumeLayout(false);
            this.UpdateView();
        }

        /// <summary>
        /// Occurs when the user chose another binding (or cleared it).
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Occurs when the control changed its height to fit its text.
        /// </summary>
        public event EventHandler<ChangedEventArgs<int>> HeightChanged;

        /// <summary>
        /// Gets or sets the binding shown (null: none).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ActivityBindingProxy Binding
        {
            get { return binding; }
            set
            {
                binding = value;
                this.UpdateView();
            }
        }

        /// <summary>
        /// Gets or sets the activity whose property is bound.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public IActivityProxyEx Context
        {
            get { return context; }
            set
            {
                context = value;
                this.UpdateView();
            }
        }

        /// <summary>
        /// Gets or sets the types the bound property may have (empty: any).
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Type[] AllowedBindingTypes
        {
            get { return allowedBindingTypes; }
            set { allowedBindingTypes = value ?? new Type[0]; }
        }

        [DefaultValue(false)]
        public bool HandleNullBindingAsStartingEntry
        {
            get { return handleNullBindingAsStartingEntry; }
            set
            {
                handleNullBindingAsStartingEntry = value;
                this.UpdateView();
            }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                this.UpdateView();
            }
        }

        /// <summary>
        /// Gets or sets whether the binding can be cleared.
        /// </summary>
        [DefaultValue(false)]
        public bool Clearable
        {
            get { return clearable; }
            set
            {
                clearable = value;
                this.UpdateView();
            }
        }

        /// <summary>
        /// Gets or sets the label before the binding ("Entry:").
        /// </summary>
        public string EntryText
        {
            get { return this.uxEntryLabel.Text; }
            set
            {
                this.uxEntryLabel.Text = value;
                this.PerformLayout();
            }
        }

        /// <summary>
        /// Gets or sets the text shown while nothing is bound.
        /// </summary>
        public string NoPropertiesSelected
        {
            get { return noPropertiesSelected; }
            set
            {
                noPropertiesSelected = value;
                this.UpdateView();
            }
        }

        /// <summary>
        /// Gets or sets the caption of the dialog that chooses the binding.
        /// </summary>
        [DefaultValue(null)]
        public string BrowseDialogTitle { get; set; }

        /// <summary>
        /// Gets or sets the text the dialog shows when no activity can be bound.
        /// </summary>
        [DefaultValue(null)]
        public string NoBindingsText { get; set; }

        [DefaultValue(null)]
        public string HelpTopic { get; set; }

        /// <summary>
        /// Gets or sets the property of the bound activities offered instead of the ones the
        /// allowed types find.
        /// </summary>
        [DefaultValue(null)]
        public string BindingTargetPropertyNameOverride { get; set; }

        /// <summary>
        /// Gets or sets a question asked before a binding is replaced by another (null: none).
        /// </summary>
        [DefaultValue(null)]
        public string WarningPromptForBindingChange { get; set; }

        /// <summary>
        /// Gets or sets whether the height follows the text.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoSizeHeight
        {
            get { return autoSizeHeight; }
            set
            {
                autoSizeHeight = value;
                this.PerformLayout();
            }
        }

        /// <summary>
        /// Lets the user choose the binding.
        /// </summary>
        public void EditBinding()
        {
            if (this.readOnly || this.context == null)
            {
                return;
            }
            using (ActivityBindingDialog dialog = new ActivityBindingDialog(this.context, this.BindingTargetPropertyNameOverride, this.allowedBindingTypes))
            {
                if (!string.IsNullOrEmpty(this.BrowseDialogTitle))
                {
                    dialog.Text = this.BrowseDialogTitle;
                }
                if (!string.IsNullOrEmpty(this.NoBindingsText))
                {
                    dialog.NoBindingsText = this.NoBindingsText;
                }
                if (!string.IsNullOrEmpty(this.HelpTopic))
                {
                    dialog.HelpTopic = this.HelpTopic;
                }
                if (this.binding != null)
                {
                    dialog.SetBinding(this.binding);
                }
                if (dialog.ShowDialogRtl(this) != DialogResult.OK)
                {
                    return;
                }
                if (dialog.BindingProxy != null && !string.IsNullOrEmpty(dialog.Property))
                {
                    if (this.binding != null && this.binding.BoundActivityProxy == dialog.BindingProxy && this.binding.BoundProperty == dialog.Property)
                    {
                        return;
                    }
                    if (this.binding != null && !string.IsNullOrEmpty(this.WarningPromptForBindingChange) &&
                        MessageBox.Show(this, this.WarningPromptForBindingChange, dialog.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                    {
                        return;
                    }
                    ActivityBindingProxy newBinding = new ActivityBindingProxy();
                    newBinding.BoundActivityProxy = dialog.BindingProxy;
                    newBinding.BoundProperty = dialog.Property;
                    this.SetBindingByUser(newBinding);
                }
                else if (this.handleNullBindingAsStartingEntry && this.binding != null)
                {
                    this.SetBindingByUser(null);
                }
            }
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            int width = proposedSize.Width > 0 && proposedSize.Width < int.MaxValue ? proposedSize.Width : this.Width;
            return new Size(width, this.Arrange(width, false));
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int height = this.Arrange(this.Width, true);
            if (this.autoSizeHeight && height != this.Height)
            {
                int old = this.Height;
                this.Height = height;
                if (HeightChanged != null)
                {
                    HeightChanged(this, new ChangedEventArgs<int>(old, height));
                }
            }
        }

        /// <summary>
        /// The label on the first line, the binding after it (wrapped below when it does not fit),
        /// the links on the line after; returns the height used.
        /// </summary>
        private int Arrange(int width, bool apply)
        {
            const int Gap = 4;
            Size entry = this.uxEntryLabel.GetPreferredSize(Size.Empty);
            int textWidth = Math.Max(20, width - entry.Width - Gap);
            Size text = TextRenderer.MeasureText(this.uxBindingText.Text, this.uxBindingText.Font, new Size(textWidth, int.MaxValue), TextFormatFlags.WordBreak);
            Size browse = this.uxBrowse.GetPreferredSize(Size.Empty);
            Size clear = this.uxClear.GetPreferredSize(Size.Empty);
            int linksTop = Math.Max(entry.Height, text.Height) + Gap;
            if (apply)
            {
                bool rtl = this.RightToLeft == RightToLeft.Yes;
                this.uxEntryLabel.SetBounds(rtl ? width - entry.Width : 0, 0, entry.Width, entry.Height);
                this.uxBindingText.AutoSize = false;
                this.uxBindingText.SetBounds(rtl ? 0 : entry.Width + Gap, 0, textWidth, text.Height);
                this.uxBrowse.SetBounds(rtl ? width - browse.Width : 0, linksTop, browse.Width, browse.Height);
                this.uxClear.SetBounds(rtl ? width - browse.Width - Gap - clear.Width : browse.Width + Gap, linksTop, clear.Width, clear.Height);
            }
            return linksTop + Math.Max(browse.Height, clear.Height);
        }

        private void SetBindingByUser(ActivityBindingProxy newBinding)
        {
            this.binding = newBinding;
            this.UpdateView();
            this.OnValueChanged(EventArgs.Empty);
        }

        private void ClearBinding()
        {
            if (!this.readOnly && this.binding != null)
            {
                this.SetBindingByUser(null);
            }
        }

        private void UpdateView()
        {
            string text;
            if (this.binding != null && (this.binding.BoundActivityProxy != null || !string.IsNullOrEmpty(this.binding.BoundActivity)))
            {
                text = string.Format(DesignerStrings.GetString("Binding_Format"), this.binding.BoundActivity, GetPropertyDisplayName(this.binding));
            }
            else
            {
                text = this.handleNullBindingAsStartingEntry ? DesignerStrings.GetString("Binding_StartingEntry") : this.noPropertiesSelected;
            }
            this.uxBindingText.Text = text;
            this.uxBrowse.Enabled = !this.readOnly && this.context != null;
            this.uxClear.Visible = this.clearable && this.binding != null;
            this.uxClear.Enabled = !this.readOnly;
            this.PerformLayout();
        }

        /// <summary>
        /// The display name of the bound property, else its name.
        /// </summary>
        private static string GetPropertyDisplayName(ActivityBindingProxy binding)
        {
            if (binding.BoundActivityProxy != null && !string.IsNullOrEmpty(binding.BoundProperty))
            {
                PropertyDescriptor property = TypeDescriptor.GetProperties(binding.BoundActivityProxy)[binding.BoundProperty];
                if (property != null && !string.IsNullOrEmpty(property.DisplayName))
                {
                    return property.DisplayName;
                }
            }
            return binding.BoundProperty;
        }
    }
}
