/*
 * Exposes the session's UndoManager as web methods for recording events, undo, redo and history
 * checks, most of them by repository name. Each method fetches the current WebAccessSession,
 * delegates one or a few calls to the manager and rethrows any exception through
 * ErrorHandler.Standardize. Undo and redo return a RetValues that bundles the success flag with
 * the description and folders of the last action. Both values are read from the manager after the
 * command has run.
 */
using System;
using System.Web.SessionState;
using Obnevio.WebAccess;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccessHandlers
{
    public class UndoService : BaseWAIHttpHandler, IReadOnlySessionState
    {
        [WAWebMethod]
        public bool AddEvent(string repoName, string myevent, object srcObj)
        {
            try
            {
                WebAccessSession wasSession = WebAccessSession.GetSessionObject();
                // Events are recorded through the UndoManager;
                // the call always returns true unless it throws.
                wasSession.UndoManager.AddEvent(repoName, myevent, srcObj);
                return true;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public RetValues ExecuteUndoCommand(string repoName)
        {
            try
            {
                // RetValues lets one request carry the success flag, the message and the folders
                // back to the client.
                RetValues rval = new RetValues();
                WebAccessSession wasSession = WebAccessSession.GetSessionObject();
                rval.success = wasSession.UndoManager.ExecuteUndoCommand(repoName);
                // The description and folders are read after ExecuteUndoCommand and are taken from
                // the manager without passing repoName.
                rval.message = wasSession.UndoManager.GetDescriptionOfLastAction();
                rval.folders = wasSession.UndoManager.GetFoldersOfLastAction();
                return rval;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public RetValues ExecuteRedoCommand(string repoName)
        {
            try
            {
                RetValues rval = new RetValues();
                WebAccessSession wasSession = WebAccessSession.GetSessionObject();
                rval.success = wasSession.UndoManager.ExecuteRedoCommand(repoName);
                // As in undo, the message and folders are read after the redo has run.
                rval.message = wasSession.UndoManager.GetDescriptionOfLastAction();
                rval.folders = wasSession.UndoManager.GetFoldersOfLastAction();
                return rval;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public string GetDescriptionOfLastAction(string repoName)
        {
            try
            {
                WebAccessSession wasSession = WebAccessSession.GetSessionObject();
                return wasSession.UndoManager.GetDescriptionOfLastAction();
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool HasEvents(string repoName)
        {
            try
            {
                WebAccessSession wasSession = WebAccessSession.GetSessionObject();
                // The manager's answer for this repository is returned unchanged.
                return wasSession.UndoManager.HasEvents(repoName);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public void ClearEvents(string repoName)
        {
            try
            {
                WebAccessSession wasSession = WebAccessSession.GetSessionObject();
                wasSession.UndoManager.ClearEvents(repoName);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool IsConfirmationNeeded(string repoName, bool undo)
        {
            try
            {
                WebAccessSession wasSession = WebAccessSession.GetSessionObject();
                // Both repoName and the undo flag are passed to the manager unchanged.
                return wasSession.UndoManager.IsConfirmationNeeded(repoName, undo);
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }
    }
}
