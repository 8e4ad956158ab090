using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.Conditions;
using Xunit;

namespace Workflow.Tests.Designer
{
    public class DesignerTests
    {
        /// <summary>
        /// An activity that offers one token, "Count", named after the activity.
        /// </summary>
        [ProxyFor(typeof(System.Workflow.Activities.SequenceActivity))]
        public class CounterProxy : ActivityProxyEx, IManageTokens
        {
            public IEnumerable<Token> GetManagedTokens(CultureInfo cultureInfo)
            {
                // The token's first part is the activity's SafeName, so references such as
                // %(Name_Count) have to follow a rename.
                return new[] { new Token(this.SafeName, "Count", typeof(int), null, false) };
            }
        }

        private static WorkflowBase NewWorkflow(out LfSequentialWorkflowProxy root, params IActivityProxyEx[] activities)
        {
            // The workflow is built on the root, and only then is the root initialized with that
            // workflow.
            root = new LfSequentialWorkflowProxy();
            WorkflowBase workflow = new WorkflowBase(root);
            root.Initialize(workflow);
            foreach (IActivityProxyEx activity in activities)
            {
                // Adding at Children.Count appends in order; a repeated display name is numbered,
                // as in "Sequence 2".
                workflow.AddActivity(root, activity, root.Children.Count);
            }
            return workflow;
        }

        private static string Names(ICompositeActivityProxyEx parent)
        {
            return string.Join(",", parent.Children.Select(a => a.DisplayName));
        }

        [Fact]
        public void MovingAnActivityIsUndoneAndRedone()
        {
            var first = new SequenceActivityProxy();
            LfSequentialWorkflowProxy root;
            WorkflowBase workflow = NewWorkflow(out root, first, new SequenceActivityProxy());
            var parallel = (ParallelActivityProxy)workflow.CreateActivity(typeof(ParallelActivityProxy));
            workflow.AddActivity(root, parallel, 2);
            Assert.Equal("Sequence,Sequence 2,Parallel", Names(root));

            // Index 3 counts the three children before first is taken out, so it ends up last.
            workflow.MoveActivity(first, root, 3);
            Assert.Equal("Sequence 2,Parallel,Sequence", Names(root));
            // Children[1] of the parallel is its second branch.
            ICompositeActivityProxyEx branch = (ICompositeActivityProxyEx)parallel.Children[1];
            workflow.MoveActivity(first, branch, 0);
            Assert.Same(branch, first.Parent);

            // Each move is its own undo step: the first Undo reverses only the move into the
            // branch.
            workflow.UndoManager.Undo();
            Assert.Equal("Sequence 2,Parallel,Sequence", Names(root));
            workflow.UndoManager.Undo();
            Assert.Equal("Sequence,Sequence 2,Parallel", Names(root));
            Assert.Same(root, first.Parent);

            // Redo replays only the first move again.
            workflow.UndoManager.Redo();
            Assert.Equal("Sequence 2,Parallel,Sequence", Names(root));
        }

        [Fact]
        public void RenamingAnActivityRenamesItsTokensInTheWorkflowParameters()
        {
            var counter = new CounterProxy();
            LfSequentialWorkflowProxy root;
            WorkflowBase workflow = NewWorkflow(out root, counter);
            string oldName = counter.SafeName;
            // %(Other_Count) belongs to another activity and must be left as it is.
            var output = new WorkflowUserParameter("Total", new[] { "%(" + oldName + "_Count) items, %(Other_Count) others" }, false, TokenMetaTypes.String, true);
            output.Style = ParameterStyle.Constant;
            root.Parameters = new ParameterCollection(new List<IWorkflowParameter> { output });

            // Setting DisplayName alone is enough to update SafeName and the parameter text.
            counter.DisplayName = "Tally";

            Assert.Equal("Tally", counter.SafeName);
            Assert.Equal("%(Tally_Count) items, %(Other_Count) others", root.Parameters[0].Value[0]);

            string renamed;
            // Only whole token names are renamed: A_ii starts with A_i but stays unchanged.
            Assert.True(ActivityTokenUtil.UpdateNameOfTokens("Sum: %(A_i) of %(A_ii)", "A_i", "A_j", TokenRenamedPart.TokenName, null, out renamed));
            Assert.Equal("Sum: %(A_j) of %(A_ii)", renamed);
            // The result is false when the text holds nothing to rename.
            Assert.False(ActivityTokenUtil.UpdateNameOfTokens("no tokens", "A", "B", TokenRenamedPart.FullName, null, out renamed));
        }

