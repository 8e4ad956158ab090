using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs
{
    /// <summary>
    /// Provides a unified dialog for RecordFolders and Records performing actions related to the record management process.
    /// </summary>
    public class RecordManagement : DialogPage
    {
        /// <summary>
        /// Cached by the Repository getter for the lifetime of this page instance; it is not kept
        /// in view state, so every request resolves it again from the session.
        /// </summary>
        private LFDatabase m_db;
        #region Page Controls

        /// <summary>
        /// Form of the page
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        /// <summary>
        /// Name of the current Entry
        /// </summary>
        protected System.Web.UI.WebControls.TextBox tbName;

        /// <summary>
        /// Container for the status display
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl rfStatusContainer;

        /// <summary>
        /// Prompt for the entry status or record folder status
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl spanEntryStatus;

        /// <summary>
        /// Status of the current record folder or record
        /// </summary>
        protected System.Web.UI.WebControls.TextBox tbRFStatus;

        /// <summary>
        /// Text representation of the current location field
        /// </summary>
        protected System.Web.UI.WebControls.TextBox tbLocation;

        // Hidden Divs
        
        /// <summary>
        /// Hidden div that is shown for frozen record folders and records
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl FrozenDiv;

        /// <summary>
        /// HtmlControl that represents the section container to allow closing the record folder
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl selectionClose;

        /// <summary>
        /// HtmlControl that represents the section container to allow setting the event date for a record folder
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl selectionSetEventDate;

        /// <summary>
        /// HtmlControl that represents the section container to allow cutting off a record folder
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl selectionCutoff;

        /// <summary>
        /// HtmlControl that represents the section container for the retention display for a record folder
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl selectionRetention;

        /// <summary>
        /// HtmlControl that represents the section container for the alternate retention display for a record folder
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl selectionAltRetention;
        
        /// <summary>
        /// HtmlControl that represents the section container for the retention schedule transfer of a record folder
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl selectionRetentionTransfer;
        
        /// <summary>
        /// HtmlControl that represents the section container for the retention schedule accession of a record folder
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl selectionRetentionAccession;

        /// <summary>
        /// HtmlControl that represents the section container for the retention schedule destruction of a record folder
        /// </summary>
        protected System.Web.UI.HtmlControls.HtmlGenericControl selectionRetentionDestroy;
        
        #endregion Page Controls

        #region Controls

        /// <summary>
        /// User control for closing a record folder or a record series
        /// </summary>
        protected Obnevio.WebAccess.Dialogs.RecordManagementModules.Close closeControl;

        /// <summary>
        /// User control for setting the event date of a record folder
        /// </summary>
        protected Obnevio.WebAccess.Dialogs.RecordManagementModules.SetEventDate setEventDateControl;

        /// <summary>
        /// User control for cutting off a record folder
        /// </summary>
        protected Obnevio.WebAccess.Dialogs.RecordManagementModules.Cutoff cutoffControl;

        /// <summary>
        /// User control for the retaining a record folder until final disposition
        /// </summary>
        protected Obnevio.WebAccess.Dialogs.RecordManagementModules.Retention retentionControl;

        /// <summary>
        /// User control for Transfer disposition
        /// </summary>
        protected Obnevio.WebAccess.Dialogs.RecordManagementModules.Transfer transferControl;

        /// <summary>
        /// User control for Accession disposition
        /// </summary>
        protected Obnevio.WebAccess.Dialogs.RecordManagementModules.Accession accessionControl;

        /// <summary>
        /// User control for Destruction disposition
        /// </summary>
        protected Obnevio.WebAccess.Dialogs.RecordManagementModules.Destroy destroyControl;

        /// <summary>
        /// User control for Altnerate Retention Schedule
        /// </summary>
        protected Obnevio.WebAccess.Dialogs.RecordManagementModules.AltRetention altRetentionControl;
        #endregion Controls

        /// <summary>
        /// Reads the query string and loads the entry on every request, including postbacks. Record
        /// folders and records each feed their properties object to every user control before those
        /// controls run their own OnLoad.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            OKName = Obnevio.WebAccess.Resources.StringTable.GetString("DONE");
            OKFunc = "OKClick";

            ShowButtons = true;
            ShowCancel = false;


            HelpFile = Common.Configuration.GetHelpUrl("#Record%20Management%20Actions.htm");

            Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("RECORD_MANAGEMENT");

            CloseFunc = "OKClick";

            // The dialog button settings above are assigned before base.OnLoad so the base dialog
            // page can pick them up during its own load.
            base.OnLoad(e);

            // RepositoryName is overwritten from the query string on every request, so a postback
            // without "r" leaves it null. The Repository getter then looks up a null name.
            RepositoryName = Request["r"];

            // TryParse sets id to 0 when it fails, not to -1. A missing or malformed "i" therefore
            // stores EntryID 0 rather than keeping the earlier value.
            int id = -1;

            int.TryParse(Request["i"], out id);
            
            // Only a parsed value of -1 keeps the previous EntryID. When none was ever stored, the
            // EntryID getter falls back to 1.
            if ( id != -1 )
            {
                EntryID = id;
            }

            // Load Option and Repository Info
            bool TransferOrAccessionToNARA = (Repository.DatabaseOptions as ILFDatabaseOptions).TransferOrAccessionToNARA;

            // The entry is fetched again on every request, so the dialog always shows the current
            // repository state and not a cached copy.
            ILFEntry en = Repository.GetEntryByID( EntryID ) as ILFEntry;
            
            // A shortcut is resolved one level to its target, so the dialog works on the
            // referenced record folder or record, not on the shortcut itself.
            if ( en.EntryType == Entry_Type.ETYPE_SHORTCUT )
            {
                en = ( en as ILFShortcut ).EntryReferenced as ILFEntry;
            }

            // Load the top info
            LoadTopInfo( en );
            
            //
            // RecordFolder start
            if ( en.EntryType == Entry_Type.ETYPE_FOLDER && (en as ILFFolder).IsRecordFolder ) // Test if we got a Record Folder
            {
                // The cast cannot fail here because the condition has already checked both the
                // folder type and IsRecordFolder.
                ILFFolder rfFolder = (ILFFolder) en;

                RecordFolderID = rfFolder.ID;
                // The record series is taken as the direct parent of the record folder.
                RecordSeriesID = (rfFolder.ParentFolder as ILFFolder).ID;

                ILFRecordFolderProperties rfProp = rfFolder.RecordFolderProperties;

                ILFRetentionSchedule rs = rfProp.RetentionSchedule;                

                //Set up the record folder portion of the dialog
                
                closeControl.RecordFolderProperty = rfProp;

                setEventDateControl.RecordFolderProperty = rfProp;

                cutoffControl.RecordFolderProperty = rfProp;
                
                retentionControl.RecordFolderProperty = rfProp;

                transferControl.RecordFolderProperty = rfProp;
                accessionControl.RecordFolderProperty = rfProp;
                destroyControl.RecordFolderProperty = rfProp;

                altRetentionControl.RecordFolderProperty = rfProp;

                // Runs after the user controls get their properties. It only sets the display
                // style of the section containers, not anything on the controls.
                HideInvalidOptions(en);

                // For a record folder the PDF font warning depends only on the NARA option and the
                // folder being permanent; the documents inside are not inspected.
                if ( TransferOrAccessionToNARA && rfProp.IsPermanent )
                {
                    transferControl.MayNeedPDFFontWarning = true;
                    accessionControl.MayNeedPDFFontWarning = true;
                }
            }

            //
            // Record start
            else if ( en.IsRecord ) // This is a record
            {
                // A record's folder and series are reached through its RecordProperties, with the
                // series being the folder's parent.
                RecordFolderID = ((en.RecordProperties as ILFRecordProperties).RecordFolder as ILFFolder).ID;
                RecordSeriesID = (((en.RecordProperties as ILFRecordProperties).RecordFolder as ILFFolder).ParentFolder as ILFFolder).ID;

                ILFRecordProperties rProp = en.RecordProperties;

                closeControl.RecordProperty = rProp;

                setEventDateControl.RecordProperty = rProp;

                cutoffControl.RecordProperty = rProp;

                retentionControl.RecordProperty = rProp;

                transferControl.RecordProperty = rProp;
                accessionControl.RecordProperty = rProp;
                destroyControl.RecordProperty = rProp;

                altRetentionControl.RecordProperty = rProp;

                HideInvalidOptions(en);

                // Permanence is taken from the record's folder, not from the record itself.
                bool bEntryIsPermanent = (( (en.RecordProperties as ILFRecordProperties).RecordFolder as ILFFolder).RecordFolderProperties as ILFRecordFolderProperties).IsPermanent;

                if ( TransferOrAccessionToNARA )
                {
                    if ( bEntryIsPermanent )
                    {
                        // This branch is reached only when the entry is a record, so this test is
                        // true only for a record that is also a folder.
                        if ( en.EntryType == Entry_Type.ETYPE_FOLDER ) // RF
                        {
                            transferControl.MayNeedPDFFontWarning = true;
                            accessionControl.MayNeedPDFFontWarning = true;
                        }
                        else if ( bEntryIsPermanent ) // Record
                        {
                            // For a permanent record the warning is set only when the electronic
                            // file extension is PDF, compared case-insensitively by upper-casing.
                            // A record that is not a document, or has no electronic file, gets no warning.
                            LFDocument doc = en as LFDocument;
                            bool isPDFDocument = doc != null && doc.ElectFile != null && doc.ElectFile.Extension != null && doc.ElectFile.Extension.ToUpper() == "PDF";
                            transferControl.MayNeedPDFFontWarning = isPDFDocument;
                            accessionControl.MayNeedPDFFontWarning = isPDFDocument;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Hide records management options that content manager or general administrators would not use
        /// </summary>
        /// <param name="en"></param>
        private void HideInvalidOptions(ILFEntry en)
        {
            //RecordFolder
            if ( en.EntryType == Entry_Type.ETYPE_FOLDER && (en as ILFFolder).IsRecordFolder )
            {
                // Each section is shown (empty display) or hidden ("none") from the helper's
                // verdict on the record folder properties.
                ILFRecordFolderProperties props = (en as ILFFolder).RecordFolderProperties as ILFRecordFolderProperties;

                selectionSetEventDate.Style[ HtmlTextWriterStyle.Display ] = RecordFolderHelper.ShowSetEventDate( props ) ? "" : "none";

                selectionRetentionTransfer.Style[ HtmlTextWriterStyle.Display ] = RecordFolderHelper.ShowRetentionTransfer( props ) ? "" : "none";
                selectionRetentionAccession.Style[ HtmlTextWriterStyle.Display ] = RecordFolderHelper.ShowRetentionAccession( props ) ? "" : "none";
                selectionRetentionDestroy.Style[ HtmlTextWriterStyle.Display ] = RecordFolderHelper.ShowRetentionDestroy( props ) ? "" : "none";

                selectionAltRetention.Style[ HtmlTextWriterStyle.Display ] = RecordFolderHelper.ShowAltRetentionSection( props ) ? "" : "none";

            }
            //Record 
            //  Set Event date and close do not apply to records
            else if ( en.IsRecord )
            {
                // Records use the same helper checks as folders, but with record properties.
                ILFRecordProperties props = en.RecordProperties as ILFRecordProperties;

                selectionRetentionTransfer.Style[ HtmlTextWriterStyle.Display ] = RecordFolderHelper.ShowRetentionTransfer( props ) ? "" : "none";
                selectionRetentionAccession.Style[ HtmlTextWriterStyle.Display ] = RecordFolderHelper.ShowRetentionAccession( props ) ? "" : "none";
                selectionRetentionDestroy.Style[ HtmlTextWriterStyle.Display ] = RecordFolderHelper.ShowRetentionDestroy( props ) ? "" : "none";
                selectionAltRetention.Style[ HtmlTextWriterStyle.Display ] = RecordFolderHelper.ShowAltRetentionSection( props ) ? "" : "none";


                // Set Event Date and Close never apply to a single record, so those sections are
                // always hidden here.
                selectionSetEventDate.Style[ HtmlTextWriterStyle.Display ] = "none";
                selectionClose.Style[ HtmlTextWriterStyle.Display ] = "none";
                selectionSetEventDate.Style[ HtmlTextWriterStyle.Display ] = "none";
            }
        }

        /// <summary>
        /// Load the Top info panel with the basic information about the Entry
        /// </summary>
        /// <param name="en"></param>
        protected void LoadTopInfo( ILFEntry en )
        {
            
            if ( en.EntryType == Entry_Type.ETYPE_FOLDER && (en as ILFFolder).IsRecordFolder ) 
            {
                ILFFolder rfFolder = (ILFFolder) en;

                if ( rfFolder.IsRecordFolder ) // Verify Folder type
                {
                    ILFRecordFolderProperties rfProp = rfFolder.RecordFolderProperties;

                    // The displayed name is the repository name followed directly by the full
                    // path, with no separator added.
                    tbName.Text = string.Format( "{0}{1}", RepositoryName, rfFolder.FullPath );

                    tbRFStatus.Text = RecordFolderHelper.GetStatusString( rfProp );
                    tbLocation.Text = RecordFolderHelper.GetCurrentLocation( rfProp );

                    // Any freeze entry counts as frozen. It shows the frozen marker and narrows
                    // the text boxes to make room for it, from 435 to 370 for folders.
                    bool hasFreeze = ( rfProp.FreezeData as ILFFreezeData ).Count > 0;
                    FrozenDiv.Style[HtmlTextWriterStyle.Display] = hasFreeze ? "" : "none";

                    tbName.Width = (Unit) (hasFreeze ? 370 : 435);
                    tbRFStatus.Width = (Unit)(hasFreeze ? 370 : 435);
                    tbLocation.Width = (Unit)(hasFreeze ? 370 : 435);

                    spanEntryStatus.InnerHtml = Obnevio.WebAccess.Resources.StringTable.GetString( "RECORD_FOLDER_STATUS_PROMPT" ); ;
                }
            }
            else if ( en.IsRecord ) 
            {
                ILFRecordProperties rProp = en.RecordProperties as ILFRecordProperties;

                bool hasFreeze = ( rProp.FreezeData as ILFFreezeData ).Count > 0;

                FrozenDiv.Style[ HtmlTextWriterStyle.Display ] = hasFreeze ? "" : "none";

                // Records use narrower boxes than folders: 340 when frozen, 405 otherwise.
                tbName.Width = (Unit)( hasFreeze ? 340 : 405 );
                tbRFStatus.Width = (Unit)(hasFreeze ? 340 : 405);
                tbLocation.Width = (Unit)(hasFreeze ? 340 : 405);

                tbName.Text = string.Format( "{0}{1}", RepositoryName, en.FullPath );
                tbRFStatus.Text = RecordFolderHelper.GetStatusString( rProp );
                tbLocation.Text = RecordFolderHelper.GetCurrentLocation( rProp );

                spanEntryStatus.InnerHtml = Obnevio.WebAccess.Resources.StringTable.GetString( "RECORD_ENTRY_STATUS_PROMPT" );
            }
        }

        /// <summary>
        /// Stored LFDatabase instance for RepositoryName.
        /// </summary>
        protected LFDatabase Repository
        {
            get
            {
                // Resolved lazily from the session's connection manager, using whatever
                // RepositoryName holds on first access.
                if ( m_db == null )
                {
                    WebAccessSession m_session = WebAccessSession.GetSessionObject();
                    m_db = m_session.ConnectionManager.GetRepositoryByName( RepositoryName );
                }

                return m_db;
            }
        }
        
        /// <summary>
        /// Gets or sets the Name of the Repository that we are working with
        /// </summary>
        public string RepositoryName
        {
            get
            {
                // Returns an empty string when nothing has been stored yet.
                if ( ViewState[ "RepositoryName" ] != null )
                {
                    return (string) ViewState[ "RepositoryName" ];
                }
                else
                {
                    return "";
                }
            }
            set
            {
                ViewState[ "RepositoryName" ] = value;
            }
        }

        /// <summary>
        /// Gets or sets the ID of the current Entry
        /// </summary>
        public int EntryID
        {
            get
            {
                if ( ViewState[ "EntryID" ] != null )
                {
                    return (int) ViewState[ "EntryID" ];
                }
                else
                {
                    // The default of 1 applies when no EntryID is in view state, for example when
                    // the first request lacked a valid "i" parameter and it parsed as -1.
                    return 1;
                }
            }
            set
            {
                ViewState[ "EntryID" ] = value;
            }
        }

        /// <summary>
        /// Get or set the ID of the current RecordFolderID
        /// </summary>
        public int RecordFolderID
        {
            get
            {
                if ( ViewState[ "RecordFolderID" ] != null )
                {
                    return (int) ViewState[ "RecordFolderID" ];
                }
                else
                {
                    // Defaults to 1 when not yet stored.
                    return 1;
                }
            }
            set
            {
                ViewState[ "RecordFolderID" ] = value;
            }
        }

        /// <summary>
        /// Gets or sets the ID of the current record series
        /// </summary>
        public int RecordSeriesID
        {
            get
            {
                if ( ViewState[ "CurrentRecordSeriesID" ] != null )
                {
                    return (int) ViewState[ "CurrentRecordSeriesID" ];
                }
                // Stored under the view state key "CurrentRecordSeriesID", which differs from the
                // property name.
                return 1;
            }
            set
            {
                ViewState[ "CurrentRecordSeriesID" ] = value;
            }
        }
    }
}
