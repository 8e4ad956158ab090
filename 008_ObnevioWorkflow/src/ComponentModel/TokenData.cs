using System;
using System.Collections.Generic;

namespace Obnevio.Workflow.ComponentModel
{
	/// <summary>
	/// Class used to hash all the tokens we capture so we can guarantee we get no duplicates
	/// </summary>
	public class TokenData : IEqualityComparer<Token>
	{
		#region TokenData implementation

		private string displayName;

		/// <summary>
		/// Creates a new token data from the given proxy.
		/// Uses the activity's DisplayName for the token display name.
		/// </summary>
		/// <param name="proxy"></param>
		public TokenData(IActivityProxyEx proxy)
			: this(proxy, null)
		{
		}

		/// <summary>
		/// Creates a meta token data instance with the given display name.
		/// </summary>
		/// <param name="displayName"></param>
		public TokenData(string displayName)
			: this(null, displayName)
		{
		}

		/// <summary>
		/// Create a token data instance with a given display name and proxy.
		/// </summary>
		/// <param name="proxy"></param>
		/// <param name="displayName"></param>
		public TokenData(IActivityProxyEx proxy, string displayName)
		{
			this.displayName = displayName;
			this.Owner = proxy;
			// Both sets use this instance as comparer, so tokens with the same full name and meta
			// flags count as one.
			this.ManagedTokens = new HashSet<Token>(this);
			this.BoundTokens = new HashSet<Token>(this);

			var parent = proxy != null ? proxy.Parent : null;
			// we could use CompositeActivityEx.DefaultExecutionStyle here, but we currently have no way
			// of indicating which throw start tokens are valid. we usually want to assume All.
			this.ParentExecutionStyle = parent != null ? parent.ExecutionStyle : ChildrenExecutionStyle.All;
		}
		

		/// <summary>
		/// Indicates this data collection has any tokens
		/// </summary>
		public bool HasTokens
		{
			get { return ManagedTokens.Count > 0 || BoundTokens.Count > 0; }
		}

		/// <summary>
		/// Gets the display name to be used by this collection
		/// </summary>
		public string DisplayName
		{
			get
			{
				if (!string.IsNullOrEmpty(displayName))
					return displayName;
				else if (Owner != null) 
					return Owner.DisplayName;
				// Shown only when there is neither a custom name nor an owner.
				return "Error";
			}
		}

		/// <summary>
		/// Indicated whether a custom display name has been set
		/// </summary>
		public bool HasCustomDisplayName
		{
			get { return !string.IsNullOrEmpty(this.displayName); }
		}

		/// <summary>
		/// Gets the owner of these tokens.  It is the activity that captured these tokens.
		/// </summary>
		public IActivityProxyEx Owner { get; protected set; }


		/// <summary>
		/// The execution style of the parent activity for these tokens
		/// </summary>
		public ChildrenExecutionStyle ParentExecutionStyle { get; set; }

		/// <summary>
		/// Gets the set of tokens captured in the ManagedTokens tokenizer.
		/// </summary>
		public HashSet<Token> ManagedTokens { get; protected set; }

		/// <summary>
		/// Gets the set of tokens captured in the BoundTokens tokenizer.
		/// </summary>
		public HashSet<Token> BoundTokens { get; protected set; }

		#endregion

		/// <summary>
		/// Returns all tokens in both sets
		/// </summary>
		public IEnumerable<Token> GetAllTokens()
		{
			if (BoundTokens != null)
			{
				foreach (Token t in BoundTokens)
				{
					yield return t;
				}
			}

			if (ManagedTokens != null)
			{
				foreach (Token t in ManagedTokens)
				{
					yield return t;
				}
			}
		}

		#region IEqualityComparer<Token> Members

		bool IEqualityComparer<Token>.Equals(Token x, Token y)
		{
			// if both flags and names are equal
			return string.Equals(GetHashString(x), GetHashString(y));
		}

		int IEqualityComparer<Token>.GetHashCode(Token obj)
		{
			return GetHashString(obj).GetHashCode();
		}

		private string GetHashString(Token token)
		{
			// Every token with a null full name hashes the same, so a set keeps only one of them.
			if (token.FullName == null)
				return string.Empty;

			// Flags are part of the key, so the same name with different flags is kept twice, e.g.
			// "Doc.Title (None)" and "Doc.Title (Multivalued)".
			return string.Format("{0} ({1})", token.FullName, token.MetaFlags.ToString());
		}

		#endregion
	}
}
