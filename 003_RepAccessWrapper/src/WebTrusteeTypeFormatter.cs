/*
 * Maps a repository trustee type, its SID string and a user flag to the web-facing trustee type.
 */
using Obnevio.RepositoryAccess;
using WebAdminResources;
using WebAdminUtil;
using System;
using WebAdminShared.DataObjects;

namespace RepAccessWrapper
{
    public class WebTrusteeTypeFormatter
    {

        public static WebTrusteeType FormattWebTrusteeType(string sid, TrusteeType type, bool isUser)
        {
            if (type == TrusteeType.Group)
            {
                // Equals is called on sid, so a null sid throws here for Group trustees.
                if (sid.Equals(WebTrusteeSid.EVERYONE_SID))
                    return WebTrusteeType.Everyone;
                if (sid.Equals(WebTrusteeSid.CREATOR_SID))
                    return WebTrusteeType.Creator;
                if (isUser)
                    return WebTrusteeType.SystemUser;
                return WebTrusteeType.SystemGroup;
            }
            if (type == TrusteeType.LdapGroup)
            {
                if (isUser)
                    return WebTrusteeType.LdapUser;
                return WebTrusteeType.SystemGroup;
            }
            // Other types are cast by number, so this relies on the two enums sharing underlying
            // values.
            return (WebTrusteeType)type;
        }
        
    }
}
