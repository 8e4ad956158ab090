using System.Linq;

namespace Obnevio.Workflow.ComponentModel
{
    /* 
     * This is an internal class. Do not inherit from it in a custom activity.
     */

    /// <summary>
    /// Methods to aid with tokens.
    /// </summary>
    public static class TokenHelper
    {
        /// <summary>
        /// Determines whether a string contains only one token.
        /// Useful if an activity environment requires a token to maintain its type.
        /// </summary>
        /// <param name="text">The string to determine whether it contains only one token.</param>
        /// <returns>Returns true if a passed in string has one token.</returns>
        public static bool IsOneToken(string text)
        {
            // True only for exactly one token; zero tokens or several tokens give false.
            return TokenParser.RetrieveTokens(text).Count == 1;
        }
    }
}
