namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>
    /// Pairs an enum value with the type that designs it and the base type that type is used as.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class EnumDesignerAttribute : Attribute
    {
        public EnumDesignerAttribute(Type designerType, Type baseType)
            : this(designerType.AssemblyQualifiedName, baseType.AssemblyQualifiedName)
        {
        }

        public EnumDesignerAttribute(string designerTypeName, string baseTypeName)
        {
            this.DesignerTypeName = designerTypeName;
            this.BaseTypeName = baseTypeName;
        }

        public string DesignerTypeName { get; private set; }

        public string BaseTypeName { get; private set; }
    }
}
