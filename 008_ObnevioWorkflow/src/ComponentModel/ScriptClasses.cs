using System;
using System.Drawing.Design;
using System.Xml;
using Obnevio.Project.Script.UI;
using Obnevio.Workflow.Activities;
using Obnevio.Serialization;
using System.Runtime.InteropServices;
using Guid = System.Guid;
using System.Workflow.ComponentModel;
using System.CodeDom;
using Obnevio.Project;

namespace Obnevio.Workflow.ComponentModel
{
	/// <summary>
	/// Helpers for finding tool windows among the script manager's items; both do nothing when no
	/// script manager exists.
	/// </summary>
	public static class ScriptExtensions
	{
		/// <summary>
		/// Only the first watch window receives the run; errors are shown to the user instead of
		/// being thrown.
		/// </summary>
		public static void AddToToolWindow(this WatchItemRun watchRun)
		{
			if (watchRun != null && ScriptManager.Exists)
			{
				try
				{
					foreach (Obnevio.UI.IBackendItem secWin in ScriptManager.Instance.Items)
					{
						if (secWin is IScriptWatchWindow)
						{
							((IScriptWatchWindow)secWin).AddRun(watchRun, true);
							return;
						}
					}
				}
				catch (Exception ex)
				{
					BaseProject.ShowErrorMessage(ex, true);
				}
			}
		}

		/// <summary>
		/// Returns the first item of type T, or default(T), null for reference types, when none is
		/// found.
		/// </summary>
		public static T FindToolWindow<T>() where T : Obnevio.UI.IBackendItem
		{
			if (ScriptManager.Exists)
			{
				foreach (Obnevio.UI.IBackendItem secWin in ScriptManager.Instance.Items)
				{
					if (secWin is T)
					{
						return (T)secWin;
					}
				}
			}
			return default(T);
		}
	}

	/// <summary>
	/// A named value exposed by a script step. New tokens start advertised, typed as string, with a
	/// fresh Id.
	/// </summary>
	public class ScriptToken : Obnevio.Serialization.ILfSerializable, ICloneable, IProxyToken
	{
		public const string XmlElementName = "ScriptToken";
		public const string XmlAttributeName = "Name";
		public const string XmlAttributeFlags = "Flags";
		public const string XmlElementMetaType = "MetaType";
		public const string XmlAttributeObjectType = "ObjectType";
		


        /// <summary>
        /// Id attribute
        /// </summary>
        public const string XmlAttributeId = "Id";

		string name;

		Obnevio.Workflow.Activities.TokenMetaTypes metaTypes;

		ScriptTokenFlags flags = ScriptTokenFlags.Advertised;

		ScriptTokenType type = ScriptTokenType.String;

        /// <summary>
        /// Unique Id set to each new token.
        /// </summary>
        Guid tokenId = Guid.NewGuid();

        /// <summary>
        /// Gets or sets the script token name.
        /// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

        /// <summary>
        /// Gets or sets the script token meta types.
        /// </summary>
		public Obnevio.Workflow.Activities.TokenMetaTypes MetaTypes
		{
			get { return metaTypes; }
			set { metaTypes = value; }
		}

        /// <summary>
        /// Gets or sets a value indicating whether this script token is advertised.
        /// </summary>
		public bool Advertised
		{
			get { return HasFlag(ScriptTokenFlags.Advertised); }
			set { SetFlag(ScriptTokenFlags.Advertised, value); }
		}

        /// <summary>
        /// Gets or sets a value indicating whether this script token is global.
        /// </summary>
		public bool GlobalToken
		{
			get { return HasFlag(ScriptTokenFlags.Global); }
			set { SetFlag(ScriptTokenFlags.Global, value); }
		}

        /// <summary>
        /// Gets or sets a value indicating whether this script token is locked.
        /// </summary>
		public bool Locked
		{
			get { return HasFlag(ScriptTokenFlags.Locked); }
			set { SetFlag(ScriptTokenFlags.Locked, value); }
		}

