using System;
using System.Collections.Generic;
using static Obnevio.UI.ControlWithTokens;
using Obnevio.Workflow.Activities;
using System.Threading;

namespace Obnevio.Workflow.ComponentModel
{
	/// <summary>
	/// Helper class for building and filtering token collections
	/// </summary>
	public class TokenMenuBuilder
	{
		private IList<TokenListMenuItem> list;
		private IList<TokenListMenuItem> allTokens = new List<TokenListMenuItem>();
		private IList<TokenListMenuItem> filteredTokens = new List<TokenListMenuItem>();
		private IList<TokenListMenuItem> filteredByActivityFilterTokens = new List<TokenListMenuItem>();
		private TokenMetaTypes alwaysIncludeFilter;
		/// <summary>
		/// These defaults are checked again in RemovedByExcludeFilter, so clearing ExcludeFilter
		/// does not let them through.
		/// </summary>
		private TokenMetaTypes excludeFilter = TokenMetaTypes.IncludeDontPrependActivityName
			| TokenMetaTypes.TransientCurrentValue;
		/// <summary>
		/// Captured at construction; tokens tied to another culture are hidden even if the thread
		/// culture changes later.
		/// </summary>
		private System.Globalization.CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;
		private bool filterAppliesToAllTokens = true;


		/// <summary>
		/// Creates a menu builder with a previously created list, and default filters
		/// </summary>
		/// <param name="currentList"></param>
		public TokenMenuBuilder(IList<TokenListMenuItem> currentList)
		{
			this.list = currentList;
		}

		/// <summary>
		/// Create a menu builder with default filters
		/// </summary>
		public TokenMenuBuilder()
		{
			this.list = new List<TokenListMenuItem>(100);
		}

		/// <summary>
		/// Create a menu builder with a capacity the list should start with, and default filters
		/// </summary>
		public TokenMenuBuilder(int capacity)
		{
			this.list = new List<TokenListMenuItem>(capacity);
		}

		/// <summary>
		/// Get the list of all tokens that were filtered
		/// </summary>
		public IEnumerable<TokenListMenuItem> FilteredTokens 
		{ 
			get { return this.filteredTokens; }
		}

		/// <summary>
		/// Gets the list of tokens that match the MetaTypeFilter
		/// </summary>
		public IList<TokenListMenuItem> AllTokens
		{
			get
			{
				return allTokens;
			}
		}

		/// <summary>
		/// The list of tokens that match the filter supplied
		/// </summary>
		public IList<TokenListMenuItem> FilteredByActivity
		{
			get
			{
				return filteredByActivityFilterTokens;
			}
		}

		/// <summary>
		/// Tokens that match this filter will be included regardless of the exclude filter we've specified
		/// </summary>
		public TokenMetaTypes AlwaysIncludeFilter
		{
			get
			{
				return alwaysIncludeFilter;
			}
			set
			{
				alwaysIncludeFilter = value;
			}
		}

		/// <summary>
		/// Get or set the token meta types that indicates tokens that can not be captured.
		/// Tokens that match this filter will not be included
		/// <seealso cref="AlwaysIncludeFilter"/>
		/// </summary>
		public TokenMetaTypes ExcludeFilter { get { return this.excludeFilter; } set { this.excludeFilter = value; } }

		/// <summary>
		/// The list of tokens menu items that where captured
		/// </summary>
		public IList<TokenListMenuItem> MenuList { get { return this.list; } }

		/// <summary>
		/// Allows a function to implement additional filtering logic.
		/// Can be null.
		/// </summary>
		public Func<IActivityProxyEx, Token, bool> ShouldIncludeToken { get; set; }

		/// <summary>
		/// Whether or not the filter applies to all tokens
		/// </summary>
		public bool FilterAppliesToAllTokens
		{
			get { return this.filterAppliesToAllTokens; }
			set
			{
				this.filterAppliesToAllTokens = value;
			}
		}

		public TokenMetaTypes MetaTypeFilter { get; set; }


		/// <summary>
		/// Builds a list of tokens for the visible activity in the given proxy.
		/// No filtering is done. Use the TokenMenuBuilder to perform filtering.
		/// </summary>
		/// <param name="proxy"></param>
		/// <returns></returns>
		public static List<TokenListMenuItem> BuildTokenListMenu(IActivityProxyEx proxy)
		{
			List<TokenListMenuItem> list = new List<TokenListMenuItem>();

			IProxyTokenService tokenService = proxy.GetTokenService();

			TokenMenuBuilder builder = new TokenMenuBuilder(list);

			// Default filters apply; ShouldIncludeToken is null here, so only exclude and culture
			// filtering happen.
			builder.BuildList(tokenService.RetrieveTokenDataFromContextActivity(proxy));

			return list;
		}

