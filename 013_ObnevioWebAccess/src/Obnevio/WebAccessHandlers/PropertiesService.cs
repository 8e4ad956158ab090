/*
 * Serves property requests for a repository entry: page info for a document range, checking
 * whether a trustee name resolves, and saving a set of property changes. Trustee resolution first
 * looks the name up directly. Only when that throws a COM error and the name contains a backslash
 * does it retry the name as a domain account; IsValidTrusteeName and GetUserByName share this
 * pattern. SavePropertyChanges applies each recognized key to the entry and commits with one
 * Update call. Each web method converts thrown exceptions through ErrorHandler.Standardize.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using LFSO91Lib;
using System.Web;
using System.Web.Services;
using Obnevio.WebAccess.Resources;
using System.Web.SessionState;
using System.Runtime.InteropServices;

namespace Obnevio.WebAccessHandlers
{
    public class PropertiesService : BaseWAIHttpHandler, IReadOnlySessionState, IRequiresSessionState
    {
        /// <summary>
        /// Gets the page info listing for a document in a repository
        /// </summary>
        /// <param name="repoName">The repository name</param>
        /// <param name="documentId">The document ID</param>
        /// <param name="start">The start of the range</param>
        /// <param name="end">The end of the range</param>
        /// <returns>A page info listing of a range in a document</returns>
        [WAWebMethod]
        public PageInfoListingDatum GetPageInfo(string repoName, int documentId, int start, int end)
        {
            try
            {
                // Start and end are passed to Listings unchanged.
                PageInfoListingDatum p = Listings.GetPageInfoListing(context.Session, repoName, documentId, start, end);

                return p;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public bool IsValidTrusteeName(string repoName, string trusteeName)
        {
            try
            {
                bool is_valid = false;
                ConnectionManager cm = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
                LFDatabase db = cm.GetRepositoryByName(repoName);
                try
                {
                    // A non-null trustee found by name makes the name valid; a null result leaves
                    // it false.
                    if (db.GetTrusteeByName(trusteeName) != null)
                    {
                        is_valid = true;
                    }

                }
                catch (COMException e)
                {
                    // A backslash is taken to mean a domain account name, so the domain lookup is
                    // tried. If that also fails, the original COM exception is rethrown rather
                    // than the second one.
                    if (trusteeName.Contains("\\"))
                    {
                        try
                        {
                            if (db.LookupDomainAccount(trusteeName) != null)
                            {
                                is_valid = true;
                            }
                        }
                        catch (Exception)
                        {
                            throw e;
                        }
                    }
                    else
                    {
                        // Names without a backslash have no fallback, so the lookup error
                        // propagates.
                        throw e;
                    }

                }
                return is_valid;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        [WAWebMethod]
        public string SavePropertyChanges(string repoName, int entryId, Dictionary<string, object> changes)
        {
            try
            {
                StringBuilder errors = new StringBuilder();
                ConnectionManager cm = ConnectionManager.GetConnectionManager(HttpContext.Current.Session);
                LFDatabase db = cm.GetRepositoryByName(repoName);
                // Cast to ILFEntry so that owner, classification level and Update work for both
                // documents and folders.
                var entry = (ILFEntry)db.GetEntryByID(entryId);

                ILFFolder folder = null;
                // Keys not matched by a case are ignored. folFilterExp and autoVersionSubfols have
                // no case of their own; they are read only as companions of folFilterInherit and
                // autoVersion.
                foreach (KeyValuePair<string, object> pair in changes)
                {
                    switch (pair.Key)
                    {
                        case "owner":
                            entry.Owner = GetUserByName(db, pair.Value as string);
                            break;

                        case "folDefVolume":
                            // This is a hard cast: a folder-only key sent for a document throws
                            // InvalidCastException and aborts the whole save before Update.
                            folder = (ILFFolder)entry;
                            var vName = pair.Value as string;
                            // An empty or null volume name clears the default volume.
                            folder.DefaultVolume = String.IsNullOrEmpty(vName) ? null : db.GetVolumeByName(vName);
                            break;

                        case "folFilterInherit":
                            folder = (ILFFolder)entry;
                            // Turning inheritance on keeps the current expression. Turning it off
                            // requires folFilterExp in the same request; otherwise the dictionary
                            // lookup throws KeyNotFoundException.
                            if ((bool)pair.Value)
                            {
                                folder.SetFilterExpression((bool)pair.Value, folder.FilterExpression);
                            }
                            else
                            {
                                folder.SetFilterExpression((bool)pair.Value, (string)changes["folFilterExp"]);
                            }
                            break;

                        case "autoVersion":
                            // autoVersionSubfols must also be present. A non-empty result array
                            // means some subfolders could not be changed for lack of metadata
                            // rights; the message is appended and saving continues.
                            int[] autoVersionResponse = VersioningManager.ApplyAutoVersionSetting(entry as ILFFolder, (bool)pair.Value, (bool)changes["autoVersionSubfols"]);
                            if (autoVersionResponse.Length > 0)
                            {
                                errors.Append(StringTable.GetString("ERROR_NO_METADATA_RIGHTS_FOR_SUBFOLDERS"));
                            }
                            break;

                        case "classLevel":
                            // Convert.ToInt32 accepts a boxed number or a numeric string, so both
                            // "3" and 3 set level 3.
                            int level = Convert.ToInt32(pair.Value);
                            entry.ClassificationLevel = level;
                            break;

                    }
                }

                // A single Update commits all entry property changes made in the loop.
                entry.Update();
                // An empty string means no errors.
                return errors.ToString();
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// Resolves the new owner with the same name-then-domain-account fallback as
        /// IsValidTrusteeName. Here, though, a failing domain lookup propagates its own exception.
        /// </summary>
        private ILFSecurableTrustee GetUserByName(LFDatabase db, string trusteeName)
        {
            try
            {
                ILFSecurableTrustee u = null;
                try
                {
                    u = (ILFSecurableTrustee)db.GetTrusteeByName(trusteeName);
                }
                catch (COMException e)
                {
                    if (trusteeName.Contains("\\"))
                    {
                        u = (ILFSecurableTrustee)db.LookupDomainAccount(trusteeName);
                    }
                    else
                    {
                        throw e;
                    }
                }

                return u;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }
    }
}
