namespace Obnevio
{
    using System.Text.RegularExpressions;

    /// <summary>
    /// Regular expression helpers.
    /// </summary>
    public static class RegExUtility
    {
        /// <summary>
        /// The part of the input the expression picks: the first capture group of the first
        /// match when the expression has groups, else the whole match; an empty string when
        /// nothing matches. A null input or an empty expression gives the input.
        /// </summary>
        public static string Extract(string input, string pattern, bool matchCase)
        {
            if (input == null || string.IsNullOrEmpty(pattern))
            {
                return input;
            }
            Match match = Regex.Match(input, pattern, Options(matchCase));
            if (!match.Success)
            {
                return string.Empty;
            }
            return match.Groups.Count > 1 ? match.Groups[1].Value : match.Value;
        }

        /// <summary>
        /// True when the expression matches somewhere in the input.
        /// </summary>
        public static bool IsMatch(string input, string pattern, bool matchCase)
        {
            return input != null && Regex.IsMatch(input, pattern ?? string.Empty, Options(matchCase));
        }

        /// <summary>
        /// Writes every line break (\r\n, \r or \n) as \r\n, as Windows controls show them.
        /// </summary>
        public static string NormalizeLineEndings(string text)
        {
            return text == null ? null : Regex.Replace(text, "\r\n|\r|\n", "\r\n");
        }

        private static RegexOptions Options(bool matchCase)
        {
            return matchCase ? RegexOptions.None : RegexOptions.IgnoreCase;
        }
    }
}
