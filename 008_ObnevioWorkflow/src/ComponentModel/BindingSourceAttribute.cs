using System;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Marks a property whose value other activities can bind to; VisibleToChildrenOnly limits
    /// that to the activity's descendants.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true)]
    public class BindingSourceBaseAttribute : Attribute
    {
        public BindingSourceBaseAttribute(bool bindable)
        {
            this.IsBindable = bindable;
        }

        public bool IsBindable { get; private set; }

        public bool VisibleToChildrenOnly { get; set; }
    }

    /// <summary>
    /// Marks a property of an activity proxy as a binding source.
    /// </summary>
    public sealed class BindingSourceAttribute : BindingSourceBaseAttribute
    {
        public BindingSourceAttribute(bool bindable)
            : base(bindable)
        {
        }
    }

    /// <summary>
    /// Advertises the tokens of an IDynamicTokenProvider (the type given) on a property or an
    /// activity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class DynamicActivityTokenAttribute : Obnevio.Workflow.Activities.ActivityTokenAttribute
    {
        public DynamicActivityTokenAttribute(Type dynamicTokenProviderType)
            : base(null)
        {
            if (dynamicTokenProviderType == null || !dynamicTokenProviderType.IsClass || !typeof(IDynamicTokenProvider).IsAssignableFrom(dynamicTokenProviderType))
            {
                throw new ArgumentException("The type must be a class that implements IDynamicTokenProvider.", "dynamicTokenProviderType");
            }
            this.IsDynamicBase = true;
            this.SetDynamicTokenProviderType(dynamicTokenProviderType.AssemblyQualifiedName);
        }
    }
}
