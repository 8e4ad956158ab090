using System;


namespace Obnevio.Workflow.Activities
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, AllowMultiple = true, Inherited = true)]
    public class PropertyTokenAttribute : ActivityTokenAttribute
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the PropertyTokenAttribute.
        /// The token created by this constructor is not a managed token.
        /// </summary>
        /// <param name="tokenName">The name of the token.</param>
        public PropertyTokenAttribute(string tokenName)
            :base(tokenName, null)
        {
            this.IsManaged = false;
            this.PrependActivityName = true;
        }

        #endregion //Construction

        #region Members

        /// <summary>
        /// Hides the read-only base members to add setters. The getters call the base
        /// implementation directly, not a further override.
        /// </summary>
        public new bool IsParentToken { get { return base.IsParentToken; } set { IsParentTokenBase = value; } }
        public new bool UseParentTokenName { get { return base.UseParentTokenName; } set { UseParentTokenNameBase = value; } }

        #endregion
    }
}
