/*
 * Exposes the repository's LDAP server profiles to the web admin layer through IServerProfile and
 * copies fields between LdapServerProfileInfo and WebServerProfile in both directions. Instance
 * methods use the session of the connection given to the internal constructor, while the static
 * RetrieveLDAPProfile takes its session as a parameter and matches an account name to a profile.
 * Reads fetch one profile by id or enumerate all of them, and writes set fields on a profile info
 * object before calling Save or LdapServerProfile.Create. DeleteServerProfiles checks trustee LDAP
 * accounts before removing profiles and throws a WebAdminException if any requested profile was
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WebAdminShared.Interfaces;
using Obnevio.RepositoryAccess;

namespace RepAccessInterface
{
    /// <summary>
    /// Server profile handling
    /// </summary>
    public class ServerProfileHandler : IServerProfile
    {

        /// <summary>
        /// Connection whose Session the instance methods pass to the repository; set once in the
        /// constructor.
        /// </summary>
        RepositoryConnection m_repConn = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="repConn">RepositoryConnection object</param>
        internal ServerProfileHandler(RepositoryConnection repConn) :
            base()
       {
            this.m_repConn = repConn;
       }

        /// <summary>
        /// The returned ID is the argument, not the profile's Id. Unlike GetServerProfilesInfo,
        /// this does not fill HasPrivilege_Trustee.
        /// </summary>
        public WebAdminShared.DataObjects.WebServerProfile GetLdapServerProfilesInfo(int id)
        {
            LdapServerProfileInfo sInfo = LdapServerProfile.GetInfo(id, this.m_repConn.Session);

            WebAdminShared.DataObjects.WebServerProfile info = new WebAdminShared.DataObjects.WebServerProfile();
            info.ID = id;
            info.Name = sInfo.Name;
            info.ServerName = sInfo.ServerName;
            info.IsUsingTls = sInfo.IsUsingTls;
            info.DistinguishedNameBase = sInfo.DistinguishedNameBase;
            info.SchemaType = (WebAdminShared.DataObjects.WebLdapSchemaType)sInfo.SchemaType;
            info.LfsUsername = sInfo.LdapUserName;
            info.UniqueAttribute = sInfo.UniqueAttribute;

            return info;
        }

        /// <summary>
        /// Builds one summary per enumerated profile; the LDAP user name and password are not
        /// copied into the list items.
        /// </summary>
        public WebAdminShared.DataObjects.WebServerProfile[] GetServerProfilesList()
        {
            List<WebAdminShared.DataObjects.WebServerProfile> profileList = new List<WebAdminShared.DataObjects.WebServerProfile>();
            LdapServerProfileInfoReader reader = LdapServerProfile.EnumLdapServerProfiles(this.m_repConn.Session);
            foreach (LdapServerProfileInfo profile in reader)
            {
                profileList.Add(new WebAdminShared.DataObjects.WebServerProfile
                {
                    ID = profile.Id,
                    Name = profile.Name,
                    DistinguishedNameBase = profile.DistinguishedNameBase,
                    IsUsingTls = profile.IsUsingTls,
                    ServerName = profile.ServerName,
                    SchemaType = (WebAdminShared.DataObjects.WebLdapSchemaType)profile.SchemaType,
                    UniqueAttribute = profile.UniqueAttribute,
                });
            }

            return profileList.ToArray();
        }

        /// <summary>
        /// With an "@", the text after the first "@" is compared with profile Name, so "user@Main"
        /// looks for a profile named "Main". Otherwise the text after the first "," is compared
        /// with DistinguishedNameBase, so "cn=user,dc=corp" looks for "dc=corp". With neither
        /// character, index stays -1 and the whole string is compared. Matching ignores case, the
        /// first match wins, and null means no match.
        /// </summary>
        public static LdapServerProfileInfo RetrieveLDAPProfile(string strAccountName, Session session)
        {
            int index = strAccountName.IndexOf("@");
            string val = "Name";

            // find a "," in the user name
            if (index == -1)
            {
                index = strAccountName.IndexOf(",");
                val = "DistinguishedNameBase";
            }

            string distinguishedNameBase = strAccountName.Substring(index + 1);

            LdapServerProfileInfo targetProfile = null;
            LdapServerProfileInfoReader reader = LdapServerProfile.EnumLdapServerProfiles(session);
            foreach (LdapServerProfileInfo serverProfile in reader)
            {
                // The property named in val is read by reflection, so val must name a string
                // property of LdapServerProfileInfo.
                string itemValue = (string)typeof(LdapServerProfileInfo).GetProperty(val).GetValue(serverProfile, null);

                // case insensitive
                if (String.Compare(distinguishedNameBase, itemValue, true) == 0)
                {
                    targetProfile = serverProfile;
                    break;
                }
            }

            return targetProfile;
        }

        /// <summary>
        /// The ID comes from the stored profile. HasPrivilege_Trustee requires every
        /// trustee-management privilege (HasAllPrivileges), unlike the HasAnyPrivileges checks
        /// elsewhere.
        /// </summary>
        public WebAdminShared.DataObjects.WebServerProfile GetServerProfilesInfo(int id)
        {
            LdapServerProfileInfo sInfo = LdapServerProfile.GetInfo(id, this.m_repConn.Session);

            WebAdminShared.DataObjects.WebServerProfile info = new WebAdminShared.DataObjects.WebServerProfile();
            info.ID = sInfo.Id;
            info.Name = sInfo.Name;
            info.DistinguishedNameBase = sInfo.DistinguishedNameBase;
            info.IsUsingTls = sInfo.IsUsingTls;
            info.ServerName = sInfo.ServerName;
            info.SchemaType = (WebAdminShared.DataObjects.WebLdapSchemaType)sInfo.SchemaType;
            info.LfsUsername = sInfo.LdapUserName;
            info.UniqueAttribute = sInfo.UniqueAttribute;
            info.HasPrivilege_Trustee = this.m_repConn.Session.HasAllPrivileges(Privileges.TrusteeManagementPermission);

            return info;
        }
        /// <summary>
        /// Loads the stored profile, overwrites its fields and saves. A null Password leaves the
        /// stored password as it was.
        /// </summary>
        public void SetServerProfilesInfo(int id, WebAdminShared.DataObjects.WebServerProfile info)
        {
            LdapServerProfileInfo lServerInfo = LdapServerProfile.GetInfo(id, this.m_repConn.Session);

            lServerInfo.Name = info.Name;
            lServerInfo.DistinguishedNameBase = info.DistinguishedNameBase;
            lServerInfo.ServerName = info.ServerName;
            lServerInfo.SchemaType = (LdapSchemaType)info.SchemaType;
            lServerInfo.IsUsingTls = info.IsUsingTls;
            lServerInfo.LdapUserName = info.LfsUsername;
            lServerInfo.UniqueAttribute = info.UniqueAttribute;
            if (info.Password != null)
            {
                lServerInfo.LdapPassword = info.Password;
            }
            lServerInfo.Save();
        }
        /// <summary>
        /// New profiles always use anonymous binding. The id comes from the object that Create
        /// returns, not from the one built here.
        /// </summary>
        public int CreateServerProfiles(WebAdminShared.DataObjects.WebServerProfile info)
        {
            var newProfile = new LdapServerProfileInfo();
            newProfile.DistinguishedNameBase = info.DistinguishedNameBase;
            newProfile.SchemaType = (LdapSchemaType)info.SchemaType;
            newProfile.AuthenticationType = LdapAuthenticationType.AnonymousBinding;
            newProfile.ServerName = info.ServerName;
            newProfile.IsUsingTls = info.IsUsingTls;
            newProfile.Name = info.Name;
            newProfile.LdapUserName = info.LfsUsername;
            newProfile.LdapPassword = info.Password;
            newProfile.UniqueAttribute = info.UniqueAttribute;

            newProfile = LdapServerProfile.Create(newProfile, this.m_repConn.Session);

            return newProfile.Id;
        }

        /// <summary>
        /// Delete the Ldap server profiles from the repository if they are not reference by any entity
        /// </summary>
        /// <param name="idList">The ID list</param>
        public void DeleteServerProfiles(int[] idList)
        {
            //get all the reference entity list
            var referenceList = Obnevio.RepositoryAccess.Trustee.EnumGrantedLdapAccounts(this.m_repConn.Session)
                .Union(Obnevio.RepositoryAccess.Trustee.EnumDeniedLdapAccounts(this.m_repConn.Session))
                .Union(Obnevio.RepositoryAccess.Trustee.EnumSecuredLdapAccounts(this.m_repConn.Session));
            // DNs of every LDAP account that is granted, denied or secured; a profile whose DN
            // base occurs inside one of these counts as referenced.
            var referenceProfile = new List<string>();
            foreach (TrusteeInfo item in referenceList)
            {
                referenceProfile.Add(item.LdapDistinguishedName);
            }

            //get all the profiles
            var allProfileList = new List<WebAdminShared.DataObjects.WebServerProfile>();
            LdapServerProfileInfoReader reader = LdapServerProfile.EnumLdapServerProfiles(this.m_repConn.Session);
            foreach (LdapServerProfileInfo profile in reader)
            {
                allProfileList.Add(new WebAdminShared.DataObjects.WebServerProfile
                {
                    ID = profile.Id,
                    DistinguishedNameBase = profile.DistinguishedNameBase,
                });
            }

            // Set when any requested profile is kept; deletion still continues for the rest of the
            // ids, and the exception comes only after the loop.
            bool hasRef = false;
            foreach (int item in idList)
            {
                LdapServerProfileInfo sInfo = LdapServerProfile.GetInfo(item, this.m_repConn.Session);
                //count the number of the profiles that has the same dn
                int dnCount = allProfileList.Count(l => l.DistinguishedNameBase == sInfo.DistinguishedNameBase);
                //delete unless this is the last profile with the same dn and it is still referenced
                if ((dnCount > 1) || (dnCount == 1 && !referenceProfile.Exists(ldap => ldap.IndexOf(sInfo.DistinguishedNameBase) != -1)))
                {
                    LdapServerProfile.Delete(item, this.m_repConn.Session);
                    // Dropping the deleted profile keeps dnCount correct for later ids in the same
                    // call.
                    allProfileList.RemoveAll(l => l.ID == item);
                }
                else
                {
                    hasRef = true;
                }
            }

            if (hasRef)
            {
                // Thrown after the loop, so profiles deleted earlier in the call stay deleted.
                throw new WebAdminShared.DataObjects.WebAdminException(WebAdminResources.Properties.Resources.STR_PROFILE_LDAP_EXIST);
            }
        }

        /// <summary>
        /// Add Server Profile... for Migration functionality...
        /// </summary>
        /// <param name="info">info object</param>
        public void AddServerProfile(Dictionary<string, object> info)
        {
            // Keys not listed below are ignored. "IsSsl" turns TLS on whatever its value.
            // SchemaType and AuthenticationType values must be boxed as their enum or its
            // underlying type for the casts to work, and the string keys call ToString, so a null
            // value throws.
            LdapServerProfileInfo lServerInfo = new LdapServerProfileInfo();

            foreach (var pair in info)
            {
                switch (pair.Key)
                {
                    case "Name":
                        lServerInfo.Name = pair.Value.ToString();
                        break;
                    case "DistinguishedNameBase":
                        lServerInfo.DistinguishedNameBase = pair.Value.ToString();
                        break;
                    case "SchemaType":
                        lServerInfo.SchemaType = (Obnevio.RepositoryAccess.LdapSchemaType)pair.Value;
                        break;
                    case "AuthenticationType":
                        lServerInfo.AuthenticationType = (Obnevio.RepositoryAccess.LdapAuthenticationType)pair.Value;
                        break;
                    case "ServerName":
                        lServerInfo.ServerName = pair.Value.ToString();
                        break;
                    case "IsSsl":
                        lServerInfo.IsUsingTls = true;
                        break;
                    case "LfsUsername":
                        lServerInfo.LdapUserName = pair.Value.ToString();
                        break;
                    case "LfsPassword":
                        lServerInfo.LdapPassword = pair.Value.ToString();
                        break;
                    case "UniqueAttribute":
                        lServerInfo.UniqueAttribute = pair.Value.ToString();
                        break;
                }
            }

            //save back to profile
            LdapServerProfile.Create(lServerInfo, this.m_repConn.Session);
        }
        
    }
}
