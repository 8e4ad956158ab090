using System;
using System.Collections.Generic;

using Obnevio;

namespace Obnevio.Workflow.Activities
{
    public class ResolveTokenResults
    {
        private object resultValue;

        /// <summary>
        /// A string representation of a resolved value.
        /// </summary>
        public string ResultText
        {
            // Returns null whenever the result is not a string, even if a value was resolved.
            get { return resultValue as string; }
            set
            {
                resultValue = value;
            }
        }

        public Object ResultValue
        {
            get { return resultValue; }
            set { resultValue = value; }
        }

        /// <summary>
        /// Tokens that failed to resolve.
        /// </summary>
        public List<TokenParserMatch> UnmatchedTokens
        {
            get { return unmatchedTokens; }
        }


        /// <summary>
        /// All of the tokens contained in the input.
        /// </summary>
        /// <remarks>
        /// If a token exists inside but does not occur at the outermost level then it will
        /// still be present inside the ResultValue.  It will be located here as well.
        /// </remarks>
        public Dictionary<TokenParserMatch, object> TokenValues
        {
            get { return allTokens; }
        }

        public List<Exception> Errors
        {
            get { return errors; }
        }

        private Dictionary<TokenParserMatch, object> allTokens = new Dictionary<TokenParserMatch, object>();
        private List<TokenParserMatch> unmatchedTokens = new List<TokenParserMatch>();
        private List<Exception> errors = new List<Exception>();

        public bool ExpandedValueResult { get; set; }

        /// <param name="values"></param>
        /// <param name="includeUnmatchedTokens"></param>
        public void AddResultValuesToList(List<Object> values, bool includeUnmatchedTokens = true)
        {
            // When unmatched tokens exist and includeUnmatchedTokens is false, nothing at all is
            // added, not just the unmatched parts.
            if (UnmatchedTokens.Count == 0 || includeUnmatchedTokens)
            {
                // Strings are tested before collections so a string is added whole rather than
                // char by char, and value types are added as single items.
                if (ResultValue is string || ResultValue is ValueType)
                {
                    values.Add(ResultValue);
                }
                else if (ResultValue is Array)
                {
                    // Arrays are flattened one level: an int[] {1, 2} adds 1 and 2, while nested
                    // arrays are added as they are.
                    Array resultArray = (Array)ResultValue;
                    foreach(Object obj in resultArray)
                    {
                        values.Add(obj);
                    }
                }
                else if (ResultValue is System.Collections.ICollection)
                {
                    foreach (Object value in (System.Collections.ICollection)ResultValue)
                    {
                        values.Add(value);
                    }
                }
                else
                {
                    // Any other object, including null, is added as a single item.
                    values.Add(ResultValue);
                }
            }
        }
    }
}
