namespace Obnevio.Workflow.ComponentModel
{
    using System.Globalization;

    /// <summary>
    /// Caclulates the invariant culture number for a decimal number.
    /// </summary>
    public class InvariantCultureDecimal
    {
        private string invariantValue = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="InvariantCultureDecimal"/> class.
        /// </summary>
        /// <param name="numberInCurrentCulture">A decimal number in the number format of the <see cref="CultureInfo.CurrentCulture">CurrentCulture</see>.</param>
        public InvariantCultureDecimal(string numberInCurrentCulture)
        {
            decimal result;
            // NumberStyles.Any accepts currency symbols, thousands separators and parentheses in
            // the user's format.
            if (decimal.TryParse(numberInCurrentCulture, NumberStyles.Any, CultureInfo.CurrentCulture, out result))
            {
                // The "I:" prefix marks the value as culture-neutral; for example, "1.234,5" in
                // de-DE is stored as "I:1234.5".
                this.invariantValue = "I:" + result.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Gets the invariant value preceeded by "I:"
        /// </summary>
        public string InvariantValue
        {
            get { return this.invariantValue; }
        }

        /// <summary>
        /// Gets whether the conversion was successful.
        /// </summary>
        public bool ConversionSuccessful
        {
            // Failure leaves the empty string, so success is exactly a non-empty value.
            get { return !string.IsNullOrEmpty(this.invariantValue); }
        }
    }
}
