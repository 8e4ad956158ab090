/*
 * Emits the page script that builds a client-side BpHistoryControl for one repository entry once
 * dojo has loaded, unless SkipInit is set to true before the load phase.
 */
using System;
using System.Web.UI;

namespace Obnevio.WebAccess.Controls
{
    public class BpHistory : System.Web.UI.UserControl
    {
        public bool SkipInit = false;

        public string RepoName { get; set; }
        public int EntryId { get; set; }
        public string ImgPath { get; set; }

        public BpHistory()
		{
            ImgPath = "";
		}

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!SkipInit)
            {
                // The block is keyed by this type and "init", so one block is registered per page
                // even if several instances load. RepoName is serialized as a JSON string, while
                // EntryId and ImgPath are inlined as written.
                Page.ClientScript.RegisterClientScriptBlock(typeof(Controls.BpHistory), "init",
                    @"
    var repo = " + new System.Web.Script.Serialization.JavaScriptSerializer().Serialize(RepoName) + @";
    var entryId = " + EntryId + @";

    dojo.addOnLoad(function() {
        var hist = new BpHistoryControl(repo);
        hist.initialize(entryId, 'bpSelect', 'bpeMainDiv', '" + ImgPath + @"', 'bpRefresh');
        hist.loadData(entryId);
    });
            ", true);
            }
        }
    }
}
