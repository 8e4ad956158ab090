/*
 * Handles a landing request that carries a repository name, a client ID and an action. Users who
 * are not connected are sent to login with a return URL that rebuilds the same request.
 * LoadFieldMapping reads from a config XML the name of the field that holds the client ID, and the
 * search command uses it to find folders whose field equals that ID. The full path of the first
 * result becomes the target, and on any failure the default "1" stays. The action "import"
 * redirects to the import dialog and any other action to the browse view.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using Obnevio.WebAccess.Common;

using LFSO91Lib;
using Obnevio.WebAccess;
using System.Xml;

namespace Obnevio.WebAccess
{
    /// <summary>
    /// Landing page that opens the folder of a Salesforce client.
    /// </summary>
    public class SalesforceLanding : ConnectedPage
    {
        /// <summary>
        /// Stays empty unless LoadFieldMapping reads the setting.
        /// </summary>
        private string clientIDfield = "";

        /// <summary>
        /// Process HTTP GET / POST methods.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            RepositoryName = Request["db"];
            string intendedAction = Request["action"];
            string ClientID = Request["ClientID"];
            // The values are inserted without encoding; the whole URL is encoded once when it is
            // appended as destURL below.
            string destURLForLogin = String.Format("Salesforce/SalesforceLanding.aspx?db={0}&ClientID={1}&action={2}", RepositoryName, ClientID, intendedAction);

            // A false result ends processing here, before any search or redirect.
            if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "../Login.aspx?destURL=" + Server.UrlEncode(destURLForLogin), ProfileName))
            {
                return;
            }

            LoadFieldMapping();

            string folderID = "1"; //archive root if not found

            try
            {
                //search for the client folder
                LFSO91Lib.ILFDatabase wdb = WASession.ConnectionManager.GetLoggedInRepository();

                LFSearch search = (LFSearch)wdb.CreateSearch();

                // Double quotes in the client ID are doubled so they stay inside the quoted value,
                // e.g. ab"c becomes ab""c. A null ID searches for an empty value. The second
                // clause limits matches to folders.
                search.Command = "{[]:[" + clientIDfield + "]=\"" + (ClientID ?? "").Replace("\"", "\"\"") + "\"} & {LF:Name=\"*\", Type=\"F\"}";
                search.BeginSearch(true);

                LFSearchListingParams listingParams = new LFSearchListingParamsClass();
                listingParams.AddStandardColumn(Column_Type.FullPath);
                // At most 100 rows are requested, but only row 1 is read, so with several matches
                // the first one listed wins.
                LFSearchResultListing listing = search.GetSearchResultListing(listingParams, 100);

                search.Dispose();

                // The FullPath column value is what ends up in the redirect's id. Any exception in
                // this block leaves folderID at "1".
                folderID = listing.get_DatumByColTypeAsString(1, Column_Type.FullPath);
            }
            catch (Exception ex)
            {
                Obnevio.WebAccess.Common.Logger.LogMessage(Logger.LogLevel.Error, "Error when finding requested folder.");
                Obnevio.WebAccess.Common.Logger.LogException(ex);
            }

            string destinationURL;
            // Both URLs use %3D and %3B in place of = and ;. For repository R, folder F and action
            // open this gives ../Index.aspx?db%3DR#id%3DF%3Bview%3Dbrowse%3Baction%3Dopen.
            if (intendedAction == "import")
            {
                //import regular file to the folder
                destinationURL = string.Format("../ImportDialog.aspx?db%3D{0}#id%3D{1}", RepositoryName, folderID);
            }
            else
            {

                destinationURL = string.Format("../Index.aspx?db%3D{0}#id%3D{1}%3Bview%3Dbrowse%3Baction%3D{2}", RepositoryName, folderID, intendedAction);
            }
            Response.Redirect(destinationURL);
        }

        /// <summary>
        /// Retrieves the clientID field from the settings file.
        /// </summary>
        private void LoadFieldMapping()
        {
            // Each stage logs and stops on its own failure. A missing node or name attribute
            // throws inside the second try, so it is logged and clientIDfield keeps its value.
            XmlDocument mappingDoc = new XmlDocument();

            try
            {
                //load Salesforce.xml
                string fileStr = HttpContext.Current.Server.MapPath("../Config/SalesForce.xml");
                mappingDoc.Load(fileStr);
            }
            catch (Exception ex)
            {
                Obnevio.WebAccess.Common.Logger.LogMessage(Logger.LogLevel.Error, "Unable to load Salesforce.xml to read settings");
                Obnevio.WebAccess.Common.Logger.LogException(ex);
                return;
            }

            try
            {
                //load SalesforceIDField setting
                XmlNode salesforceIDerNode = mappingDoc.SelectSingleNode("/SalesForceSettings/SalesforceIDField");
                clientIDfield = salesforceIDerNode.Attributes["name"].Value;
            }
            catch (Exception ex)
            {
                Obnevio.WebAccess.Common.Logger.LogMessage(Logger.LogLevel.Error, "Unable to determine Salesforce ID field");
                Obnevio.WebAccess.Common.Logger.LogException(ex);
            }
        }
    }
}
