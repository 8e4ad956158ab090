using System.IO;
using System.Text;
using System.Xml;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;
using Xunit;

namespace Workflow.Tests.Runtime
{
    public class MarkupSerializerTests
    {
        [Fact]
        public void ObnevioMarkupSerializerRoundTripsWorkflowData()
        {
            var map = new TrusteeFolderMap { Name = "Archive" };
            map.Items.Add(new TrusteeFolderMapItem(@"DOMAIN\ann", @"\Archive\Ann"));
            map.Items.Add(new TrusteeFolderMapItem(@"DOMAIN\bob", @"\Archive\Bob"));
            var serializer = new ObnevioMarkupSerializer();

            var markup = new StringBuilder();
            // The writer is disposed before the markup is read so that all of it reaches the
            // StringBuilder.
            using (XmlWriter writer = XmlWriter.Create(markup))
            {
                serializer.Serialize(writer, map);
            }
            TrusteeFolderMap back;
            using (XmlReader reader = XmlReader.Create(new StringReader(markup.ToString())))
            {
                back = (TrusteeFolderMap)serializer.Deserialize(reader);
            }

            Assert.Equal("Archive", back.Name);
            Assert.Equal(2, back.Items.Count);
            // The second item is checked to show that the item order survives the round trip.
            Assert.Equal(@"DOMAIN\bob", back.Items[1].UserQualifiedName);
            Assert.Equal(@"\Archive\Bob", back.Items[1].Folder);
        }
    }
}
