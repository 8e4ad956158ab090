using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;

using Obnevio.Workflow.Runtime;

namespace Obnevio.Workflow.ComponentModel
{
    [Serializable]
    public class TokenMap
    {
        #region Dependency Property.

        /// <summary>
        /// The property name used for saving the value to the WorkflowInstance tables. 
        /// </summary>
        public const string TokenMapPropertyName = "TokenMap";

        /// <summary>
        /// The property used by the execution context to save the token map value.
        /// </summary>
        public static DependencyProperty TokenMapProperty;


        static TokenMap()
        {
            TokenMapProperty = DependencyProperty.RegisterAttached(TokenMapPropertyName, typeof(TokenMap), typeof(TokenMap));
        }

        #endregion

        /// <summary>
        /// Token keys are case-sensitive; lookups that need case-insensitive matching depend on
        /// keys having been stored in lower case.
        /// </summary>
        private Dictionary<string, object> tokenValues = new Dictionary<string, object>();

        public TokenMap()
        { }

        /// <param name="values"></param>
        public TokenMap(IDictionary<string, object> values)
        {
            // Copies the entries, so later changes to the passed dictionary do not reach this map;
            // a null argument throws.
            this.tokenValues = new Dictionary<string,object>(values);
        }

        public Dictionary<String, Object> TokenValues
        {
            get
            {
                return tokenValues;
            }
        }

        /// <param name="token"></param>
        public bool ContainsToken(string token)
        {
            if (token == null)
            {
                return false;
            }

            // Finds "Name" when stored either exactly as "Name" or as "name", but a key stored in
            // mixed case is found only by an exact match.
            return tokenValues.ContainsKey(token) || tokenValues.ContainsKey(token.ToLowerInvariant());
        }
    }
}
