using Obnevio.ComponentModel;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Represents the out of the box sequence activity for the custom activity SDK.
    /// Note that functionalities are still subject to changes and are not backward compatible.
    /// </summary>
    /// <remarks>
    /// The activity proxy intentionally does extends <see cref="CompositeActivityProxy">composite</see> functionality.
    /// </remarks>
    [DesignerVisibleAttribute(false)]
    public sealed class CustomSequenceProxy : SequenceActivityProxy
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="CustomSequenceProxy"/> class.
        /// </summary>
        public CustomSequenceProxy():base()
        {
        }

        #endregion
    }
}
