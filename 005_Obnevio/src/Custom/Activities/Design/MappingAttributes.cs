/*
 * Declares two edit-control attributes, each of which binds a property to one editor control type.
 * NumericUpDownAttribute converts its bounds and increment to decimal when it is constructed. Its
 * ProcessConstructorArguments ignores the arguments passed in and returns a fixed five-element
 * array: type, minimum, maximum, increment and the thousands flag. PageRangeAttribute returns null
 * instead. Both seal the inherited ConstructorArguments, Location and UseDefaultEditControl
 * overrides, forward them to the base class and hide them from editor completion lists.
 */
using System;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;
using Obnevio.ComponentModel;
using Obnevio.Collections;
using Obnevio.Custom.Activities.UI;
using Obnevio.UI;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Specifies that the <see cref="Obnevio.Custom.Activities.UI.NumberBoxEditControl"/> should be used to edit the number instead, with the given minimum and maximum values, and increments.
    /// </summary>
    /// <remarks>All values are converted to <see cref="System.Decimal"/> using <see cref="System.Convert"/>.</remarks>
    public sealed class NumericUpDownAttribute : EditControlAttribute
    {
        private Type numericType;
        private bool showThousandsPlace = false;

        /// <summary>
        /// Leaves both bounds open (null) and uses a step of 1.
        /// </summary>
        public NumericUpDownAttribute(Type numericType)
            : this(numericType, null, null, 1)
        { 
        }

        /// <summary>
        /// Null means there is no bound on that side.
        /// </summary>
        private decimal? minimum = null;
        private decimal? maximum = null;
        private decimal increment = 1;

        /// <summary>
        /// The bounds accept any value Convert.ToDecimal handles, so an int 0 and a long 100 become
        /// 0m and 100m, and null keeps a bound open. The increment is a ulong, so it can never be
        /// negative.
        /// </summary>
        public NumericUpDownAttribute(Type numericType, object minimum, object maximum, ulong increment)
            : base(typeof(Obnevio.Custom.Activities.UI.NumberBoxEditControl), false)
        {
            this.numericType = numericType;
            this.minimum = minimum == null ? null : (decimal?)Convert.ToDecimal(minimum);
            this.maximum = maximum == null ? null : (decimal?)Convert.ToDecimal(maximum);
            this.increment = Convert.ToDecimal(increment);
        }

        /// <summary>
        /// Not a constructor parameter; its current value is read each time
        /// ProcessConstructorArguments runs.
        /// </summary>
        public bool ShowThousandsCharacter
        {
            get
            {
                return this.showThousandsPlace;
            }
            set
            {
                this.showThousandsPlace = value;
            }
        }

        /// <summary>
        /// Sealed pass-through: the behaviour is the base class's, and the override only hides the
        /// member from completion lists and blocks further overriding.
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

        /// <summary>
        /// Discards the incoming arguments and returns the values stored by the constructor plus
        /// the current thousands flag, always in this order, so reordering changes what the editor
        /// receives at each position.
        /// </summary>
        protected sealed override object[] ProcessConstructorArguments(object[] arguments)
        {
            return new object[] { numericType, minimum, maximum, increment, showThousandsPlace };
        }
    }

    /// <summary>
    /// Specifies that the <see cref="Obnevio.Custom.Activities.UI.PageRangeEditControl"/> should be used to edit the page range.
    /// </summary>
    public sealed class PageRangeAttribute : EditControlAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PageRangeAttribute"/> class.
        /// </summary>
        public PageRangeAttribute()
            : base(typeof(Obnevio.Custom.Activities.UI.PageRangeEditControl), false)
        {

        }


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

        /// <summary>
        /// Discards the incoming arguments and returns null, so no values are forwarded to
        /// PageRangeEditControl from here.
        /// </summary>
        protected sealed override object[] ProcessConstructorArguments(object[] arguments)
        {
            return null;
        }
    }
}