        /// <summary>
        /// Gets or sets a value indicating whether this script token is multivalued (an array).
        /// </summary>
		public bool Multivalued
		{
			get { return HasFlag(ScriptTokenFlags.Array); }
			set { SetFlag(ScriptTokenFlags.Array, value); }
		}

		
		/// <summary>
		/// The value type of this script token object.
		/// </summary>
		public ScriptTokenType TokenType
		{
			get { return type; }
			set { type = value; }
		}
		
		/// <summary>
		/// Flags describing this script token object.
		/// </summary>
		public ScriptTokenFlags Flags
		{
			get { return flags; }
			set { flags = value; }
		}
        
		/// <summary>
		/// Unique GUID of this token.
		/// </summary>
	    public Guid TokenId
	    {
	    	get { return tokenId; }
	    	set { tokenId = value; }
	    }

        /// <summary>
        /// Determines whether a specific flag is set.
        /// </summary>
        /// <param name="flag">The flag</param>
        /// <returns><c>true</c> if the flag is set; otherwise, <c>false</c>.</returns>
		public bool HasFlag(ScriptTokenFlags flag)
		{
			// True only when every bit in flag is set, so a combined flag needs all its bits, and
			// None is always reported as set.
			return (flags & flag) == flag;
		}

        /// <summary>
        /// Sets the flag to true or false.
        /// </summary>
        /// <param name="flag">The flag</param>
        /// <param name="isSet">if set to <c>true</c>, sets the flag; otherwise, clears the flag.</param>
		public void SetFlag(ScriptTokenFlags flag, bool isSet)
		{
			if (isSet)
			{
				flags |= flag;
			}
			else
			{
				flags &= ~flag;
			}
		}

        /// <summary>
        /// Reads the xml using the passed <c>XmlReader</c>.
        /// </summary>
        /// <param name="reader">The XmlReader to read the token's xml.</param>
        /// <param name="version">The version of the token to read.</param>
		public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
		{
			// Attributes are read before ReadStartElement moves the reader past the start tag. A
			// missing Flags attribute gives None and a missing ObjectType gives Object, unlike the
			// String default of a new token.
			if (reader.Name == XmlElementName)
			{
                tokenId = XmlUtility.GetAttributeAsGuid(reader, XmlAttributeId, Guid.Empty);
                //if the id is empty, give the token a new id
                //for backwards compatibility with older versions
                if (tokenId == Guid.Empty)
                {
                    tokenId = Guid.NewGuid();
                }
                
				name = reader.GetAttribute(XmlAttributeName);
				flags = XmlUtility.GetAttributeAsEnum<ScriptTokenFlags>(reader, XmlAttributeFlags, ScriptTokenFlags.None);
				TokenType = XmlUtility.GetAttributeAsEnum<ScriptTokenType>(reader, XmlAttributeObjectType, ScriptTokenType.Object);


				// ReadStartElement and ReadEndElement assume a non-empty element holding the
				// MetaType child; WriteXml always writes that child.
				reader.ReadStartElement(XmlElementName);

				metaTypes = XmlUtility.ReadElementContentAsEnum<Obnevio.Workflow.Activities.TokenMetaTypes>(reader, XmlElementMetaType, Obnevio.Workflow.Activities.TokenMetaTypes.None);

				reader.ReadEndElement();
			}
			else
			{
				XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName, false);
			}
		}

        /// <summary>
        /// Writes the xml using the passed <c>XmlWriter</c>.
        /// </summary>
        /// <param name="writer">The XmlWriter to write this token's xml.</param>
		public void WriteXml(XmlWriter writer, IServiceProvider provider)
		{
			writer.WriteStartElement(XmlElementName);
			XmlUtility.WriteAttributeString(writer, XmlAttributeId, tokenId);
			writer.WriteAttributeString(XmlAttributeName, name);
			XmlUtility.WriteAttributeString(writer, XmlAttributeFlags, flags);
			XmlUtility.WriteAttributeString(writer, XmlAttributeObjectType, TokenType);
			XmlUtility.WriteElementString(writer, XmlElementMetaType, metaTypes);
			writer.WriteEndElement();
		}

