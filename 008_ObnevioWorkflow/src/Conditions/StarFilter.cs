using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Obnevio.Workflow.Conditions
{
    /// <summary>
    /// A filter text in which '*' stands for any run of characters and '?' for one character,
    /// compared without regard to case (for example "inv*2019" matches "Invoice 2019").
    /// </summary>
    public class StarFilter
    {
        private readonly string filter;
        private Regex regex;

        public StarFilter(string filter)
        {
            this.filter = filter ?? string.Empty;
        }

        /// <summary>
        /// Gets the filter text.
        /// </summary>
        public string Filter
        {
            get { return filter; }
        }

        /// <summary>
        /// Gets or sets whether a filter without wildcards matches every text that contains it
        /// (instead of only the equal text). A filter with wildcards is matched as a whole.
        /// </summary>
        public bool EvaluateEqualAsContains { get; set; }

        /// <summary>
        /// Whether the text matches the filter; null matches like an empty text.
        /// </summary>
        public bool MatchesFilter(string text)
        {
            text = text ?? string.Empty;
            if (!HasWildcards(filter))
            {
                return EvaluateEqualAsContains
                    ? text.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0
                    : string.Equals(text, filter, StringComparison.CurrentCultureIgnoreCase);
            }
            if (regex == null)
            {
                regex = new Regex(ToPattern(filter), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
            }
            return regex.IsMatch(text);
        }

        private static bool HasWildcards(string text)
        {
            return text.IndexOf('*') >= 0 || text.IndexOf('?') >= 0;
        }

        private static string ToPattern(string text)
        {
            StringBuilder pattern = new StringBuilder("^");
            foreach (char c in text)
            {
                if (c == '*')
                {
                    pattern.Append(".*");
                }
                else if (c == '?')
                {
                    pattern.Append('.');
                }
                else
                {
                    pattern.Append(Regex.Escape(c.ToString()));
                }
            }
            return pattern.Append('$').ToString();
        }
    }
}
