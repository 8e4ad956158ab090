using System;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities
{
    /// <summary>
    /// Indicates that the activity may display its children's tokens in the header editor.
    /// </summary>
    public class CanReferenceChildrenTokensAttribute : Attribute
    {
        /// <summary>
        /// Defaults to true, so applying the attribute without arguments enables the behaviour.
        /// Passing false opts out explicitly.
        /// </summary>
        private bool visible = true;

        /// <summary>
        /// Creates an instance of <see cref="CanReferenceChildrenTokensAttribute"/>
        /// </summary>
        public CanReferenceChildrenTokensAttribute()
        {
        }

        /// <summary>
        /// Creates an instance of <see cref="CanReferenceChildrenTokensAttribute"/>.
        /// </summary>
        public CanReferenceChildrenTokensAttribute(bool visible)
        {
            this.visible = visible;
        }

        /// <summary>
        /// Gets or sets the visibility of the activity. When <c>true</c> if indicates the property is available to the editor.
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }
    }
}
