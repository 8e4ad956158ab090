using System;
using System.Collections;
using System.Collections.Generic;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using System.Web;
using System.Web.Script;
using System.Web.Script.Serialization;


namespace Obnevio.WebAccess
{
    public partial class DocInfo : System.Web.UI.Page
    {

        protected string infostring;
        protected string datastring;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            //store the id from the querystring and convert it into an int
            int id = Convert.ToInt32(Request.QueryString.Get("docId"));
            string repository = Request.QueryString.Get("db");
            string divName = Request.QueryString.Get("divName");
            string compId = Request.QueryString.Get("Id");

            Dictionary<string, object> jsonObj = new Dictionary<string, object>();
            bool callbackMode = Page.IsCallback;

            //login failed/not logged in
            string redirect = String.Format("DocInfoLogin.aspx?Id={0}", compId);
            // Callbacks skip the login check. Otherwise a failed check sends the request to
            // DocInfoLogin.aspx, passing the component Id along.
            if (!callbackMode && !ConnectionManager.CheckConnected(Session, Server, Request, Response, repository, redirect))
            {
                // Session was not logged in and Repository credentials are not set in configuration
                Server.Transfer(redirect);
            }

            //get the data for the right side menu
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();

                LFDatabase db = session.ConnectionManager.GetRepositoryByName(repository);

                //call the retrieve listing
                LFSingleListingParams pars = new LFSingleListingParamsClass();
                pars.AddStandardColumn(Column_Type.ColType_PageCount);
                pars.AddStandardColumn(Column_Type.ColType_Version_ID);
                pars.AddStandardColumn(Column_Type.ColType_Link_Enabled);
                pars.AddStandardColumn(Column_Type.ColType_Path);
                LFSingleEntryListing entryListingData = session.RetrieveGenericEntryListing(db, id, pars);

                //put the data into the dictionary
                jsonObj.Add("Name", entryListingData.get_DatumByColTypeAsString(1, Column_Type.ColType_Name));
                jsonObj.Add("DocId", id.ToString());
                jsonObj.Add("Repository", repository.ToUpper());
                jsonObj.Add("Id", compId);
                jsonObj.Add("DivName", divName);
                // NumPages is stored as a string and parsed again as the page-loop bound below. An
                // empty or non-numeric value makes that parse fail, and the error leaves through
                // ErrorHandler.Standardize.
                jsonObj.Add("NumPages", entryListingData.get_DatumByColTypeAsString(1, Column_Type.ColType_PageCount));
            }
            catch (Exception ex)
            {
                // Every failure while building the listing is rethrown in standardized form, so no
                // partial JSON is ever serialized.
                throw ErrorHandler.Standardize(ex);
            }
            //get the data for the contents side menu
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject();
                //open the document entry
                ILFEntry LFEnt = session.OpenEntries.OpenEntry(repository, id, OpenOption.ReadOnly, ShortcutOption.Semantic);
                jsonObj.Add("DisplayName", LFEnt.DisplayName);
                //get the pages of the selected document
                LFDocumentPages LFPages = session.GetPages(repository, id);

                ArrayList sizes = new ArrayList();
                ArrayList pIds = new ArrayList();
                ArrayList rots = new ArrayList();

                // Slot 0 is a placeholder so that array index equals page number. For example,
                // page 3's dimensions sit at PageDims[3], and PageIds has NumPages + 1 entries.
                sizes.Add(null);                
                pIds.Add(0);                
                rots.Add(0);

                //function is currently 1-based as far as pages are concerned
                for (int i = 0; i < Convert.ToInt32(jsonObj["NumPages"]); i++)
                {
                    int[] sizeArr = new Int32[2];

                    // LFPages is indexed from 1, hence i + 1.
                    LFPage currPg = LFPages[i + 1];
                    ILFImage LFIm = currPg.Image;
                    // Each PageDims entry is ordered [height, width].
                    sizeArr[0] = LFIm.Height;
                    sizeArr[1] = LFIm.Width;


                    sizes.Add(sizeArr);
                    pIds.Add(currPg.PageID);
                    rots.Add(LFIm.Rotation);
                }

                //serialize the array into JSON to push back to the browser
                jsonObj.Add("PageDims", sizes);
                jsonObj.Add("PageIds", pIds);
                jsonObj.Add("PageRotations", rots);
               
                
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }

            JavaScriptSerializer jsSer = new JavaScriptSerializer();
            // infostring holds the JSON of every key added above. Dictionary.Add throws on a
            // repeated key, so each key must stay unique.
            this.infostring =jsSer.Serialize(jsonObj);
            
        }
    }
}
