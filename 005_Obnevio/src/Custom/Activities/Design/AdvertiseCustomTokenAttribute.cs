using System;
using System.Workflow.ComponentModel.Serialization;
using Obnevio.Workflow.Activities;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Advertises a custom-implemented token to the user.
    /// </summary>
    public class AdvertiseCustomTokenAttribute : ManagedTokenAttribute
    {
        /// <summary>
        /// Initializes a new instance of the AdvertiseCustomTokenAttribute class.
        /// </summary>
        /// <param name="tokenName">The name of the token.</param>
        /// <param name="tokenTypeName">
        /// The fully qualified name of the token type. The name of each type must
        /// include the assembly name.
        /// </param>
        public AdvertiseCustomTokenAttribute(string tokenName, string tokenTypeName)
            : base(tokenName, tokenTypeName, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the AdvertiseCustomTokenAttribute class.
        /// </summary>
        /// <param name="tokenName">The name of the token.</param>
        /// <param name="tokenTypeName">
        /// The fully qualified name of the token type. The name of each type must
        /// include the assembly name.
        /// </param>
        /// <param name="prependActivityName">
        /// If True, the activity name will be automatically prepended to the token.
        /// The parameter exists to support backwards compatibility. In version 3.3
        /// and later, the prependActivityName parameter is ignored. It is equivalent
        /// to calling the first constructor.
        /// </param>
        public AdvertiseCustomTokenAttribute(string tokenName, string tokenTypeName, bool prependActivityName)
            : base(tokenName, tokenTypeName, true)
        {

        }

        /// <summary>
        /// Initializes a new instance of the AdvertiseCustomTokenAttribute class.
        /// </summary>
        /// <param name="tokenName">The name of the token.</param>
        /// <param name="tokenType">The type of the token.</param>
        public AdvertiseCustomTokenAttribute(string tokenName, Type tokenType)
            : base(tokenName, tokenType.AssemblyQualifiedName, true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the AdvertiseCustomTokenAttribute class.
        /// </summary>
        /// <param name="tokenName">The name of the token.</param>
        /// <param name="tokenType">The type of the token.</param>
        /// <param name="prependActivityName">
        /// If True, the activity name will be automatically prepended to the token.
        /// </param>
        public AdvertiseCustomTokenAttribute(string tokenName, Type tokenType, bool prependActivityName)
            : base(tokenName, tokenType.AssemblyQualifiedName, prependActivityName)
        {
        }
    }
}
