namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Represents different status types in the <see cref="DesignerUIContainer"/>
    /// </summary>
    public enum DUIStatusType
    {
        /// <summary>
        /// The status shown is a custom user message.
        /// </summary>
        Custom,
        /// <summary>
        /// The status shown is the designer searching operation.
        /// </summary>
        Searching
    }
}