        /// <summary>
        /// Returns the <c>System.Type</c> of this <c>ScriptToken</c>.
        /// </summary>
        /// <returns>The <c>System.Type</c> of this <c>ScriptToken</c>.</returns>
		public Type GetActualTokenType()
		{
			Type t = null;
			switch (type)
			{
				case ScriptTokenType.Bool:
					t = typeof(bool);
					break;
				case ScriptTokenType.String:
					t = typeof(string);
					break;
				case ScriptTokenType.Int:
					t = typeof(int);
					break;
				case ScriptTokenType.Long:
					t = typeof(long);
					break;
				case ScriptTokenType.Short:
					t = typeof(short);
					break;
				case ScriptTokenType.Byte:
					t = typeof(byte);
					break;
				case ScriptTokenType.Float:
					t = typeof(float);
					break;
				case ScriptTokenType.Double:
					t = typeof(double);
					break;
				case ScriptTokenType.Decimal:
					t = typeof(decimal);
					break;
				case ScriptTokenType.DateTime:
					t = typeof(DateTime);
					break;
				case ScriptTokenType.Object:
				default:
					t = typeof(object);
					break;
			}
			// Multivalued tokens report the array type, for example int becomes int[].
			if (Multivalued)
			{
				return t.MakeArrayType();
			}
			return t;
		}

        /// <summary>
        /// Returns the meta types for this <c>ScriptToken</c>.
        /// </summary>
        /// <returns>The meta types of this <c>ScriptToken</c>.</returns>
		public Obnevio.Workflow.Activities.TokenMetaTypes GetMetaTypes()
		{
			// Adds the meta type matching the value type to the stored meta types; Float, Double
			// and Decimal all map to Double, Byte also adds UnsignedLong, and Object adds nothing.
			Obnevio.Workflow.Activities.TokenMetaTypes m = metaTypes;
			switch (type)
			{
				case ScriptTokenType.Bool:
					return m | Obnevio.Workflow.Activities.TokenMetaTypes.Boolean;
				case ScriptTokenType.String:
					return m | Obnevio.Workflow.Activities.TokenMetaTypes.String;
				case ScriptTokenType.Int:
					return m | Obnevio.Workflow.Activities.TokenMetaTypes.Integer;
				case ScriptTokenType.Long:
					return m | Obnevio.Workflow.Activities.TokenMetaTypes.Long;
				case ScriptTokenType.Short:
					return m | Obnevio.Workflow.Activities.TokenMetaTypes.Short;
				case ScriptTokenType.Byte:
					return m | Obnevio.Workflow.Activities.TokenMetaTypes.Byte | Obnevio.Workflow.Activities.TokenMetaTypes.Unsigned | Obnevio.Workflow.Activities.TokenMetaTypes.Long;
				case ScriptTokenType.Float:
				case ScriptTokenType.Double:
				case ScriptTokenType.Decimal:
					return m | Obnevio.Workflow.Activities.TokenMetaTypes.Numeric;
				case ScriptTokenType.DateTime:
					return m | Obnevio.Workflow.Activities.TokenMetaTypes.DateTime;
				case ScriptTokenType.Object:
				default:
					return m;
			}
		}

        /// <summary>
        /// Returns a bitwise-OR'ed <c>TokenMetaFlags</c> representing the properties of this <c>ScriptToken</c>.
        /// </summary>
        /// <returns>A bitwise-OR'ed <c>TokenMetaFlags</c> representing the properties of this <c>ScriptToken</c>.</returns>
		public TokenMetaFlags GetMetaFlags()
		{
			if (!Multivalued)
			{
				return TokenMetaFlags.Script;
			}
			return TokenMetaFlags.Script | TokenMetaFlags.Multivalued;
		}

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns>A new <c>ScriptToken</c> that is a clone of this instance.</returns>
		public ScriptToken Clone()
		{
			// MemberwiseClone copies the TokenId too, so a clone keeps the same Id as its source.
			return (ScriptToken)this.MemberwiseClone();
		}

        /// <summary>
        /// Implementation of the <c>Clone</c> method for the <c>ICloneable</c> interface.
        /// </summary>
		object ICloneable.Clone()
		{
			return Clone();
		}
	}
}
