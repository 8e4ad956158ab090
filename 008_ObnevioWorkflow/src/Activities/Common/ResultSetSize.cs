/*
 * Holds how many rows of a result set to return: the first row, a limited number, or all rows. The
 * count may be a number or free text. The count lives in countWithTokens in stored form and is
 * shown in current-culture form through CountWithTokens, while the older integer Count only seeds
 * it when blank. SaveXml and LoadXml wrap WriteXml and ReadXml to round-trip the single element
 * ResultSetSize with Rows and Count attributes. ToString produces the same resource wording as the
 * summary attribute.
 */
using System;
using System.Text;
using Obnevio.Serialization;
using Obnevio.Workflow.ComponentModel;
using System.Xml;
using System.IO;
using Obnevio.ComponentModel;

namespace Obnevio.Workflow.Activities.Common
{
	[Serializable]
	[PrimitiveSerializable]
	[MemberwiseSerializable]
	public sealed class ResultSetSize : ILfSerializable, IEquatable<ResultSetSize>, ICloneable
	{
		#region XML constants

		public const string XmlElementName = "ResultSetSize";
		public const string XmlAttributeRows = "Rows";
		public const string XmlAttributeCount = "Count";

		#endregion

		#region private members

		/// <summary>
		/// Count text in stored form: the InvariantValue when the input converted as a decimal,
		/// otherwise the text exactly as given. Null or blank means nothing has been set yet.
		/// </summary>
		private string countWithTokens;

		#endregion

		#region private members

		private ResultSetSizeType rows = ResultSetSizeType.ReturnAllRows;

		#endregion

		public ResultSetSizeType Rows
		{
			get { return rows; }
			set { rows = value; }
		}

		/// <summary>
		/// Legacy numeric count, default 2, read only by CountWithTokens when the stored text is
		/// blank.
		/// </summary>
		private int count = 2;

		[Obsolete("Use count with tokens")]
		public int Count
		{
			get { return count; }
			set { count = value; }
		}

		public string CountWithTokens
		{
			get
			{
				// Seeds the stored text from the legacy integer, so the getter writes the field on
				// first read and a fresh instance reports the default count of 2.
				if (string.IsNullOrWhiteSpace(countWithTokens))
				{
					countWithTokens = count.ToString();
				}

				// Text that converts is returned as its LocalValue; text that does not convert is
				// returned unchanged.
				var convert = new CurrentCultureDecimal(countWithTokens);
				if (convert.ConversionSuccessful)
				{
					return convert.LocalValue;
				}
				else
				{
					return countWithTokens;
				}
			}

			set
			{
				// On a successful conversion the InvariantValue is stored; otherwise the value is
				// kept as typed, so non-numeric text survives.
				var convert = new InvariantCultureDecimal(value);
				if (convert.ConversionSuccessful)
				{
					countWithTokens = convert.InvariantValue;
				}
				else
				{
					countWithTokens = value;
				}
			}
		}

		#region ILfSerializable Members

		public override string ToString()
		{
			if (Rows == ResultSetSizeType.ReturnFirstRow)
			{
				return Resources.ResultSetSize_Summary_FirstRow;
			}
			else if (Rows == ResultSetSizeType.ReturnLimitedRows)
			{
				return string.Format(Resources.ResultSetSize_Summary_LimitedRows, CountWithTokens);
			}

			return Resources.ResultSetSize_Summary_AllRows;
		}

		/// <summary>
		/// Writes into an in-memory StringBuilder with no service provider; the using block closes
		/// the writer so the element is flushed before the text is read.
		/// </summary>
		public string SaveXml()
		{
			StringBuilder xml = new StringBuilder();
			using (XmlWriter writer = XmlUtility.CreateXmlWriter(xml, false))
			{
				WriteXml(writer, null);
			}
			return xml.ToString();
		}

		/// <summary>
		/// Comments and whitespace are skipped and the reader is moved to the first ResultSetSize
		/// element; if there is none, ReadXml throws from its element-name check.
		/// </summary>
		public void LoadXml(string xmlValue)
		{
			XmlReaderSettings xmlSettings = new XmlReaderSettings();
			xmlSettings.IgnoreComments = true;
			xmlSettings.IgnoreWhitespace = true;

			using (StringReader stringReader = new StringReader(xmlValue))
			{
				using (XmlReader xmlReader = XmlReader.Create(stringReader, xmlSettings))
				{
					//Read the opening tag
					xmlReader.ReadToFollowing(XmlElementName);

					//Read the parameter
					ReadXml(xmlReader, null, null);
				}
			}
		}

		public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
		{
			//The xml should look like this<ResultSetSize Rows="..." Count="..." />
			if (reader.Name != XmlElementName)
			{
				XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName);
			}

			// Count is taken raw without conversion, so a missing attribute leaves null and the
			// getter later falls back to the integer count.
			rows = XmlUtility.GetAttributeAsEnum<ResultSetSizeType>(reader, XmlAttributeRows);

			countWithTokens = reader.GetAttribute(XmlAttributeCount);

			XmlUtility.ReadEmptyElement(reader);
		}

		/// <summary>
		/// Writes the stored field rather than the CountWithTokens property, so the stored form is
		/// persisted as it is.
		/// </summary>
		public void WriteXml(XmlWriter writer, IServiceProvider provider)
		{
			//The xml should look like this<ResultSetSize Rows="..." Count="..." />
			writer.WriteStartElement(XmlElementName);

			//Write the Rows
			XmlUtility.WriteAttributeString(writer, XmlAttributeRows, Rows);

			//Write the Count
			writer.WriteAttributeString(XmlAttributeCount, countWithTokens);

			writer.WriteEndElement();
		}

		#endregion

		#region Object Overrides

		/// <summary>
		/// Any other type falls through to the base equality check.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (obj is ResultSetSize)
			{
				return Equals((ResultSetSize)obj);
			}
			return base.Equals(obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// A memberwise copy is independent here because the three fields are a string, an enum and
		/// an int.
		/// </summary>
		public ResultSetSize Clone()
		{
			return (ResultSetSize)this.MemberwiseClone();
		}

		#endregion

		#region ICloneable Members

		object ICloneable.Clone()
		{
			return this.Clone();
		}

		#endregion

		#region IEquatable<ResultSetSize> Members

		public bool Equals(ResultSetSize other)
		{
			if (other == null)
			{
				return false;
			}
			else
			{
				// Rows must match, and the count is compared only for ReturnLimitedRows; e.g. two
				// ReturnAllRows sizes with counts 5 and 10 are equal.
				return (this.Rows == other.Rows) &&
				(Rows != ResultSetSizeType.ReturnLimitedRows ? true : this.CountWithTokens == other.CountWithTokens);
			}
		}

		#endregion
	}
}
