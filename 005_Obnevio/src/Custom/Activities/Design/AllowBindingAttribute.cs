using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Represents an attribute that indicates whether a property in an activity can accept a binding.
    /// </summary>
    public sealed class AllowBindingAttribute : BindingTargetBaseAttribute
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="AllowBindingAttribute"/> class.
        /// </summary>
        /// <param name="allowBindings">When true specifies that the property can accept a binding; otherwise false.</param>
        public AllowBindingAttribute(bool allowBindings)
            : base(allowBindings)
        {
        }

        #endregion //Constructors
    }
}
