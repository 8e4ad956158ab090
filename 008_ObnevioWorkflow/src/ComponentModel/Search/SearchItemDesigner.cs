using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Timers;

using Obnevio.ComponentModel;
using Obnevio.Workflow.Objects;
using Obnevio.UI;
using Obnevio.Project;

namespace Obnevio.Workflow.ComponentModel.Search
{    
    /// <summary>
    /// Designer for search items.
    /// </summary>
    public abstract class SearchItemDesigner
    {
        private SearchItem searchItem;
        private string name;

        /// <summary>
        /// The control to for the search view
        /// </summary>
        public abstract Control SearchControl
        {
            get;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public SearchItemDesigner()
        {
        }

        #region Non-Public methods

        /// <summary>
        /// Notify the search UI that a search is about to occur.
        /// </summary>
        internal void Searching()
        {
            // These internal wrappers let the hosting search UI trigger the protected hooks.
            // Subclasses override the On* methods and never call them directly.
            OnSearching();
        }

        /// <summary>
        /// Notify the search item that a search is about to occur.
        /// </summary>
        internal void BeforeSearch()
        {
            // Raised before the search runs so the item can push its current control values into
            // its criteria.
            this.OnBeforeSearch();
        }

        #endregion

        /// <summary>
        /// The search item that created this designer.
        /// </summary>
        public SearchItem SearchItem
        {
            get
            {
                return searchItem;
            }
            internal set
            {
                // Only the host assembly assigns this, linking the designer back to the item that
                // created it.
                searchItem = value;
            }
        }


        /// <summary>
        /// Load the search item.
        /// </summary>
        internal void Load()
        {
            // OnLoaded only runs when the host calls Load. Constructing a designer does not
            // trigger it.
            OnLoaded();
        }

        /// <summary>
        /// Called when a search is about to occur.
        /// </summary>
        protected virtual void OnBeforeSearch()
        {

        }

        /// <summary>
        /// Should the help button be shown for the search item
        /// </summary>
        public virtual bool ShowHelpButton
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Should the close button be shown for the search item
        /// </summary>
        public virtual bool ShowCloseButton
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Should the help button be enabled for the search item
        /// </summary>
        public virtual bool AllowToggleHelp
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Context menu for the title of the search item
        /// </summary>
        public virtual ContextMenuStrip TitleContextMenuStrip
        {
            get 
            { 
                return null; 
            } 
        }

        /// <summary>
        /// Notify the search item that the host search panel was shown
        /// </summary>
        internal void ItemShown()
        {
            // Show and hide calls come in pairs from the host panel. Overrides should keep any
            // resources they take in OnShow balanced in OnHide.
            OnShow();
        }

        /// <summary>
        /// Notify the search item that the search panel is hidden
        /// </summary>
        internal void ItemHidden()
        {
            OnHide();
        }

        /// <summary>
        /// Reset the search item
        /// </summary>
        internal void Reset()
        {
            // By default a reset does nothing. Subclasses decide what their cleared state is.
            OnReset();
        }

        /// <summary>
        /// Called when a search is being performed, this gives the search item a chance to change the appearance of the search panel, or provide feedback.
        /// </summary>
        protected virtual void OnSearching()
        {
        }

        /// <summary>
        /// Notify subclasses that the search item was shown.
        /// </summary>
        protected virtual void OnShow()
        {
        }

        /// <summary>
        /// Notify subclasses that the search item was hidden.
        /// </summary>
        protected virtual void OnHide()
        {
        }

        /// <summary>
        /// Notify subclasses that the seearch item was reset.
        /// </summary>
        protected virtual void OnReset()
        {
        }

        /// <summary>
        /// Called when the search item is loaded.
        /// </summary>
        protected virtual void OnLoaded()
        {
        }

        /// <summary>
        /// Initialize the search item.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Validate the controls on the SearchPage.
        /// </summary>
        /// <param name="errors">Any error messages associated with invalid search criteria will be added to this list.</param>
        /// <returns>True if there are no errors.</returns>
        protected internal virtual bool Validate(IList<string> errors)
        {
            // Returning false blocks the search. Messages are added to errors, and the list is
            // never cleared here, so several items can share one list.
            return true;
        }

        /// <summary>
        /// The name of the search item.
        /// </summary>
        internal string Name
        {
            get
            {
                return name;
            }
            set
            {
                // The host sets this name, which is kept apart from any display text the control
                // shows.
                name = value;
            }
        }
    }

    /// <summary>
    /// Event for when a search filter is used
    /// </summary>
    public class SearchRequestedEventArgs : EventArgs
    {
        private SearchFilterOptions filterOptions;
        private string filter;

        /// <summary>
        /// Name of the filter
        /// </summary>
        public string Name
        {
            get
            {
                return filter;
            }
            set
            {
                filter = value;
            }
        }

        /// <summary>
        /// Options for the filter
        /// </summary>
        public SearchFilterOptions Options
        {
            get
            {
                return filterOptions;
            }
            set
            {
                filterOptions = value;
            }
        }

        /// <summary>
        /// Construct a filter event
        /// </summary>
        /// <param name="name">Name of the search</param>
        /// <param name="options">Options to use for the search</param>
        public SearchRequestedEventArgs(string name, SearchFilterOptions options)
        {
            // Name and Options are both optional from this constructor's point of view; no check
            // is made on either.
            filter = name;
            filterOptions = options;
        }
    }
}
