namespace Obnevio.Workflow.ComponentModel
{
    using System;

    /// <summary>
    /// Marks a property that can take its value from a property of another activity (a binding).
    /// On a condition's property, DependencyObjectType and DependencyProperty name the runtime
    /// property the binding is published to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class BindingTargetBaseAttribute : Attribute
    {
        public BindingTargetBaseAttribute(bool bindable)
        {
            this.IsBindable = bindable;
        }

        public bool IsBindable { get; private set; }

        public Type DependencyObjectType { get; set; }

        public string DependencyProperty { get; set; }
    }
}
