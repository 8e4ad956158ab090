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
    /// User control for the Destruction disposition of a record folder or single record
    /// </summary>
    public class Destroy : System.Web.UI.UserControl
    {
        /// <summary>
        /// Message string for the javascript confirmation on destroy disposition
        /// </summary>
        protected string DestroyMessageString;
        #region Controls

        /// <summary>
        /// <inheritdoc cref="System.Web.UI.WebControls.Literal"/>
        /// </summary>
        protected System.Web.UI.WebControls.Literal DestoryCtrlMsg;

        /// <summary>
        /// WebControl for running the Destroy disposition
        /// </summary>
        protected System.Web.UI.WebControls.Button bttnDestroy;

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
        /// If the current destruction method is Retain with metadata there is no reason to close when the
        /// dispostion action has been run.
        /// </summary>
        public bool CloseDlgOnDisposition
        {
            get
            {
                bool closeDlg = true;
                ILFRetentionSchedule rs = null;

                if ( RecordFolderProperty != null )
                {
                    rs = RecordFolderProperty.RetentionSchedule;
                }
                else if ( RecordProperty != null )
                {
                    rs = RecordProperty.RetentionSchedule;
                }

                if ( rs != null )
                {
                    Disposition_Action diAction = rs.FinalDispositionAction;
                    Retention_Instruction ri = rs.KeepMetadata;

                    // Same rule as in Accession: only Transfer or Accession with metadata kept
                    // leaves the dialog open, so a destroy action always closes it.
                    if ( diAction == Disposition_Action.TransferAction || diAction == Disposition_Action.AccessionAction )
                    {
                        if ( ri == Retention_Instruction.KeepMetadataDestroyOriginal || ri == Retention_Instruction.KeepMetadataKeepOriginal )
                        {
                            closeDlg = false;
                        }
                    }
                }
                return closeDlg;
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
            // Set values
            // 
           
            bttnDestroy.Enabled = RecordFolderHelper.AllowDestroy( Property );

            // The confirmation text follows the retain-metadata setting. It is escaped for
            // client-side script.
            DestroyMessageString = StringUtil.JsEscape( RecordFolderHelper.RetainMetadataAtDisposition(Property ) ? Obnevio.WebAccess.Resources.StringTable.GetString( "DESTROY_CONFIRM_RETAIN_MSG" ) : Obnevio.WebAccess.Resources.StringTable.GetString( "DESTROY_CONFIRM_NO_RETAIN_MSG" ) );
        }

        /// <summary>
        /// Localize control text
        /// </summary>
        private void LocalizeText()
        {
            bttnDestroy.Text = Obnevio.WebAccess.Resources.StringTable.GetString("DESTROY");
            // Chooses the folder or single-record message. The null test treats the case where
            // neither property is set as a single record.
            DestoryCtrlMsg.Text = RecordFolderProperty != null ? Obnevio.WebAccess.Resources.StringTable.GetString( "DESTROY_CTRL_MSG" ) : Obnevio.WebAccess.Resources.StringTable.GetString( "DESTROY_CTRL_MSG_IND_REC" );
        }
    }
}
