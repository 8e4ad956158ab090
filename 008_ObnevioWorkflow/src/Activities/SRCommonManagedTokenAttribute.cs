using System;
using System.Globalization;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities
{
    /// <summary>
    /// Token attribute whose names are localized from the common workflow token resources.
    /// </summary>
    public class SRCommonManagedTokenAttribute : ManagedTokenAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SRCommonManagedTokenAttribute"/> class.
        /// </summary>
        /// <param name="tokenName">Name of the token.</param>
        /// <param name="typeName">Name of the type. This is a finalized name that will not be localized.</param>
        /// <param name="appendActivityName">if set to <c>true</c> [append activity name].</param>
        public SRCommonManagedTokenAttribute(string tokenName, string typeName, bool appendActivityName)
            : base(tokenName, typeName, appendActivityName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SRCommonManagedTokenAttribute"/> class.
        /// </summary>
        /// <param name="tokenName">Name of the token.</param>
        /// <param name="type">The type of the token.</param>
        /// <param name="appendActivityName">if set to <c>true</c> [append activity name].</param>
        public SRCommonManagedTokenAttribute(string tokenName, Type type, bool appendActivityName)
            : base(tokenName, type.FullName, appendActivityName)
        {
        }

        /// <summary>
        /// Localizes the string.
        /// </summary>
        /// <param name="value">The value to localize.</param>
        /// <param name="cultureInfo">The culture info.</param>
        protected override string LocalizeString(string value, CultureInfo cultureInfo)
        {
            // Empty or null values skip the resource lookup and are handled by the base class.
            if (!string.IsNullOrEmpty(value))
            {
                return CommonWorkflowTokens.ResourceManager.GetString(value, cultureInfo);
            }
            else
            {
                return base.LocalizeString(value, cultureInfo);
            }
        }
    }
}
