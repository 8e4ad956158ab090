/*
 * Lists the repository's unfinished long operations for display and cancels selected ones, both
 * through the session of the connection given at construction. GetLongOperations matches each
 * operation to the session that started it using a dictionary built from the session enumeration.
 * It formats the operation's start time in the session locale and refreshes the operation before
 * reading its percentage. Cancel looks each operation up by its GUID string, cancels it and closes
 * it, ignoring errors from the close.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using Obnevio.RepositoryAccess;

using WebAdminUtil;
using WebAdminResources;

namespace RepAccessInterface
{
    /// <summary>
    /// This class handles the long operations of a repository for Web Admin
    /// </summary>
    [Serializable()]
    class LongOperationHandler : ILongOperation
    {
        private RepositoryConnection m_repConn;

        internal LongOperationHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        /// <summary>
        /// Get all the long operations.
        /// </summary>
        /// <returns>All of the long operations</returns>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public WebLongOperation[] GetLongOperations()
        {
            List<WebLongOperation> webLongOperations = new List<WebLongOperation>();

            LongOperationReader operationsReader = Repository.EnumLongOperations(m_repConn.Session);
            
            SessionInfoReader sessionReader = Repository.EnumSessions(m_repConn.Session);
            // Keyed by session id so each operation's user name is found with one lookup;
            // Dictionary.Add throws if the enumeration returns the same id twice.
            Dictionary<int, SessionInfo> sessionDict = new Dictionary<int, SessionInfo>();
            foreach (SessionInfo session in sessionReader)
            {
                sessionDict.Add(session.SessionId, session);
            }

            SessionLocale sessionLocale = m_repConn.Session.GetSessionLocale();
            int locale = m_repConn.Session.GetDatabaseLCID();

            foreach(LongOperation operation in operationsReader)
            {
                if (!operation.IsCompleted)
                {
                    WebLongOperation webOperation = new WebLongOperation();
                    // These four tree operations report "@" as the account name instead of a
                    // session user name.
                    if (operation.Type== OperationType.DTREE_DELETE
                        || operation.Type== OperationType.DTREE_DEMOTE
                        || operation.Type== OperationType.DTREE_MOVE
                        || operation.Type== OperationType.DTREE_PROMOTE)
                    {
                        webOperation.AccountName = "@";
                    }
                    else
                    {
                        // The indexer throws KeyNotFoundException when the operation's session is
                        // not among the enumerated sessions.
                        webOperation.AccountName = sessionDict[operation.Session.SessionId].UserName;
                    }
                    // The cast keeps the numeric value, so the displayed type depends on
                    // WebOperationType using the same numbers as OperationType.
                    webOperation.OperationType = (WebOperationType)operation.Type;
                    // The display text uses the start time converted to local time and formatted
                    // with the database LCID, while Ticks keeps the unconverted OperationBegan
                    // value.
                    webOperation.StartedTime = new WebDateTime()
                    {
                        LocaleFormatedTicks = sessionLocale.Format(sessionLocale.ToLocalTime(operation.OperationBegan), WebAdminResources.Properties.Resources.STR_ADDN_DT_FORMAT, locale, LocaleFormat.DateTime),
                        Ticks = operation.OperationBegan.Ticks
                    };
                    // Refresh runs before PercentComplete is read, so the percentage comes from
                    // the reloaded operation.
                    operation.Refresh();
                    webOperation.CompletedPercent = operation.PercentComplete;
                    webOperation.ID = operation.Id.ToString();
                    webLongOperations.Add(webOperation);
                }
            }

            return webLongOperations.ToArray();
        }

        /// <summary>
        /// Cancel the long operations.
        /// </summary>
        /// <param name="ids">Ids of the long operations.</param>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public void Cancel(string[] ids)
        {
            foreach(string id in ids)
            {
                // new Guid throws FormatException for an id that is not a GUID string. An
                // exception from Get or Cancel stops the loop, leaving later ids unprocessed.
                LongOperation operation = LongOperation.Get(new Guid(id), m_repConn.Session);
                operation.Cancel();
                // user may be operating on the same volume or backup device, so ignore closing error.
                try
                {
                    operation.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
