using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.Search;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Instances;
using Obnevio.Workflow.UI.Search;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The search of the workflow instances the server recorded: a document with the search's
    /// filter (workflow, initiator, starting entry, archive status, saved searches) above the
    /// instances found; opening one shows its details (<see cref="InstanceDetails"/>).
    /// </summary>
    public class InstanceSearch : BackendUserControl, ISearchManager
    {
        private readonly DUIManager manager;
        private readonly ComboBox uxWorkflow = new ComboBox { Name = "uxWorkflow", Width = 180 };
        private readonly TextBox uxInitiator = new TextBox { Name = "uxInitiator", Width = 120 };
        private readonly ComboBox uxArchiveStatus = new ComboBox { Name = "uxArchiveStatus", DropDownStyle = ComboBoxStyle.DropDownList, Width = 90 };
        private readonly TextBox uxEntryPath = new TextBox { Name = "uxEntryPath", Width = 180 };
        private readonly TextBox uxEntryName = new TextBox { Name = "uxEntryName", Width = 120 };
        private readonly ComboBox uxSavedSearches = new ComboBox { Name = "uxSavedSearches", Width = 150 };
        private readonly ListView uxResults = new ListView { Name = "uxResults", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false };
        private readonly Label uxResultCount = new Label { Name = "uxResultCount", Dock = DockStyle.Bottom, Height = 20, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private readonly SearchFilterComponent uxSavedSearchFilters = new SearchFilterComponent();
        private SearchFilterOptions.ArchiveStatus archiveStatus;
        private SearchFilterOptions lastOptions = new SearchFilterOptions();

        public InstanceSearch(DUIManager manager)
        {
            this.manager = manager;
            Key = "InstanceSearch";
            Title = "Instance Search";
            IsTabbedDocument = true;
            foreach (SearchFilterOptions.ArchiveStatus status in Enum.GetValues(typeof(SearchFilterOptions.ArchiveStatus)))
            {
                uxArchiveStatus.Items.Add(status);
            }
            ArchiveStatus = WFSettings.Current.SearchArchiveStatus;
            // SelectionChangeCommitted fires only on the user's choice, so setting ArchiveStatus
            // in code does not write the setting back.
            uxArchiveStatus.SelectionChangeCommitted += delegate { WFSettings.Current.SearchArchiveStatus = (SearchFilterOptions.ArchiveStatus)uxArchiveStatus.SelectedItem; };

            Button uxSearch = new Button { Name = "uxSearch", Text = "Search", AutoSize = true };
            Button uxSaveSearch = new Button { Name = "uxSaveSearch", Text = "Save Search", AutoSize = true };
            FlowLayoutPanel filter = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(3) };
            filter.Controls.AddRange(new Control[]
            {
                Caption("Workflow:"), uxWorkflow, Caption("Initiator:"), uxInitiator, Caption("Instances:"), uxArchiveStatus, uxSearch,
            });
            // Starts the entry fields on a second row after the Search button.
            filter.SetFlowBreak(uxSearch, true);
            filter.Controls.AddRange(new Control[]
            {
                Caption("Entry folder:"), uxEntryPath, Caption("Entry name:"), uxEntryName, Caption("Saved search:"), uxSavedSearches, uxSaveSearch,
            });
            foreach (string column in new[] { "Workflow", "Version", "Starting rule", "Status", "Started", "Last changed", "Initiator", "Starting entry" })
            {
                uxResults.Columns.Add(column, column == "Version" ? 60 : 120);
            }
            // Docked controls are laid out from the last one added. The filter takes the top, the
            // count takes the bottom, and the results, added first, fill what is left. Adding them
            // in another order changes which control gets the space.
            Controls.Add(uxResults);
            Controls.Add(uxResultCount);
            Controls.Add(filter);

            uxSearch.Click += delegate { Search(); };
            foreach (Control text in new Control[] { uxWorkflow, uxInitiator, uxEntryPath, uxEntryName })
            {
                text.KeyDown += HandleFilterKeyDown;
            }
            // MultiSelect is off, so the first selected item is the one activated.
            uxResults.ItemActivate += delegate { OpenDetails((WorkflowInstance)uxResults.SelectedItems[0].Tag); };
            uxSaveSearch.Click += delegate { SaveSearch(); };
            uxSavedSearches.SelectionChangeCommitted += delegate { RunSavedSearch(); };

            // the saved searches are read through this manager's IFilterProvider, off the window's thread
            new SearchContainer(this).Add(uxSavedSearchFilters);
            // FiltersLoaded is raised off the window's thread, so the list is filled through
            // BeginInvoke; ReloadFilters fills it directly.
            uxSavedSearchFilters.FiltersLoaded += delegate { BeginInvoke(new MethodInvoker(ShowSavedSearches)); };
            uxSavedSearchFilters.ReloadFilters += delegate { ShowSavedSearches(); };
        }

        /// <summary>
        /// Gets or sets which instances a search finds: those still on the server, those it
        /// archived, or both.
        /// </summary>
        public SearchFilterOptions.ArchiveStatus ArchiveStatus
        {
            get { return archiveStatus; }
            set
            {
                archiveStatus = value;
                uxArchiveStatus.SelectedItem = value;
            }
        }

        /// <summary>
        /// Shows the search (again, when it was closed).
        /// </summary>
        public void ShowSearch()
        {
            // The workflow names and saved searches are read again only when the document was
            // closed (not in Items); otherwise it is just brought forward.
            if (!manager.Items.Contains(this))
            {
                manager.Items.Add(this);
                uxWorkflow.Items.Clear();
                uxWorkflow.Items.AddRange(Connection.Database.GetAllPublishedWorkflows().Select(w => w.Name).OrderBy(n => n).ToArray());
                uxSavedSearchFilters.AsynchLoadFilters();
            }
            manager.Form.Activate(this);
        }

        /// <summary>
        /// Shows the instances the filter finds (the filter's values in the search's fields). The
        /// server keeps no permissions on instances and no common searches, so the filter is never
        /// changed and the search id and the common search are not used.
        /// </summary>
        /// <returns>True: the filter was not changed.</returns>
        public bool RunSearch(SearchFilterOptions filter, string searchId = null, bool isCommonSearch = false)
        {
            ShowSearch();
            // Save Search stores this filter, so fields edited after a search are saved only once
            // they have been searched with again.
            lastOptions = filter;
            // Null filter values show as empty fields.
            uxWorkflow.Text = filter.WorkflowName ?? string.Empty;
            uxInitiator.Text = filter.WorkflowUser ?? string.Empty;
            uxEntryPath.Text = filter.EntryPath ?? string.Empty;
            uxEntryName.Text = filter.EntryName ?? string.Empty;
            // BeginUpdate holds off repainting until every row is added.
            uxResults.BeginUpdate();
            uxResults.Items.Clear();
            foreach (WorkflowInstance instance in Connection.Database.Tracking.SearchInstances(filter, ArchiveStatus))
            {
                uxResults.Items.Add(new ListViewItem(new[]
                {
                    instance.WorkflowName,
                    StringConvert.GetString(instance.WorkflowVersionNumber),
                    instance.WorkflowRuleName,
                    AttributeHelper.GetEnumDisplayName(instance.Status),
                    StringConvert.GetDateTimeString(instance.StartTime),
                    StringConvert.GetDateTimeString(instance.StatusChanged),
                    instance.Initiator.Name,
                    instance.StartingEntry.FullPath,
                }) { Tag = instance });
            }
            uxResults.EndUpdate();
            uxResultCount.Text = string.Format("{0} instances found.", uxResults.Items.Count);
            return true;
        }

        /// <summary>
        /// Shows the details of the instance in a document of its own (the one already open for
        /// it), at the view asked for.
        /// </summary>
        public void OpenDetails(WorkflowInstance instance, StartingEntry suggestedEntry = null, SearchInstanceView? defaultView = null)
        {
            // There is one document per instance id. An open one is reused as it is, so
            // suggestedEntry is then not used.
            InstanceDetails details = manager.Items.OfType<InstanceDetails>().FirstOrDefault(d => d.Details.InstanceId == instance.InstanceId);
            if (details == null)
            {
                // ReadWorkflow gives null when the workflow version can't be read; the details are
                // opened even then.
                details = new InstanceDetails(instance, suggestedEntry, ReadWorkflow(instance));
                manager.Items.Add(details);
            }
            manager.Form.Activate(details);
            if (defaultView != null)
            {
                details.TrackingControl.SelectView(defaultView);
            }
        }

        #region IFilterProvider

        public SearchFilterInfo[] Filters
        {
            // Only the searches saved under the current Windows user name are listed.
            get { return Connection.Database.Tracking.GetUserSearchFilters(Environment.UserName).ToArray(); }
        }

        public SearchFilter GetFilter(Guid filterId)
        {
            return Connection.Database.Tracking.GetSearchFilter(filterId);
        }

        public SearchFilter CreateFilter(string name, string user)
        {
            return Connection.Database.Tracking.CreateSearchFilter(name, user);
        }

        public void SaveFilter(SearchFilter filter)
        {
            Connection.Database.Tracking.SaveSearchFilter(filter);
        }

        public void RemoveFilter(Guid filterId)
        {
            Connection.Database.Tracking.DeleteSearchFilter(filterId);
        }

        #endregion

        private WorkflowConnection Connection
        {
            get
            {
                // Every server call of the search goes through here, so none runs without a
                // connection.
                if (manager.Connection == null)
                {
                    throw new InvalidOperationException("The designer is not connected to a workflow server.");
                }
                return manager.Connection;
            }
        }

        private static Label Caption(string text)
        {
            return new Label { Text = text, AutoSize = true, Margin = new Padding(3, 6, 0, 0) };
        }

        /// <summary>
        /// Searches with the values of the search's fields.
        /// </summary>
        private void Search()
        {
            // The values are trimmed, so blank fields give empty strings rather than null.
            RunSearch(new SearchFilterOptions
            {
                WorkflowName = uxWorkflow.Text.Trim(),
                WorkflowUser = uxInitiator.Text.Trim(),
                EntryPath = uxEntryPath.Text.Trim(),
                EntryName = uxEntryName.Text.Trim(),
            });
        }

        private void HandleFilterKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                Search();
            }
        }

        /// <summary>
        /// Saves the filter of the last search under the name in the saved search box (in place
        /// of the search of that name).
        /// </summary>
        private void SaveSearch()
        {
            string name = uxSavedSearches.Text.Trim();
            // Nothing is saved for an empty name or before the saved searches have loaded.
            if (name.Length == 0 || uxSavedSearchFilters.Filters == null)
            {
                return;
            }
            SearchFilterInfo saved = uxSavedSearchFilters.Filters.FirstOrDefault(f => f.Name == name);
            // Names are compared case-sensitively; Guid.Empty is passed for a name with no saved
            // search yet.
            uxSavedSearchFilters.SaveFilter(lastOptions, saved != null ? saved.Id : Guid.Empty, name);
        }

        private void RunSavedSearch()
        {
            // Every item is a Display<SearchFilterInfo> added by ShowSavedSearches.
            SearchFilterInfo info = ((Display<SearchFilterInfo>)uxSavedSearches.SelectedItem).Value;
            RunSearch(uxSavedSearchFilters.GetFilter(info.Id).Options);
        }

        private void ShowSavedSearches()
        {
            // The list is rebuilt in full, sorted by name, each time the filters load or reload.
            uxSavedSearches.Items.Clear();
            foreach (SearchFilterInfo info in uxSavedSearchFilters.Filters.OrderBy(f => f.Name))
            {
                uxSavedSearches.Items.Add(new Display<SearchFilterInfo>(info, info.Name));
            }
        }

        /// <summary>
        /// Reads the version of the workflow the instance ran; null (and the error in the log)
        /// when it can't be read.
        /// </summary>
        private IWorkflow ReadWorkflow(WorkflowInstance instance)
        {
            try
            {
                PublishedWorkflow workflow = Connection.Database.GetPublishedWorkflow(instance.WorkflowId, true);
                // The workflow is read before the using block ends and disposes the stream.
                using (WorkflowXmlStream xml = workflow.GetVersion(instance.WorkflowVersionNumber).DownloadXml())
                {
                    return manager.ReadWorkflow(new StreamReader(xml.InnerStream));
                }
            }
            catch (Exception ex)
            {
                manager.ErrorLog.AddException(ex, true);
                return null;
            }
        }

        /// <summary>
        /// The container that sites the saved search filters: it gives them the search as their
        /// <see cref="IFilterProvider"/>.
        /// </summary>
        private sealed class SearchContainer : Container
        {
            private readonly IFilterProvider provider;

            public SearchContainer(IFilterProvider provider)
            {
                this.provider = provider;
            }

            protected override object GetService(Type service)
            {
                // Any other service comes from the base container.
                return service == typeof(IFilterProvider) ? provider : base.GetService(service);
            }
        }
    }
}
