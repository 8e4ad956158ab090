namespace Obnevio.Workflow.Activities
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Net;
    using System.Text;
    using System.Text.RegularExpressions;

    using System.Workflow.ComponentModel;
    using System.Workflow.Activities;
    using System.Workflow.Runtime;

    using Obnevio.Collections;
    using Obnevio.Logging;
    using Obnevio.Workflow.ComponentModel;


    /// <summary>
    /// Defines the interface for token services.
    /// </summary>
    public class WorkflowTokenManager : ITokenService
    {
        /// <summary>
        /// String that references a HTML encode after resolving a token.
        /// </summary>
        public const string HTMLEncodeFormat = "HTML";

        /// <summary>
        /// String that references a NULL format when a value is empty after running a function on resolving a token.
        /// </summary>
        public const string NULLEncodeFormat = "NULL";

        #region members

        /// <summary>
        /// TokenMap holds all token values and is indexed by token name.
        /// </summary>
        private Obnevio.Workflow.ComponentModel.TokenMap tokenMap;

        /// <summary>
        /// Holds binding paths for activity tokens.
        /// </summary>
        private TokenBindingMap bindingMap;

        /// <summary>
        /// Holds a reference to the root most activity in the workflow.
        /// </summary>
        private Activity rootActivity = null;

        /// <summary>
        /// Holds a reference to the execution context of the activity that owns this workflow token
        /// manager. This will be null if the root activity isn't setup.
        /// </summary>
        private ActivityExecutionContext executionContext = null;

        /// <summary>
        /// Holds the cultures currently installed on this system. If null then reads from rootActivity for culture list.
        /// </summary>
        private IEnumerable<string> cultureList = null;

        /// <summary>
        /// The special counsel that can handle the resolution of tokens in the token function names
        /// if they are localized per the culture.
        /// </summary>
        private WorkflowTokenFunctionator functionator;

        /// <summary>
        /// Backing field for PerformDoubleForwardSlashEscapeProcessing.
        /// </summary>
        private static bool performDoubleForwardSlashEscapeProcessing = true;

        /// <summary>
        /// Backing field for PerformUrlSchemeEscapeProtection.
        /// </summary>
        private static bool performUrlSchemeEscapeProtection = true;

        #endregion

        #region WorkflowTokenManager methods
        /// <summary>
        /// Constructs a token manager for resolving tokens that are recognized by workflows.
        /// </summary>
        public WorkflowTokenManager()
        {
            // The functionator holds this manager, so that function arguments can themselves
            // contain tokens that get resolved.
            this.functionator = new WorkflowTokenFunctionator(this);
        }

        /// <summary>
        /// Gets or sets whether double slashes should be processed during escape processing.
        /// </summary>
        public static bool PerformDoubleForwardSlashEscapeProcessing
        {
            get { return performDoubleForwardSlashEscapeProcessing; }
            set { performDoubleForwardSlashEscapeProcessing = value; }
        }

        /// <summary>
        /// Gets or sets whether protection should be added for URL schemes during escape processing.
        /// </summary>
        public static bool PerformUrlSchemeEscapeProtection
        {
            get { return performUrlSchemeEscapeProtection; }
            set { performUrlSchemeEscapeProtection = value; }
        }

        /// <summary>
        /// Gets or sets the delegate for resolving unknown tokens.
        /// </summary>
        public static Func<TokenParserMatch, string, ActivityExecutionContext, Activity, Object> ResolveUnknownToken
        {
            get;
            set;
        }

        /// <summary>
        /// Static constructor.
        /// </summary>
        static WorkflowTokenManager()
        {
            // ensure that HTML format is accepted when resolving tokens
            TokenFormatter.SpecialFormats.Add(HTMLEncodeFormat);
        }

        /// <summary>
        /// Gets or sets the runtime dictionary of token names and Object values.
        /// </summary>
        public Obnevio.Workflow.ComponentModel.TokenMap TokenMap
        {
            get { return tokenMap; }
            set { tokenMap = value; }
        }

        /// <summary>
        /// Defines the Standard tokens collection where all values names are keyed by each culture.
        /// </summary>
        private Dictionary<string, Object> standardTokens = new Dictionary<string, Object>();
        /// <summary>
        /// Gets the collection of standard tokens.
        /// </summary>
        public Dictionary<string, object> StandardTokens
        {
            get { return standardTokens; }
        }

        /// <summary>
        /// Gets or sets a reference to a TokenBindingMap class where all binding paths are a value of TokenBindingPath keyed by
        /// the culture neutral token name.
        /// See TokenUtility class for commonly use methods.
        /// </summary>
        public Obnevio.Workflow.ComponentModel.TokenBindingMap BindingMap
        {
            get { return bindingMap; }
            set { bindingMap = value; }
        }

        /// <summary>
        /// gets or sets the root activity
        /// </summary>
        public Activity RootActivity
        {
            get { return rootActivity; }
            set { rootActivity = value; }
        }

        /// <summary>
        /// gets the execution context which represents this activity on the runtime stack. if null,
        /// then this is the design time version.
        /// </summary>
        public ActivityExecutionContext ExecutionContext
        {
            get { return executionContext; }
        }

        /// <summary>
        /// Gets or sets the culture list.
        /// </summary>
        public IEnumerable<string> Cultures
        {
            get { return cultureList; }
            set { cultureList = value; }
        }

        /// <summary>
        /// Setup the root activity.
        /// </summary>
        /// <param name="rootActivity"></param>
        public void SetRootActivity(Activity rootActivity)
        {
            this.rootActivity = rootActivity;
            InitializeBindingMap();
            InitializeTokenMap();
        }

        /// <summary>
        /// Setup both the root activity and execution context.
        /// </summary>
        public void SetExecutionContext(ActivityExecutionContext context)
        {
            this.executionContext = context;
            System.Workflow.ComponentModel.Activity activity = ActivityUtils.GetRootActivity(context.Activity);
            this.SetRootActivity(activity);
        }

        /// <summary>
        /// Resolves the given TokenMatch's to values. This can not fail. If a token name isn't
        /// found, then it is left as is.
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public string ResolveTokens(System.Workflow.ComponentModel.Activity activity, string text)
        {
            return ResolveTokens(activity, null, text, true);
        }

        /// <summary>
        /// Resolves a common use cases, when you want to resolve tokens, and optionally set a bunch
        /// of custom tokens before resolving. None of your custom tokens will be permenantly stored
        /// in the Token Map, but they can always overridden existing tokens.
        /// </summary>
        /// <param name="activity">Context activity</param>
        /// <param name="customTokens">A dictionary of additional custom tokens used</param>
        /// <param name="text">The text to parse/resolve.</param>
        /// <param name="replaceWithBlanks">True to replace any unknown token with an empty string; false leaves the unknown tokens alone.</param>
        /// <returns>The parsed token text.</returns>
        public string ResolveTokens(System.Workflow.ComponentModel.Activity activity, IDictionary<string, Object> customTokens, string text, bool replaceWithBlanks)
        {
            ResolveTokenOptions options = new ResolveTokenOptions();
            options.ContextActivity = activity;
            options.CustomTokens = customTokens;
            options.Text = text;
            options.ReplaceWithBlanks = replaceWithBlanks;
            options.ResolveMethod = ResolveTokenMethod.Text;
            ResolveTokenResults results = this.ResolveTokens(options);

            return results.ResultText;
        }

        /// <summary>
        /// Convenience method for resolving tokens.
        /// </summary>
        /// <param name="activity">Context activity</param>
        /// <param name="text">The text to parse/resolve.</param>
        /// <param name="method">Resolve token method</param>
        /// <param name="replaceWithBlanks">True to replace any unknown token with an empty string; false leaves the unknown tokens alone.</param>
        /// <returns>Resutls of resolution.</returns>
        public ResolveTokenResults ResolveTokens(System.Workflow.ComponentModel.Activity activity, string text, ResolveTokenMethod method = ResolveTokenMethod.Text, bool replaceWithBlanks = true)
        {
            ResolveTokenOptions options = new ResolveTokenOptions();
            options.ContextActivity = activity;
            options.Text = text;
            options.ReplaceWithBlanks = replaceWithBlanks;
            options.ResolveMethod = method;
            ResolveTokenResults results = ResolveTokens(options);
            return results;
        }

        /// <summary>
        /// Resolves the given TokenMatch's to values. This can not fail. If a token name isn't found, it is left as is
        /// </summary>
        /// <param name="options"></param>
        /// <returns></returns>
        public ResolveTokenResults ResolveTokens(ResolveTokenOptions options)
        {
            ResolveTokenResults results = new ResolveTokenResults();
            try
            {
                if (options.ResolveMethod == ResolveTokenMethod.Text)
                    ResolveToText(options, results);
                else if (options.ResolveMethod == ResolveTokenMethod.ExpandedValue)
                    this.ResolveToValueOrText(options, results);
                else
                    ResolveToValue(options, results);
            }
            catch (Exception ex)
            {
                // Errors are collected on the results and never thrown, so the caller always
                // receives a results object.
                results.Errors.Add(ex);
            }
            return results;
        }

        /// <summary>
        /// Resolve to value or text.
        /// </summary>
        /// <param name="options"></param>
        /// <param name="results"></param>
        public void ResolveToValueOrText(ResolveTokenOptions options, ResolveTokenResults results)
        {
            string text = options.Text;
            List<TokenParserMatch> matches = TokenParser.RetrieveTokens(text);
            string resultText = null;
            object resultValue = null;

            if (matches.Count > 0)
            {
                ResolveTokenOptions localOptions = new ResolveTokenOptions();
                localOptions.ReplaceWithBlanks = false;
                localOptions.ContextActivity = options.ContextActivity;
                localOptions.Text = options.Text;
                localOptions.HtmlEncodeTokenValues = options.HtmlEncodeTokenValues;
                localOptions.TokensToNotReplaceWithBlank.UnionWith(options.TokensToNotReplaceWithBlank);
                localOptions.Flags = options.Flags;

                //if the text string has more than just a token, then return the full string including delmiters, etc
                bool hasTextOutsideOfToken = matches.Count > 1 || !matches[0].IsWholeString;

                // A lone token resolves by value so its type is kept. Any surrounding text forces
                // text resolution.
                localOptions.ResolveMethod = hasTextOutsideOfToken ? ResolveTokenMethod.Text : ResolveTokenMethod.Value;
                if (localOptions.ResolveMethod == ResolveTokenMethod.Value &&
                    matches[0].TokenName != null)
                {
                    object tempToken = null;

                    // check for Standard tokens?
                    // handle functions on tokens which are not standard tokens
                    if (matches[0].IsFunction ||
                        (this.standardTokens.TryGetValue(matches[0].TokenName.ToLowerInvariant(), out tempToken) &&
                        tempToken is TokenCallbackDelegate))
                    {
                        //  handle the special case of "Instance URL" dynamic token
                        if (!string.Equals(matches[0].TokenName.ToLowerInvariant(), "instance url", StringComparison.OrdinalIgnoreCase))
                        {
                            localOptions.Text = TokenParser.CreateToken(matches[0].TokenName, true, true);
                        }
                    }
                }

                // Go ahead and resolve.
                TokenParserMatch match = matches[0];
                ResolveTokenResults sub_results = this.ResolveTokens(localOptions);
                results.Errors.AddRange(sub_results.Errors);
                results.UnmatchedTokens.AddRange(sub_results.UnmatchedTokens);

                #region Indexing

                // If we have indexed tokens, we need to resolve the text within the brackets
                if (match.HasIndexTokens && !string.IsNullOrWhiteSpace(match.IndexText))
                {
                    ResolveTokenOptions indexOptions = new ResolveTokenOptions(match.IndexText, options.ContextActivity, true, ResolveTokenMethod.Text);
                    ResolveTokenResults indexResults = new ResolveTokenResults();
                    this.ResolveToText(indexOptions, indexResults);
                    match.SetIndexTextAfterTokenResolve(indexResults.ResultText);

                    // Check for an invalid value token index, track exception or warning
                    if (match.HasNumericIndexError && this.executionContext != null)
                    {
                        Exception ex = WER.NewInvalidOperationException(569, indexOptions.Text, match.IndexText);
                        this.executionContext.TrackData("{21}", ex); //Exception
                    }
                }
                #endregion Indexing

                // save in the token values collection.
                foreach (KeyValuePair<TokenParserMatch, object> kvp in sub_results.TokenValues)
                {
                    results.TokenValues.Add(kvp.Key, kvp.Value);
                }

                #region Text Resolution
                if (hasTextOutsideOfToken)
                {
                    // resolve the original to a text result which has the token
                    // values replaced in context with the original text
                    resultText = sub_results.ResultText;

                    // set this value as the result value manipulated below
                    // after a possible formatting on the value
                    resultValue = sub_results.ResultValue;
                }
                else
                {
                    if (sub_results.ResultValue != null)
                    {
                        if (match.IsFunction || match.IsRegExp || match.IsFormatted ||
                            (match.IsIndexed && match.IndexAsInterger == null))
                        {
                            #region Resolution Cases

                            Dictionary<string, Object> customTokens =
                                new Dictionary<string, Object>();

                            // A random key serves as a throwaway custom token name for the value.
                            // It cannot collide with a real token, and the value is fed back
                            // through the full formatting and function pipeline.
                            string valueKey = Guid.NewGuid().ToString();

                            localOptions.ResolveMethod = ResolveTokenMethod.Text;
                            localOptions.CustomTokens = customTokens;

                            if (match.IsIndexed ||
                                (match.IsFunction && TokenFunctionator.IsMultiToSingle(match)))
                            {
                                //---------------
                                // CASE:  Indexed tokens such as: [Document ID (0)]
                                // -or-
                                // Token expressions such as: [WORKFLOW Details.xml(COUNT)], 
                                // -or-
                                // Token expressions such as: [WORKFLOW Details.xml(MIN)], 
                                //---------------
                                //  Resolve results preserving original multi-value type but 
                                //  limited to index or single vale function such as COUNT
                                //---------------
                                localOptions.Text = TokenParser.CreateToken(
                                    valueKey,
                                    match.RegExpText,
                                    match.IndexText,
                                    match.FormatText,
                                    null,
                                    true,
                                    null,
                                    false,
                                    match.FunctionText,
                                    true);
                                customTokens[valueKey] = sub_results.ResultValue;
                                sub_results = this.ResolveTokens(localOptions);
                                resultValue = sub_results.ResultValue;
                                resultText = sub_results.ResultText;
                                // END CASE: Indexed tokens
                            }
                            else
                            {
                                //---------------
                                // CASE:  Non-Indexed tokens such as: [Document ID]
                                // -or-
                                // Token expressions such as: [WORKFLOW Details.xml]
                                //---------------
                                // Resolve single or multi token results to expanded result value(s)
                                //---------------

                                bool multivalueOperation = false;

                                // For multi-value operations the whole function chain runs here on
                                // the stored value. The function text is then left out of the
                                // per-value token, so the chain is not applied a second time to
                                // each element.
                                if (match.IsFunction && TokenFunctionator.IsMultivalueOperation(match))
                                {
                                    multivalueOperation = true;
                                    // -----------
                                    // Special case:  We don't want to perform these function operations below
                                    // such as this Multivalue FUNCTION: [WORKFLOW Details.xml.DISTINCT.COUNT]
                                    // Instead we will perform the function operation chain ourselves here and resolve the result.
                                    // This avoids an indexed expand which is not desirable.
                                    // ----------

                                    object v = null;
                                    var key = match.TokenName.ToLowerInvariant();
                                    if (
                                        (this.tokenMap != null && this.tokenMap.TokenValues.TryGetValue(key, out v)) ||
                                        (this.standardTokens != null && this.standardTokens.TryGetValue(key, out v))
                                       )
                                    {
                                        // Resolve the entire function here.
                                        TokenFunctionator fnctr = new WorkflowTokenFunctionator(this);
                                        TokenFunctionResult r = fnctr.TryRunFunction(match, v);
                                        sub_results.ResultValue = r.Result;
                                    }

                                    if (!match.IsRegExp && !match.IsFormatted)
                                    {
                                        // For non-format tokens with no REGEXP we want to preserve
                                        // indexed results encoding.
                                        localOptions.Flags |= ResolveTokenOptions.SpecialOptions.DoNotStripDelimiters;
                                    }
                                }
                                localOptions.Text = TokenParser.CreateToken(
                                    valueKey,
                                    match.RegExpText,
                                    null,
                                    match.FormatText,
                                    null,
                                    true,
                                    null,
                                    false,
                                    multivalueOperation ? null : match.FunctionText,
                                    true);
                                // Perform Index details for the token resolution here
                                List<Object> valueList = new List<object>();
                                List<Object> expanded_results = new List<object>();
                                sub_results.AddResultValuesToList(valueList, true);
                                // Each element is resolved separately under the same key. The
                                // result is a list with one formatted text per element, and the
                                // result text is emptied afterwards.
                                foreach (Object res in valueList)
                                {
                                    results.ExpandedValueResult = true;
                                    customTokens[valueKey] = res;
                                    sub_results = this.ResolveTokens(localOptions);
                                    expanded_results.Add(sub_results.ResultText);
                                    if (String.IsNullOrEmpty(resultText))
                                        resultText = sub_results.ResultText;
                                }
                                resultValue = expanded_results;
                                resultText = String.Empty;
                                // END CASE: Non-Indexed tokens
                            }
                            #endregion
                        }
                        else
                        {
                            if (match.IsIndexed && match.IndexAsInterger != null)
                            {
                                //------------
                                // CASE: [ValueToken (#)]
                                // -or-
                                // Token expressions such as: [WORKFLOW Details.xml (#)]
                                //------------
                                // Indexed to a single value within the returned multivalue result
                                //------------
                                int index = match.IndexAsInterger.Value;

                                List<Object> valueList = new List<object>();
                                sub_results.AddResultValuesToList(valueList, true);
                                if (valueList.Count > 0)
                                {
                                    // GetValueAtIndex treats the index as one-based and negative
                                    // as counting from the end.
                                    resultValue = GetValueAtIndex(valueList.ToArray(), ref index);
                                    resultText = Convert.ToString(resultValue);
                                }
                                // END CASE: [ValueToken (#)]
                            }
                            else
                            {
                                //------------
                                // CASE: [ValueToken (*)]
                                // -or-
                                // Token expressions such as: [WORKFLOW Details.xml (*)]
                                //------------

                                List<Object> valueList = new List<object>();
                                sub_results.AddResultValuesToList(valueList, true);
                                resultValue = valueList;
                                resultText = String.Empty;

                                // END CASE: [ValueToken (*)]
                            }

                        }
                    }
                }
                #endregion
            }
            else
            {
                //--------------
                // CASE: Single Token with No tokens inside just brackets eg. [Token]
                //--------------
                // With no TokenMatch's, simple resolve results to originally text with unescaping
                // of the text only
                // This checks and sets the result value accurately
                resultValue = text;
                if (!options.HasSpecialOption(ResolveTokenOptions.SpecialOptions.DoNotStripDelimiters))
                {
                    resultValue = ProcessEscapes(text, new HashSet<int>());
                }
                // END CASE: Single Token
                //---------------
            }

            #region setup results
            results.ResultValue = resultValue;
            #endregion setup results
        }

        /// <summary>
        /// Resolves tokens in the token function names in the given token if it is localized based on the system's culture.
        /// </summary>
        /// <param name="options"></param>
        /// <param name="firstMatch"></param>
        private void ResolveTokensInTokenFunctions(ResolveTokenOptions options, TokenParserMatch firstMatch)
        {
            ResolveTokenOptions functionOptions = null;
            ResolveTokenResults functionResults = null;

            // evaluate token functions in the token match
            foreach (TokenFunctionMatch function in firstMatch.TokenFunctions)
            {
                foreach (TokenFunctionParameter param in function.Arguments)
                {
                    functionOptions = new ResolveTokenOptions(
                        param.ParameterString,
                        options.ContextActivity,
                        true,
                        ResolveTokenMethod.Text);

                    functionResults = new ResolveTokenResults();
                    // Resolve to Text, will allow all the default mechanisms to work
                    this.ResolveToText(functionOptions, functionResults);

                    param.ParameterString = functionResults.ResultText;
                }
            }
        }

        /// <summary>
        /// Combines the activity name with the given token name following the pattern: "activityName_tokenName"
        /// </summary>
        public string FormatActivityToken(Activity activity, string tokenName)
        {
            // With a null activity or an empty name, the bare token name is used without a prefix.
            return activity == null ? tokenName : string.Format("{0}_{1}", activity.Name, tokenName);
        }

        public string FormatActivityToken(string activityName, string tokenName)
        {
            return string.IsNullOrEmpty(activityName) ? tokenName : string.Format("{0}_{1}", activityName, tokenName);
        }

        /// <summary>
        /// Sets the given activity name and token name to the token map. By default each token is
        /// prefixed with the activity name where it appears.
        /// </summary>
        public void SetTokenValue(Activity activity, string tokenName, Object value)
        {
            string absoluteTokenName = FormatActivityToken(activity, tokenName);
            SetTokenValue(absoluteTokenName, value);
        }

        /// <summary>
        /// Sets the given activity name and token name to the token map. By default each token is
        /// prefixed with the activity name where it appears.
        /// </summary>
        public void SetTokenValue(string tokenName, string activityName, Object value)
        {
            string absoluteTokenName = string.Format("{0}_{1}", activityName, tokenName);
            this.SetTokenValue(absoluteTokenName, value);
        }

        /// <summary>
        /// Token names are stored in lowercase, to match the lowercased lookups during resolution.
        /// A null name is ignored.
        /// </summary>
        public void SetTokenValue(string absoluteTokenName, Object value)
        {
            InitializeTokenMap();
            if (tokenMap != null)
            {
                if (absoluteTokenName != null)
                {
                    absoluteTokenName = absoluteTokenName.ToLowerInvariant();
                    this.tokenMap.TokenValues[absoluteTokenName] = value;
                }
            }
        }

        /// <summary>
        /// Sets the given value for the resource entry name. 
        /// Finds the activity name of the resource if it is not globally defined.
        /// </summary>
        public void SetTokenValue(System.Resources.ResourceManager resourceManager, string resourceName, Object value)
        {
            this.SetTokenValue(resourceManager, null, resourceName, value);
        }

        /// <summary>
        /// Sets the given value to the given resourceName. This supports multiple cultures and will set the value
        /// for the token name using each culture.
        /// </summary>
        public void SetTokenValue(System.Resources.ResourceManager resourceManager, Activity activity, string resourceName, Object value)
        {
            // Stores the value under the resource name in every installed culture, and then under
            // the current UI culture. Each is prefixed with the activity name and lowercased. A
            // culture that fails is skipped.
            InitializeTokenMap();
            if (tokenMap != null)
            {
                // The culture list is read from the root activity once and then cached. It is not
                // refreshed if the activity changes later.
                if (cultureList == null &&
                    rootActivity != null)
                {
                    Obnevio.Workflow.ComponentModel.CultureList clist =
                        (Obnevio.Workflow.ComponentModel.CultureList)rootActivity.GetValue(
                            CultureList.CultureListProperty);
                    if (clist != null)
                        cultureList = clist.InstalledCultures;
                }

                if (cultureList != null)
                {
                    foreach (string cname in cultureList)
                    {
                        try
                        {
                            CultureInfo culture = new CultureInfo(cname);
                            string str = resourceManager.GetString(resourceName, culture);
                            if(str == null)
                                str = resourceName;

                            string token = FormatActivityToken(activity, str);
                            if (token != null)
                            {
                                token = token.ToLowerInvariant();
                                tokenMap.TokenValues[token] = value;
                            }
                        }
                        catch
                        {
                            //swallow and continue
                        }
                    }
                }

                {
                    string str = resourceManager.GetString(resourceName);
                    if (str == null)
                        str = resourceName;

                    string token = FormatActivityToken(activity, str);
                    if (token != null)
                    {
                        token = token.ToLowerInvariant();
                        tokenMap.TokenValues[token] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the given callback delegate for the resource entry name. This is used to resolve standard tokens on demand.
        /// </summary>
        public void SetStandardToken(System.Resources.ResourceManager resourceManager, string resourceName, TokenCallbackDelegate callback)
        {
            if (standardTokens != null)
            {
                if (cultureList == null &&
                    rootActivity != null)
                {
                    cultureList = rootActivity.GetValue(
                            Obnevio.Workflow.ComponentModel.CultureList.CultureListProperty) as IEnumerable<string>;
                }

                if (cultureList != null)
                {
                    foreach (string cname in cultureList)
                    {
                        try
                        {
                            CultureInfo culture = new CultureInfo(cname);
                            string str = resourceManager.GetString(resourceName, culture);
                            if (str == null)
                                str = resourceName;
                            if (str != null)
                            {
                                str = str.ToLowerInvariant();
                                standardTokens[str] = callback;
                            }
                        }
                        catch (Exception ex)
                        { ExceptionHandler.DiagnosticException(ex); }
                    }
                }

                {
                    // The key is always lowercased when standard tokens are looked up. Because of
                    // that, the callback for the current culture is registered in lowercase too.
                    string str = resourceManager.GetString(resourceName);
                    if (str == null)
                        str = resourceName;
                    if (str != null)
                    {
                        str = str.ToLowerInvariant();
                    }

                    standardTokens[str] = callback;
                }
            }
        }

        /// <summary>
        /// Resolves to value then attempts to convert the result value back to text. This method is different from
        /// ResolveToText in that it assumes that the entire options.Text is JUST A SINGLE TOKEN!. No mixing allowed.
        /// </summary>
        /// <param name="options"></param>
        /// <param name="results"></param>
        public void ResolveToValue(ResolveTokenOptions options, ResolveTokenResults results)
        {
            string text = options.Text;

            bool resolvedToken = true;

            IDictionary<string, Object> customTokens = options.CustomTokens;
            if (customTokens != null)
            {
                Dictionary<string, Object> tmp =
                    new Dictionary<string, object>();

                // Keys are lowercased so custom tokens match case-insensitively, in the same way
                // as the lowercased match names.
                foreach (KeyValuePair<string, Object> kvp in customTokens)
                {
                    tmp[kvp.Key.ToLowerInvariant()] = kvp.Value;
                }

                customTokens = tmp;
            }

            resolvedToken = false;

            List<TokenParserMatch> matches = TokenParser.RetrieveTokens(text);
            // if there are no tokens, we can just leave
            if (matches.Count > 0)
            {
                foreach (TokenParserMatch match in matches)
                {
                    bool resolved = false;

                    string matchTokenName = match.TokenName.ToLowerInvariant();
                    Object matchTokenValue = null;

                    // the TokenUtility checks for bindingPath and returns an empty string if the match has a binding path
                    // instead of using TokenUtility.GetBindingPath(match) we are just getting the binding path manually to
                    // save time
                    string bindingPath = match.HasBinding ? match.BindingText : String.Empty;
                    // try to get the binding path from the BindingMap
                    if (String.IsNullOrEmpty(bindingPath) &&
                        this.bindingMap != null)
                    {
                        bindingMap.TryGetValue(matchTokenName, out bindingPath);
                    }

                    // first check the TokenMap for values
                    if (this.tokenMap != null && this.tokenMap.TokenValues.TryGetValue(matchTokenName, out matchTokenValue) ||
                        this.standardTokens != null && this.standardTokens.TryGetValue(matchTokenName, out matchTokenValue))
                    {
                        if (matchTokenValue is TokenCallbackDelegate)
                        {
                            TokenCallbackDelegate del = (TokenCallbackDelegate)matchTokenValue;
                            matchTokenValue = del(match);
                        }

                        resolved = true;
                    }
                    else
                    {
                        // then check custom tokens
                        if (customTokens != null && customTokens.ContainsKey(matchTokenName))
                        {
                            matchTokenValue = customTokens[matchTokenName];
                            resolved = true;
                        }
                        else if (!String.IsNullOrEmpty(bindingPath))
                        {
                            // The value returned from this function may be a string or a typed object
                            matchTokenValue = GetTokenValueFromBindingPath(options.ContextActivity, bindingPath, match, false, this, out resolvedToken);
                            if (resolvedToken)
                                resolved = true;
                        }
                    }

                    // check if not resolved
                    if (!resolved)
                    {
                        // Tokens listed as exempt are never counted as unmatched, and they always
                        // keep their delimited text.
                        bool doNotReplace = options.TokensToNotReplaceWithBlank.Contains(match.TokenName);

                        #region Unknown Token, track and add default value
                        // else track this token not resolved as an error if we are allowed.
                        if (this.executionContext != null && !doNotReplace && !options.HasSpecialOption(ResolveTokenOptions.SpecialOptions.ResolveForTracking) &&
                            options.HasSpecialOption(ResolveTokenOptions.SpecialOptions.WarnAboutMissingTokens))
                        {
                            Exception ex = WER.NewInvalidOperationException(511, match.TokenName);
                            // Track the exception
                            this.executionContext.TrackData("{21}", ex); //Exception
                        }
                        #endregion

                        if (!doNotReplace)
                        {
                            results.UnmatchedTokens.Add(match);
                        }

                        if (options.ReplaceWithBlanks && !doNotReplace)
                        {
                            results.TokenValues[match] = String.Empty;
                        }
                        else
                        {
                            // Add back the full token
                            results.TokenValues[match] = @match.DelimitedFullTokenName;
                        }
                    }
                    else
                    {
                        results.TokenValues[match] = matchTokenValue;
                    }
                    // accumulate the resolved boolean
                    resolvedToken |= resolved;
                }

                // create a safe-copy collection of matched text values
                List<Object> textValues =
                    new List<object>(results.TokenValues.Values);

                // A single token yields its value directly. Several tokens yield an array in the
                // order the dictionary returns them.
                if (textValues.Count == 1)
                {
                    results.ResultValue = textValues[0];
                }
                else
                {
                    results.ResultValue = textValues.ToArray();
                }
            }
            else
            {
                // no tokens to parse
                results.ResultValue = options.Text;
            }
        }

        /// <summary>
        /// Resolve to text, this is the standard technique that replaces the tokens within the text
        /// with their respective values.
        /// </summary>
        /// <param name="options"></param>
        /// <param name="results"></param>
        public void ResolveToText(ResolveTokenOptions options, ResolveTokenResults results)
        {
            HashSet<int> doubleSlashEscapeIndices = new HashSet<int>();
            bool containsBlankReplacement = false;

            string text = options.Text;

            //-------------
            // CASE: STRIP DELIMITERS ONLY, for inline evaluation this returns the Text String unchanged with no CHECK FOR TOKENS
            //--------------
            if (options.HasSpecialOption(ResolveTokenOptions.SpecialOptions.StripDelimitersOnly))
            {
                results.ResultText = ProcessEscapes(text, null);
                return;
            }
            // END CASE: StripDelimitersOnly
            //-------------

            bool resolvedToken = true;

            IDictionary<string, Object> customTokens = options.CustomTokens;
            if (customTokens != null)
            {
                Dictionary<string, Object> tmp =
                    new Dictionary<string, object>();

                foreach (KeyValuePair<string, Object> kvp in customTokens)
                {
                    tmp[kvp.Key.ToLowerInvariant()] = kvp.Value;
                }

                customTokens = tmp;
            }

            int iterations = 0;
            // Added 4-30-2007: Added a while loop and counter instead of having a single pass, this allows tokens which result
            // in a token that we will also resolve. The alternative is to have the user use runtime tokens which are verbose
            // syntatically.
            while (resolvedToken && iterations < 5)
            {
                resolvedToken = false;
                List<TokenParserMatch> matches = TokenParser.RetrieveTokens(text);
                // if there are no tokens, we can just leave
                if (matches.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();

                    int lastIndex = 0;
                    foreach (TokenParserMatch match in matches)
                    {
                        try
                        {
                            bool resolved = false;

                            string matchTokenName = match.TokenName.ToLowerInvariant();
                            string token_binding = match.HasBinding ? match.BindingText : string.Empty;
                            if (string.IsNullOrEmpty(token_binding) && this.bindingMap != null)
                                bindingMap.TryGetValue(matchTokenName, out token_binding);

                            string append_value = text.Substring(lastIndex, match.StartIndex - lastIndex);
                            sb.Append(append_value);

                            // set the index for the next iteration        
                            lastIndex = match.EndIndex + 1;

                            if ((append_value.Length > 1) && (append_value[append_value.Length - 1] == '/') && (append_value[append_value.Length - 2] == '/'))
                            {
                                // Records where in the output a "//" sits immediately before a
                                // token. ProcessEscapes uses these positions so that only such
                                // slashes collapse to one.
                                doubleSlashEscapeIndices.Add(sb.Length - 2);
                            }

                            #region indexing
                            // If we have indexed tokens, we need to resolve the text within the brackets
                            if (match.HasIndexTokens && !string.IsNullOrWhiteSpace(match.IndexText))
                            {
                                ResolveTokenOptions indexOptions = new ResolveTokenOptions(match.IndexText, options.ContextActivity, true, ResolveTokenMethod.Text);
                                ResolveTokenResults indexResults = new ResolveTokenResults();
                                this.ResolveToText(indexOptions, indexResults);
                                match.SetIndexTextAfterTokenResolve(indexResults.ResultText);

                                // Check for an invalid value token index, track exception or warning
                                if (match.HasNumericIndexError && this.executionContext != null)
                                {
                                    Exception ex = WER.NewInvalidOperationException(569, indexOptions.Text, match.IndexText);
                                    this.executionContext.TrackData("{21}", ex); //Exception
                                }
                            }
                            #endregion

                            string append_text = null;
                            Object matchTokenValue = null;

                            // first check the TokenMap for values
                            if (this.tokenMap != null && this.tokenMap.TokenValues.TryGetValue(matchTokenName, out matchTokenValue) ||
                                this.standardTokens != null && this.standardTokens.TryGetValue(matchTokenName, out matchTokenValue))
                            {
                                // When the token value is a callback delegate, we try to resolve the token on demand
                                string resolveTokenValue = String.Empty;
                                if (matchTokenValue is TokenCallbackDelegate)
                                {
                                    TokenCallbackDelegate del = (TokenCallbackDelegate)matchTokenValue;
                                    matchTokenValue = del(match);
                                }

                                // Added on 9-28-07, we now call GetTextByFormat of because this value may require a format
                                //  even though a PARSER format was not used...
                                if (matchTokenValue is IHasFormattedText)
                                {
                                    // Set the special text return based on options then token format.
                                    SpecialTextFormat special_text = options.ReplaceWithSpecialFormatWhenAvailable ?? SpecialTextFormat.RawText;
                                    // Try to set from the token format text, this can override options.
                                    if (!String.IsNullOrEmpty(match.FormatText))
                                        Enum.TryParse<SpecialTextFormat>(match.FormatText, true, out special_text);

                                    // Get the specal text value unless this is plain text, then don't.
                                    if (special_text != SpecialTextFormat.Plaintext)
                                        matchTokenValue = ((IHasFormattedText)matchTokenValue).GetTextByFormat(special_text);

                                    // Force HTML encode if asked, when during variable value replacement provide a formatting for it too
                                    if (special_text == SpecialTextFormat.Html && options.HtmlEncodeTokenValues)
                                    {
                                        match.FormatText = WorkflowTokenManager.HTMLEncodeFormat;
                                        match.IsFormatted = true;
                                    }
                                }

                                // Arrays are converted to string after the ConvertTokenValue operation. This is so that ([Match (*)]) will return a non-truncated value
                                // But, we will convert arrays back to text as a last step, this allows REGEXP operations to work on collections
                                // and also will allow us to convert collections back to text easier.
                                if (matchTokenValue != null)
                                {
                                    resolveTokenValue = ConvertTokenValue(match, matchTokenValue, this);
                                }
                                // save in the token values collection.
                                results.TokenValues[match] = matchTokenValue;
                                append_text = resolveTokenValue;
                                resolved = true;
                            }
                            else if (customTokens != null && customTokens.ContainsKey(matchTokenName))
                            {
                                matchTokenValue = customTokens[matchTokenName];
                                // save in the token values collection.
                                results.TokenValues[match] = matchTokenValue;
                                string resolveTokenValue = String.Empty;
                                if (matchTokenValue != null)
                                {
                                    resolveTokenValue = ConvertTokenValue(match, matchTokenValue, this);
                                }

                                append_text = resolveTokenValue;
                                resolved = true;
                            }
                            else if (!String.IsNullOrEmpty(token_binding))
                            {
                                bool bindingResolved;
                                string resolve_token = GetTokenValueFromBindingPath(options.ContextActivity, token_binding, match, true, this, out bindingResolved) as string;

                                if (bindingResolved)
                                {
                                    // save in the token values collection.
                                    results.TokenValues[match] = resolve_token;
                                    append_text = resolve_token;
                                    resolved = true;
                                }
                            }
                            if (!resolved)
                            {
                                // Unresolved tokens keep their full delimited text when blanks are
                                // off or the token is exempt. Otherwise append_text stays null and
                                // nothing is appended.
                                if (options.ReplaceWithBlanks == false || options.TokensToNotReplaceWithBlank.Contains(match.TokenName))
                                {
                                    // AppendLine the full token
                                    append_text = match.DelimitedFullTokenName;
                                }

                                bool doNotReplace = options.TokensToNotReplaceWithBlank.Contains(match.TokenName);

                                #region Unknown Token, track and add default value

                                // else track this token not resolved as an error if we are allowed.
                                if (this.executionContext != null && !doNotReplace && !options.HasSpecialOption(ResolveTokenOptions.SpecialOptions.ResolveForTracking) && options.HasSpecialOption(ResolveTokenOptions.SpecialOptions.WarnAboutMissingTokens))
                                {
                                    Exception ex = WER.NewInvalidOperationException(511, match.TokenName);
                                    // Track the exception
                                    this.executionContext.TrackData("{21}", ex); //Exception
                                }

                                #endregion

                                results.UnmatchedTokens.Add(match);
                            }
                            else
                            {
                                if (match.IsFormatted)
                                {
                                    string formattedValue = String.Empty;
                                    TokenFormatter encoder = TokenFormatter.DefaultFormatter;

                                    // Special encoder is %(VALUE|$NULL:/path/to/file.xml$)%
                                    // If value is empty it will become $NULL
                                    if (!String.Equals(match.FormatText, WorkflowTokenManager.NULLEncodeFormat) &&
                                        encoder.TryFormatValue(match, append_text, match.FormatText, out formattedValue))
                                    {
                                        append_text = formattedValue;
                                    }
                                }

                                if (match.IsRegExp)
                                {
                                    // This simply regular expression matching will be done after encoding
                                    append_text = ProcessRegExp(match.RegExpText, append_text);

                                    // Do not strip delimiters if effected by a REGEXP operation!
                                    if (append_text != null && append_text.Contains("/"))
                                    {
                                        // Setting this changes the caller's options object. Later
                                        // tokens in the same text, and the final escape pass, then
                                        // keep their slashes.
                                        options.SetSpecialOption(ResolveTokenOptions.SpecialOptions.DoNotStripDelimiters, true);
                                    }
                                }
                            }

                            resolvedToken |= resolved;
                            // HtmlEncodeTokenValues inverts the per-token choice. With that option
                            // set, a token formatted HTML is not encoded and every other token is.
                            bool htmlEncode = match.IsFormatted && String.Equals(match.FormatText, WorkflowTokenManager.HTMLEncodeFormat, StringComparison.OrdinalIgnoreCase);
                            if (options.HtmlEncodeTokenValues)
                                htmlEncode = !htmlEncode;

                            if (!String.IsNullOrEmpty(append_text))
                            {
                                if (htmlEncode)
                                {
                                    append_text = WebUtility.HtmlEncode(append_text);
                                }
                            }
                            // If any token used the NULL format and the final text is blank, the
                            // result becomes null rather than an empty string. This lets a chain
                            // of such tokens signal "no value".
                            containsBlankReplacement = containsBlankReplacement ||
                                (match.IsFormatted && String.Equals(match.FormatText, WorkflowTokenManager.NULLEncodeFormat, StringComparison.OrdinalIgnoreCase));

                            results.TokenValues[match] = append_text;

                            sb.Append(append_text);
                        }
                        catch (Exception ex)
                        {
                            ex.Data["Text"] = options.Text;
                            ex.Data["Token"] = match.DelimitedFullTokenName;
                            results.Errors.Add(ex);
                            if (options.ContextActivity != null)
                            {
                                WfLog.HandleActivityWarning(ex);
                                ex.Data["Activity"] = options.ContextActivity.Name;
                                ex.Data["Workflow"] = this.rootActivity != null ? rootActivity.Name : string.Empty;
                                ex.Data["InstanceID"] = WorkflowEnvironment.WorkflowInstanceId.ToString();
                            }
                            else
                                ExceptionHandler.DiagnosticException(ex);

                            // After an exception, the token is written back only when blanks are
                            // off. With blanks on, the failed token simply disappears from the
                            // output.
                            if (options.ReplaceWithBlanks == false)
                            {
                                sb.Append(match.DelimitedFullTokenName);
                            }
                        }
                    }

                    string lastString = text.Substring(lastIndex, text.Length - lastIndex);
                    sb.Append(lastString);

                    text = sb.ToString();
                    // The iteration count only increases when tokens were found. When text has no
                    // tokens, resolvedToken stays false, and that is what ends the loop.
                    iterations++;
                }
            }

            // save it
            results.ResultText = text;

            // check for explicit delimiter stripping
            if (!options.HasSpecialOption(ResolveTokenOptions.SpecialOptions.DoNotStripDelimiters))
            {
                results.ResultText = ProcessEscapes(results.ResultText, doubleSlashEscapeIndices);
            }

            if (containsBlankReplacement && string.IsNullOrWhiteSpace(results.ResultText))
            {
                results.ResultText = null;
            }
        }

        /// <summary>
        /// Uses the map stored on the root activity when there is one. Otherwise it creates a new
        /// map and attaches it, so that every manager on the same workflow shares one map. Standard
        /// tokens are registered only when the map is first created.
        /// </summary>
        protected virtual void InitializeTokenMap()
        {
            if (this.tokenMap == null)
            {
                if (this.rootActivity != null)
                {
                    this.tokenMap = this.rootActivity.GetValue(TokenMap.TokenMapProperty) as TokenMap;
                }

                if (this.tokenMap == null)
                {
                    this.tokenMap = new TokenMap();
                    if (this.rootActivity != null)
                    {
                        this.rootActivity.SetValue(
                            TokenMap.TokenMapProperty,
                            this.tokenMap);
                    }
                }

                InitializeStandardTokens();
            }
        }

        protected virtual void InitializeStandardTokens()
        {
            // The date, time and datetime callbacks are added only when the token map holds no
            // value under the date token name. The instance URL callback is checked in the same
            // way.
            if (!this.tokenMap.TokenValues.ContainsKey(Resources.DateToken))
            {
                this.SetStandardToken(
                    Resources.ResourceManager,
                    "DateToken",
                    this.ResolveDateToken);

                this.SetStandardToken(
                    Resources.ResourceManager,
                    "TimeToken",
                    this.ResolveTimeToken);

                this.SetStandardToken(
                    Resources.ResourceManager,
                    "DateTimeToken",
                    this.ResolveDateTimeToken);
            }
            if (!this.tokenMap.TokenValues.ContainsKey(CommonWorkflowTokens.InstanceURL))
            {
                // THIS IS NOT A COMMON STANDARD TOKEN, it is based on the host assembly where the activity is going to run
                this.SetStandardToken(
                    CommonWorkflowTokens.ResourceManager,
                    "InstanceURL",
                    this.ResolveInstanceURL);
            }
        }

        protected virtual void InitializeBindingMap()
        {
            // The updated binding map is preferred over the original binding map.
            if (bindingMap == null && rootActivity != null)
            {
                bindingMap = (TokenBindingMap)
                    rootActivity.GetValue(
                        Obnevio.Workflow.ComponentModel.TokenBindingMap.UpdatedTokenBindingMapProperty);

                if (bindingMap == null)
                    bindingMap = rootActivity.GetValue(
                        Obnevio.Workflow.ComponentModel.TokenBindingMap.TokenBindingMapProperty) as TokenBindingMap;
            }
        }

        protected virtual Object ResolveDateToken(TokenParserMatch token)
        {
            string resolvedDate;

            // These tokens can be formatted, for instance:
            // [^hour,date(hh)^] would output: 11   OR  [^date,string(dddd, MMMM dd)^] would output:  Thusday September 09

            if (token.IsFormatted)
            {
                // The date tokens apply their own format and then clear it from the match. This
                // stops the general formatter from formatting the result again.
                resolvedDate = DateTime.Now.ToString(token.FormatText);
                token.FormatText = string.Empty;
                token.IsFormatted = false;
                token.FormatStartIndex = -1;
                token.FormatEndIndex = -1;
                return resolvedDate;
            }

            // return the shortdatestring
            return DateTime.Now.Date.ToShortDateString();
        }

        protected virtual Object ResolveDateTimeToken(TokenParserMatch token)
        {
            if (token.IsFormatted)
            {
                string resolvedTimeToken = string.Empty;
                resolvedTimeToken = DateTime.Now.ToString(token.FormatText);
                token.FormatText = string.Empty;
                token.IsFormatted = false;
                token.FormatStartIndex = -1;
                token.FormatEndIndex = -1;
                return resolvedTimeToken;
            }

            // return the string.
            return DateTime.Now.ToString();
        }

        protected virtual Object ResolveInstanceURL(TokenParserMatch token)
        {
            // Without a ResolveUnknownToken handler, the instance URL token resolves to an empty
            // string.
            if (ResolveUnknownToken == null)
            {
                return string.Empty;
            }

            // default
            string resolveToken = "InstanceURL";
            // support for legacy token syntax
            if (token.FormatText != null &&
                    token.IsFormatted)
            {
                switch (token.FormatText.ToLowerInvariant())
                {
                    case "bp":
                        resolveToken = "BPInstanceURL";
                        break;

                    case "bpfullscreen":
                        resolveToken = "BPFullScreenInstanceURL";
                        break;

                    case "workflow":
                        resolveToken = "Workflow";
                        break;

                    case "bpworkflow":
                        resolveToken = "BPWorkflow";
                        break;

                    case "bpworkflowfullscreen":
                        resolveToken = "BPFullScreenWorkflow";
                        break;
                }
            }
            return ResolveUnknownToken(token, resolveToken, this.executionContext, this.rootActivity);
        }

        protected virtual Object ResolveTimeToken(TokenParserMatch token)
        {
            if (token.IsFormatted)
            {
                string resolvedTimeToken = string.Empty;
                resolvedTimeToken =
                    DateTime.Now.ToString(token.FormatText);

                token.FormatText = string.Empty;
                token.IsFormatted = false;
                token.FormatStartIndex = -1;
                token.FormatEndIndex = -1;
                return resolvedTimeToken;
            }

            // return the shorttimestring
            return DateTime.Now.ToShortTimeString();
        }

        // implementation methods
        private static string GetTokenValueFromBindingPath(System.Workflow.ComponentModel.Activity activity, string bindingPath, TokenParserMatch match, WorkflowTokenManager tokenManager)
        {
            bool success = false;
            return GetTokenValueFromBindingPath(activity, bindingPath, match, true, tokenManager, out success) as string;
        }

        /// <summary>
        /// Gets the value from the binding path by going through the activity map.
        /// </summary>
        /// <param name="activity"></param>
        /// <param name="bindingPath"></param>
        /// <param name="success"></param>
        /// <returns></returns>
        private static object GetTokenValueFromBindingPath(System.Workflow.ComponentModel.Activity activity, string bindingPath, TokenParserMatch match, bool convertToString, WorkflowTokenManager instance, out bool success)
        {
            // A binding path that cannot be used, or a missing context activity, produces null
            // with success false.
            RuntimeTokenBindingPath binding = new RuntimeTokenBindingPath(bindingPath);

            if (!binding.IsValid || activity == null)
            {
                // return null, since a binding path for this activity could not be found
                success = false;
                return null;
            }

            // try to get the activity by its name.
            System.Workflow.ComponentModel.Activity other_activity = GetActivityByName(activity, binding.ActivityName);

            // check for custom tokens
            if (other_activity is ICustomTokenActivity)
            {
                ICustomTokenActivity custom_activity =
                    (ICustomTokenActivity)other_activity;

                // A custom activity can redirect the binding path. When it does not, the activity
                // supplies the value itself, but only after it has left the Initialized state.
                if (custom_activity.ModifyBindingPath(match, binding))
                {
                    other_activity = GetActivityByName(activity, binding.ActivityName);
                }
                else if (other_activity.ExecutionStatus != ActivityExecutionStatus.Initialized)
                {
                    object value = null;
                    if (custom_activity.TryGetTokenValue(match, out value))
                    {
                        success = true;
                        return ConvertTokenValue(match, value, convertToString, instance);
                    }

                    success = false;
                    return null;
                }
            }

            // if this activity has run then a token value is ready
            if (other_activity != null &&
                other_activity.ExecutionStatus != ActivityExecutionStatus.Initialized)
            {
                object value = binding.GetValue(other_activity);

                if (value != null)
                {
                    // token value is ready
                    success = true;
                    return ConvertTokenValue(match, value, convertToString, instance);
                }
            }

            // just return nothing if there is a problem.
            success = false;
            return null;
        }

        public static string StripDelimiters(string value)
        {
            return ProcessEscapes(value, new HashSet<int>());
        }

        /// <summary>
        /// Removes escape slashes in place. "/%(" loses its slash so a literal token opener
        /// survives, and "//%(" becomes "/%(". After each removal the recorded double-slash
        /// positions are shifted so they still line up with the shortened string.
        /// </summary>
        private static string ProcessEscapes(string value, HashSet<int> doubleSlashEscapeIndices)
        {
            if (String.IsNullOrEmpty(value))
                return value;

            // Double-slash collapsing is allowed only when the caller supplied at least one
            // recorded position. StripDelimiters passes an empty set, so it never collapses "//".
            bool doStringProcessing = doubleSlashEscapeIndices != null && doubleSlashEscapeIndices.Count > 0;

            int escapeLength = 0;

            // The "//%(" pass must run before the "/%(" pass. Otherwise the single-slash pass
            // would match inside "//%(" and strip the wrong slash.
            int slashEscape = value.IndexOf("//%(");
            while (slashEscape != -1)
            {
                value = value.Substring(0, slashEscape) + value.Substring(slashEscape + 1);
                slashEscape = value.IndexOf("//%(", slashEscape);
                doubleSlashEscapeIndices = AdjustDoubleSlashIndices(doubleSlashEscapeIndices, slashEscape);
            }

            slashEscape = value.IndexOf("/%(");
            while (slashEscape != -1)
            {
                value = value.Substring(0, slashEscape) + value.Substring(slashEscape + 1);
                slashEscape = value.IndexOf("/%(", slashEscape);
                doubleSlashEscapeIndices = AdjustDoubleSlashIndices(doubleSlashEscapeIndices, slashEscape);
            }

            try
            {
                int doubleSlash = value.IndexOf("//");
                if (doubleSlash != -1)
                {
                    if (doStringProcessing && doubleSlashEscapeIndices != null && PerformDoubleForwardSlashEscapeProcessing)
                    {
                        int lastInstance;
                        while (doubleSlash != -1)
                        {
                            lastInstance = doubleSlash;
                            if (PerformUrlSchemeEscapeProtection)
                            {
                                int leftIndex = doubleSlash - 1;
                                int schemeLength = 3;
                                int rightIndex = leftIndex + schemeLength;
                                if (leftIndex >= 0 && rightIndex < value.Length && String.Equals("://", value.Substring(leftIndex, schemeLength)))
                                {
                                    doubleSlash = value.IndexOf("//", rightIndex);
                                    if (lastInstance != doubleSlash)
                                    {
                                        continue;
                                    }
                                    break;
                                }
                            }

                            // Only a "//" whose position was recorded in ResolveToText collapses
                            // to "/". Slashes that come from resolved token values are left as
                            // they are.
                            if (doubleSlashEscapeIndices.Contains(doubleSlash + escapeLength))
                            {
                                value = value.Substring(0, doubleSlash) + value.Substring(doubleSlash + 1);
                                doubleSlash = value.IndexOf("//", doubleSlash + 1);
                                doubleSlashEscapeIndices = AdjustDoubleSlashIndices(doubleSlashEscapeIndices, doubleSlash);
                            }
                            // If the search position did not move, the loop stops here. This
                            // prevents an endless loop when the current "//" is not a recorded
                            // escape.
                            if (lastInstance == doubleSlash)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.DiagnosticException(ex);
            }
            return value;
        }

        /// <summary>
        /// Returns a new set in which every position after the removed character is reduced by one.
        /// For example, {5, 12} with index 8 becomes {5, 11}. A null set stays null.
        /// </summary>
        private static HashSet<int> AdjustDoubleSlashIndices(HashSet<int> doubleSlashEscapeIndices, int index)
        {
            if (doubleSlashEscapeIndices == null)
                return null;

            HashSet<int> newDoubleSlashIndices = new HashSet<int>();
            foreach (int i in doubleSlashEscapeIndices)
            {
                if (index < i)
                {
                    newDoubleSlashIndices.Add(i - 1);
                }
                else
                {
                    newDoubleSlashIndices.Add(i);
                }
            }
            doubleSlashEscapeIndices = newDoubleSlashIndices;
            return doubleSlashEscapeIndices;
        }



        private static string ConvertTokenValue(TokenParserMatch tokenMatch, Object tokenValue, WorkflowTokenManager tokenManager)
        {
            return ConvertTokenValue(tokenMatch, tokenValue, true, tokenManager) as string;
        }

        private static object ConvertTokenValue(TokenParserMatch tokenMatch, Object tokenValue, bool convertToString, WorkflowTokenManager tokenManager)
        {
            object functionResult = null;

            if (tokenValue == null)
            {
                return null;
            }

            TypeConverter converter = TypeDescriptor.GetConverter(tokenValue);

            // Adding support for ICollection, we need to turn non-convertable collections
            // into arrays so that we can do special collection conversions as we continue..
            if (converter == null && tokenValue is ICollection)
            {
                System.Collections.ArrayList tmpValueArray =
                    new System.Collections.ArrayList(tokenValue as ICollection);

                tokenValue = tmpValueArray.ToArray();
            }

            // if this is a function, run the function chain before continuing
            if (tokenMatch != null && tokenMatch.IsFunction)
            {
                // run the function chain over the token value as the context
                var functionator = tokenManager.functionator;
                // The function chain runs on the raw value before any string conversion. The
                // converter is then refreshed, because the result may be of a different type.
                TokenFunctionResult result = functionator.TryRunFunction(tokenMatch, tokenValue);

                // set the converted value
                functionResult = result.Result;
                tokenValue = functionResult;

                // refresh te converter based on the functionated value
                converter = TypeDescriptor.GetConverter(tokenValue);
                if (converter == null && tokenValue is ICollection)
                {
                    System.Collections.ArrayList tmpValueArray =
                        new System.Collections.ArrayList(tokenValue as ICollection);

                    tokenValue = tmpValueArray.ToArray();
                }

                // handle errors from the function chaing and
                // warn the client about errors
                if (result != null &&
                    result.Errors != null &&
                    result.Errors.Count > 0)
                {
                    HandleTokenFunctionErrors(tokenMatch, tokenValue, tokenManager, result);
                }
            }

            // Typed callers get the function result when there is one, and the original value
            // otherwise. No string conversion is done.
            if (!convertToString)
            {
                // special return the converted function result when it has been returned
                if (functionResult != null)
                {
                    return functionResult;
                }

                // just return the value so it retains the original type
                return tokenValue;
            }

            // Support for resolving token values when they are an array object
            if (converter is System.ComponentModel.ArrayConverter || tokenValue is Array)
            {
                Array valueArray = tokenValue as Array;
                // early out if there are no values
                if (valueArray == null || tokenMatch == null || valueArray.Length == 0)
                {
                    if (convertToString &&
                        functionResult == null)
                    {
                        // return a blank string instead of null
                        functionResult = String.Empty;
                    }

                    return functionResult;
                }

                return ConvertTokenValue(tokenMatch, convertToString, valueArray, tokenManager);
            }
            else if (converter is System.ComponentModel.CollectionConverter &&
                        tokenValue is ICollection)
            {
                ICollection valueArray = tokenValue as ICollection;
                // early out if there are no values
                if (valueArray == null || tokenMatch == null || valueArray.Count == 0)
                {
                    if (convertToString &&
                        functionResult == null)
                    {
                        // return a blank string instead of null
                        functionResult = String.Empty;
                    }

                    return functionResult;
                }

                Object[] valueList = new Object[valueArray.Count];
                valueArray.CopyTo(valueList, 0);

                return ConvertTokenValue(tokenMatch, convertToString, valueList, tokenManager);
            }

            // Custom conversion from DateTime and TimeSpan
            if (tokenValue is DateTime && tokenMatch != null && tokenMatch.IsFormatted)
            {
                try
                {
                    // Check for NULL format text, this was causing problems with formats that were
                    // using the NULL format for doing conditional chain processing..
                    string tokenFormat = tokenMatch.FormatText.Replace(WorkflowTokenManager.NULLEncodeFormat, string.Empty);

                    // Case: [Date (NULL)] should not result in date string
                    tokenMatch.IsFormatted = false;
                    if (!string.IsNullOrEmpty(tokenFormat))
                    {
                        functionResult =
                            ((DateTime)tokenValue).ToString(tokenMatch.FormatText);
                    }
                    else
                    {
                        // Case: [DateVariable] should not result in null reference exception we follow this
                        // new new code path to trucate invalid formats after function chain operations.
                        if (converter != null && converter.CanConvertTo(typeof(string)))
                        {
                            functionResult =
                                converter.ConvertTo(
                                    tokenValue,
                                    typeof(string)) as string;
                        }
                        else
                        {
                            // last ditch effort after we repeatedly attempted...
                            functionResult = tokenValue.ToString();
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.DiagnosticException(ex);
                    functionResult = tokenValue.ToString();
                }
            }
            else if (tokenValue is TimeSpan && tokenMatch != null && !tokenMatch.IsFormatted)
            {
                // A TimeSpan without a format becomes a long readable string. Formatted TimeSpans
                // go through the type converter instead.
                return CommonWorkflowSR.Convert.ConvertTimeSpanToLongString((TimeSpan)tokenValue, 3, false);
            }
            else if (converter != null && converter.CanConvertTo(typeof(string)))
            {
                return converter.ConvertTo(tokenValue, typeof(string)) as string;
            }
            else if (tokenValue != null)
            {
                // last ditch effort after we repeatedly attempted...
                return tokenValue.ToString();
            }
            else
            {
                return functionResult;
            }

            return functionResult;
        }

        private static object ConvertTokenValue(TokenParserMatch tokenMatch, bool convertToString, Array valueArray, WorkflowTokenManager tokenManager)
        {
            // Without the "all" index, a single element is picked. An index that is missing or
            // does not parse as a number becomes 1 here, which means the first element.
            if (!tokenMatch.IsAllIndex)
            {
                int index = 1;
                if (!string.IsNullOrEmpty(tokenMatch.IndexText))
                {
                    Int32.TryParse(tokenMatch.IndexText, out index);
                }
                else
                {
                    // index is one based to user value
                    // this works fine even if negative...
                    index = 1;
                }

                object o = GetValueAtIndex(valueArray, ref index);
                return ConvertTokenValue(null, o, convertToString, tokenManager);
            }
            else
            {
                object tokenValue = null;
                StringBuilder stringBuilder = new StringBuilder();

                // When no join text is given, values are joined with a newline. This default is
                // written back into the match.
                if (String.IsNullOrEmpty(tokenMatch.IsAllIndexJoinChar))
                {
                    // use the default new line character for all index value replacement
                    tokenMatch.IsAllIndexJoinChar = Environment.NewLine;
                }

                for (int i = 0; i < valueArray.Length; i++)
                {
                    tokenValue = valueArray.GetValue(i);
                    string done = ConvertTokenValue(null, tokenValue, tokenManager);

                    stringBuilder.Append(done);
                    if (i != valueArray.Length - 1)
                    {
                        stringBuilder.Append(tokenMatch.IsAllIndexJoinChar);
                    }
                }
                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Converts a one-based user index to a zero-based position. Negative values count from the
        /// end, zero means the first element, and values past the end clamp to the last element.
        /// For length 4: 2 gives element 1, -1 gives element 3, 9 gives element 3. An empty array
        /// gives null.
        /// </summary>
        private static object GetValueAtIndex(Array valueArray, ref int index)
        {
            // handles the builtin word index
            bool isFromEnd = index < 0;
            index = Math.Abs(index);
            index = index - 1;
            object tokenValue = null;

            if (index < 0)
            {
                // set to the first element
                index = 0;
            }
            if (index >= valueArray.Length)
            {
                if (valueArray.Length == 0)
                {
                    tokenValue = null;
                }
                else
                {
                    // set to the last element
                    if (isFromEnd)
                    {
                        // when we are passing in the index === -1 (begin symbol)
                        // then it means the first element of the list, this turns out to be 0 after
                        // the decrement
                        tokenValue = valueArray.GetValue(0);
                    }
                    else
                    {
                        tokenValue = valueArray.GetValue(valueArray.Length - 1);
                    }
                }
            }
            else
            {
                if (isFromEnd)
                {
                    // For a from-end index, -1 becomes index 0 after the decrement, and so the
                    // last element is at Length - 0 - 1.
                    tokenValue = valueArray.GetValue(valueArray.Length - index - 1);
                }
                else
                {
                    tokenValue = valueArray.GetValue(index);
                }
            }

            return tokenValue;
        }

        private static string ProcessRegExp(string regexp, string tokenValue)
        {
            return RegExUtility.Extract(tokenValue, regexp, false);
        }

        private static System.Workflow.ComponentModel.Activity GetActivityByName(System.Workflow.ComponentModel.Activity activity, string activityName)
        {
            // Searches the composite activity first, including nested children, and then walks up
            // through the parents. The match found closest to the starting activity wins.
            if (activity is System.Workflow.ComponentModel.CompositeActivity == true)
            {
                // first try to find the activity in a search
                System.Workflow.ComponentModel.CompositeActivity composite = activity as System.Workflow.ComponentModel.CompositeActivity;
                System.Workflow.ComponentModel.Activity other = composite.GetActivityByName(activityName, true);
                if (other != null)
                {
                    return other;
                }
            }

            if (activity.Parent != null)
            {
                return GetActivityByName(activity.Parent, activityName);
            }

            return null;
        }

        public void TrackTokenManager(ActivityExecutionContext executionContext)
        {
            foreach (string key in this.StandardTokens.Keys)
            {
                string token = TokenParser.CreateToken(key);
                this.TrackTokenValue(executionContext, key, token);
            }
            foreach (string key in this.TokenMap.TokenValues.Keys)
            {
                string token = TokenParser.CreateToken(key);
                this.TrackTokenValue(executionContext, key, token);
            }
            if (this.BindingMap != null)
            {
                foreach (string key in this.BindingMap.Keys)
                {
                    string token = TokenParser.CreateToken(key);
                    this.TrackTokenValue(executionContext, key, token);
                }
            }
        }

        public void TrackTokenManager(Activity rootActivity, Action<string, Object> trackMethod)
        {
            foreach (string key in this.StandardTokens.Keys)
            {
                string token = TokenParser.CreateToken(key);
                this.TrackTokenValue(rootActivity, trackMethod, key, token);
            }
            foreach (string key in this.TokenMap.TokenValues.Keys)
            {
                string token = TokenParser.CreateToken(key);
                this.TrackTokenValue(rootActivity, trackMethod, key, token);
            }
            if (this.BindingMap != null)
            {
                foreach (string key in this.BindingMap.Keys)
                {
                    string token = TokenParser.CreateToken(key);
                    this.TrackTokenValue(rootActivity, trackMethod, key, token);
                }
            }
        }

        public void TrackTokenValue(ActivityExecutionContext context, string tokenName, string resolveValue, bool trackProblems = false)
        {
            TrackTokenValue(context.Activity, context.TrackData, tokenName, resolveValue, trackProblems);
        }
        public void TrackTokenValue(Activity contextActivity, Action<string, Object> trackMethod, string tokenName, string resolveValue, bool trackProblems = false)
        {
            try
            {
                ResolveTokenOptions options = new ResolveTokenOptions();
                options.ContextActivity = contextActivity;
                options.Text = resolveValue;
                options.ReplaceWithBlanks = true;
                options.ResolveMethod = ResolveTokenMethod.ExpandedValue;
                options.SetSpecialOption(ResolveTokenOptions.SpecialOptions.ResolveForTracking, true);
                ResolveTokenResults results = this.ResolveTokens(options);

                List<object> expandedValues = new List<object>();
                results.AddResultValuesToList(expandedValues, true);

                StringBuilder sb = new StringBuilder();

                // Nothing is tracked when any token in the text remained unresolved.
                if (results.UnmatchedTokens.Count == 0)
                {
                    int expandedValuesTracked = 0;
                    bool truncated = false;

                    for (int i = 0; i < expandedValues.Count; i++)
                    {
                        string value = Convert.ToString(expandedValues[i]);
                        if (value == null) value = string.Empty;

                        if (value != null)
                        {
                            // Tracked text is capped at 3700 characters. Each value uses the
                            // remaining space minus a newline. The first value that does not fit
                            // is cut to that space, and the loop stops there.
                            int space = 3700 - sb.Length - Environment.NewLine.Length;
                            if (space <= 0)
                            {
                                truncated = true;
                                break;
                            }
                            if (value.Length > space)
                            {
                                try
                                {
                                    value = value.Substring(0, space);
                                    expandedValuesTracked++;
                                    truncated = true;
                                }
                                catch (ArgumentOutOfRangeException ex)
                                {
                                    ex.Data["Space"] = space;
                                    ex.Data["LineLength"] = value.Length;
                                    ex.Data["TrackLength"] = sb.Length;
                                    WfLog.Trace(ex);
                                }

                                sb.Append(value);
                                break;
                            }
                            expandedValuesTracked++;
                            if (i != expandedValues.Count - 1)
                            {
                                sb.AppendLine(value);
                            }
                            else
                            {
                                sb.Append(value);
                            }
                        }
                    }

                    string tokValue = sb.ToString();
                    int expandedValuesRemaining = expandedValues.Count - expandedValuesTracked;
                    if (truncated && expandedValuesRemaining > 0)
                    {
                        string custom_message =
                            string.Format(
                                Resources.TokenValuesTruncated,
                                expandedValues.Count - expandedValuesTracked);

                        // When values were dropped, the text is cut further to make room for the
                        // newline and the truncation message. The message reports how many values
                        // were not tracked, and the total stays within 3700.
                        int maxLength = 3700 -
                            (custom_message.Length + Environment.NewLine.Length + 3);

                        if (tokValue.Length > maxLength)
                        {
                            tokValue = tokValue.Substring(0, maxLength);
                        }
                        tokValue = String.Format("{0}{1}{2}", tokValue, Environment.NewLine, custom_message);
                    }

                    trackMethod(
                    "{30}",
                    new Pair<string, string>(tokenName, tokValue));
                }
            }
            catch (Exception ex)
            {
                // Tracking failures are reported only when the caller asks for it. Otherwise they
                // are ignored.
                if (trackProblems)
                    trackMethod("{21}", ex); //Exception
            }
        }

        /// <summary>
        /// Sets the localized values of the given resource tokens mapped to the given entry name table for resolution
        /// by the workflow engine. The tokens are set using each installed culture for a workflow.
        /// </summary>
        public static void SetLocalizedTokensToCustomTokenMap(Activity activity, System.Resources.ResourceManager resourceManager, string tokenResourceName, object value, Dictionary<string, object> entryTokens)
        {
            System.Workflow.ComponentModel.Activity rootActivity =
                  ActivityUtils.GetRootActivity(activity);

            HashSet<string> cultures = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            if (rootActivity != null)
            {
                Obnevio.Workflow.ComponentModel.CultureList clist =
                    (Obnevio.Workflow.ComponentModel.CultureList)rootActivity.GetValue(
                        CultureList.CultureListProperty);
                if (clist != null)
                {
                    clist = clist.InstalledCultures;
                    if (clist != null)
                        cultures.UnionWith(clist);
                }
            }

            if (cultures != null)
            {
                foreach (string cname in cultures)
                {
                    try
                    {
                        CultureInfo culture = new CultureInfo(cname);
                        string str = resourceManager.GetString(tokenResourceName, culture);
                        if (str == null) str = tokenResourceName;
                        entryTokens[str] = value;
                    }
                    catch (Exception ex)
                    {
                        WfLog.Trace(ex);
                    }
                }
            }

            // The key for the current culture is added last. This key is not replaced by the
            // resource name when the lookup returns nothing.
            entryTokens[resourceManager.GetString(tokenResourceName)] = value;
        }

        #region Diagnostic Code

        /// <summary>
        /// Handle error reporting from the token function chaining below.
        /// Capture diagnostic contextual information where possible to help determine
        /// context in Trace log.
        /// </summary>
        /// <param name="tokenMatch"></param>
        private static void HandleTokenFunctionErrors(TokenParserMatch tokenMatch, object tokenValue, WorkflowTokenManager tokenManager, TokenFunctionResult functionResult)
        {
            try
            {
                foreach (string error in functionResult.Errors)
                {
                    Exception ex = new Exception(error);
                    if (tokenMatch != null)
                    {
                        ex.Data["TokenName"] = tokenMatch.DelimitedFullTokenName;
                    }
                    ex.Data["TokenValue"] = Convert.ToString(tokenValue);

                    if (tokenManager != null && tokenManager.executionContext != null)
                    {
                        ex.Data["Activity"] = tokenManager.executionContext.Activity.Name;
                        ex.Data["InstanceId"] = WorkflowEnvironment.WorkflowInstanceId;

                        if (tokenManager.rootActivity != null)
                        {
                            ex.Data["Workflow"] = tokenManager.rootActivity.Name;
                        }
                    }
                    WfLog.HandleActivityWarning(ex);
                }
            }
            catch (Exception ex)
            {
                WfLog.HandleExceptionNoEvent(ex);
            }
        }

        #endregion end Diagnostic Code

        #endregion WorkflowTokenManager methods

        #region Nested types
        /// <summary>
        /// A common delegate that can be assigned to standard tokens on assignment of a callback delegate to resolve
        /// the token on demand.
        /// </summary>
        /// <returns>Value of the token, this can either be a string or a typed object, all standard types are supported</returns>
        public delegate Object TokenCallbackDelegate(TokenParserMatch tokenMatch);

        /// <summary>
        /// The special chain that can resolve token values from the concrete WorkflowTokenManager.
        /// </summary>
        private class WorkflowTokenFunctionator : TokenFunctionator
        {
            private WorkflowTokenManager tokenManager;

            public WorkflowTokenFunctionator(WorkflowTokenManager tokenManager)
            {
                this.tokenManager = tokenManager;
            }

            protected override void ResolveTokensToExpandedValue(int argumentIndex, string parameterValue, TokenFunctionMatch function, List<object> valueList)
            {
                var activity = this.tokenManager.ExecutionContext != null ? this.tokenManager.ExecutionContext.Activity : null;
                var options = new ResolveTokenOptions(parameterValue, activity, true, ResolveTokenMethod.ExpandedValue);

                var results = this.tokenManager.ResolveTokens(options);
                results.AddResultValuesToList(valueList, true);
            }

            protected override string ResolveTokensToText(string parameterValue)
            {
                var activity = this.tokenManager.ExecutionContext != null ? this.tokenManager.ExecutionContext.Activity : null;
                return this.tokenManager.ResolveTokens(activity, parameterValue);
            }

            /// <summary>
            /// Perform the Special LFQLENCODE encoding operation for LFSO and FQL datasources.
            /// </summary>
            protected override TokenFunctionResult LFQLEncodeCheck(TokenParserMatch token, TokenFunctionMatch function, object valueToFunctionate)
            {
                string originalValue = Convert.ToString(valueToFunctionate);
                decimal decimalValue;
                // Numbers are passed through without change. Other values are escaped, and the
                // first argument, when it resolves to true, asks for literals to be quoted.
                if (!decimal.TryParse(originalValue, out decimalValue))
                {
                    bool quoteLiterals = false;

                    if (function.Arguments.Count > 0)
                    {
                        var resolvedResult = this.ResolveTokensToText(function.Arguments[0].ParameterString);
                        if (!bool.TryParse(resolvedResult, out quoteLiterals))
                        {
                            quoteLiterals = false;
                        }
                    }

                    return new TokenFunctionResult(Obnevio.Connection.Lfso.LfqlHelper.EscapeLfqlString(originalValue, true, true, false, !quoteLiterals));
                }

                return new TokenFunctionResult(valueToFunctionate);
            }
        }

        #endregion
    }
}
