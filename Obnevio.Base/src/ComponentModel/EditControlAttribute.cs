namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>
    /// Where the edit panel shows a property's editor.
    /// </summary>
    public enum EditPanelLocation
    {
        /// <summary>With the other properties.</summary>
        Default,
    }

    /// <summary>
    /// The control that edits a property in the edit panel, and how it is made.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class EditControlAttribute : Attribute
    {
        /// <summary>
        /// For subclasses that edit with the default edit control of the property's type.
        /// </summary>
        public EditControlAttribute()
            : this(null, true)
        {
        }

        public EditControlAttribute(Type editControlType)
            : this(editControlType, true)
        {
        }

        public EditControlAttribute(Type editControlType, bool useDefaultEditControl)
        {
            this.EditControlType = editControlType;
            this.UseDefaultEditControl = useDefaultEditControl;
            this.ShowInstructions = true;
        }

        public Type EditControlType { get; private set; }

        /// <summary>
        /// Also show the default editor of the property's type.
        /// </summary>
        public virtual bool UseDefaultEditControl { get; set; }

        public virtual EditPanelLocation Location { get; set; }

        /// <summary>
        /// Show the property's instructions above the editor.
        /// </summary>
        public bool ShowInstructions { get; set; }

        /// <summary>
        /// The arguments given to the edit control's constructor.
        /// </summary>
        public virtual object[] ConstructorArguments { get; set; }

        /// <summary>
        /// The constructor arguments after the attribute has worked them.
        /// </summary>
        public object[] GetConstructorArguments()
        {
            return this.ProcessConstructorArguments(this.ConstructorArguments);
        }

        protected virtual object[] ProcessConstructorArguments(object[] arguments)
        {
            return arguments;
        }
    }
}
