namespace Obnevio.Workflow.ComponentModel
{
    using System.Globalization;

    /// <summary>
    /// Caclulates the current culture number for a decimal number.
    /// </summary>
    public class CurrentCultureDecimal
    {
        private decimal localNumber;
        private string localValue = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="CurrentCultureDecimal"/> class.
        /// </summary>
        /// <param name="invariantNumberString">A decimal number in the number format of the <see cref="CultureInfo.InvariantCulture">InvariantCulture</see> preceeded by "I:".</param>
        public CurrentCultureDecimal(string invariantNumberString)
        {
            bool isInvariant = false;

            if (invariantNumberString != null)
            {
                // Only "I:"-prefixed input is converted; an unprefixed or null string leaves
                // LocalValue empty and LocalNumber at zero.
                if (invariantNumberString.StartsWith("I:"))
                {
                    isInvariant = true;
                    invariantNumberString = invariantNumberString.Substring(2);
                }

                if (isInvariant)
                {
                    if (decimal.TryParse(
                        invariantNumberString,
                        NumberStyles.Any,
                        CultureInfo.InvariantCulture,
                        out this.localNumber))
                    {
                        // For example, "I:1234.5" under de-DE becomes "1234,5", without group
                        // separators.
                        this.localValue = this.localNumber.ToString(CultureInfo.CurrentCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Gets whether the decimal conversion to the current culture was successful.
        /// </summary>
        public bool ConversionSuccessful
        {
            get { return !string.IsNullOrEmpty(this.localValue); }
        }

        /// <summary>
        /// Gets the local value of the decimal number.
        /// </summary>
        public string LocalValue
        {
            get { return this.localValue; }
        }

        /// <summary>
        /// Gets the decimal value of the number.
        /// </summary>
        public decimal LocalNumber
        {
            get { return this.localNumber; }
        }
    }
}
