using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using System;
using Obnevio.Collections;

namespace Obnevio.Custom.Activities.UI
{
    /// <summary>
    /// Represents a user control that contains a drop-down combobox that 
    /// enumerates the enumeration type's values.
    /// </summary>
    public partial class EnumDropDownEditControl : EditPanelControlBase
    {
        /// <summary>
        /// Chooses between the single-value combo box and the flags editor; both controls exist,
        /// and only one is shown.
        /// </summary>
        private Boolean isFlagsEnum;
        private Type enumType;
        private Boolean loading;

        /// <summary>
        /// Initializes a new instance of the EnumDropDownEditControl class.
        /// </summary>
        public EnumDropDownEditControl()
            : this(typeof(FieldType))
        {

        }

        /// <summary>
        /// Initializes a new instance of the EnumDropDownEditControl class.
        /// </summary>
        /// <param name="enumType">The type of the enumeration.</param>
        public EnumDropDownEditControl(Type enumType) 
        {
            // The child controls must exist before the type is validated, because the checks below
            // configure them.
            InitializeComponent();

            if (enumType == null)
            {
                throw new ArgumentNullException();
            }
            else if (!enumType.IsEnum)
            {
                throw new ArgumentException("The type must be an enumeration.");
            }

            this.enumType = enumType;
            this.isFlagsEnum = AttributeHelper.GetAttribute<FlagsAttribute>(enumType) != null;

            if (this.isFlagsEnum)
            {
                this.uxValue.Visible = false;
                this.uxValueForFlagsEnum.EnumType = enumType;
                // Starts the flags editor with no selected values.
                this.uxValueForFlagsEnum.Values = new string[] { };
                this.uxValueForFlagsEnum.Visible = true;
            }
            else
            {
                this.uxValueForFlagsEnum.Visible = false;
                this.uxValue.EnumType = enumType;
                this.uxValue.Visible = true;
            }

            // Handlers are attached to both controls; only the visible one raises events in use.
            this.uxValue.SelectedIndexChanged += new EventHandler(Value_SelectedIndexChanged);
            this.uxValueForFlagsEnum.ItemAdded += new EventHandler(ValueForFlagsEnum_ItemAdded);
            this.uxValueForFlagsEnum.ItemRemoved += new EventHandler(ValueForFlagsEnum_ItemRemoved);
            this.uxValueForFlagsEnum.ItemValueChanged += new EventHandler<ChangedEventArgs<string>>(ValueForFlagsEnum_ItemValueChanged);

            // Sizes the control to the visible editor right away.
            this.UpdateHeight();
        }

        /// <summary>
        /// Gets the type of the enumeration.
        /// </summary>
        public override Type ExpectedValueType
        {
            get
            {
                return this.enumType;
            }
        }

        /// <summary>
        /// Starts editing the property.
        /// </summary>
        public override void EditProperty()
        {
            if (this.isFlagsEnum)
            {
                // Flags values are edited item by item, so editing starts on an item instead of
                // just taking focus.
                this.uxValueForFlagsEnum.SelectNextItem(null, false, false);
            }
            else
            {
                this.uxValue.Focus();
            }
        }

        /// <summary>
        /// Starts editing the property.
        /// </summary>
        public override void EditValue()
        {
            this.EditProperty();
        }

        /// <summary>
        /// Loads the setting into the control.
        /// </summary>
        public override void Load()
        {
            // The loading flag blocks re-entry: setting the child's value raises change events
            // that call Save, and Save changes Value, which calls Load again.
            if (this.loading)
            {
                return;
            }

            this.loading = true;

            if (this.isFlagsEnum)
            {
                // A value of another type becomes null through the as cast.
                this.uxValueForFlagsEnum.Value = this.Value as Enum;
                // The number of flag items changes the needed height.
                this.UpdateHeight();
            }
            else
            {
                this.uxValue.Value = this.Value as Enum;
            }

            this.loading = false;
        }

        /// <summary>
        /// Saves the setting in the control into the underlying setting.
        /// </summary>
        public override void Save()
        {
            // Skipped during Load so the value being loaded is not written back.
            if (this.loading)
            {
                return;
            }

            this.loading = true;

            if (this.isFlagsEnum)
            {
                this.Value = this.uxValueForFlagsEnum.Value;
            }
            else
            {
                this.Value = this.uxValue.Value;
            }

            this.loading = false;
        }

        /// <summary>
        /// Raises the ReadOnly property changed event.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            this.uxValue.Enabled = !this.ReadOnly;
            this.uxValueForFlagsEnum.ReadOnly = this.ReadOnly;
        }

        /// <summary>
        /// Raises the value changed event.
        /// </summary>
        /// <param name="e">The event data for the value changed event.</param>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            // Keeps the displayed selection in step with outside changes to Value.
            this.Load();
        }

        private void Value_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.Save();
        }

        private void ValueForFlagsEnum_ItemAdded(object sender, EventArgs e)
        {
            this.Save();
            // Adding a flag item changes the height the editor needs.
            this.UpdateHeight();
        }

        private void ValueForFlagsEnum_ItemRemoved(object sender, EventArgs e)
        {
            this.Save();
            this.UpdateHeight();
        }

        private void ValueForFlagsEnum_ItemValueChanged(object sender, ChangedEventArgs<string> e)
        {
            this.Save();
            this.UpdateHeight();
        }

        private void UpdateHeight()
        {
            if (this.isFlagsEnum)
            {
                this.Height = this.uxValueForFlagsEnum.GetSuggestedHeight();
            }
            else
            {
                this.Height = this.uxValue.Height;
            }
        }
    }
}
