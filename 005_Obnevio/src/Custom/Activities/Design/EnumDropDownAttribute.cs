using System;
using Obnevio.Custom.Activities.UI;
using Obnevio.ComponentModel;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Defines a drop-down for an enumeration.
    /// </summary>
    public class EnumDropDownAttribute : EditControlAttribute
    {
        private string enumType;

        /// <summary>
        /// Stores the assembly-qualified name so the type can be resolved again later by name.
        /// </summary>
        public EnumDropDownAttribute(Type enumType)
            : base(typeof(EnumDropDownEditControl), false)
        {
            this.enumType = enumType.AssemblyQualifiedName;
        }

        /// <summary>
        /// Accepts a type name for enumerations whose type cannot be referenced directly; the name
        /// should include the assembly.
        /// </summary>
        public EnumDropDownAttribute(string enumType)
            : base(typeof(EnumDropDownEditControl), false)
        {
            this.enumType = enumType;
        }

        /// <summary>
        /// Processes the arguments of the EditControlAttribute. For internal use only.
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override object[] ProcessConstructorArguments(object[] arguments)
        {
            // The stored name is resolved only when the edit control's constructor arguments are
            // built.
            return new object[] { TypeGetter.GetType(this.enumType) };
        }
    }
}
