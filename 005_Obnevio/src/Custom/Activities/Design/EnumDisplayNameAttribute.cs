using System;
using System.ComponentModel;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Gets or sets the display name of an enumeration field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumDisplayNameAttribute : DisplayNameAttribute
    {
        /// <summary>
        /// Initializes a new instance of the EnumDisplayNameAttribute class.
        /// </summary>
        /// <param name="name">The name to use at run time.</param>
        public EnumDisplayNameAttribute(string name)
            : base(name)
        {

        }
    }
}
