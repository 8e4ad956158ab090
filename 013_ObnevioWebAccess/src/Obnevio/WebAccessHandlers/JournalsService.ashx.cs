/*
 * Returns an entry's journal records to the client, each as an ID, a timestamp and an HTML string.
 * GetJournals gets the repository from the session, asks the session's journals manager for the
 * records and renders each one through RenderJournalEntry, which sanitizes HTML bodies and encodes
 * all others.
 */
using System;
using System.Web.SessionState;
using System.Web.Script.Serialization;
using System.Collections.Generic;

using Web.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;

namespace Obnevio.WebAccessHandlers
{
    public class JournalInfo
    {
        public JournalInfo()
        {
        }

        public long ID { get; set; }
        public DateTime Timestamp { get; set; }
        public string HTML { get; set; }
    }
    public class JournalsService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        [WAWebMethod]
        public JournalInfo[] GetJournals(String repository, int id, bool refresh, String keyword)
        {
            try
            {
                WebAccessSession session = WebAccessSession.GetSessionObject(context.Session);
                LFDatabase db = session.ConnectionManager.GetRepositoryByName(repository);
                JournalEntry[] jes = session.JournalsManager.GetJournal(db, id, refresh, keyword, context.Server);

                List<JournalInfo> ret = new List<JournalInfo>();
                foreach (JournalEntry je in jes)
                {
                    // Results keep the order in which the journals manager returned them.
                    ret.Add(new JournalInfo { ID = je.ID, Timestamp = je.Timestamp, HTML = RenderJournalEntry(je) });
                }

                return ret.ToArray();
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
            
        }

        private string RenderJournalEntry(JournalEntry je)
        {
            // schema = body part of a journal. read from Text field of COM object.
            if (je.Schema.StartsWith("Content-Type: text/html;"))
            {
                // A body whose schema starts with the HTML content-type header keeps its markup
                // but is passed through the sanitizer first.
                return new HtmlSanitizer().Sanitize(je.Text);
            }
            else
            {
                // Any other schema is treated as plain text, so "<b>" is shown literally as
                // "&lt;b&gt;" rather than as markup.
                return System.Web.HttpUtility.HtmlEncode(je.Text);
            }
        }
    }
}
