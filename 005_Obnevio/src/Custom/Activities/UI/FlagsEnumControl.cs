/*
 * Edits a flags enum value as a list of rows, each row an EnumDropDown for the enum type. Setting
 * Value splits the value into flags and stores their names in the base control's Values, leaving
 * out the default. Reading Value joins the non-empty names and parses them, returning the default
 * when there are none. EnumType should be set before rows are created, since each row's drop-down
 * is built from it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Obnevio.ComponentModel;

namespace Obnevio.Custom.Activities.UI
{
	public class FlagsEnumControl : Obnevio.UI.MultivaluedControl
	{
		Type enumType;
		Enum defaultValue;

		private System.ComponentModel.IContainer components;

		public FlagsEnumControl()
		{
			InitializeComponent();
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Type EnumType
		{
			get { return enumType; }
			set
			{
				if (enumType != value)
				{
					enumType = value;
					// The default is recomputed only when the type changes; Value uses it both as
					// the empty-result fallback and as the flag to filter out.
					defaultValue = enumType.GetEnumDefaultValue();
				}
			}
		}

		public Enum DefaultValue
		{
			get { return defaultValue; }
		}

		public Enum Value
		{
			get
			{
				StringBuilder result = new StringBuilder();
				foreach (string enumEntry in this.Values)
				{
					if (string.IsNullOrEmpty(enumEntry))
						continue;

					if (result.Length > 0)
						result.Append(", ");
					result.Append(enumEntry);
				}

				// With no rows, or only blank rows, the default is returned instead of parsing an
				// empty string.
				if (result.Length == 0)
					return defaultValue;

				// Enum.Parse reads comma-separated names and combines them, so "Read, Write"
				// becomes Read | Write.
				return (Enum)Enum.Parse(EnumType, result.ToString());
			}
			set
			{
				List<string> enumValues = new List<string>();
				if (value != null)
				{
					foreach (Enum item in value.GetFlags())
					{
						// The default flag gets no row of its own; it comes back only through the
						// empty-list fallback.
						if (!object.Equals(item, defaultValue))
							enumValues.Add(item.ToString());
					}
				}
				this.Values = enumValues.ToArray();
			}
		}

		protected override Obnevio.UI.MultivaluedItem CreateNewItem(string value)
		{
			Obnevio.UI.MultivaluedItem item = base.CreateNewItem(value);
			// Sizes each row to the height of its drop-down.
			item.Height = item.ValueControl.Height;
			return item;
		}

		protected override System.Windows.Forms.Control CreateValueControl()
		{
			// Each row gets its own drop-down, built from the current EnumType.
			return new EnumDropDown(this.EnumType);
		}

		protected override bool IsItemValueDefault(Obnevio.UI.MultivaluedItem item)
		{
			return base.IsItemValueDefault(item);
		}

		#region Component Designer generated code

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
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}

		#endregion
	}

}
