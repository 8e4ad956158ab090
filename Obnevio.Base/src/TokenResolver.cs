namespace Obnevio
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Obnevio.Logging;

    /// <summary>
    /// Resolves tokens against values given to it, with the token syntax of TokenParser (index,
    /// function chain, format, then regular expression). A token it has no value for is left as
    /// written.
    /// </summary>
    public class TokenResolver : IDisposable
    {
        private readonly Dictionary<string, object> tokens = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Sets the value of a token (names are not case-sensitive); a collection gives the token
        /// several values.
        /// </summary>
        public void AddToken(string tokenName, object value)
        {
            this.tokens[tokenName] = value;
        }

        /// <summary>
        /// A text that is one token gives one string for each of its values; any other text gives
        /// one string, in which a token stands for its first value, or with the "*" index for all
        /// its values joined.
        /// </summary>
        public string[] ResolveTokensToArray(string text)
        {
            List<TokenParserMatch> matches = TokenParser.RetrieveTokens(text);
            if (matches.Count == 1 && matches[0].IsWholeString)
            {
                return this.ResolveValues(matches[0]).ToArray();
            }
            return new string[] { this.ResolveText(text, matches) };
        }

        public void Dispose()
        {
            this.tokens.Clear();
        }

        private string ResolveText(string text, List<TokenParserMatch> matches)
        {
            StringBuilder result = new StringBuilder();
            int last = 0;
            foreach (TokenParserMatch match in matches)
            {
                result.Append(text, last, match.StartIndex - last);
                List<string> values = this.ResolveValues(match);
                if (match.IsAllIndex)
                {
                    result.Append(string.Join(match.IsAllIndexJoinChar ?? Environment.NewLine, values));
                }
                else if (values.Count > 0)
                {
                    result.Append(values[0]);
                }
                last = match.EndIndex + 1;
            }
            result.Append(text, last, text.Length - last);
            return result.ToString();
        }

        private List<string> ResolveValues(TokenParserMatch match)
        {
            object value;
            if (!this.tokens.TryGetValue(match.TokenName, out value))
            {
                return new List<string> { match.DelimitedFullTokenName };
            }
            List<object> values = ToList(value);

            if (match.HasIndexTokens)
            {
                match.SetIndexTextAfterTokenResolve(this.ResolveText(match.IndexText, match.IndexTokens));
            }
            if (match.IndexAsInterger.HasValue && values.Count > 0)
            {
                values = new List<object> { ValueAt(values, match.IndexAsInterger.Value) };
            }
            if (match.IsFunction)
            {
                TokenFunctionResult result = new Functionator(this).TryRunFunction(match, values);
                if (result.Errors.Count > 0)
                {
                    throw new FormatException(string.Join(Environment.NewLine, result.Errors));
                }
                values = ToList(result.Result);
            }

            List<string> texts = new List<string>();
            foreach (object item in values)
            {
                string text = Convert.ToString(item, CultureInfo.CurrentCulture);
                if (match.IsFormatted)
                {
                    TokenFormatter.DefaultFormatter.TryFormatValue(match, item, match.FormatText, out text);
                }
                if (match.IsRegExp)
                {
                    text = RegExUtility.Extract(text, match.RegExpText, false);
                }
                texts.Add(text);
            }
            return texts;
        }

        /// <summary>
        /// The value at a one-based index; a negative index counts from the end, and an index
        /// past either end gives the value at that end.
        /// </summary>
        private static object ValueAt(List<object> values, int index)
        {
            int position = Math.Min(Math.Max(Math.Abs(index) - 1, 0), values.Count - 1);
            return index < 0 ? values[values.Count - 1 - position] : values[position];
        }

        private static List<object> ToList(object value)
        {
            if (value is IEnumerable && !(value is string))
            {
                return ((IEnumerable)value).Cast<object>().ToList();
            }
            return new List<object> { value };
        }

        /// <summary>
        /// Runs function chains with their arguments' tokens resolved by this resolver.
        /// </summary>
        private sealed class Functionator : TokenFunctionator
        {
            private readonly TokenResolver resolver;

            public Functionator(TokenResolver resolver)
            {
                this.resolver = resolver;
            }

            protected override string ResolveTokensToText(string parameterValue)
            {
                return this.resolver.ResolveText(parameterValue, TokenParser.RetrieveTokens(parameterValue));
            }

            protected override void ResolveTokensToExpandedValue(int argumentIndex, string parameterValue, TokenFunctionMatch function, List<object> valueList)
            {
                valueList.AddRange(this.resolver.ResolveTokensToArray(parameterValue));
            }
        }
    }
}
