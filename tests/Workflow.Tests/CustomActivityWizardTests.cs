using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TemplateWizard;
using Obnevio.Workflow.CustomActivityTemplateWizard;
using Xunit;

namespace Workflow.Tests
{
    /// <summary>
    /// Each theory runs once per language and checks the replacement values the wizard writes, not
    /// the generated files.
    /// </summary>
    public class CustomActivityWizardTests
    {
        /// <summary>
        /// Runs the wizard as Visual Studio does for project Orders; once the form is up, plays the
        /// user: sets the named controls and presses OK (closing the form if OK is disabled).
        /// </summary>
        private static Dictionary<string, string> RunWizard(string language, params KeyValuePair<string, object>[] answers)
        {
            TestDisplay.Ensure();
            EventHandler handler = null;
            // Idle fires again and again while the modal form runs, so the handler waits until the
            // form is visible, then detaches itself so the answers are applied once.
            handler = delegate
            {
                Form form = Application.OpenForms.OfType<UserInputForm>().FirstOrDefault();
                if (form == null || !form.Visible)
                {
                    return;
                }
                Application.Idle -= handler;
                foreach (KeyValuePair<string, object> answer in answers)
                {
                    // Find searches nested controls; indexing [0] throws on a misspelt name,
                    // failing the test instead of skipping the answer.
                    Control control = form.Controls.Find(answer.Key, true)[0];
                    if (control is CheckBox box)
                    {
                        // Answer values must match the control: bool for check and radio boxes,
                        // string for any other; a wrong type throws InvalidCastException.
                        box.Checked = (bool)answer.Value;
                    }
                    else if (control is RadioButton radio)
                    {
                        radio.Checked = (bool)answer.Value;
                    }
                    else
                    {
                        control.Text = (string)answer.Value;
                    }
                }
                ((Button)form.Controls.Find("uxAccept", true)[0]).PerformClick();
                // A rejected input leaves OK disabled and PerformClick then does nothing, so the
                // form is closed here; that ends the wizard as a backout.
                if (form.Visible)
                {
                    form.Close();
                }
            };
            Application.Idle += handler;

            // RunStarted writes its results into this same dictionary; the project name Orders is
            // where defaults such as OrdersActivity come from.
            Dictionary<string, string> replacements = new Dictionary<string, string> { { "$safeprojectname$", "Orders" }, { "$language$", language } };
            try
            {
                // No automation object and no custom parameters: the wizard runs outside Visual
                // Studio.
                new CustomActivityWizard().RunStarted(null, replacements, WizardRunKind.AsNewProject, new object[0]);
            }
            finally
            {
                // Also detached here, so a handler whose form never showed can't fire in a later
                // test.
                Application.Idle -= handler;
            }
            return replacements;
        }

        private static KeyValuePair<string, object> Set(string control, object value)
        {
            return new KeyValuePair<string, object>(control, value);
        }

        [Theory]
        [InlineData("CSharp")]
        [InlineData("VisualBasic")]
        public void ASingleEntryTaskActivityGetsItsTaskMembersAndAModuleThatOpensTheConnection(string language)
        {
            bool cs = language == "CSharp";
            Dictionary<string, string> r = RunWizard(language, Set("uxTaskCheckBox", true));

            Assert.Equal("OrdersActivity", r["$activityclassname$"]);
            Assert.Equal("CustomSingleEntryTaskActivity", r["$baseactivity$"]);
            // With only the task box checked, the other defaults give LFSO 9.0 and a single-entry
            // task base.
            Assert.Equal(cs ? "using LFSO90Lib;" : "Imports LFSO90Lib", r["$lfsousing$"]);
            Assert.Contains(cs ? "return typeof(OrdersActivityModule);" : "Return GetType(OrdersActivityModule)", r["$activitycode$"]);
            // Expected code joins lines with "\n" and has no indentation, so the strings must
            // match exactly.
            Assert.StartsWith(cs ? "public class OrdersActivityModule : CustomTaskModuleBase\n{" : "Public Class OrdersActivityModule \nInherits CustomTaskModuleBase", r["$modulecode$"]);
            Assert.Contains(cs ? "using (ConnectionWrapper wrapper = this.OpenConnection90(options.AuthenticationInformation))\n{\nILFDatabase database = (ILFDatabase)wrapper.Database;\n// TODO: Your code here\n}"
                               : "Using wrapper As ConnectionWrapper = Me.OpenConnection90(options.AuthenticationInformation)\nDim database As ILFDatabase = CType(wrapper.Database, ILFDatabase)\n' TODO: Your code here\nEnd Using",
                            r["$modulecode$"]);
            Assert.EndsWith(cs ? "}\n}" : "End Sub\nEnd Class", r["$modulecode$"]);
        }

