/*
 * Attribute that pairs a property with EnumEditControl; it stores the enum type as an
 * assembly-qualified name and resolves it through TypeGetter only when the control's constructor
 * arguments are requested.
 */
using System;
using Obnevio.ComponentModel;
using Obnevio.Custom.Activities.UI;
using System.Workflow.Activities;


namespace Obnevio.Custom.Activities.Design
{
    public sealed class EnumControlAttribute : EditControlAttribute
    {
        /// <summary>
        /// Kept as a string so that both constructors store the type in the same form.
        /// </summary>
        private string enumType;

        public EnumControlAttribute(Type enumType)
            : base(typeof(EnumEditControl), false)
        {
            this.enumType = enumType.AssemblyQualifiedName;
        }

        public EnumControlAttribute(string enumType)
            : base(typeof(EnumEditControl), false)
        {
            this.enumType = enumType;
        }

        protected override object[] ProcessConstructorArguments(object[] arguments)
        {
            
            return new object[] { TypeGetter.GetType(this.enumType) };
        }
    }

}
