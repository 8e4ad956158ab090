using Obnevio.Collections;
using Obnevio.Workflow.ComponentModel;
using System;
using System.Collections.Generic;
using System.Workflow.ComponentModel;

namespace Obnevio.Workflow.Activities.Proxies
{
	/// <summary>
	/// Checks the workflow's input and output parameters against the tokens that can reach them.
	/// </summary>
	public class SequentialWorkflowActivityProxyValidator : TokenValidatorBase
	{
		/// <summary>
		/// Per-run caches, filled on first use and cleared at the end of Validate.
		/// </summary>
		List<string> inputTokens;
		List<string> outputTokens;

		public override void Validate(ValidationContext context)
		{
			base.Validate(context);

			SequentialWorkflowActivityProxy proxy = context.Proxy as SequentialWorkflowActivityProxy;

			if (proxy == null)
			{
				return;
			}

			if (proxy.Parameters != null)
			{
				List<ISetTokenValueInfo> tokensSet = new List<ISetTokenValueInfo>();

				//Get the list of all output tokens
				if (proxy.Parameters.SetOutputValuesViaTokens)
				{
					Stack<ICompositeActivityProxyEx> unprocessedProxies = new Stack<ICompositeActivityProxyEx>();
					unprocessedProxies.Push(proxy);
					while (unprocessedProxies.Count > 0)
					{
						ICompositeActivityProxyEx currentProxy = unprocessedProxies.Pop();
						foreach (IActivityProxyEx child in currentProxy.Children)
						{
							if (child.Enabled)
							{
								// A child that sets tokens is not searched further, even if it is
								// also composite.
								if (child is ICanSetTokenValues)
								{
									//Set tokens are the simplest scenario
									tokensSet.AddRange(((ICanSetTokenValues)child).GetTokensBeingSet());
								}
								else if (child is ICompositeActivityProxyEx)
								{
									// If the child is an composite activity, check to see any of its child
									// activities set the parameters
									unprocessedProxies.Push(((ICompositeActivityProxyEx)child));
								}
							}
						}
					}
				}

				IProxyTokenService tokenService = proxy.GetTokenService();
				// Root tokens less the input and output parameters (the global and business process
				// tokens), used to find parameters that share a name with one of them.
				TokenCollection rootTokens = tokenService.GetRootTokens(proxy, RootTokenTypes.InputParameters | RootTokenTypes.OutputParameters);
				List<Token> tokenList = new List<Token>();
				foreach (TokenData token in rootTokens)
				{
					tokenList.AddRange(token.GetAllTokens());
				}

				//Check the parameters
				foreach (IWorkflowParameter parameter in proxy.Parameters)
				{
					//Check for tokens with the same name as parameters
					if (parameter.Style != ParameterStyle.Output || proxy.Parameters.SetOutputValuesViaTokens)
					{
						foreach (var token in tokenList)
						{
							// Only tokens without the activity-name prefix can clash; names are
							// compared ignoring case, and only the first clash is reported.
							if (token.DoNotPrependActivityName && String.Equals(token.Name, parameter.Name, StringComparison.CurrentCultureIgnoreCase))
							{
								if (token.HasMetaFlag(TokenMetaFlags.BusinessProcess))
								{
									AddError(String.Format(Resources.Parameters_Validation_ConflictsWithBPToken, parameter.TokenName), proxy, ErrorLevel.Warning, false);
								}
								else
								{
									AddError(String.Format(Resources.Parameters_Validation_ConflictsWithGlobalToken, parameter.TokenName), proxy, ErrorLevel.Warning, false);
								}
								break;
							}
						}
					}

					if (parameter.Style == ParameterStyle.InputFromWorkflow
						||
						parameter.Style == ParameterStyle.InputFromWorkflow)
					{
						//Check if we are validating plain input parameters
						foreach (string exp in parameter.Value)
						{
							// Input expressions may use only input parameter and business process
							// tokens.
							ValidateInputToken(context, exp, String.Format(Resources.Validation_InputParameterToken, parameter.TokenName));
						}
					}
					else if (proxy.Parameters.SetOutputValuesViaTokens)
					{
						//Check to make sure that we are setting this token 
						//Where name == Activity SafeName Token and TokenName = Parameter.TokenName

						bool setToken = false;
						foreach (var item in tokensSet)
						{
							// The token must be set by an activity with this workflow's SafeName;
							// names here are compared with case.
							if (item.ActivityName == proxy.SafeName && item.TokenName == parameter.TokenName)
							{
								setToken = true;
								break;
							}
						}

						if (!setToken)
						{
							AddError(string.Format(Resources.Validation_OutputParameterNotSet, parameter.TokenName), proxy, ErrorLevel.Warning, false);
						}
					}
					else
					{
						foreach (string exp in parameter.Value)
						{
							// Output expressions may use any token that is in context, plus the
							// root activity tokens.
							ValidateOutputToken(context, exp, String.Format(Resources.Validation_OutputParameterToken, parameter.TokenName));
						}
					}
				}
			}
			// Clearing the caches makes the next run reload them for its own workflow.
			inputTokens = null;
			outputTokens = null;
		}

		private void ValidateInputToken(ValidationContext context, string stringWithTokens, string itemName)
		{
			if ((inputTokens == null))
			{
				inputTokens = new List<string>();

				//Cache all the tokens of the proxy
				IProxyTokenService service = context.Proxy.GetTokenService();

				TokenCollection rootTokenData = service.GetRootTokens(context.Proxy.RootActivity,  RootTokenTypes.InputParameters | RootTokenTypes.BusinessProcess);

				foreach (Token t in rootTokenData.GetAllTokens())
				{
					inputTokens.Add(t.FullName);
				}
			}

			IEnumerable<TokenParserMatch> tokens = TokenParser.RetrieveTokens(stringWithTokens, true);
			foreach (TokenParserMatch currentToke in tokens)
			{
				ValidateToken(context, currentToke, itemName, inputTokens);
			}
		}

		private void ValidateOutputToken(ValidationContext context, string stringWithTokens, string itemName)
		{
			if ((outputTokens == null))
			{
				outputTokens = new List<string>();

				//Cache all the tokens of the proxy
				IProxyTokenService service = context.Proxy.GetTokenService();
				TokenCollection activityTokensData = service.GetRootTokens(context.Proxy.RootActivity, RootTokenTypes.None);
				TokenCollection allTokensData = service.RetrieveTokenDataFromContextActivity(context.Proxy);

				//Add the Activity Tokens
				allTokensData.Add(activityTokensData);

				//Cache all the tokens of the proxy
				foreach (Token t in allTokensData.GetAllTokens())
				{
					outputTokens.Add(t.FullName);
				}
			}

			IEnumerable<TokenParserMatch> tokens = TokenParser.RetrieveTokens(stringWithTokens, true);
			foreach (TokenParserMatch currentToke in tokens)
			{
				ValidateToken(context, currentToke, itemName, outputTokens);
			}
		}
	}
}
