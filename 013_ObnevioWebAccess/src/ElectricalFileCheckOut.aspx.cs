using System;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.UserSettings;

namespace Obnevio.WebAccess
{
  /// <summary>
  /// Page that offers check-out, or export when the file is already checked out, for one electronic
  /// document, and shows its icon and name.
  /// </summary>
  public class ElectricalFileCheckOut : WebAccessPage
  {
    protected HtmlForm form1;
    protected HiddenField __RequestVerificationToken;
    protected HtmlGenericControl IconAndName;
    protected TextBox CommentsTB;
    protected HtmlGenericControl CheckoutInstructions;
    protected Button CheckOutButton;
    protected Button CancelButton;

    // Checkin information
    protected int id { get; set; }

    protected string repoName { get; set; }

    protected string checkedOut { get; set; }

    protected string checkOutRight;

    protected string hDirection;

    public ILFEntry Entry { get; protected set; }
    
		protected string LoginImageLocation;
		protected string postBackURL;

		/// <summary>
		/// Reads id, db and checked from the query string; a missing or non-numeric id makes
		/// int.Parse throw before any repository access.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

      // Load file data
      id = int.Parse(Request.QueryString["id"]);
      repoName = Request.QueryString["db"];
      checkedOut = Request.QueryString["checked"];

      // Set button names, if this is a checkout button name should be export, otherwise check out.
      if (StringUtil.IsYesTrueOrOne(checkedOut))
      {
        this.CheckOutButton.Text = StringTable.GetString("EXPORT");
        this.CancelButton.Text = StringTable.GetString("CANCEL");
      }
      else
      {
        this.CheckOutButton.Text = StringTable.GetString("CHECK_OUT");
        this.CancelButton.Text = StringTable.GetString("CANCEL");
      }

      //set this so direction will work properly for RTL or LTR text
      if (StringTable.GetString("_DIRECTION") == "rtl")
      {
        LoginImageLocation = "Assets/images/LoginStrip_rtl.gif";
        hDirection = "right";
      }
      else
      {
        LoginImageLocation = "Assets/images/LoginStrip.gif";
        hDirection = "left";
      }
			// Overwrites the hDirection set just above with the same result, so only
			// LoginImageLocation depends on the if/else branch.
			hDirection = StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";

			WebAccessSession wa = WebAccessSession.GetSessionObject();

      //Set RequestVerificationToken
      __RequestVerificationToken.Value = wa.RequestVerificationToken;

			LFDatabase db = wa.ConnectionManager.GetRepositoryByName(repoName);
      // The cast to LFDocument throws if the entry resolved after following shortcuts is not a
      // document.
      LFDocument doc = (LFDocument)wa.OpenEntries.GetEntry(repoName, id, OpenOption.Default, ShortcutOption.Semantic);
      var plock = doc.PLockData;
      Entry = db.GetEntryByID(id) as ILFEntry;
      // Determine whether chcek in/out is available
      // right check
      bool canCheckInOut = Entry.EffectiveRights.get_HasRight(Access_Right.View) && Entry.EffectiveRights.get_HasRight(Access_Right.ChangeCheckOutSetting);
      
      LFSingleListingParams columns = new LFSingleListingParamsClass();
      columns.AddStandardColumn(Column_Type.Name);
      columns.AddStandardColumn(Column_Type.ElectricFileExtension);
      // The listing holds one row, so the extension is read from row 1 of the Name and
      // ElectricFileExtension columns.
      LFSingleEntryListing entryListing = (LFSingleEntryListing)db.GetSingleEntryListingByID(id, columns);

      var extension = (string)entryListing.get_DatumByColType(1, Column_Type.ElectricFileExtension);
      // An empty extension (no electronic file) turns the option off, even when both rights are
      // held; any non-empty extension keeps it on.
      if (string.IsNullOrEmpty(extension))
      {
        canCheckInOut = false;
      }

      //We will pass this to client side to decide whether to show the 'check out' button or not
      checkOutRight = canCheckInOut.ToString().ToLower();

      // Must be assigned before AddEntryNameAndIcon, which returns without rendering when
      // IconContainer is null.
      IconContainer = IconAndName;
      // Setting up icon and name
      AddEntryNameAndIcon();
		}

    #region IconControl
    protected HtmlGenericControl IconContainer { get; set; }
    /// <summary>
    /// This function sets up the entry icon and name.
    /// </summary>
    private void AddEntryNameAndIcon()
    {
      // Null only when the page has no IconAndName control.
      if (IconContainer == null)
      {
        return;
      }

      string entryName = Entry.Name;
      string entryFullPath = Entry.FullPath;
      // The full path becomes the hover title, while the span shows just the name.
      string imageUrl = EntryHelper.GetIconPathFromEntry(Entry.ID, Entry.Database, Server);

      HtmlGenericControl parentControl = IconContainer;
      parentControl.Style.Add(HtmlTextWriterStyle.Margin, "0px 0px 3px 0px");
      parentControl.Style.Add(HtmlTextWriterStyle.Overflow, "hidden");
      parentControl.Style.Add(HtmlTextWriterStyle.Cursor, "default");
      parentControl.Attributes["title"] = entryFullPath;

      Image iconImage = new Image();
      iconImage.ImageUrl = imageUrl;

      // Kept on one line; overflow on the parent hides whatever does not fit.
      HtmlGenericControl docSpan = new HtmlGenericControl("span");
      docSpan.Style.Add(HtmlTextWriterStyle.WhiteSpace, "nowrap");
      docSpan.InnerText = entryName;

      TableCell cell1 = new TableCell();
      cell1.Controls.Add(iconImage);

      TableCell cell2 = new TableCell();
      cell2.Controls.Add(docSpan);

      TableRow row = new TableRow();
      row.Cells.Add(cell1);
      row.Cells.Add(cell2);

      Table iconTable = new Table();
      iconTable.Rows.Add(row);

      parentControl.Controls.Add(iconTable);
    }
    #endregion
  }
}
