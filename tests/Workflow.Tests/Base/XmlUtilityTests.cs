using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Obnevio.Serialization;
using Xunit;

namespace Workflow.Tests.Base
{
    public class XmlUtilityTests
    {
        [Flags]
        public enum Options
        {
            None = 0,
            First = 1,
            Second = 2,
        }

        public class Item : ILfSerializable
        {
            public int Number;

            public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
            {
                this.Number = reader.GetAttributeAsInt32("Number");
                // The element must be consumed so that the next sibling can be read.
                XmlUtility.ReadEmptyElement(reader, "Item");
            }

            public void WriteXml(XmlWriter writer, IServiceProvider provider)
            {
                writer.WriteStartElement("Item");
                writer.WriteAttributeString("Number", this.Number);
                writer.WriteEndElement();
            }
        }

        [Fact]
        public void ValuesRoundTrip()
        {
            // A leap day with Utc kind checks that both the date and the kind round-trip.
            DateTime when = new DateTime(2024, 2, 29, 13, 45, 10, DateTimeKind.Utc);
            Guid id = Guid.NewGuid();
            byte[] bytes = Encoding.UTF8.GetBytes(new string('x', 500));
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlUtility.CreateXmlWriter(xml, true))
            {
                writer.WriteStartElement("Root");
                // 1L << 40 is 1099511627776, beyond Int32, so it is read back as Int64.
                XmlUtility.WriteAttributeString(writer, "Long", 1L << 40);
                // First | Second is 3 and must read back as both flags.
                XmlUtility.WriteAttributeString(writer, "Flags", Options.First | Options.Second);
                XmlUtility.WriteAttributeString(writer, "When", when);
                XmlUtility.WriteAttributeString(writer, "Ratio", 0.1f);
                // The null attribute reads back as missing: the defaults null and 7 are returned.
                XmlUtility.WriteAttributeString(writer, "Missing", null);
                // The char is read back with ReadElementContentAsInt, so it is stored as its code,
                // 233 for 'é'.
                XmlUtility.WriteElementString(writer, "Char", 'é');
                XmlUtility.WriteElementString(writer, "Yes", true);
                XmlUtility.WriteElementString(writer, "Id", id);
                XmlUtility.WriteCompressedBase64(writer, bytes, "Bytes");
                XmlUtility.WriteCompressedBase64(writer, null, "NoBytes");
                XmlUtility.WriteList(writer, new[] { new Item { Number = 1 }, new Item { Number = 2 } }, "Items", null);
                XmlUtility.WriteList(writer, new Item[0], "NoItems", null);
                writer.WriteEndElement();
            }

            // Whitespace is skipped so that each read lands on an element.
            using (XmlReader reader = XmlReader.Create(new StringReader(xml.ToString()), new XmlReaderSettings { IgnoreWhitespace = true }))
            {
                reader.MoveToContent();
                Assert.Equal(1L << 40, reader.GetAttributeAsInt64("Long"));
                Assert.Equal(Options.First | Options.Second, reader.GetAttributeAsEnum<Options>("Flags"));
                DateTime read = reader.GetAttributeAsInvariantDateTime("When", DateTimeStyles.AssumeUniversal);
                Assert.Equal(when, read);
                Assert.Equal(DateTimeKind.Utc, read.Kind);
                Assert.Equal(0.1f, reader.GetAttributeAsSingle("Ratio", 0f));
                Assert.Null(reader.GetAttributeAsNullableBoolean("Missing", null));
                Assert.Equal(7, reader.GetAttributeAsInt32("Missing", 7));
                reader.ReadStartElement("Root");
                Assert.Equal('é', (char)reader.ReadElementContentAsInt());
                Assert.True(reader.ReadElementContentAsBoolean(false));
                Assert.Equal(id, reader.ReadElementContentAsGuid(Guid.Empty));
                Assert.Equal(bytes, XmlUtility.ReadCompressedBase64(reader, "Bytes"));
                // Null bytes and an empty list both read back as written: null and empty.
                Assert.Null(XmlUtility.ReadCompressedBase64(reader, "NoBytes"));
                Assert.Equal(new[] { 1, 2 }, XmlUtility.ReadList<Item>(reader, "Items", null, null).Select(i => i.Number));
                Assert.Empty(XmlUtility.ReadList<Item>(reader, "NoItems", null, null));
                reader.ReadEndElement();
            }

            Item loaded = new Item();
            // The named element is found below the Wrapper root.
            loaded.LoadXml("<Wrapper><Item Number=\"5\"/></Wrapper>", "Item", null, null, false);
            Assert.Equal(5, loaded.Number);
            Item copy = new Item();
            copy.LoadXml(loaded.SaveXml(), null, null);
            Assert.Equal(5, copy.Number);
        }

        [Fact]
        public void BadXmlIsReportedWithItsPlace()
        {
            XmlReader reader = XmlReader.Create(new StringReader("<A>\n  <B Count=\"many\" Kind=\"Third\"/>\n</A>"));
            reader.ReadStartElement("A");
            reader.MoveToContent();
            XmlException bad = Assert.Throws<XmlException>(() => reader.GetAttributeAsInt32("Count", 0));
            Assert.Equal(2, bad.LineNumber);
            Assert.Contains("'Count'", bad.Message);
            // An enum name not in Options throws instead of giving the default.
            Assert.Throws<XmlException>(() => reader.GetAttributeAsEnum<Options>("Kind", Options.None));
            // The message names both the expected element and the one found.
            XmlException unexpected = Assert.Throws<XmlException>(() => XmlUtility.ReadEmptyElement(reader, "C"));
            Assert.Contains("'C'", unexpected.Message);
            Assert.Contains("'B'", unexpected.Message);

            Item item = new Item();
            // With true a missing element throws; with false it is ignored and the item keeps its
            // value.
            Assert.Throws<XmlException>(() => item.LoadXml("<Other/>", "Item", null, null, true));
            item.LoadXml("<Other/>", "Item", null, null, false);

            using (LfXmlTextReader lfReader = new LfXmlTextReader(new StringReader("<A/>")))
            {
                lfReader.Read();
                XmlUtility.AddError(lfReader, new XmlException("not critical"), false);
                XmlUtility.AddError(lfReader, new XmlException("fatal"), true);
                Assert.Equal(new[] { false, true }, lfReader.Errors.Select(e => e.IsFatal));
                StringBuilder report = new StringBuilder();
                lfReader.Errors[0].GenerateErrorReport(report);
                Assert.StartsWith("Line 1, position 2: not critical", report.ToString());
            }
            // On a plain XmlReader a fatal error is thrown, as XmlException even when given
            // another exception type.
            Assert.Throws<XmlException>(() => XmlUtility.AddError(reader, new Exception("fatal"), true));
        }
    }
}
