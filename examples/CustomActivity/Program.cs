using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;

namespace CustomActivityExample
{
    /// <summary>
    /// Shows the Count Words activity in the workflow designer: registers its assembly with the
    /// designer's toolbox, adds two of them to a new workflow (the second counts a text holding the
    /// first one's token; the designer asks for the connection profile of the first one), selects
    /// the first one, whose edit controls the designer's properties pane then shows, validates,
    /// and saves the workflow.
    /// usage: CustomActivity [--check FILE.wfx]
    /// Without arguments the designer stays open for the user to go on (Workflow > Validate,
    /// File > Save). With --check the user's part is played: the repository is typed into the
    /// profile prompt, the properties are edited through their controls in the properties pane,
    /// the second one's entry is bound to the first one's in the binding dialog, the workflow is
    /// validated before and after, and again while the first one is deleted (until undone), and
    /// saved to the file; what was seen is printed.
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

            // The designer's window open, as when the user adds the activities.
            designer.Form.Show();
            bool check = args.Length >= 2 && args[0] == "--check";
            if (check)
            {
                // Asked while the workflow has no connection profile and the user no default one.
                WhenShown<RequestConnectionProfileForm>(prompt =>
                {
                    Find<TextBox>(prompt, "uxServer").Text = "localhost";
                    Find<TextBox>(prompt, "uxRepository").Text = "Repository";
                    Find<TextBox>(prompt, "uxUser").Text = "admin";
                    Find<TextBox>(prompt, "uxPassword").Text = "admin";
                    Find<Button>(prompt, "uxOK").PerformClick();
                });
            }

            WorkflowBase workflow = (WorkflowBase)designer.CurrentDocument.Workflow;
            ICompositeActivityProxyEx root = workflow.RootActivity;
            CountWordsActivityProxy counter = (CountWordsActivityProxy)workflow.CreateActivity(entry.Type);
            workflow.AddActivity(root, counter, root.Children.Count);
            CountWordsActivityProxy total = (CountWordsActivityProxy)workflow.CreateActivity(entry.Type);
            workflow.AddActivity(root, total, root.Children.Count);
            total.SetProperty(CountWordsActivityProxy.TextPropertyName, "%(" + counter.SafeName + "_" + counter.ResultToken.Name + ") words");

            // The first one selected on the canvas: the properties pane shows its edit controls.
            designer.CurrentDocument.WorkflowUI.SelectionManager.SelectActivity(counter, true);
            PropertiesPane pane = (PropertiesPane)designer.PropertiesViewer;
            designer.Form.Activate(pane);
            if (!check)
            {
                Application.Run(designer.Form);
                return 0;
            }

            Application.DoEvents();
            Console.WriteLine("Connection profile: {0}", counter.ConnectionProfile.ProfileName);
            Console.WriteLine("Properties pane: {0}", pane.SelectedActivity.DisplayName);
            foreach (string property in new[] { CountWordsActivityProxy.TextPropertyName, CountWordsActivityProxy.IgnoreNumbersPropertyName, CountWordsActivityProxy.ResultTokenPropertyName, CountWordsActivityProxy.EntryInformationPropertyName })
            {
                Console.WriteLine("  {0}: {1}", property, pane.GetEditControl(property).GetType().Name);
            }
            Console.WriteLine("Valid: {0}", Validate(root));

            // The user's edits in the pane's controls: the text typed, the box ticked, the token
            // renamed; each is kept as its control loses the focus.
            TextBox text = Find<TextBox>(pane.GetEditControl(CountWordsActivityProxy.TextPropertyName));
            CheckBox ignoreNumbers = Find<CheckBox>(pane.GetEditControl(CountWordsActivityProxy.IgnoreNumbersPropertyName));
            TokenNameEditControl tokenName = (TokenNameEditControl)pane.GetEditControl(CountWordsActivityProxy.ResultTokenPropertyName);
            text.Focus();
            text.Text = "One two 3 four";
            ignoreNumbers.Focus();
            ignoreNumbers.Checked = true;
            tokenName.NameBox.Focus();
            tokenName.NameBox.Text = "WordCount";
            text.Focus();
            Application.DoEvents();
            Console.WriteLine("First activity: \"{0}\", ignore numbers {1}, token {2}", counter.Text, counter.IgnoreNumbers, counter.ResultToken.Name);
            Console.WriteLine("Second activity's text: {0}", total.Text);

            // The second one selected, its entry bound to the first one's in the binding dialog
            // that the entry control's link opens.
            designer.CurrentDocument.WorkflowUI.SelectionManager.SelectActivity(total, true);
            Application.DoEvents();
            WhenShown<ActivityBindingDialog>(dialog =>
            {
                TreeView entries = Find<TreeView>(dialog);
                TreeNode entry = entries.Nodes.Find("CountedEntry", true).Single();
                Console.WriteLine("Binding dialog: {0} > {1}", entry.Parent.Text, entry.Text);
                entries.SelectedNode = entry;
                Find<Button>(dialog, "uxOK").PerformClick();
            });
            LinkLabel editBinding = Find<LinkLabel>(pane.GetEditControl(CountWordsActivityProxy.EntryInformationPropertyName), "uxEditBinding");
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(editBinding, new object[] { new LinkLabelLinkClickedEventArgs(editBinding.Links[0]) });
            ActivityBindingProxy binding = total.GetBinding(CountWordsActivityProxy.EntryInformationPropertyName);
            Console.WriteLine("Second activity's entry: {0} of {1}", binding.BoundProperty, binding.BoundActivity);
            Console.WriteLine("Valid: {0}", Validate(root));

            // The first one deleted, the entry bound to is missing; the deletion undone.
            designer.CurrentDocument.WorkflowUI.SelectionManager.SelectActivity(counter, true);
            BaseProject.CommandManager["Edit.Delete"].Execute();
            Console.WriteLine("First activity deleted; valid: {0}", Validate(root));
            BaseProject.CommandManager["Edit.Undo"].Execute();
            Console.WriteLine("Deletion undone; valid: {0}", Validate(root));

            designer.SaveWorkflow(designer.CurrentDocument, args[1]);
            Console.WriteLine("Saved to {0}", args[1]);
            designer.Form.Close();
            return 0;
        }

        /// <summary>
        /// The first control of the type (and name, when given) inside the parent.
        /// </summary>
        private static T Find<T>(Control parent, string name = null) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child is T && (name == null || child.Name == name) ? (T)child : Find<T>(child, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// Handles the next dialog of the type when it is shown, from a timer that runs inside
        /// the dialog's own message loop.
        /// </summary>
        private static void WhenShown<T>(Action<T> handle) where T : Form
        {
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                T dialog = Application.OpenForms.OfType<T>().FirstOrDefault(form => form.Visible);
                if (dialog != null)
                {
                    timer.Dispose();
                    handle(dialog);
                }
            };
            timer.Start();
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
