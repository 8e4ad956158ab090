/*
 * Drives a transfer panel for a record folder or a record, chosen by which of RecordFolderProperty
 * or RecordProperty is set, with the folder taking precedence. OnLoad shows the current transfer
 * location and instruction and enables the confirm and export buttons from RecordFolderHelper
 * checks. For a folder it can also enable them when the folder's records are eligible for transfer
 * and the current connection holds the configure retention privilege. HasMultipleTransfers reports
 * whether the relevant retention schedule has more than one transfer; MayNeedPDFFontWarning is a
 * flag kept for the host and has no effect inside this class.
 */
using System;
using Obnevio.WebAccess.Common;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs.RecordManagementModules
{
    public partial class Transfer : System.Web.UI.UserControl
    {
        /// <summary>
        /// Backing field for MayNeedPDFFontWarning; it starts false and nothing in this class
        /// assigns it.
        /// </summary>
        private bool m_mayNeedPDFFontWarning;

        public string RepositoryName
        {
            get
            {
                if (RecordFolderProperty != null)
                {
                    return RecordFolderProperty.Database.Name;
                }
                else if (RecordProperty != null)
                {
                    return RecordProperty.Database.Name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public ILFRecordProperties RecordProperty
        {
            get;
            set;
        }

        public ILFRecordFolderProperties RecordFolderProperty
        {
            get;
            set;
        }

        /// <summary>
        /// A reference back to the RecordFolder or Record property object.
        /// </summary>
        public object Property
        {
            get
            {
                if (RecordFolderProperty != null)
                {
                    return RecordFolderProperty;
                }
                else if (RecordProperty != null)
                {
                    return RecordProperty;
                }
                else
                {
                    return null;
                }
            }
        }

        public bool MayNeedPDFFontWarning
        {
            get
            {
                return m_mayNeedPDFFontWarning;
            }
            set
            {
                m_mayNeedPDFFontWarning = value;
            }
        }
        /// <summary>
        /// The folder's schedule is tried first; if the folder has no schedule, the record's
        /// schedule is used when a record is set. A TransferCount of 2 gives true, 1 gives false,
        /// and no schedule at all gives false.
        /// </summary>
        public bool HasMultipleTransfers
        {
            get
            {
                if (RecordFolderProperty != null
                    && RecordFolderProperty.RetentionSchedule != null)
                    return RecordFolderProperty.RetentionSchedule.TransferCount > 1;
                else if (RecordProperty != null
                    && RecordProperty.RetentionSchedule != null)
                    return RecordProperty.RetentionSchedule.TransferCount > 1;
                else
                    return false;
            }
        }

        /// <summary>
        /// Folder ID for a folder, the record's entry ID for a record, -1 when neither is set.
        /// </summary>
        public int EntryID
        {
            get
            {
                if (RecordFolderProperty != null)
                    return RecordFolderProperty.RecordFolder.ID;
                else if (RecordProperty != null)
                    return (RecordProperty.Record as ILFEntry).ID;
                else
                    return -1;
            }
        }

        /// <summary>
        /// For a record this is the ID of the containing folder; -1 when neither property is set.
        /// </summary>
        public int RecordFolderID
        {
            get
            {
                if (RecordFolderProperty != null)
                    return RecordFolderProperty.RecordFolder.ID;
                else if (RecordProperty != null)
                    return RecordProperty.RecordFolder.ID;
                else
                    return -1;
            }
        }

        #region Protected Event Methods
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            LocalizeText();
            tbCurLocation.Text = RecordFolderHelper.GetCurrentTransferLocation(Property);
            tbTransferInstruction.Text = RecordFolderHelper.GetCurrentTransferInstruction(Property);
            // The helper results set the starting state; the folder block below combines them with
            // |=, so it can only switch a button on, never off.
            bttnConfirmTransfer.Enabled = RecordFolderHelper.AllowConfirmTransfer(Property);
            bttnExportForTransfer.Enabled = RecordFolderHelper.AllowExportForTransfer(Property);

            // Property is a folder only when RecordFolderProperty is set, so records skip the
            // privilege check entirely.
            if (Property is ILFRecordFolderProperties)
            {
                // The privilege is read from the connection of the folder's own database, cast to
                // ILFConnection.
                bool hasConfigureRetentionPrivilege = ((ILFConnection)((Property as ILFRecordFolderProperties).Database.CurrentConnection)).get_HasPrivilege(Privilege.plConfigureRetention);
                // The conditional yields false when records are not eligible and otherwise the
                // privilege flag, so the button ends up enabled if the helper allowed it or the
                // records are eligible and the user is privileged. Example: helper false,
                // eligible, privileged gives true; helper true, not eligible stays true.
                // Eligibility is queried again for each button.
                bttnConfirmTransfer.Enabled |= (!(Property as ILFRecordFolderProperties).AreRecordsEligibleForTransfer() ? false : hasConfigureRetentionPrivilege);
                bttnExportForTransfer.Enabled |= (!(Property as ILFRecordFolderProperties).AreRecordsEligibleForTransfer() ? false : hasConfigureRetentionPrivilege);
            }
        }
        #endregion
        #region Events
        private void LocalizeText()
        {
            bttnExportForTransfer.Text = Resources.StringTable.GetString("EXPORT_FOR_TRANSFER");
            bttnConfirmTransfer.Text = Resources.StringTable.GetString("CONFIRM_TRANSFER");
            lblCurLocation.Text = Resources.StringTable.GetString("CURRENT_LOCATION");
            lblTransferInstruction.Text = Resources.StringTable.GetString("TRANSFER_INSTRUCTION");
        }
        #endregion Events
    }
}
