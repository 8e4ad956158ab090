using System;
using System.Text;
using System.Collections.Generic;

using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Util
{
    /// <summary>
    /// A token returned by TokenizeSearchCommand, 
    /// represents a substring of the source string that we tokenize.
    /// </summary>
    public struct Token
    {
        /// <summary>
        /// The value of the token
        /// </summary>
        public string Value;
        /// <summary>
        /// If the token we are looking for is a delimeter
        /// </summary>
        public bool IsDelimeter;

        /// <summary>
        /// Each token is either a run of delimiters or a run of other characters.
        /// </summary>
        public Token(string val, bool isDelim)
        {
            this.Value = val;
            this.IsDelimeter = isDelim;
        }
    }

    /// <summary>
    /// Splits a string into alternating runs of delimiter and non-delimiter characters, keeping
    /// every character.
    /// </summary>
    public class StringTokenizer
    {
        protected string m_sourceString;
        protected string m_delims;
        
        /// <summary>
        /// Basic parsing that uses a given set of delimeters.
        /// </summary>
        /// <param name="text">Source string to tokenize.</param>
        /// <param name="delims">A string containing tokens to use to delimit on.</param>
        public StringTokenizer(string text, string delims)
        {
            // A null text makes GetTokens throw once enumerated; an empty text yields no tokens.
            m_sourceString = text;
            m_delims = delims;
        }

        /// <summary>
        /// Classifies characters that we are not interested in parsing on.
        /// </summary>
        private enum CharType 
        {
            Delim, // Can be delimited on
            Other  // a non-delimited string
        }

        private CharType GetCharType(char c)
        {
            // Each character of delims counts as its own delimiter.
            if (m_delims.Contains(c.ToString()))
                return CharType.Delim;
            else
                return CharType.Other;
        }

        /// <summary>
        /// Tokenizes an input string into a list of tokens.  
        /// Resulting tokens are not reduced along delimeters, 
        /// Tokenizing ' the fox ' yields {' ','the',' ','fox', ' '} for a space-delimenter
        /// </summary>
        /// <returns></returns>
        public virtual IEnumerable<Token> GetTokens()
        {
            // Lazy iterator: nothing runs until the caller enumerates.
            bool firstVisit = true;
            StringBuilder tokenBuilder = new StringBuilder();

            // Assume we discover common text at the start of a string
            // Doesn't matter initial value.
            CharType currentState = CharType.Other;

            // Loop invariant:
            // if !FirstVisit then previously seen Token type = currentState
            string tokenizeCopy = m_sourceString;
            for (int i = 0 ; i < tokenizeCopy.Length ; i++ )
            {
                char cur       = tokenizeCopy[i];
                CharType charType = GetCharType(cur);

                if (firstVisit)
                {
                    // Set token state on first loop iteration of
                    // the first pass of tokenizing.
                    currentState = charType; 
                    // The first character starts the first token, whatever its type.
                    tokenBuilder.Append(cur);
                    firstVisit = false;
                    continue;
                }

                if (charType != currentState)
                {
                    // Discovered new kind of token
                    yield return new Token(tokenBuilder.ToString(), currentState == CharType.Delim);
                    
                    // The character that changed type starts the next token.
                    tokenBuilder = new StringBuilder(cur.ToString());
                    currentState = charType;
                    continue;
                }

                // Otherwise just keep scanning for the end of the current token.
                tokenBuilder.Append(cur);
            }

            // Last unreturned token gets returned.
            if (tokenBuilder.Length > 0)
            {
                yield return new Token(tokenBuilder.ToString(), currentState == CharType.Delim);
            }

            yield break;
        }
    }

    /// <summary>
    /// Analyzes a string as though it were a command that could be passed to
    /// LFSearchCommand.  Keeps quoted text in single tokens.
    /// </summary>
    public class QuotedTokenizer : StringTokenizer
    {
        public QuotedTokenizer(string source, string delimeters) : base(source, delimeters)
        {
            // A quote delimiter would conflict with the quote handling in GetTokens.
            if (delimeters.Contains("\"")) 
                throw new ArgumentException("Quote can't be a delimeter");
        }

        /// <summary>
        /// Classifies characters that we are not interested in parsing on.
        /// </summary>
        private enum CharType 
        {
            Quote, // Delimeter that breaks out of text characters.
            Delim, // Can be delimited on
            Other  // a non-delimited string
        }

        private CharType GetCharType(char c)
        {
            if (c == '\"')
                return CharType.Quote;
            else if (m_delims.Contains(c.ToString()))
                return CharType.Delim;
            else
                return CharType.Other;
        }

        /// <summary>
        /// Quotes belong to text tokens, so the state holds only Delim or Other.
        /// </summary>
        private CharType DropQuote(CharType t)
        {
            // A quote counts as ordinary text for the token state.
            if (t == CharType.Quote)
                return CharType.Other;
            else
                return t;
        }

        /// <summary>
        /// Tokenizes an input string into a list of tokens.
        /// Quoted strings are never broken into smaller tokens.
        /// Resulting tokens are not reduced along delimeters Tokenizing
        /// 'the "fox nimble " ' yields {'the',' ', '"fox nimble "', ' '}
        /// for a space-delimeter.
        /// </summary>
        /// <returns></returns>
        public override IEnumerable<Token> GetTokens()
        {
            bool firstVisit = true;
            bool insideQuote = false;
            StringBuilder tokenBuilder = new StringBuilder();

            // Assume we discover common text at the start of a string
            // Doesn't matter initial value.
            CharType currentState = CharType.Other;

            // Loop invariant:
            // if !FirstVisit then previously seen Token type = currentState
            string tokenizeCopy = m_sourceString;
            for (int i = 0 ; i < tokenizeCopy.Length ; i++ )
            {
                char cur       = tokenizeCopy[i];
                CharType charType = GetCharType(cur);

                if (firstVisit)
                {
                    // Set token state on first loop iteration of
                    // the first pass of tokenizing.
                    currentState = DropQuote(charType);
                    // A leading quote opens quoted text right away.
                    insideQuote = charType == CharType.Quote;
                    tokenBuilder.Append(cur);
                    firstVisit = false;
                    continue;
                }

                // Every quote flips the quoted state; an unmatched quote keeps the rest of the
                // input in one text token.
                if (charType == CharType.Quote)
                {
                    // Found a quote.
                    insideQuote = !insideQuote;
                    // Return the current token if we are leaving a delimeter
                    if (currentState == CharType.Delim)
                    {
                        yield return new Token(tokenBuilder.ToString(),
                            currentState == CharType.Delim );
                        tokenBuilder = new StringBuilder(cur.ToString());                   
                    }
                    else
                    {
                        tokenBuilder.Append(cur);
                    }
                    currentState = DropQuote(charType);
                    continue;
                }

                if (insideQuote)
                {
                    // Inside a quote everything is text.
                    tokenBuilder.Append(cur);
                    // Delimiters inside quotes are kept as text, as in "fox nimble ".
                    currentState = CharType.Other;
                }
                else
                {
                    // Outside quotes the split rules are the same as in the base class.
                    if (charType != currentState)
                    {
                        // Discovered new kind of token outside of quotes,
                        // so return the current token and start a new one.
                        yield return new Token(tokenBuilder.ToString(),
                            currentState == CharType.Delim );
                        tokenBuilder = new StringBuilder(cur.ToString());
                        currentState = charType;
                        continue;
                    }
                    // Otherwise just keep scanning for the end of the current token.
                    tokenBuilder.Append(cur);
                }
            }

            // Last unreturned token gets returned.
            if (tokenBuilder.Length > 0)
            {
                // A trailing quoted run without a closing quote is returned as a text token.
                yield return new Token(tokenBuilder.ToString(), currentState == CharType.Delim );
            }

            yield break;
        }
    }
}
