using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Obnevio.Collections;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.Find;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The find pane: finds the activities of the current workflow (or of every open one) whose
    /// name, summary or description holds a text, or that have errors, as its
    /// <see cref="FindContext"/> says; Find Next selects the next match on its canvas, each in
    /// turn.
    /// </summary>
    public class FindActivitiesPane : BackendUserControl, IFindActivities
    {
        private readonly FindContext context = new FindContext();
        private readonly CheckBox uxFindByName = new CheckBox { Name = "uxFindByName", Text = "Name contains:", AutoSize = true };
        private readonly TextBox uxName = new TextBox { Name = "uxName", Width = 220 };
        private readonly CheckBox uxFindByProperty = new CheckBox { Name = "uxFindByProperty", Text = "Summary or description contains:", AutoSize = true };
        private readonly TextBox uxProperty = new TextBox { Name = "uxProperty", Width = 220 };
        private readonly CheckBox uxFindByErrors = new CheckBox { Name = "uxFindByErrors", Text = "Has errors", AutoSize = true };
        private readonly CheckBox uxConjunctive = new CheckBox { Name = "uxConjunctive", Text = "Match every checked criterion", AutoSize = true };
        private readonly CheckBox uxMatchCase = new CheckBox { Name = "uxMatchCase", Text = "Match case", AutoSize = true };
        private readonly CheckBox uxUseRegEx = new CheckBox { Name = "uxUseRegEx", Text = "Use regular expressions", AutoSize = true };
        private readonly CheckBox uxSearchUp = new CheckBox { Name = "uxSearchUp", Text = "Search up", AutoSize = true };
        private readonly ComboBox uxScope = new ComboBox { Name = "uxScope", DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
        private readonly Button uxFindNext = new Button { Name = "uxFindNext", Text = "Find Next", AutoSize = true };
        private readonly Label uxResult = new Label { Name = "uxResult", AutoSize = true };

        public FindActivitiesPane()
        {
            Key = "Find";
            Title = "Find";
            context.FindByName = true;
            context.FindByError = false;
            foreach (FindScope scope in Enum.GetValues(typeof(FindScope)))
            {
                uxScope.Items.Add(new Display<FindScope>(scope, AttributeHelper.GetEnumDisplayName(scope)));
            }

            FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true, Padding = new Padding(6) };
            panel.Controls.AddRange(new Control[]
            {
                uxFindByName, uxName, uxFindByProperty, uxProperty, uxFindByErrors, uxConjunctive,
                uxMatchCase, uxUseRegEx, uxSearchUp, new Label { Text = "Look in:", AutoSize = true, Margin = new Padding(3, 9, 3, 0) }, uxScope,
                uxFindNext, uxResult,
            });
            Controls.Add(panel);
            uxName.KeyDown += HandleTextKeyDown;
            uxProperty.KeyDown += HandleTextKeyDown;
            uxFindNext.Click += delegate { FindNext(); };
            // Also selects a scope item, which the cast of SelectedItem in ReadContext relies on.
            ShowContext();
        }

        /// <summary>
        /// Puts the focus in the name text, ready for the user to type.
        /// </summary>
        public void FocusSearchText()
        {
            uxName.Focus();
            uxName.SelectAll();
        }

        /// <summary>
        /// Selects the next activity (after the one with the focus, in the order of the canvas;
        /// before it when searching up) that matches, in the current workflow or in each open
        /// workflow in turn, starting over at the end; false when none matches.
        /// </summary>
        public bool FindNext()
        {
            // Takes the fields' current values, so edits not yet saved count in this search.
            ReadContext();
            DUIManagerBase manager = DUIManagerBase.Instance;
            List<IWorkflowUIDocument> documents = new List<IWorkflowUIDocument>();
            // With no current document, the first open workflow is searched. With none open, the
            // list stays empty and the result says no activity matches.
            IWorkflowUIDocument current = manager.CurrentDocument ?? manager.WorkflowDocuments.FirstOrDefault();
            if (current != null)
            {
                documents.Add(current);
                if (context.Scope == FindScope.OpenWorkflows)
                {
                    int index = manager.WorkflowDocuments.IndexOf(current);
                    // Rotates the open workflows so the current one comes first: with A, B, C, D
                    // and C current (index 2), the order is C, D, A, B. When the current one is
                    // not in the list, IndexOf gives -1, so Skip(0) adds them all and Take(-1)
                    // adds none.
                    documents.AddRange(manager.WorkflowDocuments.Skip(index + 1).Concat(manager.WorkflowDocuments.Take(index)));
                }
            }

            // the activities of the documents in order, from the one after the focus, round to it
            List<KeyValuePair<IWorkflowUIDocument, IActivityProxyEx>> order = new List<KeyValuePair<IWorkflowUIDocument, IActivityProxyEx>>();
            foreach (IWorkflowUIDocument document in documents)
            {
                List<IActivityProxyEx> activities = new List<IActivityProxyEx>();
                // Each parent comes before its children, depth first, which is the order the
                // search walks.
                AddActivities(document.Workflow.RootActivity, activities);
                if (context.SearchUp)
                {
                    // Only each workflow's own activities are reversed; the workflows keep their
                    // forward order.
                    activities.Reverse();
                }
                order.AddRange(activities.Select(a => new KeyValuePair<IWorkflowUIDocument, IActivityProxyEx>(document, a)));
            }
            IActivityUI focus = current != null && current.WorkflowUI != null ? current.WorkflowUI.SelectionManager.SelectionFocus : null;
            // When the focus is not among the activities, FindIndex gives -1, so the search starts
            // at 0. Otherwise it starts just past the focus, and the focus itself is tried last.
            int start = focus != null ? order.FindIndex(p => p.Key == current && p.Value == focus.Activity) + 1 : 0;

            for (int i = 0; i < order.Count; i++)
            {
                // The modulo wraps round the end: with 5 activities and start 3, the indexes run
                // 3, 4, 0, 1, 2. With no activities the loop never runs, so nothing is divided by
                // zero.
                KeyValuePair<IWorkflowUIDocument, IActivityProxyEx> candidate = order[(start + i) % order.Count];
                // Unless AllActivities is set, only activities whose IsValid is false are
                // candidates.
                if (!context.AllActivities && candidate.Value.IsValid)
                {
                    continue;
                }
                ActivityProxySearcher searcher = new ActivityProxySearcher { Activity = candidate.Value };
                if (searcher.IsMatch(context))
                {
                    uxResult.Text = string.Format("Found \"{0}\" in {1}.", candidate.Value.DisplayName, candidate.Key.Name);
                    searcher.SelectMatchedProperty(candidate.Key);
                    return true;
                }
            }
            uxResult.Text = "No activity matches.";
            return false;
        }

        public void LoadSettings(XmlReader reader)
        {
            context.ReadXml(reader, null, null);
            ShowContext();
        }

        public void SaveSettings(XmlWriter writer)
        {
            ReadContext();
            context.WriteXml(writer, null);
            // Closes the writer's current element after the context's contents, so the caller must
            // not close it again.
            writer.WriteEndElement();
        }

        private static void AddActivities(IActivityProxyEx activity, List<IActivityProxyEx> activities)
        {
            activities.Add(activity);
            ICompositeActivityProxyEx composite = activity as ICompositeActivityProxyEx;
            if (composite != null)
            {
                foreach (IActivityProxyEx child in composite.Children)
                {
                    AddActivities(child, activities);
                }
            }
        }

        private void ShowContext()
        {
            uxFindByName.Checked = context.FindByName;
            uxName.Text = context.NameSearchText;
            uxFindByProperty.Checked = context.FindByProperty;
            uxProperty.Text = context.PropertySearchText;
            uxFindByErrors.Checked = context.FindByError;
            uxConjunctive.Checked = context.IsOptionSet(FindOptions.ConjunctiveSearch);
            uxMatchCase.Checked = context.MatchCase;
            uxUseRegEx.Checked = context.UseRegEx;
            uxSearchUp.Checked = context.SearchUp;
            // Items were added in Enum.GetValues order, so this index equals the scope's value
            // only while FindScope's values run 0, 1, 2 without gaps.
            uxScope.SelectedIndex = (int)context.Scope;
        }

        private void ReadContext()
        {
            context.FindByName = uxFindByName.Checked;
            context.NameSearchText = uxName.Text;
            context.FindByProperty = uxFindByProperty.Checked;
            context.PropertySearchText = uxProperty.Text;
            context.FindByError = uxFindByErrors.Checked;
            context.SetOption(FindOptions.ConjunctiveSearch, uxConjunctive.Checked);
            context.MatchCase = uxMatchCase.Checked;
            context.UseRegEx = uxUseRegEx.Checked;
            context.SearchUp = uxSearchUp.Checked;
            context.Scope = ((Display<FindScope>)uxScope.SelectedItem).Value;
        }

        private void HandleTextKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                // Keeps the Enter key from reaching the text box once it has started a search.
                e.SuppressKeyPress = true;
                FindNext();
            }
        }
    }
}
