/*
 * Manages document link types in a repository session, each with a source label, target label and
 * description exposed as WebDocLink. Reads, edits, creates and deletes go straight through the
 * connection's session, and PasteDocLinks copies types in from another connection. AddXMLItems
 * imports the docrel format that BuildDocLinkXMLString writes and matches existing types by their
 * label pair. When it creates a type, GetValidName, with IsValidItemName as its check, adds or
 * raises a numbered suffix on the source label until no existing type has that label pair.
 */
using System;
using System.Collections.Generic;
using WebAdminShared.DataObjects;
using Obnevio.RepositoryAccess;
using System.Xml;
using WebAdminShared.Interfaces;

namespace RepAccessInterface
{
    class DocLinkHandler : IDocLink
    {
        /// <summary>
        /// Length cap for renamed source labels: GetValidName keeps its results at most one
        /// character shorter than this.
        /// </summary>
        private const int LF_DOCLINKMAXLENGTH = 64;

        private RepositoryConnection m_repConn;

        #region Public method

        internal DocLinkHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }
		#region IDocLink Members

        /// <summary>
        /// Enumerates every link type in the session and copies the same four fields as GetDocLink.
        /// </summary>
        public WebDocLink[] GetAllDocLinks()
        {
            List<WebDocLink> result = new System.Collections.Generic.List<WebDocLink>();
            EntryLinkTypeInfoReader reader = EntryLinkType.EnumAll(m_repConn.Session);
            foreach (EntryLinkTypeInfo linkInfo in reader)
            {
                WebDocLink oneLink = new WebDocLink();
                oneLink.ID = linkInfo.Id;
                oneLink.SourceLabel = linkInfo.SourceLabel;
                oneLink.TargetLabel = linkInfo.TargetLabel;
                oneLink.Description = linkInfo.Description;

                result.Add(oneLink);
            }

            return result.ToArray();
        }

        /// <summary>
        /// id goes through int.Parse, so a non-numeric id throws FormatException.
        /// </summary>
        public WebDocLink GetDocLinkById(string id)
        {
            EntryLinkTypeInfo linkInfo = EntryLinkType.GetInfo(int.Parse(id), m_repConn.Session);
            return GetDocLink(linkInfo);
        }

        private WebDocLink GetDocLink(EntryLinkTypeInfo linkInfo)
        {
            WebDocLink webLink = new WebDocLink();
            webLink.ID = linkInfo.Id;
            webLink.SourceLabel = linkInfo.SourceLabel;
            webLink.TargetLabel = linkInfo.TargetLabel;
            webLink.Description = linkInfo.Description;

            return webLink;
        }

