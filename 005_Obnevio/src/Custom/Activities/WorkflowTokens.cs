using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;
using System.Resources;
using System.Globalization;
using Obnevio.Workflow;
using Obnevio.Workflow.Activities;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Workflow tokens wrapper class that will be easier to work with when using Token API in custom activities.
    /// </summary>
    public sealed class WorkflowTokens
    {
        /// <summary>
        /// Set once in the constructor and never reassigned, so every instance method can rely on
        /// it being non-null.
        /// </summary>
        private ITokenService tokenService; // gets initialized by constructor

        /// <summary>
        /// Constructor for <see cref="WorkflowTokens"/> object.
        /// </summary>
        /// <param name="context"></param>
        public WorkflowTokens(ActivityExecutionContext context)
        {
            // A null context fails fast here, before any token service lookup, so every other
            // member can assume a working service.
            if (context == null)
                throw WER.NewArgumentNullException("context");

            // The token service is looked up once per wrapper; a wrapper made in one execution
            // context keeps using that context's service.
            tokenService = ActivityUtils.GetTokenService(context);

            // A context that supplies no token service is rejected at construction rather than on
            // the first call, so a wrapper never exists without one.
            if (tokenService == null)
                throw WER.NewInvalidOperationException(512, new object[] { "ITokenService" });
        }

        /// <summary>
        /// For the given text, all tokens will have values substituted into the text and the resultant string will be returned.
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public string ResolveTokens(Activity activity, string text)
        {
            // Passes straight through to the token service; any null handling of activity or text
            // is the service's own.
            return tokenService.ResolveTokens(activity, text);
        }

        /// <summary>
        /// Gets the token value of an arbitrary activity in string format.
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="tokenName"></param>
        /// <returns></returns>
        public string FormatActivityToken(Activity activity, string tokenName)
        {
            // Passes straight through; the token name is handed over exactly as given, with no
            // wrapping added here.
            return tokenService.FormatActivityToken(activity, tokenName);
        }

        /// <summary>
        /// Substitutes tokens for the source with their appropriate values in the collection of custom tokens.
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="customTokens"></param>
        /// <param name="text"></param>
        /// <param name="replaceMissingTokensWithEmptyString"></param>
        /// <returns></returns>
        public string ResolveTokens(Activity activity, IDictionary<string, Object> customTokens,  string text, bool replaceMissingTokensWithEmptyString)
        {
            // The flag decides whether a token missing from customTokens becomes an empty string;
            // any other handling of missing tokens is the service's own.
            return tokenService.ResolveTokens(activity, customTokens, text, replaceMissingTokensWithEmptyString);
        }

        /// <summary>
        /// Gets the value of the specified token. 
        /// </summary>
        public object GetTokenValue(Activity activity, string tokenName)
        {
            // A bare name such as Name carries no token markers, so it is wrapped into a full
            // token before resolution; text that already holds tokens is used as given.
            if (!TokenParser.HasTokens(tokenName))
            {
                // Both flags are true, so start and end markers are added and the name is taken
                // literally rather than parsed as a token expression.
                tokenName = TokenParser.CreateToken(tokenName, true, true);
            }

            // ReferencedObject asks for the underlying value object rather than its text form, so
            // the result can be a non-string or null.
            ResolveTokenOptions opts = new ResolveTokenOptions(tokenName, activity, false, ResolveTokenMethod.Value);
            ResolveTokenResults res = tokenService.ResolveTokens(opts);
            // Only the single result value is returned; for a token with several values,
            // GetExpandedTokenValues gives the full list.
            return res.ResultValue;
        }

        /// <summary>
        /// Expands the text variables that are used as an index for regular expression tokens
        /// and getactivitytokenvalue.
        /// </summary>
        public List<object> GetExpandedTokenValues(Activity activity, string textValue)
        {
            // ExpandedObject resolves the text so that a multi-valued token can yield several
            // values instead of one joined string.
            ResolveTokenOptions opts = new ResolveTokenOptions(textValue, activity, false, ResolveTokenMethod.ExpandedValue);
            ResolveTokenResults res = tokenService.ResolveTokens(opts);
            // A fresh list is built on every call, so callers may change it without affecting the
            // token service.
            List<object> results = new List<object>();
            // The true flag is handed to AddResultValuesToList unchanged; this method adds no
            // meaning of its own to it.
            res.AddResultValuesToList(results, true);
            return results;
        }
        
        /// <summary>
        /// Uses the workflow token service to set Token Values.
        /// </summary>
        /// <param name="absoluteTokenName"></param>
        /// <param name="value"></param>
        public void SetTokenValue(string absoluteTokenName, Object value)
        {
            // The name is passed as given, so it must already be the full absolute name; no
            // activity name is added here.
            tokenService.SetTokenValue(absoluteTokenName, value);
        }

        /// <summary>
        /// Uses the workflow token service to set Token Values.
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="tokenName"></param>
        /// <param name="value"></param>
        public void SetTokenValue(Activity activity, string tokenName, Object value)
        {
            // The activity is passed so the service can tie the token to that activity instead of
            // taking the name as absolute.
            tokenService.SetTokenValue(activity, tokenName, value);
        }
        /// <summary>
        /// Uses the workflow token service to set Token Values.
        /// </summary>
        /// <param name="tokenName"></param>
        /// <param name="activityName"></param>
        /// <param name="value"></param>
        public void SetTokenValue(string tokenName, string activityName, Object value)
        {
            // Note the argument order: the token name comes first and the activity name second,
            // the opposite of the activity overload above.
            tokenService.SetTokenValue(tokenName, activityName, value);
        }
        /// <summary>
        /// Uses the workflow token service to set Token Values.
        /// </summary>
        /// <param name="resourceManager"></param>
        /// <param name="resourceName"></param>
        /// <param name="value"></param>
        public void SetTokenValue(ResourceManager resourceManager, string resourceName, Object value)
        {
            // The token name is taken from resourceName through the resource manager, so the
            // stored name can follow the current culture.
            tokenService.SetTokenValue(resourceManager, resourceName, value);
        }
        /// <summary>
        /// Uses the workflow token service to set Token Values.
        /// </summary>
        /// <param name="resourceManager"></param>
        /// <param name="activity"></param>
        /// <param name="resourceName"></param>
        /// <param name="value"></param>
        public void SetTokenValue(ResourceManager resourceManager, Activity activity, string resourceName, Object value)
        {
            // Same as the resource overload above, but the token is also tied to the given
            // activity.
            tokenService.SetTokenValue(resourceManager, activity, resourceName, value);
        }
        
        #region TokenParser Methods

        /// <summary>
        /// Indicates whether a string contains one or more tokens.
        /// </summary>
        public static Boolean HasTokens(string data)
        {
            // Static pass-through, so callers can test text for tokens without a context or token
            // service.
            return TokenParser.HasTokens(data);
        }

        /// <summary>
        /// Indicates whether a string contains one or more tokens.
        /// </summary>
        public static Boolean HasTokens(string data, Boolean includeErrors)
        {
            // includeErrors is passed through unchanged; this wrapper adds no meaning of its own
            // to it.
            return TokenParser.HasTokens(data, includeErrors);
        }

        /// <summary>
        /// Creates a token from the passed in arguments.
        /// </summary>
        public static string CreateToken(string token)
        {
            // The CreateToken overloads below are thin static pass-throughs; each adds nothing
            // beyond forwarding its arguments in the same order.
            return TokenParser.CreateToken(token);
        }

        /// <summary>
        /// Creates a token from the passed in arguments.
        /// </summary>
        public static string CreateToken(string token, bool addStartAndEnd)
        {
            return TokenParser.CreateToken(token, addStartAndEnd);
        }

        /// <summary>
        /// Creates a token from the passed in arguments.
        /// </summary>
        public static string CreateToken(string token, bool addStartAndEnd, bool useLiteralName)
        {
            // GetTokenValue relies on this overload with both flags true to turn a bare name into
            // a resolvable token.
            return TokenParser.CreateToken(token, addStartAndEnd, useLiteralName);
        }

        /// <summary>
        /// Creates a token from the passed in arguments.
        /// </summary>
        public static string CreateToken(string token, bool addStartAndEnd, string formatText)
        {
            return TokenParser.CreateToken(token, addStartAndEnd, formatText);
        }
    

        /// <summary>
        /// Creates a token from the passed in arguments.
        /// </summary>
        public static string CreateToken(string token, string regExp, string index)
        {
            // regExp and index are strings; this wrapper does not check or convert either one.
            return TokenParser.CreateToken(token, regExp, index);
        }

        /// <summary>
        /// Creates a token from the passed in arguments.
        /// </summary>
        public static string CreateToken(string token, string regExp, string index, bool addStartAndEnd)
        {
            return TokenParser.CreateToken(token, regExp, index, addStartAndEnd);
        }

        /// <summary>
        /// Creates a token from the passed in arguments.
        /// </summary>
        public static string CreateToken(string token, string regExp, string index, string formatText, bool addStartAndEnd)
        {
            return TokenParser.CreateToken(token, regExp, index, formatText, addStartAndEnd);
        }

        /// <summary>
        /// Creates a token from the passed in arguments.
        /// </summary>
        public static string CreateToken(string token, string regExp, string index, bool addStartAndEnd, CultureInfo culture)
        {
            // The culture is forwarded with no fallback of its own, so a null culture gets
            // whatever the parser does with it.
            return TokenParser.CreateToken(token, regExp, index, addStartAndEnd, culture);
        }

        /// <summary>
        /// Creates a token from the passed in arguments.
        /// </summary>
        public static string CreateToken(string token, string regExp, string index, string format, bool addStartAndEnd, CultureInfo culture, bool useLiteralName)
        {
            return TokenParser.CreateToken(token, regExp, index, format, addStartAndEnd, culture, useLiteralName);
        }

        /// <summary>
        /// Creates a token from the passed in arguments.
        /// </summary>
        public static string CreateToken(string token, string regExp, string index, string format, string binding, bool addStartAndEnd, CultureInfo culture, bool useLiteralName)
        {
            return TokenParser.CreateToken(token, regExp, index, format, binding, addStartAndEnd, culture, useLiteralName);
        }

        /// <summary>
        /// Creates a token from the passed in arguments.
        /// </summary>
        public static string CreateToken(string token, string regExp, string index, string format, string binding, bool addStartAndEnd, CultureInfo culture, bool useLiteralName, string function)
        {
            // The widest overload; every argument goes to the parser in the same order as declared
            // here.
            return TokenParser.CreateToken(token, regExp, index, format, binding, addStartAndEnd, culture, useLiteralName, function);
        }

        #endregion
    }
}
