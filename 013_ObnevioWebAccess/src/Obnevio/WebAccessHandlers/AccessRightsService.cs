using System;
using System.IO;
using System.Web;
using System.Data;
using System.Data.Sql;
using System.Text;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccessHandlers
{
    public class AccessRightsService : BaseWAIHttpHandler, System.Web.SessionState.IReadOnlySessionState
    {
        ///////////////////////////////////////////////////////////////////////////
        // AccessRightsService
        ///////////////////////////////////////////////////////////////////////////
        #region AccessRightsService
        protected static string[] filteredUsers = { "FTSUSER$", "WFUSER$" };

        /// <summary>
        /// Builds the key the browser uses to refer back to an ACE, from trustee type, name, the ID
        /// of the entry that owns the ACE, and scope. It is a string hash, so two different ACEs
        /// could collide. Within one process the same inputs always give the same key.
        /// </summary>
        private static int getUniqueValue(LFAccessControlEntry ace)
        {
            ILFEntry aceEntry = (LFSO91Lib.ILFEntry)(ace.Object);
            string tag = String.Format("{0} {1} {2} {3}", ace.TrusteeType, ace.TrusteeName, aceEntry.ID, ace.Scope);
            return tag.GetHashCode();
        }
        #endregion //TrusteeService


        ///////////////////////////////////////////////////////////////////////////
        // Searching Trustees Methods
        ///////////////////////////////////////////////////////////////////////////
        #region Trustee Searching for ACLs, Email, and LaunchFile
        /// <summary>
        /// Uses the parameters passed in to search against LF users/groups or Windows users/groups using 
        /// the trustee search form in the browser to execute the search (M1.3).
        /// </summary>
        /// <param name="dict"></param>
        /// <returns></returns>
        TrusteeListCallbackRet ExecuteNewSearch(IDictionary<string, object> dict)
        {

            WebAccessSession session = WebAccessSession.GetSessionObject();
            lock (session.TrusteeSearchResultsLock)
            {
                // Clear out the last search
                session.TrusteeSearchResults.Clear();

                // Get the parameters for the dictionary
                string searchString = (string)dict["mySearchString"];
                string ADdomain = (string)dict["myADDomain"];
                bool searchLFUsers = (bool)dict["searchLFUsers"];
                bool searchLFGroups = (bool)dict["searchLFGroups"];
                bool searchADUsers = (bool)dict["searchDomainUsers"];
                bool searchADGroups = (bool)dict["searchDomainGrups"];
                // usersOnly forces both group searches off, and it also stops EVERYONE from being
                // offered below.
                bool usersOnly = false;
                if (dict.ContainsKey("usersOnly"))
                {
                    if ((bool)dict["usersOnly"])
                    {
                        usersOnly = true;
                        // turn off searching for any groups
                        searchLFGroups = false;
                        searchADGroups = false;
                    }
                }
                string repository = (string)dict["dbname"];

                int count = (int)dict["count"];
                int rowIndex = (int)dict["rowIndex"];


                // search lf trustee      
                // do not restrict LF trustee search to repository level
                if (searchLFUsers || searchLFGroups)
                {
                    // LF trustees are searched only when a repository is named. An empty search
                    // string returns every user or group.
                    if (!String.IsNullOrEmpty(repository))
                    {
                        List<ILFTrustee> lfTrusteeResult = SearchLFTrusteeByString(repository, searchLFUsers, searchLFGroups,
                            searchString);
                        foreach (ILFTrustee item in lfTrusteeResult)
                        {
                            session.TrusteeSearchResults.Add(new TrusteeListItem(item));
                        }
                    }
                }

                // search AD or LDAP trustee
                try
                {
                    if (searchADUsers || searchADGroups)
                    {
                        if (!String.IsNullOrEmpty(searchString) && !String.IsNullOrEmpty(ADdomain))
                        {
                            string LDAP = "LDAP:";
                            // A domain value starting with "LDAP:" names a directory server
                            // profile in the repository. Any other value is treated as an Active
                            // Directory domain.
                            if (ADdomain.StartsWith(LDAP))
                            {
                                // searching LDAP
                                string directoryServerProfileName = ADdomain.Substring(LDAP.Length);
                                LFDatabase db = session.ConnectionManager.GetRepositoryByName(repository);
                                LFLDAPQuery adQueryObject = new LFLDAPQuery();
                                List<LFLDAPListEntry> collOfADItems = adQueryObject.SearchByString(
                                    db,
                                    directoryServerProfileName,
                                    searchADUsers,
                                    searchADGroups,
                                    searchString);
                                foreach (LFLDAPListEntry item in collOfADItems)
                                {
                                    session.TrusteeSearchResults.Add(new TrusteeListItem(item));
                                }
                            }
                            else
                            {
                                // searching Active Directory
                                ActiveDirectoryQuery adQueryObject = new ActiveDirectoryQuery();
                                List<ActiveDirectoryListEntry> collOfADItems = adQueryObject.SearchByString(
                                    ADdomain,
                                    searchADUsers,
                                    searchADGroups,
                                    searchString);
                                foreach (ActiveDirectoryListEntry item in collOfADItems)
                                {
                                    session.TrusteeSearchResults.Add(new TrusteeListItem(item));
                                }
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // do not fail LF trustee search just because AD or LDAP trustee search fails.
                }
				if (!usersOnly)
                {
                    string everyonename = @"\EVERYONE";
                    // add everyone to the list
                    string everyone = "\\EVERYONE";
                    TrusteeListItem everyoneTrusteeListItem = new TrusteeListItem(everyonename, everyone, TrusteeListItemType.Local, false, false);
                    
                    // EVERYONE is added once for an empty search with LF groups selected, or when
                    // the search text is contained in its name. The two conditions cannot both be
                    // true, so it is never added twice.
                    if (searchLFGroups == true && String.IsNullOrEmpty(searchString))
                    {
                        session.TrusteeSearchResults.Add(everyoneTrusteeListItem);
                    }

                    if (searchLFGroups == true || searchADGroups == true)
                    {
                        if (!String.IsNullOrEmpty(searchString) && ( everyonename.ToUpper().Contains(searchString.ToUpper())))
                        {
                            session.TrusteeSearchResults.Add(everyoneTrusteeListItem);
                        }
                    }
                }
                // Results are sorted once here. ShowNewPage pages over this same sorted list under
                // the same lock.
                session.TrusteeSearchResults.Sort();
                // Return the new search results and the current page
                List<TrusteeListItem> trustee = new List<TrusteeListItem>();
                // A start row at or past the end returns an empty page, with count left as
                // requested. Otherwise count is clipped, for example 25 rows from index 20 of 30
                // becomes 10.
                if (rowIndex < session.TrusteeSearchResults.Count)
                {
                    // adjust count so it does not spill over the limit
                    if (rowIndex + count > session.TrusteeSearchResults.Count)
                    {
                        count = session.TrusteeSearchResults.Count - rowIndex;
                    }
                    trustee = session.TrusteeSearchResults.GetRange(rowIndex, count);
                }
                TrusteeListCallbackRet ret = new TrusteeListCallbackRet();
                ret.count = count;// the number of items actually being sent
                ret.total = session.TrusteeSearchResults.Count;// the number of items available
                ret.start = rowIndex;// this is actually the rowindex, which is the index of the first piece of data we are sending
                ret.trusteeListItems = trustee.ToArray();
                // The ID is the hash of this page's array. The browser uses it to tell whether a
                // response belongs to the current search.
                ret.searchId = ret.trusteeListItems.GetHashCode();// we will use this in the browser to determine if the data is related to the current search
                return ret;
            }
        }

        TrusteeListCallbackRet ShowNewPage(IDictionary<string, object> jsonList)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            lock (session.TrusteeSearchResultsLock)
            {

                string dbname = (string)jsonList["dbname"];
                int count = (int)jsonList["count"];
                int rowIndex = (int)jsonList["rowIndex"];

                List<TrusteeListItem> trustee = new List<TrusteeListItem>();

                // Pages through the list saved by the last NEW_SEARCH. If no search was run in
                // this session, the list is empty and an empty page comes back.
                if (rowIndex < session.TrusteeSearchResults.Count)
                {
                    // adjust count so it does not spill over the limit
                    if (rowIndex + count > session.TrusteeSearchResults.Count)
                    {
                        count = session.TrusteeSearchResults.Count - rowIndex;
                    }
                    trustee = session.TrusteeSearchResults.GetRange(rowIndex, count);
                }
                TrusteeListCallbackRet ret = new TrusteeListCallbackRet();
                ret.count = count;// the number of items actually being sent
                ret.total = session.TrusteeSearchResults.Count;// the number of items available
                ret.start = rowIndex;// this is the rowindex
                ret.trusteeListItems = trustee.ToArray();
                ret.searchId = ret.trusteeListItems.GetHashCode();
                return ret;
            }
        }

        /// <summary>
        /// Gets a list of LF users and/or groups based on the parameters passed in.
        /// </summary>
        /// <param name="repository">The repository name.</param>
        /// <param name="searchUsers">A flag indicating whether or not to include LF user accounts in the results.</param>
        /// <param name="searchGroups">A flag indicating whether or not to include LF group accounts in the results.</param>
        /// <param name="searchString">The string to use when searching for matching accounts.</param>
        /// <returns></returns>
        List<ILFTrustee> SearchLFTrusteeByString(string repository, bool searchUsers, bool searchGroups, string searchString)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(repository);
            // Matching is a case-insensitive substring test. Users come before groups, and the
            // caller sorts the combined list.
            string searchStringLower = searchString.ToLower();

            List<ILFTrustee> results = new List<ILFTrustee>();

            if (searchUsers)
            {
                // get the list of users, using the search string
                ILFCollection userColls = db.GetAllUsers();
                foreach (ILFTrustee trustee in userColls)
                {
                    string nameLower = trustee.Name.ToLower();
                    // add the user to the result list if no search string was specified or if the user's name matches the search string
                    if (String.IsNullOrEmpty(searchString) || nameLower.IndexOf(searchStringLower) != -1)
                    {
                        results.Add(trustee);
                    }
                }
            }

            if (searchGroups)
            {
                // get the list of trustees, using the search string
                ILFCollection trustees = db.GetAllGroups();
                foreach (ILFTrustee trustee in trustees)
                {
                    string nameLower = trustee.Name.ToLower();
                    // add the group to the result list if no search string was specified or if the group's name matches the search string
                    if (String.IsNullOrEmpty(searchString) || nameLower.IndexOf(searchStringLower) != -1)
                    {
                        results.Add(trustee);
                    }
                }
            }
            return results;
        }

        #endregion




        /****************************************************************************/
        /* WAWebMethod methods */


        [WAWebMethod]
        public object TLC_Callback(Dictionary<string, object> dict)
        {
            try
            {
                if (dict.ContainsKey("myCommand"))  // Script can call with myCommand only
                {
                    string command = (string)dict["myCommand"];
                    switch (command)
                    {
                        // M1.3 trustee search now has separate mode
                        // command to create new result list and retrieve new first result list.
                        case "NEW_SEARCH":
                            return ExecuteNewSearch(dict);
                        // command to just continue pagination
                        case "EXISTING_SEARCH":
                            return ShowNewPage(dict);
                    }
                }
                // An unknown or missing command gets a prompt instead of an error.
                Dictionary<string, object> rv = new Dictionary<string, object>();
                rv["prompt"] = StringTable.GetString("NO_COMMAND_WAS_SPECIFIED");
                return rv;
            }
            catch (Exception ex)
            {
                Exception tex = ErrorHandler.Standardize(ex);
                // Re-throw the new sanitized exception so the user can see what's wrong
                throw tex;
            }
        }

		private bool AddScope(IDictionary<string, object> dict)
        {
            int id = (int)dict["id"];
            string dbname = (string)dict["dbname"];
            object[] Trustees = null;
            if (dict["Trustees"] is ArrayList)
            {
                Trustees = ((ArrayList)dict["Trustees"]).ToArray();
            }
            else
            {
                Trustees = (object[])dict["Trustees"];
            }
            WebAccessSession session = WebAccessSession.GetSessionObject();
            Repository repository = session.ConnectionManager.GetRepositoryByNameEx(dbname);
            LFDatabase db = repository.DB;
            // Why check .GetWhereAmI on the entry being modified?  We have it open in Edit mode so
            // there is no reason not to get it anyhow.  Name may not get updated which shouldn't matter.
            ILFEntry en = session.OpenEntries.GetEntry(dbname, id, 0, 0);
            ILFAccessRights aces = en.Rights;
            // Trustees are processed from last to first. Each ACE is created on the entry's rights
            // object and also recorded in the session, with its starting rights copied from the
            // trustee's current display rights.
            for (int i = Trustees.Length - 1; i >= 0; i--)
            {
                // Do not escape Everyone. This will break EDoc security and Access Right Changes List
                Dictionary<string, object> dictTrustee = (Dictionary<string, object>)Trustees[i];
                string scope = (string)dictTrustee["Scope"];
                EntryAce_Scope scopeE = (EntryAce_Scope)Enum.Parse(typeof(EntryAce_Scope), scope);
                string trustId = (string)dictTrustee["TrusteeID"];
                Trustee_Type trustType = (Trustee_Type)dictTrustee["TrusteeType"];
                // Domain trustee IDs are upper-cased, and a bare EVERYONE becomes "\EVERYONE" so
                // that it matches the name used by the list and delete code.
                if (trustType == Trustee_Type.TRUSTEE_USERDOMAIN)
                {
                    trustId = trustId.ToUpper();
                    if (trustId.Equals(@"EVERYONE"))
                    {
                        trustId = @"\" + trustId;
                    }
                }

                // Auto-select 'View' Access Right for added Trustee
                LFAccessControlEntry ace = aces.AddAccessControlEntryByName(trustId, scopeE);
                // Changing ACE Rights
                try
                {
                    LFEffectiveRights rights = en.get_ACLDisplayRightsByName(trustId);
                    Access_Right[] accessRights = AccessRightsHelpers.Instance.getValidEntryAccessRights(repository.Server);
                    foreach (Access_Right right in accessRights)
                    {
                        if (rights.get_HasRight(right))
                        {
                            ace.set_Allow(right, true);
                        }
                        else
                        {
                            ace.set_Allow(right, false);
                            ace.set_Deny(right, false);
                        }
                    }
                }
                catch (Exception)
                {

                }                


                // we want unique ID for each location, so assign ACE to session.
                // record changes in session
                string trusteeName = (trustType == Trustee_Type.TRUSTEE_DOMAIN) ? ((ILFSecurableTrustee)ace.Trustee).Name : trustId;
                session.AccessRightsChanges.AddACE(trusteeName, scopeE, ace);
            }
            // The entry is released here. The ACE recorded in the session must not depend on it
            // staying open.
            en.Dispose();  // Not IDisposable, but it is IDisposible wrapped

            return true;
        }

        private bool DeleteScope(IDictionary<string, object> dict)
        {
            // Now delete the trustee based on the values passed from the browser
            string dbname = (string)dict["dbname"];
            int id = (int)dict["id"];
            int keyValue = (int)dict["KeyValue"];
            int Scope = (int)dict["Scope"];
            string trusteeID = (string)dict["TrusteeID"];
            Trustee_Type trusteeType = (Trustee_Type)Enum.Parse(typeof(Trustee_Type), (string)dict["TrusteeType"]);

            // Convert all of the parameters to how they will be used and stored
            EntryAce_Scope ScopeE = ((EntryAce_Scope)Scope);

            WebAccessSession session = WebAccessSession.GetSessionObject();
            // Only the session change set is updated. Nothing is written until the commit dialog
            // callback runs.
            session.AccessRightsChanges.DeleteACE(trusteeID, ScopeE);

            return true;
        }

        private bool UpdateScope(IDictionary<string, object> dict)
        {
            // get the parameters for the dictionary
            string dbname = (string)dict["dbname"];
            int id = (int)dict["id"];
            int keyValue = (int)dict["KeyValue"];
            int Scope = (int)dict["Scope"];
            int NewScope = (int)dict["NewScope"];
            string trusteeID = (string)dict["TrusteeID"];
            Trustee_Type trusteeType = (Trustee_Type)Enum.Parse(typeof(Trustee_Type), (string)dict["TrusteeType"]);

            // Convert the necessary values into how they are stored and used
            EntryAce_Scope ScopeE = ((EntryAce_Scope)Scope);
            EntryAce_Scope NewScopeE = ((EntryAce_Scope)NewScope);

            // now store the update inside the session
            WebAccessSession session = WebAccessSession.GetSessionObject();
            // Only the session change set is updated, keyed by trustee and old scope. The new
            // scope is applied at commit in ProcessScopeChanges.
            session.AccessRightsChanges.ModifyACEScope(trusteeID, ScopeE, NewScopeE);

            return true;
        }

        /// <summary>
        /// Names are compared ignoring case. ARC_Callback applies this only to TRUSTEE_USER ACEs.
        /// </summary>
        bool isFilteredUser(string userName)
        {
            // don't show any internal user's ACEs in the browser
            foreach (string str in filteredUsers)
            {
                if (str.Equals(userName, StringComparison.InvariantCultureIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
        private static string getTrusteeDisplayName(LFAccessControlEntry ace)
        {
            string name = (ace.TrusteeName.ToUpper().Equals("EVERYONE") && ( ace.TrusteeType == Trustee_Type.TRUSTEE_USERDOMAIN))? @"\EVERYONE" : ace.TrusteeName;
            return name;
        }
        private static bool getIsUser(LFAccessControlEntry ace)
        {
            if (ace.TrusteeType == Trustee_Type.TRUSTEE_USER)
            {
                return (ace.Trustee as ILFTrustee).IsUser;
            }
            else if (ace.TrusteeType == Trustee_Type.TRUSTEE_USERDOMAIN)
            {
                return (ace.Trustee as ILFDomainAccount).IsUser;
            }
            // Trustee types other than the two handled above are reported as users.
            return true;
        }
        private static string getInheritedFromDisplayName(ILFEntry entry, ILFEntry origEntry)
        {
            if (entry.ID == origEntry.ID)
            {
                return StringTable.GetString("NOT_INHERITED");
            }
            if (entry.ID == (int)SpecialEntryNumber.RootFolder)
            {
                return entry.Database.Name;
            }
            return entry.Name;
        }

        [WAWebMethod]
        /**
         * This method supports the following feature:
         *   * Edit Access Rights - GetList 
         *   * Edit Document Access Rights - GetList
         *   * Edit Folder Access Rights - GetList
         * This method will return any added changes not yet committed into the database,
         * and changes made to ACEs already commited will not be show.
         */
        public object ARC_Callback(Dictionary<string, object> dict)
        {
            try
            {
                if (dict.ContainsKey("Command"))  // Script can call with Command only
                {
                    string sCommand = (string)dict["Command"];
                    switch (sCommand)
                    {
                        case "UpdateScope":
                            return UpdateScope(dict);
                        case "DeleteScope":
                            return DeleteScope(dict);
                        case "AddScope":
                            return AddScope(dict);
                    }
                }
                else
                {
                    string dbname = (string)dict["dbname"];
                    int id = (int)dict["id"];
                    bool showInherited = (bool)dict["showInherited"];
                    // WebAccessSession must exist, as it is required to generate AccessRightsChanges
                    WebAccessSession session = WebAccessSession.GetSessionObject();
                    // Generate the ACEs to be returned to browser
                    // Connection checked and opened by open entry
                    LFDatabase db = session.ConnectionManager.GetRepositoryByName(dbname);
                    ILFEntry en = session.OpenEntries.GetEntry(dbname, id, 0, 0);
                    ILFAccessRights accessRights = en.Rights;
                    List<AccessListEntryItem> entries =
                      (List<AccessListEntryItem>)(session.AccessRightsChanges.getAddedAccessListItems());
                    foreach (LFAccessControlEntry ace in accessRights)
                    {
                        ILFEntry aceEntry = (LFSO91Lib.ILFEntry)(ace.Object);
                        EntryAce_Scope scope = ace.Scope;

                        // An ACE is inherited when it belongs to another entry. Inherited ACEs are
                        // always listed when showInherited is set, even if a session change with
                        // the same name and scope exists, because session deletes and edits apply
                        // only to the entry's own ACEs.
                        bool isInherit = aceEntry.ID != id;  // Must check even ShowInherited is true
                        if (ace.TrusteeType != Trustee_Type.TRUSTEE_USER || !isFilteredUser(ace.TrusteeName))
                        {
                            if (showInherited || !isInherit)
                            {
                                if (!session.AccessRightsChanges.isDeleted(getTrusteeDisplayName(ace), scope) || isInherit) {
                                    if (!session.AccessRightsChanges.isModified(getTrusteeDisplayName(ace), scope) || isInherit) { 
                                        //distinguish inherited ACE with 'Scope' as the unique key. 
                                        entries.Add(new AccessListEntryItem(
                                            getTrusteeDisplayName(ace),
                                            Enum.GetName(typeof(Trustee_Type), ace.TrusteeType),
                                            getIsUser(ace),
                                            getInheritedFromDisplayName(aceEntry, en),
                                            // IMPORTANT: Must convert to number string or json.js will escape slashes in GUIDs 
                                            ((Int32)(scope)).ToString("d"),
                                            getUniqueValue(ace),
                                            isInherit));
                                    }
                                }
                            }
                        }
                    }
                    return entries.ToArray();
                }
                return false;
            }
            catch (Exception ex)
            {
                Exception tex = ErrorHandler.Standardize(ex);
                // Re-throw the new sanitized exception so the user can see what's wrong
                throw tex;
            }
        }

        private static LFAccessControlEntry getACEByKey(ILFEntry en, int key)
        {
            ILFAccessRights accessRights = en.Rights;
            foreach (LFAccessControlEntry ace in accessRights)
            {
                if (getUniqueValue(ace) == key)
                {
                    return ace;
                }
            }
            return null;
        }
        private static bool UpdateACEList(IDictionary<string, object> dict)
        {
            // get the parameters for the dictionary
            string dbname = (string)dict["dbname"];
            int id = (int)dict["id"];
            int key = (int)dict["KeyValue"];

            // now store the update inside the session
            WebAccessSession session = WebAccessSession.GetSessionObject();
            LFDatabase db = session.ConnectionManager.GetRepositoryByName(dbname);
            ILFEntry en = session.OpenEntries.GetEntry(dbname, id, 0, 0);
            LFAccessControlEntry ace = null;
            // because a trustee can have more than one ACE, and these can be in different lists:
            // e.g. ModifiedACEList, our AccessRightsChanges configuration and the server's list.
            // The AccessRightsChanges configuration is an "in-progress" configuration globally, so we need to
            // work and return ACEs in that list if one is found.
            ILFAccessRights accessRights = en.Rights;
            // No break is used, so if several ACEs hash to the key, the last one wins. If none
            // match, ace stays null and the first set call will throw.
            foreach (LFAccessControlEntry a in accessRights)
            {
                if (getUniqueValue(a) == key)
                {
                    ace = a;
                }
            }
            // record changes in session
            IList acesToAdd = (IList)dict["updatedACE"];
            foreach (object item in acesToAdd)
            {
                IList astr = (IList)item;
                int right = Int32.Parse(Convert.ToString(astr[0]));
                bool allowed = Boolean.Parse(Convert.ToString(astr[1]));
                bool denied = Boolean.Parse(Convert.ToString(astr[2]));
                Access_Right rightToUpdate = (Access_Right)System.Enum.ToObject(typeof(Access_Right), right);
                // Allow takes precedence. Deny is set only when allow is false, and with neither
                // flag both are cleared. An allow does not clear an existing deny.
                if (allowed)
                {
                    ace.set_Allow(rightToUpdate, true);
                }
                else if (denied)
                {
                    ace.set_Deny(rightToUpdate, true);
                }
                else
                {
                    ace.set_Allow(rightToUpdate, false);
                    ace.set_Deny(rightToUpdate, false);
                }
            }
            // This writes to the server at once, bypassing the session change set used by the
            // commit dialog.
            accessRights.Update();
            return true;
        }

        [WAWebMethod]
        /**
         * This method supports the following feature:
         *   * Edit Access Rights - GetRight 
         *   * Edit Document Access Rights - GetRight
         *   * Edit Folder Access Rights - GetRight
         * This method will return any added changes not yet committed into the database,
         * and changes made to ACEs already commited will not be show.
         */
        public object ACEC_Callback(Dictionary<string, object> dict)
        {
            try
            {
                // Just update the ACE list if that is the command.  this is used by DocExplorer and probably EI.
                if (dict.ContainsKey("Command"))  // Script can call with Command only
                {
                    return UpdateACEList(dict);
                }
                // otherwise retrieve the ACE list
                // get the parameters for the dictionary
                string dbname = (string)dict["dbname"];
                int id = (int)dict["id"];
                int key = (int)dict["KeyValue"];
                int Scope = (int)dict["Scope"];
                string trusteeID = (string)dict["TrusteeID"];
                Trustee_Type trusteeType = (Trustee_Type)Enum.Parse(typeof(Trustee_Type), (string)dict["TrusteeType"]);
                // Convert the necessary values into how they are used and stored
                EntryAce_Scope ScopeE = (EntryAce_Scope)Scope;
                // Get the list of ACEs
                List<AccessControlEntryItem> aceItems = new List<AccessControlEntryItem>();

                WebAccessSession session = WebAccessSession.GetSessionObject();
                LFDatabase db = session.ConnectionManager.GetRepositoryByName(dbname);
                ILFEntry en = session.OpenEntries.GetEntry(dbname, id, 0, 0);
                LFAccessControlEntry ace = null;  // top priority is to get one from the changes list
                // 7.0.3 code allows id and dbname to be null.
                if ((en.ID == session.AccessRightsChanges.EntryID) &&
                    (db.Name == session.AccessRightsChanges.RepositoryName))
                {
                    ace = session.AccessRightsChanges.getModifiedACE(trusteeID, ScopeE);
                }
                if (ace == null)
                {
                    ace = getACEByKey(en, key);
                }
                if (ace != null)
                {
                    Access_Right[] accessRights = AccessRightsHelpers.Instance.getValidEntryAccessRights(db.Server);
                    foreach (Access_Right right in accessRights)
                    {
                        aceItems.Add(new AccessControlEntryItem(right, ace.get_Allow(right), ace.get_Deny(right)));
                    }
                }
                Dictionary<string, object> dictRet = new Dictionary<string, object>();
                dictRet["aceList"] = aceItems.ToArray();
                // Editing is allowed only for an ACE that belongs to this entry, not for one
                // inherited from a parent.
                dictRet["allowEdit"] = (ace != null && ((LFSO91Lib.ILFEntry)ace.Object).ID == id);
                return dictRet;
            }
            catch (Exception ex)
            {
                Exception tex = ErrorHandler.Standardize(ex);
                // Re-throw the new sanitized exception so the user can see what's wrong
                throw tex;
            }
        }

        // takes name of trustee and attempts to locate within ace list. return bool if found.
        private static bool TryGetCurrentACE(ILFAccessRights accessRights, string trustee, EntryAce_Scope scope, LFSO91Lib.ILFObject obj, out LFAccessControlEntry ace)
        {
            ace = null;
            // Windows requires escape backslashes for trustee names passed into Lfidsv.dll
            // If the trustee can't be found, then the LF Server will return with 0x80040047
            // and if one backslash was auto-escaped then this method will return false.
            // return if full trustee was not found.
            try
            {
                ace = accessRights.RetrieveAccessControlEntryByName(trustee, scope, obj);
                return true;
            }
            catch (COMException ex)
            {
                var error = (LfErrorEnum)ErrorHandler.ConvertToLfError(ex.ErrorCode);
                if (error == LfErrorEnum.ERROR_NOT_FOUND)
                {
                    return false;
                }
                throw ex;
            }
        }

        /// <summary>
        /// Returns the name unchanged unless it splits into exactly two parts on "@". For example
        /// "jdoe@Corp" becomes "CN=jdoe," followed by the profile's base DN.
        /// </summary>
        private static String ExpandLDAPTrusteeName(String name, LFDatabase db)
        {
            string[] split = name.Split('@');
            if (split.Length != 2)
            {
                return name;
            }
            LFLDAPServerProfile profile = db.GetLDAPServerProfileByName(split[1]);
            return String.Format("CN={0},{1}", split[0], profile.DistinguishedNameBase);
        }


        private static void ProcessDelete(ILFEntry en, ILFAccessRights accessRights, AccessRightsChanges arChanges)
        {
            List<LFAccessControlEntry> aceToRemove = new List<LFAccessControlEntry>();
            foreach (LFAccessControlEntry ace in accessRights)
            {
                var name = ((ILFSecurableTrustee)ace.Trustee).Name;
                if (ace.TrusteeName.ToUpper().Equals("EVERYONE") && (ace.TrusteeType == Trustee_Type.TRUSTEE_USERDOMAIN))
                {
                    name = @"\EVERYONE";
                }
                // Deletes are keyed by trustee display name and original scope, so EVERYONE is
                // mapped to "\EVERYONE" above to match how it was recorded in the session.
                if (arChanges.isDeleted(name, ace.Scope))
                {
                    // this needs to be on the same object or this was a new ace that existed on
                    // a parent (that means we do not need to handle it here.)
                    if (arChanges.EntryID == (ace.Object as ILFEntry).ID)
                    {
                        aceToRemove.Add(ace);
                    }
                    continue;
                }
            }
            // Removal happens in a second pass so the rights collection is not changed while it is
            // being enumerated.
            foreach (LFAccessControlEntry ace in aceToRemove)
            {
                accessRights.RemoveAccessControlEntry(ace);
            }
        }

        private static void ProcessScopeChanges(ILFEntry en, ILFAccessRights accessRights, AccessRightsChanges arChanges)
        {
            foreach (LFAccessControlEntry ace in accessRights)
            {
                string trusteeName = ((ILFSecurableTrustee)ace.Trustee).Name;
                if (ace.TrusteeName.ToUpper().Equals("EVERYONE") && (ace.TrusteeType == Trustee_Type.TRUSTEE_USERDOMAIN))
                {
                    trusteeName = @"\EVERYONE";
                }

                // Iterate all ACEs and update the scope
                foreach (TrusteeACEChange change in arChanges.getModifiedEntries())
                {
                    // Only pre-existing ACEs whose scope was changed are touched. New ACEs get
                    // their scope when they are added in ProcessAdd.
                    if (trusteeName == change.Trustee &&
                        ace.Scope == change.Scope &&
                        (change.IsNew == false) &&
                        change.ScopeChanged == true)
                    {
                        ace.Scope = change.NewScope;
                    }
                }
            }
        }

        private static void ProcessAdd(ILFEntry en, ILFAccessRights accessRights, AccessRightsChanges arChanges)
        {
            LFDatabase db = en.Database;
            LFServer lfServer = db.Server;

            foreach (TrusteeACEChange ac in arChanges.getAddedEntries())
            {
                string trusteeName = ac.Trustee;
                // A name containing "@" is treated as name@profile and expanded to a distinguished
                // name only to look up display rights. The ACE itself is still added by the short
                // name in ac.Trustee.
                if (trusteeName.Contains("@"))
                {
                    trusteeName = ExpandLDAPTrusteeName(trusteeName, db);
                }
                // The new ACE starts from the rights the trustee already effectively has on the
                // entry. Each valid right that is held is allowed; every other right is cleared in
                // both allow and deny. If the lookup throws, the ACE keeps whatever defaults it
                // was created with.
                LFAccessControlEntry ace = accessRights.AddAccessControlEntryByName(ac.Trustee, ac.Scope);
                // Changing ACE Rights
                try
                {
                    LFEffectiveRights rights = en.get_ACLDisplayRightsByName(trusteeName);
                    Access_Right[] validRights = AccessRightsHelpers.Instance.getValidEntryAccessRights(lfServer);
                    foreach (Access_Right right in validRights)
                    {
                        if (rights.get_HasRight(right))
                        {
                            ace.set_Allow(right, true);
                        }
                        else
                        {
                            ace.set_Allow(right, false);
                            ace.set_Deny(right, false);
                        }
                    }
                }
                catch (Exception)
                {
                }                
            }
        }

        private static void ProcessRightsChanges(ILFEntry en, ILFAccessRights accessRights, IDictionary<string, object> dict)
        {
            foreach (var pair in dict)
            {
                string[] separator = { @"##" };
                // Keys have the form trustee##type##scope, with the scope as its integer value.
                // Empty segments are dropped, so an empty trustee would shift the fields.
                string[] vals = pair.Key.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                string trustee = vals[0];
                Trustee_Type type = (Trustee_Type)Enum.Parse(typeof(Trustee_Type), vals[1]);
                EntryAce_Scope scope = (EntryAce_Scope)Int32.Parse(vals[2]);
                LFAccessControlEntry ace;
                // Need original ACE, but there can be
                // more than one for the same trustee, which is why we need to pass the scope.
                // The scope value we are passing now should generate a unique ACE if there is one
                // to be found to update.
                if (!TryGetCurrentACE(accessRights, trustee, scope, null, out ace))
                {
                    continue;
                }
                Array aces = null;
                if (pair.Value is ArrayList)
                {
                    aces = ((ArrayList)pair.Value).ToArray();
                }
                else
                {
                    aces = pair.Value as Array;
                }
                foreach (object obj in aces)
                {
                    // Each value is a triple of right, allow and deny, and may arrive as an
                    // ArrayList or an array depending on how the JSON was deserialized.
                    Array values = (obj is ArrayList)?((ArrayList)obj).ToArray() : (Array)obj;
                    Access_Right right = (Access_Right)values.GetValue(0);
                    bool on = (bool)values.GetValue(1);
                    bool deny = (bool)values.GetValue(2);
                    ace.set_Allow(right, on);
                    ace.set_Deny(right, deny);
                }
            }
            // Special case when permissions have changed
            // because the permissions changed, anchored doclists may need to update.  For example, if user is "AddFolders" denied at the root
            WebAccessSession session = WebAccessSession.GetSessionObject();
            // A rights change can alter what the current user may do in listed folders under this
            // entry, so an open page beneath it is refreshed.
            session.UpdateActivePageIfUnderEntry(en);
        }

        private static void ChangeDocRightsInherit(ILFEntry en, ILFAccessRights accessRights, bool inheritRights)
        {
            accessRights.InheritsRights = inheritRights;
        }

        private static string[] CheckForEmptyACEs(ILFAccessRights accessRights)
        {
            List<string> emptyList = new List<string>();
            // The rights collection is indexed from 1, so the loop runs 1..Count inclusive.
            for (int i = 1; i <= accessRights.Count; i++)
            {
                bool isEmpty = false;
                LFAccessControlEntry ace = accessRights[i];
                // Check each Access Right
                foreach (Access_Right r in Enum.GetValues(typeof(Access_Right)))
                {
                    isEmpty = ace.get_Allow(r) || ace.get_Deny(r);
                    if (isEmpty)
                    {
                        break;
                    }
                }
                if (!isEmpty)
                {
                    emptyList.Add(ace.TrusteeName);
                }
            }
            return emptyList.ToArray();
        }

        [WAWebMethod]
        public Dictionary<string, object> AccessRightsPageDialog_Callback(Dictionary<string, object> ACEChanges, bool InheritRights, bool WarnEmptyACEs)
        {
            try
            {
                
                WebAccessSession session = WebAccessSession.GetSessionObject();
                AccessRightsChanges arChanges = session.AccessRightsChanges;
                // An entry ID of zero or less means no change set was started in this session (for
                // example after a session loss), so there is nothing to commit against.
                if (arChanges.EntryID <= 0)
                {
                    throw new Exception(StringTable.GetString("ACCESS_RIGHTS_NO_CHANGES_FOUND_SESSION_DISCONNECT"));
                }
                // Why check .GetWhereAmI on the entry being modified?  We have it open in Edit mode so
                // there is no reason not to get it anyhow.  Name may not get updated which shouldn't matter.
                ILFEntry en = session.OpenEntries.GetEntry(arChanges.RepositoryName, arChanges.EntryID, 0, 0);
                ILFAccessRights accessRights = en.Rights;

                // Order matters: deletes run first against the server list as loaded, then scope
                // changes, then adds, so a newly added ACE is never matched by a pending delete or
                // scope change, and scope changes are matched on the old scope before any new ACE
                // with that scope appears.
                ProcessDelete(en, accessRights, arChanges);
                ProcessScopeChanges(en, accessRights, arChanges);
                ProcessAdd(en, accessRights, arChanges);
                // Rights edits from the browser are applied after adds and scope changes, so they
                // can find an ACE by its final trustee name and scope. A key whose ACE is not on
                // the entry is skipped.
                ProcessRightsChanges(en, accessRights, ACEChanges);
                // Inheritance is set last, after all ACE edits, and before the empty-ACE check and
                // the single Update call.
                ChangeDocRightsInherit(en, accessRights, InheritRights);
                bool success = true;
                string[] emptyACEs = null;
                // When the warning is requested and any ACE grants or denies nothing, nothing is
                // written: neither accessRights.Update nor en.Update runs, and the caller gets the
                // names back to confirm or edit. The pending changes stay in the session.
                if (WarnEmptyACEs)
                {
                    emptyACEs = CheckForEmptyACEs(accessRights);
                    success = (emptyACEs.Length == 0);
                }
                Dictionary<string, object> returnDict = new Dictionary<string, object>();
                returnDict.Add("Success", success);
                if (success)
                {
                    // Only this call writes the ACL to the server. Everything before it changes
                    // the in-memory rights object only.
                    accessRights.Update();
                    // 7.0 - ACL changed have record date change.  Internal Case# 490980
                    en.Update();
                }
                else
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(StringTable.GetString("EMPTY_ACE_HEADER"));
                    sb.AppendLine();
                    foreach (string empty in emptyACEs)
                    {
                        sb.AppendLine(String.Format("{0}", empty));
                    }
                    returnDict.Add("EmptyACEs", emptyACEs);
                    returnDict.Add("Message", sb.ToString());
                }
                return returnDict;
            }
            catch (Exception ex)
            {
                Exception tex = ErrorHandler.Standardize(ex);
                // Re-throw the new sanitized exception so the user can see what's wrong
                throw tex;
            }
        }

    }
}
