/*
 * Finds token names set in script text by matching regular expressions for the SetToken,
 * SetTokenValue and SetActivityTokenValue call forms, and returns one advertised ScriptToken per
 * distinct name. DetectScriptTokens runs the global patterns first and then the activity patterns
 * through DetectTokens. All of them share one set of seen names, so whichever pattern matches a
 * name first decides whether it is marked global. Either pattern array may be null, and that group
 * is then skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using System.Text.RegularExpressions;

namespace Obnevio.Workflow.Designer.Scripting
{
    public class TokenDetector
    {
        /// <summary>
        /// Detect legacy global scripting tokens.
        /// </summary>
        public const string DefaultLegacyFormat = "SetToken\\(\"(?<name>.+?)\",";

        /// <summary>
        /// Detect global scripting tokens.
        /// </summary>
        public const string DefaultGlobalFormat = "SetTokenValue\\(\"(?<name>.+?)\",";

        /// <summary>
        /// Detect activity scripting tokens.
        /// </summary>
        public const string DefaultActivityFormat = "SetActivityTokenValue\\(\"(?<name>.+?)\".*,";

        /// <summary>
        /// Detects all legacy scripting tokens in code (in the past we
        /// didn't have a separation between global and activity tokens).
        /// </summary>
        public List<ScriptToken> GetAllLegacyScriptTokens(string text)
        {
            return DetectScriptTokens(text, null, new string[] { DefaultLegacyFormat });
        }

        /// <summary>
        /// Detects all scripting tokens in code.
        /// </summary>
        public List<ScriptToken> GetAllScriptTokens(string text)
        {
            // Legacy calls count as activity tokens here. For SetTokenValue("A", 1); SetToken("B",
            // 2); SetActivityTokenValue("A", x, 3); the result is A as global, then B as
            // non-global, and the later A is dropped as a duplicate.
            return DetectScriptTokens(text, new string[] { DefaultGlobalFormat },
                new string[] { DefaultLegacyFormat, DefaultActivityFormat });
        }

        /// <summary>
        /// Generic method for detecting scripting tokens.
        /// </summary>
        public List<ScriptToken> DetectScriptTokens(
            string text,
            string[] globalFormats,
            string[] activityFormats)
        {
            // Name lookup is case-sensitive even though matching ignores case, so "Foo" and "foo"
            // give two separate tokens.
            HashSet<string> nameGuard = new HashSet<string>();
            List<ScriptToken> tokens = new List<ScriptToken>();

            if (globalFormats != null)
            {
                foreach (string format in globalFormats)
                {
                    DetectTokens(tokens, true, text, format, nameGuard);
                }
            }

            if (activityFormats != null)
            {
                foreach (string format in activityFormats)
                {
                    DetectTokens(tokens, false, text, format, nameGuard);
                }
            }

            return tokens;
        }

        private void DetectTokens(
            List<ScriptToken> tokens,
            bool isGlobal,
            string text,
            string pattern,
            HashSet<string> nameGuard)
        {
            Regex regex = new Regex(pattern, RegexOptions.IgnoreCase);
            MatchCollection matches = regex.Matches(text);

            foreach (Match match in matches)
            {
                Group nameGroup = match.Groups["name"];

                // Tokens keep the order in which they first appear: by pattern order first, then
                // by match position within the text.
                if (!nameGuard.Contains(nameGroup.Value))
                {
                    nameGuard.Add(nameGroup.Value);

                    ScriptToken scriptToken = new ScriptToken();
                    scriptToken.Advertised = true;
                    scriptToken.Name = nameGroup.Value;
                    scriptToken.GlobalToken = isGlobal;
                    tokens.Add(scriptToken);
                }
            }
        }
    }
}
