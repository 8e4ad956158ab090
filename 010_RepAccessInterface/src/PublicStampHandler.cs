/*
 * Manages a repository's public stamps through a session: it lists them together with the caller's
 * personal-stamp privilege, fetches image bytes, renames, deletes, creates stamps from uploaded
 * bytes and copies them from another repository connection. BuildPublicStampsXMLString exports
 * chosen stamps as XML, with image bytes hex-encoded by HexEncodeBuffer. AddXMLItems imports such
 * XML, decodes with HexDecodeBuffer and applies a conflict rule to each stamp name. Stamp IDs
 * travel as decimal strings and are parsed with int.Parse wherever they come back in. Every write
 * goes to the session of the RepositoryConnection given to the constructor.
 */
using System;
using System.Collections.Generic;
using Obnevio.RepositoryAccess;
using WebAdminShared;
using System.IO;
using System.Xml;
using WebAdminResources;

namespace RepAccessInterface
{
    class PublicStampHandler:WebAdminShared.Interfaces.IPublicStamp
    {
        private RepositoryConnection m_repConn;

        internal PublicStampHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }
        #region IPublicStamp Members
        public WebAdminShared.DataObjects.PublicStampInfo GetAllStamps()
        {
            List<WebAdminShared.DataObjects.WebPublicStamp> allStamps = new List<WebAdminShared.DataObjects.WebPublicStamp>();
            StampInfoReader infoReader;
            infoReader = Stamp.EnumPublicStamps(m_repConn.Session);
            foreach (StampInfo info in infoReader)
            {
                WebAdminShared.DataObjects.WebPublicStamp stamp = new WebAdminShared.DataObjects.WebPublicStamp();
                stamp.ID = info.Id.ToString();
                stamp.Name = info.Name;
                allStamps.Add(stamp);
            }

            WebAdminShared.DataObjects.PublicStampInfo ret = new WebAdminShared.DataObjects.PublicStampInfo();
            ret.Stamps = allStamps.ToArray();
            // HasPrivilegeStamp reports the CreatePersonalStamps privilege, not anything about the
            // public stamps listed above.
            ret.HasPrivilegeStamp = GetPriStamps();
            return ret;
        }

        public bool GetPriStamps()
        {
            return m_repConn.Session.HasAnyPrivileges(Privileges.CreatePersonalStamps);
        }

        public byte[] GetStampData(string id)
        {
            StampInfo info = Stamp.GetInfo(int.Parse(id), m_repConn.Session);
            // The as cast makes ImageData that is not a byte[] come back as null instead of
            // throwing.
            return info.ImageData as byte[];
        }

        /// <summary>
        /// Ids are handled in order, and an id that int.Parse or the lookup rejects throws, leaving
        /// the earlier stamps already deleted and saved.
        /// </summary>
        public void DeleteStamp(string[] ids)
        {
            foreach (string id in ids)
            {
                StampInfo stamp = Stamp.GetInfo(int.Parse(id), m_repConn.Session);
                stamp.Delete();
                stamp.Save();
            }
        }

        public void EditStamp(WebAdminShared.DataObjects.WebPublicStamp stamp)
        {
            StampInfo current = Stamp.GetInfo(int.Parse(stamp.ID), m_repConn.Session);
            current.Name = stamp.Name;
            current.Save();
        }

        public void CreateStamp(WebAdminShared.DataObjects.WebPublicStamp stamp)
        {
            StampInfo newStamp = new StampInfo();
            // The first 14 bytes of the upload are dropped and the rest becomes the image, so a
            // 1,014-byte upload stores 1,000 bytes. Data shorter than 14 bytes gives a negative
            // array size, which throws OverflowException.
            newStamp.ImageData = new byte[stamp.Data.Length - 14];
            newStamp.Name = stamp.Name;
            System.Array.Copy(stamp.Data, 14, newStamp.ImageData, 0, stamp.Data.Length - 14);
            newStamp.Session = m_repConn.Session;
            newStamp.Save();
        }

