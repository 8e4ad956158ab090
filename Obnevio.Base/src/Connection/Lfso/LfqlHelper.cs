namespace Obnevio.Connection.Lfso
{
    using System.Text;

    /// <summary>
    /// Helpers for writing repository queries (LFQL, an SQL-like language).
    /// </summary>
    public static class LfqlHelper
    {
        /// <summary>
        /// Makes a value safe to put in a query as a string literal.
        /// </summary>
        /// <param name="value">The value; null is taken as empty.</param>
        /// <param name="escapeQuotes">Doubles single quotes.</param>
        /// <param name="escapeWildcards">Encloses the pattern characters % and _ in brackets, so
        /// that LIKE matches them literally.</param>
        /// <param name="escapeBrackets">Encloses [ in brackets.</param>
        /// <param name="omitQuotes">Leaves out the single quotes around the literal.</param>
        public static string EscapeLfqlString(string value, bool escapeQuotes, bool escapeWildcards, bool escapeBrackets, bool omitQuotes)
        {
            StringBuilder result = new StringBuilder();
            if (!omitQuotes)
            {
                result.Append('\'');
            }
            foreach (char c in value ?? string.Empty)
            {
                if (c == '\'' && escapeQuotes)
                {
                    result.Append("''");
                }
                else if ((c == '%' || c == '_') && escapeWildcards || c == '[' && escapeBrackets)
                {
                    result.Append('[').Append(c).Append(']');
                }
                else
                {
                    result.Append(c);
                }
            }
            if (!omitQuotes)
            {
                result.Append('\'');
            }
            return result.ToString();
        }
    }
}
