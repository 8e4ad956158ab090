using System;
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
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    
    /// <summary>
    /// User control for performing cuttoff actions on a record folder or single record
    /// </summary>
    public class Cutoff : System.Web.UI.UserControl
    {
        #region Controls

        /// <summary>
        /// <inheritdoc cref="System.Web.UI.WebControls.Literal"/>
        /// </summary>
        protected System.Web.UI.WebControls.Literal CutoffCtrlMsg1;

         /// <summary>
        /// <inheritdoc cref="System.Web.UI.WebControls.Literal"/>
        /// </summary>
        protected System.Web.UI.WebControls.Literal CutoffCtrlMsg2;

        /// <summary>
        /// <inheritdoc cref="System.Web.UI.WebControls.Label"/>
        /// Label containing the cutoff eligibility date prompt
        /// </summary>
        protected System.Web.UI.WebControls.Label CutoffElgibilityLbl;
        
        /// <summary>
        /// <inheritdoc cref="System.Web.UI.WebControls.Label"/>
        /// Label containing the cutoff eligibility date for a record folder
        /// </summary>
        protected System.Web.UI.WebControls.Label CutoffElgibilityDateLbl;

        /// <summary>
        /// WebControl for performing a Cutoff of a record folder
        /// </summary>
        protected System.Web.UI.WebControls.Button bttnPerformCutoff;

        /// <summary>
        /// WebControl for uncutting off a record folder
        /// </summary>
        protected System.Web.UI.WebControls.Button bttnUncutoff;

        /// <summary>
        /// WebControl for showing the projected eligibility dates
        /// </summary>
        protected System.Web.UI.WebControls.Button bttnProjectRetentionFromCutoff;
        
        #endregion Controls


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
        /// Currend record entry ID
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

            CutoffElgibilityDateLbl.Text = RecordFolderHelper.GetCutoffEligDate( Property );
            bttnPerformCutoff.Enabled = RecordFolderHelper.AllowCutoff( Property );
            bttnUncutoff.Enabled = RecordFolderHelper.AllowUncutoff( Property );
            // Projection is always available, regardless of cutoff state.
            bttnProjectRetentionFromCutoff.Enabled = true;


            // Folder and record wording differ. For a single record both message slots use the
            // same string.
            if ( RecordFolderProperty != null )
            {
                CutoffCtrlMsg1.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "CUTOFF_CTRL_MSG" );
                CutoffCtrlMsg2.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "CUTOFF_CTRL_MSG_2" );
            }
            else
            {
                CutoffCtrlMsg1.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "CUTOFF_CTRL_MSG_IND_REC" );
                CutoffCtrlMsg2.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "CUTOFF_CTRL_MSG_IND_REC" );
            }
        }

        /// <summary>
        /// Localize control text
        /// </summary>
        private void LocalizeText()
        {
            //CutOff Control
            CutoffElgibilityLbl.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "CUTOFF_ELIGIBILITY_DATE" );
            bttnPerformCutoff.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "PERFORM_CUTOFF" );
            bttnUncutoff.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "UNCUTOFF" );
            // The trailing ellipsis marks a button that opens a further view.
            bttnProjectRetentionFromCutoff.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "PROJECTED_ELIGIBILITY_DATES" ) + "...";
        }
    }
}
