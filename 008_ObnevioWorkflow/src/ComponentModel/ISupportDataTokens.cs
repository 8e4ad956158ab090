/*
 * Produces data tokens for an activity proxy and one of its bindings, built for a given culture.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ISupportDataTokens
    {
        List<DataToken> GetTokens(IActivityProxyEx activity, ActivityBindingProxy binding, CultureInfo cultureInfo);
    }
}
