using System;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.ComponentModel;
using Obnevio.UI.EditPanel;
using System.Reflection;

namespace Obnevio.Custom.Activities.UI
{
    /// <summary>
    /// A LfNumericUpDown for use as an edit panel control.
    /// </summary>
    internal class NumberBoxEditControl : EditPanelControlBase
    {
        /// <summary>
        /// Stays true while Load writes the number box, so the ValueChanged it raises is not saved
        /// back into Value.
        /// </summary>
        private bool loading;
        private Obnevio.UI.LfNumericUpDown uxNumberControl;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Instantiates a new <see cref="NumberBoxEditControl"/>
        /// </summary>
        public NumberBoxEditControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Instantiates a new <see cref="NumberBoxEditControl"/>.
        /// </summary>
        /// <param name="numericType">
        /// The type of the number this control accepts, for example, <see cref="Decimal"/>, or <see cref="Int"/>.
        /// </param>
        /// <param name="minimum">The minimum value of the control.</param>
        /// <param name="maximum">The maximum value of the control.</param>
        /// <param name="increment">The smallest increment of the control.</param>
        /// <param name="showThousands">
        /// Indicates whether delimiters should show for the thousands place.
        /// </param>
        public NumberBoxEditControl(Type numericType, 
                                    decimal? minimum, 
                                    decimal? maximum, 
                                    decimal increment, 
                                    bool showThousands)
        {
            InitializeComponent();

            if (minimum == null)
            {
                // When no minimum is given, numericType must have a public static MinValue field.
                // Otherwise GetField returns null and the next line throws.
                FieldInfo minValue = numericType.GetField("MinValue", 
                                                          BindingFlags.Static | 
                                                          BindingFlags.Public);
                // The type's MinValue must fit in a decimal for Convert.ToDecimal to succeed.
                minimum = Convert.ToDecimal(minValue.GetValue(null));
            }

            if (maximum == null)
            {
                // Same rule as for the minimum: numericType needs a public static MaxValue field.
                FieldInfo maxValue = numericType.GetField("MaxValue",
                                                          BindingFlags.Static | 
                                                          BindingFlags.Public);
                maximum = Convert.ToDecimal(maxValue.GetValue(null));
            }

            // The limits are set before any value is loaded. Load compares against them, and the
            // number box rejects values outside them.
            this.uxNumberControl.Minimum = (decimal)minimum;
            this.uxNumberControl.Maximum = (decimal)maximum;

            this.uxNumberControl.Increment = increment;

            // these are always integers
            this.uxNumberControl.DecimalPlaces = 0;

            this.uxNumberControl.ThousandsSeparator = showThousands;
        }

        /// <summary>
        /// Saves the value of the control in the <see cref="Value"/> property.
        /// </summary>
        public override void Save()
        {
            // Nothing is saved during Load or before a property context exists. The property's own
            // type is needed to pick the stored type.
            if (!this.loading && this.Context != null && this.Context.PropertyDescriptor != null)
            {
                // Always load the value as decimal.
                decimal value = this.uxNumberControl.Value;
                // The stored type comes from the property itself, not from the numericType passed
                // to the constructor.
                Type t = Context.PropertyDescriptor.PropertyType;

                // Depending on the desired type, cast the number accordingly.
                SaveValue(value, t);
            }
        }

        /// <summary>
        /// Loads the value of the <see cref="Value"/> property into the control.
        /// </summary>
        public override void Load()
        {
            // Writing the number box raises ValueChanged, which calls Save. This flag stops a load
            // from being written straight back.
            this.loading = true;
            try
            {
                // pull the decimal out of the number wrapper
                decimal value = Convert.ToDecimal(this.Value);

                // if the value has somehow drifted out of range, use the minimum value
                if (value < this.uxNumberControl.Minimum)
                {
                    this.uxNumberControl.Value = this.uxNumberControl.Minimum;
                }
                else if (value > this.uxNumberControl.Maximum)
                {
                    this.uxNumberControl.Value = this.uxNumberControl.Minimum;
                }
                else
                {
                    this.uxNumberControl.Value = value;
                }
            }
            finally
            {
                // Cleared in finally so that a failed conversion does not leave Save blocked.
                this.loading = false;
            }
        }

