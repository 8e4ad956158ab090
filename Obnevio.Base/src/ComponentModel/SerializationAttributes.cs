namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>
    /// Marks a type whose value can be written as one primitive value (its text).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property, Inherited = true)]
    public class PrimitiveSerializableAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a type that is written member by member (each of its public properties).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property, Inherited = true)]
    public class MemberwiseSerializableAttribute : Attribute
    {
    }
}