        [Theory]
        [InlineData("CSharp")]
        [InlineData("VisualBasic")]
        public void ARepositoryAccessActivityOpensItsSessionInExecute(string language)
        {
            bool cs = language == "CSharp";
            // Repository access opens its session inside Execute, so no module is generated for
            // it.
            Dictionary<string, string> r = RunWizard(language, Set("uxDoubleEntryRadio", true), Set("uxLFSOComboBox", "Repository Access 8.2"), Set("uxActivityClassNameTextbox", "Archive"));

            Assert.Equal("Archive", r["$activityclassname$"]);
            Assert.Equal("CustomDoubleEntryActivity", r["$baseactivity$"]);
            Assert.Equal(cs ? "using Obnevio.RepositoryAccess;\nusing LFSO82Lib;" : "Imports Obnevio.RepositoryAccess\nImports LFSO82Lib", r["$lfsousing$"]);
            Assert.Contains(cs ? "Execute(System.Workflow.ComponentModel.ActivityExecutionContext executionContext)\n{\nusing (ConnectionWrapper wrapper = executionContext.OpenConnectionRA())\n{\nSession session = (Session)wrapper.Connection;"
                               : "Execute(ByVal executionContext As System.Workflow.ComponentModel.ActivityExecutionContext) As System.Workflow.ComponentModel.ActivityExecutionStatus\nUsing wrapper As ConnectionWrapper = executionContext.OpenConnectionRA()\nDim session As Session",
                            r["$activitycode$"]);
            Assert.EndsWith(cs ? "\n}\n\nreturn base.Execute(executionContext);\n}" : "End Using\n\nReturn MyBase.Execute(executionContext)\nEnd Function", r["$activitycode$"]);
            Assert.Equal("", r["$modulecode$"]);
        }

        [Theory]
        [InlineData("CSharp")]
        [InlineData("VisualBasic")]
        public void ActivitiesWithoutAConnectionOpenNone(string language)
        {
            Dictionary<string, string> r = RunWizard(language, Set("uxNoEntriesRadio", true), Set("uxLFSOComboBox", "None"));
            Assert.Equal("CustomActivity", r["$baseactivity$"]);
            Assert.Equal("", r["$lfsousing$"]);
            Assert.DoesNotContain("OpenConnection", r["$activitycode$"]);
            Assert.Contains(language == "CSharp" ? "{\n// TODO: Your code here\n\nreturn base.Execute(executionContext);\n}" : "\n' TODO: Your code here\n\nReturn MyBase.Execute(executionContext)\nEnd Function", r["$activitycode$"]);

            r = RunWizard(language, Set("uxNoEntriesRadio", true), Set("uxLFSOComboBox", "None"), Set("uxTaskCheckBox", true));
            Assert.Equal("CustomTaskActivity", r["$baseactivity$"]);
            Assert.DoesNotContain("OpenConnection", r["$modulecode$"]);

            // Any LFSO choice without entries still gives a connection.
            r = RunWizard(language, Set("uxNoEntriesRadio", true), Set("uxLFSOComboBox", "LFSO82"));
            // An LFSO 8.2 choice with no entries gives the profile base and opens a connection of
            // that version.
            Assert.Equal("CustomProfileActivity", r["$baseactivity$"]);
            Assert.Contains("executionContext.OpenConnection82()", r["$activitycode$"]);
        }

        [Theory]
        [InlineData("CSharp")]
        [InlineData("VisualBasic")]
        public void ALegacyActivityOverridesOnExecuteCodeOfItsVersionAndIsNeverATask(string language)
        {
            bool cs = language == "CSharp";
            // The task box is checked, yet the 8.0 style wins: the base is versioned and no module
            // is written.
            Dictionary<string, string> r = RunWizard(language, Set("uxTaskCheckBox", true), Set("ux80styleRadio", true), Set("uxLFSOComboBox", "LFSO81"));

            Assert.Equal("ObnevioActivity81", r["$baseactivity$"]);
            Assert.Equal(cs ? "using LFSO81Lib;" : "Imports LFSO81Lib", r["$lfsousing$"]);
            Assert.Contains(cs ? "OnExecuteCode(Obnevio.Workflow.ComponentModel.ObnevioExecutionContext81 context)\n{\nILFDatabase database = context.Connection.Repository;\n// TODO: Your code here\n\nreturn base.OnExecuteCode(context);\n}"
                               : "OnExecuteCode(ByVal context As Obnevio.Workflow.ComponentModel.ObnevioExecutionContext81) As System.Workflow.ComponentModel.ActivityExecutionStatus\nDim database As ILFDatabase = context.Connection.Repository\n' TODO: Your code here\n\nReturn MyBase.OnExecuteCode(context)\nEnd Function",
                            r["$activitycode$"]);
            Assert.Equal("", r["$modulecode$"]);
        }

        [Fact]
        public void AClassNameTheFormRejectsLeavesOnlyCancelAndNothingIsReplaced()
        {
            // An underscore and a leading digit are both rejected by the form, so only closing is
            // left and the wizard backs out.
            Assert.Throws<WizardBackoutException>(() => RunWizard("CSharp", Set("uxActivityClassNameTextbox", "My_Activity")));
            Assert.Throws<WizardBackoutException>(() => RunWizard("CSharp", Set("uxActivityClassNameTextbox", "2Orders")));
        }
    }
}
