using System;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;

namespace CustomActivityExample
{
    /// <summary>
    /// Shows the Count Words activity in the workflow designer: registers its assembly with the
    /// designer's toolbox, adds two of them to a new workflow (the second counts a text holding the
    /// first one's token), selects the first one, whose edit controls the designer's properties
    /// pane then shows, validates, and saves the workflow.
    /// usage: CustomActivity [--check FILE.wfx]
    /// Without arguments the designer stays open for the user to go on (Workflow > Validate,
    /// File > Save). With --check the user's part is played: the properties are edited through
    /// their controls in the properties pane, the workflow is validated before and after and saved
    /// to the file, and what was seen is printed.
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

            // The first one selected on the canvas: the properties pane shows its edit controls.
            designer.CurrentDocument.WorkflowUI.SelectionManager.SelectActivity(counter, true);
            PropertiesPane pane = (PropertiesPane)designer.PropertiesViewer;
            if (args.Length < 2 || args[0] != "--check")
            {
                designer.Form.Shown += delegate { designer.Form.Activate(pane); };
                Application.Run(designer.Form);
                return 0;
            }

            designer.Form.Show();
            designer.Form.Activate(pane);
            Application.DoEvents();
            Console.WriteLine("Properties pane: {0}", pane.SelectedActivity.DisplayName);
            foreach (string property in new[] { CountWordsActivityProxy.TextPropertyName, CountWordsActivityProxy.IgnoreNumbersPropertyName, CountWordsActivityProxy.ResultTokenPropertyName })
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
            Console.WriteLine("Valid: {0}", Validate(root));

            designer.SaveWorkflow(designer.CurrentDocument, args[1]);
            Console.WriteLine("Saved to {0}", args[1]);
            designer.Form.Close();
            return 0;
        }

        /// <summary>
        /// The first control of the type inside the edit control.
        /// </summary>
        private static T Find<T>(Control parent) where T : Control
        {
            foreach (Control child in parent.Controls)
            {
                T found = child as T ?? Find<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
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
