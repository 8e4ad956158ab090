using System;
using Obnevio.ComponentModel;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Indicates that the objects of the specified class are directly serializable and can be saved
    /// and loaded through property as long as all of its properties are types of primitive or are decorated with MemberwiseSerializableAttribute.
    /// Primitive types include existing .NET primitives, .NET classes that are serializable using a TypeConverter, and classes that should be published
    /// using the Publishable Attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct)]
    public class PropertySerializableAttribute : MemberwiseSerializableAttribute
    {
    }
}
