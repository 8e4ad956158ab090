using System;
using System.IO;
using System.Xml;
using Obnevio.Connection;
using Obnevio.Connection.Lfso;
using Xunit;

namespace Workflow.Tests.Base
{
    public class ConnectionProfileTests
    {
        [Fact]
        public void ProfileXmlKeepsEverySettingAndHidesThePassword()
        {
            // The password holds XML-special characters, so neither its raw form nor its
            // entity-escaped form may show up in the output.
            ConnectionProfile profile = new ConnectionProfile("Main", "localhost", "Repo", "admin", "p<a>ss");
            profile.WindowsAuthentication = true;
            profile.ApplicationName = "Designer";

            string xml = profile.ToXML();
            // The raw and the escaped form are both checked, so the password can't be in the XML
            // under either spelling, yet it still reads back.
            Assert.DoesNotContain("p<a>ss", xml);
            Assert.DoesNotContain("p&lt;a&gt;ss", xml);

            ConnectionProfile copy = new ConnectionProfile();
            copy.FromXML(xml);
            ConnectionInfo info = copy.ToConnectionInfo();
            Assert.Equal(new[] { "Main", "localhost", "Repo", "admin", "p<a>ss", "Designer" },
                new[] { copy.ProfileName, info.Server, info.Repository, info.User, info.Password, info.ApplicationName });
            Assert.True(info.WindowsAuthentication);

            // Read from inside a document, the reader is left on what follows the profile.
            XmlReader reader = XmlReader.Create(new StringReader("<TaskProfile>" + xml + "<Next/></TaskProfile>"));
            reader.ReadStartElement("TaskProfile");
            ConnectionProfile nested = new ConnectionProfile();
            nested.ReadXml(reader);
            Assert.Equal("Repo", nested.Repository);
            Assert.True(reader.IsStartElement("Next"));

            ConnectionProfile empty = new ConnectionProfile();
            // A profile with no Password attribute reads back an empty password, not null.
            empty.FromXML("<ConnectionProfile Server=\"s\"/>");
            Assert.Equal(string.Empty, empty.Password);
            // A root element of any other name is refused with an XmlException.
            Assert.Throws<XmlException>(() => empty.FromXML("<Other/>"));
        }

        [Fact]
        public void ProfilesOpenRepositoryConnections()
        {
            ConnectionProfile profile = new ConnectionProfile("Main", "localhost", "Repository", "jdoe", "jdoe");
            // This needs a server at localhost with a "Repository" repository that user jdoe can
            // open.
            using (LFConnection connection = LFConnection.OpenConnection(profile.ToConnectionInfo()))
            {
                Assert.Equal("localhost", connection.ServerName);
                ILFEntry entry = connection.Repository.GetEntryByPath("\\Documents\\Welcome");
                Assert.Equal("\\Documents\\Welcome", connection.Repository.GetEntryById(entry.ID).FullPath);
            }

            profile.Password = "wrong";
            // The refusal may come as any exception type; IsLFSOException decides whether it
            // carries a repository error code.
            Exception refused = Assert.ThrowsAny<Exception>(() => LFConnection.Validate(profile.ToConnectionInfo()));
            Assert.True(LFSOException.IsLFSOException(refused));
            Assert.NotEqual(0, new LFSOException(refused).ErrorCode);

            // Shared connections share one session until the connection manager closes it.
            profile.Password = "jdoe";
            ConnectionInfo first = profile.ToConnectionInfo();
            first.Shared = true;
            ConnectionInfo second = profile.ToConnectionInfo();
            second.Shared = true;
            LFConnection.OpenConnection(first).Close();
            LFConnection.OpenConnection(second).Close();
            Assert.Equal(first.InstanceId, second.InstanceId);
            ConnectionManager.CloseConnection(first.InstanceId);
            // After the close, opening the second info again starts a new session, so its id no
            // longer matches.
            LFConnection.OpenConnection(second).Close();
            Assert.NotEqual(first.InstanceId, second.InstanceId);
        }
    }
}
