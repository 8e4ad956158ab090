using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Represents an attribute that indicates whether a property in an activity can generate values to be consumed.
    /// </summary>
    public sealed class AdvertiseBindingAttribute : BindingSourceBaseAttribute
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AdvertiseBindingAttribute"/> class.
        /// </summary>
        /// <param name="advertise">if set to <c>true</c> the property can generate values to be consumed.</param>
        public AdvertiseBindingAttribute(bool advertise)
            : base(advertise)
        {
        }

        #endregion //Constructors
    }
}
