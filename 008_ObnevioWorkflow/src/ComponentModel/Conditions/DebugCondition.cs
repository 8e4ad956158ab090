/*
 * Defines condition classes for exercising a condition editor, plus a converter for an index
 * value. DebugCondition extends OperatorCondition with a fixed ConditionType, and DebugCondition2,
 * GenericDebugCondition, IndexedCondition and IndexedCondition2 build on it in a chain, differing
 * mainly in their display attributes. IndexedCondition also implements ICustomValueDescriptor
 * explicitly, with empty texts, a visible value and an edit control type picked at random on each
 * read, while IndexValueConverter gives IndexValue a fixed drop-down list.
 */
using System;
using System.Collections.Generic;


using WER = Obnevio.Workflow.WER;

using ICustomValueDescriptor = Obnevio.Workflow.ComponentModel.ICustomValueDescriptor;
using Obnevio.ComponentModel;
using System.Windows.Forms;
using Obnevio.UI;

namespace Obnevio.Workflow.ComponentModel.Conditions
{
    /// <summary>
    /// a condition on an field
    /// </summary>
    [System.ComponentModel.DisplayName("Debug Condition")]
    [System.ComponentModel.Description("A condition to test the new condition editor")]
    [Instructions("Select an entry")]
    public class DebugCondition : OperatorCondition
    {
        /// <summary>
        /// get the condition enumeration value
        /// </summary>
        public override ConditionType ConditionType
        {
            // C# permits casting any int to an enum, so this compiles and returns the value
            // without checking it against ConditionType's members.
            get { return (ConditionType)70; }//impossible type
        }
    }

    /// <summary>
    /// a condition on an field
    /// </summary>
    [System.ComponentModel.DisplayName("Debug Condition (copy)")]
    [System.ComponentModel.Description("A condition to test the new condition editor")]
    public class DebugCondition2 : DebugCondition
    {

    }

    /// <summary>
    /// Flags the type as indexed through IndexedConditionAttribute and inherits Value from
    /// GenericDebugCondition.
    /// </summary>
    [System.ComponentModel.DisplayName("Index Condition")]
    [Instructions("Select an entry")]
    [IndexedConditionAttribute(true)]
    public class IndexedCondition : GenericDebugCondition, ICustomValueDescriptor
    {
        /// <summary>
        /// "index by field name"
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.TypeConverter(typeof(IndexValueConverter))]
        [Instructions("Select a field! Now!")]
        public override object IndexValue
        {
            get
            {
                return base.IndexValue;
            }
            set
            {
                base.IndexValue = value;
            }
        }

        string ICustomValueDescriptor.Description
        {
            get
            {
                return string.Empty;
            }
        }

        string ICustomValueDescriptor.DisplayName
        {
            get
            {
                return string.Empty;
            }
        }

        bool ICustomValueDescriptor.Visible
        {
            get
            {
                return true;
            }
        }

        object ICustomValueDescriptor.DefaultValue
        {
            get
            {
                return string.Empty;
            }
        }

        Type ICustomValueDescriptor.EditControl
        {
            get
            {
                // A new Random is made on each read. NextDouble is in [0, 1), so the product
                // truncates to 0 through 9: 6 through 9 give NumericUpDown and 0 through 5 give
                // LfTextBox, for example 0.73 gives 7 and 0.51 gives 5.
                Random r = new Random();
                int randomColor = (int)(r.NextDouble() * 10);
                if (randomColor > 5)
                {
                    return typeof(NumericUpDown);
                }
                else
                {
                    return typeof(LfTextBox);
                }
            }
        }

        bool ICustomValueDescriptor.SupportsEditControl
        {
            get
            {
                return true;
            }
        }

        Type ICustomValueDescriptor.Converter
        {
            get { throw WER.NewNotImplementedException(); }
        }

        bool ICustomValueDescriptor.SupportsConverter
        {
            get { return false; }
        }

        bool ICustomValueDescriptor.SupportsEditor
        {
            get { return false; }
        }

        Type ICustomValueDescriptor.Editor
        {
            get { throw WER.NewNotImplementedException(); }
        }
    }

    [System.ComponentModel.DisplayName("Index Condition (copy)")]
    [Instructions("Select an entry! Now!")]
    public class IndexedCondition2 : IndexedCondition
    {
    }

    /// <summary>
    /// Offers the three fixed names as standard values. GetStandardValuesExclusive is not
    /// overridden, so the base answer of false applies and values outside the list are not rejected
    /// by that check.
    /// </summary>
    public class IndexValueConverter : System.ComponentModel.TypeConverter
    {
        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context)
        {
            return true;
        }

        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            return new System.ComponentModel.TypeConverter.StandardValuesCollection(new List<string>{ "index1", "index2", "index3" });
        }
    }

    [System.ComponentModel.DisplayName("Test Condition")]
    public class GenericDebugCondition : DebugCondition
    {
        /// <summary>
        /// Overrides Value only to forward both accessors to the base.
        /// </summary>
        public override List<object> Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                base.Value = value;
            }
        }
    }
}
