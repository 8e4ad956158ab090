namespace Obnevio
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;

    /// <summary>
    /// One token found in a text by TokenParser: its place in the text and its parts (see
    /// TokenParser for the syntax).
    /// </summary>
    public class TokenParserMatch
    {
        private readonly List<string> errors = new List<string>();
        private readonly List<string> warnings = new List<string>();
        private readonly List<TokenFunctionMatch> tokenFunctions = new List<TokenFunctionMatch>();
        private string indexText;

        internal TokenParserMatch(string text, int startIndex)
        {
            this.StartIndex = startIndex;
            this.EndIndex = startIndex;
            this.FormatStartIndex = -1;
            this.FormatEndIndex = -1;
            this.SourceText = text;
            this.IndexTokens = new List<TokenParserMatch>();
        }

        /// <summary>
        /// The name of the token, with its escapes removed.
        /// </summary>
        public string TokenName { get; internal set; }

        /// <summary>
        /// Position of the first character of the token ("%") in the text.
        /// </summary>
        public int StartIndex { get; internal set; }

        /// <summary>
        /// Position of the last character of the token (the closing ")") in the text.
        /// </summary>
        public int EndIndex { get; internal set; }

        /// <summary>
        /// The token as written, delimiters included.
        /// </summary>
        public string DelimitedFullTokenName
        {
            get { return this.SourceText.Substring(this.StartIndex, this.EndIndex - this.StartIndex + 1); }
        }

        /// <summary>
        /// True when the token is the whole text it was found in.
        /// </summary>
        public bool IsWholeString
        {
            get { return this.StartIndex == 0 && this.EndIndex == this.SourceText.Length - 1; }
        }

        internal string SourceText { get; private set; }

        #region Index

        /// <summary>
        /// The index part: a one-based number (negative counts from the end), "*" for all values
        /// optionally followed by the text that joins them, or a text with tokens that resolves to
        /// one of these.
        /// </summary>
        public string IndexText
        {
            get { return this.indexText; }
            internal set
            {
                this.indexText = value;
                this.IndexTokens = string.IsNullOrEmpty(value) ? new List<TokenParserMatch>() : TokenParser.RetrieveTokens(value, true);
                this.ReadIndex();
                this.HasNumericIndexError = false;
            }
        }

        public bool IsIndexed
        {
            get { return !string.IsNullOrEmpty(this.indexText); }
        }

        /// <summary>
        /// The index as a number, or null when it is "*", holds tokens or is not a number.
        /// </summary>
        public int? IndexAsInterger { get; private set; }

        /// <summary>
        /// True when the index is "*": the token stands for all its values.
        /// </summary>
        public bool IsAllIndex { get; private set; }

        /// <summary>
        /// With the "*" index, the text put between the values (null when none is given).
        /// </summary>
        public string IsAllIndexJoinChar { get; set; }

        public bool HasIndexTokens
        {
            get { return this.IndexTokens.Count > 0; }
        }

        /// <summary>
        /// The tokens found in the index text.
        /// </summary>
        public List<TokenParserMatch> IndexTokens { get; private set; }

        /// <summary>
        /// True when the index, once its tokens were resolved, is neither a number nor "*".
        /// </summary>
        public bool HasNumericIndexError { get; private set; }

        /// <summary>
        /// Replaces the index text by the text its tokens resolved to, and reads it again.
        /// </summary>
        public void SetIndexTextAfterTokenResolve(string resolvedIndexText)
        {
            this.indexText = resolvedIndexText;
            this.IndexTokens = new List<TokenParserMatch>();
            this.ReadIndex();
            this.HasNumericIndexError = !this.IsAllIndex && !this.IndexAsInterger.HasValue;
        }

        private void ReadIndex()
        {
            string text = (this.indexText ?? string.Empty).Trim();
            int number;
            this.IsAllIndex = text.StartsWith("*", StringComparison.Ordinal);
            this.IsAllIndexJoinChar = this.IsAllIndex && this.indexText.Trim().Length > 1 ? this.indexText.TrimStart().Substring(1) : null;
            this.IndexAsInterger = !this.IsAllIndex && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) ? number : (int?)null;
        }

        #endregion

        #region Other parts

        public bool IsRegExp
        {
            get { return !string.IsNullOrEmpty(this.RegExpText); }
        }

        /// <summary>
        /// The regular expression applied to the value.
        /// </summary>
        public string RegExpText { get; internal set; }

        /// <summary>
        /// True when the token has a format (the resolver may clear it once applied).
        /// </summary>
        public bool IsFormatted { get; set; }

        public string FormatText { get; set; }

        /// <summary>
        /// Position in the text of the first character of the format, or -1.
        /// </summary>
        public int FormatStartIndex { get; set; }

        /// <summary>
        /// Position in the text of the last character of the format, or -1.
        /// </summary>
        public int FormatEndIndex { get; set; }

        public bool HasBinding
        {
            get { return !string.IsNullOrEmpty(this.BindingText); }
        }

        /// <summary>
        /// The binding path the value is read from.
        /// </summary>
        public string BindingText { get; internal set; }

        public bool IsFunction
        {
            get { return this.tokenFunctions.Count > 0; }
        }

        /// <summary>
        /// The function chain as written, without its delimiters.
        /// </summary>
        public string FunctionText { get; internal set; }

        /// <summary>
        /// The functions of the chain, in the order they run.
        /// </summary>
        public List<TokenFunctionMatch> TokenFunctions
        {
            get { return this.tokenFunctions; }
        }

        #endregion

        #region Errors

        /// <summary>
        /// True when the token is malformed (not closed, no name, a part not closed).
        /// </summary>
        public bool HasError
        {
            get { return this.errors.Count > 0; }
        }

        /// <summary>
        /// True when part of the token is ignored or cannot be used as written.
        /// </summary>
        public bool HasWarning
        {
            get { return this.warnings.Count > 0; }
        }

        internal void AddError(string message)
        {
            this.errors.Add(message);
        }

        internal void AddWarning(string message)
        {
            this.warnings.Add(message);
        }

        /// <summary>
        /// One exception for each error and warning of the token, errors first.
        /// </summary>
        public static List<Exception> CreateParseErrors(TokenParserMatch match)
        {
            List<Exception> exceptions = new List<Exception>();
            foreach (string message in match.errors)
            {
                exceptions.Add(new FormatException(string.Format(CultureInfo.CurrentCulture, "Token {0}: {1}", match.DelimitedFullTokenName, message)));
            }
            foreach (string message in match.warnings)
            {
                exceptions.Add(new FormatException(string.Format(CultureInfo.CurrentCulture, "Token {0}: {1}", match.DelimitedFullTokenName, message)));
            }
            return exceptions;
        }

        #endregion

        public override string ToString()
        {
            return this.DelimitedFullTokenName;
        }
    }

    /// <summary>
    /// One function of a token's function chain.
    /// </summary>
    public class TokenFunctionMatch
    {
        private readonly List<TokenFunctionParameter> arguments = new List<TokenFunctionParameter>();

        public TokenFunctionMatch(string functionName)
        {
            this.FunctionName = functionName;
        }

        public string FunctionName { get; private set; }

        public List<TokenFunctionParameter> Arguments
        {
            get { return this.arguments; }
        }

        public bool HasArguments
        {
            get { return this.arguments.Count > 0; }
        }
    }

    /// <summary>
    /// One argument of a token function; it may hold tokens of its own.
    /// </summary>
    public class TokenFunctionParameter
    {
        public TokenFunctionParameter(string parameterString)
        {
            this.ParameterString = parameterString;
        }

        public string ParameterString { get; set; }
    }
}