        [Fact]
        public void StartingRuleConditionsAreReadFromTheirXml()
        {
            string type = typeof(DebugCondition).AssemblyQualifiedName;
            // A Condition without Type is a group: this one is an "or" and negated, while the
            // inner bare group defaults to "and".
            var root = ConditionSerializer.CreateCondition(
                "<Condition IsConjunction=\"false\" Negated=\"true\">" +
                "  <Condition Type=\"" + type + "\" Operation=\"Begins\"><Value>Inv</Value><Value>Rec</Value></Condition>" +
                "  <Condition><Condition Type=\"" + type + "\" Operation=\"Less\"><Value>10</Value></Condition></Condition>" +
                "</Condition>");

            Assert.False(root.IsConjunction);
            Assert.True(root.IsNegated);
            var first = (DebugCondition)root.Conditions[0];
            Assert.Equal(ConditionOperator.Begins, first.Operator);
            Assert.Equal(new object[] { "Inv", "Rec" }, first.Value);
            var group = (CompositeConditionEx)root.Conditions[1];
            Assert.True(group.IsConjunction);
            // Depth counts from the root: the group is at depth 1, its child at depth 2.
            Assert.Equal(2, group.Conditions[0].Depth);

            // A lone typed condition is still returned wrapped in a group, hence
            // single.Conditions.
            var single = ConditionSerializer.CreateCondition("<Condition Type=\"" + type + "\" Operation=\"Ends\" />");
            Assert.IsType<DebugCondition>(single.Conditions.Single());
            // A Type name that can't be resolved throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => ConditionSerializer.CreateCondition("<Condition Type=\"No.Such.Condition\" />"));

            // Eight leading spaces read as depth 2; the text before the colon gives Success.
            var line = ParsedConditionLine.ParseFromLine("        False: Amount is less than 10");
            Assert.Equal(2, line.Depth);
            Assert.False(line.Success);
            Assert.Equal("Amount is less than 10", line.Message);
        }

        [Fact]
        public void PublishingWritesTheWorkflowAsCSharp()
        {
            var enabled = new SequenceActivityProxy();
            var disabled = new SequenceActivityProxy();
            LfSequentialWorkflowProxy root;
            WorkflowBase workflow = NewWorkflow(out root, enabled, disabled);
            // A disabled activity is still published, only with Enabled = false.
            disabled.Enabled = false;
            root.Parameters = new ParameterCollection(new List<IWorkflowParameter>
            {
                new WorkflowUserParameter("Amount", new[] { "5" }, false, TokenMetaTypes.Numeric, new string[0])
            });

            var code = new StringWriter();
            // The version string given here becomes the assembly version attribute of the
            // generated code.
            workflow.Publish(code, "2.1.0.0");
            string text = code.ToString();

            Assert.Contains("[assembly: System.Reflection.AssemblyVersionAttribute(\"2.1.0.0\")]", text);
            Assert.Contains("public class Workflow : Obnevio.Workflow.Activities.SequentialWorkflow", text);
            // The field name drops the space of "Sequence 2".
            Assert.Contains("private System.Workflow.Activities.SequenceActivity Sequence2;", text);
            // Activities are added in the order of the root's children.
            Assert.True(text.IndexOf("this.Activities.Add(this.Sequence);") < text.IndexOf("this.Activities.Add(this.Sequence2);"));
            Assert.Contains("this.Sequence.Enabled = true;", text);
            Assert.Contains("this.Sequence2.Enabled = false;", text);
            Assert.Contains("this.UserDefinedParameters = ", text);
            Assert.Contains("\"Amount\"", text);
        }
    }
}