		/// <summary>
		/// Generates the list of tokens that pass all filters, as well as the full list of tokens.
		/// </summary>
		/// <param name="collection"></param>
		public void BuildList( TokenCollection collection )
		{
			foreach ( TokenData data in collection )
			{

				// Menu and full list are built independently: a TokenData may appear in AllTokens
				// yet be absent from the menu.
				TokenListMenuItem dataList = CreateSubMenu(data);
				if (dataList != null)
				{
					this.list.Add(dataList);
				}

				TokenListMenuItem tokens = this.CreateSubMenuForAllTokens(data);
				if ( tokens != null )
				{
					this.allTokens.Add( tokens );
				}
			}
		}

		/// <summary>
		/// Converts a token data collection into a token list menu item.  This method
		/// applies the various filtering.
		/// </summary>
		/// <param name="tokens"></param>
		/// <returns></returns>
		private TokenListMenuItem CreateSubMenu(TokenData tokens)
		{
			if (!tokens.HasTokens)
			{
				// don't create the sub menu if there are no tokens to add to it
				return null;
			}

			// create the tree itself
			TokenListMenuItem subMenu = new TokenListMenuItem(tokens.DisplayName, null, false);

			foreach (Token token in tokens.GetAllTokens())
			{
				// Custom tokens are skipped entirely and do not appear among the filtered tokens
				// either.
				if (token is CustomToken) continue;

				// apply various token filters
				if (this.ShouldIncludeToken != null && !this.ShouldIncludeToken(tokens.Owner, token))
				{
					this.filteredTokens.Add(new TokenListMenuItem(token.Name, token.FullName, token.HasMetaFlag(TokenMetaFlags.Multivalued), token.TypeFlags));
					this.filteredByActivityFilterTokens.Add(new TokenListMenuItem(token.Name, token.FullName, token.HasMetaFlag(TokenMetaFlags.Multivalued), token.TypeFlags));
					continue;
				}

				if (this.RemovedByExcludeFilter(token))
				{
					this.filteredTokens.Add(new TokenListMenuItem(token.Name, token.FullName, token.HasMetaFlag(TokenMetaFlags.Multivalued), token.TypeFlags));
					continue;
				}

				// A token without a culture is shown for every culture.
				if (token.CultureInfo != null && !string.Equals(token.CultureInfo.Name, this.currentCulture.Name))
				{
					this.filteredTokens.Add(new TokenListMenuItem(token.Name, token.FullName, token.HasMetaFlag(TokenMetaFlags.Multivalued), token.TypeFlags));
					continue;
				}

				// if we got here we should show the token
				if (subMenu.SubMenu == null)
				{
					subMenu.SubMenu = new List<TokenListMenuItem>();
				}
				subMenu.SubMenu.Add(new TokenListMenuItem(token.Name, token.FullName, token.HasMetaFlag(TokenMetaFlags.Multivalued), token.TypeFlags));

			}

			// A heading with no tokens left is dropped, so the menu holds no empty groups.
			if (subMenu.SubMenu == null)
			{
				// we walked all the tokens and none were capturable
				return null;
			}
			else
			{
				return subMenu;
			}
		}

		/// <summary>
		/// Creates a sub menu for all of the unfiltered tokens.
		/// </summary>
		/// <param name="tokens"></param>
		/// <returns></returns>
		private TokenListMenuItem CreateSubMenuForAllTokens( TokenData tokens )
		{
			if ( !tokens.HasTokens )
			{
				// don't create the sub menu if there are no tokens to add to it
				return null;
			}

			// create the tree itself
			TokenListMenuItem subMenu = new TokenListMenuItem( tokens.DisplayName, null, false );

			foreach ( Token token in tokens.GetAllTokens() )
			{
				// The exclude and culture filters are deliberately not applied here; only the
				// custom predicate, when FilterAppliesToAllTokens is set.
				if ( this.ShouldIncludeToken == null ||
					!this.FilterAppliesToAllTokens ||
					this.ShouldIncludeToken( tokens.Owner, token ) )
				{
					// if we got here we should show the token
					if ( subMenu.SubMenu == null )
					{
						subMenu.SubMenu = new List<TokenListMenuItem>();
					}
					subMenu.SubMenu.Add( new TokenListMenuItem( token.Name, token.FullName, token.HasMetaFlag( TokenMetaFlags.Multivalued ), token.TypeFlags ) );
				}

			}

			if ( subMenu.SubMenu == null )
			{
				// we walked all the tokens and none were capturable
				return null;
			}
			else
			{
				return subMenu;
			}
		}

		/// <summary>
		/// Returns true if the given token would be removed by the ExcludeFilter.
		/// </summary>
		/// <param name="token"></param>
		/// <returns></returns>
		private bool RemovedByExcludeFilter(Token token)
		{
			// if the token has any flag that matches the always include filter return false
			bool alwaysIncludeToken = token.HasAnyMetaType(this.alwaysIncludeFilter);
			// Always-include wins over both the configurable and the built-in exclusions.
			if (alwaysIncludeToken)
			{
				return false;
			}

			// if the given token has any of the meta flags in the exclude filter return true
			if (token.HasAnyMetaType(this.excludeFilter) || token.HasAnyMetaType(TokenMetaTypes.IncludeDontPrependActivityName | TokenMetaTypes.TransientCurrentValue))
			{
				return true;
			}

			return false;
		}
	}
}
