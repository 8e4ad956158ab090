/*
 * Fills a retention panel for either a record folder or a single record, depending on which of
 * RecordFolderProperty or RecordProperty is set; when both are set, every getter here picks the
 * folder one. On load it writes localized labels, shows the cutoff and final disposition
 * eligibility dates returned by RecordFolderHelper, and emits a script block that assigns
 * serialized transfer location data to a page variable for the tiered drop-down. Because OnLoad
 * reads everything, whichever property is set when the control loads decides what is shown.
 */
using System;
using System.Web.Script.Serialization;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs.RecordManagementModules
{
    public partial class Retention : System.Web.UI.UserControl
    {
        /// <summary>
        /// Repository name of the folder or record; the folder is checked first, and an empty
        /// string comes back when neither property is set.
        /// </summary>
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
            // Returns the folder property ahead of the record property, so RecordFolderHelper sees
            // only the folder when both are set; with neither set it returns null, and OnLoad
            // passes that null to every helper call.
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

        /// <summary>
        /// For a folder this is the folder's own ID; for a record it is the record's entry ID read
        /// through ILFEntry, so here it differs from RecordFolderID. Gives -1 when neither property
        /// is set.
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
        /// For a record this gives the ID of the folder that holds it, so both branches yield a
        /// folder ID; -1 when neither property is set.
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
            tbCutoffEligibility.Text = Obnevio.WebAccess.Common.RecordFolderHelper.GetCutoffEligDate(Property);
            tbFinalDisposition.Text = Obnevio.WebAccess.Common.RecordFolderHelper.GetFinalDispEligDate(Property);
            SetTransferLocationData();
        }
        #endregion
        #region Events
        private void LocalizeText()
        {
            lblCutoffEligibility.Text = Resources.StringTable.GetString("CUTOFF_ELIGIBILITY_DATE");
            lblFinalDisposition.Text = Resources.StringTable.GetString("FINAL_DISPOSITION_ELIGIBILITY_DATE");
            // A folder gets the general message and a lone record gets the individual record
            // message, chosen by whether RecordFolderProperty is set.
            RetentionMsg.Text = (RecordFolderProperty != null) ? Resources.StringTable.GetString("RETENTION_CTRL_MSG") : Resources.StringTable.GetString("RETENTION_CTRL_MSG_IND_REC");
            RetentionMsg2.Text = (RecordFolderProperty != null) ? Resources.StringTable.GetString("RETENTION_CTRL_MSG_2") : Resources.StringTable.GetString("RETENTION_CTRL_MSG_2");
        }

        /// <summary>
        /// sets the json data for the Transfer Location Tiered DropDownList
        /// </summary>
        private void SetTransferLocationData()
        {
            var d = Common.RecordFolderHelper.GetTransferLocationData(Property);

            JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
            // With serialized data {"a":1}, the literal renders <script>initTransSchData =
            // {"a":1};</script>, which defines the global JavaScript variable initTransSchData
            // when the browser parses the page.
            transferLocData.Text = string.Format("<script>{0} = {1};</script>", "initTransSchData", jsonSerializer.Serialize(d));
        }
        #endregion Events
    }
}
