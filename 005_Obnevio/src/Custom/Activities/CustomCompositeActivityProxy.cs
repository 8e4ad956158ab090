using Obnevio.ComponentModel;
using Obnevio.Custom.Activities.Design;
using Obnevio.Workflow.ComponentModel;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Represents out-of-the-box composite activity for the custom activity SDK.
    /// Note that functionalities are still subject to changes and are not backward compatible.
    /// </summary>
    /// <remarks>
    /// The activity proxy intentionally also extends <see cref="CompositeActivityProxy"/> to support composite functionality.
    /// </remarks>
    [DesignerVisibleAttribute(false)]
    public abstract class CustomCompositeActivityProxy : CompositeActivityProxyEx, ICustomActivityProxy, ITokenRenamedTarget, ITokenRenamedSource, IManageTokens
    {
        #region Interface method implementation

        /// <summary>
        /// Bridges the designer's rename notification to the SDK virtual. The part goes out as its
        /// enum name, so derived classes never need TokenRenamedPart, and TryUpdateNameOfTokens
        /// parses that name back.
        /// </summary>
        void ITokenRenamedTarget.OnTokenRenamed(string oldName, string newName, IActivityProxyEx source, TokenRenamedPart part, object data)
        {
            this.OnTokenRenamed(oldName, newName, source, part.ToString(), data);
        }

        IEnumerable<RenamedToken> ITokenRenamedSource.GetRenamedTokens(string propertyName, object oldValue, object newValue)
        {
            // A null from the override stays null here. Only a non-null sequence is unwrapped into
            // the underlying RenamedToken objects.
            IEnumerable<CustomRenamedToken> renamedTokens = this.GetRenamedTokens(propertyName, oldValue, newValue);
            if (renamedTokens != null)
            {
                var tokens = new List<RenamedToken>();
                foreach (var renamedToken in renamedTokens)
                {
                    tokens.Add(renamedToken.RealObject);
                }

                return tokens;
            }

            return null;
        }

        IEnumerable<Token> IManageTokens.GetManagedTokens(CultureInfo culture)
        {
            // Unlike the rename path, this never returns null: a null from GetActivityTokens
            // becomes an empty list.
            IEnumerable<CustomActivityToken> tokens = GetActivityTokens(culture);
            var converted = new List<Token>();
            if (tokens != null)
            {
                foreach (var token in tokens)
                {
                    converted.Add(token.RealObject);
                }
            }

            return converted;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// An event handler for the OnTokenRenamed event.
        /// </summary>
        protected virtual void OnTokenRenamed(string oldName, string newName, object source, string part, object data)
        {

        }

        /// <summary>
        /// Updates all tokens whose NameName is set to the 'oldName' variable or whose NameLiteral is set to true and 
        /// whose NameExpression contains the 'oldName' variable.
        /// </summary>
        /// <param name="value">Value to check.</param>
        /// <param name="oldName">Variable name to be updated.</param>
        /// <param name="newName">New variable name.</param>
        /// <param name="data">Optional data to update custom token name part provided by custom activity.</param>
        /// <param name="part">Which part of the token where the replacement should be done.</param>
        /// <param name="newValue">New value that will have all tokens whose NameName is set to the 'oldName' variable replaced to the 'newName' value</param>
        /// <returns>
        /// True when one or more tokens were updated, false if no tokens were updated.
        /// </returns>
        protected bool TryUpdateNameOfTokens(string value, string oldName, string newName, string part, object data, out string newValue)
        {
            // Seed the out value with the input so that a part name that does not parse still
            // hands back the unchanged string.
            newValue = value;

            TokenRenamedPart tokenPart;
            // The part must be a TokenRenamedPart name, as produced by ToString in the explicit
            // OnTokenRenamed. An unknown name returns false without calling the utility.
            return Enum.TryParse(part, out tokenPart) &&
                   ActivityTokenUtil.UpdateNameOfTokens(value, oldName, newName, tokenPart, data, out newValue);
        }

        /// <summary>
        /// Refreshes entire activity summary.
        /// </summary>
        protected void RefreshActivitySummary()
        {
            this.Description.RefreshSummary();
        }

        /// <summary>
        /// Gets the tokens being renamed based on the list of property which might or might not contain tokens.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="oldValue">Old property value.</param>
        /// <param name="newValue">New property value.</param>
        /// <returns>
        /// A list of renamed tokens.
        /// </returns>
        protected virtual IEnumerable<CustomRenamedToken> GetRenamedTokens(string propertyName, object oldValue, object newValue)
        {
            return null;
        }

        /// <summary>
        /// Gets the list of tokens with its connection identifier that was renamed based on the list of definition.
        /// </summary>
        /// <param name="oldValue">Old definition.</param>
        /// <param name="newValue">New definition.</param>
        /// <returns>
        /// A list of renamed tokens with its connection identifier; otherwise an empty list.
        /// </returns>
        protected IEnumerable<CustomRenamedToken> DiscoverRenamedTokens(IEnumerable<TokenDefinitionBase> oldValue, IEnumerable<TokenDefinitionBase> newValue)
        {
            // Null inputs become empty lists, so the utility always compares two lists. A
            // definition set going from null to values is treated as an empty old list.
            List<TokenDefinitionBase.TokenDefinitionBridge> oldDefinition = ConvertTokenDefinitionValues(oldValue);
            List<TokenDefinitionBase.TokenDefinitionBridge> newDefinition = ConvertTokenDefinitionValues(newValue);
            List<RenamedToken> renamed = ActivityTokenUtil.GetRenamedTokens(this, oldDefinition, newDefinition);
            if (renamed != null)
            {
                // Capacity is only a size hint here; the count comes from the loop.
                var tokens = new List<CustomRenamedToken>(renamed.Capacity);
                foreach (var token in renamed)
                {
                    tokens.Add(new CustomRenamedToken(token));
                }

                return tokens;
            }

            // Null only when the utility itself returned null; an empty result comes back as an
            // empty list.
            return null;
        }

        /// <summary>
        /// Gets the activity tokens of this activity.
        /// </summary>
        /// <param name="culture">The culture.</param>
        /// <returns>
        /// A list of activity tokens; otherwise an empty list.
        /// </returns>
        protected virtual IEnumerable<CustomActivityToken> GetActivityTokens(CultureInfo culture)
        {
            return null;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Convert the CustomTokenDefinition to TokenDefinitionBridge class.
        /// </summary>
        /// <param name="value">List of CustomTokenDefinition class.</param>
        /// <returns>Returns list of TokenDefinitionBridge.</returns>
        private List<TokenDefinitionBase.TokenDefinitionBridge> ConvertTokenDefinitionValues(IEnumerable<TokenDefinitionBase> value)
        {
            // Never returns null, so DiscoverRenamedTokens can pass the result straight on.
            var list = new List<TokenDefinitionBase.TokenDefinitionBridge>();
            if (value != null)
            {
                foreach (var item in value)
                {
                    list.Add(new TokenDefinitionBase.TokenDefinitionBridge(item));
                }
            }

            return list;
        }

        #endregion
    }
}
