/*
 * Checks token references in activity settings against the tokens available at a proxy.
 * ValidateTokenString builds a list of token full names from the proxy's context once per
 * validation run. It then passes each parsed token to ValidateToken. ValidateToken reports parse
 * problems, and names that neither match the list nor pass an optional callback, as warnings.
 * Validate clears the cache so the next run rebuilds it for the proxy being checked, and
 * ValidateTokenIsMultiValue separately requires a resolved token to be multi-valued.
 */
using Obnevio.Workflow.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.Collections;

namespace Obnevio.Workflow.ComponentModel
{
	public abstract class TokenValidatorBase : LFValidatorBase
	{
		#region private members

		/// <summary>
		/// Full names of the tokens visible from the current proxy; null until the first
		/// ValidateTokenString call in a run.
		/// </summary>
		private List<string> existingTokens;

		#endregion

		/// <summary>
		/// Adds to the cached list, so it depends on ValidateTokenString having built that list in
		/// the current run; before that the list is null.
		/// </summary>
		protected void AddToken(string token)
		{
			existingTokens.Add(token);
		}

		public override void Validate(ValidationContext context)
		{
			base.Validate(context);
			// Clearing after base.Validate makes the next ValidateTokenString rebuild the cache
			// from this context's proxy.
			existingTokens = null;
		}

		protected void ValidateTokenString(ValidationContext context, string stringWithTokens, string itemName = null, Func<string, ValidationContext, bool> isTokenValid = null)
		{
			ValidateTokenString(this, context, stringWithTokens, itemName, isTokenValid);
		}

		/// <summary>
		/// The static form lets callers holding another validator reuse that validator's cache and
		/// error reporting.
		/// </summary>
		protected static void ValidateTokenString(TokenValidatorBase validator, ValidationContext context, string stringWithTokens, string itemName = null, Func<string, ValidationContext, bool> isTokenValid = null)
		{
			//Check to see if we already have the tokens cached
			if ((validator.existingTokens == null))
			{
				validator.existingTokens = new List<string>();

				//Cache all the tokens of the proxy
				IProxyTokenService service = context.Proxy.GetTokenService();

				IList<Token> tokenData = service.RetrieveTokenDataFromContextActivity(context.Proxy).GetAllTokens();
				foreach (Token token in tokenData)
				{
					validator.existingTokens.Add(token.FullName);
				}
			}

			IEnumerable<TokenParserMatch> tokens = TokenParser.RetrieveTokens(stringWithTokens, true);
			foreach (TokenParserMatch currentToke in tokens)
			{
				validator.ValidateToken(context, currentToke, itemName, validator.existingTokens, isTokenValid);
			}
		}

		protected void ValidateTokenIsMultiValue(ValidationContext context, TokenParserMatch tokenMatch, string itemName = null)
		{
			string fullTokenName = tokenMatch.TokenName;

			TokenCollection tokenCollection = context.Proxy.GetTokenService().RetrieveTokenDataFromContextActivity(context.Proxy);
			if (tokenCollection != null)
			{
				Token token = tokenCollection.GetTokenByName(fullTokenName);
				// A token that is not found is left to ValidateToken; only an existing
				// single-valued token is an error here, at Error level rather than the Warning
				// used for unresolved names.
				if ((token != null) && (!token.HasMetaFlag(TokenMetaFlags.Multivalued)))
				{
					if (string.IsNullOrEmpty(itemName))
					{
						AddError(new MetadataValidationError(String.Format(Resources.Validation_TargetTokenMustBeMultiValue, fullTokenName), context.Proxy, ErrorLevel.Error), context);
					}
					else
					{
						AddError(new MetadataValidationError(String.Format(Resources.Validation_TargetTokenMustBeMultiValueIn, fullTokenName, itemName), context.Proxy, ErrorLevel.Error), context);
					}
				}
			}
		}

		protected void ValidateToken(ValidationContext context, TokenParserMatch token, string itemName, List<string> tokenList, Func<string, ValidationContext, bool> isTokenValid = null)
		{
			// A token with a parse error or warning yields one warning per parse error and is
			// never looked up.
			if (token.HasError || token.HasWarning)
			{
				var exceptions = TokenParserMatch.CreateParseErrors(token);
					
				foreach (var ex in exceptions)
				{
					AddError(new MetadataValidationError(ex, token.TokenName, context.Proxy, ErrorLevel.Warning, string.Empty, ValidationErrorType.SetupError, true), context);
				}
				return;
			}

			// Names match ignoring case in the current culture, e.g. entry.name resolves against a
			// cached Entry.Name; the callback gives names outside the list a second chance.
			if (!tokenList.Contains(token.TokenName, StringComparison.CurrentCultureIgnoreCase))
			{
				if (isTokenValid == null || !isTokenValid(token.TokenName, context))
				{
					AddUnresolvedTokenError(context, token.TokenName, itemName);
				}
			}
		}

		/// <summary>
		/// Uses the message that names the item when itemName is given; the error type is
		/// SetupError, which LFValidatorBase.AddError never filters out.
		/// </summary>
		protected void AddUnresolvedTokenError(ValidationContext context, string tokenName, string itemName)
		{
			Exception exception = null;
			if (string.IsNullOrEmpty(itemName))
			{
				exception = new Exception(String.Format(Resources.Validation_TokenDoesntExist, tokenName));
			}
			else
			{
				exception = new Exception(String.Format(Resources.Validation_TokenCantBeResolved, tokenName, itemName));
			}
			AddError(new MetadataValidationError(exception, tokenName, context.Proxy, ErrorLevel.Warning, string.Empty, ValidationErrorType.SetupError, true), context);
		}
		
	}
}
