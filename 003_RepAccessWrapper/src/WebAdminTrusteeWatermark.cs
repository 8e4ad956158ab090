/*
 * Reads and changes the watermark names attached to a trustee, both for the web admin and for XML
 * import and export. Instance methods resolve the trustee from its SID string using the
 * constructor's session. SetWatermarksInfo applies removals, then additions, saves, and returns
 * the list read back. The static InsertXml and ParseXml share one eligibility test and do nothing
 * unless it passes.
 */
using System;
using System.Linq;
using System.Xml;
using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;
using System.Security.Principal;
using WebAdminResources.Properties;

namespace RepAccessWrapper
{
    public class WebAdminTrusteeWatermark : IWebaAdminTabBase<WebTrustee, string>
    {
        Session m_Session;

        public WebTrustee GetInfo(string id)
        {
            throw new NotSupportedException();
        }

        public WebAdminTrusteeWatermark(Session session)
        {
            m_Session = session;
        }

        public WebWatermarks GetWatermarksInfo(string id)
        {
            SecurityIdentifier sid = new SecurityIdentifier(id);
            TrusteeInfo stlUser = Trustee.GetInfo(sid, m_Session);

            WebWatermarks watermarks = new WebWatermarks();
            watermarks.Watermarks = stlUser.GetWatermarks().ToArray();

            return watermarks;
        }

        public  WebWatermarks SetWatermarksInfo(string id, WebWatermarks info)
        {
            SecurityIdentifier sid = new SecurityIdentifier(id);
            TrusteeInfo stlUser = Trustee.GetInfo(sid, m_Session);

            // remove watermarks if we need to
            foreach (string watermark in info.RemoveWatermarkList)
            {
                stlUser.RemoveWatermark(watermark);
            }

            // add watermarks if we need to
            foreach (string watermark in info.AddWatermarkList)
            {
                stlUser.AddWatermark(watermark);
            }

            // save the changes
            stlUser.Save();

            // Reading back after Save returns the stored watermarks, not an echo of the request
            // lists.
            return this.GetWatermarksInfo(id);
        }

        public static void InsertXml(XmlDocument xmldoc, XmlElement ele, Session session, TrusteeInfo trusteeinfo, Server m_server)
        {
            AccountReference reference = new AccountReference(trusteeinfo.Sid, session);

            // Watermarks are handled only when the server has the watermark feature, the session
            // holds ModifyWindowsUsersGroups, and the trustee qualifies. A trustee qualifies as a
            // non-user Group, a non-user WindowsUserGroup, an Account, or SID S-1-1-0. Example: a
            // WindowsUserGroup reference whose IsUser is true fails, so no watermarks element is
            // written for it.
            bool enabledWatermarkFeature = m_server.Features.Contains(FEATURE.FEATURE_WATERMARK);
            bool sessionHasPrivileges = session.HasAnyPrivileges(Privileges.ModifyWindowsUsersGroups);
            bool isRegularUserAndGroup =
                ((reference.TrusteeType == TrusteeType.Group && !reference.IsUser) ||
                (reference.TrusteeType == TrusteeType.WindowsUserGroup && !reference.IsUser) ||
                reference.TrusteeType == TrusteeType.Account || reference.ToSecurityIdentifier().Value.Equals("S-1-1-0"));

            bool isValidForWatermarks = (enabledWatermarkFeature && sessionHasPrivileges) && isRegularUserAndGroup;

            if (isValidForWatermarks)
            {
                // add watermarks
                XmlElement lstWatermarks = xmldoc.CreateElement("watermarks");
                // A qualifying trustee with no watermarks still gets an empty watermarks element.
                foreach (string watermark in trusteeinfo.GetWatermarks().ToArray())
                {
                    XmlElement eleUsergroup = xmldoc.CreateElement("watermark");
                    eleUsergroup.InnerText = watermark;
                    lstWatermarks.AppendChild(eleUsergroup);
                }
                ele.AppendChild(lstWatermarks);
            }
        }

        public static void ParseXml(XmlElement node, XmlNamespaceManager nsMgr, TrusteeInfo trusteeinfo, Server m_server, Session session)
        {
            AccountReference reference = new AccountReference(trusteeinfo.Sid, session);

            // This is the same eligibility test as InsertXml, so import changes only trustees that
            // export would have written watermarks for.
            bool enabledWatermarkFeature = m_server.Features.Contains(FEATURE.FEATURE_WATERMARK);
            bool sessionHasPrivileges = session.HasAnyPrivileges(Privileges.ModifyWindowsUsersGroups);
            bool isRegularUserAndGroup =
                ((reference.TrusteeType == TrusteeType.Group && !reference.IsUser) ||
                (reference.TrusteeType == TrusteeType.WindowsUserGroup && !reference.IsUser) ||
                reference.TrusteeType == TrusteeType.Account || reference.ToSecurityIdentifier().Value.Equals("S-1-1-0"));

            bool isValidForWatermarks = (enabledWatermarkFeature && sessionHasPrivileges) && isRegularUserAndGroup;

            if (isValidForWatermarks)
            {
                // first, remove existing watermarks
                foreach (string watermark in trusteeinfo.GetWatermarks().ToArray())
                {
                    trusteeinfo.RemoveWatermark(watermark);
                }

                // now, assign the watermarks specified
                XmlNodeList nodesWatermarks = node.SelectNodes("child::ns:watermarks/ns:watermark", nsMgr);
                // When no watermark nodes are found, the trustee is saved with no watermarks.
                if (nodesWatermarks.Count > 0)
                {
                    // ok, now the new watermark list
                    foreach (XmlElement eleWatermark in nodesWatermarks)
                    {
                        trusteeinfo.AddWatermark(eleWatermark.InnerText);
                    }
                }

                trusteeinfo.Save();
            }
        }

        public static string[] GetWatermarksByGroupID(string groupsSid, Session session)
        {
            // A null or empty SID string raises a WebAdminException with the resource message
            // before any lookup.
            if (string.IsNullOrEmpty(groupsSid))
            {
                throw new WebAdminShared.DataObjects.WebAdminException(Resources.STR_GROUPID_IS_EMPTY);
            }
            SecurityIdentifier sid = new SecurityIdentifier(groupsSid);
            TrusteeInfo group = Trustee.GetInfo(sid, session);
            // Select(w => w) passes each watermark name through unchanged.
            return group.GetWatermarks().Select(w => w).ToArray();
        }
    }
}
