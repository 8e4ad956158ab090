namespace Obnevio.UI.EditPanel
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Obnevio.ComponentModel;

    /// <summary>
    /// A control that moves the focus into itself from the front or from the back.
    /// </summary>
    public interface ICustomSelectionFocus
    {
        void SetSelectionFocus(bool fromBack);
    }

    /// <summary>
    /// The colors of an edit panel.
    /// </summary>
    public interface IEditPanelTheme
    {
        Color TitleBackColor { get; }

        Color TitleGradientColor { get; }

        Color TitleTextColor { get; }

        Color TitleSelectedBackColor { get; }

        Color TitleSelectedGradientColor { get; }

        Color TitleSelectedTextColor { get; }

        Color PanelContainerBackColor { get; }

        Color PanelBackColor { get; }

        Color PanelTextColor { get; }

        Color PanelBorderColor { get; }

        Color HeaderPanelBackColor { get; }

        Color FooterPanelBackColor { get; }
    }

    /// <summary>
    /// The colors of the tabs of an edit panel.
    /// </summary>
    public interface IEditPanelTabTheme
    {
        Color TabStripBackColor { get; }

        Color TabBorderColor { get; }

        Color ButtonCheckedHighlight { get; }

        Color ButtonCheckedGradientBegin { get; }

        Color ButtonCheckedGradientMiddle { get; }

        Color ButtonCheckedGradientEnd { get; }

        Color ButtonCheckedHighlightBorder { get; }

        Color ButtonSelectedBorder { get; }
    }

    /// <summary>
    /// The editor of one property in an edit panel. The panel gives it the property (the
    /// <see cref="Context"/>) and its value; the editor shows the value (<see cref="Load"/>) and
    /// gives back what the user made of it (<see cref="Save"/> sets <see cref="Value"/>, which
    /// raises <see cref="ValueChanged"/>).
    /// </summary>
    public class EditPanelControlBase : RtlUserControl, IValued, IHeightDependsOnWidth
    {
        private ITypeDescriptorContext context;
        private IServiceProvider provider;
        private object value;
        private bool readOnly;
        private int lastWidth;

        public EditPanelControlBase()
        {
            lastWidth = Width;
        }

        /// <summary>
        /// Occurs when <see cref="Value"/> changed.
        /// </summary>
        public event EventHandler<ChangedEventArgs<object>> ValueChanged;

        /// <summary>
        /// Occurs when the editor is done and the next property is to be edited.
        /// </summary>
        public event EventHandler SelectNextPropertyRequested;

        /// <summary>
        /// Gets or sets the property edited: its owner and descriptor.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual ITypeDescriptorContext Context
        {
            get { return context; }
            set
            {
                if (context != value)
                {
                    context = value;
                    OnContextChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the services of the panel.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual IServiceProvider Provider
        {
            get { return provider ?? context; }
            set { provider = value; }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual object Value
        {
            get { return value; }
            set
            {
                if (!Equals(this.value, value))
                {
                    object old = this.value;
                    this.value = value;
                    OnValueChanged(new Obnevio.ComponentModel.PropertyValueChangedEventArgs(old, value));
                }
            }
        }

        /// <summary>
        /// Gets the type of the values edited.
        /// </summary>
        [Browsable(false)]
        public virtual Type ExpectedValueType
        {
            get { return context != null && context.PropertyDescriptor != null ? context.PropertyDescriptor.PropertyType : typeof(object); }
        }

        [DefaultValue(false)]
        public virtual bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                if (readOnly != value)
                {
                    readOnly = value;
                    OnReadOnlyChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the property's value passed its last validation; the panel sets
        /// it from the validation errors of the property.
        /// </summary>
        [Browsable(false)]
        [DefaultValue(true)]
        public bool IsValid { get; set; } = true;

        /// <summary>
        /// Gets or sets whether the panel takes the editor's value even while the object edited
        /// is read-only (when the edit lifts the read-only state).
        /// </summary>
        [Browsable(false)]
        public bool IgnoreContainerReadOnly { get; set; }

        /// <summary>
        /// Gets whether the user may make the editor taller.
        /// </summary>
        [Browsable(false)]
        public virtual bool IsResizable
        {
            get { return false; }
        }

        /// <summary>
        /// Shows <see cref="Value"/> in the editor.
        /// </summary>
        public virtual void Load()
        {
        }

        /// <summary>
        /// Sets <see cref="Value"/> to what the editor shows.
        /// </summary>
        public virtual void Save()
        {
        }

        /// <summary>
        /// Moves the focus into the editor to change the value.
        /// </summary>
        public virtual void EditValue()
        {
            SelectNextControl(null, true, true, true, false);
        }

        /// <summary>
        /// Moves the focus to the editor as the property is selected.
        /// </summary>
        public virtual void EditProperty()
        {
            EditValue();
        }

        /// <summary>
        /// Takes up what depends on the property's owner again.
        /// </summary>
        public virtual void RefreshContext()
        {
        }

        /// <summary>
        /// Shows the value again.
        /// </summary>
        public virtual void RefreshValue()
        {
            Load();
        }

        /// <summary>
        /// The height the editor needs in the width.
        /// </summary>
        public virtual int GetHeight(int proposedWidth)
        {
            return Height;
        }

        protected virtual void OnContextChanged()
        {
        }

        protected virtual void OnReadOnlyChanged()
        {
        }

        protected virtual void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, new ChangedEventArgs<object>(e.OldValue, e.NewValue));
            }
        }

        protected virtual void OnWidthChanged(ChangedEventArgs<int> e)
        {
        }

        /// <summary>
        /// Hands the focus on to the next property of the panel.
        /// </summary>
        protected void SelectNextProperty()
        {
            if (SelectNextPropertyRequested != null)
            {
                SelectNextPropertyRequested(this, EventArgs.Empty);
            }
            else if (Parent != null)
            {
                Parent.SelectNextControl(this, true, true, true, true);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (Width != lastWidth)
            {
                int old = lastWidth;
                lastWidth = Width;
                OnWidthChanged(new ChangedEventArgs<int>(old, Width));
            }
        }
    }
}
