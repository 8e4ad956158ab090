using Obnevio.ComponentModel;
using Obnevio.Custom.Activities.UI;
using System;
using System.ComponentModel;
using Obnevio.Workflow.Activities;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Indicates that the property should be displayed by a numeric textbox, with a custom range of acceptable values and validation.
    /// If a minimum is specified, only numbers that are at least that number are acceptable. 
    /// If a maximum is specified, only numbers that are at most that number are acceptable.
    /// </summary>
    public sealed class NumericTextboxAttribute : EditControlAttribute
    {
        /// <summary>
        /// Minimum and maximum stay null when no bound is given, and are stored converted to the
        /// numeric type.
        /// </summary>
        private object minimum;
        private object maximum;
        private bool supportTokens;
        private CustomTokenType tokenExclusionFilter = CustomTokenType.DefaultExcludedFromMenus;
        private CustomTokenType tokenInclusionFilter;

        /// <summary>
        /// Initializes a new instance of the NumericTextboxAttribute class.
        /// </summary>
        /// <param name="numericType">The type of the value.</param>
        public NumericTextboxAttribute(Type numericType)
            : this(numericType, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the NumericTextboxAttribute class.
        /// </summary>
        /// <param name="numericType">The type of the value.</param>
        /// <param name="minimum">The minimum value.</param>
        /// <param name="maximum">The maximum value.</param>
        public NumericTextboxAttribute(Type numericType, Object minimum, Object maximum)
            : this(numericType, minimum, maximum, false, CustomTokenType.DefaultExcludedFromMenus, CustomTokenType.None)
        {
        }

        /// <summary>
        ///  Initializes a new instance of the NumericTextboxAttribute class.
        /// </summary>
        /// <param name="numericType">The type of the value.</param>
        /// <param name="minimum">The minimum value.</param>
        /// <param name="maximum">The maximum value.</param>
        /// <param name="supportTokens">Whether or not this property supports metadata tokens</param>
        /// <param name="tokenExclusionFilter">The types of metadata tokens excluded</param>
        /// <param name="tokenInclusionFilter">The types of metadata tokens included</param>
        [Obsolete("Use NumericTextboxAttribute(Type numericType, object minimum, object maximum, bool supportTokens, CustomTokenType tokenExclusionFilter, CustomTokenType tokenInclusionFilter)")]
        public NumericTextboxAttribute(Type numericType, Object minimum, Object maximum, bool supportTokens, TokenMetaTypes tokenExclusionFilter, TokenMetaTypes tokenInclusionFilter)
            : this(numericType, minimum, maximum, supportTokens, (CustomTokenType)tokenExclusionFilter, (CustomTokenType)tokenInclusionFilter)
        {
        }

        /// <summary>
        ///  Initializes a new instance of the NumericTextboxAttribute class.
        /// </summary>
        /// <param name="numericType">The type of the value.</param>
        /// <param name="minimum">The minimum value.</param>
        /// <param name="maximum">The maximum value.</param>
        /// <param name="supportTokens">Whether or not this property supports metadata tokens</param>
        /// <param name="tokenExclusionFilter">The types of metadata tokens excluded</param>
        /// <param name="tokenInclusionFilter">The types of metadata tokens included</param>
        public NumericTextboxAttribute(Type numericType, Object minimum, Object maximum, bool supportTokens, CustomTokenType tokenExclusionFilter, CustomTokenType tokenInclusionFilter)
            // The edit control is closed over the numeric type, so the bounds must be converted to
            // that same type.
            : base(typeof(NumericTextboxEditControl<>).MakeGenericType(numericType))
        {
            UseDefaultEditControl = false;

            // A null bound means there is no limit on that side.
            if (minimum != null)
            {
                // Decimal is handled apart because Convert.ToDecimal overflows for doubles beyond
                // its range, for example -1e30.
                if (numericType == typeof(decimal))
                {
                    try
                    {
                        this.minimum = Convert.ToDecimal(minimum);
                    }
                    catch (OverflowException)
                    {
                        // An overflowing minimum below decimal.MinValue is clamped to
                        // decimal.MinValue; any other overflow leaves the minimum null.
                        if (Convert.ToDouble(minimum) <= Convert.ToDouble(decimal.MinValue))
                        {
                            this.minimum = decimal.MinValue;
                        }
                    }
                }
                else if (minimum.GetType() != numericType)
                {
                    // Attribute arguments are often int or double literals, so they are converted,
                    // e.g. 5 becomes 5L for a long property; an out-of-range value throws here.
                    this.minimum = Convert.ChangeType(minimum, numericType);
                }
                else
                {
                    this.minimum = minimum;
                }
            }

            // A null maximum means there is no upper limit.
            if (maximum != null)
            {
                if (numericType == typeof(decimal))
                {
                    try
                    {
                        this.maximum = Convert.ToDecimal(maximum);
                    }
                    catch (OverflowException)
                    {
                        // An overflowing maximum above decimal.MaxValue is clamped to
                        // decimal.MaxValue; any other overflow leaves the maximum null.
                        if (Convert.ToDouble(maximum) >= Convert.ToDouble(decimal.MaxValue))
                        {
                            this.maximum = decimal.MaxValue;
                        }
                    }
                }
                else if (maximum.GetType() != numericType)
                {
                    // Converts the maximum to the numeric type; this throws if the value does not
                    // fit.
                    this.maximum = Convert.ChangeType(maximum, numericType);
                }
                else
                {
                    this.maximum = maximum;
                }
            }

            this.supportTokens = supportTokens;
            this.tokenExclusionFilter = tokenExclusionFilter;
            this.tokenInclusionFilter = tokenInclusionFilter;
        }


        #region Stealth Properties
        /// <summary>
        /// The override only hides the member from IntelliSense; the sealed override stops further
        /// derived changes.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override object[] ConstructorArguments
        {
            get
            {
                return base.ConstructorArguments;
            }
            set
            {
                base.ConstructorArguments = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override EditPanelLocation Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public sealed override bool UseDefaultEditControl
        {
            get
            {
                return base.UseDefaultEditControl;
            }
            set
            {
                base.UseDefaultEditControl = value;
            }
        }
        #endregion Stealth Properties

        /// <summary>
        /// Processes the arguments of the EditControlAttribute. For internal use only.
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected sealed override object[] ProcessConstructorArguments(object[] arguments)
        {
            // The order of this array must match the constructor parameters of the numeric edit
            // control.
            return new object[] { minimum, maximum, supportTokens, tokenExclusionFilter, tokenInclusionFilter };
        }
    }
}
