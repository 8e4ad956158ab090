using System;
using Obnevio.Workflow.Activities;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// An attribute that should be used on properties that can be referenced in another activity through tokens.
    /// </summary>
    public class AdvertiseTokenAttribute : PropertyTokenAttribute
    {
        /// <summary>
        /// The name is handed to PropertyTokenAttribute unchanged.
        /// </summary>
        public AdvertiseTokenAttribute(String tokenName)
            : base(tokenName)
        {
        }
    }

    public class AdvertiseParentTokenAttribute : AdvertiseTokenAttribute
    {
        /// <summary>
        /// Passes a null token name; the parent's own token name base is then not used.
        /// </summary>
        public AdvertiseParentTokenAttribute() : base(null)
        {
            IsParentToken = true;
            UseParentTokenNameBase = false;
        }

        /// <summary>
        /// The given name is used as the parent token name.
        /// </summary>
        public AdvertiseParentTokenAttribute(String parentTokenName)
            : base(parentTokenName)
        {
            IsParentToken = true;
            UseParentTokenName = true;
        }
    }
}
