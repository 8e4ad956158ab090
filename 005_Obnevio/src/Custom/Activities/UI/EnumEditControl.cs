/*
 * Builds a WinForms edit-panel control that shows one button per visible enum constant: radio
 * buttons for a plain enum, check boxes for an enum marked with FlagsAttribute. An optional
 * indented custom editor can follow, and its value is paired with the enum in an EnumWithData.
 * InitializeControls gets the filtered, ranked constants from GetEnumFields and stacks the
 * buttons, and UpdateControls repeats that layout when the width changes. SetValue pushes a value
 * into the buttons under a settingValue guard, while button and editor change events call Save,
 * which rebuilds the value in GetValue and writes it to the inherited Value. A warning icon link
 * appears beside the checked radio button, or the focused check box, whose constant carries
 * warning text.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Linq;
using Obnevio.UI.EditPanel;
using Obnevio.UI;
using Obnevio.ComponentModel;
using System.Runtime.CompilerServices;
using Obnevio.Collections;
using System.Security;

namespace Obnevio.Custom.Activities.UI
{
    /// <summary>
    /// A <see cref="EditPanelControlBase"/> control for enum (flags) types, which lets the user select from a list of available flags, represented by radio buttons (checkboxes for flags enum).
    /// </summary>
    internal class EnumEditControl : EditPanelControlBase, ICustomSelectionFocus
    {
        #region Structs
        #region Enum Value Info
        /// <summary>
        /// Per-constant data filled by GetEnumFields and stored in each button's Tag; the button
        /// caption, warning link, enabled state and sort order all come from here.
        /// </summary>
        private struct EnumValueInfo
        {
            public string DisplayName
            {
                get;
                set;
            }

            public Enum Value
            {
                get;
                set;
            }

            public string Instructions
            {
                get;
                set;
            }

            public bool ReadOnly
            {
                get;
                set;
            }

            public string WarningLink
            {
                get;
                set;
            }

            public int Rank
            {
                get;
                set;
            }

            /// <summary>
            /// Picks the caption: instructions win over the display name, and the value's own
            /// string is the last resort. For example, empty Instructions and an empty DisplayName
            /// give the constant's name.
            /// </summary>
            public override string ToString()
            {
                if (String.IsNullOrEmpty(Instructions))
                {
                    if (String.IsNullOrEmpty(DisplayName))
                    {
                        return Convert.ToString(Value);
                    }
                    return DisplayName;
                }
                return Instructions;
            }
        }
        #endregion
        #endregion

        #region Fields
        /// <summary>
        /// Vertical gap between stacked controls; every layout adds it after each control and then
        /// subtracts one trailing gap.
        /// </summary>
        private const int ControlMargin = 3;
        /// <summary>
        /// Horizontal indent of the custom editor, also subtracted from its width.
        /// </summary>
        private const int CustomControlIndent = 20;
        /// <summary>
        /// Buttons in display order. Every entry is a check box when flagsEnum is true and a radio
        /// button otherwise, and the casts throughout the class rely on this.
        /// </summary>
        private List<ButtonBase> buttons;
        /// <summary>
        /// Editor for the data half of an EnumWithData; created whenever customEditorType is set,
        /// even if it is then kept off screen.
        /// </summary>
        private EditPanelControlBase customControl;
        private Type enumType;
        private Type customEditorType;
        private object[] customEditorArgs;
        private bool flagsEnum;
        /// <summary>
        /// Last width handled by OnResize, so layout reruns only when the width really changes.
        /// </summary>
        private int prevWidth = 0;
        /// <summary>
        /// Open generic EnumWithData&lt;,&gt;, closed in GetValue over the enum type and the
        /// editor's value type; only the constructors that take a custom editor set it.
        /// </summary>
        private Type enumWithDataTypeDefinition;
        /// <summary>
        /// When true, the editor is still created and its value still goes into GetValue, but it is
        /// never added to Controls, laid out, enabled or counted in GetHeight.
        /// </summary>
        private bool dontShowCustomControl = false;
        /// <summary>
        /// True only while RefreshValue reloads, so the editor's change event does not save during
        /// a refresh.
        /// </summary>
        private bool refreshingValue;
        /// <summary>
        /// Created lazily by WarningLinkControl; stays null until a constant with warning text is
        /// first selected or focused.
        /// </summary>
        private HelpLink warningLink;
        #endregion

        #region Constructors
        /// <summary>
        /// Lets DesignTimeVisibleExAttribute hide constants in GetEnumFields; constructors without
        /// a designTime argument keep it true.
        /// </summary>
        bool designTime = true;
        /// <summary>
        /// Binds the control to FieldType through the Type constructor.
        /// </summary>
        public EnumEditControl()
            : this(typeof(FieldType)) //design-time editing
        {
            InitializeComponent();
        }

        /// <summary>
        /// No custom editor, so GetValue returns the bare Enum.
        /// </summary>
        public EnumEditControl(Type enumType)
        {
            InitializeComponent();
            this.enumType = enumType;
            InitializeControls();
        }

        public EnumEditControl(bool designTime, Type enumType)
        {
            InitializeComponent();
            this.enumType = enumType;
            this.designTime = designTime;
            InitializeControls();
        }

        /// <summary>
        /// The fields must be set before InitializeControls, which reads enumType and
        /// customEditorType to build the buttons and the editor.
        /// </summary>
        public EnumEditControl(Type enumType, Type customEditorType)
        {
            InitializeComponent();
            this.enumType = enumType;
            this.customEditorType = customEditorType;
            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            InitializeControls();
        }

        /// <summary>
        /// showCustomControl is stored inverted; false keeps the editor off screen, but its value
        /// still travels in GetValue.
        /// </summary>
        public EnumEditControl(Type enumType, Type customEditorType, bool showCustomControl)
        {
            InitializeComponent();
            this.enumType = enumType;
            this.dontShowCustomControl = !showCustomControl;
            this.customEditorType = customEditorType;
            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            InitializeControls();
        }

        public EnumEditControl(bool designTime, Type enumType, Type customEditorType)
        {
            InitializeComponent();
            this.enumType = enumType;
            this.customEditorType = customEditorType;
            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            this.designTime = designTime;
            InitializeControls();
        }

        /// <summary>
        /// Resolves the editor type by name through TypeGetter; if that gives null, no custom
        /// editor is created.
        /// </summary>
        public EnumEditControl(Type enumType, string customEditorTypeName)
        {
            InitializeComponent();
            this.enumType = enumType;
            this.customEditorType = TypeGetter.GetType(customEditorTypeName);
            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            InitializeControls();
        }

        public EnumEditControl(bool designTime, Type enumType, string customEditorTypeName)
        {
            InitializeComponent();
            this.enumType = enumType;
            this.customEditorType = TypeGetter.GetType(customEditorTypeName);
            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            this.designTime = designTime;
            InitializeControls();
        }

        /// <summary>
        /// customEditorArgs go to Activator.CreateInstance, so they must match a constructor of the
        /// editor type; null selects the parameterless one.
        /// </summary>
        public EnumEditControl(Type enumType, Type customEditorType, object[] customEditorArgs)
        {
            InitializeComponent();
            this.enumType = enumType;
            this.customEditorType = customEditorType;
            this.customEditorArgs = customEditorArgs;
            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            InitializeControls();
        }

        public EnumEditControl(bool designTime, Type enumType, Type customEditorType, object[] customEditorArgs)
        {
            InitializeComponent();
            this.designTime = designTime;
            this.enumType = enumType;
            this.customEditorType = customEditorType;
            this.customEditorArgs = customEditorArgs;
            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            InitializeControls();
        }

        public EnumEditControl(Type enumType, string customEditorTypeName, object[] customEditorArgs)
        {
            InitializeComponent();
            this.enumType = enumType;
            this.customEditorType = TypeGetter.GetType(customEditorTypeName);
            this.customEditorArgs = customEditorArgs;
            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            InitializeControls();
        }

        public EnumEditControl(bool designTime, Type enumType, string customEditorTypeName, object[] customEditorArgs)
        {
            InitializeComponent();
            this.enumType = enumType;
            this.customEditorType = TypeGetter.GetType(customEditorTypeName); 
            this.customEditorArgs = customEditorArgs;
            this.enumWithDataTypeDefinition = typeof(EnumWithData<,>).GetGenericTypeDefinition();
            this.designTime = designTime;
            InitializeControls();
        }
        #endregion
        #region Properties
        /// <summary>
        /// Also forwards the provider to the custom editor, because InitializeControls copies only
        /// the value present when the editor was created.
        /// </summary>
        public override IServiceProvider Provider
        {
            get
            {
                return base.Provider;
            }
            set
            {
                base.Provider = value;
                if (customControl != null)
                {
                    customControl.Provider = value;
                }
            }
        }

        /// <summary>
        /// Forwards the context to the custom editor for the same reason as Provider.
        /// </summary>
        public override ITypeDescriptorContext Context
        {
            get
            {
                return base.Context;
            }
            set
            {
                base.Context = value;
                if (customControl != null)
                {
                    customControl.Context = value;
                }
            }
        }

        /// <summary>
        /// Builds the warning link on first use, anchored to the top right (top left in
        /// right-to-left layout), and adds it above the buttons in z-order. The Icon can be
        /// disposed straight away because ToBitmap returns a separate bitmap.
        /// </summary>
        private HelpLink WarningLinkControl
        {
            get
            {
                if (warningLink == null)
                {
                    warningLink = new HelpLink();
                    warningLink.LinkBehavior = LinkBehavior.AlwaysUnderline;
                    warningLink.HelpLinkStyle = HelpLinkStyle.None;
                    warningLink.Anchor = AnchorStyles.Top | (RightToLeft == RightToLeft.No ? AnchorStyles.Right : AnchorStyles.Left);
                    using (Icon icon = new Icon(Resources.MessageBoxWarning, 16, 16))
                    {
                        if (warningLink.Image != null)
                        {
                            warningLink.Image.Dispose();
                            warningLink.Image = null;
                        }
                        warningLink.Image = icon.ToBitmap();
                    }
                    Controls.Add(warningLink);
                    warningLink.BringToFront();
                }
                return warningLink;
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Rebuilds for a new enum type: removes all child controls and drops the editor reference
        /// before InitializeControls creates fresh buttons and a fresh editor.
        /// </summary>
        public void SetEnumType(Type enumType)
        {
            buttons.Clear();
            Controls.Clear();
            customControl = null;
            this.enumType = enumType;
            InitializeControls();
        }

        /// <summary>
        /// For check boxes, focus goes to the first box, or to the last one when entering
        /// backwards. For radio buttons it goes to the checked one, and nothing is focused if none
        /// is checked.
        /// </summary>
        void ICustomSelectionFocus.SetSelectionFocus(bool fromBack)
        {
            if (buttons.Count > 0)
            {
                if (flagsEnum)
                {
                    if (fromBack)
                    {
                        buttons[buttons.Count - 1].Focus();
                    }
                    else
                    {
                        buttons[0].Focus();
                    }
                }
                else
                {
                    foreach (RadioButton button in buttons)
                    {
                        if (button.Checked)
                        {
                            button.Focus();
                            break;
                        }
                    }
                }
            }
        }

        bool settingValue = false;
        /// <summary>
        /// Measures the layout without moving anything: each button's height at proposedWidth plus
        /// a margin, plus the indented editor if it is shown, minus the one trailing margin. Two
        /// 17-pixel buttons give 17+3+17+3-3 = 37; with no buttons and no shown editor the result
        /// is -3.
        /// </summary>
        public override int GetHeight(int proposedWidth)
        {
            int height = 0;
            for (int i = 0; i < buttons.Count; i++)
            {
                if (flagsEnum)
                {
                    height += ((AutoSizingCheckBox)buttons[i]).GetHeight(proposedWidth) + ControlMargin;
                }
                else
                {
                    height += ((AutoSizingRadioButton)buttons[i]).GetHeight(proposedWidth) + ControlMargin;
                }
            }
            if (customControl != null && !dontShowCustomControl)
            {
                height += customControl.GetHeight(proposedWidth - CustomControlIndent) + ControlMargin;
            }
            return height - ControlMargin;
        }

        /// <summary>
        /// Reads the value from the buttons. It starts from the enum type's DefaultValueAttribute
        /// if there is one, otherwise null, and for radio buttons that start value remains when
        /// nothing is checked.
        /// </summary>
        public object GetValue()
        {
            Enum value = null;
            object[] defaultValueAttributes = enumType.GetCustomAttributes(typeof(DefaultValueAttribute), true);
            if (defaultValueAttributes != null && defaultValueAttributes.Length > 0)
            {
                value = (Enum)((DefaultValueAttribute)defaultValueAttributes[0]).Value;
            }

            if (flagsEnum)
            {
                // Checked flags are OR-ed as ulong, so checked constants 1 and 4 give 5, which is
                // converted back to the enum; no checked box gives null, not zero.
                ulong valueCombination = 0;
                for (int i = 0; i < buttons.Count; i++)
                {
                    CheckBox currentCheckBox = buttons[i] as CheckBox;
                    if (currentCheckBox.Checked)
                    {
                        EnumValueInfo valueInfo = (EnumValueInfo)currentCheckBox.Tag;
                        Enum valueInfoValue = valueInfo.Value;

                        valueCombination |= Convert.ToUInt64(valueInfoValue);
                    }
                }
                if (valueCombination == 0)
                {
                    value = null;
                }
                else
                {
                    value = (Enum)Enum.ToObject(enumType, valueCombination);
                }
            }
            else
            {
                // No break here: the last checked button in list order is taken.
                for (int i = 0; i < buttons.Count; i++)
                {
                    RadioButton currentRadioButton = buttons[i] as RadioButton;
                    if (currentRadioButton.Checked)
                    {
                        value = ((EnumValueInfo)currentRadioButton.Tag).Value;
                    }
                }
            }

            // With a custom editor the result is always wrapped in EnumWithData<enum type, editor
            // value type>, built by reflection from the enum value (possibly null) and the
            // editor's value. The result is cached in currentValue for SetValue's comparison.
            if (customControl != null)
            {
                Type constructedType = this.enumWithDataTypeDefinition.MakeGenericType(enumType, customControl.ExpectedValueType);
                currentValue = Activator.CreateInstance(constructedType, value, customControl.Value);
            }
            else
            {
                currentValue = value;
            }
            return currentValue;
        }

        /// <summary>
        /// Last value built by GetValue or accepted by SetValue. It is compared by reference, so an
        /// equal value in a different boxed object counts as a change.
        /// </summary>
        object currentValue = null;
        /// <summary>
        /// Pushes a value into the buttons. A null value, the same reference as currentValue or a
        /// re-entrant call skips the button update, but an EnumWithData still refreshes the
        /// editor's data. The warning link is updated in every case.
        /// </summary>
        public void SetValue(object value)
        {
            if (value != null && currentValue != value && !settingValue)
            {
                // Stops Button_CheckChanged and the editor's change event from calling Save while
                // the checks are set in code.
                settingValue = true;

                currentValue = value;
                Enum innerValue = null;
                // An EnumWithData supplies both halves and a bare Enum only the button state; any
                // other type leaves innerValue null.
                if (value is IEnumWithData)
                {
                    innerValue = (Enum)((IEnumWithData)value).EnumValue;
                    if (customControl != null)
                    {
                        customControl.Value = ((IEnumWithData)value).EnumData;
                    }
                }
                else if (value is Enum)
                {
                    innerValue = (Enum)value;
                }

                if (flagsEnum)
                {
                    // Splits the value into single flags with the GetFlags extension and checks
                    // exactly those boxes whose constant is among them.
                    Enum[] valueCombination = innerValue.GetFlags();
                    for (int i = 0; i < buttons.Count; i++)
                    {
                        CheckBox currentCheckBox = buttons[i] as CheckBox;
                        currentCheckBox.Checked = valueCombination.Contains(((EnumValueInfo)currentCheckBox.Tag).Value);
                    }
                }
                else
                {
                    for (int i = 0; i < buttons.Count; i++)
                    {
                        RadioButton currentRadioButton = buttons[i] as RadioButton;
                        // A null inner value leaves the radio buttons unchanged.
                        if (innerValue != null)
                        {
                            currentRadioButton.Checked = innerValue.Equals(((EnumValueInfo)currentRadioButton.Tag).Value);
                        }
                    }
                }

                settingValue = false;
            }
            else if (value is IEnumWithData && customControl != null)
            {
                customControl.Value = ((IEnumWithData)value).EnumData;
            }

            UpdateWarningLink();
        }

        /// <summary>
        /// Focuses the first button when editing starts at the property.
        /// </summary>
        public override void EditProperty()
        {
            if (buttons.Count > 0)
            {
                buttons[0].Focus();
            }
        }

        /// <summary>
        /// Moves focus one step through the control. For check boxes: with no box focused it goes
        /// to the first, from the last box to the next property, and otherwise to the next box.
        /// </summary>
        public override void EditValue()
        {
            if (buttons.Count > 0)
            {
                if (flagsEnum)
                {
                    int index = -1;
                    for (int i = 0; i < buttons.Count; i++)
                    {
                        if (buttons[i].ContainsFocus)
                        {
                            index = i;
                        }
                    }
                    if (index == -1)
                    {
                        buttons[0].Focus();
                    }
                    else if (index == buttons.Count - 1)
                    {
                        SelectNextProperty();
                    }
                    else
                    {
                        buttons[index + 1].Focus();
                    }
                }
                else
                {
                    // For radio buttons, focus already in the group moves on to the next property,
                    // focus from outside lands on the checked button, and with nothing checked it
                    // moves on.
                    bool hasFocus = false;
                    RadioButton checkedRadioButton = null;
                    foreach (RadioButton radioButton in buttons)
                    {
                        if (radioButton.ContainsFocus)
                        {
                            hasFocus = true;
                        }
                        if (radioButton.Checked)
                        {
                            checkedRadioButton = radioButton;
                        }
                    }

                    bool lastButtonSelected = ((RadioButton)buttons[buttons.Count - 1]).Checked;
                    // An EnumWithData value with the last button checked passes the step into the
                    // custom editor, which is tied to that last button, unless the editor is
                    // hidden.
                    if (currentValue is IEnumWithData)
                    {
                        if (lastButtonSelected && !dontShowCustomControl)
                        {
                            customControl.EditValue();
                        }
                        else if (hasFocus)
                        {
                            SelectNextProperty();
                        }
                        else if (checkedRadioButton != null)
                        {
                            checkedRadioButton.Focus();
                        }
                        else
                        {
                            SelectNextProperty();
                        }
                    }
                    else if (hasFocus)
                    {
                        SelectNextProperty();
                    }
                    else if (checkedRadioButton != null)
                    {
                        checkedRadioButton.Focus();
                    }
                    else
                    {
                        SelectNextProperty();
                    }
                }
            }
            else
            {
                SelectNextProperty();
            }
        }

        /// <summary>
        /// Saves the custom editor first so GetValue wraps its current value, then writes the
        /// combined value to the inherited Value.
        /// </summary>
        public override void Save()
        {
            if (customControl != null)
            {
                customControl.Save();
            }
            Value = GetValue();
        }

        /// <summary>
        /// Reads the inherited Value back into the buttons and the editor.
        /// </summary>
        public override void Load()
        {
            SetValue(Value);
        }

        /// <summary>
        /// Reloads with refreshingValue set so editor change events raised during the reload do not
        /// save; the finally block clears the flag even if Load throws.
        /// </summary>
        public override void RefreshValue()
        {
            try
            {
                refreshingValue = true;
                Load();
            }
            finally
            {
                refreshingValue = false;
            }
        }

        /// <summary>
        /// Any change to Value is shown in the buttons at once; when Value returns the object Save
        /// stored, SetValue's reference check skips reapplying it.
        /// </summary>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }

        /// <summary>
        /// Only width changes trigger a relayout. Height changes, including the one UpdateControls
        /// makes itself, fall through, which prevents recursion.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            if (prevWidth != this.Width)
            {
                prevWidth = this.Width;
                UpdateControls();
            }
            base.OnResize(e);
        }

        protected override void OnReadOnlyChanged()
        {
            // this method can sometimes get called before the control is fully loaded
            // we want to ignore this situation
            if (buttons == null)
            {
                return;
            }
            // Uses only the control's ReadOnly; the per-constant ReadOnly flag is applied only in
            // InitializeControls.
            for (int i = 0; i < buttons.Count; i++)
            {
                buttons[i].Enabled = !ReadOnly;
            }
            if (customControl != null && !dontShowCustomControl)
            {
                customControl.ReadOnly = ReadOnly;
            }
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// Creates one button per entry from GetEnumFields, stacked from top 0 with ControlMargin
        /// gaps. Next it creates the custom editor, if any, and places it indented below the
        /// buttons. Finally it sets the control's height to the stack minus the trailing gap.
        /// </summary>
        private void InitializeControls()
        {
            this.flagsEnum = false;
            // GetEnumFields sets flagsEnum through its out parameter, and that value picks the
            // button type below.
            List<EnumValueInfo> enumFields = GetEnumFields(out flagsEnum);
            Type buttonType = typeof(AutoSizingRadioButton);
            if (flagsEnum)
            {
                buttonType = typeof(AutoSizingCheckBox);
            }
            this.buttons = new List<ButtonBase>();
            int top = 0;
            for (int i = 0; i < enumFields.Count; i++)
            {
                EnumValueInfo entry = enumFields[i];
                ButtonBase button = (ButtonBase)Activator.CreateInstance(buttonType);
                // Only check boxes get a tab order and focus handlers, because for flags the
                // warning link follows focus rather than the check state.
                if (flagsEnum)
                {
                    button.TabIndex = i;
                    button.GotFocus += Button_GotFocus;
                    button.LostFocus += Button_LostFocus;
                }
                button.Name = entry.Value.ToString();
                button.Tag = entry;
                button.AutoSize = false;
                // The caption comes from EnumValueInfo.ToString: instructions, then display name,
                // then value.
                button.Text = entry.ToString();
                
                // A button with warning text is 19 pixels narrower and, in right-to-left layout,
                // shifted 19 pixels to the right, leaving room for the icon.
                if (HasWarningLink(button))
                {
                    button.Width = Width - 19;
                    button.Location = new Point(RightToLeft == RightToLeft.No ? 0 : 19, top);
                }
                else
                {
                    button.Width = Width;
                    button.Location = new Point(0, top);
                }
                top += button.Height + ControlMargin;
                button.Margin = new Padding(0, 0, 0, 0);
                // Disabled if either the whole control or this constant is read-only.
                button.Enabled = !ReadOnly && !entry.ReadOnly;
                if (button is CheckBox)
                {
                    ((CheckBox)button).CheckAlign = ContentAlignment.TopLeft;
                }
                else if (button is RadioButton)
                {
                    ((RadioButton)button).CheckAlign = ContentAlignment.TopLeft;
                }

                if (flagsEnum)
                {
                    ((CheckBox)button).CheckedChanged += Button_CheckChanged;
                }
                else
                {
                    ((RadioButton)button).CheckedChanged += Button_CheckChanged;
                }

                buttons.Add(button);
                Controls.Add(button);
            }

            if (this.customEditorType != null)
            {
                // Created even when hidden so GetValue can still read its value.
                customControl = (EditPanelControlBase)Activator.CreateInstance(customEditorType, customEditorArgs);
                if (!dontShowCustomControl)
                {
                    customControl.Location = new Point(CustomControlIndent, top);
                    customControl.Margin = new Padding(0, 0, 0, 0);
                    customControl.ReadOnly = ReadOnly;
                    customControl.Provider = this.Provider;
                    customControl.Context = this.Context;
                    // Ties the editor to the last control added, which is the last button.
                    // Button_CheckChanged enables the editor only while that button is checked, so
                    // it starts disabled.
                    customControl.Tag = (ButtonBase)Controls[Controls.Count - 1];
                    customControl.Enabled = false;
                    customControl.Width = Width - CustomControlIndent;
                    top += customControl.Height + ControlMargin;
                    customControl.ValueChanged += CustomControl_ValueChanged;
                    Controls.Add(customControl);
                }
            }
            Height = top - ControlMargin;
        }

        /// <summary>
        /// Reacts only when focus leaves the whole control; moves between boxes are handled by
        /// Button_GotFocus.
        /// </summary>
        void Button_LostFocus(object sender, EventArgs e)
        {
            if (flagsEnum && !ContainsFocus)
            {
                UpdateWarningLink();
            }
        }

        void Button_GotFocus(object sender, EventArgs e)
        {
            if (flagsEnum)
            {
                UpdateWarningLink();
            }
        }

        /// <summary>
        /// Each edit in the custom editor saves the combined value, unless SetValue or RefreshValue
        /// caused it.
        /// </summary>
        private void CustomControl_ValueChanged(object sender, ChangedEventArgs<object> e)
        {
            if (!settingValue && !refreshingValue)
            {
                Save();
            }
        }

        /// <summary>
        /// Saves on user changes. For radio buttons only the newly checked button saves, so one
        /// selection change saves once even though the unchecked button also fires. The editor
        /// enabling and the warning link update below run even during SetValue.
        /// </summary>
        private void Button_CheckChanged(object sender, EventArgs e)
        {
            if (!settingValue)
            {
                if (sender is RadioButton)
                {
                    if (((RadioButton)sender).Checked)
                    {
                        Save();
                    }
                }
                else
                {
                    Save();
                }
            }
            if (customControl != null && !dontShowCustomControl)
            {
                CheckBox c = customControl.Tag as CheckBox;
                RadioButton b = customControl.Tag as RadioButton;
                bool enabled = ((c != null && c.Checked) || (b != null && b.Checked));
                customControl.Enabled = enabled;
            }
            UpdateWarningLink();
        }

        /// <summary>
        /// True only when the button's Tag holds an EnumValueInfo with non-empty warning text; a
        /// null button or Tag gives false.
        /// </summary>
        private bool HasWarningLink(ButtonBase button)
        {
            if (button != null && button.Tag != null)
            {
                if (!String.IsNullOrEmpty(((EnumValueInfo)button.Tag).WarningLink))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Chooses the button whose warning applies: the focused check box for flags, otherwise the
        /// checked radio button, taking the first match in list order. It then closes any open help
        /// and centres the icon vertically on that button at the right edge, or the left edge in
        /// right-to-left layout. A 30-pixel button at top 40 with a 16-pixel link gives 40 +
        /// (30-16)/2 = 47. Without a warning, an existing link is hidden and none is created.
        /// </summary>
        private void UpdateWarningLink()
        {
            ButtonBase currentLinkButton = null;
            if (buttons != null)
            {
                foreach (ButtonBase button in buttons)
                {
                    if (flagsEnum && button.ContainsFocus)
                    {
                        currentLinkButton = button;
                        break;
                    }
                    else if ((!flagsEnum) && ((RadioButton)button).Checked)
                    {
                        currentLinkButton = button;
                        break;
                    }
                }
            }

            if (warningLink != null)
            {
                warningLink.CloseHelp();
            }
            if (HasWarningLink(currentLinkButton))
            {
                EnumValueInfo enumValueInfo = (EnumValueInfo)currentLinkButton.Tag;
                // Clears the text so only the icon shows; the warning text appears as the tooltip.
                WarningLinkControl.Text = String.Empty;
                WarningLinkControl.ToolTipText = enumValueInfo.WarningLink;
                WarningLinkControl.Top = currentLinkButton.Top + (currentLinkButton.Height - WarningLinkControl.Height) / 2;
                WarningLinkControl.Left = RightToLeft == RightToLeft.No ? Width - WarningLinkControl.Width : 0;
                WarningLinkControl.Visible = true;
            }
            else if (warningLink != null)
            {
                WarningLinkControl.Visible = false;
            }
        }

        /// <summary>
        /// Repeats the InitializeControls layout at the current width while layout is suspended. In
        /// right-to-left layout the editor's left edge is Width - 20 - (Width - 20) = 0.
        /// </summary>
        private void UpdateControls()
        {
            UpdateWarningLink();
            if (buttons != null && buttons.Count > 0)
            {
                SuspendLayout();
                int top = 0;
                for (int i = 0; i < buttons.Count; i++)
                {
                    ButtonBase button = buttons[i];
                    if (HasWarningLink(button))
                    {
                        button.Width = Width - 19;
                        button.Location = new Point(RightToLeft == RightToLeft.No ? 0 : 19, top);
                    }
                    else
                    {
                        button.Width = Width;
                        button.Location = new Point(0, top);
                    }
                    top += button.Height + ControlMargin;
                }

                if (customControl != null && !dontShowCustomControl)
                {
                    customControl.Width = Width - CustomControlIndent;
                    int left = RightToLeft == RightToLeft.No ? CustomControlIndent : Width - CustomControlIndent - customControl.Width;
                    customControl.Location = new Point(left, top);
                    top += customControl.Height + ControlMargin;
                }
                Height = top - ControlMargin;
                ResumeLayout(true);
            }
        }

        /// <summary>
        /// Builds a list of <see cref="EnumValueInfo"/> representing the enum constants in the enum type to be used for the control.
        /// </summary>
        /// <param name="flagsEnum">Whether or not the enum is a flags enum.</param>
        /// <returns>A list of <see cref="EnumValueInfo"/> representing the enum constants.</returns>
        private List<EnumValueInfo> GetEnumFields(out bool flagsEnum)
        {
            // Fields are taken in the order GetFields returns them. Rank defaults to the one-based
            // field position, so SortableAttribute ranks are compared against those positions.
            // List.Sort is not stable, so equal ranks may come out in any order.
            List<EnumValueInfo> entities = new List<EnumValueInfo>();

            FlagsAttribute[] flagAttributes = (FlagsAttribute[])enumType.GetCustomAttributes(typeof(FlagsAttribute), false);
            flagsEnum = flagAttributes.Length > 0;
            // The enum's default as given by GetEnumDefaultValue; in a flags enum, constants equal
            // to it get no check box.
            Enum defaultValue = enumType.GetEnumDefaultValue();
            Array values = Enum.GetValues(enumType);
            FieldInfo[] fields = enumType.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.GetField);
            for (int i = 0; i < fields.Length; i++)
            {
                FieldInfo entity = fields[i];
                BrowsableAttribute[] browsableAttributes = (BrowsableAttribute[])entity.GetCustomAttributes(typeof(BrowsableAttribute), false);
                if (browsableAttributes.Length > 0 && !browsableAttributes[0].Browsable)
                {
                    continue; // only use enums that are browsable
                }
                DesignTimeVisibleExAttribute[] designTimeVisibleAttributes = (DesignTimeVisibleExAttribute[])entity.GetCustomAttributes(typeof(DesignTimeVisibleExAttribute), false);
                if (designTimeVisibleAttributes.Length > 0 && designTime && !designTimeVisibleAttributes[0].Visible)
                {
                    continue; // don't show values that we won't want to show at design time
                }

                // Parses the field name back into a boxed value of enumType.
                Enum entityValue = (Enum)Enum.Parse(enumType, entity.Name);
                if (flagsEnum)
                {
                    if (Object.Equals(entityValue, defaultValue))
                    {
                        continue; // the "default" for flags enums is just zero, usually, so just don't show it
                    }
                    // A flag is skipped when it contains any other non-default constant. With
                    // Read=1, Write=2 and ReadWrite=3, ReadWrite is hidden because it has flag 1
                    // set, while Read and Write stay. Constants hidden above still take part,
                    // since values comes from Enum.GetValues.
                    bool skip = false;
                    // we can't show the constant if it's composed of other constants
                    for (int j = 0; j < values.Length; j++)
                    {
                        object comparisonSubValue = values.GetValue(j);
                        if (!Object.Equals(entityValue, comparisonSubValue) &&
                            !Object.Equals(comparisonSubValue, defaultValue) &&
                            entityValue.HasFlag((Enum)comparisonSubValue))
                        {
                            skip = true;
                            break;
                        }
                    }
                    if (skip)
                    {
                        continue;
                    }
                }

                // Display name defaults to the field name and instructions to empty; the
                // attributes below may override both, along with ReadOnly, WarningLink and Rank.
                EnumValueInfo info = new EnumValueInfo();
                info.Value = entityValue;
                info.DisplayName = entity.Name;
                info.Instructions = String.Empty;
                info.Rank = i + 1;

                DisplayNameAttribute[] displayAttributes = (DisplayNameAttribute[])entity.GetCustomAttributes(typeof(DisplayNameAttribute), false);
                if (displayAttributes.Length > 0)
                {
                    info.DisplayName = displayAttributes[0].DisplayName;
                }
                ReadOnlyAttribute[] readOnlyAttributes = (ReadOnlyAttribute[])entity.GetCustomAttributes(typeof(ReadOnlyAttribute), false);
                if (readOnlyAttributes.Length > 0)
                {
                    info.ReadOnly = readOnlyAttributes[0].IsReadOnly;
                }
                InstructionsAttribute[] instructionAttributes = (InstructionsAttribute[])entity.GetCustomAttributes(typeof(InstructionsAttribute), false);
                if (instructionAttributes.Length > 0)
                {
                    info.Instructions = instructionAttributes[0].Instructions;
                }
                WarningLinkAttribute[] warningLinkAttributes = (WarningLinkAttribute[])entity.GetCustomAttributes(typeof(WarningLinkAttribute), false);
                if (warningLinkAttributes.Length > 0)
                {
                    info.WarningLink = warningLinkAttributes[0].WarningText;
                }
                SortableAttribute[] sortableAttributes = (SortableAttribute[])entity.GetCustomAttributes(typeof(SortableAttribute), false);
                if (sortableAttributes.Length > 0)
                {
                    info.Rank = sortableAttributes[0].Rank;
                }
                entities.Add(info);
            }

            // sort the enums, if applicable
            entities.Sort(CompareEnumValueInfo);
            return entities;
        }

        /// <summary>
        /// Orders entries by ascending rank.
        /// </summary>
        private int CompareEnumValueInfo(EnumValueInfo info1, EnumValueInfo info2)
        {
            return info1.Rank.CompareTo(info2.Rank);
        }

        /// <summary>
        /// The buttons list is cleared only when the designer container exists. The base Dispose
        /// disposes the child controls in Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                    if (buttons != null)
                    {
                        buttons.Clear();
                    }
                }
            }
            base.Dispose(disposing);
        }
        #endregion
        #region Vendor Generated
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Applies the localized resources to the control itself and sets font-based scaling; no
        /// child controls are created here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EnumEditControl));
            this.SuspendLayout();
            // 
            // EnumEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "EnumEditControl";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
