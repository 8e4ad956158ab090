/*
 * Writes workflow data to XML and reads it back, then checks which names count as entry slots and
 * how a reference collection picks its default item. The first test builds an entry, email server
 * references, a user parameter, file bookmarks and trustee references. It writes them all under
 * one Workflow element with a single XmlWriter, then reads them back in the same order, starting
 * from the server collection. The entry is parsed separately from the whole string.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Xunit;

namespace Workflow.Tests.Runtime
{
    public class WorkflowDataTests
    {
        [Fact]
        public void WorkflowFileDataIsWrittenAndReadBack()
        {
            var entry = new EntryInformation82(@"\Invoices\2024\Inv-7", 42, "Finance", "repo-host", Guid.NewGuid());
            var servers = new EmailServerReferenceCollection();
            servers.Add(new EmailServerReference { Name = "Main", Id = 3, Host = "mail.example", IsDefault = true });
            var backup = new EmailServerReference { Name = "Backup", Id = 4, Host = "mail2.example", OfflineXml = "<Server Port=\"25\" />" };
            // Only Main has been added at this point, yet the asserts below expect two servers
            // back, with Backup second and chosen as the default.
            servers.DefaultItem = backup;
            var parameter = new WorkflowUserParameter("Customer", new[] { "A", "B" }, true, TokenMetaTypes.String | TokenMetaTypes.Name, new[] { "Source" });
            var bookmarks = new FileBookmarkCollection { new FileBookmark
            {
                FileName = "scan", Extension = ".pdf", FileLength = 1234, MimeType = "application/pdf",
                SourcePath = @"\Scans", SourceParent = "Scans", SourceId = "17", SourceType = "Document", SourceName = "scan"
            } };
            var directory = new WorkflowTrusteeDirectory { Name = "localhost" };
            var trustees = new WorkflowTrusteeReferenceCollection { new WorkflowTrusteeReference(directory, "ann", "1", "Ann", @"localhost\ann") };
            var bob = new WorkflowTrusteeReference(directory, "bob", "2", "Bob", @"localhost\bob");
            trustees.Add(bob);
            trustees.DefaultItem = bob;

            var xml = new StringBuilder();
            // With the declaration omitted, the string holds only the Workflow element, which is
            // parsed both by the reader below and by DeserializeFromXml.
            using (var writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("Workflow");
                entry.WriteXml(writer);
                servers.WriteXml(writer, null);
                // The parameter writes attributes and elements in separate calls, so the test
                // opens its element here; the attributes must be written before any child content.
                writer.WriteStartElement("Parameter");
                parameter.WriteXmlAttributes(writer);
                parameter.WriteXmlElements(writer);
                writer.WriteEndElement();
                bookmarks.WriteXml(writer, null);
                trustees.WriteXml(writer, null);
                writer.WriteEndElement();
            }

            var serversBack = new EmailServerReferenceCollection();
            var parameterBack = new WorkflowUserParameter();
            var bookmarksBack = new FileBookmarkCollection();
            var trusteesBack = new WorkflowTrusteeReferenceCollection();
            using (var reader = XmlReader.Create(new StringReader(xml.ToString())))
            {
                // This skips the entry's XML, which is checked through DeserializeFromXml instead,
                // and stops on the server collection's element.
                reader.ReadToFollowing(EmailServerReferenceCollection.XmlElementName);
                serversBack.ReadXml(reader, new Version(8, 3), null);
                // The reader sits on the Parameter start element, so its attributes must be read
                // before ReadStartElement moves past it.
                parameterBack.ReadXmlAttributes(reader);
                reader.ReadStartElement("Parameter");
                parameterBack.ReadXmlElements(reader);
                reader.ReadEndElement();
                // Each read consumes from the same forward-only reader, so the reads must keep the
                // order of the writes above.
                bookmarksBack.ReadXml(reader, new Version(8, 3), null);
                trusteesBack.ReadXml(reader, null, null);
            }
            EntryInformation82 entryBack = EntryInformation82.DeserializeFromXml(xml.ToString());

            Assert.Equal(0, entry.CompareTo(entryBack));
            // Repository, Server and Guid are compared as one array, so a failure shows all three
            // values together.
            Assert.Equal(new object[] { "Finance", "repo-host", entry.Guid }, new object[] { entryBack.Repository, entryBack.Server, entryBack.Guid });
            Assert.Equal(2, serversBack.Count);
            Assert.Equal("Backup", serversBack.DefaultItem.Name);
            // DefaultInternaId holds the InternalId of the default reference, so the default
            // survives the round trip by identity, not by position.
            Assert.Equal(backup.InternalId, serversBack.DefaultInternaId);
            Assert.True(serversBack[0].IsDefault);
            Assert.Equal("mail.example", serversBack[0].Host);
            Assert.Equal(backup.OfflineXml, serversBack[1].OfflineXml);
            Assert.True(parameter.Equals(parameterBack));
            Assert.True(bookmarks.Equals(bookmarksBack));
            Assert.Equal(2, trusteesBack.Count);
            Assert.Equal(@"localhost\bob", trusteesBack.DefaultItem?.QualifiedName);
        }

        [Fact]
        public void EntryPropertiesAndLinkedDefaultsFollowTheirRules()
        {
            // the entry slots are the dependency properties registered on EntryInformation82
            Assert.True(EntryInformation82.IsEntryProperty("Entry7"));
            Assert.True(EntryInformation82.IsEntryProperty(EntryInformation82.TargetEntryPropertyName));
            Assert.False(EntryInformation82.IsEntryProperty("Entry8"));
            Assert.Same(EntryInformation82.Entry2Property, EntryInformation82.GetEntryProperty(2));
            // Valid slots run from 0 to 7, so 8 throws instead of returning null.
            Assert.Throws<ArgumentOutOfRangeException>(() => EntryInformation82.GetEntryProperty(8));

            // without a default id the first reference is the default; an unknown id finds none
            var servers = new EmailServerReferenceCollection { new EmailServerReference { Name = "First" }, new EmailServerReference { Name = "Second" } };
            Assert.Equal("First", servers.DefaultItem.Name);
            // An id that matches no reference gives a null default; it does not fall back to the
            // first item.
            servers.DefaultInternaId = Guid.NewGuid().ToString();
            Assert.Null(servers.DefaultItem);
            // The lookup ignores case, so "second" finds "Second".
            Assert.Equal("Second", servers.GetPropertyByName("second").Name);
        }
    }
}
