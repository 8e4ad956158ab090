using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Project;
using Obnevio.Serialization;
using Obnevio.UI;
using Obnevio.Workflow.Actions;
using Obnevio.Workflow.Activities.Proxies;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.Search;
using Obnevio.Workflow.Notifications;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.UI.Canvas.Printing;
using Obnevio.Workflow.UI.Parameters;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The designer's backend: the main window with its menus, the toolbox, properties, rule
    /// manager and log panes, and the workflow documents, connected to the workflow server the
    /// program's settings name.
    /// </summary>
    public class DUIManager : DUIManagerBase
    {
        /// <summary>
        /// This is also the caption of the program's message boxes and dialogs.
        /// </summary>
        public const string ApplicationName = "Obnevio Workflow Designer";
        private const string FileFilter = "Workflow files (*.wfx)|*.wfx|All files (*.*)|*.*";

        private readonly AbstractUIForm form = new AbstractUIForm();
        private readonly MenuStrip menu = new MenuStrip();
        private WorkflowConnection connection;
        private InstanceSearch search;

        /// <summary>
        /// Instances come through Start, which sets InstanceType before reading Instance and casts
        /// what it gets.
        /// </summary>
        protected DUIManager()
        {
            form.Text = ApplicationName;
            form.Size = new Size(1100, 760);
            form.StartPosition = FormStartPosition.CenterScreen;
            form.MainMenuStrip = menu;
            // CreateMenus later adds the description width choice to this same frame toolbar.
            form.Controls.Add(BaseProject.ToolbarSystem.GetFrameToolbar("IDS_TOOLBAR"));
            form.Controls.Add(menu);
            form.Backend = this;
            form.SelectedDocumentChanged += delegate
            {
                // Null while no document is selected; OnSelectedWorkflowUIControlChanged then
                // unhooks the old canvas's selection handler.
                SelectedWorkflowUIControl = CurrentDocument != null ? CurrentDocument.WorkflowUIControl : null;
            };
            form.FormClosing += Form_FormClosing;
        }

        public override AbstractUIForm Form
        {
            get { return form; }
        }

        /// <summary>
        /// Gets the search of the workflow instances the server recorded.
        /// </summary>
        public override ISearchManager SearchManager
        {
            get { return search; }
        }

        /// <summary>
        /// Gets the connection to the workflow server the settings name; null while offline.
        /// </summary>
        public WorkflowConnection Connection
        {
            get { return connection; }
        }

        /// <summary>
        /// Registers the designer as the backend, builds its main window and panes, connects to the
        /// workflow server and opens the files given (a new workflow when none is).
        /// </summary>
        public static DUIManager Start(params string[] files)
        {
            // Order matters here. InstanceType comes first so that Instance is a DUIManager.
            // ErrorLog comes before Connect, whose catch writes to it. The panes come before any
            // document opens, because opening and selecting one use PropertiesViewer.
            InstanceType = typeof(DUIManager);
            DUIManager manager = (DUIManager)Instance;
            BaseProject.ApplicationName = ApplicationName;
            manager.ErrorLog = new ErrorLogView();
            // A missing setting passes null, which makes Connect use the default server name.
            manager.Connect(ConfigurationManager.AppSettings["WorkflowServer"]);
            manager.CreateMenus();
            PropertiesPane properties = new PropertiesPane
            {
                CategorizeProperties = WFSettings.Current.CategorizePropertiesInPropertiesPane,
                ShowConnectionProfileProperties = WFSettings.Current.ShowConnectionProfileProperties
            };
            BaseProject.LayoutManager.LoadLayout(properties.Key, properties, LayoutCultureRequirement.None);
            manager.PropertiesViewer = properties;
            ActivityToolbox toolbox = new ActivityToolbox();
            // The toolbox lists the activities of the assembly that defines SequenceActivityProxy.
            toolbox.AddAssembly(typeof(SequenceActivityProxy).Assembly.GetName(), true);
            manager.ToolboxContainer = toolbox;
            manager.RuleManager = new RuleManager();
            manager.FindReplace = new FindActivitiesPane();
            manager.MinimapContainer = new MinimapContainer { Title = "Minimap" };
            manager.MinimapContainer.Minimap.ShowToolTips = !WFSettings.Current.DisableMinimapToolTips;
            // Tools.SearchInstances was created in CreateMenus, but it reads search only when run,
            // so creating search here is early enough.
            manager.search = new InstanceSearch(manager);
            // the rule manager lists the server's workflows once its tree reports its root folder
            // selected, which a tree without a window doesn't: it loads them once it is shown
            manager.Form.Activate(manager.RuleManager);
            manager.Form.Shown += delegate
            {
                manager.RuleManager.Refresh();
                manager.Form.Activate(toolbox);
            };
            // Scaled by 60000, the milliseconds in a minute: a setting of 5 gives 300000.
            manager.AutosaveFrequency = WFSettings.Current.AutosaveFrequency * 60000;
            manager.AutosaveEnabled = WFSettings.Current.Autosave;
            // Each file gets its own document. A file whose workflow reads as null opens nothing
            // and stays out of the recent files.
            foreach (string file in files)
            {
                manager.OpenWorkflow(file);
            }
            // A new workflow is opened only when no file gave a document.
            if (manager.WorkflowDocuments.Count == 0)
            {
                manager.NewWorkflow();
            }
            return manager;
        }

        /// <summary>
        /// Connects to the named workflow server (the default one when no name is given); the
        /// designer works offline when there is none.
        /// </summary>
        public void Connect(string server)
        {
            try
            {
                // Any failure, including one from Open, leaves the designer offline with a null
                // connection; the error is logged and shown in the status bar.
                connection = WorkflowConnection.CreateConnection(server ?? WorkflowApplication.Default.Configuration.ServerName, WorkflowApplication.Default.ApplicationName);
                WorkflowApplication.Default.Open();
                // Online follows the connection's own state, which can be false even when nothing
                // threw.
                IsDesignerOnline = connection.IsConnected;
                BaseProject.SetStatusMessage(this, string.Format("Connected to the workflow server {0}.", connection.ServerName));
            }
            catch (Exception ex)
            {
                connection = null;
                IsDesignerOnline = false;
                ErrorLog.AddException(ex, true);
                BaseProject.SetStatusMessage(this, ex.Message);
            }
        }

        #region Documents

        /// <summary>
        /// Opens a new, empty sequential workflow.
        /// </summary>
        public IWorkflowUIDocument NewWorkflow()
        {
            // A new workflow has no path, so its first Save asks for one.
            return ShowWorkflow(new WorkflowBase(new LfSequentialWorkflowProxy()), null);
        }

        /// <summary>
        /// Opens the workflow file (.wfx).
        /// </summary>
        public IWorkflowUIDocument OpenWorkflow(string path)
        {
            IWorkflow workflow;
            using (StreamReader text = new StreamReader(path))
            {
                workflow = ReadWorkflow(text);
            }
            if (workflow == null)
            {
                return null;
            }
            IWorkflowUIDocument document = ShowWorkflow(workflow, path);
            AddFileToRecentFilesList(path);
            return document;
        }

        /// <summary>
        /// Opens a workflow read from its designer XML (one downloaded from the server).
        /// </summary>
        public override IWorkflowUIDocument OpenDownloadedWorkflow(TextReader textReader, OpenDownloadedWorkflowFlags flags)
        {
            IWorkflow workflow = ReadWorkflow(textReader);
            if (workflow == null)
            {
                return null;
            }
            // The root gets a new key only when the flag asks for it.
            if ((flags & OpenDownloadedWorkflowFlags.GenerateNewKey) != 0)
            {
                ((IActivityProxyExInternal)workflow.RootActivity).GenerateNewKey();
            }
            return ShowWorkflow(workflow, null);
        }

        /// <summary>
        /// Saves the workflow of the document to the file (.wfx).
        /// </summary>
        public void SaveWorkflow(IWorkflowUIDocument document, string path)
        {
            // Committing the value being edited in the properties pane first means it is part of
            // what is written. PublishWorkflow and Validate do the same.
            PropertiesViewer.SaveCurrentValue();
            using (WorkflowXmlWriter writer = new WorkflowXmlWriter(path, SaveType.Save))
            {
                WriteDesignerXml(document.Workflow, writer);
            }
            // The document's path and modified state change only after the writer has been
            // disposed without throwing. A failed write leaves both as they were.
            document.FilePath = path;
            ((UndoSystem<UndoOperation>)document.Workflow.UndoManager).SetOriginalState();
            document.Workflow.Modified = false;
            AddFileToRecentFilesList(path);
        }

        /// <summary>
        /// Validates the workflow of the document and publishes it to the workflow server; returns
        /// the published workflow, or null when validation failed or was cancelled.
        /// </summary>
        public PublishedWorkflow PublishWorkflow(IWorkflowUIDocument document)
        {
            // Throws rather than returning null, since null means validation failed or was
            // cancelled.
            if (connection == null)
            {
                throw new InvalidOperationException("The designer is not connected to a workflow server.");
            }
            PropertiesViewer.SaveCurrentValue();
            using (ValidationForm validation = new ValidationForm(document.WorkflowUIControl, new ValidationFormOptions(false, ValidationFormType.WorkflowPublishing) { PreviouslyUnpublished = !document.HasBeenPublished }))
            {
                // Any result but OK stops the publish before anything is sent.
                if (ShowDialog(validation) != DialogResult.OK)
                {
                    return null;
                }
            }

            IActivityProxyEx root = document.Workflow.RootActivity;
            StringWriter xml = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(xml))
            {
                WriteDesignerXml(document.Workflow, writer);
            }
            // Checked before publishing: createdNew is true only when the server had no workflow
            // of the root's display name.
            bool createdNew = connection.Database.GetPublishedWorkflow(root.DisplayName) == null;
            PublishedWorkflow published = connection.Database.PublishWorkflow(root.DisplayName, root.Description.Description, xml.ToString());
            document.HasBeenPublished = true;
            NotifyCommandProcessors(new WorkflowPublishedNotification(published, createdNew));
            return published;
        }

        /// <summary>
        /// Shows the workflow in a new document: a canvas in a workflow control.
        /// </summary>
        private IWorkflowUIDocument ShowWorkflow(IWorkflow workflow, string path)
        {
            WorkflowUIControl control = new WorkflowUIControl(workflow, WorkflowUIDisplayStyle.Canvas);
            WorkflowUIDocument document = new WorkflowUIDocument(control);
            if (path != null)
            {
                document.FilePath = path;
            }
            // The document is added before being activated. The selected control is also set
            // directly, not only through the form's event.
            Items.Add(document);
            Form.Activate(document);
            SelectedWorkflowUIControl = control;
            return document;
        }

        /// <summary>
        /// Reads a workflow from its designer XML; what could not be read goes to the log.
        /// </summary>
        internal IWorkflow ReadWorkflow(TextReader text)
        {
            // Whitespace nodes are skipped.
            using (LfXmlTextReader reader = new LfXmlTextReader(text) { WhitespaceHandling = WhitespaceHandling.None })
            {
                IWorkflow workflow = WorkflowSerializer.Instance.ReadWorkflowFromXml(reader);
                // Read errors are logged, and whatever was read is still returned; it may be null.
                foreach (SerializationError error in reader.Errors)
                {
                    ErrorLog.AddException(error.Exception, !error.IsFatal);
                }
                return workflow;
            }
        }

        /// <summary>
        /// Writes the workflow file's XML: the Designer element holding the root activity's element.
        /// </summary>
        private static void WriteDesignerXml(IWorkflow workflow, XmlWriter writer)
        {
            XmlRootAttribute root = (XmlRootAttribute)Attribute.GetCustomAttribute(workflow.RootActivity.GetType(), typeof(XmlRootAttribute));
            writer.WriteStartElement("Designer");
            // The element is named after the root activity type's XmlRoot, or
            // SequentialWorkflowActivityProxy when the type has none.
            writer.WriteStartElement(root != null ? root.ElementName : "SequentialWorkflowActivityProxy");
            workflow.WriteXml(writer);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        #endregion

        #region DUIManagerBase

        /// <summary>
        /// A modified workflow document closes after the user chose to save it (or not).
        /// </summary>
        public override bool ItemCanClose(IBackendItem item)
        {
            IWorkflowUIDocument document = item as IWorkflowUIDocument;
            // Panes and unmodified documents close without asking.
            if (document == null || !document.Modified)
            {
                return true;
            }
            switch (RtlMessageBox.Show(Form, string.Format("Save the changes to {0}?", document.Name), ApplicationName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
            {
                case DialogResult.Yes:
                    // Closes only if the save went through; cancelling its file dialog keeps the
                    // document open.
                    return Save(document, false);
                case DialogResult.No:
                    return true;
                // Cancel, or dismissing the box, keeps the document open.
                default:
                    return false;
            }
        }

        public override void ShowException(Exception error)
        {
            // Off the UI thread the call is posted with BeginInvoke, so the caller does not wait
            // for the dialog.
            if (Form.InvokeRequired)
            {
                Form.BeginInvoke(new Action<Exception>(ShowException), error);
                return;
            }
            // ErrorLog is null until Start sets it.
            if (ErrorLog != null)
            {
                ErrorLog.AddException(error, false);
            }
            ShortErrorDialog.ShowDialog(error, ApplicationName, Form);
        }

        /// <summary>
        /// Shows the options dialog, with every options page of the program, at the page asked
        /// for; the changes of its pages are applied on OK.
        /// </summary>
        public override void ShowOptionsDialog(Type optionsPageToShow)
        {
            using (OptionsDialog dialog = new OptionsDialog(typeof(Obnevio.Workflow.Designer.Options.CanvasOptions).Assembly, typeof(DUIManager).Assembly))
            {
                dialog.SelectPage(optionsPageToShow);
                if (ShowDialog(dialog) == DialogResult.OK)
                {
                    // Settings are saved only on OK.
                    BaseProject.Settings.Save();
                }
            }
        }

        public override void EditDefaultProperty()
        {
            if (PropertiesViewer != null)
            {
                Form.Activate(PropertiesViewer);
                PropertiesViewer.EditDefaultProperty();
            }
        }

        /// <summary>
        /// Makes a new condition rule or schedule of the workflow in the starting rule dialog;
        /// null when the user cancelled it.
        /// </summary>
        protected override StartingRule ShowCreateRuleWizard(PublishedWorkflow workflow, bool createNewSchedule)
        {
            return ShowRuleDialog(workflow.ConstructNewStartingRule(createNewSchedule ? StartingRuleType.Schedule : StartingRuleType.Condition));
        }

        /// <summary>
        /// Edits the rule (a pasted one is new to the workflow) in the starting rule dialog; null
        /// when the user cancelled it.
        /// </summary>
        protected override StartingRule ShowEditRuleWizard(PublishedWorkflow workflow, StartingRule rule, bool paste)
        {
            // The dialog edits the rule it is given. The workflow and paste do not change what
            // happens here.
            return ShowRuleDialog(rule);
        }

        private StartingRule ShowRuleDialog(StartingRule rule)
        {
            using (StartingRuleDialog dialog = new StartingRuleDialog(rule))
            {
                // On OK the same rule object comes back; on anything else null does.
                return ShowDialog(dialog) == DialogResult.OK ? rule : null;
            }
        }

        /// <summary>
        /// Writes each workflow document that has changes to its autosave file.
        /// </summary>
        protected override void OnAutoSave()
        {
            foreach (IWorkflowUIDocument document in WorkflowDocuments)
            {
                if (document.Modified)
                {
                    // The workflow is serialized on the UI thread through Form.Invoke, while the
                    // file is written on the calling thread.
                    string xml = (string)Form.Invoke(new Func<string>(delegate
                    {
                        StringWriter text = new StringWriter();
                        using (XmlWriter writer = XmlWriter.Create(text))
                        {
                            WriteDesignerXml(document.Workflow, writer);
                        }
                        return text.ToString();
                    }));
                    // Creating the folder is a no-op when it exists; each save overwrites the
                    // file.
                    Directory.CreateDirectory(Path.GetDirectoryName(document.AutoSaveFilePath));
                    File.WriteAllText(document.AutoSaveFilePath, xml);
                }
            }
        }

        /// <summary>
        /// Exports the published workflows' designer XML to a zip archive, one .wfx file each.
        /// </summary>
        public override void ExportWorkflows(IEnumerable<PublishedWorkflow> workflows)
        {
            using (SaveFileDialog dialog = new SaveFileDialog { Filter = "Zip archives (*.zip)|*.zip", DefaultExt = ".zip" })
            {
                if (ShowDialog(dialog) != DialogResult.OK)
                {
                    return;
                }
                // File.Create overwrites an existing archive. The archive is written out when it
                // is disposed after the loop.
                using (ZipArchive archive = new ZipArchive(File.Create(dialog.FileName), ZipArchiveMode.Create))
                {
                    foreach (PublishedWorkflow workflow in workflows)
                    {
                        using (WorkflowXmlStream xml = workflow.DownloadXml())
                        using (Stream entry = archive.CreateEntry(workflow.Name + ".wfx").Open())
                        {
                            xml.InnerStream.CopyTo(entry);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows the file dialog; the control that had the focus has it again afterwards.
        /// </summary>
        public override DialogResult ShowDialog(CommonDialog dialog)
        {
            if (Form.InvokeRequired)
            {
                // Off the UI thread the focus is neither read nor given back.
                return base.ShowDialog(dialog);
            }
            Control focused = Form.FocusedControl();
            try
            {
                return base.ShowDialog(dialog);
            }
            finally
            {
                RtlExtensions.GiveFocusBack(focused);
            }
        }

        public override void ManageBusinessProcess(PublishedWorkflow workflow, StartingRule rule, string additionalData = null)
        {
            // BeginInvoke returns at once, without waiting for the action.
            new ModifyBusinessProcessAction(workflow, rule).BeginInvoke();
        }

        /// <summary>
        /// Shows the average run time of the finished instances the filter selects.
        /// </summary>
        public override void RunWorkflowReport(SearchFilterOptions options)
        {
            List<string> lines = new List<string>();
            foreach (RunningActivitiesResult row in connection.Database.Reporting.CreateActivityReport(options, false))
            {
                // One line per report row, each labelled with the filter's workflow name.
                lines.Add(string.Format("{0}: {1}", options.WorkflowName, row.AverageTime));
            }
            RtlMessageBox.Show(Form, lines.Count > 0 ? string.Join(Environment.NewLine, lines) : "No finished instances.", ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        #endregion

        #region Menus

        /// <summary>
        /// The File, Edit, Workflow and Tools menus, over the program's commands.
        /// </summary>
        private void CreateMenus()
        {
            ToolStripMenuItem file = AddMenu("&File");
            AddCommand(file, "File.New", "&New", Keys.Control | Keys.N, delegate { NewWorkflow(); });
            AddCommand(file, "File.Open", "&Open...", Keys.Control | Keys.O, delegate
            {
                using (OpenFileDialog dialog = new OpenFileDialog { Filter = FileFilter })
                {
                    if (ShowDialog(dialog) == DialogResult.OK)
                    {
                        OpenWorkflow(dialog.FileName);
                    }
                }
            });
            AddCommand(file, "File.Save", "&Save", Keys.Control | Keys.S, OnDocument(document => Save(document, false)));
            AddCommand(file, "File.SaveAs", "Save &As...", Keys.None, OnDocument(document => Save(document, true)));
            AddCommand(file, "File.Publish", "&Publish", Keys.None, OnDocument(document => PublishWorkflow(document)));
            file.DropDownItems.Add(new ToolStripSeparator());
            AddCommand(file, "File.Print", "&Print...", Keys.Control | Keys.P, OnDocument(document => ((ISupportPrinting)document.WorkflowUI).ShowPrintDialog()));
            AddCommand(file, "File.PrintPreview", "Print Pre&view", Keys.None, OnDocument(document => ((ISupportPrinting)document.WorkflowUI).ShowPrintPreviewDialog()));
            AddCommand(file, "File.ExportImage", "&Export as Image...", Keys.None, OnDocument(document =>
            {
                using (CanvasImageExporter exporter = new CanvasImageExporter(document.WorkflowUIControl, Form))
                {
                    exporter.Save();
                }
            }));
            AddCommand(file, "File.Close", "&Close", Keys.Control | Keys.F4, delegate { Form.CloseWindow(Form.SelectedDocument); });
            file.DropDownItems.Add(new ToolStripSeparator());
            // RecentFilesMax slots are made up front and hidden until something gives them text.
            // The copy in recent gives each handler its own index; index itself ends at
            // RecentFilesMax.
            for (int index = 0; index < RecentFilesMax; index++)
            {
                int recent = index;
                ToolStripMenuItem item = AddCommand(file, "File.RecentFile" + index, string.Empty, Keys.None, delegate { OpenWorkflow(RecentFiles[recent]); });
                item.Visible = false;
                item.TextChanged += delegate { item.Visible = item.Text.Length > 0; };
            }
            AddCommand(file, "File.Exit", "E&xit", Keys.None, delegate { Form.Close(); });

            ToolStripMenuItem edit = AddMenu("&Edit");
            // canExecute travels in the item's Tag for AddMenu to read. "== true" turns a missing
            // target into disabled.
            AddCommand(edit, "Edit.Undo", "&Undo", Keys.None, delegate { EditTarget?.Undo(); }, () => EditTarget?.CanUndo() == true);
            AddCommand(edit, "Edit.Redo", "&Redo", Keys.None, delegate { EditTarget?.Redo(); }, () => EditTarget?.CanRedo() == true);
            AddCommand(edit, "Edit.Cut", "Cu&t", Keys.None, delegate { EditTarget?.Cut(); }, () => EditTarget?.CanCut() == true);
            AddCommand(edit, "Edit.Copy", "&Copy", Keys.None, delegate { EditTarget?.Copy(); }, () => EditTarget?.CanCopy() == true);
            AddCommand(edit, "Edit.Paste", "&Paste", Keys.None, delegate { EditTarget?.Paste(); }, () => EditTarget?.CanPaste() == true);
            AddCommand(edit, "Edit.Delete", "&Delete", Keys.None, delegate { EditTarget?.Delete(); }, () => EditTarget?.CanDelete() == true);
            AddCommand(edit, "Edit.SelectAll", "Select &All", Keys.None, delegate { EditTarget?.SelectAll(); }, () => EditTarget?.CanSelectAll() == true);
            edit.DropDownItems.Add(new ToolStripSeparator());
            AddCommand(edit, "Edit.Find", "&Find...", Keys.Control | Keys.F, delegate
            {
                Form.Activate(FindReplace);
                ((FindActivitiesPane)FindReplace).FocusSearchText();
            });

            ToolStripMenuItem workflow = AddMenu("&Workflow");
            AddCommand(workflow, "Workflow.Validate", "&Validate", Keys.F7, OnDocument(Validate));
            AddCommand(workflow, "Workflow.Parameters", "&Parameters...", Keys.None, OnDocument(EditParameters));

            // the description width of the current canvas; the settings relabel its default choice
            CommandChoice width = new CommandChoice("View.MaxDescriptionWidth", "Description width");
            // The null choice at index 0 stands for the setting's width, and int.MaxValue stands
            // for unlimited. The default label is fixed when the menus are made.
            foreach (int? value in new int?[] { null, 100, 200, 300, 500, int.MaxValue })
            {
                int defaultWidth = WFSettings.Current.DefaultMaxDescriptionSummaryWidth;
                width.Choices.Add(new Display<int?>(value, value == null ? string.Format("Default ({0})", defaultWidth == int.MaxValue ? "unlimited" : defaultWidth.ToString())
                    : value == int.MaxValue ? "Unlimited" : value.ToString()));
            }
            width.Executed += delegate
            {
                if (CurrentDocument != null && CurrentDocument.WorkflowUI is ICanvasUI)
                {
                    ((ICanvasUI)CurrentDocument.WorkflowUI).MaxDescriptionWidth = ((Display<int?>)width.SelectedChoice).Value;
                }
            };
            width.SelectedIndex = 0;
            BaseProject.CommandManager.Add(width);
            BaseProject.ToolbarSystem.GetFrameToolbar("IDS_TOOLBAR").Items.Add(width);

            ToolStripMenuItem tools = AddMenu("&Tools");
            AddCommand(tools, "Tools.SearchInstances", "&Search Instances", Keys.None, delegate { search.ShowSearch(); });
            AddCommand(tools, "Tools.Options", "&Options...", Keys.None, delegate { ShowOptionsDialog(null); });
        }

        /// <summary>
        /// What the Edit menu acts on: the pane with the focus, else the current canvas (if any).
        /// </summary>
        private ISupportEditMenu EditTarget
        {
            get
            {
                // A focused pane that supports the Edit menu wins over the canvas; the first one
                // found is used.
                foreach (IBackendItem item in Items)
                {
                    if (item is ISupportEditMenu && !(item is IWorkflowUIDocument) && item.Control.ContainsFocus)
                    {
                        return (ISupportEditMenu)item;
                    }
                }
                return (CurrentDocument != null ? CurrentDocument.WorkflowUI : null) as ISupportEditMenu;
            }
        }

        private ToolStripMenuItem AddMenu(string text)
        {
            ToolStripMenuItem item = new ToolStripMenuItem(text);
            menu.Items.Add(item);
            // Enabled states are worked out each time the menu opens. A command without canExecute
            // is enabled then.
            item.DropDownOpening += delegate
            {
                foreach (ToolStripItem child in item.DropDownItems)
                {
                    Func<bool> canExecute = child.Tag as Func<bool>;
                    Command command = BaseProject.CommandManager[child.Name];
                    if (command != null)
                    {
                        command.Enabled = canExecute == null || canExecute();
                    }
                }
            };
            return item;
        }

        /// <summary>
        /// Adds a command of the program and its menu item; its errors are shown.
        /// </summary>
        private ToolStripMenuItem AddCommand(ToolStripMenuItem parent, string id, string text, Keys keys, Action action, Func<bool> canExecute = null)
        {
            Command command = new Command(id, text);
            ToolStripMenuItem item = new ToolStripMenuItem(text) { Name = id, ShortcutKeys = keys, Tag = canExecute };
            // The action's exceptions are shown rather than passed out of the click.
            command.Executed += delegate
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    ShowException(ex);
                }
            };
            // The item follows the command's display name and enabled state.
            command.Changed += delegate
            {
                item.Text = command.DisplayName;
                item.Enabled = command.Enabled;
            };
            item.Click += delegate { command.Execute(); };
            BaseProject.CommandManager.Add(command);
            parent.DropDownItems.Add(item);
            return item;
        }

        /// <summary>
        /// The action on the current document; nothing while none is open.
        /// </summary>
        private Action OnDocument(Action<IWorkflowUIDocument> action)
        {
            // The current document is looked up each time the command runs, not when the menu is
            // made.
            return delegate
            {
                if (CurrentDocument != null)
                {
                    action(CurrentDocument);
                }
            };
        }

        /// <summary>
        /// Saves the document to its file, asking for one when it has none or when asked to.
        /// </summary>
        private bool Save(IWorkflowUIDocument document, bool saveAs)
        {
            string path = document.FilePath;
            // Save As always asks for a file; plain Save asks only when the document has no path
            // yet.
            if (saveAs || string.IsNullOrEmpty(path))
            {
                using (SaveFileDialog dialog = new SaveFileDialog { Filter = FileFilter, DefaultExt = document.Workflow.FileExtension, FileName = document.Name + document.Workflow.FileExtension })
                {
                    if (ShowDialog(dialog) != DialogResult.OK)
                    {
                        return false;
                    }
                    path = dialog.FileName;
                }
            }
            SaveWorkflow(document, path);
            return true;
        }

        /// <summary>
        /// Validates the workflow of the document and lists what is wrong with it.
        /// </summary>
        public void Validate(IWorkflowUIDocument document)
        {
            PropertiesViewer.SaveCurrentValue();
            using (ValidationForm validation = new ValidationForm(document.WorkflowUIControl, new ValidationFormOptions(false, ValidationFormType.UserRequested)))
            {
                ShowDialog(validation);
            }
        }

        /// <summary>
        /// Edits the workflow's parameters, the tokens its activities can use, in the parameters
        /// dialog.
        /// </summary>
        public void EditParameters(IWorkflowUIDocument document)
        {
            IActivityProxyEx root = document.Workflow.RootActivity;
            // Without a Parameters property, the dialog starts from an empty collection.
            ParameterCollection parameters = (ParameterCollection)root.GetProperty("Parameters") ?? new ParameterCollection(new List<IWorkflowParameter>());
            using (ParametersDialog dialog = new ParametersDialog())
            {
                dialog.Parameters = parameters;
                dialog.SetOutputValuesViaTokens = parameters.SetOutputValuesViaTokens;
                dialog.ContextActivity = root;
                dialog.ReadOnly = document.WorkflowUI.ReadOnly;
                // The root gets a new collection only on OK.
                if (ShowDialog(dialog) == DialogResult.OK)
                {
                    root.SetProperty("Parameters", new ParameterCollection(dialog.Parameters, dialog.SetOutputValuesViaTokens));
                }
            }
        }

        private void Form_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The first document whose close is cancelled stops the loop and the closing.
            // Documents asked before it may already have been saved.
            foreach (IWorkflowUIDocument document in WorkflowDocuments)
            {
                if (!ItemCanClose(document))
                {
                    e.Cancel = true;
                    return;
                }
            }
            // Autosave stops, and the layout is saved, only once closing goes ahead.
            AutosaveEnabled = false;
            BaseProject.LayoutManager.SaveLayout(PropertiesViewer.Key, (ILfSerializable)PropertiesViewer);
        }

        #endregion

        #region Selection

        protected override void OnSelectedWorkflowUIControlChanged(IWorkflowUIControl oldValue, IWorkflowUIControl newValue)
        {
            // The handler moves from the old canvas to the new one, so only the selected canvas's
            // selection updates the properties pane.
            if (oldValue != null && oldValue.WorkflowUI != null)
            {
                oldValue.WorkflowUI.SelectionManager.SelectionFocusChanged -= SelectionManager_SelectionFocusChanged;
            }
            if (newValue != null && newValue.WorkflowUI != null)
            {
                newValue.WorkflowUI.SelectionManager.SelectionFocusChanged += SelectionManager_SelectionFocusChanged;
            }
            base.OnSelectedWorkflowUIControlChanged(oldValue, newValue);
            if (PropertiesViewer != null)
            {
                PropertiesViewer.UpdateSelectedObject();
            }
        }

        private void SelectionManager_SelectionFocusChanged(object sender, EventArgs e)
        {
            if (PropertiesViewer != null)
            {
                PropertiesViewer.UpdateSelectedObject();
            }
        }

        #endregion
    }
}
