/*
 * Starts a business process workflow on a repository entry from a posted form. It reads the
 * repository name, process ID and entry ID from the query string and loads the process's starting
 * instructions. It then hands over every posted form field, with the initiator's and the entry's
 * details. Any failure is caught and reported through ErrorMessage rather than propagated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.Workflow.BusinessProcess;
using Obnevio.WebAccess.Common.Util;
using System.Web.Script.Serialization;

namespace Obnevio.WebAccess
{
    public partial class BPFormProcessor : System.Web.UI.Page
    {
        protected string ErrorMessage { get; set; }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // "0" marks success; only the catch below replaces it.
            ErrorMessage = "0";
            try
            {
                string repoName = Request.QueryString["repoName"];
                // Int32.Parse throws on a missing or non-numeric value, which lands in the catch
                // below.
                int bpID = Int32.Parse( Request.QueryString["bpid"] );
                int entryID = Int32.Parse( Request.QueryString["entryId"] );
                WebAccessSession session = WebAccessSession.GetSessionObject();
                Common.Repository rep = session.ConnectionManager.GetRepositoryByNameEx( repoName );
                LFSO91Lib.LFDatabase db = rep.DB;
                LFSO91Lib.LFConnection conn = rep.Conn;
                LFSO91Lib.LFBusinessProcessDatabase bpDB = db.GetBusinessProcessDatabase() as LFSO91Lib.LFBusinessProcessDatabase;
                LFSO91Lib.LFBusinessProcess lfbp = bpDB.LookupProcessByID( bpID );
                StartingInstructionsDocument instructions = new StartingInstructionsDocument();
                instructions.LoadXml( lfbp.StartInstructions );
                List<string> keys = new List<string>();
                List<object> values = new List<object>();
                // Keys and values go into parallel lists, so index i of one pairs with index i of
                // the other when passed to StartWorkflow.
                for ( int i = 0; i < Request.Form.Count; i++ )
                {
                    keys.Add( Request.Form.GetKey( i ) );
                    values.Add( Request.Form.Get( i ) );
                }
                LFSO91Lib.LFEntry entry = db.GetEntryByID( entryID ) as LFSO91Lib.LFEntry;
                instructions.StartWorkflow( new StartingWorkflowInformation()
                {
                    EntryID = entryID,
                    BusinessProcessId = bpID,
                    InitiatorSID = conn.SID,
                    InitiatorName = conn.UserName,
                    ObnevioRepository = repoName,
                    ObnevioServer = rep.Server.Name,
                    ObnevioRepositoryGuid = db.GUID,
                    EntryGuid = entry.EntryGUID,
                    FullPath = entry.FullPath
                }, keys.ToArray(), values.ToArray() );
            }
            catch ( Exception ex )
            {
                // Serializing the message yields a quoted, escaped script string literal, so any
                // error value differs from the bare "0" success value.
                ErrorMessage = new JavaScriptSerializer().Serialize( ErrorHandler.Standardize( ex ).Message );
            }
        }
    }
}
