extern alias extern_Obnevio_Base;
using System;
using System.Reflection;
using Obnevio.Custom.Activities.Design;
using Obnevio.Workflow.Activities;

namespace Obnevio.Custom.Activities.UI
{
	/// <summary>
	/// Edit control designed as a textbox capable of validating input as a numeric within a certain range.
	/// </summary>
	/// <typeparam name="T">Numeric type</typeparam>
	public class NumericTextboxEditControl<T>
		: TextboxEditControl
		where T : struct, IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
	{
		/// <summary>
		/// The bounds are inclusive. Save clamps to them and Validate reports values outside them.
		/// </summary>
		private T minimum;
		private T maximum;
		/// <summary>
		/// This is null when T has no public static Parse(string). In that case Validate always
		/// returns no error.
		/// </summary>
		private MethodInfo parseMethod;
		
		#region Designer fields
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		#endregion

		/// <summary>
		/// Initializes a new instance of the <see cref="NumericTextboxEditControl&lt;T&gt;"/> class.
		/// </summary>
		public NumericTextboxEditControl()
			: this(null, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="NumericTextboxEditControl&lt;T&gt;"/> class.
		/// </summary>
		/// <param name="minimum">T minimum.</param>
		/// <param name="maximum">T maximum.</param>
		public NumericTextboxEditControl(T? minimum, T? maximum)
			: this(minimum, maximum, false, CustomTokenType.DefaultExcludedFromMenus, CustomTokenType.None)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericTextboxEditControl&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="minimum">T minimum.</param>
        /// <param name="maximum">T maximum.</param>
        /// <param name="supportTokens">Whether the textbox should support hyper tokens.</param>
        /// <param name="tokenExclusionFilter">A kind of token to exclude from the display context menus.</param>
        /// <param name="tokenInclusionFilter">A kind of token to include in the display context menus.</param>
        [Obsolete("Use " + nameof(NumericTextboxEditControl<T>) + "(" + nameof(T) + "? minimum, " + nameof(T) + "? maximum, bool supportTokens, CustomTokenType tokenExclusionFilter, CustomTokenType tokenInclusionFilter)")]
        public NumericTextboxEditControl(T? minimum, T? maximum, bool supportTokens, TokenMetaTypes tokenExclusionFilter, TokenMetaTypes tokenInclusionFilter) : this(minimum, maximum, supportTokens, (CustomTokenType)tokenExclusionFilter, (CustomTokenType)tokenInclusionFilter)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NumericTextboxEditControl&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="minimum">T minimum.</param>
        /// <param name="maximum">T maximum.</param>
        /// <param name="supportTokens">Whether the textbox should support hyper tokens.</param>
        /// <param name="tokenExclusionFilter">A kind of token to exclude from the display context menus.</param>
        /// <param name="tokenInclusionFilter">A kind of token to include in the display context menus.</param>
        public NumericTextboxEditControl(T? minimum, T? maximum, bool supportTokens, CustomTokenType tokenExclusionFilter, CustomTokenType tokenInclusionFilter)
			: base(1, short.MaxValue, supportTokens, tokenExclusionFilter, tokenInclusionFilter, null)
		{
            // Sets only the size and name. The child controls come from the base constructor,
            // which has already run.
            InitializeComponent();


			if (minimum.HasValue)
			{
				this.minimum = minimum.Value;
			}
			else
			{
				// Relies on T exposing a public static MinValue field, as the built-in numeric
				// types do. If T has none, fi is null and this line throws.
				FieldInfo fi = typeof(T).GetField("MinValue", BindingFlags.Public | BindingFlags.Static);
				this.minimum = (T)fi.GetValue(null);
			}

			if (maximum.HasValue)
			{
				this.maximum = maximum.Value;
			}
			else
			{
				// The same rule applies to MaxValue. Leaving a bound null means the full range of
				// T.
				FieldInfo fi = typeof(T).GetField("MaxValue", BindingFlags.Public | BindingFlags.Static);
				this.maximum = (T)fi.GetValue(null);
			}

			this.parseMethod = typeof(T).GetMethod("Parse", BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(string) }, null);
			
			// The base constructor validated before the bounds and the Parse method existed, so
			// validation runs again now that they are set.
			RefreshValidation();
		}

		/// <summary>
		/// Saves the designer to the Value.
		/// </summary>
		public override void Save()
		{
			// In token mode the raw text is stored as a string, because it may hold tokens that
			// only resolve later.
			if (this.ShowTokenButton)
			{
				this.Value = this.Text;
			}
			else
			{
				T newValue;
				try
				{
					// Exceptions from Parse arrive wrapped in TargetInvocationException and fall
					// through to the catch below.
					newValue = (T)this.parseMethod.Invoke(null, new object[] { this.Text });

					// Values outside the range are clamped and the text is reloaded to show the
					// clamp. For example, with a range of 1 to 100, "250" saves as 100 and the
					// text becomes "100".
					if (newValue.CompareTo(this.maximum) > 0)
					{
						this.Value = this.maximum;
						this.Load();
					}
					else if (newValue.CompareTo(this.minimum) < 0)
					{
						this.Value = this.minimum;
						this.Load();
					}
					else
					{
						this.Value = newValue;
					}
				}
				catch (Exception)
				{
					// This handles text that T cannot parse, such as "3.7" for an int. It only
					// clamps when the number lies outside the range; a value inside the range
					// leaves Value unchanged.
					try //Didn't parse as an int maybe it is a decimal
					{
						decimal dec = Decimal.Parse(this.Text);

						if (dec.CompareTo(Convert.ToDecimal(this.maximum)) > 0)
						{
							this.Value = this.maximum;
							this.Load();
						}
						else if (dec.CompareTo(Convert.ToDecimal(this.minimum)) < 0)
						{
							this.Value = this.minimum;
							this.Load();
						}
					}
					catch { }
				}
			}
		}

		/// <summary>
		/// Loads the Value into the designer
		/// </summary>
		public override void Load()
		{
			if (this.ShowTokenButton)
			{
				// In token mode the stored value is the raw string, matching what Save writes.
				this.Text = (string)(this.Value);
			}
			else
			{
				// Value must not be null here, or ToString throws.
				this.Text = Value.ToString();
			}
		}

		/// <summary>
		/// The name of the property edited, as the range messages name the input.
		/// </summary>
		private string InputName
		{
			get { return this.Context != null && this.Context.PropertyDescriptor != null ? this.Context.PropertyDescriptor.DisplayName : string.Empty; }
		}

		/// <summary>
		/// Override of the validate for error checking when the text changes
		/// </summary>
		/// <returns>An error string or empty string if there's no error</returns>
		protected override string Validate()
		{
            // Don't validate tokens
            if (this.ShowTokenButton && TokenParser.HasTokens(this.Text))
            {
                // Text that contains tokens cannot be checked until the tokens resolve, so it is
                // accepted as is.
                return string.Empty;
            }

			string error;
			try
			{
				if (parseMethod != null)
				{
					// Uses the same parse-and-compare as Save, so the error shown matches what
					// Save would clamp.
					T newValue = (T)this.parseMethod.Invoke(null, new object[] { this.Text });

					if (newValue.CompareTo(this.maximum) > 0)
					{
						error = string.Format(Resources.MaximumExceeded, this.InputName, newValue, this.maximum);
					}
					else if (newValue.CompareTo(this.minimum) < 0)
					{
						error = string.Format(Resources.MinimumExceeded, this.InputName, newValue, this.minimum);
					}
					else
					{
						error = string.Empty;
					}
				}
				else
				{
					error = string.Empty;
				}
			}
			catch (TargetInvocationException ex)
			{
				// The exception thrown by Parse is unwrapped so the user sees its own message,
				// such as a format or overflow error, rather than a reflection wrapper.
				error = ex.InnerException.Message;
			}
			catch (Exception ex)
			{
				error = ex.Message;
			}

			return error;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if disposing</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Designer support
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// NumericTextboxEditControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "NumericTextboxEditControl";
			this.Size = new System.Drawing.Size(259, 20);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
