/*
 * Dispatches light-client requests to the right page. It reads db, id, view, page, search, find
 * and searchname from the query string into view state, requires a live connection to the
 * repository, and redirects to the search, document, metadata or folder page the parameters call
 * for. Shortcuts are followed to their target entry before a page is chosen. Without the light
 * search feature right, the request is transferred to FolderListing.aspx; when only a repository
 * is given, it redirects to the folder with ID 1.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Resources;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using Obnevio.WebAccess;
using Obnevio.WebAccess.Common;
using LFSO91Lib;

namespace Obnevio.WebAccess.Light
{
	// Main browser page
	//
	public class Main : WebAccessPage
	{
        protected HtmlForm form1;
        protected Header LightHeader;
        protected HtmlGenericControl ErrorMessage;
        protected Footer Footer;

        /// <summary>
        /// Shows an error raised by a child control, such as the footer, in this page's
        /// ErrorMessage element; it is hooked up in OnLoad.
        /// </summary>
        void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            this.ErrorMessage.InnerText = args.Exception.Message;
            this.ErrorMessage.Visible = true;
        }
		

		protected override void OnLoad (EventArgs e)
		{
            base.OnLoad(e);

			// Initialize
            this.Footer.OnHasError += ChildControl_OnHasError;

			// Each value goes through its property, so id, view, page and find are lowercased
			// while db, search and searchname keep their case; a missing parameter stores null.
			RepositoryName = Request["db"];
			EntryID = Request["id"];
			ViewType = Request["view"];
			PageNum = Request["page"];
		    Search = Request["search"];
		    Find = Request["find"];
            SearchName = Request["searchname"];

			// The connection check runs before any repository access below, with Login.aspx passed
			// as the page to send an unconnected user to.
			ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx");
            Common.Util.WebAccessSession session = Common.Util.WebAccessSession.GetSessionObject();
            // repo is used for the feature-right checks and entry lookups in every branch below.
            LFDatabase repo = session.ConnectionManager.GetRepositoryByName(RepositoryName, false);

			// Redirect if necessary
            if (ViewType == "search")
            {
                // Search views go to the results for a query or a saved search name, or else to
                // the empty search page; users without the light search right go to the folder
                // listing instead.
                if (repo.CurrentConnection.get_HasFeatureRight(Feature_Right.Light_search))
                {
                    if (!String.IsNullOrEmpty(Search))
                    {
                        Response.Redirect(String.Format("SearchResults.aspx?db={0}&search={1}", RepositoryName, Search));
                    }
                    else if (!String.IsNullOrEmpty(SearchName))
                    {
                        Response.Redirect(String.Format("SearchResults.aspx?db={0}&searchname={1}", RepositoryName, SearchName));
                    }
                    else
                    {
                        Response.Redirect("Search.aspx?db=" + RepositoryName);
                    }
                }
                else
                {
                    Response.Redirect("FolderListing.aspx?db=" + RepositoryName);
                }
				
			}
            else
            {
                // An id of -1 counts as no entry, and ids that are missing or not integers skip
                // the entry redirects entirely; for example, id=42 parses to 42 and that entry is
                // looked up.
                int invalidEntryID = -1;
                int validEntryID = 1;

                if (!String.IsNullOrEmpty(EntryID) && Int32.TryParse(EntryID, out validEntryID) && validEntryID != invalidEntryID)
                {
                    LFEntry entry = repo.GetEntryByID(validEntryID);

                    // A shortcut is replaced by the entry it references, so the redirect targets
                    // the real document or folder ID.
                    if (entry.IsShortcut)
                    {
                        validEntryID = ((LFShortcut)entry).EntryReferenced.ID;
                        entry = repo.GetEntryByID(validEntryID);
                    }

                    // Response.Redirect(url) ends the response, so the fallback after this switch
                    // only runs when no case redirected, for example when view is missing or has
                    // another value.
                    switch (ViewType)
                    {
                        case "browser":
                            if (entry.EntryType == Entry_Type.Document)
                            {
                                Response.Redirect(String.Format("DocumentView.aspx?db={0}&id={1}", RepositoryName, validEntryID));
                            }
                            else if (entry.EntryType == Entry_Type.Folder || entry.EntryType == Entry_Type.Volume)
                            {
                                Response.Redirect(String.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, validEntryID));
                            }

                            break;
                        case "metadata":
                            Response.Redirect(String.Format("MetadataView.aspx?db={0}&id={1}", RepositoryName, validEntryID));
                            break;
                        case "pages":
                            if (entry.EntryType == Entry_Type.Document)
                            {
                                string docViewRedirectStr = String.Format("DocumentView.aspx?db={0}&id={1}", RepositoryName, validEntryID);

                                // p and find are appended only when present; for example, page=3
                                // gives DocumentView.aspx?db=R&id=42&p=3.
                                if (!String.IsNullOrEmpty(PageNum))
                                {
                                    docViewRedirectStr += "&p=" + PageNum;
                                }

                                if (!String.IsNullOrEmpty(Find))
                                {
                                    docViewRedirectStr += "&find=" + Find;
                                }

                                Response.Redirect(docViewRedirectStr);
                            }
                            else if (entry.EntryType == Entry_Type.Folder || entry.EntryType == Entry_Type.Volume)
                            {
                                Response.Redirect(String.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, validEntryID));
                            }

                            break;
                    }
                    if (entry.EntryType == Entry_Type.Document)
                    {
                        Response.Redirect(String.Format("DocumentView.aspx?db={0}&id={1}", RepositoryName, validEntryID));
                    }
                    else if (entry.EntryType == Entry_Type.Folder || entry.EntryType == Entry_Type.Volume)
                    {
                        Response.Redirect(String.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, validEntryID));
                    }
                }
            }
            // Reached only when no redirect happened above; without the light search right, the
            // request is handed to FolderListing.aspx on the server with no new round trip.
            if (!repo.CurrentConnection.get_HasFeatureRight(Feature_Right.Light_search))
            {
                Server.Transfer("FolderListing.aspx");
            }

            // With only a repository known and no view, id or search, the user lands in the folder
            // with ID 1.
            if (!String.IsNullOrEmpty(RepositoryName) && String.IsNullOrEmpty(ViewType) &&
                String.IsNullOrEmpty(EntryID) && String.IsNullOrEmpty(Search))
            {
                Response.Redirect(String.Format("FolderListing.aspx?db={0}&id={1}", RepositoryName, 1));
            }

		}

        /// <summary>
        /// Unlike the other properties, the getter fills in a missing name. It uses the logged-in
        /// repository while that session is still logged in, otherwise the default repository, and
        /// caches the result in view state. A ConnectionException during the check sends the user
        /// to Login.aspx.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (ViewState["RepositoryName"] != null)
                {
                    return (String)ViewState["RepositoryName"];
                }

                ConnectionManager cm = ConnectionManager.GetConnectionManager(Session);
                String repoName = cm.GetLoggedInRepositoryName();

                try
                {
                    if (String.IsNullOrEmpty(repoName) || !ConnectionManager.IsLoggedIn(repoName, Session))
                    {
                        repoName = cm.GetDefaultRepositoryName();
                    }
                }
                catch (ConnectionException)
                {
                    Response.Redirect("Login.aspx");
                }

                ViewState["RepositoryName"] = repoName;
                return repoName;
            }

            set
            {
                ViewState["RepositoryName"] = value;
            }
        }

        /// <summary>
        /// EntryID, ViewType, PageNum and Find are lowercased when stored, so checks such as
        /// ViewType == "search" match any casing in the query string.
        /// </summary>
        public string EntryID
        {
            get
            {
                if (ViewState["id"] != null)
                {
                    return (string)ViewState["id"];
                }
                return null;
            }
            set
            {
                ViewState["id"] = (value == null) ? null : value.ToLower();
            }
        }

        public string ViewType
        {
            get
            {
                if (ViewState["view"] != null)
                {
                    return (string)ViewState["view"];
                }
                return null;
            }
            set
            {
                ViewState["view"] = (value == null) ? null : value.ToLower();
            }
        }

        public string PageNum
        {
            get
            {
                if (ViewState["page"] != null)
                {
                    return (string)ViewState["page"];
                }
                return null;
            }
            set
            {
                ViewState["page"] = (value == null) ? null : value.ToLower();
            }
        }

        public string Find
        {
            get
            {
                if (ViewState["find"] != null)
                {
                    return (string)ViewState["find"];
                }
                return null;
            }
            set
            {
                ViewState["find"] = (value == null) ? null : value.ToLower();
            }
        }

		/// <summary>
		/// Search and SearchName keep the case of the query string and are passed on to the search
		/// pages unchanged.
		/// </summary>
		public string Search
		{
			get
			{
				if( ViewState["SearchQuery"] != null )
				{
					return (String) ViewState["SearchQuery"];
				}
				else
				{
					return null;
				}
			}
			set
			{
				ViewState["SearchQuery"] = value;
			}
		}

        public string SearchName
        {
            get
            {
                if (ViewState["SearchName"] != null)
                {
                    return (String)ViewState["SearchName"];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                ViewState["SearchName"] = value;
            }
        }
    }
}
