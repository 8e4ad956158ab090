/*
 * Finds tokens for activity proxies and for the root activity, and reports whether an activity or
 * a property value provides dynamic tokens. Token changes are announced through TokensChanged.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IProxyTokenService
    {
        event EventHandler TokensChanged;

        void NotifyTokensChanged();

        TokenCollection RetrieveTokenDataFromContextActivity(IActivityProxyEx contextActivity);

        TokenCollection RetrieveActivityTokens(IActivityProxyEx contextActivity);

        TokenCollection RetrieveActivityTokens(IActivityProxyEx contextActivity, bool includeChildren);

        bool ActivityHasTokens(IActivityProxyEx contextActivity);

        /// <summary>
        /// typesToExclude is a flags value, so several root token groups can be left out at once.
        /// For example, Global | InputParameters = 3. When omitted, it is None.
        /// </summary>
        TokenCollection GetRootTokens(ICompositeActivityProxyEx rootActivity, RootTokenTypes typesToExclude = RootTokenTypes.None);

        bool ProvidesDynamicTokens(IActivityProxyEx activity);

        bool ProvidesDynamicTokens(object propertyValue);
    }
}
