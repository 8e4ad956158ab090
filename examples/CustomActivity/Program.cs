using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio;
using Obnevio.ComponentModel;
using Obnevio.ComponentModel.Design;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;

namespace CustomActivityExample
{
    /// <summary>
    /// Shows the Count Words activity in the workflow designer: registers its assembly with the
    /// designer's toolbox, adds two of them to a new workflow (the second counts a text holding the
    /// first one's token), opens the edit controls of the first one's properties, validates, and
    /// saves the workflow.
    /// usage: CustomActivity [--check FILE.wfx]
    /// Without arguments the designer stays open for the user to go on (Workflow > Validate,
    /// File > Save). With --check the user's part is played: the properties are edited through the
    /// edit controls, the workflow is validated before and after and saved to the file, and what was
    /// seen is printed.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            DUIManager designer = DUIManager.Start();

            // The designer lists the activities of the assemblies its toolbox loads: the proxies
            // with a category.
            IActivityToolbox toolbox = designer.ToolboxContainer.Toolbox;
            toolbox.AddAssemblyByPath(typeof(CountWordsActivityProxy).Assembly.Location);
            ActivityTypeInfo entry = toolbox.GetFilteredActivityList("Count Words").Single();
            Console.WriteLine("Toolbox: {0} ({1}) - {2}", entry.DisplayName, string.Join(", ", entry.Categories), entry.Description);

            WorkflowBase workflow = (WorkflowBase)designer.CurrentDocument.Workflow;
            ICompositeActivityProxyEx root = workflow.RootActivity;
            CountWordsActivityProxy counter = (CountWordsActivityProxy)workflow.CreateActivity(entry.Type);
            workflow.AddActivity(root, counter, root.Children.Count);
            CountWordsActivityProxy total = (CountWordsActivityProxy)workflow.CreateActivity(entry.Type);
            workflow.AddActivity(root, total, root.Children.Count);
            total.SetProperty(CountWordsActivityProxy.TextPropertyName, "%(" + counter.SafeName + "_" + counter.ResultToken.Name + ") words");

            Form editPanel = CreateEditPanel(designer.Form, counter);
            if (args.Length < 2 || args[0] != "--check")
            {
                designer.Form.Shown += delegate { editPanel.Show(); };
                Application.Run(designer.Form);
                return 0;
            }

            designer.Form.Show();
            editPanel.Show();
            Application.DoEvents();
            Console.WriteLine("Valid: {0}", Validate(root));

            // The user's edits: the text through the properties pane, the other two through
            // their edit controls.
            counter.SetProperty(CountWordsActivityProxy.TextPropertyName, "One two 3 four");
            EditPanelControlBase[] editors = editPanel.Controls.OfType<EditPanelControlBase>().ToArray();
            CheckBox ignoreNumbers = editors.OfType<Obnevio.Custom.Activities.UI.CheckboxEditControl>().Single().Controls.OfType<CheckBox>().Single();
            ignoreNumbers.Checked = true;
            TokenNameEditControl tokenName = editors.OfType<TokenNameEditControl>().Single();
            tokenName.NameBox.Text = "WordCount";
            tokenName.Save();
            Console.WriteLine("Second activity's text: {0}", total.Text);
            Console.WriteLine("Valid: {0}", Validate(root));

            designer.SaveWorkflow(designer.CurrentDocument, args[1]);
            Console.WriteLine("Saved to {0}", args[1]);
            designer.Form.Close();
            return 0;
        }

        /// <summary>
        /// A window with the edit control of each of the activity's properties, made from the
        /// property's edit control attribute as the designer's edit panel makes it; a change of
        /// value is set on the activity.
        /// </summary>
        private static Form CreateEditPanel(Form owner, IActivityProxyEx activity)
        {
            Form panel = new Form { Text = activity.DisplayName + " properties", Owner = owner, Width = 420, StartPosition = FormStartPosition.Manual, Location = new Point(owner.Right - 440, owner.Top + 80) };
            int top = 8;
            foreach (PropertyInfo property in activity.GetType().GetProperties())
            {
                EditControlAttribute attribute = (EditControlAttribute)Attribute.GetCustomAttribute(property, typeof(EditControlAttribute));
                if (attribute == null || attribute.EditControlType == null || property.DeclaringType != activity.GetType())
                {
                    continue;
                }
                string name = property.Name;
                EditPanelControlBase control = (EditPanelControlBase)Activator.CreateInstance(attribute.EditControlType, attribute.GetConstructorArguments() ?? new object[0]);
                control.Context = new TypeDescriptorContext(null, activity, TypeDescriptor.GetProperties(activity)[name]);
                control.Value = activity.GetProperty(name);
                control.ValueChanged += delegate { activity.SetProperty(name, control.Value); };
                panel.Controls.Add(new Label { Text = AttributeHelper.GetDisplayName(property, name), Location = new Point(8, top), AutoSize = true });
                control.SetBounds(8, top + 18, 390, control.GetHeight(390));
                panel.Controls.Add(control);
                top = control.Bottom + 8;
            }
            panel.ClientSize = new Size(410, top);
            return panel;
        }

        /// <summary>
        /// Validates the workflow as the designer's Validate command does and prints the errors of
        /// its activities.
        /// </summary>
        private static bool Validate(ICompositeActivityProxyEx root)
        {
            using (ValidationForm form = new ValidationForm(DUIManagerBase.Instance.SelectedWorkflowUIControl, new ValidationFormOptions(false, ValidationFormType.UserRequested)))
            {
                bool valid = WorkflowValidator.Validate(root, form, false, true);
                foreach (IActivityProxyEx activity in root.Children)
                {
                    foreach (System.Workflow.ComponentModel.Compiler.ValidationError error in activity.ValidationErrors)
                    {
                        Console.WriteLine("  {0}: {1}", activity.DisplayName, error.ErrorText);
                    }
                }
                return valid;
            }
        }
    }
}
