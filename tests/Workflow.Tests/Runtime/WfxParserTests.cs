using System;
using System.Linq;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.ComponentModel.BusinessProcess;
using Obnevio.Workflow.ComponentModel.Parser;
using Xunit;

namespace Workflow.Tests.Runtime
{
    public class WfxParserTests
    {
        /// <summary>
        /// One multivalued parameter with two values, an email server attached property and
        /// business process options, which the first test reads back.
        /// </summary>
        private const string Wfx =
            "<Designer><SequentialWorkflowActivityProxy Type=\"Obnevio.Workflow.Activities.SequentialWorkflow\">" +
            "<WorkflowParameters><Parameter TokenName=\"Customer\" Style=\"InputFromWorkflow\" TokenTags=\"String, Name\" IsMultivalued=\"true\">" +
            "<Values Count=\"2\"><Value>A</Value><Value>B</Value></Values><SourceNames Count=\"1\"><SourceName>Source</SourceName></SourceNames>" +
            "</Parameter></WorkflowParameters>" +
            "<AttachedProperties><Property Key=\"EmailServerReferenceCollection\" PropertyType=\"EmailServers\" /></AttachedProperties>" +
            "<WorkflowBusinessProcessOptions Enabled=\"true\" ProfileId=\"p1\" Flags=\"RecordMilestoneEvents, SetStartingMilestone\">" +
            "<Milestones><Starting>Received</Starting></Milestones><CustomInstanceName>Invoice</CustomInstanceName></WorkflowBusinessProcessOptions>" +
            "</SequentialWorkflowActivityProxy></Designer>";

        [Fact]
        public void WfxParserReadsAWorkflowFile()
        {
            WfxParser parser = WfxParser.CreateFromSource(Wfx);

            Parameter parameter = parser.GetParameters().Single();
            Assert.Equal("Customer", parameter.TokenName);
            Assert.Equal("InputFromWorkflow", parameter.Style);
            // The comma-separated TokenTags are read as a flags combination.
            Assert.Equal(TokenMetaTypes.String | TokenMetaTypes.Name, parameter.TokenTags);
            Assert.True(parameter.IsMultivalued);
            Assert.Equal(new[] { "A", "B" }, parameter.GetValues());
            Assert.Equal(new[] { "Source" }, parameter.GetSourceNames());
            Assert.NotNull(parser.GetAttachedPropertyElement("EmailServerReferenceCollection", AttachedPropertyType.EmailServers));
            // A lookup must match both the key and the property type; the same key with another
            // type finds nothing.
            Assert.Null(parser.GetAttachedPropertyElement("EmailServerReferenceCollection", AttachedPropertyType.Attachments));

            WorkflowBusinessProcessOptions options = WorkflowBusinessProcessOptions.CreateFromParser(parser);
            Assert.True(options.Enabled);
            // The ProfileId attribute is read into ConnectionProfileId.
            Assert.Equal("p1", options.ConnectionProfileId);
            Assert.Equal(WorkflowBusinessProcessFlags.RecordMilestoneEvents | WorkflowBusinessProcessFlags.SetStartingMilestone, options.Flags);
            Assert.Equal("Received", options.StartingMilestone);

            // changes go into the parsed document
            parameter.IsMultivalued = false;
            // The process id 77 is written into the options element as the LfProcessId attribute.
            WorkflowBusinessProcessOptions.SetRuntimeDataToParser(parser, 77);
            // Parsing the document's text again proves that the changes live in the XML itself and
            // not only in the objects.
            WfxParser reparsed = WfxParser.CreateFromSource(parser.Document.OuterXml);
            Assert.False(reparsed.GetParameters().Single().IsMultivalued);
            Assert.Equal("77", reparsed.WorkflowElement["WorkflowBusinessProcessOptions"].GetAttribute("LfProcessId"));
            Assert.Equal(77, WorkflowBusinessProcessOptions.CreateFromParser(reparsed).LfProcessId);
        }

        [Fact]
        public void WfxParserRejectsFilesThatAreNoWorkflow()
        {
            // Only some exception is expected; the reason is carried in Data["Details"] and the
            // code in the message.
            Exception noDesigner = Assert.ThrowsAny<Exception>(() => WfxParser.CreateFromSource("<Workflow />"));
            Assert.Equal("Missing designer element", noDesigner.Data["Details"]);
            Assert.Contains("[132-WF]", noDesigner.Message);

            Exception otherRoot = Assert.ThrowsAny<Exception>(() => WfxParser.CreateFromSource("<Designer><StateMachineProxy /></Designer>"));
            Assert.Equal("Unknown workflow type", otherRoot.Data["Details"]);
            // The unknown root element is named in Data["Type"].
            Assert.Equal("StateMachineProxy", otherRoot.Data["Type"]);

            // a workflow without parameters or attached properties has none
            WfxParser plain = WfxParser.CreateFromSource("<Designer><SequentialWorkflowActivityProxy /></Designer>");
            // With no parameters element, the result is an empty list and not null.
            Assert.Empty(plain.GetParameters());
            Assert.Null(plain.GetAttachedPropertyElement("EmailServerReferenceCollection", AttachedPropertyType.EmailServers));
        }
    }
}
