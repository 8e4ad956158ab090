using System;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Workflow.UI.Parameters;

namespace Obnevio.Workflow.ComponentModel
{
	/// <summary>
	/// Utility class providing common parameter validation logic
	/// that can be reused by multiple UI's
	/// </summary>
	public static class ParameterValidator
	{
		/// <summary>
		/// Implements validation logic for an input parameter name. This takes into account any existing signals and variables
		/// within this workflow
		/// </summary>
		/// <param name="e"></param>
		/// <param name="root">the root of the project</param>
		public static void ValidateInputParameterName( ParametersControl.ValidateNameEventArgs e, ICompositeActivityProxyEx root )
		{
			// Lower-cased and trimmed so comparisons ignore case and surrounding spaces; e.NewName
			// is kept for messages.
			string name = e.NewName.Trim().ToLower();

			// Basic checks run first; the token scan only runs if they leave no reason.
			ValidateParameterName( e );

			if ( string.IsNullOrEmpty( e.InvalidReason ) )
			{
				IProxyTokenService tokenService = root.GetTokenService();
				TokenCollection tokenCollection = tokenService.GetRootTokens( root, RootTokenTypes.InputParameters | RootTokenTypes.OutputParameters );
				foreach ( TokenData td in tokenCollection )
				{
					foreach ( Token t in td.GetAllTokens() )
					{
						// Only tokens shown without an activity prefix can clash with a bare
						// parameter name.
						if ( t.DoNotPrependActivityName && string.Equals( t.Name, name, StringComparison.CurrentCultureIgnoreCase ) )
						{
							if ( t.HasMetaFlag( TokenMetaFlags.BusinessProcess ) )
							{
								e.InvalidReason = string.Format( Resources.Parameters_Validation_ConflictsWithBPToken, e.NewName );
							}
							else
							{
								e.InvalidReason = string.Format( Resources.Parameters_Validation_ConflictsWithGlobalToken, e.NewName );
							}							
							// The first clash wins; later tokens are not examined.
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Implements validation logic for an output parameter name. This takes into account any existing signals and variables
		/// within this workflow and the child workflow's InvokeWF tokens
		/// </summary>
		/// <param name="e"></param>
		public static void ValidateOutputParameterName( ParametersControl.ValidateNameEventArgs e )
		{
			string name = e.NewName.Trim().ToLower();

			ValidateParameterName( e );

			if ( string.IsNullOrEmpty( e.InvalidReason ) )
			{
				// These names are reserved for the tokens an invoking workflow adds, so an output
				// with the same name would be ambiguous.
				if ( name.Equals( Resources.InvokeWorkflow_CompletedToken, StringComparison.CurrentCultureIgnoreCase )
					|| name.Equals( Resources.InvokeWorkflow_DurationToken, StringComparison.CurrentCultureIgnoreCase )
					|| name.Equals( Resources.InvokeWorkflow_TerminationReasonToken, StringComparison.CurrentCultureIgnoreCase ) )
				{
					e.InvalidReason = string.Format( Resources.Parameters_Validation_ConflictsWithInvokeWF, e.NewName );
				}
			}
		}

		/// <summary>
		/// Implements validation logic for a parameters (either input or output) name. This takes into account any existing signals and variables
		/// within this workflow
		/// </summary>
		/// <param name="e"></param>
		public static void ValidateParameterName( ParametersControl.ValidateNameEventArgs e )
		{
			string name = e.NewName.Trim().ToLower();

			if ( string.IsNullOrEmpty( name ) )
			{
				e.InvalidReason = Resources.Parameters_Validation_NameIsBlank;
				return;
			}
			if ( !name.HasAlphaNumericCharacters() )
			{
				e.InvalidReason = Resources.Parameters_Validation_NameDoesNotContainAlphaNumerics;
				return;
			}
			// "%(" opens a token reference, so a name containing it could not be told apart from a
			// token.
			if ( name.Contains( "%(" ) )
			{
				e.InvalidReason = Resources.Parameters_Validation_NameContainsTokenDelimiter;
				return;
			}

			// Case-insensitive, so "Total" clashes with an existing "total".
			if ( e.OtherNames.Contains( name, StringComparison.CurrentCultureIgnoreCase ) )
			{
				e.InvalidReason = string.Format( Resources.Parameters_Validation_ConflictsWithExisting, e.NewName );
			}
		}
	}
}
