/*
 * Shows a dialog for moving repository entries to another volume. OnLoad reads the repository
 * name, entry ids and entry count from the query string, writes a message naming the single entry
 * or giving the count, and fills the volume drop-down through PopulateValidVolumes. For a single
 * entry, the current volume is preselected: a document's volume or a folder's default volume, with
 * a shortcut followed to its target first. Otherwise volume ID 1 is the preferred choice. The
 * migrate button is wired to the client function OKClick.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using Web.Util;

namespace Obnevio.WebAccess.Dialogs
{
	public class MigrateDialog : DialogPage
	{
      public string pageTitle;
      /// <summary>
      /// Holds either one entry id or, when entryCount is above 1, a semicolon-separated list of
      /// ids such as "12;15;20".
      /// </summary>
      private string m_entryId;
      private int m_entryCount;
      private string m_RepositoryName;

      protected HtmlHead Head1;
      protected HtmlForm form1;
      protected Label lblMigrateMessage;
      protected DropDownList VolumeSelection;
      protected ProgressBar progressBar;

		public string entryId
		{
			get
			{
				return this.m_entryId;
			}
			set
			{
				this.m_entryId = value;
			}
		}

    public int entryCount
    {
      get
      {
        return this.m_entryCount;
      }
      set
      {
        this.m_entryCount = value;
      }
    }

    public string RepositoryName
    {
      get
      {
        return this.m_RepositoryName;
      }
      set
      {
        this.m_RepositoryName = value;
      }
    }

    public int FinishedState
    {
      get
      {
        return 3;
      }
    }

    public int FailedState
    {
      get
      {
        return 2;
      }
    }

    protected override void OnLoad(System.EventArgs e)
		{
			CancelName = StringTable.GetString("CLOSE");
			OKName = StringTable.GetString("MIGRATE");
			OKFunc = "OKClick";
			HelpFile = Configuration.GetHelpUrl("#Changing%20Document%20and%20Folder%20Volumes.htm");

			ShowButtons = true;
            ShowCancel = true;

			// Button names and visibility are set before base.OnLoad runs.
			base.OnLoad(e);

      this.RepositoryName = Request.QueryString["RepositoryName"];
      this.entryId = Request.QueryString["EntryId"];
      // A missing or non-numeric EntryCount makes int.Parse throw, so the page fails before any
      // repository work.
      this.entryCount = int.Parse(Request.QueryString["EntryCount"]);

      VolumeSelection.Style["margin-top"] = "5px";
      VolumeSelection.Style["width"] = "100%";

      WebAccessSession session = WebAccessSession.GetSessionObject();
      LFDatabase db = session.ConnectionManager.GetRepositoryByName(RepositoryName);

      // A count of exactly 1 means EntryId holds a single id that int.Parse can read directly.
      if (this.entryCount == 1)
      {
         ILFEntry entry = db.GetEntryByID(int.Parse(this.entryId));
         // The display name is HTML-attribute encoded before it goes into the label text. It is
         // taken before the shortcut is resolved, so a shortcut's own name is shown.
         this.lblMigrateMessage.Text = string.Format(StringTable.GetString("ENTRY_X_SELECTED_FOR_MIGRATION_FORMATTER"), HttpUtility.HtmlAttributeEncode(entry.DisplayName));
         // A shortcut has no volume of its own, so its target is used to find the volume to
         // preselect.
         if (entry.EntryType == Entry_Type.ENTRY_TYPE_SHORTCUT)
         {
            entry = (ILFEntry)((ILFShortcut)entry).EntryReferenced;
         }

         // Volume ID 1 is the fallback when a document or folder has no volume set, and for any
         // other entry type.
         int curSel = 1;
         switch(entry.EntryType)
         {
            case Entry_Type.ENTRY_TYPE_DOCUMENT:
               if (((ILFDocument)entry).Volume != null)
               {
                  curSel = ((ILFDocument)entry).Volume.ID;
               }
               this.PopulateValidVolumes(true, db, curSel);
               break;
            case Entry_Type.ENTRY_TYPE_FOLDER:
            case Entry_Type.ENTRY_TYPE_SYS_FOLDER:
               if (((ILFFolder)entry).DefaultVolume != null)
               {
                  curSel = ((ILFFolder)entry).DefaultVolume.ID;
               }
               this.PopulateValidVolumes(true, db, curSel);
               break;
            default:
               this.PopulateValidVolumes(true, db, 1);
               break;
         }
      }
      else
      {
         this.lblMigrateMessage.Text = String.Format(StringTable.GetString("X_ENTRIES_SELECTED_FOR_MIGRATION_FORMATTER"), this.entryCount.ToString());
         string token = ";";
         // Splitting "12;15;20" on ';' gives three ids. An empty piece, as from a trailing ';',
         // makes int.Parse throw.
         string[] entries = this.entryId.Split(token.ToCharArray());

         for (int i = 0; i < entries.Length; i++)
         {
            ILFEntry entry = db.GetEntryByID(int.Parse(entries[i]));
         }
         this.PopulateValidVolumes(true, db, 1);
      }
		}

    /// <summary>
    /// Adds to VolumeSelection each writable volume on which the user holds both the check-in and
    /// create-folder rights, and marks the one whose ID equals curSel as selected. With
    /// NoSourceLogical set, volumes that have a source logical volume are left out. If curSel
    /// matches none of the listed volumes, the first item is selected. For example, with curSel 1
    /// and volume 1 filtered out, the first listed volume wins.
    /// </summary>
    public void PopulateValidVolumes(bool NoSourceLogical, LFDatabase database, int curSel)
    {
       ILFCollection allVolumes = database.GetWritableVolumes();
       foreach (LFVolume volume in allVolumes)
       {
          if (NoSourceLogical && volume.SourceLogicalVolume != null)
             continue;

          LFEffectiveRights effectiveRights = volume.EffectiveRights;
          // Both rights are required; a volume with only one of them is not listed.
          if (effectiveRights.get_HasRight(Access_Right.ACCESS_CheckInVolume) &&
             effectiveRights.get_HasRight(Access_Right.ACCESS_CreateFolderWithoutCabinet))
          {
             ListItem item = new ListItem(volume.Name, volume.ID.ToString());
             if (curSel == volume.ID)
             {
                item.Selected = true;
             }
             VolumeSelection.Items.Add(item);
          }
       }

       // if no item is selected, choose the first item
       if (VolumeSelection.SelectedIndex == -1)
       {
          // When no volume passed the filters, the list stays empty and SelectedIndex stays -1.
          if (VolumeSelection.Items.Count > 0)
          {
             VolumeSelection.SelectedIndex = 0;
          }
       }
    }
	}
}