        public void PasteStamps(WebAdminShared.DataObjects.ClipboardObject clipFieldObject, WebAdminShared.Interfaces.IRepositoryConnection conn)
        {
            foreach (string id in clipFieldObject.IDs)
            {
                // Each id is read through the source connection's session, so conn must be a
                // RepositoryConnection or the cast throws InvalidCastException.
                StampInfo clipLocalStamp = Stamp.GetInfo(int.Parse(id), ((RepositoryConnection)conn).Session);
                // The copy is detached from the source session before Stamp.Create binds it to
                // this handler's session.
                clipLocalStamp.Session = null;
                StampInfo newStamp = Stamp.Create(clipLocalStamp, true, m_repConn.Session);
                newStamp.Save();
            }
        }

        /// <summary>
        /// Conflict rules for each stamp whose name is non-empty. AlwaysCreate always creates a new
        /// stamp. NotExistCreate and UpdateCreate create one only when no public stamp has that name. UpdateCreate and
        /// Update overwrite an existing stamp. Update with no existing stamp, and NotExistCreate with one,
        /// leave it alone.
        /// </summary>
        public void AddXMLItems(string strXml, WebAdminShared.DataObjects.ConflictReolution conflict)
        {
            XmlDocument doc = new XmlDocument();
            // With a null XmlResolver, Load does not fetch external DTDs or entities.
            doc.XmlResolver = null;

            //XmlStrConvert
            byte[] ubyts = System.Text.Encoding.UTF8.GetBytes(strXml);
            MemoryStream fs = new MemoryStream(ubyts);
            fs.Flush();
            fs.Position = 0;
            doc.Load(fs);

            System.Xml.XmlNamespaceManager nsmgr = new System.Xml.XmlNamespaceManager(doc.NameTable);
            // This binds the prefix ns to the stamp namespace URI so the XPath below can match
            // elements in that namespace.
            nsmgr.AddNamespace("ns", "http://obnevio.com/namespaces/cr/");

            bool bstampexist = false;
            bool bcreate = false;
            StampInfo stempStamp;
            string xmlAttribute = "";
            // Stamp elements are matched only in the Obnevio namespace, which is the one
            // written by BuildPublicStampsXMLString.
            System.Xml.XmlNodeList stampNodeList = doc.DocumentElement.SelectNodes("//ns:stamp", nsmgr);
            foreach (XmlElement el in stampNodeList)
            {
                // All three flags and the stamp are reset for each element, so one element's
                // lookup result never carries over to the next.
                bstampexist = false;
                bcreate = false;
                stempStamp = null;
                xmlAttribute = el.GetAttribute("stampName");
                // Elements whose stampName is missing or empty are ignored, because GetAttribute
                // returns an empty string when the attribute is absent.
                if (xmlAttribute != "")
                {
                    try
                    {
                        // Any exception from this lookup is taken to mean no public stamp has that
                        // name, which leaves bstampexist false and stempStamp null.
                        stempStamp = Stamp.GetInfoPublic(xmlAttribute, m_repConn.Session);
                        bstampexist = true;
                    }
                    catch (Exception ex)
                    {
                    }

                    // With UpdateCreate and an existing stamp, this test fails and the next one
                    // passes, so the existing object is updated. With Update and no stamp,
                    // stempStamp is null and the element is skipped.
                    if ((bstampexist == false
                        && (WebAdminShared.DataObjects.ConflictReolution.NotExistCreate == conflict
                        || WebAdminShared.DataObjects.ConflictReolution.UpdateCreate == conflict))
                        || WebAdminShared.DataObjects.ConflictReolution.AlwaysCreate == conflict)
                    {
                        //add new
                        stempStamp = new StampInfo();
                        bcreate = true;
                    }
                    else if ((WebAdminShared.DataObjects.ConflictReolution.UpdateCreate == conflict
                        || WebAdminShared.DataObjects.ConflictReolution.Update == conflict)
                        && stempStamp != null)
                    {
                        bcreate = false;
                    }
                    else
                    {
                        continue;
                    }

                    stempStamp.Name = xmlAttribute;
                    xmlAttribute = el.GetAttribute("data");
                    // GetAttribute never returns null, so a missing data attribute arrives as an
                    // empty string, fails decoding and skips the element. A bad prefix or odd
                    // length also skips it, but a non-hex pair after a valid prefix throws
                    // FormatException out of the whole import.
                    if (xmlAttribute != null)
                    {
                        if (HexDecodeBuffer(xmlAttribute) == null)
                        {
                            continue;
                        }
                        else
                        {
                            stempStamp.ImageData = HexDecodeBuffer(xmlAttribute);
                        }
                    }

                    if (bcreate == true)
                    {
                        // New stamps go through Stamp.Create with this session, and existing ones
                        // are saved in place.
                        stempStamp = Stamp.Create(stempStamp, true, m_repConn.Session);
                    }
                    else
                    {
                        stempStamp.Save();
                    }
                }
            }
        }

