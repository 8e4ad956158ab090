using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;

using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs.RecordManagementModules
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;

    /// <summary>
    /// User control for the alternate retention event of a record folder or single record: it shows
    /// the event and its date, and enables set or unset.
    /// </summary>
    public class AltRetention : System.Web.UI.UserControl
    {
        /// <summary>
        /// <inheritdoc cref="System.Web.UI.WebControls.Literal"/>
        /// </summary>
        protected System.Web.UI.WebControls.Literal AltRetentionMsg;
        
        /// <summary>
        /// <inheritdoc cref="System.Web.UI.WebControls.Label"/>
        /// Label containing the alternate retention event prompt
        /// </summary>
        protected System.Web.UI.WebControls.Label LblAltRetentionEvent;
        
        /// <summary>
        /// <inheritdoc cref="System.Web.UI.WebControls.TextBox"/>
        /// TextBox containing the alternate retention event
        /// </summary>
        protected System.Web.UI.WebControls.TextBox tbAltRetentionEvent;
        
        /// <summary>
        /// <inheritdoc cref="System.Web.UI.WebControls.Label"/>
        /// Label prompt for the AlternateEventDate
        /// </summary>
        protected System.Web.UI.WebControls.Label LblAltEventDate;

        /// <summary>
        /// <inheritdoc cref="System.Web.UI.WebControls.TextBox"/>
        /// TextBox containing the alternate event date
        /// </summary>
        protected System.Web.UI.WebControls.TextBox tbAltEventDateTB;


        /// <summary>
        /// WebControl for performing the set event action
        /// </summary>
        protected System.Web.UI.WebControls.Button bttnSetEvent;

        /// <summary>
        /// WebControl for performing the unset event action
        /// </summary>
        protected System.Web.UI.WebControls.Button bttnUnsetEvent;

        /// <summary>
        /// Repository name for the current RecordProperty or RecordFolderProperty object
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if ( RecordFolderProperty != null )
                {
                    return RecordFolderProperty.Database.Name;
                }
                else if ( RecordProperty != null )
                {
                    return RecordProperty.Database.Name;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Gets a record property object if one at least one exists
        /// </summary>
        public ILFRecordProperties RecordProperty { get; set; }

        /// <summary>
        /// Gets a record folder property object if one at least one exists
        /// </summary>
        public ILFRecordFolderProperties RecordFolderProperty { get; set; }

        /// <summary>
        /// RecordFolderProperty or RecordProperty object that could exist
        /// </summary>
        public object Property
        {
            get
            {
                if ( RecordFolderProperty != null )
                {
                    return RecordFolderProperty;
                }
                else if ( RecordProperty != null )
                {
                    return RecordProperty;
                }
                return null;
            }
        }

        /// <summary>
        /// Current EntryID of the record folder or record
        /// </summary>
        public int EntryID
        {
            get
            {
                if ( RecordFolderProperty != null )
                {
                    return RecordFolderProperty.RecordFolder.ID;
                }
                else if ( RecordProperty != null )
                {
                    return ( RecordProperty.Record as ILFEntry ).ID;
                }
                return -1;
            }
        }

        /// <summary>
        /// Record Folder ID of the current Entry
        /// </summary>
        public int RecordFolderID
        {
            get
            {
                if ( RecordFolderProperty != null )
                {
                    return RecordFolderProperty.RecordFolder.ID;
                }
                else if ( RecordProperty != null )
                {
                    return RecordProperty.RecordFolder.ID;
                }

                return -1;
            }
        }

        /// <summary>
        /// Both text boxes are read-only because changes go only through the Set Event and Unset
        /// Event buttons.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // 
            // Return super OnLoad
            // 
            base.OnLoad(e);
            
            // 
            // Localize Text
            // 
            LocalizeText();
            
            // 
            // Get values
            // 
            tbAltRetentionEvent.ReadOnly = true;
            tbAltRetentionEvent.Text = RecordFolderHelper.GetAltRetentionEvent( Property );

            tbAltEventDateTB.ReadOnly = true;
            tbAltEventDateTB.Text = RecordFolderHelper.GetAltEventDateString( Property );

            // Set and unset are enabled independently, each from its own helper check.
            bttnSetEvent.Enabled = RecordFolderHelper.AllowAltRetentionSetEvent( Property );
            bttnUnsetEvent.Enabled = RecordFolderHelper.AllowAltRetentionUnsetEvent( Property );

        }

        /// <summary>
        /// Localize control text
        /// </summary>
        private void LocalizeText()
        {
            LblAltRetentionEvent.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "ALT_RETENTION_EVENT_PROMPT" );
            LblAltEventDate.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "ALTERNATE_EVENT_DATE" );

            bttnSetEvent.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "SET_EVENT" );
            bttnUnsetEvent.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "UNSET_EVENT" );

            // A null RecordFolderProperty is treated as the single-record case, including when no
            // property is set at all.
            if ( RecordFolderProperty != null )
            {
                AltRetentionMsg.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "ALTERNATE_RETENTION_MSG" );
            }
            else
            {
                AltRetentionMsg.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "ALTERNATE_RETENTION_MSG_IND_REC" );
            }

        }
    }
}
