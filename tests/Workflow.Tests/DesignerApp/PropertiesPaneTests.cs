/*
 * UI tests that drive the workflow designer's properties pane and the dialogs opened from its
 * links, checking the edited activities, the saved file and undo. Each test runs inside
 * Designer.Run and acts through the DesignTests helpers: Command for menu commands, Select, and
 * AddFromToolbox. A handler for a dialog is registered with Designer.WhenShown before the click
 * that opens it, and the test goes on once the click returns. The two proxy classes at the top
 * give the tests a custom activity with plain, hidden, bindable and attached-object properties. A
 * trustee variant of it keeps its trustee id under the designer's own property name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using CustomActivityExample;
using Obnevio.Custom.Activities;
using Obnevio.Custom.Activities.Design;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using Obnevio.Workflow.ComponentModel.BusinessProcess;
using Obnevio.Workflow.UI;
using Obnevio.Workflow.UI.AttachedProperties;
using Obnevio.Workflow.UI.Parameters;
using Xunit;
using static Workflow.Tests.DesignerApp.DesignTests;

namespace Workflow.Tests.DesignerApp
{
    /// <summary>
    /// An activity an SDK author could write: an entry bound to another step, the entry it makes
    /// for the steps after it, a connection profile, a process role it works for, and two
    /// properties without edit control attributes.
    /// </summary>
    public class EntryStepActivity : CustomSingleEntryActivity
    {
    }

    /// <summary>
    /// The proxy the designer edits for EntryStepActivity. The pane finds its properties by name.
    /// Limit and Archive carry no edit control attributes, and the tests expect a text box and a
    /// checkbox for them. Through the attached property interface, the step points at a process
    /// role by AttachedPropertyId.
    /// </summary>
    [ActivityType(typeof(EntryStepActivity))]
    [Category("Tests")]
    [DisplayName("Entry Step")]
    public class EntryStepActivityProxy : CustomSingleEntryActivityProxy, IAttachedPropertyActivity<WorkflowProcessRole>
    {
        /// <summary>
        /// No edit control attribute: the pane shows a text box, and an int starts as "0". The
        /// typed text becomes a number only when the control's Save runs.
        /// </summary>
        public int Limit { get; set; }

        /// <summary>
        /// Shown as a checkbox whose Checked change reaches the proxy at once, without a Save call.
        /// </summary>
        public bool Archive { get; set; }

        /// <summary>
        /// Hidden from the pane but advertised for binding, so a later step's binding dialog lists
        /// a CreatedEntry node for this step. The getter always returns null; binding to it records
        /// the step and the property name, not a value.
        /// </summary>
        [Browsable(false)]
        [AdvertiseBinding(true)]
        public EntryInformation82 CreatedEntry
        {
            get { return null; }
        }

        /// <summary>
        /// Browsable(false) keeps it out of the pane, so GetEditControl returns null for it. It
        /// holds the InternalId of a process role, which reassigning in the manager dialog
        /// replaces.
        /// </summary>
        [Browsable(false)]
        public string AttachedPropertyId { get; set; }
    }

    /// <summary>
    /// An Entry Step that works for a trustee, whose id it keeps in the trustee designer's activity
    /// property.
    /// </summary>
    [ActivityType(typeof(EntryStepActivity))]
    public class TrusteeStepActivityProxy : EntryStepActivityProxy
    {
        /// <summary>
        /// Hidden from the pane and reached only through the designer's activity property id by the
        /// three overrides below.
        /// </summary>
        [Browsable(false)]
        public string TrusteeId { get; set; }

        /// <summary>
        /// Returns a new read-only list on each call: the base names followed by
        /// WorkflowTrusteeDesigner.ActivityPropertyId, so code that walks the property names meets
        /// the trustee id too.
        /// </summary>
        public override ReadOnlyCollection<string> GetPropertyNames()
        {
            return base.GetPropertyNames().Concat(new[] { WorkflowTrusteeDesigner.ActivityPropertyId }).ToList().AsReadOnly();
        }

        public override object GetProperty(string propertyName)
        {
            // The trustee designer's property id maps to TrusteeId; every other name goes to the
            // base proxy unchanged.
            return propertyName == WorkflowTrusteeDesigner.ActivityPropertyId ? this.TrusteeId : base.GetProperty(propertyName);
        }

        public override bool SetProperty(string propertyName, object value)
        {
            // Names other than the trustee id are left to the base, and its result is returned.
            if (propertyName != WorkflowTrusteeDesigner.ActivityPropertyId)
            {
                return base.SetProperty(propertyName, value);
            }
            // The cast accepts null or a string; a value of any other type throws
            // InvalidCastException here. For this name the method reports success without asking
            // the base.
            this.TrusteeId = (string)value;
            return true;
        }
    }

    /// <summary>
    /// xUnit does not run tests of one collection in parallel, so the tests sharing "Designer"
    /// never drive the designer at the same time.
    /// </summary>
    [Collection("Designer")]
    public class PropertiesPaneTests
    {
        /// <summary>
        /// The designer's properties viewer, cast to the pane and activated on the designer form
        /// before it is returned. Every test reaches the pane through here before reading its
        /// controls' focus or visibility.
        /// </summary>
        internal static PropertiesPane Pane(DUIManager designer)
        {
            PropertiesPane pane = (PropertiesPane)designer.PropertiesViewer;
            designer.Form.Activate(pane);
            return pane;
        }

        /// <summary>
        /// A click on the link, as the user gives it.
        /// </summary>
        private static void ClickLink(Control parent, string name)
        {
            // Finds the link label by name under the parent. The label must hold at least one
            // link, since the first one is passed to the click.
            LinkLabel link = Designer.Find<LinkLabel>(parent, name);
            // OnLinkClicked is protected, so it is called by reflection with the label's first
            // link. This raises LinkClicked the way a mouse click does, and any dialog the handler
            // shows opens during this call.
            typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
        }

        /// <summary>
        /// The root's attached properties in the Advanced category, showing the objects of one type.
        /// </summary>
        private static EditPanelControlBase AttachedProperties(DUIManager designer, IAttachedPropertyContainer root, string type)
        {
            // The root is selected first, so the pane shows the workflow's properties, whose
            // Advanced category holds the attached objects.
            Select(designer, (IActivityProxyEx)root);
            PropertiesPane pane = Pane(designer);
            pane.ActiveCategory = "Advanced";
            EditPanelControlBase objects = pane.GetEditControl("AttachedProperties");
            ComboBox types = Designer.Find<ComboBox>(objects, "uxTypes");
            // The type is found by comparing each item's ToString with the given name. A name not
            // in the list gives IndexOf -1, which leaves the combo box with no selection.
            types.SelectedIndex = types.Items.Cast<object>().Select(name => name.ToString()).ToList().IndexOf(type);
            return objects;
        }

        /// <summary>
        /// Collects every descendant of type T, depth first: each child comes before its own
        /// descendants, in the Controls order. The parent itself is never included. Callers index
        /// the result, so they depend on this order; for example, boxes[0] to boxes[2] in the
        /// profile manager are the server, repository and user boxes.
        /// </summary>
        private static List<T> FindAll<T>(Control parent) where T : Control
        {
            List<T> found = new List<T>();
            foreach (Control child in parent.Controls)
            {
                if (child is T)
                {
                    found.Add((T)child);
                }
                found.AddRange(FindAll<T>(child));
            }
            return found;
        }

        /// <summary>
        /// A new workflow with one profile, which the activities added to it take.
        /// </summary>
        internal static WorkflowBase NewWorkflowWithProfile(DUIManager designer)
        {
            // File.New makes a new current document, whose workflow is read back just after.
            Command("File.New");
            WorkflowBase workflow = (WorkflowBase)designer.CurrentDocument.Workflow;
            // A fresh Guid gives the profile an id, which the business process options later hold
            // as their ConnectionProfileId string.
            WorkflowConnectionProfile profile = new WorkflowConnectionProfile { ProfileId = Guid.NewGuid() };
            profile.SetProfile(new Obnevio.Connection.ConnectionProfile("Main", "localhost", "Repository", "admin", "admin"));
            ((IAttachedPropertyContainer)workflow.RootActivity).GetProfiles().Add(profile);
            return workflow;
        }

        /// <summary>
        /// A new workflow with one profile, and an Entry Step in it, selected.
        /// </summary>
        internal static EntryStepActivityProxy AddEntryStep(DUIManager designer)
        {
            // The step is created through the workflow and added as the root's first child at
            // index 0. It is then selected, so the pane shows its properties.
            WorkflowBase workflow = NewWorkflowWithProfile(designer);
            EntryStepActivityProxy step = (EntryStepActivityProxy)workflow.CreateActivity(typeof(EntryStepActivityProxy));
            workflow.AddActivity(workflow.RootActivity, step, 0);
            Select(designer, step);
            return step;
        }

        [Fact]
        public void ANameTypedInThePaneIsSavedInTheFileAndUndone()
        {
            // A unique temporary file, deleted in finally whether the test passes or fails.
            // File.Delete does not throw when the file was never written.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wfx");
            try
            {
                Designer.Run(designer =>
                {
                    // A new document with a Sequence from the toolbox. Adding it selects it, as
                    // the following assertion checks.
                    Command("File.New");
                    IActivityProxyEx sequence = AddFromToolbox(designer, "Sequence");
                    PropertiesPane pane = Pane(designer);
                    Assert.Same(sequence, pane.SelectedActivity);
                    Assert.IsType<NameWithValidationControl>(pane.GetEditControl("DisplayName"));
                    Assert.IsType<DescriptionEditControl>(pane.GetEditControl("Description"));

                    // typed and still in the box when the workflow is saved
                    TextBox name = Designer.Find<TextBox>(pane.GetEditControl("DisplayName"));
                    // The text is set while the box keeps the focus, so the edit is not committed
                    // by leaving the box. Saving the workflow must commit it, and the file must
                    // then hold the new name.
                    name.Focus();
                    name.Text = "Approve";
                    designer.SaveWorkflow(designer.CurrentDocument, path);
                    Assert.Equal("Approve", sequence.DisplayName);
                    Assert.Contains("<Name>Approve</Name>", File.ReadAllText(path));

                    // the edit menu acts on the box with the focus, which has nothing to undo: the
                    // workflow's change is undone
                    Assert.True(name.ContainsFocus);
                    // With the focus still in the name box, Undo reverts the workflow's rename,
                    // and the box shows "Sequence" again.
                    Command("Edit.Undo");
                    Assert.Equal("Sequence", sequence.DisplayName);
                    Assert.Equal("Sequence", name.Text);
                    name.Focus();
                    name.SelectAll();
                    // With the box's text selected, the pane reports that Copy and Cut are
                    // available.
                    Assert.True(pane.CanCopy() && pane.CanCut());
                });
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void AReadOnlyWorkflowsControlsTakeNoValue()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                IActivityProxyEx sequence = AddFromToolbox(designer, "Sequence");
                EditPanelControlBase name = Pane(designer).GetEditControl("DisplayName");
                // Setting the document read-only must mark the pane's controls read-only too. The
                // finally block clears it again even when an assertion fails.
                designer.CurrentDocument.WorkflowUIControl.ReadOnly = true;
                try
                {
                    Assert.True(name.ReadOnly);
                    // Assigning a value to a read-only control changes neither the activity nor
                    // the control's value.
                    name.Value = "Approve";
                    Assert.Equal("Sequence", sequence.DisplayName);
                    Assert.Equal("Sequence", name.Value);
                }
                finally
                {
                    designer.CurrentDocument.WorkflowUIControl.ReadOnly = false;
                }
                // Once the workflow is editable again, the same control is no longer read-only.
                Assert.False(name.ReadOnly);
            });
        }

        [Fact]
        public void TheWorkflowsPropertiesAreShownByCategoryInTheirOrder()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                Select(designer, designer.CurrentDocument.Workflow.RootActivity);
                PropertiesPane pane = Pane(designer);
                // The General category is set explicitly, so the checks below do not depend on the
                // category left active before.
                pane.ActiveCategory = PropertiesPane.GeneralCategory;
                Assert.Equal(new[] { "General", "Advanced" }, pane.Categories);
                // The edit control's parent is the row that the pane shows, hides and positions.
                // Visibility and Top are read from that row.
                Func<string, Control> item = property => pane.GetEditControl(property).Parent;
                string[] general = { "DisplayName", "Description", "ProfileCollection", "BusinessProcessOptions", "Parameters", "MetadataStore" };
                Assert.All(general, property => Assert.True(item(property).Visible, property));
                // Sorting the expected names by their rows' Top gives the same array back only if
                // the rows are laid out top to bottom in that order.
                Assert.Equal(general, general.OrderBy(property => item(property).Top));
                Assert.False(item("AttachedProperties").Visible);
                Assert.IsType<AttachedPropertiesEditControl>(pane.GetEditControl("AttachedProperties"));

                // the canvas menu's category switch, and the pane's toggle
                pane.ActiveCategory = "Advanced";
                Assert.True(item("AttachedProperties").Visible);
                Assert.False(item("DisplayName").Visible);
                // With Advanced active, a single toggle makes General the active category.
                pane.ToggleCategory();
                Assert.Equal("General", pane.ActiveCategory);

                // Without categories, the pane reports null for its categories and shows the rows
                // of both General and Advanced. Categories are turned back on afterwards.
                pane.CategorizeProperties = false;
                Assert.Null(pane.Categories);
                Assert.True(item("AttachedProperties").Visible && item("DisplayName").Visible);
                pane.CategorizeProperties = true;

                // the default property takes the focus
                pane.EditDefaultProperty();
                Assert.True(pane.GetEditControl("DisplayName").ContainsFocus);
            });
        }

        [Fact]
        public void ACustomActivitysPropertiesFollowTheirAttributesTheOverridesAndTheLayout()
        {
            Designer.Run(designer =>
            {
                EntryStepActivityProxy step = AddEntryStep(designer);
                PropertiesPane pane = Pane(designer);
                Assert.IsType<EntryInformationEditControl>(pane.GetEditControl("EntryInformation"));
                Assert.IsType<EditCheckboxControl>(pane.GetEditControl("Archive"));
                // The hidden AttachedPropertyId gets no edit control at all, not just a hidden
                // row.
                Assert.Null(pane.GetEditControl("AttachedPropertyId"));

                // a property without an edit control: a text box its type's converter reads
                TextBox limit = Designer.Find<TextBox>(pane.GetEditControl("Limit"));
                Assert.Equal("0", limit.Text);
                limit.Text = "25";
                // Typing alone leaves step.Limit at 0. The control's Save runs the type's
                // converter, which turns "25" into the int 25.
                pane.GetEditControl("Limit").Save();
                Assert.Equal(25, step.Limit);
                Designer.Find<CheckBox>(pane.GetEditControl("Archive")).Checked = true;
                Assert.True(step.Archive);

                // connection profiles are shown only when asked for
                Assert.False(pane.GetEditControl("ProfileId").Parent.Visible);
                pane.ShowConnectionProfileProperties = true;
                pane.ActiveCategory = "Advanced";
                Assert.IsType<ActivityConnEditControl>(pane.GetEditControl("ProfileId"));
                Assert.True(pane.GetEditControl("ProfileId").Parent.Visible);
                pane.ShowConnectionProfileProperties = false;

                // a property hidden by the user stays hidden in the next layout
                pane.ShowProperty("Limit", false);
                Assert.Null(pane.GetEditControl("Limit"));
                XmlDocument layout = new XmlDocument();
                // The XmlWriter from the navigator's AppendChild adds what it writes to the
                // document when it is disposed. The pane's Save output is wrapped in a Layout
                // element.
                using (XmlWriter writer = layout.CreateNavigator().AppendChild())
                {
                    writer.WriteStartElement("Layout");
                    pane.Save(writer);
                    writer.WriteEndElement();
                }
                // Clearing the overrides before Load proves that the hidden state comes back from
                // the saved layout, not from memory.
                pane.PropertyVisibleOverrides.Clear();
                using (XmlReader reader = new XmlNodeReader(layout.DocumentElement))
                {
                    // The reader is moved past the Layout start tag, so the pane's Load begins at
                    // its own content.
                    reader.ReadStartElement("Layout");
                    pane.Load(reader);
                }
                Assert.False(pane.PropertyVisibleOverrides["Limit"]);
                Assert.Null(pane.GetEditControl("Limit"));
                // Cleared again so the override for Limit does not outlive the test.
                pane.PropertyVisibleOverrides.Clear();
            });
        }

        [Fact]
        public void TheExamplesControlsEditItValidateItAndRenameItsToken()
        {
            Designer.Run(designer =>
            {
                NewWorkflowWithProfile(designer);
                // Loads the example activity's assembly into the toolbox, so "Count Words" can be
                // added from there. Two are added: counter first, total second.
                designer.ToolboxContainer.Toolbox.AddAssemblyByPath(typeof(CountWordsActivityProxy).Assembly.Location);
                CountWordsActivityProxy counter = (CountWordsActivityProxy)AddFromToolbox(designer, "Count Words");
                CountWordsActivityProxy total = (CountWordsActivityProxy)AddFromToolbox(designer, "Count Words");
                // The second one's text refers to the first one's result token under its current
                // name, so the rename below can be seen in it.
                total.SetProperty(CountWordsActivityProxy.TextPropertyName, "%(CountWords_Words) words");
                Select(designer, counter);
                PropertiesPane pane = Pane(designer);
                Assert.Equal(new[] { "TextboxEditControl", "CheckboxEditControl", "TokenNameEditControl" },
                    new[] { "Text", "IgnoreNumbers", "ResultToken" }.Select(property => pane.GetEditControl(property).GetType().Name));

                // the empty text is an error beside it until a text is typed
                Assert.False(pane.GetEditControl("Text").IsValid);
                TextBox text = Designer.Find<TextBox>(pane.GetEditControl("Text"));
                text.Focus();
                text.Text = "One two 3";
                // Moving the focus to the checkbox commits the typed text to the activity and
                // clears the error.
                Designer.Find<CheckBox>(pane.GetEditControl("IgnoreNumbers")).Focus();
                Assert.Equal("One two 3", counter.Text);
                Assert.True(pane.GetEditControl("Text").IsValid);

                Designer.Find<CheckBox>(pane.GetEditControl("IgnoreNumbers")).Checked = true;
                Assert.True(counter.IgnoreNumbers);
                TokenNameEditControl token = (TokenNameEditControl)pane.GetEditControl("ResultToken");
                // The token name is typed into the name box and committed when the focus leaves
                // it. The rename also rewrites the other activity's text, from %(CountWords_Words)
                // to %(CountWords_WordCount).
                token.NameBox.Focus();
                token.NameBox.Text = "WordCount";
                text.Focus();
                Assert.Equal("%(CountWords_WordCount) words", total.Text);

                // the token menu of the second one's text offers the first one's token
                Select(designer, total);
                ControlWithTokens tokens = Designer.Find<ControlWithTokens>(pane.GetEditControl("Text"));
                TextBox totalText = Designer.Find<TextBox>(pane.GetEditControl("Text"));
                totalText.Focus();
                // The caret is put at the end of the text, so the chosen token is appended there.
                totalText.Select(totalText.TextLength, 0);
                tokens.TokenButton.PerformClick();
                // The token menu is held in a private field named "menu", read by reflection after
                // the token button opens it.
                ContextMenuStrip menu = (ContextMenuStrip)typeof(ControlWithTokens).GetField("menu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(tokens);
                // Single throws unless exactly one item matches, so the menu must hold exactly one
                // "Count Words" entry, with the renamed "WordCount" token in its submenu.
                ToolStripMenuItem activity = menu.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Count Words");
                activity.DropDownItems.OfType<ToolStripMenuItem>().Single(i => i.Text == "WordCount").PerformClick();
                menu.Close();
                // Moving the focus away commits the text with the inserted token: the old text
                // followed by %(CountWords_WordCount).
                Designer.Find<CheckBox>(pane.GetEditControl("IgnoreNumbers")).Focus();
                Assert.Equal("%(CountWords_WordCount) words%(CountWords_WordCount)", total.Text);
            });
        }

        [Fact]
        public void TheExamplesEntryIsBoundInTheBindingDialogSavedAndValidated()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wfx");
            try
            {
                Designer.Run(designer =>
                {
                    NewWorkflowWithProfile(designer);
                    designer.ToolboxContainer.Toolbox.AddAssemblyByPath(typeof(CountWordsActivityProxy).Assembly.Location);
                    CountWordsActivityProxy counter = (CountWordsActivityProxy)AddFromToolbox(designer, "Count Words");
                    CountWordsActivityProxy total = (CountWordsActivityProxy)AddFromToolbox(designer, "Count Words");
                    // The pane now shows the second Count Words, the last one added, so its
                    // EntryInformation is the one bound below.
                    EditPanelControlBase entry = Pane(designer).GetEditControl("EntryInformation");
                    Assert.IsType<EntryInformationEditControl>(entry);
                    // The handler is registered before the link is clicked, since the dialog opens
                    // during that click. It selects the first activity's CountedEntry node, found
                    // anywhere in the tree, and presses OK.
                    Designer.WhenShown<ActivityBindingDialog>(dialog =>
                    {
                        TreeView entries = Designer.Find<TreeView>(dialog);
                        entries.SelectedNode = entries.Nodes.Find("CountedEntry", true).Single();
                        Designer.Find<Button>(dialog, "uxOK").PerformClick();
                    });
                    ClickLink(entry, "uxEditBinding");
                    Assert.Same(counter, total.GetBinding("EntryInformation").BoundActivityProxy);
                    designer.SaveWorkflow(designer.CurrentDocument, path);

                    // opened again, bound to the first one; without it the entry is missing
                    IActivityProxyEx[] opened = designer.OpenWorkflow(path).Workflow.RootActivity.Children.ToArray();
                    Assert.Same(opened[0], opened[1].GetBinding("EntryInformation").BoundActivityProxy);
                    Func<string[]> errors = () => opened[1].ValidationErrors.Select(error => error.ErrorText).ToArray();
                    // After reopening, the only error is the empty text. Deleting the first
                    // activity adds an error for the entry that no longer exists.
                    Assert.Equal(new[] { "Enter the text to count the words of." }, errors());
                    Select(designer, opened[0]);
                    Command("Edit.Delete");
                    Assert.Equal(new[] { "Enter the text to count the words of.", "The entry CountedEntry of the activity Count Words does not exist." }, errors());
                });
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void BusinessProcessOptionsAndConnectionProfilesAreEditedInTheirDialogs()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                LfSequentialWorkflowProxyBase root = (LfSequentialWorkflowProxyBase)designer.CurrentDocument.Workflow.RootActivity;
                Select(designer, root);
                PropertiesPane pane = Pane(designer);
                EditPanelControlBase options = pane.GetEditControl("BusinessProcessOptions");
                // Turning the workflow into a business process enables the options at once. The
                // options stay invalid while the workflow has no connection profile.
                Designer.Find<CheckBox>(options, "uxIsABusinessProcess").Checked = true;
                Assert.True(root.BusinessProcessOptions.Enabled);
                Assert.False(options.IsValid);

                // The options dialog is answered with Delete History checked and OK. The flag test
                // masks Flags with DeleteHistory, and any nonzero result means the flag is set.
                Designer.WhenShown<BusinessProcessOptionsDialog>(dialog =>
                {
                    Designer.Find<CheckBox>(dialog, "uxDeleteHistory").Checked = true;
                    Designer.Find<Button>(dialog, "uxOK").PerformClick();
                });
                ClickLink(options, "uxShowOptions");
                Assert.True(root.BusinessProcessOptions.Enabled);
                Assert.NotEqual(0, (int)(root.BusinessProcessOptions.Flags & WorkflowBusinessProcessFlags.DeleteHistory));

                // a new profile, its repository typed in; the business process takes it
                Designer.WhenShown<WorkflowProfileManager>(dialog =>
                {
                    Designer.Find<Button>(dialog, "uxAdd").PerformClick();
                    List<TextBox> boxes = FindAll<TextBox>(Designer.Find<RepositoryInfoControl>(dialog));
                    boxes[0].Text = "localhost";
                    boxes[1].Text = "Repository";
                    boxes[2].Text = "admin";
                    Designer.Find<Button>(dialog, "uxOK").PerformClick();
                });
                ClickLink(pane.GetEditControl("ProfileCollection"), "uxManage");
                WorkflowConnectionProfile profile = root.ProfileCollection.Single();
                Assert.Equal(new[] { "localhost", "Repository", "admin" }, new[] { profile.GetProfile().Server, profile.GetProfile().Repository, profile.GetProfile().User });
                // The new profile becomes the business process's connection profile, stored as the
                // string form of its ProfileId, and the options become valid.
                Assert.Equal(profile.ProfileId.ToString(), root.BusinessProcessOptions.ConnectionProfileId);
                Assert.True(options.IsValid);

                // A single Undo removes the profile added through the manager.
                Command("Edit.Undo");
                Assert.Empty(root.ProfileCollection);
            });
        }

        /// <summary>
        /// Business Process Options of a new workflow, opened from its properties; the work is done
        /// in the dialog, which is then cancelled.
        /// </summary>
        private static void InBusinessProcessOptions(DUIManager designer, Action<BusinessProcessOptionsDialog> work)
        {
            Command("File.New");
            Select(designer, designer.CurrentDocument.Workflow.RootActivity);
            EditPanelControlBase options = Pane(designer).GetEditControl("BusinessProcessOptions");
            Designer.Find<CheckBox>(options, "uxIsABusinessProcess").Checked = true;
            Designer.WhenShown<BusinessProcessOptionsDialog>(dialog =>
            {
                // The work runs while the dialog is open. The dialog is then cancelled, so callers
                // must read any result inside the work, before the dialog closes.
                work(dialog);
                Designer.Find<Button>(dialog, "uxCancel").PerformClick();
            });
            ClickLink(options, "uxShowOptions");
        }

        /// <summary>
        /// The token menu's last command, "Token Dialog...", chosen with the caret at the box's end.
        /// </summary>
        private static void ChooseTokenDialog(ControlWithTokens box)
        {
            TextBox input = (TextBox)box.InputControl;
            // The caret goes to the end first, so the token the dialog returns is appended after
            // the existing text.
            input.Select(input.TextLength, 0);
            box.TokenButton.PerformClick();
            // The private "menu" field is read by reflection. Its last menu item is taken to be
            // the command that opens the token dialog.
            ContextMenuStrip menu = (ContextMenuStrip)typeof(ControlWithTokens).GetField("menu", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
            menu.Items.OfType<ToolStripMenuItem>().Last().PerformClick();
            menu.Close();
        }

        /// <summary>
        /// A depth-first search in tree order. It returns the first node whose Text equals the
        /// given text, or null when no node in any level matches.
        /// </summary>
        private static TreeNode FindNode(TreeNodeCollection nodes, string text)
        {
            foreach (TreeNode node in nodes)
            {
                TreeNode found = node.Text == text ? node : FindNode(node.Nodes, text);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        [Fact]
        public void TheTokenDialogListsTheTokensAndInsertsTheOneClicked()
        {
            Designer.Run(designer =>
            {
                // The box's text is captured inside the dialog work, because the options dialog is
                // cancelled before InBusinessProcessOptions returns.
                string started = null;
                InBusinessProcessOptions(designer, dialog =>
                {
                    Designer.Find<CheckBox>(dialog, "uxRecordStartedMilestone").Checked = true;
                    ControlWithTokens box = Designer.Find<ControlWithTokens>(dialog, "uxStartedMilestone");
                    Designer.WhenShown<TokenBindingDialog>(tokens =>
                    {
                        TokenTreeView tree = Designer.Find<TokenTreeView>(tokens);
                        TreeNode node = FindNode(tree.Nodes, "EntryName");
                        // The node click is raised through the protected OnNodeMouseClick. The
                        // point is set two pixels inside the node's bounds, as a left click of the
                        // user would land.
                        typeof(TreeView).GetMethod("OnNodeMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                            .Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, node.Bounds.X + 2, node.Bounds.Y + 2) });
                        Designer.Find<Button>(tokens, "uxOK").PerformClick();
                    });
                    ChooseTokenDialog(box);
                    started = box.InputControl.Text;
                });
                // The token is appended after the text the box already held, "Running", giving
                // "Running%(EntryName)".
                Assert.Equal("Running%(EntryName)", started);
            });
        }

        [Fact]
        public void TheTokenDialogOfABoxNoOneAnswersOpensOnceAndInsertsTheTokenChosen()
        {
            Designer.Run(designer =>
            {
                string completed = null;
                InBusinessProcessOptions(designer, dialog =>
                {
                    Designer.Find<CheckBox>(dialog, "uxRecordCompletedMilestone").Checked = true;
                    ControlWithTokens box = Designer.Find<ControlWithTokens>(dialog, "uxCompletedMilestone");
                    // The token window here is matched as a plain Form with the title "Tokens".
                    // Its node is chosen by setting SelectedNode, and the button whose
                    // DialogResult is OK closes it.
                    Designer.WhenShown<Form>(tokens =>
                    {
                        TreeView tree = Designer.Find<TreeView>(tokens);
                        tree.SelectedNode = FindNode(tree.Nodes, "CurrentStatus");
                        Designer.Find<Button>(tokens, match: button => button.DialogResult == DialogResult.OK).PerformClick();
                    }, "Tokens");
                    ChooseTokenDialog(box);
                    completed = box.InputControl.Text;
                });
                // The chosen token is appended after the box's "Completed" text.
                Assert.Equal("Completed%(CurrentStatus)", completed);
            });
        }

        [Fact]
        public void AnEntryIsBoundToAnEarlierStepsEntryInTheBindingDialog()
        {
            Designer.Run(designer =>
            {
                EntryStepActivityProxy first = AddEntryStep(designer);
                WorkflowBase workflow = (WorkflowBase)designer.CurrentDocument.Workflow;
                // The second step is added at index 1, after the first one, so the first step's
                // CreatedEntry is among the entries it can be bound to.
                EntryStepActivityProxy second = (EntryStepActivityProxy)workflow.CreateActivity(typeof(EntryStepActivityProxy));
                workflow.AddActivity(workflow.RootActivity, second, 1);
                Select(designer, second);
                EditPanelControlBase entry = Pane(designer).GetEditControl("EntryInformation");
                Designer.WhenShown<ActivityBindingDialog>(dialog =>
                {
                    TreeView sites = Designer.Find<TreeView>(dialog);
                    sites.SelectedNode = sites.Nodes.Find("CreatedEntry", true).Single();
                    Designer.Find<Button>(dialog, "uxOK").PerformClick();
                });
                ClickLink(entry, "uxEditBinding");
                Assert.Same(first, second.GetBinding("EntryInformation").BoundActivityProxy);
                Assert.Equal("CreatedEntry", second.GetBinding("EntryInformation").BoundProperty);
                // After binding, the entry control switches to its binding option, and a single
                // Undo removes the binding.
                Assert.True(Designer.Find<RadioButton>(entry, "uxBinding").Checked);
                Command("Edit.Undo");
                Assert.False(second.IsBound("EntryInformation"));
            });
        }

        [Fact]
        public void ReferencedObjectsAreManagedAddedAndReassigned()
        {
            Designer.Run(designer =>
            {
                EntryStepActivityProxy step = AddEntryStep(designer);
                IAttachedPropertyContainer root = (IAttachedPropertyContainer)designer.CurrentDocument.Workflow.RootActivity;
                WorkflowProcessRole approvers = new WorkflowProcessRole { Name = "Approvers", InternalId = Guid.NewGuid().ToString() };
                WorkflowProcessRole reviewers = new WorkflowProcessRole { Name = "Reviewers", InternalId = Guid.NewGuid().ToString() };
                root.GetProcessRoles(true).Add(approvers);
                root.GetProcessRoles(true).Add(reviewers);
                // The folder maps are also asked for with true, as the role lists above are,
                // though nothing is added to them. The manager's Folder Collections entry is
                // chosen later.
                root.GetFolderMaps(true);
                // The step starts out working for Approvers, the first role added.
                step.AttachedPropertyId = approvers.InternalId;
                EditPanelControlBase objects = AttachedProperties(designer, root, "Process Roles");
                ListBox listed = Designer.Find<ListBox>(objects, "uxProperties");
                // The attached-objects list fills in asynchronously, so the test waits until both
                // roles are listed.
                Designer.WaitFor(() => listed.Items.Count == 2);

                bool folderMapAsked = false;
                Designer.WhenShown<GenericManagerDialog>(dialog =>
                {
                    ListView items = Designer.Find<ListView>(dialog, "uxLocalItems");
                    // Approvers, the first local item, is reassigned. The reassign dialog is
                    // answered with OK, and the step's id ends up as Reviewers' InternalId.
                    items.Items[0].Selected = true;
                    Designer.WhenShown<ReassignItemDialog>(reassign => Designer.Find<Button>(reassign, "uxOK").PerformClick());
                    Designer.Find<Button>(dialog, "uxReassign").PerformClick();

                    ComboBox collections = Designer.Find<ComboBox>(dialog, "uxAttachedItems");
                    // Switching the manager to the folder collections and pressing Add must open
                    // the folder mapping dialog. It is cancelled there, and the flag records that
                    // it appeared.
                    collections.SelectedIndex = collections.Items.Cast<object>().Select(type => type.ToString()).ToList().IndexOf("Folder Collections");
                    Designer.WhenShown<FolderMappingDialog>(map =>
                    {
                        folderMapAsked = true;
                        map.DialogResult = DialogResult.Cancel;
                    });
                    Designer.Find<Button>(dialog, "uxAddLocal").PerformClick();
                    Designer.Find<Button>(dialog, "uxOK").PerformClick();
                });
                ClickLink(objects, "uxManage");
                Assert.Equal(reviewers.InternalId, step.AttachedPropertyId);
                Assert.True(folderMapAsked);
            });
        }

        [Fact]
        public void AFolderMapRootsTheTypedFolderAndAsksBeforeOKDropsARowWithoutOne()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                IAttachedPropertyContainer root = (IAttachedPropertyContainer)designer.CurrentDocument.Workflow.RootActivity;
                WorkflowFolderMap inboxes = new WorkflowFolderMap();
                // One row with an empty folder, the case that the mapping dialog's OK warns about.
                inboxes.SetMap(new TrusteeFolderMap { Name = "Inboxes", Items = new List<TrusteeFolderMapItem> { new TrusteeFolderMapItem(@"localhost\admin", string.Empty) } });
                root.GetFolderMaps(true).Add(inboxes);
                EditPanelControlBase objects = AttachedProperties(designer, root, "Folder Collections");
                // The list of attached objects fills in asynchronously, so the test waits for the
                // one map.
                Designer.WaitFor(() => Designer.Find<ListBox>(objects, "uxProperties").Items.Count == 1);

                bool asked = false;
                Designer.WhenShown<GenericManagerDialog>(dialog =>
                {
                    Designer.Find<ListView>(dialog, "uxLocalItems").Items[0].Selected = true;
                    Designer.WhenShown<FolderMappingDialog>(map =>
                    {
                        // OK while the row has no folder: the user is warned and keeps the dialog
                        Designer.WhenShown<Form>(box =>
                        {
                            asked = true;
                            box.DialogResult = DialogResult.No;
                        }, map.Text, box => box.GetType().DeclaringType == typeof(MessageBox));
                        Designer.Find<Button>(map, "uxOK").PerformClick();
                        // Only when the warning appeared is a folder typed and OK pressed again.
                        // Otherwise the test fails on the assertion that the warning was shown.
                        if (asked)
                        {
                            // the folder is typed without its leading backslash
                            Designer.Find<TokenTextboxWithMenu>(map, "uxFolder").TextBox.Text = "Inbox";
                            Designer.Find<Button>(map, "uxOK").PerformClick();
                        }
                    });
                    Designer.Find<Button>(dialog, "uxEditLocal").PerformClick();
                    Designer.Find<Button>(dialog, "uxOK").PerformClick();
                });
                ClickLink(objects, "uxManage");
                Assert.True(asked);
                TrusteeFolderMapItem row = root.GetFolderMaps(false).Single().GetMap(null, null).Items.Single();
                // The stored folder gains a leading backslash: "Inbox" is kept as @"\Inbox".
                Assert.Equal(@"\Inbox", row.Folder);
            });
        }

        [Fact]
        public void ATrusteeManagedInTheSearchDialogBecomesTheTrusteeFoundAndOKd()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                IAttachedPropertyContainer root = (IAttachedPropertyContainer)designer.CurrentDocument.Workflow.RootActivity;
                WorkflowTrusteeDirectory directory = new WorkflowTrusteeDirectory { Name = "localhost", QualifiedName = "localhost" };
                root.GetTrusteeDirectories(true).Add(directory);
                // One trustee in the "localhost" directory. The search in the manager replaces it.
                root.GetTrustees(true).Add(new WorkflowTrusteeReference(directory, "admin", "admin", "Administrator", @"localhost\admin"));
                EditPanelControlBase objects = AttachedProperties(designer, root, "Trustees");
                Designer.WaitFor(() => Designer.Find<ListBox>(objects, "uxProperties").Items.Count == 1);

                string listed = null;
                Designer.WhenShown<GenericManagerDialog>(dialog =>
                {
                    ListView items = Designer.Find<ListView>(dialog, "uxLocalItems");
                    items.Items[0].Selected = true;
                    Designer.WhenShown<WorkflowUserSearchDialog>(search =>
                    {
                        Designer.Find<Button>(search, "uxNewSearch").PerformClick();
                        // A new search for "Administrators", confirmed with OK. The manager's
                        // first row then shows the found account's name.
                        search.SearchValue = "Administrators";
                        Designer.Find<Button>(search, "uxFind").PerformClick();
                        Designer.Find<Button>(search, "uxOK").PerformClick();
                    });
                    Designer.Find<Button>(dialog, "uxManageLocal").PerformClick();
                    listed = items.Items[0].Text;
                    Designer.Find<Button>(dialog, "uxOK").PerformClick();
                });
                ClickLink(objects, "uxManage");
                Assert.Equal("Administrators", listed);
                WorkflowTrusteeReference trustee = root.GetTrustees().Single();
                // The reference takes the found account's name and a qualified name prefixed with
                // its directory.
                Assert.Equal(@"localhost\Administrators", trustee.QualifiedName);
                Assert.Equal("Administrators", trustee.AccountName);
            });
        }

        [Fact]
        public void ATrusteePastedIntoAnotherWorkflowNamesADirectoryThatWorkflowHolds()
        {
            Designer.Run(designer =>
            {
                WorkflowBase source = NewWorkflowWithProfile(designer);
                IAttachedPropertyContainer root = (IAttachedPropertyContainer)source.RootActivity;
                // a directory the workflow server does not list, so the new workflow has none of its name
                WorkflowTrusteeDirectory directory = new WorkflowTrusteeDirectory { Name = "Staff", QualifiedName = "Staff" };
                root.GetTrusteeDirectories(true).Add(directory);
                WorkflowTrusteeReference trustee = new WorkflowTrusteeReference(directory, "ann", "ann", "Ann", @"Staff\ann");
                root.GetTrustees(true).Add(trustee);
                TrusteeStepActivityProxy step = (TrusteeStepActivityProxy)source.CreateActivity(typeof(TrusteeStepActivityProxy));
                step.TrusteeId = trustee.InternalId;
                source.AddActivity(source.RootActivity, step, 0);
                Select(designer, step);
                // The step is copied while its workflow holds the trustee and the "Staff"
                // directory. A second new workflow becomes the paste target.
                Command("Edit.Copy");

                WorkflowBase target = NewWorkflowWithProfile(designer);
                Select(designer, target.RootActivity);
                Command("Edit.Paste");
                IAttachedPropertyContainer targetRoot = (IAttachedPropertyContainer)target.RootActivity;
                // The pasted step's TrusteeId must find a trustee in the target workflow, and that
                // trustee keeps its qualified name.
                WorkflowTrusteeReference pasted = targetRoot.GetTrustees().Find(((TrusteeStepActivityProxy)target.RootActivity.Children.Single()).TrusteeId);
                Assert.Equal(@"Staff\ann", pasted.QualifiedName);
                // The ?. operators turn a missing directory list or directory into null, so the
                // assertion fails with a message instead of throwing NullReferenceException.
                Assert.Equal("Staff", targetRoot.GetTrusteeDirectories()?.Find(pasted.InternalDirectoryId)?.Name);
            });
        }

        [Fact]
        public void ParametersAreEditedThroughTheirLink()
        {
            Designer.Run(designer =>
            {
                Command("File.New");
                IActivityProxyEx root = designer.CurrentDocument.Workflow.RootActivity;
                Select(designer, root);
                EditPanelControlBase parameters = Pane(designer).GetEditControl("Parameters");
                // The parameters dialog adds one input, which gets the default name "NewInput",
                // and is closed with OK.
                Designer.WhenShown<ParametersDialog>(dialog =>
                {
                    Designer.Find<Button>(dialog, "uxAddInput").PerformClick();
                    Designer.Find<Button>(dialog, "uxOK").PerformClick();
                });
                ClickLink(parameters, "uxViewParameters");
                Assert.Equal("NewInput", ((ParameterCollection)root.GetProperty("Parameters")).Single().TokenName);
                // The link's panel lists the input parameter by name once the dialog closes.
                Assert.Equal("NewInput", Designer.Find<Label>(parameters, "uxInputParameters").Text);
            });
        }
    }
}
