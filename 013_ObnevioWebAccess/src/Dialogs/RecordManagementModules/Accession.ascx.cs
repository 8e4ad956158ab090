using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using LFSO91Lib;


using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs.RecordManagementModules
{
    using System;
    using System.Data;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    
    /// <summary>
    /// User Control for handling the Accession disposition attempt of a record folder or single record
    /// </summary>
    public class Accession : System.Web.UI.UserControl
    {
        #region Controls

        /// <summary>
        /// Message string for the javascript confirmation on accession disposition
        /// </summary>
        protected string AccessionMessageString;

        /// <summary>
        /// WebControl for running the export for accession workflow
        /// </summary>
        protected System.Web.UI.WebControls.Button bttnExportForAccession;

        /// <summary>
        /// <inheritdoc cref="System.Web.UI.WebControls.Label"/>
        /// Label containing the location prompt
        /// </summary>
        protected System.Web.UI.WebControls.Label lblLocation;

        /// <summary>
        /// Response for attempting the final disposition action with Accession selected as final disposition action
        /// </summary>
        protected System.Web.UI.WebControls.Button bttnConfirmAccession;

        /// <summary>
        /// Editable location for accepting the disposition action after the export has occured
        /// </summary>
        protected System.Web.UI.WebControls.TextBox tbLocation;

        #endregion Controls

        private bool m_mayNeedPDFFontWarning = false;

        /// <summary>
        /// Repository name for the current RecordProperty or RecordFolderProperty object
        /// </summary>
        public string RepositoryName
        {
            get
            {
                // The folder properties take priority over record properties when both are set;
                // every accessor in this control follows that same order.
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
        /// Gets or sets whether a warning about PDF fonts may be needed for the accession
        /// </summary>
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
        /// If the current disposition method is Retain with metadata there is no reason to close when the
        /// dispostion action has been run.
        /// </summary>
        public bool CloseDlgOnDisposition
        {
            get
            {
                // Stays true unless the final disposition is Transfer or Accession and the
                // schedule keeps metadata. In that case the entry remains after disposition, so
                // the dialog stays open.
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
                // -1 means neither properties object has been set.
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
        /// Runs after the parent page's OnLoad, which assigns the properties, because a page loads
        /// before its child controls.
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
            // Set values
            // 

            tbLocation.Text = RecordFolderHelper.GetAccessionLocation( Property );

            // Export and confirm are enabled separately, each decided by the helper's current
            // state.
            bttnExportForAccession.Enabled = RecordFolderHelper.AllowExportForAccession( Property );
            bttnConfirmAccession.Enabled = RecordFolderHelper.AllowConfirmAccession( Property );

            // The confirmation text depends on whether metadata is retained. It is escaped because
            // it is embedded in client-side script.
            AccessionMessageString = StringUtil.JsEscape( RecordFolderHelper.RetainMetadataAtDisposition(Property ) ? Obnevio.WebAccess.Resources.StringTable.GetString( "ACCESSION_CONFIRM_RETAIN_MSG" ) : Obnevio.WebAccess.Resources.StringTable.GetString( "ACCESSION_CONFIRM_NO_RETAIN_MSG" ) );
        }

        /// <summary>
        /// Localize control text
        /// </summary>
        private void LocalizeText()
        {
            bttnExportForAccession.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "EXPORT_FOR_ACCESSION" );
            bttnConfirmAccession.Text = Obnevio.WebAccess.Resources.StringTable.GetString("CONFIRM_ACCESSION");

            lblLocation.Text = Obnevio.WebAccess.Resources.StringTable.GetString( "LOCATION_HEADER" );
        }
    }
}
