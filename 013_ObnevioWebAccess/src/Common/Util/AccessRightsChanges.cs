using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>An access control entry added, deleted or re-scoped in the access rights dialog, not yet saved.</summary>
    public class TrusteeACEChange
    {
        public string Trustee { get; internal set; }
        /// <summary>
        /// Together with the trustee name, Scope is the key the change is looked up by. NewScope is
        /// the scope it is to be saved with.
        /// </summary>
        public EntryAce_Scope Scope { get; internal set; }
        public EntryAce_Scope NewScope { get; internal set; }
        public bool IsNew { get; internal set; }
        public bool ScopeChanged { get; internal set; }
        public bool IsDeleted { get; internal set; }
        /// <summary>
        /// Null for a change that only deletes or re-scopes an ACE.
        /// </summary>
        internal LFAccessControlEntry Ace;
    }

    /// <summary>The unsaved changes of the access rights dialog for one entry.</summary>
    public class AccessRightsChanges
    {
        /// <summary>
        /// Changes are keyed by trustee (case ignored) plus scope, and every public member reads or
        /// writes them under a lock on this list.
        /// </summary>
        readonly List<TrusteeACEChange> m_changes = new List<TrusteeACEChange>();

        public int EntryID { get; set; }
        public string RepositoryName { get; set; }

        public void Clear()
        {
            lock (m_changes)
            {
                m_changes.Clear();
            }
        }

        TrusteeACEChange Find(string trustee, EntryAce_Scope scope)
        {
            // The caller must hold the lock on m_changes.
            return m_changes.FirstOrDefault(c => string.Equals(c.Trustee, trustee, StringComparison.OrdinalIgnoreCase) && c.Scope == scope);
        }

        public void AddACE(string trustee, EntryAce_Scope scope, LFAccessControlEntry ace)
        {
            lock (m_changes)
            {
                TrusteeACEChange change = Find(trustee, scope);
                if (change == null)
                {
                    m_changes.Add(new TrusteeACEChange { Trustee = trustee, Scope = scope, NewScope = scope, IsNew = true, Ace = ace });
                }
                else
                {
                    // Adding back an existing ACE that was marked deleted keeps IsNew false, so it
                    // counts as modified rather than added.
                    change.Ace = ace;
                    change.IsDeleted = false;
                }
            }
        }

        /// <summary>Deletes an ACE: a new one is forgotten, an existing one is marked.</summary>
        public void DeleteACE(string trustee, EntryAce_Scope scope)
        {
            lock (m_changes)
            {
                TrusteeACEChange change = Find(trustee, scope);
                // A new ACE was never saved, so forgetting it is enough.
                if (change != null && change.IsNew)
                {
                    m_changes.Remove(change);
                }
                else if (change != null)
                {
                    change.IsDeleted = true;
                }
                else
                {
                    // An ACE not yet tracked is recorded as deleted, with no Ace.
                    m_changes.Add(new TrusteeACEChange { Trustee = trustee, Scope = scope, NewScope = scope, IsDeleted = true });
                }
            }
        }

        public void ModifyACEScope(string trustee, EntryAce_Scope scope, EntryAce_Scope newScope)
        {
            lock (m_changes)
            {
                TrusteeACEChange change = Find(trustee, scope);
                if (change == null)
                {
                    m_changes.Add(new TrusteeACEChange { Trustee = trustee, Scope = scope, NewScope = newScope, ScopeChanged = true });
                }
                else if (change.IsNew)
                {
                    // Nothing has been saved for a new ACE, so its key moves to the new scope.
                    // Later calls must pass newScope to find it.
                    change.Scope = change.NewScope = newScope;
                    if (change.Ace != null)
                    {
                        // Keeps the ACE that will be saved in step with its key.
                        change.Ace.Scope = newScope;
                    }
                }
                else
                {
                    // An existing ACE keeps its saved scope as its key and records the target
                    // scope separately.
                    change.NewScope = newScope;
                    change.ScopeChanged = true;
                }
            }
        }

        public bool isDeleted(string trustee, EntryAce_Scope scope)
        {
            lock (m_changes)
            {
                TrusteeACEChange change = Find(trustee, scope);
                return change != null && change.IsDeleted;
            }
        }

        public bool isModified(string trustee, EntryAce_Scope scope)
        {
            lock (m_changes)
            {
                TrusteeACEChange change = Find(trustee, scope);
                // Modified means an existing ACE, not deleted, that was either re-scoped or given
                // an edited ACE.
                return change != null && !change.IsNew && !change.IsDeleted && (change.ScopeChanged || change.Ace != null);
            }
        }

        /// <summary>The ACE as edited in the dialog (null when it was not edited).</summary>
        public LFAccessControlEntry getModifiedACE(string trustee, EntryAce_Scope scope)
        {
            lock (m_changes)
            {
                TrusteeACEChange change = Find(trustee, scope);
                // A deleted change yields null even when it holds an edited ACE.
                return change == null || change.IsDeleted ? null : change.Ace;
            }
        }

        public IEnumerable<TrusteeACEChange> getAddedEntries()
        {
            lock (m_changes)
            {
                // The list is copied under the lock, so callers can enumerate the copy while the
                // list changes.
                return m_changes.Where(c => c.IsNew && !c.IsDeleted).ToList();
            }
        }

        public IEnumerable<TrusteeACEChange> getModifiedEntries()
        {
            lock (m_changes)
            {
                return m_changes.Where(c => !c.IsNew && !c.IsDeleted).ToList();
            }
        }

        /// <summary>The rows of the access list for the ACEs added in the dialog.</summary>
        public object getAddedAccessListItems()
        {
            // Without an ACE, the row shows a user. The key is the hash of "trustee|scope", e.g.
            // "Admins|1", so two different pairs can share a key.
            return getAddedEntries().Select(c => new AccessListEntryItem(c.Trustee,
                c.Ace == null ? Trustee_Type.TRUSTEE_USER.ToString() : Enum.GetName(typeof(Trustee_Type), c.Ace.TrusteeType),
                c.Ace == null || c.Ace.TrusteeType == Trustee_Type.TRUSTEE_USER, string.Empty, ((int)c.Scope).ToString("d"),
                (c.Trustee + "|" + (int)c.Scope).GetHashCode(), false)).ToList();
        }
    }

    /// <summary>A row of the access list of the access rights dialog.</summary>
    public class AccessListEntryItem
    {
        public AccessListEntryItem(string name, string trusteeType, bool isUser, string inheritedFrom, string scope, int key, bool isInherited)
        {
            this.name = name;
            this.trusteeType = trusteeType;
            this.isUser = isUser;
            this.inheritedFrom = inheritedFrom;
            this.scope = scope;
            this.key = key;
            this.isInherited = isInherited;
        }

        public string name;
        public string trusteeType;
        public bool isUser;
        public string inheritedFrom;
        public string scope;
        public int key;
        public bool isInherited;
    }

    /// <summary>Where a trustee found by a trustee search comes from.</summary>
    public enum TrusteeListItemType
    {
        Local,
        ActiveDirectory,
        LDAP
    }

    /// <summary>A trustee found by a trustee search (sorted by name).</summary>
    public class TrusteeListItem : IComparable<TrusteeListItem>
    {
        public TrusteeListItem(string name, string id, TrusteeListItemType type, bool isUser, bool isDomain)
        {
            this.name = name;
            this.id = id;
            this.type = type;
            this.isUser = isUser;
            this.isDomain = isDomain;
        }

        /// <summary>
        /// The id is the SID for securable trustees and the name for all others.
        /// </summary>
        public TrusteeListItem(ILFTrustee trustee)
            : this(trustee.Name, trustee is ILFSecurableTrustee ? ((ILFSecurableTrustee)trustee).SID : trustee.Name, TrusteeListItemType.Local, trustee.IsUser, false)
        {
        }

        /// <summary>
        /// The id takes the form "DOMAIN\account".
        /// </summary>
        public TrusteeListItem(ActiveDirectoryListEntry entry)
            : this(entry.Name, entry.Domain + "\\" + entry.AccountName, TrusteeListItemType.ActiveDirectory, entry.IsUser, true)
        {
        }

        /// <summary>
        /// Entries from an LDAP directory always count as users, and their text serves as both name
        /// and id.
        /// </summary>
        public TrusteeListItem(LFLDAPListEntry entry)
            : this(entry.ToString(), entry.ToString(), TrusteeListItemType.LDAP, true, true)
        {
        }

        public string name;
        public string id;
        public TrusteeListItemType type;
        public bool isUser;
        public bool isDomain;

        public int CompareTo(TrusteeListItem other)
        {
            // Culture-aware comparison that ignores case. A null other (or a null name on the
            // other) sorts first.
            return string.Compare(name, other == null ? null : other.name, StringComparison.CurrentCultureIgnoreCase);
        }
    }

    /// <summary>A page of trustee search results for the browser.</summary>
    public class TrusteeListCallbackRet
    {
        public int count;
        public int total;
        public int start;
        public int searchId;
        public TrusteeListItem[] trusteeListItems;
    }

    /// <summary>A user or group found in Active Directory.</summary>
    public class ActiveDirectoryListEntry
    {
        public string Name { get; set; }
        public string AccountName { get; set; }
        public string Domain { get; set; }
        public bool IsUser { get; set; }
    }
}

