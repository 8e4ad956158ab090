using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using LFSO91Lib;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
namespace Obnevio.WebAccess.Dialogs
{
	/// <summary>
	/// Dialog page that confirms moving a record, or a record folder, to a storage location in its
	/// retention schedule. It shows each transfer's duration and instructions, and marks whether
	/// the chosen location differs from the last transfer.
	/// </summary>
	public class TransferConfirm : Obnevio.WebAccess.DialogPage
	{
		protected HtmlHead Head1;
		protected HtmlForm form1;
		protected Label lblLocation;
		protected DropDownList ddLocations;
		protected Label lblInstructions;
		protected TextBox tbInstruction;
		protected Label lblDuration;
		protected TextBox tbDuration;
		protected HiddenField dispositionType;
		protected HiddenField hasChanged;

		public string RepositoryName
		{
			get;
			set;
		}
		public int EntryID
		{
			get;
			set;
		}
		LFDatabase m_db;
		/// <summary>
		/// The database is looked up lazily, once per request, so RepositoryName has to be set
		/// before first use.
		/// </summary>
		protected LFDatabase Repository
		{
			get
			{
				if (m_db == null)
				{
					WebAccessSession session = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject();
					m_db = session.ConnectionManager.GetRepositoryByName(this.RepositoryName);
				}
				return m_db;
			}
		}
		protected override void OnLoad(EventArgs e)
		{
			//
			// Setup dialog page options
			// 
			this.OKFunc     = "OKClick";
			this.ShowButtons = true; 
			this.ShowOK = true; 
			this.ShowCancel = true; 
			this.IsYesNoCancel = false;
			this.HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Confirm%20Transfer.htm");
			this.Title = Obnevio.WebAccess.Resources.StringTable.GetString("CONFIRM_TRANSFER");
			lblLocation.Text     = Obnevio.WebAccess.Resources.StringTable.GetString("LOCATION_HEADER");
			lblInstructions.Text = Obnevio.WebAccess.Resources.StringTable.GetString("INSTRUCTIONS");
			lblDuration.Text = Obnevio.WebAccess.Resources.StringTable.GetString("DURATION_MONTHS");
			//
			// Extract the query string parameters
			// 
			this.RepositoryName = Request["r"];

			// An "i" that is missing or not a number leaves id at 0, because TryParse sets the out
			// value to 0 on failure. The -1 start value never survives.
			int id = -1;
			int.TryParse(Request["i"], out id);
			this.EntryID = id;
			ILFEntry ent = GetEffectiveEntry();
			
			//
			// Populate the UI with the retention schedule information
			// 
			if (!Page.IsPostBack)
				PopulateDropDownValues(ent);
			base.OnLoad(e);
		}
		protected void PopulateDropDownValues(ILFEntry en)
		{
			// Clear the location list box - just in case.
			this.ddLocations.Items.Clear();
			//
			// using the retention schedule of the current item fill out the 
			// transfer box and compute the proper valuse for the duration/disposition type fields
			// 
			if (en.EntryType == Entry_Type.ETFolder && (en as ILFFolder).IsRecordFolder)
			{
				ILFFolder folder = (ILFFolder)en;
				if (folder.IsRecordFolder)
				{
					ILFRecordFolderProperties recFolProps = folder.RecordFolderProperties;
					ILFRetentionSchedule retSchedule = recFolProps.RetentionSchedule;
					//
					// Fill the location box with idx - location list.
					// 
					for (int idx = 1; idx <= retSchedule.TransferCount; idx++)
					{
						ILFTransfer transfer = retSchedule.get_Transfer(idx);
						// Item values are 1-based transfer indexes, and dropdown position =
						// transfer index - 1.
						this.ddLocations.Items.Add(new ListItem(string.Format("{0} - {1}", idx, transfer.Location.Name), idx.ToString()));
					}
					//
					// Get the last transferred index and set that as the value in the dropdown
					// else just set the first item as the selected one
					// 
					int tIdx = GetLastTransferredIndex(recFolProps, retSchedule);
					// No transfer has happened yet, so transfer 1 is proposed.
					if (tIdx == -1)
					{
						this.ddLocations.SelectedIndex = 0;
						updateTBDataByTransferIndex(1);
					}
					else
					{
						// tIdx is 1-based, so as a 0-based dropdown position it selects the
						// transfer after the last one. Example: if the last transfer was 2 of 4,
						// position 2 shows transfer 3. Math.Min keeps it on the final item once
						// the last transfer has been reached.
						ddLocations.SelectedIndex = Math.Min(ddLocations.Items.Count - 1, tIdx); //index
						// The text boxes describe that same next transfer, capped at
						// TransferCount.
						updateTBDataByTransferIndex(Math.Min(retSchedule.TransferCount, tIdx + 1));
					}
				}
			}
			else if (en.IsRecord)
			{
				ILFRecordProperties recProps = en.RecordProperties;
				ILFRetentionSchedule retSchedule = recProps.RetentionSchedule;
				//
				// Fill the location box with idx - location list.
				// 
				for (int idx = 1; idx <= retSchedule.TransferCount; idx++)
				{
					ILFTransfer transfer = retSchedule.get_Transfer(idx);
					this.ddLocations.Items.Add(new ListItem(string.Format("{0} - {1}", idx, transfer.Location.Name), idx.ToString()));
				}
				//
				// Get the last transferred index and set that as the value in the dropdown
				// else just set the first item as the selected one
				// 
				int tIdx = GetLastTransferredIndex(recProps, retSchedule);
				if (tIdx == -1)
				{
					this.ddLocations.SelectedIndex = 0;
					updateTBDataByTransferIndex(1);
				}
				else
				{
					ddLocations.SelectedIndex = Math.Min(ddLocations.Items.Count - 1, tIdx); //index
					updateTBDataByTransferIndex(Math.Min(retSchedule.TransferCount, tIdx + 1));
				}
			}
		}
		/// <summary>
		/// Called when the selected index of ddLocations changes.
		/// updates the duration and dispositiont type to match
		/// this transfer location
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected void ddSelectedIndexChange(object sender, EventArgs e)
		{
			// Dropdown positions are 0-based and transfers are 1-based, hence the +1.
			updateTBDataByTransferIndex(this.ddLocations.SelectedIndex + 1);
		}
		/// <summary>
		/// Updates duration and disposition type to match 
		/// the transfer wrt the transfer index
		/// </summary>
		/// <param name="transferIndex"></param>
		protected void updateTBDataByTransferIndex(int transferIndex)
		{
			ILFEntry ent = GetEffectiveEntry();
			if (ent.EntryType == Entry_Type.ETFolder && (ent as ILFFolder).IsRecordFolder)
			{
				ILFFolder folder = (ILFFolder)ent;
				if (folder.IsRecordFolder)
				{
					ILFRecordFolderProperties recFolProps = folder.RecordFolderProperties;
					ILFRetentionSchedule retSchedule = recFolProps.RetentionSchedule;
					ILFTransfer transfer = retSchedule.get_Transfer(transferIndex);
					this.tbDuration.Text = transfer.Duration.ToString();
					this.tbInstruction.Text = RecordFolderHelper.GetRetentionInstructionsString(transfer.RetentionInstructions);
					// The numeric value of the retention instruction is stored in a hidden field
					// for client script to read.
					this.dispositionType.Value = ((int)transfer.RetentionInstructions).ToString();
					GetLastTransferredIndex(recFolProps, retSchedule);
					// The hidden field holds "True" or "False" as produced by bool.ToString.
					this.hasChanged.Value = this.HasIndexChanged(recFolProps, retSchedule).ToString();
				}
			}
			else if (ent.IsRecord)
			{
				ILFRecordProperties recProps = ent.RecordProperties;
				ILFRetentionSchedule retSchedule = recProps.RetentionSchedule;
				ILFTransfer transfer = retSchedule.get_Transfer(transferIndex);
				this.tbDuration.Text = transfer.Duration.ToString();
				this.tbInstruction.Text = RecordFolderHelper.GetRetentionInstructionsString(transfer.RetentionInstructions);
				this.dispositionType.Value = ((int)transfer.RetentionInstructions).ToString();
				GetLastTransferredIndex(recProps, retSchedule);
				this.hasChanged.Value = this.HasIndexChanged(recProps, retSchedule).ToString();
			}
		}
		/// <summary>
		/// A shortcut is resolved to the entry it references, so retention data always comes from
		/// the real record.
		/// </summary>
		private ILFEntry GetEffectiveEntry() 
		{
			ILFEntry ent = (ILFEntry)Repository.GetEntryByID(this.EntryID);
			// Shortcut being passed in instead of actual entry
			if ((int)ent.EntryType == -1) 
				ent = (ILFEntry)((ent as ILFShortcut).EntryReferenced);
			return ent;
		}
		private bool HasIndexChanged(ILFRecordFolderProperties recFolProps, ILFRetentionSchedule retSchedule)
		{
			int curIdx = GetLastTransferredIndex(recFolProps, retSchedule);
			// The selection counts as changed when it is not the last transferred location. When
			// there has been no transfer, -1 never equals a 1-based position, so the result is
			// always true.
			bool changed = curIdx != this.ddLocations.SelectedIndex + 1;
			return changed;
		}
		private bool HasIndexChanged(ILFRecordProperties recProps, ILFRetentionSchedule retSchedule)
		{
			int curIdx = GetLastTransferredIndex(recProps, retSchedule);
			bool changed = curIdx != this.ddLocations.SelectedIndex + 1;
			return changed;
		}
		private static int GetLastTransferredIndex(ILFRecordFolderProperties recFolProps, ILFRetentionSchedule retSchedule)
		{
			int idx = -1;
			// Returns -1 when nothing has been transferred. Otherwise it returns the schedule's
			// index for the last transfer, which the callers treat as 1-based.
			if (recFolProps.LastTransfer != null)
				idx = retSchedule.get_IndexOfTransfer(recFolProps.LastTransfer);
			return idx;
		}
		private static int GetLastTransferredIndex(ILFRecordProperties recProps, ILFRetentionSchedule retSchedule)
		{
			int idx = -1;
			if (recProps.LastTransfer != null)
				idx = retSchedule.get_IndexOfTransfer(recProps.LastTransfer);
			return idx;
		}
	}
}
