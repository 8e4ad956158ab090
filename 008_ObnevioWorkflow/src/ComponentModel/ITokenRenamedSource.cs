/*
 * Reports the tokens renamed by a property change, given the property's old and new values.
 */
using System.Collections.Generic;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ITokenRenamedSource
    {
        IEnumerable<RenamedToken> GetRenamedTokens(string propertyName, object oldValue, object newValue);
    }
}