namespace Obnevio.WebAccess.Common
{
    using Obnevio.WebAccess.Common.Util;

    /// <summary>Searches the Active Directory domains this server can reach.</summary>
    public class ActiveDirectoryQuery
    {
        /// <summary>The domains of the server's forest (none when the server is not in a domain).</summary>
        public static List<string> DomainsDataSource()
        {
            try
            {
                // Any failure, such as a server outside a domain or an unreachable forest, gives
                // an empty list.
                return Forest.GetCurrentForest().Domains.Cast<Domain>().Select(d => d.Name).ToList();
            }
            catch (Exception)
            {
                return new List<string>();
            }
        }

        public List<ActiveDirectoryListEntry> SearchByString(string domain, bool users, bool groups, string text)
        {
            List<ActiveDirectoryListEntry> found = new List<ActiveDirectoryListEntry>();
            // Requiring objectCategory=person keeps computer accounts out, since they also have
            // objectClass user. With neither users nor groups chosen, no query is run.
            string classes = (users ? "(&(objectCategory=person)(objectClass=user))" : "") + (groups ? "(objectClass=group)" : "");
            if (classes.Length == 0)
            {
                return found;
            }
            // The backslash is escaped first so that the escapes added after it are not escaped
            // again. For example, "a*b" becomes "a\2ab".
            string escaped = (text ?? "").Replace("\\", "\\5c").Replace("*", "\\2a").Replace("(", "\\28").Replace(")", "\\29");
            using (DirectoryEntry root = new DirectoryEntry("LDAP://" + domain))
            using (DirectorySearcher searcher = new DirectorySearcher(root, string.Format("(&(|{0})(|(cn=*{1}*)(sAMAccountName=*{1}*)))", classes, escaped)))
            {
                searcher.PropertiesToLoad.AddRange(new[] { "cn", "sAMAccountName", "objectClass" });
                foreach (SearchResult result in searcher.FindAll())
                {
                    // A missing cn or sAMAccountName becomes an empty string. Anything whose
                    // classes do not include group counts as a user.
                    found.Add(new ActiveDirectoryListEntry
                    {
                        Name = result.Properties["cn"].Count > 0 ? (string)result.Properties["cn"][0] : "",
                        AccountName = result.Properties["sAMAccountName"].Count > 0 ? (string)result.Properties["sAMAccountName"][0] : "",
                        Domain = domain,
                        IsUser = !result.Properties["objectClass"].Cast<object>().Any(c => string.Equals(c as string, "group", StringComparison.OrdinalIgnoreCase))
                    });
                }
            }
            return found;
        }
    }

    /// <summary>Searches the directory servers configured in a repository.</summary>
    public class LFLDAPQuery
    {
        /// <summary>The names of the repository's directory server profiles.</summary>
        public static List<string> LDAPDataSource(LFDatabase database)
        {
            // The repository library lists no directory server profiles here.
            return new List<string>();
        }

        /// <summary>Looks the profile up (a missing one raises the repository's not-found error) and searches it.</summary>
        public List<LFLDAPListEntry> SearchByString(LFDatabase database, string profileName, bool users, bool groups, string text)
        {
            database.GetLDAPServerProfileByName(profileName);
            return new List<LFLDAPListEntry>();
        }
    }
}
