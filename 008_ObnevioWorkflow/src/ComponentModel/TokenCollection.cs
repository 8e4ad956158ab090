using System;
using System.Collections.Generic;

namespace Obnevio.Workflow.ComponentModel
{
	/// <summary>
	/// A collection of TokenData
	/// </summary>
	public class TokenCollection : IEnumerable<TokenData>
	{
		private IEnumerable<TokenData> tokenData;

		/// <summary>
		/// Create a TokenCollection
		/// </summary>
		/// <param name="tokenData"></param>
		public TokenCollection( IEnumerable<TokenData> tokenData )
		{
			this.tokenData = tokenData;
		}

		/// <summary>
		/// Get an enumerator to iterate over each TokenData
		/// </summary>
		/// <returns></returns>
		public IEnumerator<TokenData> GetEnumerator()
		{
			// Throws if the collection was built with null data; only Add tolerates a null source.
			return tokenData.GetEnumerator();
		}

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return tokenData.GetEnumerator();
		}

		#endregion


		#region Public API

		/// <summary>
		/// Get all tokens in this collection
		/// </summary>
		/// <returns></returns>
		public IList<Token> GetAllTokens()
		{
			List<Token> allTokens = new List<Token>();

			foreach ( TokenData tokenData in this.tokenData )
			{
				// Bound tokens come before managed ones, and duplicates across TokenData entries
				// are kept.
				allTokens.AddRange( tokenData.BoundTokens );
				allTokens.AddRange( tokenData.ManagedTokens );
			}

			return allTokens;
		}

		/// <summary>
		/// Gets the token matching the fullname tokenName.  Returns null if not found.
		/// </summary>
		public Token GetTokenByName(string tokenName)
		{
			foreach (Token token in this.GetAllTokens())
			{
				// Matches the full name, not the short name, ignoring case; the first match in
				// bound-then-managed order wins.
				if (string.Equals(token.FullName, tokenName, StringComparison.OrdinalIgnoreCase))
				{
					return token;
				}
			}

			return null;
		}

		/// <summary>
		/// Get's all tokens of a given type. If type is null captures all tokens.
		/// </summary>
		public IList<Token> GetAllTokens( Type type )
		{
			List<Token> allTokens = new List<Token>();

			foreach ( TokenData tokenData in this.tokenData )
			{
				// typeof(object) is treated like null and takes every token, unfiltered.
				if (type == null || type == typeof(object))
				{
					allTokens.AddRange(tokenData.BoundTokens);
					allTokens.AddRange(tokenData.ManagedTokens);
				}
				else
				{
					foreach ( Token token in tokenData.BoundTokens )
					{
						// Exact type match only; tokens of derived types are not included.
						if ( token.TokenType == type )
						{
							allTokens.Add( token );
						}
					}
					foreach ( Token token in tokenData.ManagedTokens )
					{
						if ( token.TokenType == type )
						{
							allTokens.Add( token );
						}
					}
				}
			}

			return allTokens;
		}

		/// <summary>
		/// Adds all of the tokens in the given token collection to this token collection
		/// </summary>
		/// <param name="tokenCollection"></param>
		public void Add( TokenCollection tokenCollection )
		{
			// A fresh list is built instead of appending, because the source enumerable may be
			// read-only or lazy.
			List<TokenData> tokenDataCollection = this.tokenData != null ?
				new List<TokenData>( this.tokenData ) :
				new List<TokenData>();
			tokenDataCollection.AddRange( tokenCollection );
			this.tokenData = tokenDataCollection;
		}

		#endregion
	}
}
