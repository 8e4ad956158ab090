/*
 * Reads and edits the name/value attributes of a trustee, identified by a SID string and looked up
 * through Trustee.GetInfo with the session. Each instance method fetches the trustee afresh,
 * changes its attribute collection and calls Save so the change persists. The static helpers move
 * attributes in and out of XML: InsertXml and ParseXml write and read a "properties" element
 * inside a larger document, and do so only for a privileged caller or the trustee itself.
 * BuildXMLString exports chosen attributes as Properties/Attribute/Name/Data, the same shape
 * AddXMLItems imports under a conflict policy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Web;

using System.Security.Permissions;
using System.Security.Principal;

using System.IO;

using Obnevio.RepositoryAccess;

using WebAdminShared.DataObjects;

using System.Xml;

namespace RepAccessWrapper
{
    public class WebAdminTrusteeAttribute : IWebaAdminTabBase<WebTrustee,string>
    {
        /// <summary>
        /// Session passed to every Trustee.GetInfo lookup made by the instance methods; set only by
        /// the constructor.
        /// </summary>
        Session m_Session = null;

        public WebAdminTrusteeAttribute(Session session)
        {
            m_Session = session;
        }

        public WebTrustee GetInfo(string id)
        {
            // Single-trustee info is not offered here; callers use the attribute methods instead.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Lists the trustee's attributes, hiding keys ending in "$" unless showSysAttr is true,
        /// and returns the distinct bracketed types found in key names through reqData.reservation.
        /// </summary>
        public WebAttributes[] GetAccountAttributesList(string id,bool showSysAttr, JqRequestData reqData)
        {
            List<WebAttributes> attrInfoList = new List<WebAttributes>();
            SecurityIdentifier sid = new SecurityIdentifier(id);

            int counter = 0;
            string resivedType = null;

            int iMall = 0;
            int iMend = 0;

            List<String> reservedTypes = new List<string>();

            TrusteeInfo m_TrusteeInfo = Trustee.GetInfo(sid, m_Session);

            foreach (KeyValuePair<string, string> kp in m_TrusteeInfo.GetAttributes().ToArray())
            {
                if (!kp.Key.EndsWith("$") || showSysAttr)
                {
                    // Uses the first '[' and first ']'; for "Phone[work]" iMall is 5 and iMend is
                    // 10, so after the increment Substring(6, 4) yields "work".
                    iMall = kp.Key.IndexOf('[');
                    iMend = kp.Key.IndexOf(']');

                    // Empty brackets such as "Phone[]" (iMend equals iMall + 1) and a ']' before
                    // the '[' add no type.
                    if (iMall != -1 && iMend != -1 && iMend > iMall + 1)
                    {
                        iMall++;
                        resivedType = kp.Key.Substring(iMall, iMend - iMall);

                        // Case-insensitive check, so "Work" and "work" count once and the first
                        // spelling seen is kept.
                        if (!reservedTypes.Exists(key => string.Compare(key, resivedType, true) == 0))
                        {
                            reservedTypes.Add(resivedType);
                        }
                    }

                    // ID is the position among shown entries only; Name stays raw while RawData
                    // and Data are HTML-encoded for display.
                    attrInfoList.Add(new WebAttributes
                    {
                        ID = counter++,
                        Name = kp.Key,
                        RawData = HttpUtility.HtmlEncode(kp.Key),
                        Data = HttpUtility.HtmlEncode(kp.Value)
                    });
                }
            }

            // Set even when nothing matched, giving an empty array.
            reqData.reservation = reservedTypes.ToArray();

            return attrInfoList.ToArray();
        }

        public void AddAccountAttributes(string id, WebAttributes attrInfo)
        {
            SecurityIdentifier sid = new SecurityIdentifier(id);
            TrusteeInfo m_Trustee = Trustee.GetInfo(sid, m_Session);

            TrusteeAttributeCollection attrDic = m_Trustee.GetAttributes();

            // Name and Data are stored exactly as received, with no HTML decoding.
            attrDic.Add(new KeyValuePair<string, string>(attrInfo.Name, attrInfo.Data));

            attrDic.Save();
        }

        public void RemoveAccountAttributes(string id, WebAttributes[] attrList)
        {
            SecurityIdentifier sid = new SecurityIdentifier(id);
            TrusteeInfo m_Trustee = Trustee.GetInfo(sid, m_Session);

            TrusteeAttributeCollection attrDic = m_Trustee.GetAttributes();

            foreach (WebAttributes attrInfo in attrList)
            {
                // Names are HTML-decoded first, so "a&amp;b" removes the stored key "a&b".
                attrDic.Remove(HttpUtility.HtmlDecode(attrInfo.Name));
            }

            // A single Save after all removals.
            attrDic.Save();
        }

        public void ModifyAccountAttributes(string id, WebAttributes attrInfo)
        {
            SecurityIdentifier sid = new SecurityIdentifier(id);
            TrusteeInfo m_Trustee = Trustee.GetInfo(sid, m_Session);

            TrusteeAttributeCollection attrDic = m_Trustee.GetAttributes();

            // Indexer assignment stores the value under the raw name; unlike removal, the name is
            // not HTML-decoded.
            attrDic[attrInfo.Name] = attrInfo.Data;
            attrDic.Save();
        }

        /// <summary>
        /// Writes a "properties" element only when the session may manage the trustee: S-1-1-0
        /// (Everyone) needs ManageTrusteeAttributes, any other SID needs ManageUsersAndGroups, and
        /// a user always qualifies for their own SID.
        /// </summary>
        public static void InsertXml(XmlDocument xmldoc, ref XmlElement ele, Session session, TrusteeInfo trusteeinfo)
        {
            bool raTrustee = false;

            if (trusteeinfo.Sid.Value.Equals("S-1-1-0"))
            {
                raTrustee = session.HasAnyPrivileges(Privileges.ManageTrusteeAttributes);

            }
            else
            {
                raTrustee = session.HasAnyPrivileges(Privileges.ManageUsersAndGroups);
            }

            bool m_bPriv = ((raTrustee) || trusteeinfo.Sid.Value == session.UserIdentity.Value) ? true : false;

            // Without permission the element is simply omitted; no error is raised.
            if (m_bPriv)
            {
                XmlElement keyEle = xmldoc.CreateElement("properties");
                XmlElement attrEle;


                foreach (KeyValuePair<string, string> kp in trusteeinfo.GetAttributes().ToArray())
                {
                    attrEle = xmldoc.CreateElement("attribute");
                    attrEle.SetAttribute("name", kp.Key);
                    // SetAttribute escapes attribute text on output, so ParseXml reads back the
                    // original value.
                    attrEle.SetAttribute("data", kp.Value);

                    keyEle.AppendChild(attrEle);
                }

                ele.AppendChild(keyEle);
            }

        }

        /// <summary>
        /// For a permitted caller, replaces the trustee's whole attribute set with the
        /// properties/attribute children of node; without permission nothing changes and no error
        /// is raised.
        /// </summary>
        public static void ParseXml(XmlElement node, XmlNamespaceManager nsMgr, TrusteeInfo trusteeinfo, Session session)
        {
            string name, data;
            bool raTrustee = false;

            if (trusteeinfo.Sid.Value.Equals("S-1-1-0"))
            {
                raTrustee = session.HasAnyPrivileges(Privileges.ManageTrusteeAttributes);
            }
            else
            {
                raTrustee = session.HasAnyPrivileges(Privileges.ManageUsersAndGroups);
            }

            bool m_bPriv = ((raTrustee) || trusteeinfo.Sid.Value == session.UserIdentity.Value) ? true : false;

            TrusteeAttributeCollection mAttr = trusteeinfo.GetAttributes();
            if (m_bPriv)
            {
                // Clearing first means any attribute absent from the XML is deleted on Save.
                mAttr.Clear();
                if (node.SelectNodes("child::ns:properties/ns:attribute", nsMgr).Count > 0)
                {
                    foreach (XmlElement attrNode in node.SelectNodes("child::ns:properties/ns:attribute", nsMgr))
                    {
                        name = attrNode.GetAttribute("name");
                        data = attrNode.GetAttribute("data");
                        // Entries with a missing or empty name are skipped; a missing data
                        // attribute yields an empty string.
                        if (!string.IsNullOrEmpty(name))
                        {
                            mAttr.Add(name, data);
                        }
                    }
                }
                // Saved even when no attribute nodes exist, so an empty properties list clears
                // everything.
                mAttr.Save();

            }
        }


        /// <summary>
        /// Imports Attribute elements from strXml into the trustee's attributes, resolving name
        /// clashes according to conflict.
        /// </summary>
        public static void AddXMLItems(string strXml, string id, AttrConflictReolution conflict, Session session)
        {
            XmlDocument xDoc = new XmlDocument();
            // With no resolver, no external DTDs or entities are fetched while loading.
            xDoc.XmlResolver = null;
            byte[] xmlbyte = Encoding.UTF8.GetBytes(strXml);

            MemoryStream m_strm = new MemoryStream(xmlbyte);
            m_strm.Flush();
            m_strm.Position = 0;

            xDoc.Load(m_strm);

            // "//Attribute" matches Attribute elements at any depth, not only under the root.
            XmlNodeList attrList = xDoc.DocumentElement.SelectNodes("//Attribute");
            SecurityIdentifier sid = new SecurityIdentifier(id);
            TrusteeAttributeCollection mAttr = Trustee.GetInfo(sid,session).GetAttributes();
            
            List<string> conflictList = new List<string>();

            foreach (XmlElement node in attrList)
            {
                XmlNode nName = node.SelectSingleNode("child::Name");
                XmlNode nData = node.SelectSingleNode("child::Data");

                // Attribute elements lacking a Name or Data child are ignored.
                if (nName != null && nData != null)
                {
                    if (mAttr.Keys.Contains(nName.InnerText))
                    {
                        // ReturnErrorStop stops at the first clash, but values already assigned earlier in
                        // the loop are still saved below before the exception is thrown.
                        if (conflict == AttrConflictReolution.ReturnErrorStop)
                        {
                            conflictList.Add(nName.InnerText);
                            break;
                        }
                        else if (conflict == AttrConflictReolution.ReturnErrorContinue)
                        {
                            conflictList.Add(nName.InnerText);
                            continue;
                        }
                    }

                    // With Cancel nothing is written, whether the name clashes or not; any policy
                    // other than the two error ones overwrites existing values.
                    if (conflict != AttrConflictReolution.Cancel)
                    {

                        mAttr[nName.InnerText] = nData.InnerText;
                    }
                }
            }//foreach

            // Saves before reporting conflicts, so non-clashing values assigned earlier persist
            // even when an exception follows.
            mAttr.Save();

            if (conflictList.Count > 0)
            {
                // The message lists clashing names joined by commas, for example "Phone,Email".
                string exMsg = string.Join(",", conflictList.ToArray());

                throw new WebAdminException(exMsg);
            }

        }

        /// <summary>
        /// Builds an export document for the named attributes; each entry of ids is URL-decoded
        /// into the attribute name, e.g. "Phone%5Bwork%5D" becomes "Phone[work]".
        /// </summary>
        public static string BuildXMLString(string sid,string[] ids,Session session)
        {
            // Create the xml implementation object
            XmlDocument xmlDoc = new XmlDocument();

            // Create the new element with it it's name
            XmlElement attrs = xmlDoc.CreateElement("Properties");

            // Append it to the root
            xmlDoc.AppendChild(attrs);


            TrusteeAttributeCollection mAttr = Trustee.GetInfo(new SecurityIdentifier(sid), session).GetAttributes();

            string name;
            XmlElement attrEle;
            XmlNode eleName,eleData;

            foreach (string id in ids)
            {
                name = HttpUtility.UrlDecode(id);
                attrEle = xmlDoc.CreateElement("Attribute");

                eleName = xmlDoc.CreateElement("Name");
                eleName.InnerText = name;

                eleData = xmlDoc.CreateElement("Data");
                // The value comes from the collection indexer for the decoded name.
                eleData.InnerText = mAttr[name];

                attrEle.AppendChild(eleName);
                attrEle.AppendChild(eleData);

                attrs.AppendChild(attrEle);

            }

            // Returned without an XML declaration, since none is added to the document.
            return xmlDoc.OuterXml;
        }
    }
}
