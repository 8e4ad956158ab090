namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Specifies which part of an activity's property name has been renamed.
    /// </summary>
    public enum TokenRenamedPart
    {
        /// <summary>
        /// The activity name.
        /// </summary>
        ActivityName,
        /// <summary>
        /// The property token name.
        /// </summary>
        TokenName,
        /// <summary>
        /// The full property name.
        /// </summary>
        FullName
    }
}
