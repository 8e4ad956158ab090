using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;

using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using LFSO91Lib;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// Clipboard web methods; each call delegates to the session's clipboard manager for the named
    /// repository, and any failure is rethrown in the standard error form.
    /// </summary>
    public class ClipboardService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        /// <summary>
        /// Set the source clipboard.
        /// </summary>
        /// <param name="repoName">Name of the repository</param>
        /// <param name="command">Command for which the clipboard is being set</param>
        /// <param name="srcObj">Clipboard object being set</param>
        /// <returns>true iff successful</returns>
        [WAWebMethodAttribute]
        public bool SetClipboard(string repoName, string command, object srcObj)
        {
            try
            {
                // Uses the current request's session rather than this handler's context.
                WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
                sessionObject.ClipboardManager.SetClipboard(repoName, command, srcObj);
                return true;
            }
            catch (Exception exc)
            {
                throw Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Set the target clipboard.
        /// </summary>
        /// <param name="repoName">Name of the repository</param>
        /// <param name="command">Command for which the clipboard is being set</param>
        /// <param name="tgtObj">Clipboard object being set</param>
        [WAWebMethodAttribute]
        public SetClipboardTargetResponse SetClipboardTarget(string repoName, string command, object tgtObj)
        {
            try
            {
                WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
                return sessionObject.ClipboardManager.SetClipboardTarget(repoName, command, tgtObj);
            }
            catch (Exception exc)
            {
                throw Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Get the clipboard
        /// </summary>
        /// <param name="repoName">Name of the repository</param>
        [WAWebMethodAttribute]
        public ClipboardContents GetClipboard(String repoName)
        {
            try
            {
                Obnevio.WebAccess.Common.Util.WebAccessSession sessionObject = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                return sessionObject.ClipboardManager.GetClipboard(repoName);
            }
            catch (Exception exc)
            {
                throw Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Execute the clipboard command
        /// </summary>
        /// <param name="repoName">Name of the repository</param>
        /// <param name="cmdParams">cmd information</param>
        [WAWebMethodAttribute]
        public bool ExecuteClipboardCommand(string repoName, object cmdParams)
        {
            try
            {
                Obnevio.WebAccess.Common.Util.WebAccessSession sessionObject = Obnevio.WebAccess.Common.Util.WebAccessSession.GetSessionObject();
                // The current request's session is passed so the clipboard operation can reach it
                // after this call returns.
                sessionObject.ClipboardManager.StartClipboardOperation(repoName, cmdParams, System.Web.HttpContext.Current.Session);
                return true;
            }
            catch (Exception exc)
            {
                throw Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Get the clipboard status
        /// </summary>
        /// <param name="repoName">repository name</param>
        [WAWebMethodAttribute]
        public ClipboardStatus GetClipboardStatus(String repoName)
        {
            try
            {
                WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
                return sessionObject.ClipboardManager.GetClipboardStatus(repoName);
            }
            catch (Exception exc)
            {
                throw Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Cancel the clipboard operation
        /// </summary>
        /// <param name="repoName">repository name</param>
        [WAWebMethodAttribute]
        public ClipboardStatus CancelClipboardOperation(String repoName)
        {
            try
            {
                WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
                return sessionObject.ClipboardManager.CancelClipboardOperation(repoName);
            }
            catch (Exception exc)
            {
                throw Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Clear clipboard contents and status object
        /// </summary>
        /// <param name="repoName">repository name</param>
        /// <returns>true</returns>
        [WAWebMethodAttribute]
        public bool ClearClipboard(String repoName)
        {
            try
            {
                WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
                sessionObject.ClipboardManager.ClearClipboard(repoName);
                return true;
            }
            catch (Exception exc)
            {
                throw Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }

        /// <summary>
        /// Returns a dictionary based on the message
        /// CopyACLs is returned for copy overwrite messages
        /// tgtPage is returned for add page messages
        /// </summary>
        /// <param name="repoName">repository name</param>
        [WAWebMethodAttribute]
        public Dictionary<string, object> ClipboardConfirm(string repoName)
        {
            try
            {
                Dictionary<string, object> ret = new Dictionary<string, object>();
                //
                // Lookup the clipboard confirmation prompt message.
                //
                WebAccessSession sessionObject = WebAccessSession.GetSessionObject();
                ClipboardPromptMessage promptMessageObject = sessionObject.ClipboardManager.GetClipboardPromptMessageObject(repoName);
                // Only overwrite confirmations and paste prompts are answered; every other message
                // type becomes an error carrying the prompt text.
                switch (promptMessageObject.MessageType)
                {
                    case ClipboardMsgType.SimpleOverwriteConfirmation:
                        //
                        // This is a clipboard confirmation message for "copy/move overwrite solution" -- SimpleOverwriteConfirmation.
                        // This handler doesn't support solution, so just tell the browser whether to copy over ACL.
                        //
                        LFSO91Lib.LFDatabase db = sessionObject.ConnectionManager.GetRepositoryByName(repoName);
                        UserSettings userSettings = sessionObject.ConnectionManager.GetUserSettings(db);
                        // ACLs are copied unless the CopyACLs user setting is exactly "6"; a
                        // missing setting therefore means copy.
                        ret.Add("CopyACLs", !string.Equals(userSettings["[SETTINGS]CopyACLs"], "6"));
                        break;
                    case ClipboardMsgType.PasteOperation:
                        //
                        // This is a clipboard confirmation message for "add page" operation -- PasteOperation.
                        // If the target clipboard item is an entry, we need find out the target page number so that we can paste pages after the last existing page.
                        //
                        db = sessionObject.ConnectionManager.GetRepositoryByName(repoName);
                        ClipboardTarget tgtClipbrd = sessionObject.ClipboardManager.GetClipboardTarget(repoName);
                        // A target that is neither an entry nor a page returns an empty dictionary
                        // without tgtPage.
                        if (tgtClipbrd.item is EntryClipboardEntry)
                        {
                            //
                            // Target clipboard is a entry. The page being added should be inserted after the last existing page.
                            //
                            EntryClipboardEntry entryClipboardEntry = (EntryClipboardEntry)tgtClipbrd.item;
                            ILFDocument tgtDoc = (ILFDocument)sessionObject.OpenEntries.OpenEntry(repoName, entryClipboardEntry.EntryId, OpenOption.Default, Obnevio.WebAccess.Common.Util.ShortcutOption.Semantic);
                            // For example, a target with 5 pages gives tgtPage 6, so pasted pages
                            // go after the last page.
                            ret.Add("tgtPage", tgtDoc.Pages.Count + 1);
                        }
                        else if (tgtClipbrd.item is PageClipboardEntry)
                        {
                            //
                            // Target clipboard is a page. The pages that have been cut/copied
                            // should be inserted right after the specified page.
                            //
                            PageClipboardEntry pageClipboardEntry = (PageClipboardEntry)tgtClipbrd.item;
                            // For example, a target page id of 2 gives tgtPage 3, so pasted pages
                            // go right after it.
                            ret.Add("tgtPage", pageClipboardEntry.pageid + 1);
                        }
                        break;
                    case ClipboardMsgType.ErrorMessage:
                    default:
                        //
                        // There are two results we expect here: a/ "copy/move overwrite solution" -- SimpleOverwriteConfirmation; b/ "add page option" -- PasteOperation.
                        // Unexpected result will be throwed as error here.
                        // Or there is error thrown ErrorMessage will be returned here.
                        //
                        throw new NotSupportedException(promptMessageObject.Message);
                }
                return ret;
            }
            catch (Exception exc)
            {
                throw Obnevio.WebAccess.Common.Util.ErrorHandler.Standardize(exc);
            }
        }
    }

}
