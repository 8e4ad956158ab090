using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.UI;
using static Obnevio.UI.MultivaluedControl;

namespace Obnevio.Custom.Activities.UI
{
    /// <summary>
    /// Represents a ComboBox that enumerates the enumeration type's values.
    /// </summary>
    public partial class EnumDropDown : ComboBoxEx, IValueControl
    {
        /// <summary>
        /// Items hold field names, not enum values, so the selection round-trips through
        /// Enum.Parse.
        /// </summary>
        private Type enumType;
        private string prevValue;
        private Enum defaultValue;
        /// <summary>
        /// An explicit parent set through IValueControl; when null, the WinForms parent is used
        /// instead.
        /// </summary>
        private MultivaluedItem parent;

        /// <summary>
        /// Initializes a new instance of the EnumDropDown class.
        /// </summary>
        public EnumDropDown():this(typeof(FieldType))
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the EnumDropDown class.
        /// </summary>
        /// <param name="enumType">The enumeration type.</param>
        public EnumDropDown(Type enumType)
        {
            InitializeComponent();
            this.EnumType = enumType;
        }

        /// <summary>
        /// Gets or sets the enumeration type.
        /// </summary>
        public Type EnumType
        {
            get
            {
                return this.enumType;
            }
            set
            {
                // The list is rebuilt only when the type really changes, so setting the same type
                // keeps the selection.
                if (this.enumType != value)
                {
                    this.enumType = value;
                    // Returned by Value when nothing is selected.
                    this.defaultValue = this.enumType.GetEnumDefaultValue();

                    bool hasFlagsAttribute = AttributeHelper.GetAttribute<FlagsAttribute>(this.enumType) != null;
                    // Clearing the items also drops the current selection.
                    this.Items.Clear();
                    FieldInfo[] members = this.enumType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField);
                    foreach (FieldInfo @field in members)
                    {
                        Enum displayedEnum = (Enum)Enum.Parse(this.enumType, @field.Name);
                        // For flags enums the default value is left out, so a zero member such as
                        // None is not offered as a choice.
                        if (hasFlagsAttribute && Enum.Equals(this.defaultValue, displayedEnum))
                        {
                            continue;
                        }
                        
                        // Fields marked Browsable(false) or hidden by DesignTimeVisibleEx are left
                        // out, and so can't be selected through ValueAsString.
                        if (AttributeHelper.GetAttribute<BrowsableAttribute>(@field) == null || AttributeHelper.GetAttribute<BrowsableAttribute>(@field).Browsable == true)
                        {
                            if (AttributeHelper.GetAttribute<DesignTimeVisibleExAttribute>(@field) == null || AttributeHelper.GetAttribute<DesignTimeVisibleExAttribute>(@field).Visible == true)
                            {
                                // Items store the field name as value and the display name as
                                // text.
                                string displayName = AttributeHelper.GetDisplayName(@field);
                                this.Items.Add(new Display<string>(@field.Name, displayName));
                            }
                        }
                    }
                }
            }
        }

        #region Events (3)

        /// <summary>
        /// Occurs when the user changes the value to something new.
        /// </summary>
        public event EventHandler<ChangedEventArgs<string>> ValueCommitted;

        /// <summary>
        /// Occurs anytime the user alters the value.
        /// </summary>
        public event EventHandler ValueModified;

        /// <summary>
        /// Occurs when a key is pressed while the the drop-down combo box has focus.
        /// </summary>
        public event KeyEventHandler KeyPressed;

        #endregion Events

        #region Properties (3)

        /// <summary>
        /// Gets or sets the selected enumeration value.
        /// </summary>
        public Enum Value
        {
            get
            {
                // With no selection the default value is returned, never null, as long as EnumType
                // has been set.
                string value = this.ValueAsString;
                if (!string.IsNullOrEmpty(value))
                {
                    return (Enum)Enum.Parse(this.enumType, value);
                }
                return this.defaultValue;
            }

            set
            {
                // ToString of a combined flags value such as "A, B" matches no item, so the
                // selection is cleared.
                this.ValueAsString = (value != null ? value.ToString() : null);
            }
        }

        #region Stealth Properties

        string IValueControl.Value
        {
            get
            {
                return this.ValueAsString;
            }

            set
            {
                this.ValueAsString = value;
            }
        }

        MultivaluedItem IValueControl.Parent
        {
            get
            {
                if (this.parent == null)
                {
                    // This cast throws when the WinForms parent is not a MultivaluedItem.
                    return (MultivaluedItem)this.Parent;
                }
                return this.parent;
            }

            set
            {
                this.parent = value;
            }
        }

        /// <summary>
        /// Gets or sets the field name of the selected item.
        /// </summary>
        public string ValueAsString
        {
            get
            {
                // This cast assumes every item is a Display<string>, as EnumType adds them.
                Display<string> display = (Display<string>)this.SelectedItem;
                if (display != null)
                {
                    return display.Value;
                }
                return null;
            }

            set
            {
                Display<string> display = null;
                // Comparison is ordinal and case-sensitive; a value with no match, or null, clears
                // the selection.
                foreach (Display<string> candidate in this.Items)
                {
                    if (candidate.Value == value)
                    {
                        display = candidate;
                        break;
                    }
                }
                this.SelectedItem = display;
            }
        }
        #endregion Stealth Properties

        #endregion Properties

        #region Methods (3)

        #region Event Methods

        /// <summary>
        /// Raises the EnumDropDown.KeyPressed event.
        /// </summary>
        /// <param name="e">The event data for the key pressed event.</param>
        protected virtual void OnKeyPressed(KeyEventArgs e)
        {
            if (this.KeyPressed != null)
            {
                this.KeyPressed(this, e);
            }
        }

        #endregion Event Methods

        /// <summary>
        /// Processes a dialog key.
        /// </summary>
        /// <param name="keyData">One of the Keys values that represents the key to process.</param>
        /// <returns>true if the key was processed by the control; otherwise, false.</returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Enter and Shift+Enter go first to KeyPressed subscribers; if they mark the event
            // handled, the combo box does no default processing.
            if (keyData == Keys.Enter)
            {
                KeyEventArgs eventArgs = new KeyEventArgs(keyData);
                this.OnKeyPressed(eventArgs);
                if (eventArgs.Handled)
                {
                    return true;
                }
            }
            else if (keyData == (Keys.Shift | Keys.Enter))
            {
                KeyEventArgs eventArgs = new KeyEventArgs(keyData);
                this.OnKeyPressed(eventArgs);
                if (eventArgs.Handled)
                {
                    return true;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Raises the selected index changed event.
        /// </summary>
        /// <param name="e">The event data for the selected index changed event.</param>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // Raises ValueModified then ValueCommitted with the previous and new field names;
            // prevValue is null before the first change.
            base.OnSelectedIndexChanged(e);

            if (this.ValueModified != null)
            {
                this.ValueModified(this, e);
            }

            if (this.ValueCommitted != null)
            {
                this.ValueCommitted(this, new ChangedEventArgs<string>(this.prevValue, this.ValueAsString));
            }

            // Recorded after raising the events, so handlers still get the old value as the
            // previous one.
            this.prevValue = this.ValueAsString;
        }

        #endregion Methods
    }
}