        public string BuildPublicStampsXMLString(string[] ids)
        {
            XmlDocument doc = new XmlDocument();
            XmlNode docNode = doc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            doc.AppendChild(docNode);

            XmlElement repositoryNode = doc.CreateElement("repository");
            repositoryNode.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            repositoryNode.SetAttribute("version", "1.1");
            repositoryNode.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);
            doc.AppendChild(repositoryNode);

            XmlElement stampsNode = doc.CreateElement("stamps");
            stampsNode.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            stampsNode.SetAttribute("version", "1.1");
            stampsNode.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);
            repositoryNode.AppendChild(stampsNode);

            int nId = 1;
            foreach (string id in ids)
            {
                // Get Stamp String
                StampInfo stampInfo = Stamp.GetInfo(int.Parse(id), m_repConn.Session);

                // Create the new Stamp string
                XmlElement newStampNode = doc.CreateElement("stamp");
                // The id attribute is a running count starting at 1, not the repository id that
                // was passed in.
                newStampNode.SetAttribute("id", (nId++).ToString());
                newStampNode.SetAttribute("stampName", stampInfo.Name);
                newStampNode.SetAttribute("data", HexEncodeBuffer(stampInfo.ImageData));
                stampsNode.AppendChild(newStampNode);
                string strTempData = HexEncodeBuffer(stampInfo.ImageData);
            }
            return doc.OuterXml;
        }

        /// <summary>
        /// BitConverter turns {0x0A, 0xFF} into 0A-FF, and dropping the dashes and adding the
        /// prefix gives 0x0AFF. An empty array gives an empty string with no prefix, and
        /// HexDecodeBuffer rejects that string.
        /// </summary>
        private string HexEncodeBuffer(byte[] data)
        {
            string hexdata = "";

            if (data.Length > 0)
            {
                hexdata = "0x";
                hexdata = hexdata + (BitConverter.ToString(data)).Replace("-", "");
            }
            return hexdata;

        }

        private byte[] HexDecodeBuffer(string data)
        {
            // Only a lowercase 0x prefix and an even total length are accepted, and anything else
            // returns null. 0x0AFF gives {0x0A, 0xFF}, 0x alone gives an empty array, and 0x0AF is
            // rejected for its odd length.
            if (data.Length < 2 || String.Equals(data.Substring(0, 2), "0x") == false || data.Length % 2 != 0) { return null; }
            byte[] ret = new byte[(data.Length - 2) / 2];
            int destIndex = 0;
            for (int i = 2; i < data.Length; i = i + 2)
            {
                string temp = data.Substring(i, 2);
                // Each two-character pair after the prefix is parsed as hex into the next byte, so
                // a non-hex pair throws FormatException.
                ret[destIndex] = byte.Parse(data.Substring(i, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                destIndex++;
            }
            return ret;
        }
        #endregion
    }
}
