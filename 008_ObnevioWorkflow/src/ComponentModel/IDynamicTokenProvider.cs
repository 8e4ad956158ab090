/*
 * Supplies a list of tokens for an activity proxy, built for a given culture.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IDynamicTokenProvider
    {
        List<Token> GetTokens(IActivityProxyEx activity, CultureInfo cultureInfo);
    }
}
