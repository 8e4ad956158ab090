using Obnevio.ComponentModel;
using System;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Specifies the edit control to be used with a property in an activity.
    /// </summary>
    public sealed class CustomEditControlAttribute : EditControlAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomEditControlAttribute"/> class.
        /// </summary>
        /// <param name="controlType">The type of edit that this implements.</param>
        public CustomEditControlAttribute(Type controlType)
            : base(controlType, false)
        {
            
        }

        #region Sealed: Public Properties

        /// <summary>
        /// Gets or sets a value indicating whether to use default edit control for the specified type.
        /// </summary>
        /// <value>
        ///   <c>true</c> if to use default edit control; otherwise, <c>false</c>.
        /// </value>
        /// <remarks>This property has been overwritten to useless in this sub class.</remarks>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override sealed bool UseDefaultEditControl
        {
            // Sealed and marked EditorBrowsable Never, so it is hidden from IntelliSense. It still
            // delegates to the base and can still be set as a named argument in attribute usage.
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
        /// Gets or sets the display panel for the edit control.
        /// </summary>
        /// <value>
        /// The panel location.
        /// </value>
        /// <remarks>This property has been overwritten to useless in this sub class.</remarks>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override sealed EditPanelLocation Location
        {
            get
            {
                // Like UseDefaultEditControl, this is hidden from IntelliSense but still forwards
                // to the base value.
                return base.Location;
            }
            set
            {
                base.Location = value;
            }
        } 
        #endregion //Sealed: Public Properties
    }
}
