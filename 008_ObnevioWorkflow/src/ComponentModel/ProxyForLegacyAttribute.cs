using System;

namespace Obnevio.Workflow.ComponentModel
{
	/// <summary>
	/// Represents a proxy that is specifically designed to proxy a legacy item. 
	/// This attribute is applied to the legacy item's proxy.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class )]
	public class ProxyForLegacyAttribute : Attribute
	{
		private Type activityType = null;
		private string typeName = null;

		/// <summary>
		/// Create a ProxyForLegacyAttribute
		/// </summary>
		/// <param name="type">The type of the legacy item being proxied</param>
		public ProxyForLegacyAttribute( Type type )
		{
			if ( type == null )
			{
				throw WER.NewArgumentNullException( "type" );
			}

			// Goes through the setter, which repeats the null check.
			this.Type = type;
		}

		/// <summary>
		/// Creates a ProxyForLegacyAttribute without a compiled type
		/// </summary>
		/// <param name="typeName">The full name of the type to reference</param>
		public ProxyForLegacyAttribute( string typeName )
		{
			// The type is resolved lazily on first read of Type; a null or empty name leaves Type
			// null.
			this.typeName = typeName;
		}

		/// <summary>
		/// Gets the Type of the legacy item being proxied
		/// </summary>
		public Type Type
		{
			get
			{
				// Resolution is retried on every read while it keeps returning null.
				if ( activityType == null && !string.IsNullOrEmpty( typeName ) )
				{
					activityType = TypeGetter.GetType( typeName );
				}
				return activityType;
			}
			set
			{
				if ( value == null )
				{
					throw WER.NewArgumentNullException( "value" );
				}
				activityType = value;
			}
		}
	}
}
