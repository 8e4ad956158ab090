/*
 * Builds a records-management file plan for the repository entries whose ids come in the request.
 * The output is either a downloadable UTF-16 CSV or an HTML page that opens the browser's print
 * dialog once loaded. OnLoad reads the query values into fields, logs on if needed and checks
 * export or print rights over all ids. It then writes the format's header and hands each accepted
 * id to RenderCSVResults or RenderHTMLResults. Those walk down from the root through series to
 * record folders, checking rights per folder and disposing each child, and pass qualifying folders
 * to GetCSV or GetHTML. The separator, formatter, repository, label and m_db are fields set in
 * OnLoad, so it must run before any rendering method.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.Security;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;

using LFSO91Lib;

namespace Obnevio.WebAccess
{
    /// <summary>
    /// All output is written straight to Response inside OnLoad, which finishes the request itself
    /// with Response.End, so nothing else adds to the response once the file plan has been written.
    /// </summary>
    public class RMFilePlan : WebAccessPage
	{
        /// <summary>
        /// Event handler for page load
        /// </summary>
        override protected void OnLoad( EventArgs e )
        {
            // The base page's load handling runs first, before any request value is read or any
            // output is prepared here.
            base.OnLoad( e );

            // loads request values: repository name, list type, ids and separator character
            m_repositoryName = string.Empty;
            // This default does not last: int.TryParse writes its out value even when parsing
            // fails. A missing or non-numeric "t" therefore leaves m_listingType at 0, which is
            // LIST_MY, and that takes the same HTML path as LIST_EVERYTHING.
            m_listingType = LIST_EVERYTHING;
            // A missing "r" gives null here; the decode step below turns a null or empty name back
            // into an empty string before it is used.
            m_repositoryName = Request[ "r" ];
            int.TryParse( Request[ "t" ], out m_listingType );
            // Ids arrive as one comma-separated value, e.g. "12,40" becomes {"12","40"}. The
            // request must carry "i", and every piece, including an empty one from "12,,40", is
            // later passed to Int32.Parse.
            m_ids = Request[ "i" ].Split( ",".ToCharArray() );
            // Read raw here; a missing or empty separator becomes a comma once it is decoded
            // below.
            m_sepChar = Request[ "sep" ];
            // HtmlDecode turns entities back into characters, and non-breaking spaces (U+00A0)
            // become plain spaces. "My&nbsp;Repo" thus becomes "My Repo" before it is used to look
            // up the repository and to prefix every exported path.
            m_repositoryName = String.IsNullOrEmpty( m_repositoryName ) ? string.Empty : HttpUtility.HtmlDecode( m_repositoryName ).Replace( '\u00A0', ' ' );
            // The download name is a localized base name plus ".csv"; it is only used in the CSV
            // branch's Content-Disposition header.
            m_defaultFileName = StringTable.GetString( "DEFAULT_RM_FILEPLAN_FILENAME" ) + ".csv";
            // Decoded the same way as the repository name. For example "&#9;" decodes to a tab,
            // which the CSV branch recognises when it saves the delimiter setting; without any
            // value the separator is a comma.
            m_sepChar = String.IsNullOrEmpty( m_sepChar ) ? "," : HttpUtility.HtmlDecode( m_sepChar ).Replace( '\u00A0', ' ' );
            // Placeholder 0 is the separator and placeholders 1 to 27 are the columns, each
            // followed by the separator, so a row ends with a trailing separator before the
            // newline. With a comma, a row reads "first,second,...,last,\n". The header call and
            // GetCSV each pass exactly 27 column values, so a new column needs a placeholder here
            // and a value in both calls.
            m_formatter = "{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}{0}{7}{0}{8}{0}{9}{0}{10}{0}{11}{0}{12}{0}{13}{0}{14}{0}{15}{0}{16}{0}{17}{0}{18}{0}{19}{0}{20}{0}{21}{0}{22}{0}{23}{0}{24}{0}{25}{0}{26}{0}{27}{0}\n";

            // make sure signed in users are logged in
            if ( !ConnectionManager.IsLoggedIn( m_repositoryName, Session ) )
            {
                // Runs only when the session is not yet logged in to the named repository. The
                // automatic logon happens before m_db is fetched, so the repository lookup below
                // sees the session after that logon.
                ConnectionManager uriMgr = ConnectionManager.GetConnectionManager( Session );
                uriMgr.AutoLogon( m_repositoryName, "", Request, Response );
            }

            // clear the response stream of any headers, as we are preparing our own
            Response.Clear();

            // This single repository object is used for the whole request: the global rights
            // checks, the entry lookups by id and the per-folder rights checks in both walks all
            // go through m_db.
            m_db = ConnectionManager.GetConnectionManager( Session ).GetRepositoryByName( m_repositoryName );
            // The first switch prepares the response for the chosen format and checks rights over
            // all requested ids together; per-folder checks follow later during the walk.
            switch ( m_listingType )
            {
                case LIST_CSV:
                    {
                        // The delimiter is saved in the user's settings for this repository before
                        // any output and before the export check. It is therefore stored even when
                        // the export is then refused.
                        UserSettings userSettings = ConnectionManager.GetConnectionManager( Session ).GetUserSettings( m_db );
                        // A tab separator stores "9"; every other separator, whether a comma or
                        // any other decoded string, stores "44".
                        userSettings[ "[Settings]ListExportDelimiter" ] = m_sepChar == "\t" ? "9" : "44";
                        userSettings.Update();

                        // Prepare unicode preample bytes.
                        byte[] preamble = { 0xFF, 0xFE };
                        // Charset, ContentEncoding and the preamble must agree. Text written later
                        // with Response.Write is encoded as UTF-16 through Encoding.Unicode, and
                        // the two preamble bytes written next are the little-endian byte order
                        // mark for that encoding.
                        Response.Charset = "utf-16";
                        // Buffering keeps the output in memory until the explicit Flush or End, so
                        // the headers set here go out together with the body.
                        Response.Buffer = true;
                        Response.ContentEncoding = System.Text.Encoding.Unicode;
                        Response.ContentType = "text/csv";
                        // StringUtil builds the Content-Disposition value from the localized file
                        // name and the browser capabilities of this request.
                        Response.AddHeader( "Content-Disposition", StringUtil.GetContentDispositionString( m_defaultFileName, Request.Browser ) );

                        // Write preample bytes
                        Response.BinaryWrite( preamble );

                        // The check comes after the preamble has been written. A refused export
                        // therefore still downloads as a CSV file, whose only content is the
                        // localized refusal line followed by a newline.
                        if ( !SecurityUtil.CalculateAllowExport( m_db, m_ids ) )
                        {
                            Response.Write( StringTable.GetString( "NO_EXPORT_RIGHTS_EXCEPTION" ) + "\n" );
                            Response.Flush();
                            // Ends the request once the refusal has been flushed, so no header row
                            // or data follows; the return leaves OnLoad at this point.
                            Response.End();
                            return;
                        }
                        break;
                    }
                // LIST_MY, LIST_EVERYTHING and any unknown number all produce the same printable
                // HTML. No branch in this page, in the walk or in the footer treats LIST_MY
                // differently.
                case LIST_EVERYTHING:
                case LIST_MY:
                default:
                    {
                        // The print right is checked over all requested ids before any markup. A
                        // refusal yields a minimal page that shows the localized message as both
                        // title and body, then ends the request.
                        if ( !SecurityUtil.CalculateAllowPrint( m_db, m_ids ) )
                        {
                            Response.Write( string.Format( "<html><title>{0}</title><body>{0}</body></html>",
                                StringTable.GetString( "NO_PRINT_RIGHTS_EXCEPTION" ) ) );
                            Response.End();
                            return;
                        }

                        // print the HTML header, but only for HTML
                        Response.Write( @"<html><head><title></title>
                        <STYLE type=""text/css"">
                        body, table { font-family: Arial, Sans-Serif; }
                        table { border: 1px solid #8E97B8; }
                        td, th{ border-right: 1px solid #8E97B8; border-bottom: 1px solid #8E97B8; }
                        th { background-color: #E9EBF9; }
                        .Alt{ background-color: #F3F5FF; }
                        span.CHClass { font-weight : bold; }
                        ul.NoBullet { list-style-type: none; }
                        ul.SolidCircle { list-style-type: disc; }
                        ul.Circle { list-style-type: circle; }
                        .TitleFont { font-size:120% }
                        </STYLE>
                        </head><body dir=""" + StringTable.GetString( "_DIRECTION" ) + @""" onLoad=bodyOnLoad()>");
                        // The header leaves <body> open and names bodyOnLoad as its load handler.
                        // The footer written after the walk closes the body and defines that
                        // function, so header and footer have to change together.
                        break;
                    }
            }

            // Cleared when any requested id is not an acceptable entry. The HTML footer then
            // leaves out the automatic print call, even when other ids did render.
            bool isFilePlanNotEmpty = true;
            try
            {
                // Chooses the caption for the permanent flag, which is used for the CSV header's
                // fifth column and the HTML permanent item. If reading the database option throws,
                // the catch falls back to the plain PERMANENT label instead of failing the page.
                if ( m_db.DatabaseOptions.TransferOrAccessionToNARA )
                {
                    m_permanentLabel = StringTable.GetString( "TRANSFER_ACCESSION_TO_NARA" );
                }
                else
                {
                    m_permanentLabel = StringTable.GetString( "PERMANENT" );
                }
            }
            catch ( Exception )
            {
                m_permanentLabel = StringTable.GetString( "PERMANENT" );
            }

            // Makes the CSV header row appear exactly once, just before the first accepted entry
            // is rendered. If no id is accepted, the file has no header row at all.
            bool firstFPFolder = true;

            string[] strIDs = m_ids;
            foreach ( string strID in strIDs )
            {
                // Int32.Parse throws FormatException for a piece that is not an integer, and
                // nothing in this loop catches it, so the remaining ids are not processed.
                ILFEntry selectedFolder = m_db.GetEntryByID( Int32.Parse( strID ) );
                // Accepted entries are the repository root (ID 1) and entries typed as documents
                // or folders; the render methods then treat them as LFFolder. Any other entry
                // writes a localized message into the output instead of a listing.
                if ( selectedFolder.ID == ROOT_FOLDER_ID ||
                    selectedFolder.EntryType == Entry_Type.FT_DOCUMENT || selectedFolder.EntryType == Entry_Type.FT_FOLDER )
                {
                    // The format switch repeats for each entry so that the once-only header row
                    // logic stays inside the CSV case.
                    switch ( m_listingType )
                    {
                        case LIST_CSV:
                            {
                                if ( firstFPFolder )
                                {
                                    firstFPFolder = false;
                                    // Header labels come from the string table in the same order
                                    // as the data columns GetCSV writes. The fifth column uses
                                    // m_permanentLabel, so it reads either the NARA transfer label
                                    // or PERMANENT.
                                    Response.Write( string.Format( m_formatter, m_sepChar,
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_ENTRYTYPE" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_DETAILS_PATH" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_SERIESCODE" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_SERIESDESC" ),
                                        m_permanentLabel,
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_AUTHORITY" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_FILINGDATE" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_VITALCYCLE" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_ISFROZEN" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_CUTOFFCRITERION" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_CUTOFFTYPE" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_CUTOFFPERIOD" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_CUTOFFEVENTSREQUIRED" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_CUTOFFEVENTS" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_CUTOFFDOCUMENTRELATION" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_CUTOFFLINKEDDOCUMENTACTION" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_CUTOFFLOCATION" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_RETSCHED" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_RETAINFOR" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_TRANSFERSCHED" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_FINALDISP" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_FINALLOCATION" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_RETAINMETADATA" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_ALTRETSCHED" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_ALTRETSCHEDEVENT" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_RETROACTIVESCHED" ),
                                        StringTable.GetString( "RM_EXPORT_FILEPLAN_INTERVAL" )
                                        ) );
                                }
                                // Walks this entry and its descendants, writing one CSV row per
                                // qualifying folder plus rows for its independent records.
                                RenderCSVResults( (LFFolder)selectedFolder );
                                break;
                            }
                        case LIST_EVERYTHING:
                        case LIST_MY:
                        default:
                            {
                                // Walks this entry and its descendants, writing one HTML block per
                                // qualifying folder plus blocks for its independent records.
                                RenderHTMLResults( (LFFolder)selectedFolder );
                                break;
                            }

                    }
                }
                else
                {
                    // The same plain message text is written for both formats, and the flag it
                    // clears suppresses only the HTML print call.
                    Response.Write( StringTable.GetString( "SELECTED_ENTRY_IS_NOT_A_RECORD_SERIES_FOLDER" ) );
                    isFilePlanNotEmpty = false;
                }

                try
                {
                    // Each top-level entry is disposed once its subtree has been written. A
                    // failure while disposing is swallowed, so the remaining ids are still
                    // processed.
                    selectedFolder.Dispose();
                }
                catch
                {
                }
             }

            // The closing step depends on the format: CSV only needs the buffered rows flushed,
            // while HTML needs its body closed and the load handler defined.
            switch ( m_listingType )
            {
                case LIST_CSV:
                    {
                        // Sends the buffered CSV; the Response.End below then finishes the
                        // request.
                        Response.Flush();
                        break;
                    }
                case LIST_EVERYTHING:
                case LIST_MY:
                default:
                    {
                        // print the HTML footer, but only for HTML
                        Response.Write("</body>");
                        // bodyOnLoad is the handler named in the body tag written by the header,
                        // so it is defined on every HTML path. When printing is skipped, its body
                        // is simply empty.
                        Response.Write( @"<script>function bodyOnLoad() { " );
                        if ( isFilePlanNotEmpty )
                            Response.Write( @"setTimeout(function() { window.print(); }, 100);" );
                        Response.Write( @"}</script>" );
                        Response.Write( "</html>" );
                        break;
                    }
            }

            // Ends the request so that nothing follows the file plan output, in either format.
            Response.End();
        }

        /// <summary>
        /// Renders the results as a CSV page
        /// </summary>
        /// <param name="folder">The starting point of the RM File Plan</param>
        private void RenderCSVResults( LFFolder folder )
        {
            // Each folder is checked for export rights on its own id. A refused folder, along with
            // everything beneath it, is skipped without any output.
            if ( SecurityUtil.CalculateAllowExport( m_db, new string[] { folder.ID.ToString() } ) )
            {
                // The root contributes no row of its own. Only its subfolders are walked, so
                // documents lying directly in the root are not visited.
                if ( folder.ID == ROOT_FOLDER_ID )
                {
                    foreach ( ILFEntry entry in folder.GetChildren() )
                    {
                        if ( entry.EntryType == Entry_Type.FT_FOLDER )
                        {
                            // Recursion goes down one level per call. In a root > series > record
                            // folder tree, the root call visits the series; the series writes its
                            // row and visits the record folder, which writes its row and stops.
                            RenderCSVResults( (LFFolder)entry );
                        }
                        // Every child is disposed after it is handled, whether or not it was
                        // walked. Disposal errors are swallowed, so one entry cannot stop the rest
                        // of the listing.
                        try
                        {
                            entry.Dispose();
                        }
                        catch
                        {
                        }
                    }
                }
                else if ( folder.IsRecordSeries )
                {
                    // The series row, followed by rows for its independent records, is written
                    // before any of its children. The output is therefore in depth-first
                    // pre-order.
                    Response.Write( GetCSV( folder ) );
                    foreach ( ILFEntry entry in folder.GetChildren() )
                    {
                        // Under a series, documents as well as folders are passed on as LFFolder.
                        // Whether they write anything depends on their own IsRecordSeries or
                        // IsRecordFolder value.
                        if ( entry.EntryType == Entry_Type.FT_DOCUMENT || entry.EntryType == Entry_Type.FT_FOLDER )
                        {
                            RenderCSVResults( (LFFolder)entry );
                        }
                        try
                        {
                            entry.Dispose();
                        }
                        catch
                        {
                        }
                    }
                }
                else if ( folder.IsRecordFolder )
                {
                    // A record folder is a leaf for this walk: its row is written, but its
                    // children are not visited. A folder that is neither root, series nor record
                    // folder writes nothing and is not descended into.
                    Response.Write( GetCSV( folder ) );
                }
            }
        }

        /// <summary>
        /// Renders the results as an HTML page
        /// </summary>
        /// <param name="folder">The starting point of the RM File Plan</param>
        private void RenderHTMLResults( LFFolder folder )
        {
            // Mirrors the CSV walk step for step, but checks the print right per folder and writes
            // GetHTML blocks. A change to which entries are visited belongs in both walks if the
            // two formats are to list the same folders.
            if ( SecurityUtil.CalculateAllowPrint( m_db, new string[] { folder.ID.ToString() } ) )
            {
                if ( folder.ID == ROOT_FOLDER_ID )
                {
                    foreach ( ILFEntry entry in folder.GetChildren() )
                    {
                        // At the root, only subfolders are walked, exactly as in the CSV walk.
                        if ( entry.EntryType == Entry_Type.FT_FOLDER )
                        {
                            RenderHTMLResults( (LFFolder)entry );
                        }
                        try
                        {
                            entry.Dispose();
                        }
                        catch
                        {
                        }
                    }
                }
                else if ( folder.IsRecordSeries )
                {
                    // The series block comes before its children's blocks, giving the same
                    // pre-order as the CSV rows.
                    Response.Write( GetHTML( folder ) );
                    foreach ( ILFEntry entry in folder.GetChildren() )
                    {
                        if ( entry.EntryType == Entry_Type.FT_DOCUMENT || entry.EntryType == Entry_Type.FT_FOLDER )
                        {
                            RenderHTMLResults( (LFFolder)entry );
                        }
                        try
                        {
                            // Children are disposed after handling, and disposal errors are
                            // ignored, as in the CSV walk.
                            entry.Dispose();
                        }
                        catch
                        {
                        }
                    }
                }
                else if ( folder.IsRecordFolder )
                {
                    // A record folder writes its block and ends the descent at this point.
                    Response.Write( GetHTML( folder ) );
                }
            }
        }

        /// <summary>
        /// Renders the information of the folder as a CSV string
        /// </summary>
        /// <param name="folder">The folder</param>
        /// <returns>The CSV string</returns>
        private string GetCSV( LFFolder folder )
        {
            // RMHelper builds the records-management information for the folder. The row text
            // depends only on that object and on the page fields m_repositoryName and m_sepChar.
            RMInfo rmInfo = RMHelper.GetRMInfo( folder );
            return GetCSV( rmInfo );
        }

        /// <summary>
        /// Renders the information from the rmInfo as a CSV string
        /// </summary>
        /// <param name="rmInfo">The records management information</param>
        /// <returns>The CSV string</returns>
        private string GetCSV( RMInfo rmInfo )
        {
            // An invalid info yields an empty string. The folder then has no row, and its
            // independent records are not listed either.
            if ( rmInfo.IsValid )
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // declare all the local CSV strings
                string entryType = rmInfo.EntryTypeString;
                // The repository name is concatenated directly with the entry path, with no
                // separator added between them; the HTML path item uses the same value.
                string entryPath = m_repositoryName + rmInfo.EntryPath;

                // Each column starts as either NOT_APPLICABLE or empty. The branches below
                // overwrite only the columns that apply to the folder's cutoff type, retention
                // schedule and record kind, so every other column keeps its default.
                string sSeriesCode = StringTable.GetString( "NOT_APPLICABLE" );
                string sSeriesDescription = StringTable.GetString( "NOT_APPLICABLE" );

                string permanent = string.Empty;
                string authority = string.Empty;
                string sFilingDate = string.Empty;
                string vitalCode = string.Empty;
                string frozen = string.Empty;

                string cutOffCriterionName = string.Empty;
                string cutOffType = StringTable.GetString( "NOT_APPLICABLE" );
                string cutOffPeriod = StringTable.GetString( "NOT_APPLICABLE" );
                string cutOffEventsRequired = StringTable.GetString( "NOT_APPLICABLE" );
                string cutOffEvents = StringTable.GetString( "NOT_APPLICABLE" );
                string triggerDocumentRelation = StringTable.GetString( "NOT_APPLICABLE" );
                string cutOffDispositionAction = StringTable.GetString( "NOT_APPLICABLE" );
                string cutOffLocation = StringTable.GetString( "NOT_APPLICABLE" );
                string retentionScheduleName = string.Empty;
                string retentionPeriod = string.Empty;
                string retentionEventBasedTransfer = string.Empty;
                string finalDispotion = string.Empty;
                string finalDispositionLocation = string.Empty;
                string retainMetadata = string.Empty;
                string altRetentionSchedule = string.Empty;
                string altRetentionScheduleEvent = string.Empty;
                string retroactiveSchedule = string.Empty;
                string interval = string.Empty;

                if ( rmInfo.HasCutoffCriterion )
                {
                    cutOffCriterionName = rmInfo.CutoffName;
                    // The disposition type's enum name is used as the string-table key for its
                    // localized name. Types without a case below, DispContactCutOffTime among
                    // them, fill only the name and type columns.
                    cutOffType = StringTable.GetString( rmInfo.CutoffDispositionType.ToString() );

                    switch ( rmInfo.CutoffDispositionType )
                    {
                        // External cutoffs fill the document relation, linked-document action and
                        // location columns. The action is FINAL_DISPOSITION only for DispFinal and
                        // TRANSFER for any other trigger action, and the location is filled in
                        // either case.
                        case Disposition_Type.DispExternal:
                            triggerDocumentRelation = rmInfo.CutoffTriggerDocumentRelationship;
                            cutOffDispositionAction = StringTable.GetString( ( rmInfo.CutoffTriggerAction == Disposition_Trigger_Action.DispFinal ) ? "FINAL_DISPOSITION" : "TRANSFER" );
                            {
                                if ( rmInfo.CutoffTriggerLocation == null )
                                {
                                    // A missing trigger location is shown as the any-location text
                                    // in parentheses.
                                    cutOffLocation = "(" + StringTable.GetString( "ANY_LOCATION" ) + ")";
                                }
                                else
                                {
                                    RMLocation location = rmInfo.CutoffTriggerLocation;
                                    // Location fields are joined with ";", skipping the empty
                                    // ones, but Location itself always comes first. Location ""
                                    // with Address "A" gives ";A", and Location "L" with Phone1
                                    // "P" gives "L;P".
                                    cutOffLocation = String.IsNullOrEmpty( location.Location ) ? string.Empty : location.Location;
                                    if ( !String.IsNullOrEmpty( location.Description ) ) { cutOffLocation += ";" + location.Description; }
                                    if ( !String.IsNullOrEmpty( location.Address ) ) { cutOffLocation += ";" + location.Address; }
                                    if ( !String.IsNullOrEmpty( location.Contact1 ) ) { cutOffLocation += ";" + location.Contact1; }
                                    if ( !String.IsNullOrEmpty( location.Phone1 ) ) { cutOffLocation += ";" + location.Phone1; }
                                    if ( !String.IsNullOrEmpty( location.Email1 ) ) { cutOffLocation += ";" + location.Email1; }
                                    if ( !String.IsNullOrEmpty( location.Contact2 ) ) { cutOffLocation += ";" + location.Contact2; }
                                    if ( !String.IsNullOrEmpty( location.Phone2 ) ) { cutOffLocation += ";" + location.Phone2; }
                                    if ( !String.IsNullOrEmpty( location.Email2 ) ) { cutOffLocation += ";" + location.Email2; }
                                    if ( !String.IsNullOrEmpty( location.Fax ) ) { cutOffLocation += ";" + location.Fax; }
                                }
                            }
                            break;
                        case Disposition_Type.DispEvent:
                        case Disposition_Type.DispTime:
                        case Disposition_Type.DispEventTime:
                            // Event, time and event-time cutoffs fill the period, ANY/ALL and
                            // event columns. An empty cycle description gives an empty period, and
                            // an empty event list keeps NOT_APPLICABLE.
                            cutOffPeriod = String.IsNullOrEmpty( rmInfo.CutoffCycleDescription ) ? string.Empty : rmInfo.CutoffCycleDescription;
                            cutOffEventsRequired = StringTable.GetString( rmInfo.CutoffTriggerWithAnyEvent ? "ANY" : "ALL" );
                            if ( rmInfo.CutoffCriterionEvents.Count > 0 )
                            {
                                // Events are joined with "; ", so {"Close", "Audit"} gives "Close;
                                // Audit".
                                cutOffEvents = String.Join( "; ", rmInfo.CutoffCriterionEvents.ToArray() );
                            }
                            break;
                        case Disposition_Type.DispValidSecurityCompliantTime:
                            // The interval is a month count: 1 gives the ONE_MONTH text, and any
                            // other value, including 0, is formatted into X_MONTHS_FORMATTER.
                            interval = (rmInfo.Interval == 1) ? StringTable.GetString( "ONE_MONTH" ) :
                                string.Format( StringTable.GetString( "X_MONTHS_FORMATTER" ), rmInfo.Interval );
                            break;
                        case Disposition_Type.DispContactCutOffEventTime:
                            // This case combines the interval of the previous case with the
                            // ANY/ALL and event columns of the event cases, but leaves the cutoff
                            // period column at NOT_APPLICABLE.
                            interval = (rmInfo.Interval == 1) ? StringTable.GetString( "ONE_MONTH" ) :
                                string.Format( StringTable.GetString( "X_MONTHS_FORMATTER" ), rmInfo.Interval );
                            cutOffEventsRequired = StringTable.GetString( rmInfo.CutoffTriggerWithAnyEvent ? "ANY" : "ALL" );
                            if ( rmInfo.CutoffCriterionEvents.Count > 0 )
                            {
                                cutOffEvents = String.Join( "; ", rmInfo.CutoffCriterionEvents.ToArray() );
                            }
                            break;
                    }
                }
                if ( rmInfo.HasRetentionSchedule )
                {
                    // The retention columns are filled only with a schedule. Without one, the
                    // retention, transfer, final disposition, metadata and alternate columns stay
                    // empty.
                    retentionScheduleName = string.IsNullOrEmpty( rmInfo.RetentionName ) ? string.Empty : rmInfo.RetentionName;
                    // The hold duration is given in months, with a singular or plural unit: 1
                    // gives "1 " plus MONTH_LOWER, and 12 gives "12 " plus MONTHS_LOWER.
                    retentionPeriod = rmInfo.RetentionHoldDuration.ToString() + " " +
                        StringTable.GetString( rmInfo.RetentionHoldDuration == 1 ? "MONTH_LOWER" : "MONTHS_LOWER" );

                    // All transfers go into one column. Each contributes its joined location
                    // fields, duration and instruction, then "; ".
                    if ( rmInfo.RMTransfers.Count > 0 )
                    {
                        //For every applicable RM transfer, display the nth RM transfer
                        for ( int i = 0; i < rmInfo.RMTransfers.Count; ++i )
                        {
                            RMTransfer currentTransfer = rmInfo.RMTransfers[ i ];
                            RMLocation currentTransferLocation = currentTransfer.RMLocation;

                            // Each transfer's location is joined with the same ";" rules as the
                            // cutoff location, appended after the previous transfer's "; ".
                            retentionEventBasedTransfer += String.IsNullOrEmpty( currentTransferLocation.Location ) ? string.Empty : currentTransferLocation.Location;
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Description ) ) { retentionEventBasedTransfer += ";" + currentTransferLocation.Description; }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Address ) ) { retentionEventBasedTransfer += ";" + currentTransferLocation.Address; }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Contact1 ) ) { retentionEventBasedTransfer += ";" + currentTransferLocation.Contact1; }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Phone1 ) ) { retentionEventBasedTransfer += ";" + currentTransferLocation.Phone1; }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Email1 ) ) { retentionEventBasedTransfer += ";" + currentTransferLocation.Email1; }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Contact2 ) ) { retentionEventBasedTransfer += ";" + currentTransferLocation.Contact2; }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Phone2 ) ) { retentionEventBasedTransfer += ";" + currentTransferLocation.Phone2; }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Email2 ) ) { retentionEventBasedTransfer += ";" + currentTransferLocation.Email2; }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Fax ) ) { retentionEventBasedTransfer += ";" + currentTransferLocation.Fax; }
                            // The duration follows the same singular or plural rule as the hold
                            // duration, e.g. 3 gives ", 3 " plus MONTHS_LOWER.
                            retentionEventBasedTransfer += ", " + currentTransfer.Duration + " " +
                                StringTable.GetString( currentTransfer.Duration == 1 ? "MONTH_LOWER" : "MONTHS_LOWER" );
                            // The retention instruction's enum name is the string-table key for
                            // its text.
                            retentionEventBasedTransfer += ", " + StringTable.GetString( currentTransfer.RetentionInstruction.ToString() );
                            retentionEventBasedTransfer += "; ";

                        }
                        // TrimEnd removes every trailing space and semicolon, so "L1, 3 months, X;
                        // L2, 1 month, Y; " becomes "L1, 3 months, X; L2, 1 month, Y". It also
                        // removes such characters when the last instruction text itself ends with
                        // them.
                        retentionEventBasedTransfer = retentionEventBasedTransfer.TrimEnd( " ;".ToCharArray() );
                    }
                    // The final disposition action's enum name is used as its string-table key.
                    finalDispotion = StringTable.GetString( rmInfo.FinalDispositionAction.ToString() );

                    if ( rmInfo.FinalDispositionLocation == null )
                    {
                        // Unlike the cutoff location, a missing final disposition location reads
                        // NOT_APPLICABLE rather than the any-location text.
                        finalDispositionLocation = StringTable.GetString( "NOT_APPLICABLE" );
                    }
                    else
                    {
                        RMLocation location = rmInfo.FinalDispositionLocation;
                        finalDispositionLocation = String.IsNullOrEmpty( location.Location ) ? string.Empty : location.Location;
                        if ( !String.IsNullOrEmpty( location.Description ) ) { finalDispositionLocation += ";" + location.Description; }
                        if ( !String.IsNullOrEmpty( location.Address ) ) { finalDispositionLocation += ";" + location.Address; }
                        if ( !String.IsNullOrEmpty( location.Contact1 ) ) { finalDispositionLocation += ";" + location.Contact1; }
                        if ( !String.IsNullOrEmpty( location.Phone1 ) ) { finalDispositionLocation += ";" + location.Phone1; }
                        if ( !String.IsNullOrEmpty( location.Email1 ) ) { finalDispositionLocation += ";" + location.Email1; }
                        if ( !String.IsNullOrEmpty( location.Contact2 ) ) { finalDispositionLocation += ";" + location.Contact2; }
                        if ( !String.IsNullOrEmpty( location.Phone2 ) ) { finalDispositionLocation += ";" + location.Phone2; }
                        if ( !String.IsNullOrEmpty( location.Email2 ) ) { finalDispositionLocation += ";" + location.Email2; }
                        if ( !String.IsNullOrEmpty( location.Fax ) ) { finalDispositionLocation += ";" + location.Fax; }
                    }
                    // The YES and NO answers come from the string table, as they do for the
                    // permanent and frozen columns.
                    retainMetadata = StringTable.GetString( rmInfo.KeepMetadata ? "YES" : "NO" );

                    if ( !String.IsNullOrEmpty( rmInfo.AlternateScheduleName ) )
                    {
                        altRetentionSchedule = rmInfo.AlternateScheduleName;
                        // The alternate event is filled only together with an alternate schedule
                        // name; an event without a name leaves both columns empty.
                        if ( !String.IsNullOrEmpty( rmInfo.AltTriggerEventName ) )
                        {
                            altRetentionScheduleEvent = rmInfo.AltTriggerEventName;
                        }
                    }
                }

                // The retroactive schedule is checked on its own, so it can appear even when there
                // is no retention schedule.
                if ( rmInfo.HasRetroRetentionSchedule )
                {
                    retroactiveSchedule = rmInfo.RetroScheduleName;
                }

                // render non independent record values
                if ( !rmInfo.IsIndependentRecord )
                {
                    // Independent records leave the permanent, authority, filing date, vital and
                    // frozen columns empty. Their series code and description keep NOT_APPLICABLE.
                    permanent = StringTable.GetString( rmInfo.IsPermanent ? "YES" : "NO");
                    authority = rmInfo.Authority;
                    // The vital column is "code (description)", e.g. code "VR1" with description
                    // "Yearly" gives "VR1 (Yearly)". Without a review cycle it is empty.
                    vitalCode = rmInfo.HasReviewCycle ? string.Format( "{0} ({1})", rmInfo.ReviewCycleCode, rmInfo.ReviewCycleDescription ) : string.Empty;
                    frozen = StringTable.GetString( rmInfo.IsFrozen ? "YES" : "NO" );
                    if ( ( rmInfo ).IsSeries )
                    {
                        // A series shows its code and description and NOT_APPLICABLE for the
                        // filing date. A non-series shows its filing date and keeps the series
                        // columns at NOT_APPLICABLE.
                        sSeriesCode = rmInfo.Code;
                        sSeriesDescription = rmInfo.SeriesDescription;
                        sFilingDate = StringTable.GetString( "NOT_APPLICABLE" );
                    }
                    else
                    {
                        DateTime dtFilingDate = rmInfo.FilingDate;
                        // DateTimeUtil formats the filing date as a short date string.
                        sFilingDate = DateTimeUtil.GetShortDateString( rmInfo.FilingDate );
                    }
                }

                // CSV line for the series folder
                sb.AppendFormat( m_formatter,
                    m_sepChar,
                    GetEscapedString( entryType ),
                    GetEscapedString( entryPath ),
                    GetEscapedString( sSeriesCode ),
                    GetEscapedString( sSeriesDescription ),
                    GetEscapedString( permanent ),
                    GetEscapedString( authority ),
                    GetEscapedString( sFilingDate ),
                    GetEscapedString( vitalCode ),
                    GetEscapedString( frozen ),

                    GetEscapedString( cutOffCriterionName ),
                    GetEscapedString( cutOffType ),
                    GetEscapedString( cutOffPeriod ),
                    GetEscapedString( cutOffEventsRequired ),
                    GetEscapedString( cutOffEvents ),
                    GetEscapedString( triggerDocumentRelation ),
                    GetEscapedString( cutOffDispositionAction ),
                    GetEscapedString( cutOffLocation ),
                    GetEscapedString( retentionScheduleName ),
                    GetEscapedString( retentionPeriod ),
                    GetEscapedString( retentionEventBasedTransfer ),
                    GetEscapedString( finalDispotion ),
                    GetEscapedString( finalDispositionLocation ),
                    GetEscapedString( retainMetadata ),
                    GetEscapedString( altRetentionSchedule ),
                    GetEscapedString( altRetentionScheduleEvent ),
                    GetEscapedString( retroactiveSchedule ),
                    GetEscapedString( interval ) );

                // CSV lines for child independent records
                if (rmInfo.IndependentRecords != null)
                {
                    // Each independent record is rendered by this same method, so its row follows
                    // the parent's row and its own independent records follow in turn. An invalid
                    // one adds nothing.
                    foreach ( RMInfo independentRecord in rmInfo.IndependentRecords )
                    {
                        sb.Append( GetCSV( independentRecord ) );
                    }
                }

                // The result holds the folder's row plus any independent-record rows, each ending
                // with the separator and a newline.
                return sb.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Renders the information of the folder as a HTML string
        /// </summary>
        /// <param name="folder">The folder</param>
        /// <returns>The information as an HTML string</returns>
        private string GetHTML( LFFolder folder )
        {
            // The HTML block is built from the same RMHelper information as the CSV row.
            RMInfo rmInfo = RMHelper.GetRMInfo( folder );
            return GetHTML( rmInfo );
        }

        /// <summary>
        /// Renders the information from the rmInfo as a HTML string
        /// </summary>
        /// <param name="rmInfo">The records management information</param>
        /// <returns>The information as an HTML string</returns>
        private string GetHTML( RMInfo rmInfo )
        {
            // Builds the printed block for one entry. Dynamic texts pass through
            // Server.HtmlEncode, and an invalid info yields an empty string, as in GetCSV.
            if ( rmInfo.IsValid )
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // render global values
                sb.AppendFormat( "<h2>{0}: {1}</h2>",
                    Server.HtmlEncode( StringTable.GetString( rmInfo.EntryTypeString ) ),
                    Server.HtmlEncode( rmInfo.EntryName ) );
                // The NoBullet list opened here holds every item of this entry; the closing tags
                // at the end of the method finish the block.
                sb.Append( "<ul class='NoBullet'>" );
                // The path uses the same repository-name prefix as the CSV path column.
                sb.AppendFormat( "<p><li><b>{0}</b>: {1}</li>",
                    Server.HtmlEncode( StringTable.GetString( "PATH" ) ),
                    Server.HtmlEncode( m_repositoryName + rmInfo.EntryPath ) );

                // render non independent record values
                if ( !rmInfo.IsIndependentRecord )
                {
                    // A series lists its code and description, and any other non-independent entry
                    // lists its filing date; independent records show neither.
                    if ( rmInfo.IsSeries )
                    {
                        sb.AppendFormat( "<li><b>{0}</b>: {1}</li>",
                            Server.HtmlEncode( StringTable.GetString( "CODE" ) ),
                            Server.HtmlEncode( rmInfo.Code ) );
                        sb.AppendFormat( "<li><b>{0}</b>: {1}</li>",
                            Server.HtmlEncode( StringTable.GetString( "DESCRIPTION" ) ),
                            Server.HtmlEncode( rmInfo.SeriesDescription ) );
                    }
                    else
                    {
                        DateTime dtFilingDate = rmInfo.FilingDate;
                        sb.AppendFormat( "<li><b>{0}</b>: {1}</li>",
                            Server.HtmlEncode( StringTable.GetString( "FILING_DATE" ) ),
                            Server.HtmlEncode( DateTimeUtil.GetShortDateString( rmInfo.FilingDate ) ) );
                    }
                    // The permanent caption is m_permanentLabel, so it matches the CSV header's
                    // fifth column.
                    sb.AppendFormat( "<li><b>{0}</b>: {1}</li>",
                        Server.HtmlEncode( m_permanentLabel ),
                        Server.HtmlEncode( StringTable.GetString( rmInfo.IsPermanent ? "YES" : "NO" ) ) );

                    sb.AppendFormat( "<li><b>{0}</b>: {1}</li>",
                        Server.HtmlEncode( StringTable.GetString( "AUTHORITY" ) ),
                        Server.HtmlEncode( rmInfo.Authority ) );
                    // The vital record item shows YES or NO, and the review cycle description
                    // becomes its own item only when there is a cycle. The CSV instead combines
                    // code and description in one column.
                    sb.AppendFormat( "<li><b>{0}</b>: {1}</li>",
                        Server.HtmlEncode( StringTable.GetString( "VITAL_RECORD" ) ),
                        Server.HtmlEncode( StringTable.GetString( rmInfo.HasReviewCycle ? "YES" : "NO" ) ) );
                    if ( rmInfo.HasReviewCycle )
                    {
                        sb.AppendFormat( "<li><b>{0}</b>: {1}</li>",
                            Server.HtmlEncode( StringTable.GetString( "VITAL_RECORD_REVIEW_CYCLE" ) ),
                            Server.HtmlEncode( rmInfo.ReviewCycleDescription ) );
                    }
                    sb.AppendFormat( "<li><b>{0}</b>: {1}</li></p>",
                        Server.HtmlEncode( StringTable.GetString( "FROZEN" ) ),
                        Server.HtmlEncode( StringTable.GetString( rmInfo.IsFrozen ? "YES" : "NO" ) ) );

                    // render cut-off criterion
                    if ( rmInfo.HasCutoffCriterion )
                    {
                        // An empty cutoff name or description is shown as an empty value rather
                        // than being left out.
                        sb.AppendFormat( "<p><li><b>{0}</b>: {1}</li>",
                            Server.HtmlEncode( StringTable.GetString( "CUTOFF_CRITERION" ) ),
                            Server.HtmlEncode( String.IsNullOrEmpty( rmInfo.CutoffName ) ? string.Empty : rmInfo.CutoffName ) );
                        sb.Append( "<ul class='SolidCircle'>" );
                        sb.AppendFormat( "<li>{0}: {1}</li>",
                            Server.HtmlEncode( StringTable.GetString( "DESCRIPTION" ) ),
                            Server.HtmlEncode( String.IsNullOrEmpty( rmInfo.CutoffDescription ) ? string.Empty : rmInfo.CutoffDescription ) );

                        // The first switch writes the type line. For the four event and time types
                        // with at least one event, the ANY or ALL text is appended in parentheses
                        // after the type name.
                        switch ( rmInfo.CutoffDispositionType )
                        {
                            case Disposition_Type.DispEvent:
                            case Disposition_Type.DispTime:
                            case Disposition_Type.DispEventTime:
                            case Disposition_Type.DispContactCutOffEventTime:
                                if ( rmInfo.CutoffCriterionEvents.Count > 0 )
                                {
                                    sb.AppendFormat( "<li>{0}: {1} ({2})</li>",
                                        Server.HtmlEncode( StringTable.GetString( "TYPE" ) ),
                                        Server.HtmlEncode( StringTable.GetString( rmInfo.CutoffDispositionType.ToString() ) ),
                                        Server.HtmlEncode( StringTable.GetString( rmInfo.CutoffTriggerWithAnyEvent ? "ANY" : "ALL" ) ) );
                                }
                                else
                                {
                                    sb.AppendFormat( "<li>{0}: {1}</li>",
                                        Server.HtmlEncode( StringTable.GetString( "TYPE" ) ),
                                        Server.HtmlEncode( StringTable.GetString( rmInfo.CutoffDispositionType.ToString() ) ) );
                                }
                                break;
                            case Disposition_Type.DispContactCutOffTime:
                            case Disposition_Type.DispValidSecurityCompliantTime:
                            default:
                                // DispExternal, DispContactCutOffTime,
                                // DispValidSecurityCompliantTime and any other type take this
                                // branch and show only the type name.
                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                    Server.HtmlEncode( StringTable.GetString( "TYPE" ) ),
                                    Server.HtmlEncode( StringTable.GetString( rmInfo.CutoffDispositionType.ToString() ) ) );
                                break;
                        }

                        // The second switch writes the type-specific details below the type line;
                        // types without a case here add nothing further.
                        switch ( rmInfo.CutoffDispositionType )
                        {
                            case Disposition_Type.DispExternal:
                            {
                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                        Server.HtmlEncode( StringTable.GetString( "DOCUMENT_RELATIONSHIP" ) ),
                                        Server.HtmlEncode( rmInfo.CutoffTriggerDocumentRelationship ) );

                                    // A final-disposition action shows no location item. Only the
                                    // transfer action lists the trigger location, whereas the CSV
                                    // fills the location column for both actions.
                                    if ( rmInfo.CutoffTriggerAction == Disposition_Trigger_Action.DispFinal )
                                    {
                                        sb.AppendFormat( "<li>{0}: {1}</li>",
                                            Server.HtmlEncode( StringTable.GetString( "LINKED_DOCUMENT_ACTION" ) ),
                                            Server.HtmlEncode( StringTable.GetString( "FINAL_DISPOSITION" ) ) );
                                    }
                                    else
                                    {
                                        sb.AppendFormat( "<li>{0}: {1}</li>",
                                            Server.HtmlEncode( StringTable.GetString( "LINKED_DOCUMENT_ACTION" ) ),
                                            Server.HtmlEncode( StringTable.GetString( "TRANSFER" ) ) );

                                        if ( rmInfo.CutoffTriggerLocation == null )
                                        {
                                            // A missing trigger location is shown as the
                                            // any-location text in parentheses, matching the CSV
                                            // text.
                                            sb.AppendFormat( "<li>{0}: ({1})</li>",
                                                Server.HtmlEncode( StringTable.GetString( "LOCATION" ) ),
                                                Server.HtmlEncode( StringTable.GetString( "ANY_LOCATION" ) ) );
                                        }
                                        else
                                        {
                                            RMLocation location = rmInfo.CutoffTriggerLocation;
                                            // Each location field becomes its own labelled item
                                            // and appears only when non-empty, except the Location
                                            // item, which is written even when empty.
                                            sb.AppendFormat( "<li>{0}: {1}</li>",
                                                Server.HtmlEncode( StringTable.GetString( "LOCATION" ) ),
                                                Server.HtmlEncode( String.IsNullOrEmpty( location.Location ) ? string.Empty : location.Location ) );
                                            if ( !String.IsNullOrEmpty( location.Description ) )
                                            {
                                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                                    Server.HtmlEncode( StringTable.GetString( "DESCRIPTION" ) ),
                                                    Server.HtmlEncode( location.Description ) );
                                            }
                                            if ( !String.IsNullOrEmpty( location.Address ) )
                                            {
                                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                                    Server.HtmlEncode( StringTable.GetString( "ADDRESS" ) ),
                                                    Server.HtmlEncode( location.Address ) );
                                            }
                                            if ( !String.IsNullOrEmpty( location.Contact1 ) )
                                            {
                                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                                    Server.HtmlEncode( StringTable.GetString( "CONTACT1" ) ),
                                                    Server.HtmlEncode( location.Contact1 ) );
                                            }
                                            if ( !String.IsNullOrEmpty( location.Phone1 ) )
                                            {
                                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                                    Server.HtmlEncode( StringTable.GetString( "PHONE1" ) ),
                                                    Server.HtmlEncode( location.Phone1 ) );
                                            }
                                            if ( !String.IsNullOrEmpty( location.Email1 ) )
                                            {
                                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                                    Server.HtmlEncode( StringTable.GetString( "EMAIL1" ) ),
                                                    Server.HtmlEncode( location.Email1 ) );
                                            }
                                            if ( !String.IsNullOrEmpty( location.Contact2 ) )
                                            {
                                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                                    Server.HtmlEncode( StringTable.GetString( "CONTACT2" ) ),
                                                    Server.HtmlEncode( location.Contact2 ) );
                                            }
                                            if ( !String.IsNullOrEmpty( location.Phone2 ) )
                                            {
                                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                                    Server.HtmlEncode( StringTable.GetString( "PHONE2" ) ),
                                                    Server.HtmlEncode( location.Phone2 ) );
                                            }
                                            if ( !String.IsNullOrEmpty( location.Email2 ) )
                                            {
                                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                                    Server.HtmlEncode( StringTable.GetString( "EMAIL2" ) ),
                                                    Server.HtmlEncode( location.Email2 ) );
                                            }
                                            if ( !String.IsNullOrEmpty( location.Fax ) )
                                            {
                                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                                    Server.HtmlEncode( StringTable.GetString( "FAX" ) ),
                                                    Server.HtmlEncode( location.Fax ) );
                                            }
                                        }
                                    }
                                    break;
                                }
                            case Disposition_Type.DispEvent:
                            case Disposition_Type.DispTime:
                            case Disposition_Type.DispEventTime:
                                {
                                    // The period item is skipped when empty. Empty event names are
                                    // skipped too, but the Circle list is still opened whenever
                                    // the event list has entries.
                                    if ( !String.IsNullOrEmpty( rmInfo.CutoffCycleDescription ) )
                                    {
                                        sb.AppendFormat( "<li>{0}: {1}</li>",
                                            Server.HtmlEncode( StringTable.GetString( "CUTOFF_PERIOD" ) ),
                                            Server.HtmlEncode( rmInfo.CutoffCycleDescription ) );
                                    }

                                    if ( rmInfo.CutoffCriterionEvents.Count > 0 )
                                    {
                                        sb.Append( "<ul class='Circle'>" );
                                        for ( int i = 0; i < rmInfo.CutoffCriterionEvents.Count; i++ )
                                        {
                                            string sEvent = rmInfo.CutoffCriterionEvents[ i ];
                                            if ( !String.IsNullOrEmpty( sEvent ) )
                                            {
                                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                                    Server.HtmlEncode( StringTable.GetString( "EVENT" ) ),
                                                    Server.HtmlEncode( sEvent ) );
                                            }
                                        }
                                        sb.Append( "</ul>" );
                                    }
                                    break;
                                }
                            case Disposition_Type.DispValidSecurityCompliantTime:
                                {
                                    // The interval follows the same rule as the CSV: 1 gives
                                    // ONE_MONTH, and any other count is formatted into
                                    // X_MONTHS_FORMATTER.
                                    if ( rmInfo.Interval == 1 )
                                    {
                                        sb.AppendFormat( "<li>{0}: {1}</li>",
                                            Server.HtmlEncode( StringTable.GetString( "INTERVAL" ) ),
                                            Server.HtmlEncode( StringTable.GetString( "ONE_MONTH" ) ) );
                                    }
                                    else
                                    {
                                        sb.AppendFormat( "<li>{0}: {1}</li>",
                                            Server.HtmlEncode( StringTable.GetString( "INTERVAL" ) ),
                                            Server.HtmlEncode( string.Format( StringTable.GetString( "X_MONTHS_FORMATTER" ), rmInfo.Interval ) ) );
                                    }
                                    break;
                                }
                            case Disposition_Type.DispContactCutOffEventTime:
                                {
                                    // Unlike the event types, this type shows an interval and no
                                    // cutoff period item, followed by its events when there are
                                    // any.
                                    if ( rmInfo.Interval == 1 )
                                    {
                                        sb.AppendFormat( "<li>{0}: {1}</li>",
                                            Server.HtmlEncode( StringTable.GetString( "INTERVAL" ) ),
                                            Server.HtmlEncode( StringTable.GetString( "ONE_MONTH" ) ) );
                                    }
                                    else
                                    {
                                        sb.AppendFormat( "<li>{0}: {1}</li>",
                                            Server.HtmlEncode( StringTable.GetString( "INTERVAL" ) ),
                                            Server.HtmlEncode( string.Format( StringTable.GetString( "X_MONTHS_FORMATTER" ), rmInfo.Interval ) ) );
                                    }
                                    if ( rmInfo.CutoffCriterionEvents.Count > 0 )
                                    {
                                        sb.Append( "<ul class='Circle'>" );
                                        for ( int i = 0; i < rmInfo.CutoffCriterionEvents.Count; i++ )
                                        {
                                            string sEvent = rmInfo.CutoffCriterionEvents[ i ];
                                            if ( !String.IsNullOrEmpty( sEvent ) )
                                            {
                                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                                    Server.HtmlEncode( StringTable.GetString( "EVENT" ) ),
                                                    Server.HtmlEncode( sEvent ) );
                                            }
                                        }
                                        sb.Append( "</ul>" );
                                    }
                                    break;
                                }
                        }
                        // Closes the SolidCircle list and the paragraph opened with the cutoff
                        // criterion item.
                        sb.Append( "</ul></p>" );
                    }
                    else
                    {
                        // Only non-independent entries reach this point, so the undefined cutoff
                        // line never appears for independent records.
                        sb.AppendFormat( "<p><li><b>{0}</b>: {1}</li></p>",
                            Server.HtmlEncode( StringTable.GetString( "CUTOFF_CRITERION" ) ),
                            Server.HtmlEncode( StringTable.GetString( "UNDEFINED" ) ) );
                    }
                }

                // render retention schedule values
                if ( rmInfo.HasRetentionSchedule )
                {
                    // An empty retention name or description is shown as an empty value.
                    sb.AppendFormat( "<p><li><b>{0}</b>: {1}</li>",
                        Server.HtmlEncode( StringTable.GetString( "RETENTION_SCHEDULE" ) ),
                        Server.HtmlEncode( String.IsNullOrEmpty( rmInfo.RetentionName ) ? string.Empty : rmInfo.RetentionName ) );
                    sb.Append( "<ul class='SolidCircle'>" );
                    sb.AppendFormat( "<li>{0}: {1}</li>",
                            Server.HtmlEncode( StringTable.GetString( "DESCRIPTION" ) ),
                            Server.HtmlEncode( String.IsNullOrEmpty( rmInfo.RetentionDescription ) ? string.Empty : rmInfo.RetentionDescription ) );

                    // The retain-for value uses the same singular or plural month rule as the CSV
                    // retention period.
                    sb.AppendFormat( "<li>{0}: {1}</li>",
                        Server.HtmlEncode( StringTable.GetString( "RETAIN_FOR" ) ),
                        Server.HtmlEncode( rmInfo.RetentionHoldDuration.ToString() + " " +
                        StringTable.GetString( rmInfo.RetentionHoldDuration == 1 ? "MONTH_LOWER" : "MONTHS_LOWER" ) ) );

                    //Event based children
                    if ( rmInfo.RMTransfers.Count > 0 )
                    {
                        // Each transfer gets a bold heading numbered from 1, so index 0 shows as
                        // "1", and its own Circle list of location, duration and instruction.
                        sb.Append( "<p>" );
                        //For every applicable RM transfer, display the nth RM transfer
                        for ( int i = 0; i < rmInfo.RMTransfers.Count; ++i )
                        {
                            RMTransfer currentTransfer = rmInfo.RMTransfers[ i ];
                            RMLocation currentTransferLocation = currentTransfer.RMLocation;

                            sb.AppendFormat( "<b>{0} {1}</b>", StringTable.GetString( "TRANSFER" ), (i + 1).ToString() );
                            sb.Append( "<ul class='Circle'>" );

                            // The Location item is written even when empty; the other location
                            // fields appear only when non-empty.
                            sb.AppendFormat( "<li>{0}: {1}</li>",
                                Server.HtmlEncode( StringTable.GetString( "LOCATION" ) ),
                                Server.HtmlEncode( String.IsNullOrEmpty( currentTransferLocation.Location ) ? string.Empty : currentTransferLocation.Location ) );

                            if ( !String.IsNullOrEmpty( currentTransferLocation.Description ) )
                            {
                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                    Server.HtmlEncode( StringTable.GetString( "DESCRIPTION" ) ),
                                    Server.HtmlEncode( currentTransferLocation.Description ) );
                            }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Address ) )
                            {
                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                    Server.HtmlEncode( StringTable.GetString( "ADDRESS" ) ),
                                    Server.HtmlEncode( currentTransferLocation.Address ) );
                            }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Contact1 ) )
                            {
                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                    Server.HtmlEncode( StringTable.GetString( "CONTACT1" ) ),
                                    Server.HtmlEncode( currentTransferLocation.Contact1 ) );
                            }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Phone1 ) )
                            {
                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                    Server.HtmlEncode( StringTable.GetString( "PHONE1" ) ),
                                    Server.HtmlEncode( currentTransferLocation.Phone1 ) );
                            }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Email1 ) )
                            {
                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                    Server.HtmlEncode( StringTable.GetString( "EMAIL1" ) ),
                                    Server.HtmlEncode( currentTransferLocation.Email1 ) );
                            }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Contact2 ) )
                            {
                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                    Server.HtmlEncode( StringTable.GetString( "CONTACT2" ) ),
                                    Server.HtmlEncode( currentTransferLocation.Contact2 ) );
                            }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Phone2 ) )
                            {
                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                    Server.HtmlEncode( StringTable.GetString( "PHONE2" ) ),
                                    Server.HtmlEncode( currentTransferLocation.Phone2 ) );
                            }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Email2 ) )
                            {
                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                    Server.HtmlEncode( StringTable.GetString( "EMAIL2" ) ),
                                    Server.HtmlEncode( currentTransferLocation.Email2 ) );
                            }
                            if ( !String.IsNullOrEmpty( currentTransferLocation.Fax ) )
                            {
                                sb.AppendFormat( "<li>{0}: {1}</li>",
                                    Server.HtmlEncode( StringTable.GetString( "FAX" ) ),
                                    Server.HtmlEncode( currentTransferLocation.Fax ) );
                            }

                            // The duration follows the singular or plural month rule, e.g. 3 gives
                            // "3 " plus MONTHS_LOWER.
                            sb.AppendFormat( "<li>{0}: {1}</li>",
                                Server.HtmlEncode( StringTable.GetString( "DURATION" ) ),
                                Server.HtmlEncode( currentTransfer.Duration + " " +
                                StringTable.GetString( currentTransfer.Duration == 1 ? "MONTH_LOWER" : "MONTHS_LOWER" ) ) );

                            sb.AppendFormat( "<li>{0}: {1}</li>",
                                Server.HtmlEncode( StringTable.GetString( "RETENTION_INSTRUCTION" ) ),
                                Server.HtmlEncode( StringTable.GetString( currentTransfer.RetentionInstruction.ToString() ) ) );

                            sb.Append( "</ul>" );
                        }
                        sb.Append( "</p>" );
                    }

                    // The final disposition action's enum name is its string-table key. Its
                    // details go into a Circle list that holds only the retain-metadata item when
                    // there is no location.
                    sb.AppendFormat( "<li><b>{0}</b>: {1}</li>",
                        Server.HtmlEncode( StringTable.GetString( "FINAL_DISPOSITION" ) ),
                        Server.HtmlEncode( StringTable.GetString( rmInfo.FinalDispositionAction.ToString() ) ) );
                    sb.Append( "<ul class='Circle'>" );
                    if ( rmInfo.FinalDispositionLocation != null )
                    {
                        RMLocation location = rmInfo.FinalDispositionLocation;
                        sb.AppendFormat( "<li>{0}: {1}</li>",
                            Server.HtmlEncode( StringTable.GetString( "LOCATION" ) ),
                            Server.HtmlEncode( String.IsNullOrEmpty( location.Location ) ? string.Empty : location.Location ) );
                        if ( !String.IsNullOrEmpty( location.Description ) )
                        {
                            sb.AppendFormat( "<li>{0}: {1}</li>",
                                Server.HtmlEncode( StringTable.GetString( "DESCRIPTION" ) ),
                                Server.HtmlEncode( location.Description ) );
                        }
                        if ( !String.IsNullOrEmpty( location.Address ) )
                        {
                            sb.AppendFormat( "<li>{0}: {1}</li>",
                                Server.HtmlEncode( StringTable.GetString( "ADDRESS" ) ),
                                Server.HtmlEncode( location.Address ) );
                        }
                        if ( !String.IsNullOrEmpty( location.Contact1 ) )
                        {
                            sb.AppendFormat( "<li>{0}: {1}</li>",
                                Server.HtmlEncode( StringTable.GetString( "CONTACT1" ) ),
                                Server.HtmlEncode( location.Contact1 ) );
                        }
                        if ( !String.IsNullOrEmpty( location.Phone1 ) )
                        {
                            sb.AppendFormat( "<li>{0}: {1}</li>",
                                Server.HtmlEncode( StringTable.GetString( "PHONE1" ) ),
                                Server.HtmlEncode( location.Phone1 ) );
                        }
                        if ( !String.IsNullOrEmpty( location.Email1 ) )
                        {
                            sb.AppendFormat( "<li>{0}: {1}</li>",
                                Server.HtmlEncode( StringTable.GetString( "EMAIL1" ) ),
                                Server.HtmlEncode( location.Email1 ) );
                        }
                        if ( !String.IsNullOrEmpty( location.Contact2 ) )
                        {
                            sb.AppendFormat( "<li>{0}: {1}</li>",
                                Server.HtmlEncode( StringTable.GetString( "CONTACT2" ) ),
                                Server.HtmlEncode( location.Contact2 ) );
                        }
                        if ( !String.IsNullOrEmpty( location.Phone2 ) )
                        {
                            sb.AppendFormat( "<li>{0}: {1}</li>",
                                Server.HtmlEncode( StringTable.GetString( "PHONE2" ) ),
                                Server.HtmlEncode( location.Phone2 ) );
                        }
                        if ( !String.IsNullOrEmpty( location.Email2 ) )
                        {
                            sb.AppendFormat( "<li>{0}: {1}</li>",
                                Server.HtmlEncode( StringTable.GetString( "EMAIL2" ) ),
                                Server.HtmlEncode( location.Email2 ) );
                        }
                        if ( !String.IsNullOrEmpty( location.Fax ) )
                        {
                            sb.AppendFormat( "<li>{0}: {1}</li>",
                                Server.HtmlEncode( StringTable.GetString( "FAX" ) ),
                                Server.HtmlEncode( location.Fax ) );
                        }
                    }

                    sb.AppendFormat( "<li>{0}: {1}</li>",
                        Server.HtmlEncode( StringTable.GetString( "RETAIN_METADATA" ) ),
                        Server.HtmlEncode( StringTable.GetString( rmInfo.KeepMetadata ? "YES" : "NO" ) ) );
                    // Closes the final disposition Circle list and a paragraph.
                    sb.Append( "</ul></p>" );

                    // A missing alternate trigger event is shown as UNDEFINED, whereas the CSV
                    // leaves that column empty.
                    if ( !String.IsNullOrEmpty( rmInfo.AlternateScheduleName ) )
                    {
                        sb.AppendFormat( "<li>{0}: {1}</li>",
                            Server.HtmlEncode( StringTable.GetString( "ALTERNATE_RETENTION_SCHEDULE" ) ),
                            Server.HtmlEncode( rmInfo.AlternateScheduleName ) );
                        sb.AppendFormat( "<li>{0}: {1}</li>",
                            Server.HtmlEncode( StringTable.GetString( "ALTERNATE_RETENTION_SCHEDULE_EVENT" ) ),
                            Server.HtmlEncode( String.IsNullOrEmpty( rmInfo.AltTriggerEventName ) ? StringTable.GetString( "UNDEFINED" ) : rmInfo.AltTriggerEventName ) );
                    }
                }
                // render retention schedule not defined
                else
                {
                    // Entries without a retention schedule, independent records included, get an
                    // explicit UNDEFINED line.
                    sb.AppendFormat( "<p><li><b>{0}</b>: {1}</li></p>",
                        Server.HtmlEncode( StringTable.GetString( "RETENTION_SCHEDULE" ) ),
                        Server.HtmlEncode( StringTable.GetString( "UNDEFINED" ) ) );
                }

                // retroactive insert
                if ( rmInfo.HasRetroRetentionSchedule )
                {
                    // The retroactive schedule is listed whether or not a retention schedule
                    // exists, as in the CSV.
                    sb.AppendFormat( "<li>{0}: {1}</li>",
                        Server.HtmlEncode( StringTable.GetString( "RETROACTIVE_RETENTION_SCHEDULE" ) ),
                        Server.HtmlEncode( rmInfo.RetroScheduleName ) );
                }

                // The two closing list tags end this entry's block before its independent records
                // are appended. Each independent record then starts with its own heading and list.
                sb.Append( "</ul>" );

                // close the series list
                sb.Append( "</ul>" );

                // process each independent record
                if ( rmInfo.IndependentRecords != null )
                {
                    // Independent records are rendered recursively by this same method and appear
                    // after the parent's block; invalid ones add nothing.
                    foreach ( RMInfo independentRecord in rmInfo.IndependentRecords )
                    {
                        sb.Append( GetHTML( independentRecord ) );
                    }
                }

                return sb.ToString();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Escapes the input string based on the separation character
        /// </summary>
        /// <param name="strSource">The source string</param>
        /// <returns>The escaped string</returns>
        private string GetEscapedString( string strSource )
        {
            // this quotes strings holding the separator, quotes or line breaks
            if ( strSource != null && ( strSource.IndexOf( m_sepChar ) != -1 || strSource.IndexOfAny( "\"\r\n".ToCharArray() ) != -1 ) )
            {
                // Quotes are doubled before the value is wrapped. With separator ",", the value
                // Say "hi", now becomes "Say ""hi"", now".
                strSource = strSource.Replace( "\"", "\"\"" );
                strSource = "\"" + strSource + "\"";
            }
            // A value without the separator, a quote or a line break is returned unchanged. Null
            // is returned as null, which AppendFormat writes as an empty column. The separator is
            // matched as a whole string, so a multi-character separator triggers quoting only when
            // the whole sequence appears.
            return strSource;
        }

        // Listing types and the repository root
        private const int LIST_MY = 0;
        /// <summary>
        /// The "t" value for the full HTML listing; this page handles it exactly like LIST_MY and
        /// like any unknown value.
        /// </summary>
        private const int LIST_EVERYTHING = 1;
        /// <summary>
        /// The "t" value that selects the UTF-16 CSV download; it is the only value that changes
        /// the output format.
        /// </summary>
        private const int LIST_CSV = 2;
        /// <summary>
        /// Id of the repository root. The root is accepted even when its entry type is not a
        /// document or folder, gets no row of its own, and only its subfolders are walked.
        /// </summary>
        private const int ROOT_FOLDER_ID = 1;

        // Private member vars
        private string m_repositoryName;
        /// <summary>
        /// Localized name plus ".csv", set in OnLoad and used only for the CSV Content-Disposition
        /// header.
        /// </summary>
        private string m_defaultFileName = String.Empty;
        /// <summary>
        /// Parsed from "t"; it selects the format in the prepare, walk and closing switches of
        /// OnLoad.
        /// </summary>
        private int m_listingType;
        /// <summary>
        /// Either the NARA transfer label or PERMANENT. It is set before the walk and used for the
        /// CSV header and the HTML permanent item.
        /// </summary>
        private string m_permanentLabel = "";
        /// <summary>
        /// The decoded separator, a comma by default. It fills placeholder 0 of m_formatter and
        /// decides quoting in GetEscapedString.
        /// </summary>
        private string m_sepChar = string.Empty;
        /// <summary>
        /// Row template with 27 columns, each followed by the separator; it is shared by the header
        /// row and the data rows.
        /// </summary>
        private string m_formatter = string.Empty;
        /// <summary>
        /// Repository handle fetched once per request in OnLoad and used by the rights checks and
        /// entry lookups of both walks.
        /// </summary>
        private LFSO91Lib.LFDatabase m_db;
        /// <summary>
        /// Raw id strings from "i". They are passed whole to the global rights checks and parsed
        /// one by one in the walk loop.
        /// </summary>
        private string[] m_ids = new string[]{};

        // Protected control members
        protected System.Web.UI.HtmlControls.HtmlForm form1;
	}
}
