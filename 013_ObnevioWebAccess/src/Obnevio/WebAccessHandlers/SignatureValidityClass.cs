namespace Obnevio.WebAccessHandlers
{
	/// <summary>
	/// Holds the result of checking one signature; -1 in a status means it has not been set.
	/// </summary>
	public class SignatureValidityClass
	{
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public int Status { get; set; }
        /// <summary>
        /// Gets or sets the status ignore key validity.
        /// </summary>
        /// <value>The status ignore key validity.</value>
        public int StatusIgnoreKeyValidity { get; set; }
        /// <summary>
        /// Gets or sets the counter signatures preview.
        /// </summary>
        /// <value>The counter signatures preview.</value>
        public string CounterSignaturesPreview { get; set; }
        /// <summary>
        /// Gets or sets the counter signature count.
        /// </summary>
        /// <value>The counter signature count.</value>
        public int CounterSignatureCount { get; set; }
        /// <summary>
        /// Gets or sets the validation message.
        /// </summary>
        /// <value>The validation message.</value>
        public string ValidationMessage { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SignatureValidityClass"/> class.
        /// </summary>
        public SignatureValidityClass()
        {
            // -1 is the "not evaluated" value for both status fields, separate from any real
            // status code.
            Status = -1;
            StatusIgnoreKeyValidity = -1;
            CounterSignaturesPreview = "";
            // Strings start empty rather than null, so callers can use them without null checks.
            CounterSignatureCount = 0;
            ValidationMessage = "";
        }
	}
}
