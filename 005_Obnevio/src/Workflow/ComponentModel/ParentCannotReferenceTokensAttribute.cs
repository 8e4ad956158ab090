/*
 * Marker attribute for classes, with no members beyond its parameterless constructor.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ParentCannotReferenceTokensAttribute : Attribute
    {
        public ParentCannotReferenceTokensAttribute()
        {}
    }
}
