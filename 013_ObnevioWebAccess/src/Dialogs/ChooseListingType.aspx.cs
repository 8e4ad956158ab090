/*
 * Sets up a dialog offering a table or list style for a listing: the radio list gets items t and l
 * only when it is empty, and index 0 (table) is selected on each load before base.OnLoad runs.
 */
namespace Obnevio.WebAccess.Dialogs
{
    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using Obnevio.WebAccess.Resources;

    public class ChooseListingType : DialogPage
    {
        protected HtmlForm form1;
        protected RadioButtonList ListingMode;

        protected override void OnLoad(EventArgs e)
        {
            this.OKName = StringTable.GetString("OK");
            this.OKFunc = "OKClick";
            this.ShowButtons = true;
            this.ShowCancel = true;

            if (ListingMode.Items.Count == 0)
            {
                ListingMode.Items.Add(new ListItem(StringTable.GetString("TABLE_STYLE"), "t"));
                ListingMode.Items.Add(new ListItem(StringTable.GetString("LIST_STYLE"), "l"));
            }
            ListingMode.SelectedIndex = 0;

            base.OnLoad(e);
        }
    }
}
