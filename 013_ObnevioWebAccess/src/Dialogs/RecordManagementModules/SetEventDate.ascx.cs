/*
 * Builds an event date panel for a record folder or a record, chosen by which of
 * RecordFolderProperty or RecordProperty is set, with the folder taking precedence. OnLoad
 * localizes the text and enables the set and unset buttons only when RecordFolderHelper allows
 * event dates to be modified. It disables the projection button once the item is cut off, fills in
 * the critical event date, and writes the event date data as JSON into a script block. For a
 * folder, the label and description switch between any-event and all-events wording depending on
 * the folder's cutoff criterion.
 */
using System;
using System.Web.Script.Serialization;
using Obnevio.WebAccess.Common;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs.RecordManagementModules
{
    public partial class SetEventDate : System.Web.UI.UserControl
    {
        /// <summary>
        /// Folder repository first, then record repository, otherwise an empty string.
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
            // Both buttons rest on the same permission check, so they are always enabled or
            // disabled together; CanSetEventDates is evaluated once for each button.
            bttnSetEventDate.Enabled = CanSetEventDates();
            bttnUnsetEventDate.Enabled = CanSetEventDates();
            // Projection is offered only while RecordFolderHelper.IsCutoff reports false for the
            // current item.
            ProjectFromEventsButton.Enabled = !RecordFolderHelper.IsCutoff(Property);

            FinalEventDateTB.Text = RecordFolderHelper.CriticalEventDate(Property);
            SetEventDateData();
        }
        #endregion
        #region Events
        private void LocalizeText()
        {
            bttnSetEventDate.Text = Resources.StringTable.GetString("SET_EVENT_DATE_STRING");
            bttnUnsetEventDate.Text = Resources.StringTable.GetString("UNSET_EVENT_DATE");
            ProjectFromEventsButton.Text = Resources.StringTable.GetString("PROJECTED_ELIGIBILITY_DATES") + "...";

            // Only a folder gets the any/all wording; for a record, FinalEventDateLbl and
            // eventsDescriptionDiv keep whatever text the markup gave them.
            if (this.RecordFolderProperty != null)
            {
                // anyEvent is true only when a cutoff criterion exists and fires on any event.
                // With no criterion, for example, the label reads the final event date text and
                // the description uses the all-events message.
                bool anyEvent = (this.RecordFolderProperty.CutoffCriterion != null && this.RecordFolderProperty.CutoffCriterion.IsTriggerWithAnyEvent) ? true : false;
                FinalEventDateLbl.Text = (anyEvent ? Resources.StringTable.GetString("EARLIEST_EVENT_DATE") : Resources.StringTable.GetString("FINAL_EVENT_DATE")) + ":";
                eventsDescriptionDiv.InnerText = anyEvent ? Resources.StringTable.GetString("SET_EVENT_DATE_CTRL_ANY_MSG") : Resources.StringTable.GetString("SET_EVENT_DATE_CTRL_ALL_MSG");
            }
        }
        /// <summary>
        /// Public wrapper around RecordFolderHelper.AllowModifyEventDates for the current Property,
        /// so it is null when neither property is set.
        /// </summary>
        public bool CanSetEventDates()
        {
            return RecordFolderHelper.AllowModifyEventDates(Property);
        }
        /// <summary>
        /// sets the json data that gets passed to the script
        /// that builds the tiered list of dates
        /// </summary>
        private void SetEventDateData()
        {
            var d = RecordFolderHelper.GetEventDateData(Property);

            JavaScriptSerializer jsonSerializer = new JavaScriptSerializer();
            // Renders as <script>initEventDateData = ...;</script>, which exposes the serialized
            // dates as a global JavaScript variable.
            EventDateData.Text = string.Format("<script>{0} = {1};</script>", "initEventDateData", jsonSerializer.Serialize(d));
        }

        #endregion Events
    }
}
