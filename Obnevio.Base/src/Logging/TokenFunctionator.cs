namespace Obnevio.Logging
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Obnevio.Connection.Lfso;

    /// <summary>
    /// Runs a token's function chain on its value. Function names are not case-sensitive.
    /// On each value: UPPER(), LOWER(), TRIM(), LEFT(n), RIGHT(n), REPLACE(old, new),
    /// LFQLENCODE(quoteLiterals). On all the values: COUNT(), SUM(), MIN(), MAX() give one value;
    /// DISTINCT() and UNION(values) give values. Arguments may hold tokens; subclasses resolve
    /// them.
    /// </summary>
    public class TokenFunctionator
    {
        private static readonly HashSet<string> multiToSingle = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "COUNT", "SUM", "MIN", "MAX" };
        private static readonly HashSet<string> multivalueOperations = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "COUNT", "SUM", "MIN", "MAX", "DISTINCT", "UNION" };

        /// <summary>
        /// True when the chain reduces the values to a single one (COUNT, SUM, MIN, MAX).
        /// </summary>
        public static bool IsMultiToSingle(TokenParserMatch token)
        {
            return token.TokenFunctions.Any(f => multiToSingle.Contains(f.FunctionName));
        }

        /// <summary>
        /// True when the chain works on all the values at once rather than on each value.
        /// </summary>
        public static bool IsMultivalueOperation(TokenParserMatch token)
        {
            return token.TokenFunctions.Any(f => multivalueOperations.Contains(f.FunctionName));
        }

        /// <summary>
        /// Runs the functions in order, each on the result of the one before. A function that
        /// fails or is not known leaves the value as it was and adds an error.
        /// </summary>
        public TokenFunctionResult TryRunFunction(TokenParserMatch token, object value)
        {
            TokenFunctionResult result = new TokenFunctionResult(value);
            foreach (TokenFunctionMatch function in token.TokenFunctions)
            {
                try
                {
                    result.Result = this.RunFunction(token, function, result.Result);
                }
                catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is InvalidCastException || ex is OverflowException || ex is NotSupportedException)
                {
                    result.Errors.Add(string.Format(CultureInfo.CurrentCulture, "{0}: {1}", function.FunctionName, ex.Message));
                }
            }
            return result;
        }

        protected virtual object RunFunction(TokenParserMatch token, TokenFunctionMatch function, object value)
        {
            List<object> values;
            switch (function.FunctionName.ToUpperInvariant())
            {
                case "COUNT":
                    return ToList(value).Count;
                case "SUM":
                    return ToList(value).Sum(v => Convert.ToDecimal(v, CultureInfo.CurrentCulture));
                case "MIN":
                    return Extreme(ToList(value), -1);
                case "MAX":
                    return Extreme(ToList(value), 1);
                case "DISTINCT":
                    return ToList(value).Distinct().ToList();
                case "UNION":
                    values = ToList(value);
                    for (int i = 0; i < function.Arguments.Count; i++)
                    {
                        this.ResolveTokensToExpandedValue(i, function.Arguments[i].ParameterString, function, values);
                    }
                    return values.Distinct().ToList();
                case "LFQLENCODE":
                    return Map(value, v => this.LFQLEncodeCheck(token, function, v).Result);
                case "UPPER":
                    return Map(value, v => Text(v).ToUpper(CultureInfo.CurrentCulture));
                case "LOWER":
                    return Map(value, v => Text(v).ToLower(CultureInfo.CurrentCulture));
                case "TRIM":
                    return Map(value, v => Text(v).Trim());
                case "LEFT":
                    int left = this.IntArgument(function, 0);
                    return Map(value, v => Text(v).Substring(0, Math.Min(left, Text(v).Length)));
                case "RIGHT":
                    int right = this.IntArgument(function, 0);
                    return Map(value, v => Text(v).Substring(Math.Max(0, Text(v).Length - right)));
                case "REPLACE":
                    string oldText = this.Argument(function, 0);
                    string newText = this.Argument(function, 1);
                    return Map(value, v => Text(v).Replace(oldText, newText));
                default:
                    throw new NotSupportedException(string.Format(CultureInfo.CurrentCulture, "The token function {0} is not known.", function.FunctionName));
            }
        }

        /// <summary>
        /// Adds the values an argument stands for to the list; by default the argument's text.
        /// </summary>
        protected virtual void ResolveTokensToExpandedValue(int argumentIndex, string parameterValue, TokenFunctionMatch function, List<object> valueList)
        {
            valueList.Add(parameterValue);
        }

        /// <summary>
        /// The text of an argument once its tokens are resolved; by default the text as written.
        /// </summary>
        protected virtual string ResolveTokensToText(string parameterValue)
        {
            return parameterValue;
        }

        /// <summary>
        /// LFQLENCODE on one value: numbers are kept, other text is escaped for a query, quoted
        /// when the first argument is true.
        /// </summary>
        protected virtual TokenFunctionResult LFQLEncodeCheck(TokenParserMatch token, TokenFunctionMatch function, object valueToFunctionate)
        {
            string text = Text(valueToFunctionate);
            decimal number;
            if (decimal.TryParse(text, out number))
            {
                return new TokenFunctionResult(valueToFunctionate);
            }
            bool quoteLiterals;
            bool.TryParse(function.HasArguments ? this.ResolveTokensToText(function.Arguments[0].ParameterString) : null, out quoteLiterals);
            return new TokenFunctionResult(LfqlHelper.EscapeLfqlString(text, true, true, false, !quoteLiterals));
        }

        private string Argument(TokenFunctionMatch function, int index)
        {
            if (index >= function.Arguments.Count)
            {
                throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "The function needs {0} argument(s).", index + 1));
            }
            return this.ResolveTokensToText(function.Arguments[index].ParameterString);
        }

        private int IntArgument(TokenFunctionMatch function, int index)
        {
            int number = int.Parse(this.Argument(function, index), NumberStyles.Integer, CultureInfo.CurrentCulture);
            if (number < 0)
            {
                throw new ArgumentException("The length cannot be negative.");
            }
            return number;
        }

        private static string Text(object value)
        {
            return Convert.ToString(value, CultureInfo.CurrentCulture) ?? string.Empty;
        }

        /// <summary>
        /// The values of a token value: none for null, the items of a collection, else itself.
        /// </summary>
        private static List<object> ToList(object value)
        {
            if (value == null)
            {
                return new List<object>();
            }
            if (value is IEnumerable && !(value is string))
            {
                return ((IEnumerable)value).Cast<object>().ToList();
            }
            return new List<object> { value };
        }

        private static object Map(object value, Func<object, object> function)
        {
            if (value is IEnumerable && !(value is string))
            {
                return ((IEnumerable)value).Cast<object>().Select(function).ToList();
            }
            return function(value);
        }

        /// <summary>
        /// The smallest (direction -1) or largest (1) value, compared as numbers when all are
        /// numbers, else as dates when all are dates, else as text; null when there are none.
        /// </summary>
        private static object Extreme(List<object> values, int direction)
        {
            Func<object, IComparable> key;
            decimal number;
            DateTime date;
            if (values.All(v => decimal.TryParse(Text(v), NumberStyles.Any, CultureInfo.CurrentCulture, out number)))
            {
                key = v => decimal.Parse(Text(v), NumberStyles.Any, CultureInfo.CurrentCulture);
            }
            else if (values.All(v => v is DateTime || DateTime.TryParse(Text(v), CultureInfo.CurrentCulture, DateTimeStyles.None, out date)))
            {
                key = v => v is DateTime ? (DateTime)v : DateTime.Parse(Text(v), CultureInfo.CurrentCulture);
            }
            else
            {
                key = v => Text(v);
            }
            object best = null;
            foreach (object value in values)
            {
                if (best == null || key(value).CompareTo(key(best)) * direction > 0)
                {
                    best = value;
                }
            }
            return best;
        }
    }
}
