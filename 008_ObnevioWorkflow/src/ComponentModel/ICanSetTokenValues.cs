using System.Collections.ObjectModel;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Auto-scoping uses the returned setters to decide which tokens this activity makes available
    /// to the activities that come after it.
    /// </summary>
    public interface ICanSetTokenValues
    {
        /// <summary>
        /// Retrieves a collection of TokenSetters that will be set by this activity. This is used for auto-scoping.
        /// The TokenSetteres returned by this method should be Unscoped, and may be extended if this activity is
        /// located within a scope activity.
        /// </summary>
        /// <returns>A readonly collection of TokenSetters</returns>
        ReadOnlyCollection<ISetTokenValueInfo> GetTokensBeingSet();
    }
}
