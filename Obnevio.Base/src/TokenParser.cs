namespace Obnevio
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;

    /// <summary>
    /// Finds tokens in text and writes them.
    /// <para>A token is written <c>%(Name)</c>, optionally followed inside the parentheses by
    /// parts, each between its own delimiters, written in this order:</para>
    /// <list type="bullet">
    /// <item><c>#[index]#</c>: a one-based value number (negative counts from the end), or
    /// <c>*</c> for all values followed by the text that joins them; it may hold tokens;</item>
    /// <item><c>#&lt;regexp&gt;#</c>: a regular expression applied to the value;</item>
    /// <item><c>#"format"#</c>: a format for the value;</item>
    /// <item><c>#{binding}#</c>: the binding path the value is read from;</item>
    /// <item><c>#(FUNC(arg, "arg").FUNC2())#</c>: a chain of functions run on the value; an
    /// argument is plain text or a quoted text ("" for a quote) and may hold tokens.</item>
    /// </list>
    /// <para>In the name, <c>\</c> escapes a following <c>\ ( ) #</c>; parentheses that pair up
    /// need no escape. <c>/%(</c> writes a literal <c>%(</c> that is no token; <c>//%(</c> is a
    /// slash followed by a token.</para>
    /// </summary>
    public static class TokenParser
    {
        public const string TokenDelimiterStart = "%(";

        public const string TokenDelimiterEnd = ")";

        private const string IndexStart = "#[";
        private const string IndexEnd = "]#";
        private const string RegExpStart = "#<";
        private const string RegExpEnd = ">#";
        private const string FormatStart = "#\"";
        private const string FormatEnd = "\"#";
        private const string BindingStart = "#{";
        private const string BindingEnd = "}#";
        private const string FunctionStart = "#(";
        private const string FunctionEnd = ")#";
        private const string FunctionSeparator = ".";

        #region Finding tokens

        public static bool HasTokens(string text)
        {
            return HasTokens(text, false);
        }

        /// <summary>
        /// True when the text holds a token; malformed tokens count only with includeErrors.
        /// </summary>
        public static bool HasTokens(string text, bool includeErrors)
        {
            return RetrieveTokens(text, includeErrors).Count > 0;
        }

        public static List<TokenParserMatch> RetrieveTokens(string text)
        {
            return RetrieveTokens(text, false);
        }

        /// <summary>
        /// The tokens of the text in order (tokens inside a token's parts are not listed).
        /// Malformed tokens are listed only with includeErrors.
        /// </summary>
        public static List<TokenParserMatch> RetrieveTokens(string text, bool includeErrors)
        {
            List<TokenParserMatch> matches = new List<TokenParserMatch>();
            if (string.IsNullOrEmpty(text))
            {
                return matches;
            }
            int position = 0;
            while ((position = FindTokenStart(text, position, text.Length)) >= 0)
            {
                TokenParserMatch match = ParseToken(text, position, text.Length);
                if (includeErrors || !match.HasError)
                {
                    matches.Add(match);
                }
                // A malformed token may run to the end of the text: look for tokens inside it.
                position = match.HasError ? position + TokenDelimiterStart.Length : match.EndIndex + 1;
            }
            return matches;
        }

        /// <summary>
        /// The position of the next "%(" that starts a token (not escaped by a slash), or -1.
        /// </summary>
        private static int FindTokenStart(string text, int position, int end)
        {
            while (position < end)
            {
                int start = text.IndexOf(TokenDelimiterStart, position, end - position, StringComparison.Ordinal);
                if (start < 0 || start + 1 >= end)
                {
                    return -1;
                }
                int slashes = 0;
                while (start - slashes - 1 >= 0 && text[start - slashes - 1] == '/')
                {
                    slashes++;
                }
                if (slashes % 2 == 0)
                {
                    return start;
                }
                position = start + TokenDelimiterStart.Length;
            }
            return -1;
        }

        /// <summary>
        /// Reads the token that starts at position; the match ends at its closing parenthesis, or
        /// at end when it is not closed.
        /// </summary>
        private static TokenParserMatch ParseToken(string text, int position, int end)
        {
            TokenParserMatch match = new TokenParserMatch(text, position);
            int i = position + TokenDelimiterStart.Length;

            // The name runs to the first part or to the closing parenthesis.
            StringBuilder name = new StringBuilder();
            int depth = 0;
            bool closed = false;
            while (i < end)
            {
                char c = text[i];
                if (c == '\\' && i + 1 < end && "\\()#".IndexOf(text[i + 1]) >= 0)
                {
                    name.Append(text[i + 1]);
                    i += 2;
                    continue;
                }
                if (c == '#' && PartEnd(text, i, end) != null)
                {
                    break;
                }
                if (c == '(')
                {
                    depth++;
                }
                else if (c == ')')
                {
                    if (depth == 0)
                    {
                        closed = true;
                        break;
                    }
                    depth--;
                }
                name.Append(c);
                i++;
            }
            match.TokenName = name.ToString().Trim();

            // Then the parts, up to the closing parenthesis.
            bool ignoredText = false;
            while (!closed && i < end)
            {
                if (text[i] == ')')
                {
                    closed = true;
                    break;
                }
                string partEnd = PartEnd(text, i, end);
                if (partEnd == null)
                {
                    ignoredText |= !char.IsWhiteSpace(text[i]);
                    i++;
                    continue;
                }
                string opener = text.Substring(i, 2);
                int contentStart = i + 2;
                int contentEnd;
                if (opener == FunctionStart)
                {
                    contentEnd = ParseFunctions(text, contentStart, end, match);
                }
                else
                {
                    contentEnd = FindPartEnd(text, contentStart, end, partEnd);
                }
                if (contentEnd < 0)
                {
                    match.AddError(string.Format(CultureInfo.CurrentCulture, "The part that starts with \"{0}\" is not closed with \"{1}\".", opener, partEnd));
                    i = end;
                    break;
                }
                string content = text.Substring(contentStart, contentEnd - contentStart);
                switch (opener)
                {
                    case IndexStart:
                        match.IndexText = content;
                        if (match.IsIndexed && !match.HasIndexTokens && !match.IsAllIndex && !match.IndexAsInterger.HasValue)
                        {
                            match.AddWarning(string.Format(CultureInfo.CurrentCulture, "The index \"{0}\" is not a number or *.", content));
                        }
                        break;
                    case RegExpStart:
                        match.RegExpText = content;
                        break;
                    case FormatStart:
                        match.FormatText = content;
                        match.IsFormatted = content.Length > 0;
                        match.FormatStartIndex = content.Length > 0 ? contentStart : -1;
                        match.FormatEndIndex = content.Length > 0 ? contentEnd - 1 : -1;
                        break;
                    case BindingStart:
                        match.BindingText = content;
                        break;
                    case FunctionStart:
                        match.FunctionText = content;
                        break;
                }
                i = contentEnd + partEnd.Length;
            }

            if (ignoredText)
            {
                match.AddWarning("Text between the parts of the token is ignored.");
            }
            if (closed)
            {
                match.EndIndex = i;
            }
            else
            {
                match.EndIndex = end - 1;
                match.AddError("The token is not closed with \")\".");
            }
            if (match.TokenName.Length == 0)
            {
                match.AddError("The token has no name.");
            }
            return match;
        }

        /// <summary>
        /// When a part starts at position, the delimiter that closes it; else null.
        /// </summary>
        private static string PartEnd(string text, int position, int end)
        {
            if (position + 1 >= end || text[position] != '#')
            {
                return null;
            }
            switch (text.Substring(position, 2))
            {
                case IndexStart: return IndexEnd;
                case RegExpStart: return RegExpEnd;
                case FormatStart: return FormatEnd;
                case BindingStart: return BindingEnd;
                case FunctionStart: return FunctionEnd;
                default: return null;
            }
        }

        /// <summary>
        /// The position of the closing delimiter, skipping tokens nested in the part; -1 if none.
        /// </summary>
        private static int FindPartEnd(string text, int position, int end, string partEnd)
        {
            while (position < end)
            {
                if (string.CompareOrdinal(text, position, partEnd, 0, partEnd.Length) == 0)
                {
                    return position;
                }
                if (FindTokenStart(text, position, position + 2 <= end ? position + 2 : end) == position)
                {
                    TokenParserMatch nested = ParseToken(text, position, end);
                    if (nested.HasError)
                    {
                        return -1;
                    }
                    position = nested.EndIndex + 1;
                    continue;
                }
                position++;
            }
            return -1;
        }

        /// <summary>
        /// Reads FUNC(args).FUNC(args)... into the match; returns the position of the closing
        /// ")#", or -1 when the chain is malformed.
        /// </summary>
        private static int ParseFunctions(string text, int position, int end, TokenParserMatch match)
        {
            while (true)
            {
                int open = text.IndexOf('(', position, end - position);
                if (open < 0)
                {
                    return -1;
                }
                TokenFunctionMatch function = new TokenFunctionMatch(text.Substring(position, open - position).Trim());
                if (function.FunctionName.Length == 0)
                {
                    return -1;
                }
                position = ParseArguments(text, open + 1, end, function);
                if (position < 0)
                {
                    return -1;
                }
                match.TokenFunctions.Add(function);
                // position is just after the function's ")".
                while (position < end && char.IsWhiteSpace(text[position]))
                {
                    position++;
                }
                if (string.CompareOrdinal(text, position, FunctionEnd, 0, FunctionEnd.Length) == 0)
                {
                    return position;
                }
                if (string.CompareOrdinal(text, position, FunctionSeparator, 0, FunctionSeparator.Length) != 0)
                {
                    return -1;
                }
                position += FunctionSeparator.Length;
            }
        }

        /// <summary>
        /// Reads the arguments after a function's "("; returns the position after its ")", or -1.
        /// </summary>
        private static int ParseArguments(string text, int position, int end, TokenFunctionMatch function)
        {
            StringBuilder argument = new StringBuilder();
            bool quoted = false;
            bool any = false;
            int depth = 0;
            while (position < end)
            {
                char c = text[position];
                if (c == '"' && argument.ToString().Trim().Length == 0 && !quoted)
                {
                    // A quoted argument: "" stands for one quote.
                    argument.Length = 0;
                    position++;
                    while (true)
                    {
                        if (position >= end)
                        {
                            return -1;
                        }
                        if (text[position] == '"')
                        {
                            if (position + 1 < end && text[position + 1] == '"')
                            {
                                argument.Append('"');
                                position += 2;
                                continue;
                            }
                            position++;
                            break;
                        }
                        argument.Append(text[position++]);
                    }
                    quoted = true;
                    any = true;
                    continue;
                }
                if (FindTokenStart(text, position, position + 2 <= end ? position + 2 : end) == position)
                {
                    TokenParserMatch nested = ParseToken(text, position, end);
                    if (nested.HasError)
                    {
                        return -1;
                    }
                    argument.Append(nested.DelimitedFullTokenName);
                    position = nested.EndIndex + 1;
                    any = true;
                    continue;
                }
                if (c == '(')
                {
                    depth++;
                }
                else if ((c == ',' || c == ')') && depth == 0)
                {
                    string value = quoted ? argument.ToString() : argument.ToString().Trim();
                    if (c == ',' || any || value.Length > 0 || function.HasArguments)
                    {
                        function.Arguments.Add(new TokenFunctionParameter(value));
                    }
                    argument.Length = 0;
                    quoted = false;
                    any = false;
                    position++;
                    if (c == ')')
                    {
                        return position;
                    }
                    continue;
                }
                else if (c == ')')
                {
                    depth--;
                }
                if (!quoted)
                {
                    argument.Append(c);
                    any |= !char.IsWhiteSpace(c);
                }
                position++;
            }
            return -1;
        }

        #endregion

        #region Writing tokens

        public static string CreateToken(string token)
        {
            return CreateToken(token, true);
        }

        public static string CreateToken(string token, bool addStartAndEnd)
        {
            return CreateToken(token, addStartAndEnd, false);
        }

        public static string CreateToken(string token, bool addStartAndEnd, bool useLiteralName)
        {
            return CreateToken(token, null, null, null, null, addStartAndEnd, null, useLiteralName, null, true);
        }

        public static string CreateToken(string token, bool addStartAndEnd, string formatText)
        {
            return CreateToken(token, null, null, formatText, null, addStartAndEnd, null, false, null, true);
        }

        public static string CreateToken(string token, string regExp, string index)
        {
            return CreateToken(token, regExp, index, true);
        }

        public static string CreateToken(string token, string regExp, string index, bool addStartAndEnd)
        {
            return CreateToken(token, regExp, index, null, addStartAndEnd);
        }

        public static string CreateToken(string token, string regExp, string index, string formatText, bool addStartAndEnd)
        {
            return CreateToken(token, regExp, index, formatText, null, addStartAndEnd, null, false, null, true);
        }

        public static string CreateToken(string token, string regExp, string index, bool addStartAndEnd, CultureInfo culture)
        {
            return CreateToken(token, regExp, index, null, null, addStartAndEnd, culture, false, null, true);
        }

        public static string CreateToken(string token, string regExp, string index, string format, bool addStartAndEnd, CultureInfo culture, bool useLiteralName)
        {
            return CreateToken(token, regExp, index, format, null, addStartAndEnd, culture, useLiteralName, null, true);
        }

        public static string CreateToken(string token, string regExp, string index, string format, string binding, bool addStartAndEnd, CultureInfo culture, bool useLiteralName)
        {
            return CreateToken(token, regExp, index, format, binding, addStartAndEnd, culture, useLiteralName, null, true);
        }

        public static string CreateToken(string token, string regExp, string index, string format, string binding, bool addStartAndEnd, CultureInfo culture, bool useLiteralName, string function)
        {
            return CreateToken(token, regExp, index, format, binding, addStartAndEnd, culture, useLiteralName, function, true);
        }

        /// <summary>
        /// Writes a token from its parts; empty parts are left out.
        /// </summary>
        /// <param name="token">The name; with useLiteralName its special characters are
        /// escaped, else it is written as given (it may then carry parts of its own).</param>
        /// <param name="addStartAndEnd">Writes the "%(" and ")" around the token.</param>
        /// <param name="culture">The culture the caller shows the token in; the token text is
        /// the same in every culture.</param>
        /// <param name="function">The function chain, such as written by JoinTokenFunctions.</param>
        /// <param name="delimitFunction">Writes the function chain between its delimiters; false
        /// when function already holds them.</param>
        public static string CreateToken(string token, string regExp, string index, string format, string binding, bool addStartAndEnd, CultureInfo culture, bool useLiteralName, string function, bool delimitFunction)
        {
            StringBuilder result = new StringBuilder();
            if (addStartAndEnd)
            {
                result.Append(TokenDelimiterStart);
            }
            result.Append(useLiteralName ? EscapeName(token) : token);
            AppendPart(result, IndexStart, index, IndexEnd);
            AppendPart(result, RegExpStart, regExp, RegExpEnd);
            AppendPart(result, FormatStart, format, FormatEnd);
            AppendPart(result, BindingStart, binding, BindingEnd);
            if (delimitFunction)
            {
                AppendPart(result, FunctionStart, function, FunctionEnd);
            }
            else
            {
                result.Append(function);
            }
            if (addStartAndEnd)
            {
                result.Append(TokenDelimiterEnd);
            }
            return result.ToString();
        }

        /// <summary>
        /// Writes the token again with the binding path; with replaceExisting false a binding the
        /// token already has is kept.
        /// </summary>
        public static string AppendBindingToToken(TokenParserMatch match, string bindingPath, bool replaceExisting)
        {
            string binding = match.HasBinding && !replaceExisting ? match.BindingText : bindingPath;
            return CreateToken(match.TokenName, match.RegExpText, match.IndexText, match.IsFormatted ? match.FormatText : null,
                binding, true, null, true, match.FunctionText, true);
        }

        /// <summary>
        /// Writes one function with its arguments: NAME("arg1", "arg2").
        /// </summary>
        public static string DelimitFunction(string functionName, string[] arguments)
        {
            StringBuilder result = new StringBuilder(functionName);
            result.Append('(');
            for (int i = 0; arguments != null && i < arguments.Length; i++)
            {
                if (i > 0)
                {
                    result.Append(", ");
                }
                result.Append('"').Append((arguments[i] ?? string.Empty).Replace("\"", "\"\"")).Append('"');
            }
            result.Append(')');
            return result.ToString();
        }

        /// <summary>
        /// Joins functions written by DelimitFunction into a chain.
        /// </summary>
        public static string JoinTokenFunctions(string[] functions)
        {
            return string.Join(FunctionSeparator, functions);
        }

        private static void AppendPart(StringBuilder result, string start, string content, string end)
        {
            if (!string.IsNullOrEmpty(content))
            {
                result.Append(start).Append(content).Append(end);
            }
        }

        private static string EscapeName(string name)
        {
            StringBuilder result = new StringBuilder();
            for (int i = 0; i < (name ?? string.Empty).Length; i++)
            {
                char c = name[i];
                bool special = c == '(' || c == ')' || c == '#'
                    || (c == '\\' && (i + 1 == name.Length || "\\()#".IndexOf(name[i + 1]) >= 0));
                if (special)
                {
                    result.Append('\\');
                }
                result.Append(c);
            }
            return result.ToString();
        }

        #endregion
    }
}
