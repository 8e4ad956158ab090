using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualStudio.TemplateWizard;
using Obnevio.Workflow.CustomActivityTemplateWizard;

namespace TemplateWizard
{
    /// <summary>
    /// Does Visual Studio's part: runs the custom-activity wizard for a new project and prints the
    /// replacements it makes, the generated code among them.
    /// usage: TemplateWizard PROJECTNAME [CSharp|VisualBasic] [class=NAME] [style=8.0|8.3] [lfso=TEXT] [entries=none|single|double] [task=yes]
    /// With no answers the form waits for the user; with answers the user's part is played: they are
    /// entered into the form and OK is pressed.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("usage: TemplateWizard PROJECTNAME [CSharp|VisualBasic] [class=NAME] [style=8.0|8.3] [lfso=TEXT] [entries=none|single|double] [task=yes]");
                return 2;
            }

            Dictionary<string, string> replacements = new Dictionary<string, string>();
            replacements["$safeprojectname$"] = args[0];
            replacements["$language$"] = args.Length > 1 && !args[1].Contains("=") ? args[1] : "CSharp";
            Dictionary<string, string> answers = args.Skip(1).Where(a => a.Contains("="))
                .ToDictionary(a => a.Substring(0, a.IndexOf('=')), a => a.Substring(a.IndexOf('=') + 1));
            if (answers.Count > 0)
            {
                AnswerForm(answers);
            }

            try
            {
                new CustomActivityWizard().RunStarted(null, replacements, WizardRunKind.AsNewProject, new object[0]);
            }
            catch (WizardBackoutException)
            {
                Console.WriteLine("The wizard was cancelled: no project.");
                return 1;
            }

            foreach (KeyValuePair<string, string> replacement in replacements)
            {
                Console.WriteLine("{0} =\n{1}\n", replacement.Key, replacement.Value);
            }
            return 0;
        }

        /// <summary>
        /// Once the form is up, enters the answers and presses OK; closes the form if OK is disabled.
        /// </summary>
        private static void AnswerForm(Dictionary<string, string> answers)
        {
            EventHandler handler = null;
            handler = delegate
            {
                Form form = Application.OpenForms.OfType<UserInputForm>().FirstOrDefault();
                if (form == null || !form.Visible)
                {
                    return;
                }
                Application.Idle -= handler;
                Func<string, Control> control = name => form.Controls.Find(name, true)[0];
                string value;
                if (answers.TryGetValue("style", out value))
                {
                    ((RadioButton)control(value == "8.0" ? "ux80styleRadio" : "ux83styleRadio")).Checked = true;
                }
                if (answers.TryGetValue("entries", out value))
                {
                    ((RadioButton)control(value == "none" ? "uxNoEntriesRadio" : value == "double" ? "uxDoubleEntryRadio" : "uxSingleEntriesRadio")).Checked = true;
                }
                if (answers.TryGetValue("task", out value))
                {
                    ((CheckBox)control("uxTaskCheckBox")).Checked = value == "yes";
                }
                if (answers.TryGetValue("lfso", out value))
                {
                    control("uxLFSOComboBox").Text = value;
                }
                if (answers.TryGetValue("class", out value))
                {
                    control("uxActivityClassNameTextbox").Text = value;
                }
                ((Button)control("uxAccept")).PerformClick();
                if (form.Visible)
                {
                    form.Close();
                }
            };
            Application.Idle += handler;
        }
    }
}