        /// <summary>
        /// Sets focus if necessary.
        /// </summary>
        public override void EditProperty()
        {
            // Selecting the text first lets typing replace the current number.
            this.uxNumberControl.SelectAll();
            this.uxNumberControl.Focus();
        }

        /// <summary>
        /// Sets focus if necessary.
        /// </summary>
        public override void EditValue()
        {
            // Calling EditValue again while the box already has focus moves on to the next
            // property.
            if (this.uxNumberControl.ContainsFocus)
            {
                SelectNextProperty();
                return;
            }
            else
            {
                this.EditProperty();
            }
        }

        /// <summary>
        /// Called immediately after the container control's Read Only property is changed.
        /// </summary>
        protected override void OnReadOnlyChanged()
        {
            // Only the inner number box is disabled. The container itself stays enabled.
            this.uxNumberControl.Enabled = !this.ReadOnly;
        }

        /// <summary>
        /// Occurs when the Value property changes, represents an event subscribed to by the workflow engine
        /// to handle two way communication between the workflow designer and the expression editor.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
        {
            base.OnValueChanged(e);
            Load();
        }

        // warning CS1591: Missing XML comment for publicly visible type or member
#pragma warning disable 1591

        private void HandleNumberValueChanged(object sender, EventArgs e)
        {
            Save();
        }

        /// <summary>
        /// Turns the decimal into the property's numeric type. For any type not listed, Value is
        /// left unchanged.
        /// </summary>
        private void SaveValue(decimal value, Type propertyType)
        {
            if (propertyType == typeof(int))
            {
                // decimal.ToInt32 truncates toward zero (for example, 7.9 becomes 7) and throws
                // OverflowException outside the int range. With DecimalPlaces at 0, only whole
                // numbers are expected here.
                this.Value = decimal.ToInt32(value);
            }
            else if (propertyType == typeof(decimal))
            {
                this.Value = value;
            }
            else if (propertyType == typeof(float))
            {
                this.Value = decimal.ToSingle(value);
            }
            else if (propertyType == typeof(double))
            {
                this.Value = decimal.ToDouble(value);
            }
            else if (propertyType == typeof(uint))
            {
                // Unsigned conversions throw OverflowException for negative values, so the minimum
                // should not go below 0 for these types.
                this.Value = decimal.ToUInt32(value);
            }
            else if (propertyType == typeof(long))
            {
                this.Value = decimal.ToInt64(value);
            }
            else if (propertyType == typeof(ulong))
            {
                this.Value = decimal.ToUInt64(value);
            }
            else if (propertyType == typeof(short))
            {
                this.Value = decimal.ToInt16(value);
            }
            else if (propertyType == typeof(ushort))
            {
                this.Value = decimal.ToUInt16(value);
            }
            else if (propertyType == typeof(byte))
            {
                this.Value = decimal.ToByte(value);
            }
            else if (propertyType == typeof(sbyte))
            {
                this.Value = decimal.ToSByte(value);
            }
            else if (propertyType == typeof(string))
            {
                // Stored as text formatted with the current culture, for example "1500". No
                // thousands separators are added.
                this.Value = value.ToString();
            }
        }

        // warning CS1591: Missing XML comment for publicly visible type or member
#pragma warning restore 1591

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
        /// Initializes the component and its dependencies.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NumberBoxEditControl));
            this.uxNumberControl = new Obnevio.UI.LfNumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this.uxNumberControl)).BeginInit();
            this.SuspendLayout();
            // 
            // uxNumberControl
            // 
            resources.ApplyResources(this.uxNumberControl, "uxNumberControl");
            this.uxNumberControl.Name = "uxNumberControl";
            this.uxNumberControl.UseCustomContextMenu = true;
            this.uxNumberControl.ValueChanged += new System.EventHandler(this.HandleNumberValueChanged);
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxNumberControl);
            this.Name = "NumberBoxEditControl";
            ((System.ComponentModel.ISupportInitialize)(this.uxNumberControl)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
