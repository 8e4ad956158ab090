using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using CustomActivityExample;
using Obnevio.ComponentModel.Design;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Xunit;

namespace Workflow.Tests.Sdk
{
    /// <summary>
    /// The example custom activity (examples/CustomActivity) in the designer's workflow model.
    /// </summary>
    public class ExampleActivityTests
    {
        /// <summary>
        /// Builds a root with one connection profile and two count-words activities, counter at
        /// index 0 and total at index 1. Other tests reuse it, and counter's token is the one they
        /// rename or read back.
        /// </summary>
        internal static WorkflowBase NewWorkflow(out CountWordsActivityProxy counter, out CountWordsActivityProxy total)
        {
            LfSequentialWorkflowProxy root = new LfSequentialWorkflowProxy();
            WorkflowBase workflow = new WorkflowBase(root);
            root.Initialize(workflow);
            // the connection profile the activities take
            WorkflowConnectionProfile profile = new WorkflowConnectionProfile { ProfileId = System.Guid.NewGuid() };
            profile.SetProfile(new Obnevio.Connection.ConnectionProfile("Main", "localhost", "Repository", "admin", "admin"));
            root.GetProfiles().Add(profile);
            counter = (CountWordsActivityProxy)workflow.CreateActivity(typeof(CountWordsActivityProxy));
            workflow.AddActivity(root, counter, 0);
            total = (CountWordsActivityProxy)workflow.CreateActivity(typeof(CountWordsActivityProxy));
            workflow.AddActivity(root, total, 1);
            return workflow;
        }

        [Fact]
        public void ActivityOffersItsTokenAndRenamesItWhereItIsUsed()
        {
            TestDisplay.Ensure();
            CountWordsActivityProxy counter, total;
            NewWorkflow(out counter, out total);
            // Only the first reference belongs to counter's token; "Other_Words" ends the same but
            // must survive the rename untouched.
            total.SetProperty(CountWordsActivityProxy.TextPropertyName, "%(CountWords_Words) words, %(Other_Words) others");
            Assert.Contains("CountWords_Words", ActivityTokenUtil.GetExistingTokenNames(total));

            // The name is changed in the token's edit control, which the edit panel sets on the activity.
            TokenNameEditControl editor = new TokenNameEditControl();
            editor.Context = new TypeDescriptorContext(null, counter, System.ComponentModel.TypeDescriptor.GetProperties(counter)[CountWordsActivityProxy.ResultTokenPropertyName]);
            editor.Value = counter.ResultToken;
            // Save raises ValueChanged, and only this handler carries the new definition to the
            // activity, as the edit panel would; without it total's text would not change.
            editor.ValueChanged += delegate { counter.SetProperty(CountWordsActivityProxy.ResultTokenPropertyName, editor.Value); };
            // The rename has to keep this id, since definitions are paired by id.
            System.Guid id = counter.ResultToken.TokenId;
            editor.NameBox.Text = "WordCount";
            editor.Save();

            Assert.Equal("WordCount", counter.ResultToken.Name);
            Assert.Equal(id, counter.ResultToken.TokenId);
            Assert.Equal("%(CountWords_WordCount) words, %(Other_Words) others", total.Text);
            Assert.Contains("CountWords_WordCount", ActivityTokenUtil.GetExistingTokenNames(total));
            Assert.DoesNotContain("CountWords_Words", ActivityTokenUtil.GetExistingTokenNames(total));
        }

        [Fact]
        public void ActivityIsValidatedSavedAndPublished()
        {
            CountWordsActivityProxy counter, total;
            WorkflowBase workflow = NewWorkflow(out counter, out total);
            // Validation is read only after a refresh; the empty Text gives exactly one error.
            workflow.RefreshValidation();
            Assert.False(counter.IsValid);
            Assert.Equal("Enter the text to count the words of.", counter.ValidationErrors.Single().ErrorText);

            counter.SetProperty(CountWordsActivityProxy.TextPropertyName, "One two 3");
            counter.SetProperty(CountWordsActivityProxy.IgnoreNumbersPropertyName, true);
            // ResultToken is replaced by a renamed copy that keeps the token id.
            counter.SetProperty(CountWordsActivityProxy.ResultTokenPropertyName, counter.ResultToken.Rename("WordCount"));
            Assert.True(counter.IsValid);

            // Saved as the designer saves a .wfx file, and read back.
            StringWriter xml = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { Indent = true }))
            {
                // The workflow's XML sits inside the same two wrapper elements the designer
                // writes, which the serializer reads back.
                writer.WriteStartElement("Designer");
                writer.WriteStartElement("SequentialWorkflowActivityProxy");
                ((IXmlSerializable)workflow).WriteXml(writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            IWorkflow read;
            // The writer indents, so whitespace nodes are skipped on the way back in.
            using (XmlReader reader = XmlReader.Create(new StringReader(xml.ToString()), new XmlReaderSettings { IgnoreWhitespace = true }))
            {
                read = WorkflowSerializer.Instance.ReadWorkflowFromXml(reader);
            }
            CountWordsActivityProxy copy = (CountWordsActivityProxy)read.RootActivity.Children[0];
            // The token id must survive the round trip along with the name.
            Assert.Equal(new object[] { "One two 3", true, "WordCount", counter.ResultToken.TokenId },
                new object[] { copy.Text, copy.IgnoreNumbers, copy.ResultToken.Name, copy.ResultToken.TokenId });

            StringWriter code = new StringWriter();
            // The published code names the field after the activity and sets ResultToken by the
            // token's name, not its id.
            workflow.Publish(code, "1.0.0.0");
            string text = code.ToString();
            Assert.Contains("private CustomActivityExample.CountWordsActivity CountWords;", text);
            Assert.Contains("this.CountWords.Text = \"One two 3\";", text);
            Assert.Contains("this.CountWords.IgnoreNumbers = true;", text);
            Assert.Contains("this.CountWords.ResultToken = \"WordCount\";", text);
        }
    }
}
