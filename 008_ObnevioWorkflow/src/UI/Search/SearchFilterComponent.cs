using System;
using System.Collections.Generic;
using System.Threading;
using System.Timers;
using System.Windows.Forms;

using Obnevio.Project;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel.Search;
using Obnevio.Workflow.Objects;

namespace Obnevio.Workflow.UI.Search
{
    /// <summary>
    /// Component that manages saved search filters
    /// </summary>
    public class SearchFilterComponent : System.ComponentModel.Component
    {
        private IFilterProvider filterProvider;
        /// <summary>
        /// Retry interval in milliseconds: 20000 ms is 20 seconds. The timer stays off until a load
        /// attempt fails.
        /// </summary>
        private System.Timers.Timer retryTimer = new System.Timers.Timer(20000);
        private List<SearchFilterInfo> filters;

        /// <summary>
        /// Constructor
        /// </summary>
        public SearchFilterComponent()
        {
            // A System.Timers.Timer with no SynchronizingObject raises Elapsed on a thread-pool
            // thread. Retried loads and their FiltersLoaded notifications therefore never run on
            // the UI thread.
            retryTimer.Elapsed += new ElapsedEventHandler(retryTimer_Elapsed);
        }

        /// <summary>
        /// Set site
        /// </summary>
        public override System.ComponentModel.ISite Site
        {
            get
            {
                return base.Site;
            }
            set
            {
                base.Site = value;
                if (base.Site != null)
                {
                    // The provider is only resolved once the component is sited. Until then
                    // AsynchLoadFilters does nothing and GetFilter returns null.
                    filterProvider = (IFilterProvider)GetService(typeof(IFilterProvider));
                }
            }
        }

        /// <summary>
        /// Notify clients when filters are loaded.
        /// </summary>
        public event EventHandler FiltersLoaded;

        /// <summary>
        /// Notify clients when the filter list has changed and should be reloaded.
        /// </summary>
        public event EventHandler ReloadFilters;

        /// <summary>
        /// Load the search filters list.
        /// </summary>
        public void AsynchLoadFilters()
        {
            if (filterProvider != null)
            {
                // Loading runs on a pool thread, so FiltersLoaded handlers that touch controls
                // must marshal back to the UI thread themselves.
                ThreadPool.QueueUserWorkItem(LoadFilters);
            }
        }

        /// <summary>
        /// Save a filter.
        /// </summary>
        /// <param name="newOptions">The options for the filter</param>
        /// <param name="id">ID of the filter</param>
        /// <param name="name">Name to give the filter</param>
        /// <returns>true if the filters were saved, false if the user canceled out of the save operation.</returns>
        public bool SaveFilter(SearchFilterOptions newOptions, Guid id, string name)
        {
            SearchFilter filter = null;
            SearchFilterInfo info = null;
            bool createNew = false;

            // Lookup is by Id and is linear. The list must already have been loaded, which needs
            // at least one successful LoadFilters.
            foreach(SearchFilterInfo i in filters)
            {
                if(id == i.Id)
                {
                    info = i;
                    break;
                }
            }

            // The same Id with a different name counts as a rename, and the user must confirm it.
            // CompareTo is culture-sensitive, so names that differ only in ways the culture treats
            // as equal are not a rename.
            if(info != null && info.Name.CompareTo(name) != 0)
            {
                // Changing the name of an existing filter
                string message = string.Format(TrackingResources.SearchRenameAreYouSure, info.Name, name);

                if(RtlMessageBox.Show(Container as Control, message, TrackingResources.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    string safeName = GetSafeName(name);
                    filter = filterProvider.GetFilter(id);
                    filter.Name = safeName;
                    // The old entry leaves the local list and a new entry is added below with the
                    // saved name and id, so the list keeps one entry per save target.
                    filters.Remove(info);
                    createNew = true;
                }
                else // user canceled
                {
                    return false;
                }
            }
            else if(info != null)
            {
                // Changing a filter
                filter = filterProvider.GetFilter(info.Id);
            }
            else
            {
                // New filter
                string safeName = GetSafeName(name);
                filter = filterProvider.CreateFilter(safeName, Environment.UserName);
                createNew = true;
            }
            
            // Filters saved through this component are always private, whatever they were before.
            filter.IsPublic = false;
            filter.Options = newOptions;
            if(filterProvider != null)
            {
                filterProvider.SaveFilter(filter);
            }

            // Only new or renamed filters change the list shown to clients, so only those raise
            // ReloadFilters.
            if(createNew)
            {
                filters.Add(new SearchFilterInfo(filter.Name, filter.FilterId));
                OnReloadFilters();
            }

            return true;
        }

        /// <summary>
        /// Retrieve the filter for a given guid
        /// </summary>
        /// <param name="filterId">The id for the filter</param>
        /// <returns>The filter object</returns>
        public SearchFilter GetFilter(Guid filterId)
        {
            if (filterProvider != null)
            {
                return filterProvider.GetFilter(filterId);
            }
            return null;
        }

        private void OnReloadFilters()
        {
            if(ReloadFilters != null)
            {
                ReloadFilters(this, EventArgs.Empty);
            }
        }

        ///<summary>
        /// Called every 20 seconds while loading the filters fails, for example because the workflow server
        /// is still initializing after the tracking client has started. This keeps polling until the filters
        /// can be loaded successfully.
        ///</summary>
        private void retryTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            LoadFilters(null);
        }

