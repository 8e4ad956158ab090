using System;
using Obnevio.ComponentModel;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Indicates that the object of the decorated class is publishable as a workflow property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PublishableAttribute : PrimitiveSerializableAttribute
    {
    }
}
