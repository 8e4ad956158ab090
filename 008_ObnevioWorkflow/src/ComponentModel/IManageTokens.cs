/*
 * Yields the tokens an object manages, built for a given culture.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IManageTokens
    {
        IEnumerable<Token> GetManagedTokens(CultureInfo culture);
    }
}