        /// <summary>
        /// Loads the filters from the filter provider, meant to be called asynchronously
        /// </summary>
        /// <param name="state">Required to be a WaitCallback, but not used.</param>
        private void LoadFilters(object state)
        {
            // The timer is switched off at the start of every attempt so it cannot fire again
            // while a load is in progress. Only a failed attempt switches it back on.
            retryTimer.Enabled = false;
            try
            {
                // This runs on a worker thread, so the active culture is applied here before the
                // provider is queried.
                BaseProject.SetActiveCulture(BaseProject.ActiveCultureName);
                filters = new List<SearchFilterInfo>(filterProvider.Filters);
                OnFiltersLoaded();
            }
            catch (WorkflowServerNotFoundException)
            {
                // Every failure, of any type, schedules another attempt in 20 seconds. There is no
                // limit on attempts, so polling continues until a load succeeds.
                retryTimer.Enabled = true;
            }
            catch (Exception)
            {
                retryTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Invokes the FiltersLoaded event.
        /// </summary>
        protected virtual void OnFiltersLoaded()
        {
            if (FiltersLoaded != null)
            {
                FiltersLoaded(this, EventArgs.Empty);
            }
        }
        
        /// <summary>
        /// Get the list of filters.
        /// </summary>
        public SearchFilterInfo[] Filters
        {
            get
            {
                // Null means no load has succeeded yet. An empty array means filters were loaded
                // and there are none.
                if (filters == null)
                {
                    return null;
                }
                // Callers get a copy, so changing the returned array never alters the internal
                // list.
                return filters.ToArray();
            }
        }

        private void InitializeComponent()
        {
        }

        private string GetSafeName(string name)
        {
            // Generated names are numbered from 1.
            int i = 1;
            bool duplicateName = false;
            foreach(SearchFilterInfo filter in filters)
            {
                if(filter.Name == name)
                {
                    duplicateName = true;
                    break;
                }
            }

            if(!duplicateName)
            {
                return name;
            }

            // User is creating a new filter with a name that is already in use. Rather than bother the user, generate a new name
            string newName = null;
            bool foundName;
            do
            {
                foundName = true;
                // Example: if "Errors" and the name formatted with 1 are both taken, the name
                // formatted with 2 is tried next. The loop ends because the list is finite.
                newName = string.Format(Resources.DuplicateFilterNameFormat, name, i);
                foreach(SearchFilterInfo filter in filters)
                {
                    if(filter.Name == newName)
                    {
                        foundName = false;
                        break;
                    }
                }
                ++i;
            } while(!foundName);

            return newName;
        }
    }
}
