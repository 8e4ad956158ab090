/*
 * Builds the web-facing list of LDAP accounts that have repository access, and copies such
 * accounts between repositories through an XML form. GetList merges the granted, denied and
 * secured account lists from the repository session, gives one entry per SID, and can read each
 * account's directory name. Paste and BuildXMLString both turn account IDs into XML through the
 * base class, using a session passed in or the handler's own.
 */
using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;
using System.DirectoryServices;
using System;
using System.Collections.Generic;
using System.Linq;
using WebAdminShared.Interfaces;
using System.Security.Principal;
using WebAdminUtil;

namespace RepAccessInterface
{
    /// <summary>
    /// Handler for LDAP trustees, working through the repository connection it is given at
    /// construction.
    /// </summary>
    class LFLDAPHandler : TrusteeHandlerWindowsLDAPBase
    {
        internal LFLDAPHandler( RepositoryConnection repConn )
            : base( repConn )
        {
        }

        public override WebTrustee[] GetList( JqRequestData reqData )
        {
            List<WebLdapUser> li = new List<WebLdapUser>();
            // The three enumerations are read once per call, so the list shows the repository's
            // state at that moment.
            TrusteeInfo[] granted = Trustee.EnumGrantedLdapAccounts( m_repConn.Session ).ToArray();
            TrusteeInfo[] refused = Trustee.EnumDeniedLdapAccounts( m_repConn.Session ).ToArray();
            TrusteeInfo[] secured = Trustee.EnumSecuredLdapAccounts( m_repConn.Session ).ToArray();

            SecurityIdentifier[] gra_li = granted.Select( l => l.Sid ).ToArray();
            SecurityIdentifier[] ref_li = refused.Select( l => l.Sid ).ToArray();

            // Union removes only entries that compare equal as TrusteeInfo objects, so the same
            // SID can still appear in more than one list; the sidUsed check below keeps only its
            // first occurrence.
            var comLi = granted.Union( refused ).Union( secured );
            List<SecurityIdentifier> sidUsed = new List<SecurityIdentifier>();
            DirectoryEntry de;
            // The data level does not change during a call, so this value is either set on every
            // pass or stays empty for all accounts.
            string userEntryName = "";

            // The server is taken from the session's repository name and port before any account
            // is built.
            m_server = WebNetUtil.GetServer( m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port );
            foreach( TrusteeInfo trusteeInfo in comLi )
            {
                if( !sidUsed.Contains( trusteeInfo.Sid ) )
                {
                    sidUsed.Add( trusteeInfo.Sid );
                    WebAuthenticationType auth;

                    // Granted takes precedence over refused, and refused over secured. An account
                    // only in the secured list is reported as NoSet.
                    if( gra_li.Contains( trusteeInfo.Sid ) )
                    {
                        auth = WebAuthenticationType.Trust;
                    }
                    else if( ref_li.Contains( trusteeInfo.Sid ) )
                    {
                        auth = WebAuthenticationType.Deny;
                    }
                    else
                    {
                        auth = WebAuthenticationType.NoSet;
                    }

                    // Creating the entry does not contact the directory; that happens only when a
                    // property is read below.
                    de = new DirectoryEntry( "LDAP://" + trusteeInfo.LdapDistinguishedName );
                    // The directory lookup runs only when a data level is requested. If the entry or
                    // its "name" property cannot be read, the name falls back to an empty string.
                    if( reqData.n_DataLevel != (int)WebDataLevelType.WA_UNDEF )
                    {
                        try
                        {
                            userEntryName = de.Properties["name"].Value.ToString();
                        }
                        catch( Exception )
                        {
                            userEntryName = "";
                        }
                    }

                    WebLdapUser user = new WebLdapUser()
                    {
                        Name = trusteeInfo.LdapFriendlyName,
                        ID = trusteeInfo.Sid.Value,
                        LdapDistinguishedName = trusteeInfo.LdapDistinguishedName,
                        AuthenticationType = auth,
                        ReadOnlyAccess = trusteeInfo.ReadOnlyAccess,
                        IsLdapUser = trusteeInfo.IsLdapUser,
                        NamedUserStatus = WebNamedUserStatus.None,
                        LastLogin = new WebDateTime() { LocaleFormatedTicks = m_repConn.Session.GetSessionLocale().Format( trusteeInfo.LastLogOn, LocaleFormat.LongDateTimePattern ), Ticks = trusteeInfo.LastLogOn.Ticks },
                        LastLogout = new WebDateTime() { LocaleFormatedTicks = m_repConn.Session.GetSessionLocale().Format( trusteeInfo.LastLogOut, LocaleFormat.LongDateTimePattern ), Ticks = trusteeInfo.LastLogOut.Ticks },
                        DirectoryEntryName = userEntryName
                    };

                    // None is only a starting value. The status read from the server replaces
                    // it.
                    user.NamedUserStatus = GetNamedUserStatusFromServer( user );

                    li.Add( user );
                }
            }
            return li.ToArray();
        }

        public override void Paste( ClipboardObject clipFieldObject, IRepositoryConnection conn )
        {
            // The IDs are resolved against the session of the connection passed in, not this
            // handler's own; a connection that is not a RepositoryConnection fails the cast.
            string xmlStr = _BuildWindowsAccXMLString( clipFieldObject.IDs, false, ((RepositoryConnection)conn).Session );

            // UpdateCreate sets how the base class resolves accounts that conflict with existing
            // ones.
            AddWindowsAccXMLItems( xmlStr, false, ConflictReolution.UpdateCreate, true );
        }

        public override string BuildXMLString( string[] ids, bool isWin )
        {
            // The isWin argument is not used; the XML is always built with false, from this
            // handler's session.
            return _BuildWindowsAccXMLString( ids, false, m_repConn.Session );
        }

        public override void AddXMLItems( string strXml, bool isWinAcc, ConflictReolution conflict, bool needTag )
        {
        }
    }
}
