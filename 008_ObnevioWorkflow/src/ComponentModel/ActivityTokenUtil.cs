/*
 * Finds and renames workflow tokens. The two lookup methods read the tokens visible from an
 * activity through its token service, and IsTokenUnique checks a candidate name against such a
 * list. UpdateNameOfTokens rewrites a text by parsing its tokens and rebuilding each one through
 * UpdateNameOfToken. That method in turn calls UpdateNameOfTokens on index text and function
 * arguments, so renames reach nested tokens at any depth. GetRenamedTokens compares the before and
 * after token sets of one activity and reports which full names or meta types changed.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Obnevio.Workflow.ComponentModel
{
    public static class ActivityTokenUtil
    {
        public static List<Token> GetExistingTokens(IActivityProxyEx activity)
        {
            // A null service yields null rather than an empty list, so callers can tell a missing
            // token service apart from an activity with no tokens.
            IProxyTokenService tokenService = activity.GetTokenService();
            if (tokenService != null)
            {
                IList<Token> tokens = tokenService.RetrieveTokenDataFromContextActivity(activity).GetAllTokens();

                // Copied into a new list so the caller can change it without touching the
                // service's list.
                return new List<Token>(tokens);
            }

            return null;
        }

        public static List<string> GetExistingTokenNames(IActivityProxyEx activity)
        {
            IProxyTokenService tokenService = activity.GetTokenService();
            if (tokenService != null)
            {
                List<string> existingTokenNames = new List<string>();

                IList<Token> tokens = tokenService.RetrieveTokenDataFromContextActivity(activity).GetAllTokens();
                foreach (Token token in tokens)
                {
                    existingTokenNames.Add(token.FullName);
                }

                return existingTokenNames;
            }

            return null;
        }

        public static bool IsTokenUnique(string safeName, string tokenName, List<string> existingTokenNames, out string warning)
        {
            // Without a safe name, the bare token name is checked; otherwise the full name is
            // built from the TokenFormat resource.
            string tokenFullName = string.IsNullOrEmpty(safeName) ? tokenName : string.Format(Workflow.Resources.TokenFormat, safeName, tokenName);

            // The comparison ignores case, so 'Total' collides with an existing 'total';
            // existingTokenNames must not be null.
            if (existingTokenNames.Exists(delegate(string x) { return string.Compare(x, tokenFullName, true) == 0; }))
            {
                warning = string.Format(Workflow.Resources.Validation_TokenAlreadyExists, tokenName, tokenFullName);
                return false;
            }
            else
            {
                warning = null;
                return true;
            }
        }

        /// <summary>
        /// When tokens is given, it is used instead of parsing value, which lets the recursive call
        /// for index text reuse matches the parser already found. Returns whether any token was
        /// renamed. newValue is rebuilt from regenerated token text even when nothing matched, so
        /// the return value, not a string comparison, tells whether a rename took place.
        /// </summary>
        public static bool UpdateNameOfTokens(string value, string oldName, string newName, TokenRenamedPart part, object data, out string newValue, List<Obnevio.TokenParserMatch> tokens = null)
        {
            bool updated = false;

            if (tokens == null)
                tokens = Obnevio.TokenParser.RetrieveTokens(value);

            if ((tokens != null) && (tokens.Count > 0))
            {
                StringBuilder stringBuilder = new StringBuilder();
                int currIndex = 0;

                foreach (TokenParserMatch token in tokens)
                {
                    // Matches must be in ascending order with an inclusive EndIndex. For example,
                    // a token spanning 4 to 10 copies characters 0 to 3 unchanged, appends the
                    // rebuilt token and resumes copying at 11.
                    stringBuilder.Append(value.Substring(currIndex, token.StartIndex - currIndex));
                    string newTokenText;
                    updated |= UpdateNameOfToken(token, oldName, newName, part, data, out newTokenText);
                    stringBuilder.Append(newTokenText);
                    currIndex = token.EndIndex + 1;
                }
                // Copies any text that follows the last token.
                if (currIndex < value.Length)
                {
                    stringBuilder.Append(value.Substring(currIndex));
                }
                newValue = stringBuilder.ToString();
            }
            else
            {
                newValue = value;
            }

            return updated;
        }

        public static List<RenamedToken> GetRenamedTokens(IActivityProxyEx proxy, IEnumerable<IProxyToken> oldProxyTokens, IEnumerable<IProxyToken> newProxyTokens)
        {
            List<RenamedToken> renamedTokens = new List<RenamedToken>();

            if ((oldProxyTokens != null) && (newProxyTokens != null))
            {
                // Indexing by TokenId pairs each old token with its new version even if the name
                // changed; if several new tokens share an id, the last one wins.
                Dictionary<Guid, IProxyToken> newProxyTokensDictionary = new Dictionary<Guid, IProxyToken>();
                foreach (IProxyToken proxytoken in newProxyTokens)
                {
                    newProxyTokensDictionary[proxytoken.TokenId] = proxytoken;
                }

                IProxyToken newProxyToken;
                // Old tokens with no matching id and new tokens with no old counterpart produce no
                // entry; when either set is null, the result is an empty list, never null.
                foreach (IProxyToken oldProxyToken in oldProxyTokens)
                {
                    if (newProxyTokensDictionary.TryGetValue(oldProxyToken.TokenId, out newProxyToken) == true)
                    {
                        // Global tokens are named by their bare name; others use the
                        // activity-qualified name built from the proxy's SafeName.
                        string oldFullName = (oldProxyToken.GlobalToken == true) ? oldProxyToken.Name : Workflow.CommonWorkflowSR.Tokens.CreateActivityToken(proxy.SafeName, oldProxyToken.Name, false);
                        string newFullName = (newProxyToken.GlobalToken == true) ? newProxyToken.Name : Workflow.CommonWorkflowSR.Tokens.CreateActivityToken(proxy.SafeName, newProxyToken.Name, false);
                        if ((oldFullName != newFullName) || (oldProxyToken.MetaTypes != newProxyToken.MetaTypes))
                            renamedTokens.Add(new RenamedToken(oldFullName, newFullName, oldProxyToken.MetaTypes, newProxyToken.MetaTypes));
                    }
                }
            }

            return renamedTokens;
        }

        /// <summary>
        /// Same comparison as the IProxyToken overload, over IProxyTokenBase items.
        /// </summary>
        public static List<RenamedToken> GetRenamedTokens(IActivityProxyEx proxy, IEnumerable<IProxyTokenBase> oldProxyTokens, IEnumerable<IProxyTokenBase> newProxyTokens)
        {
            List<RenamedToken> renamedTokens = new List<RenamedToken>();

            if ((oldProxyTokens != null) && (newProxyTokens != null))
            {
                Dictionary<Guid, IProxyTokenBase> newProxyTokensDictionary = new Dictionary<Guid, IProxyTokenBase>();
                foreach (IProxyTokenBase proxytoken in newProxyTokens)
                {
                    newProxyTokensDictionary[proxytoken.TokenId] = proxytoken;
                }
                
                IProxyTokenBase newProxyToken;
                foreach (IProxyTokenBase oldProxyToken in oldProxyTokens)
                {
                    if (newProxyTokensDictionary.TryGetValue(oldProxyToken.TokenId, out newProxyToken) == true)
                    {
                        string oldFullName = (oldProxyToken.GlobalToken == true) ? oldProxyToken.Name : Workflow.CommonWorkflowSR.Tokens.CreateActivityToken(proxy.SafeName, oldProxyToken.Name, false);
                        string newFullName = (newProxyToken.GlobalToken == true) ? newProxyToken.Name : Workflow.CommonWorkflowSR.Tokens.CreateActivityToken(proxy.SafeName, newProxyToken.Name, false);
                        if ((oldFullName != newFullName) || (oldProxyToken.MetaTypes != newProxyToken.MetaTypes))
                            renamedTokens.Add(new RenamedToken(oldFullName, newFullName, oldProxyToken.MetaTypes, newProxyToken.MetaTypes));
                    }
                }
            }

            return renamedTokens;
        }

        private static bool UpdateNameOfToken(TokenParserMatch token, string oldName, string newName, TokenRenamedPart part, object data, out string tokenText)
        {
            bool isUpdated = false;

            #region Update Index Name

            // Index text is updated using the already parsed IndexTokens, so tokens nested inside
            // an index are renamed too.
            string indexText = token.IndexText;
            if (token.HasIndexTokens == true)
            {
                isUpdated |= UpdateNameOfTokens
                    (indexText, oldName, newName, part, data, out indexText, token.IndexTokens);
            }

            #endregion

            #region Update Function Text

            // Each function argument is reparsed and updated, then all functions are rejoined; the
            // function text is rebuilt even when no argument changed.
            string functionText = token.FunctionText;
            if (token.IsFunction == true)
            {
                List<string> newFunctions = new List<string>();

                foreach (TokenFunctionMatch function in token.TokenFunctions)
                {
                    if (function.HasArguments)
                    {
                        List<string> updatedParameters = new List<string>();
                        foreach (TokenFunctionParameter parameter in function.Arguments)
                        {
                            string updatedParameter;
                            if (UpdateNameOfTokens(parameter.ParameterString, oldName, newName, part, data, out updatedParameter))
                            {
                                updatedParameters.Add(updatedParameter);
                                isUpdated = true;
                            }
                            else
                            {
                                updatedParameters.Add(parameter.ParameterString);
                            }
                        }
                        newFunctions.Add(TokenParser.DelimitFunction(function.FunctionName, updatedParameters.ToArray()));
                    }
                    else
                    {
                        newFunctions.Add(TokenParser.DelimitFunction(function.FunctionName, new string[0]));
                    }
                }

                functionText = TokenParser.JoinTokenFunctions(newFunctions.ToArray());
            }

            #endregion

            #region Update Token Name

            string tokenName = token.TokenName;
            switch (part)
            {
                // Renames the activity prefix only for tokens whose exact name is in the HashSet
                // passed as data; with any other data nothing matches. For example, oldName
                // 'Act1', newName 'Step1' and the name 'Act1.Result' in the set give
                // 'Step1.Result'.
                case TokenRenamedPart.ActivityName:
                    bool oldNameMatch = false;
                    if (data is HashSet<String>)
                        oldNameMatch = ((HashSet<String>)data).Contains(tokenName) == true;
                    if (oldNameMatch && tokenName.StartsWith(oldName, StringComparison.Ordinal))
                    {
                        tokenName = newName + tokenName.Substring(oldName.Length);
                        isUpdated = true;
                    }
                    break;
                case TokenRenamedPart.TokenName:
                    // Because the names must be equal, the kept prefix is empty and the token name
                    // becomes newName.
                    if (string.Equals(tokenName, oldName))
                    {
                        tokenName = tokenName.Substring(0, (tokenName.Length - oldName.Length)) + newName;
                        isUpdated = true;
                    }
                    break;
                case TokenRenamedPart.FullName:
                    if (tokenName == oldName)
                    {
                        tokenName = newName;
                        isUpdated = true;
                    }
                    break;
            }

            #endregion

            // The token is always recreated from its parts, so its text comes from CreateToken
            // even when nothing was renamed.
            tokenText = TokenParser.CreateToken(tokenName, token.RegExpText, indexText, token.FormatText,
                token.BindingText, true, null, true, functionText, true);

            return isUpdated;
        }
    }
}
