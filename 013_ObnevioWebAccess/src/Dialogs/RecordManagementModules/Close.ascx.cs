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
    /// User control for performing close actions on record folders and reopen actions on record series
    /// </summary>
    public class Close : System.Web.UI.UserControl
    {
        #region Controls

        /// <summary>
        /// WebControl for closing a record folder
        /// </summary>
        protected System.Web.UI.WebControls.Button bttnCloseFolder;
        
        /// <summary>
        /// WebControl for reopening a record series
        /// </summary>
        protected System.Web.UI.WebControls.Button bttnReopen;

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

        /// <summary>
        /// Both buttons are evaluated on every load, so their enabled state follows the entry's
        /// current state after each postback.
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

            bttnCloseFolder.Enabled = CanClose();
            bttnReopen.Enabled = CanReopen();
        }

        /// <summary>
        /// Localize control text
        /// </summary>
        private void LocalizeText()
        {
            bttnCloseFolder.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "PERFORM_CLOSE" );
            bttnReopen.Text =  Obnevio.WebAccess.Resources.StringTable.GetString( "REOPEN" );
        }

        /// <summary>
        /// Get helper result for Close
        /// </summary>
        /// <returns>Result of <see cref="Obnevio.WebAccess.Common.RecordFolderHelper.AllowClose"/></returns>
        private bool CanClose()
        {
            // Passes whichever properties object is set, or null when neither is.
            return RecordFolderHelper.AllowClose( Property );
        }

        /// <summary>
        /// Get helper result for reopen
        /// </summary>
        /// <returns>Result of <see cref="Obnevio.WebAccess.Common.RecordFolderHelper.AllowReopen"/></returns>
        private bool CanReopen()
        {
            return RecordFolderHelper.AllowReopen( Property );
        }

    }
}