        /// <summary>
        /// A repository error with code 9213 is rethrown as a new exception carrying only its
        /// message, and any other repository error is rethrown as is. Ids before a failing one have
        /// already been processed.
        /// </summary>
        public void DeleteDocLinks(string[] ids)
        {
            foreach (string id in ids)
            {
                try
                {
                    EntryLinkTypeInfo linkInfo = EntryLinkType.GetInfo(int.Parse(id), m_repConn.Session);
                    linkInfo.Delete();
                    linkInfo.Save();
                }
                catch (ObnevioRepositoryException ex)
                {
                    if (ex.ErrorCode == 9213)
                    {
                        throw new ObnevioRepositoryException(ex.Message);
                    }
                    else
                    {
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Each type is read through the source connection's session, detached by clearing Session,
        /// created in this session with the true flag and then saved. conn must be a
        /// RepositoryConnection or the cast throws.
        /// </summary>
        public void PasteDocLinks(ClipboardObject clipDocLinkObject, IRepositoryConnection conn)
        {
            foreach (string id in clipDocLinkObject.IDs)
            {
                EntryLinkTypeInfo linkInfo = EntryLinkType.GetInfo(int.Parse(id), ((RepositoryConnection)conn).Session);
                linkInfo.Session = null;
                EntryLinkTypeInfo newLinkInfo = EntryLinkType.Create(linkInfo, true, m_repConn.Session);
                newLinkInfo.Save();
            }
        }

        /// <summary>
        /// Looks up by link.ID and overwrites all three text fields before saving.
        /// </summary>
        public void EditDocLink(WebDocLink link)
        {
            EntryLinkTypeInfo linkInfo = EntryLinkType.GetInfo(link.ID, m_repConn.Session);
            linkInfo.SourceLabel = link.SourceLabel;
            linkInfo.TargetLabel = link.TargetLabel;
            linkInfo.Description = link.Description;

            linkInfo.Save();
        }

        /// <summary>
        /// Binds the session by property and saves directly rather than going through
        /// EntryLinkType.Create; the labels are stored as given.
        /// </summary>
        public void CreateDocLink(WebDocLink link)
        {
            EntryLinkTypeInfo linkInfo = new EntryLinkTypeInfo();
            linkInfo.SourceLabel = link.SourceLabel;
            linkInfo.TargetLabel = link.TargetLabel;
            linkInfo.Description = link.Description;
            linkInfo.Session = m_repConn.Session;

            linkInfo.Save();
        }

        /// <summary>
        /// True when the session holds the privilege to manage document link types.
        /// </summary>
        public bool HasManagePrivilege()
        {
            return m_repConn.Session.HasAnyPrivileges(Privileges.Document_Links_Manage_link_types);
        }

        #endregion

		/// <summary>
		/// False when any existing type has the same source and target labels, compared
		/// case-insensitively. Each call enumerates all link types again.
		/// </summary>
		private bool IsValidItemName(string strSourceName, string strTargetName)
        {
            bool result = true;

            EntryLinkTypeInfoReader reader = EntryLinkType.EnumAll(m_repConn.Session);
            foreach (EntryLinkTypeInfo doclink in reader)
            {
                if (strSourceName.Equals(doclink.SourceLabel, StringComparison.InvariantCultureIgnoreCase) && strTargetName.Equals(doclink.TargetLabel, StringComparison.InvariantCultureIgnoreCase))
                {
                    result = false;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Loops until the pair is free and changes only the source label. A label ending in "(n)"
        /// with n above 1 goes to n+1, and anything else gets " (2)" appended. If "Cites" is taken
        /// it becomes "Cites (2)", then "Cites (3)"; "Cites (1)" becomes "Cites (1) (2)".
        /// </summary>
        private string GetValidName(string strSourceName, string strTargetName)
        {
            while (!IsValidItemName(strSourceName, strTargetName))
            {
                bool usingReplace = false;
                //check last character
                if (strSourceName.EndsWith(")"))
                {
                    int openParanLoc = strSourceName.LastIndexOf('(');
                    if (openParanLoc > -1)
                    {
                        //found it
                        int currentNumber;
                        // TryParse leaves 0 when the text inside the parentheses is not a number,
                        // which falls through to the append branch below.
                        int.TryParse(strSourceName.Substring(openParanLoc + 1, strSourceName.Length - openParanLoc - 2), out currentNumber);
                        //increment, set it
                        if (currentNumber > 1) //dont match the case where we already added this number
                        {
                            currentNumber++;
                            String toAdd = "(" + currentNumber.ToString() + ")";
                            // The label is cut at the '(' so the new suffix replaces the old one;
                            // if that would not stay under the cap, it is cut at 63 minus the
                            // suffix length instead.
                            strSourceName = strSourceName.Substring(0, ((LF_DOCLINKMAXLENGTH - 1) > (openParanLoc + toAdd.Length)) ? openParanLoc : ((LF_DOCLINKMAXLENGTH - 1) - toAdd.Length)) + toAdd;
                            usingReplace = true;
                        }
                    }
                }

                if (!usingReplace)
                {

                    // Labels shorter than 59 characters keep their full length; longer ones are
                    // cut to 59, so with " (2)" the result is at most 63 characters.
                    const string sop = " (2)";
                    //chop the string and append the suffix
                    strSourceName = strSourceName.Substring(0, ((LF_DOCLINKMAXLENGTH - 1) > (strSourceName.Length + sop.Length)) ? strSourceName.Length : ((LF_DOCLINKMAXLENGTH - 1) - sop.Length)) + sop;
                }
            }
            return strSourceName;
        }

        /// <summary>
        /// Imports docrel elements that have a non-empty source and target. Existing types are
        /// matched by exact, case-sensitive source and target labels, and the conflict mode then
        /// decides whether to create, update the description or only record a mapping.
        /// </summary>
        public void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict, Dictionary<string, object> inputedDocLinks)
        {
            foreach (XmlElement docLinkElement in nodeList)
            {
                if (docLinkElement.GetAttribute("source").Equals(string.Empty) || docLinkElement.GetAttribute("target").Equals(string.Empty))
                    continue;

                string sSource = "";
                string sTarget = "";
                string sDescription = "";

                sSource = docLinkElement.GetAttribute("source");
                sTarget = docLinkElement.GetAttribute("target");

                XmlAttribute attrDescription = null;
                if ((attrDescription = docLinkElement.GetAttributeNode("description")) != null && attrDescription.Value.Length > 0)
                {
                    sDescription = attrDescription.Value;
                }

                //look for a collision. if exists, match description
                EntryLinkTypeInfo currDocLink = null;
                bool isSame = false;
                try
                {
                    // A type with matching labels but a different description is kept in
                    // currDocLink while the scan goes on looking for one whose description also
                    // matches; finding one sets isSame and ends the scan.
                    EntryLinkTypeInfoReader theReader = EntryLinkType.EnumAll(m_repConn.Session);
                    foreach (EntryLinkTypeInfo doclink in theReader)
                    {
                        if (sSource.CompareTo(doclink.SourceLabel) == 0 && sTarget.CompareTo(doclink.TargetLabel) == 0)
                        {
                            currDocLink = doclink;
                            if (sDescription.CompareTo(doclink.Description) == 0)
                            {
                                isSame = true;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                //we have a match? if yes: keep done.
                //else: check what the flag says.
                //      do nothing if it says leave it, otherwise create it.
                if ((!isSame && (conflict == ConflictReolution.AlwaysCreate || conflict == ConflictReolution.NotExistCreate)) || (conflict == ConflictReolution.AlwaysCreate || (conflict == ConflictReolution.UpdateCreate && currDocLink == null)))
                {
                    // Creation uses the same mode cases as the cycle import. GetValidName compares
                    // pairs case-insensitively, so a source label that differs from an existing
                    // one only in case is renamed as well.
                    string sRealSource = GetValidName(sSource, sTarget);
                    currDocLink = new EntryLinkTypeInfo();
                    currDocLink.SourceLabel = sRealSource;
                    currDocLink.TargetLabel = sTarget;
                    currDocLink.Description = sDescription;

                    currDocLink = EntryLinkType.Create(currDocLink, true, m_repConn.Session);
                }
                else
                {
                    // Update and UpdateCreate with a matching pair change only the description,
                    // and save only when it differs ignoring case.
                    if ((conflict == ConflictReolution.UpdateCreate || conflict == ConflictReolution.Update) && currDocLink != null)
                    {
                        if (!sDescription.Equals(currDocLink.Description, StringComparison.InvariantCultureIgnoreCase))
                        {
                            currDocLink.Description = sDescription;
                            currDocLink.Save();
                        }
                    }
                    else
                    {
                        // The cases left over, such as NotExistCreate with an identical type,
                        // write nothing to the repository.
                        XmlAttribute attr;
                        // Update never records a mapping here, and neither does a missing id
                        // or missing link.
                        if ((attr = docLinkElement.GetAttributeNode("id")) == null || currDocLink == null || conflict == ConflictReolution.Update)
                            continue;
                        inputedDocLinks[attr.Value] = currDocLink;
                        continue;
                    }
                }

                XmlAttribute attrID;
                // The created or updated type is stored in the caller's dictionary under the
                // element's own id attribute.
                if ((attrID = docLinkElement.GetAttributeNode("id")) != null && currDocLink != null)
                {
                    inputedDocLinks[attrID.Value] = currDocLink;
                }
            }
        }

        /// <summary>
        /// Uses the same envelope as the cycle export, with a docrels element. Ids are renumbered
        /// from 1 in input order, and the source, target and description attributes written are the
        /// ones AddXMLItems reads.
        /// </summary>
        public string BuildDocLinkXMLString(string[] ids)
        {
            XmlDocument theQueryOutput = new XmlDocument();
            XmlNode newNode = theQueryOutput.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            theQueryOutput.AppendChild(newNode);

            XmlElement rootNode = theQueryOutput.CreateElement("repository");
            rootNode.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");

            rootNode.SetAttribute("version", "1.1");
            rootNode.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);

            theQueryOutput.AppendChild(rootNode);

            XmlElement theLinksElement = theQueryOutput.CreateElement("docrels");
            theLinksElement.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");

            theLinksElement.SetAttribute("version", "1.1");
            theLinksElement.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);

            rootNode.AppendChild(theLinksElement);

            int thisIDForOutput = 1;
            foreach (string id in ids)
            {
                EntryLinkTypeInfo theLink = EntryLinkType.GetInfo(int.Parse(id), m_repConn.Session);

                XmlElement theLink_XML = theQueryOutput.CreateElement("docrel");
                theLink_XML.SetAttribute("id", (thisIDForOutput++).ToString());
                theLink_XML.SetAttribute("source", theLink.SourceLabel);
                theLink_XML.SetAttribute("target", theLink.TargetLabel);
                theLink_XML.SetAttribute("description", theLink.Description);

                theLinksElement.AppendChild(theLink_XML);
            }

            return theQueryOutput.OuterXml;
        }
        #endregion
    }
}
