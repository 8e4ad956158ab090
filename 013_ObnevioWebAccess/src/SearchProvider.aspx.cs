/*
 * Sends an OpenSearch description document as a file download, so a browser can add the repository
 * as a search provider. The repository name comes from the db request value, or from the page's
 * RepositoryName when db is absent. A db value is validated against the configuration the first
 * time it is seen and cached for the life of the process. The URL templates point at
 * OpenSearchRSS.aspx for RSS results and Index.aspx for the HTML quick search, both in the current
 * page's folder, and a profile parameter is added when a profile name is set.
 */
using System;
using System.Web;
using System.Collections.Generic;
using System.Security;

using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess
{
	public class SearchProvider : ConnectedPage
    {
        // Safe repository names are repository names that we know are valid,
        // so they need not be validated again.
        private static HashSet<string> safeRepoNames = new HashSet<string>();
        private static object repoNameLock = new object();

        private void ValidateRepository()
        {
            string reposName = Request["db"];

            if (!String.IsNullOrEmpty(reposName))
            {
                bool exists = false;
                lock (repoNameLock)
                {
                    exists = safeRepoNames.Contains(reposName);
                }

                if (!exists)
                {
                    // Two requests for a new name may both validate before either adds it, and Add
                    // then ignores the duplicate. A name is cached only when this call returns
                    // without throwing.
                    Obnevio.WebAccess.Common.Configuration.GetConfiguration().ValidateRepository(reposName);
                    lock (repoNameLock)
                    {
                        safeRepoNames.Add(reposName);
                    }
                }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            ValidateRepository();

            string reposToSearch = (Request["db"] != null) ? Request["db"] : RepositoryName;

            string url = this.Context.Request.Url.ToString();
            // Cuts at the last slash, e.g. ".../app/SearchProvider.aspx" becomes ".../app". The
            // result is XML-escaped for use inside attributes.
            url = SecurityElement.Escape(url.Substring(0, url.LastIndexOf("/")));

            string reposText = SecurityElement.Escape(reposToSearch ?? "");
            // Escaped twice: first as URL data for the query string, then for XML. reposText is
            // XML-escaped only, because it appears as display text.
            string reposParam = SecurityElement.Escape(Uri.EscapeDataString(reposToSearch ?? ""));

            Response.AddHeader("Content-Disposition", "attachment; filename=my.osdx");
            Response.ContentType = "application/octet-stream";
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
            sb.Append("<OpenSearchDescription xmlns=\"http://a9.com/-/spec/opensearch/1.1/\" xmlns:ms-ose=\"http://schemas.microsoft.com/opensearchext/2009/\">");
            sb.Append(String.Format("<ShortName>Obnevio: {0}</ShortName>", reposText));
            sb.Append(String.Format("<Description>{0} ({1})</Description>", SecurityElement.Escape(Resources.StringTable.GetString("SEARCH_WEB_ACCESS")), reposText));

            ConnectionManager cxnMgr = ConnectionManager.GetConnectionManager(Session);
            // The profile parameter is included only when the profile name is not empty.
            if (cxnMgr.GetProfileName() != "")
            {
                sb.Append(String.Format("<Url type=\"application/rss+xml\" template=\"{0}/OpenSearchRSS.aspx?db={1}&amp;form_keyword={2}&amp;start={3}&amp;cnt={4}&amp;profile={5}\"/>", url, reposParam, "{searchTerms}", "{startIndex}", "{count}", SecurityElement.Escape(Uri.EscapeDataString(cxnMgr.GetProfileName() ?? ""))));
            }
            else
            {
                sb.Append(String.Format("<Url type=\"application/rss+xml\" template=\"{0}/OpenSearchRSS.aspx?db={1}&amp;form_keyword={2}&amp;start={3}&amp;cnt={4}\"/>", url, reposParam, "{searchTerms}", "{startIndex}", "{count}"));
            }
            sb.Append(String.Format("<Url type=\"text/html\" template=\"{0}/Index.aspx?db={1}#quicksearch={2};view=search\"/>", url, reposParam, "{searchTerms}"));

            // http://msdn.microsoft.com/en-us/library/dd923190(v=vs.85).aspx
            sb.Append("<ms-ose:MaximumResultCount>100</ms-ose:MaximumResultCount>");
            sb.Append("</OpenSearchDescription>");

            Response.Write(sb.ToString());
            // Ending the response stops the page after the XML, so no page markup is appended to
            // the download.
            Response.End();
        }
    }
}
