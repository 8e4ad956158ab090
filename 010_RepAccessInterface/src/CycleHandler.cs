/*
 * Maps calendar cycles in a repository session to and from web data objects and an XML exchange
 * format. Reads, edits, creates and deletes fetch or build a CalendarCycleInfo through the
 * connection given to the constructor and save it back. Day cycles hold items keyed by day of week
 * and Month cycles by month, and the integer form of those keys is what travels in
 * WebCycleDefinition.Name and in the XML "ordinal" attribute. BuildCycleXMLString writes the
 * format that AddXMLItems reads. AddXMLItems fills a caller's dictionary from each element's "id"
 * attribute to the cycle it ended up with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WebAdminShared.DataObjects;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Common;
using Obnevio.RepositoryAccess.Records;
using System.Xml;
using WebAdminShared.Interfaces;

namespace RepAccessInterface
{
    /// <summary>
    /// Only code in this assembly can create it, since the constructor is internal; the connection
    /// is its only state.
    /// </summary>
    public class CycleHandler : ICycle
    {
        /// <summary>
        /// Session used for every repository call except the source read in PasteCycles, which goes
        /// through the connection passed in.
        /// </summary>
        private RepositoryConnection m_repConn;

        #region Public method

        internal CycleHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

		#region ICycle Members

        /// <summary>
        /// Joined as host:port, so a server "srv" on port 5051 gives "srv:5051".
        /// </summary>
        internal string ServerName
        {
            get
            {
                return (m_repConn.Session.Repository.ServerName + ":" + m_repConn.Session.Repository.Port);
            }
        }

		internal string RepoName
        {
            get
            {
                return (m_repConn.Session.Repository.Name);
            }
        }

        // Return web calendar cycles that are calendar repository object.
        public WebCycle[] GetCycles()
        {
            // Only ID, Code and Description are filled in here; Type and Definitions keep their
            // defaults, and GetCycleById is what returns the items.
            System.Collections.Generic.List<WebCycle> arrWebCycles = new System.Collections.Generic.List<WebCycle>();

            CalendarCycleInfoReader reader = CalendarCycle.EnumAll(m_repConn.Session);
            foreach (CalendarCycleInfo cycleInfo in reader)
            {
                // Entries the enumeration did not mark complete are refreshed before their fields
                // are copied.
                if (!cycleInfo.IsComplete)
                    cycleInfo.Refresh(true);
                WebCycle webCycle = new WebCycle();
                webCycle.ID = cycleInfo.Id;
                webCycle.Code = cycleInfo.Code;
                webCycle.Description = cycleInfo.Description;

                arrWebCycles.Add(webCycle);
            }

            return arrWebCycles.ToArray();
        }

        /// <summary>
        /// Each id is looked up, marked deleted and saved in turn, so a lookup failure partway
        /// leaves the earlier ids already processed.
        /// </summary>
        public void DeleteCycles(int[] ids)
        {
            foreach (int id in ids)
            {
                CalendarCycleInfo cycleInfo = CalendarCycle.GetInfo(id, m_repConn.Session);
                cycleInfo.Delete();
                cycleInfo.Save();
            }
        }

        /// <summary>
        /// ID is not set on the returned object, and a null description comes back as an empty
        /// string.
        /// </summary>
        public WebCycle GetCycleById(int id)
        {
            WebCycle webCycle = new WebCycle();
            System.Collections.Generic.List<WebCycleDefinition> arrWebCycleDefs = new System.Collections.Generic.List<WebCycleDefinition>();

            CalendarCycleInfo cycleInfo = CalendarCycle.GetInfo(id, m_repConn.Session);
            webCycle.Code = cycleInfo.Code;
            webCycle.Description = cycleInfo.Description==null?"":cycleInfo.Description;
            // The cast between the repository and web enums relies on their underlying values
            // lining up, Day with Weekly and Month with Annual, as the other methods pair them.
            webCycle.Type = (WebCycleType)cycleInfo.CalendarCycleType;

            for (int i = 0; i != cycleInfo.ItemCount; i++)
            {
                WebCycleDefinition webDef = new WebCycleDefinition();

                // Day cycles report each item's day of week as Name, and any other type reports
                // the month.
                if (cycleInfo.CalendarCycleType == CalendarCycleType.Day)
                    webDef.Name = (Int32)cycleInfo[i].DayOfWeek;
                else
                    webDef.Name = (Int32)cycleInfo[i].Month;

                webDef.Description = cycleInfo[i].Description;

                arrWebCycleDefs.Add(webDef);
            }

            webCycle.Definitions = arrWebCycleDefs.ToArray();

            return webCycle;
        }

        public void EditCycleById(int id, WebCycle webCycle)
        {
            // A missing id surfaces as whatever GetInfo throws; nothing has been changed at that
            // point.
            CalendarCycleInfo cycleInfo = CalendarCycle.GetInfo(id, m_repConn.Session);

            cycleInfo.Code = webCycle.Code;
            cycleInfo.Description = webCycle.Description;
            // Type is set before the items are rebuilt, and the loop below picks month or day
            // items from the same incoming type.
            cycleInfo.CalendarCycleType = (CalendarCycleType)webCycle.Type;
            // Items are cleared and rebuilt from Definitions, so a definition left out of the
            // input is removed. Definitions of any type other than Annual or Weekly are skipped.
            cycleInfo.ClearItems();

            foreach (WebCycleDefinition webCycleDef in webCycle.Definitions)
            {
                if (webCycle.Type == WebCycleType.Annual)
                    cycleInfo.Add((MonthOfYear)webCycleDef.Name, webCycleDef.Description);
                else if (webCycle.Type == WebCycleType.Weekly)
                    cycleInfo.Add((DayOfWeek)webCycleDef.Name, webCycleDef.Description);
            }
            // All field and item changes above are made on the in-memory info and persisted by
            // this Save.
            cycleInfo.Save();
        }

        /// <summary>
        /// Builds a fresh info bound to this session in the same way EditCycleById rebuilds one,
        /// then returns the Id read after Save.
        /// </summary>
        public int CreateCycle(WebCycle webCycle)
        {
            CalendarCycleInfo cycleInfo = new CalendarCycleInfo(m_repConn.Session);

            cycleInfo.Code = webCycle.Code;
            cycleInfo.Description = webCycle.Description;
            cycleInfo.CalendarCycleType = (CalendarCycleType)webCycle.Type;
            cycleInfo.ClearItems();

            foreach (WebCycleDefinition webCycleDef in webCycle.Definitions)
            {
                if (webCycle.Type == WebCycleType.Annual)
                    cycleInfo.Add((MonthOfYear)webCycleDef.Name, webCycleDef.Description);
                else if (webCycle.Type == WebCycleType.Weekly)
                    cycleInfo.Add((DayOfWeek)webCycleDef.Name, webCycleDef.Description);
            }
            cycleInfo.Save();

            return cycleInfo.Id;
        }

        /// <summary>
        /// Each clipboard id is parsed with Int32.Parse, read through the source connection's
        /// session, detached by clearing Session, then created in this handler's session. conn must
        /// be a RepositoryConnection or the cast throws InvalidCastException.
        /// </summary>
        public void PasteCycles(ClipboardObject clipFieldObject, IRepositoryConnection conn)
        {
            foreach (string strCycleID in clipFieldObject.IDs)
            {
                CalendarCycleInfo cycleInfo = CalendarCycle.GetInfo(Int32.Parse(strCycleID), ((RepositoryConnection)conn).Session);
                cycleInfo.Session = null;
                CalendarCycle.Create(cycleInfo, m_repConn.Session);
            }
        }

        /// <summary>
        /// Imports cycle elements. Each element's cm children are first gathered into dictCM to
        /// compare with any cycle that has the same code; then the conflict mode decides whether to
        /// create a cycle, update the existing one or only record a mapping to it.
        /// </summary>
        public void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict, Dictionary<string, object> inputedCycles)
        {
            foreach (XmlElement cycleElement in nodeList)
            {
                // GetAttribute returns an empty string for a missing attribute, so this skips
                // elements whose name or cycletype is missing or empty.
                if (cycleElement.GetAttribute("name").Equals(string.Empty) || cycleElement.GetAttribute("cycletype").Equals(string.Empty))
                    continue;

                string sCode = "";
                string sDescription = "";

                sCode = cycleElement.GetAttribute("name");
                XmlAttribute attrDescr = null;
                // A missing or empty descrip leaves sDescription as an empty string.
                if ((attrDescr = cycleElement.GetAttributeNode("descrip")) != null && attrDescr.Value.Length > 0)
                {
                    sDescription = attrDescr.Value;
                }

                string s = cycleElement.GetAttributeNode("cycletype").Value;
                CalendarCycleType cycleType;
                // "D" maps to Day and "M" to Month, ignoring case; any other value skips the whole
                // element.
                if (s.Equals("D", StringComparison.InvariantCultureIgnoreCase))
                    cycleType = CalendarCycleType.Day;
                else if (s.Equals("M", StringComparison.InvariantCultureIgnoreCase))
                    cycleType = CalendarCycleType.Month;
                else
                    continue;

                // Maps ordinal to description. A repeated ordinal keeps the last one, so ordinals
                // 1 and 1 with descriptions "a" and "b" leave {1: "b"}. Children without an
                // ordinal are ignored, and a non-numeric ordinal throws FormatException out of the
                // whole import.
                Dictionary<int, string> dictCM = new Dictionary<int, string>();
                foreach (XmlNode cycleMemberElement in cycleElement.ChildNodes)
                {
                    if (cycleMemberElement.Name.Equals("cm", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string itemDescription = "";
                        int ordinal = -1;
                        XmlAttribute attrTemp;

                        if ((attrTemp = cycleMemberElement.Attributes["ordinal"]) != null)
                        {
                            ordinal = Int32.Parse(attrTemp.Value);
                        }

                        if ((attrTemp = cycleMemberElement.Attributes["descrip"]) != null)
                        {
                            itemDescription = attrTemp.Value;
                        }

                        if (ordinal != -1)
                        {

                            dictCM[ordinal] = itemDescription; // overrides any possible earlier ones
                        }
                    }
                }

                CalendarCycleInfo currentCycle = null;
                bool isSame = false;
                // The lookup by code throws when the code is unused, as the create step below also
                // assumes; the empty catch then leaves currentCycle null, which the branch below
                // reads as not existing.
                try
                {
                    currentCycle = CalendarCycle.GetInfo(sCode, m_repConn.Session);
                    // isSame holds only if description, type and item count match and every
                    // existing item's key is in dictCM with an equal, case-sensitive description.
                    // Equal counts plus every key present make the two sets equal; existing items
                    // at 2 and 5 match XML ordinals 2 and 5 only if their descriptions agree too.
                    if (sDescription == currentCycle.Description && currentCycle.CalendarCycleType == cycleType && currentCycle.ItemCount == dictCM.Count)
                    {
                        isSame = true;
                        if (currentCycle.CalendarCycleType == CalendarCycleType.Day)
                        {
                            for (int currentIndex = 0; currentIndex != currentCycle.ItemCount; currentIndex++)
                            {
                                PeriodAndDescription temp = currentCycle[currentIndex];
                                if (!dictCM.Keys.Contains((int)temp.DayOfWeek) || dictCM[(int)temp.DayOfWeek] != (temp.Description))
                                    isSame = false;
                            }
                        }
                        else
                        {
                            System.Diagnostics.Debug.Assert(currentCycle.CalendarCycleType == CalendarCycleType.Month);
                            for (int currentIndex = 0; currentIndex != currentCycle.ItemCount; currentIndex++)
                            {
                                PeriodAndDescription temp = currentCycle[currentIndex];
                                if (!dictCM.Keys.Contains((int)temp.Month) || dictCM[(int)temp.Month] != temp.Description)
                                    isSame = false;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

                // A new info is built for AlwaysCreate in every case, for NotExistCreate when the
                // cycle is absent or differs, and for UpdateCreate when no cycle has the code.
                bool isNew = false;

                //its different or not existing and were forcing it
                if ((!isSame && (conflict == ConflictReolution.AlwaysCreate || conflict == ConflictReolution.NotExistCreate)) || (conflict == ConflictReolution.AlwaysCreate || (conflict == ConflictReolution.UpdateCreate && currentCycle == null)))
                {
                    currentCycle = new CalendarCycleInfo();
                    isNew = true;
                }
                else if ((conflict == ConflictReolution.UpdateCreate || conflict == ConflictReolution.Update) && currentCycle != null)
                {
                    // Update and UpdateCreate with an existing cycle edit it in place, and the
                    // code falls through to Save.
                    isNew = false;
                }
                else
                {
                    // The cases left over, such as NotExistCreate with an identical cycle, write
                    // nothing to the repository.
                    XmlAttribute attr;
                    // Update never records a mapping here, and neither does a missing id or
                    // missing cycle.
                    if ((attr = cycleElement.GetAttributeNode("id")) == null || currentCycle == null || conflict == ConflictReolution.Update)
                        continue;
                    inputedCycles[attr.Value] = currentCycle;
                    continue;
                }

                //set properties if values are present
                XmlAttribute attrCycleType = cycleElement.GetAttributeNode("cycletype");
                // cycletype was already required to be non-empty above, so the parsed type is
                // always applied here.
                if (attrCycleType != null && attrCycleType.Value.Length > 0) { currentCycle.CalendarCycleType = cycleType; }
                // A descrip that is present but empty sets the description to an empty string.
                if ((attrDescr = cycleElement.GetAttributeNode("descrip")) != null) { currentCycle.Description = sDescription; }

                // Items are rebuilt from the cm children in document order; unlike dictCM, a
                // repeated ordinal is passed to Add twice rather than collapsed.
                currentCycle.ClearItems();
                foreach (XmlNode cycleMemberElement in cycleElement.ChildNodes)
                {
                    if (cycleMemberElement.Name.Equals("cm", StringComparison.InvariantCultureIgnoreCase))
                    {
                        string itemDescription = "";
                        int ordinal = -1;
                        XmlAttribute attrTemp;

                        if ((attrTemp = cycleMemberElement.Attributes["ordinal"]) != null)
                        {
                            ordinal = Int32.Parse(attrTemp.Value);
                        }

                        if ((attrTemp = cycleMemberElement.Attributes["descrip"]) != null)
                        {
                            itemDescription = attrTemp.Value;
                        }

                        if (ordinal != -1)
                        {
                            // Month cycles cast the ordinal to MonthOfYear, and any other type
                            // casts it to DayOfWeek.
                            if (currentCycle.CalendarCycleType == CalendarCycleType.Month)
                            {
                                currentCycle.Add((MonthOfYear)(ordinal), itemDescription);
                            }
                            else
                            {
                                currentCycle.Add((DayOfWeek)(ordinal), itemDescription);
                            }
                        }
                    }
                }

                // Create only runs when the code is still unused. If a cycle by this code exists,
                // nothing is written, and the mapping below points at the existing cycle.
                if (isNew)
                {
                    //we dont want to user to create "p1" when "p1 (2)" exists because they ran it twice
                    try
                    {
                        // When this lookup succeeds, the items just built on the new object are
                        // dropped and the existing cycle is used for the mapping.
                        currentCycle = CalendarCycle.GetInfo(sCode, m_repConn.Session);
                    }
                    catch (Exception)
                    {
                        // Code is set only at this point, just before Create, whose returned info
                        // replaces currentCycle.
                        currentCycle.Code = sCode;
                        currentCycle = CalendarCycle.Create(currentCycle, m_repConn.Session);
                    }
                }
                else
                {
                    // Persists the in-place edits to the cycle fetched by code above.
                    currentCycle.Save();
                }

                XmlAttribute attrID;
                // The key is the element's own id attribute, so ids 1, 2, 3 from a
                // BuildCycleXMLString file resolve to the stored cycles.
                if ((attrID = cycleElement.GetAttributeNode("id")) != null && currentCycle != null)
                {
                    inputedCycles[attrID.Value] = currentCycle;
                }
            }
        }

        /// <summary>
        /// Writes a repository root holding one cycles element. Each requested id becomes a cycle
        /// element numbered from 1 in input order rather than by repository Id, so ids {"40", "7"}
        /// are written with id 1 and id 2.
        /// </summary>
        public string BuildCycleXMLString(string[] ids)
        {
            XmlDocument theQueryOutput = new XmlDocument();
            XmlNode newNode = theQueryOutput.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            theQueryOutput.AppendChild(newNode);

            XmlElement rootNode = theQueryOutput.CreateElement("repository");
            rootNode.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");

            rootNode.SetAttribute("version", "1.1");
            rootNode.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);

            theQueryOutput.AppendChild(rootNode);

            XmlElement theCyclesElement = theQueryOutput.CreateElement("cycles");
            theCyclesElement.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");

            theCyclesElement.SetAttribute("version", "1.1");
            theCyclesElement.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);

            rootNode.AppendChild(theCyclesElement);

            int thisIDForOutput = 1;
            foreach (string id in ids)
            {
                // A non-numeric id throws FormatException from Int32.Parse before anything is
                // returned.
                CalendarCycleInfo theCycle = CalendarCycle.GetInfo(Int32.Parse(id), m_repConn.Session);

                XmlElement theCycle_XML = theQueryOutput.CreateElement("cycle");
                theCycle_XML.SetAttribute("id", (thisIDForOutput++).ToString());
                theCycle_XML.SetAttribute("name", theCycle.Code);
                theCycle_XML.SetAttribute("descrip", (theCycle.Description == null) ? "" : theCycle.Description);
                // Any type other than Month is written as "D", matching the two values AddXMLItems
                // accepts.
                theCycle_XML.SetAttribute("cycletype", (theCycle.CalendarCycleType == CalendarCycleType.Month) ? "M" : "D");

                for (int cycleOrdinal = 0; cycleOrdinal != theCycle.ItemCount; cycleOrdinal++)
                {
                    XmlElement theCycleMember_XML = theQueryOutput.CreateElement("cm");
                    // Ordinals are the integer month or day of week, the same values AddXMLItems
                    // casts back.
                    if (theCycle.CalendarCycleType == CalendarCycleType.Month)
                        theCycleMember_XML.SetAttribute("ordinal", ((int)theCycle[cycleOrdinal].Month).ToString());
                    else
                        theCycleMember_XML.SetAttribute("ordinal", ((int)theCycle[cycleOrdinal].DayOfWeek).ToString());

                    theCycleMember_XML.SetAttribute("descrip", theCycle[cycleOrdinal].Description);

                    theCycle_XML.AppendChild(theCycleMember_XML);
                }
                theCyclesElement.AppendChild(theCycle_XML);
            }

            return theQueryOutput.OuterXml;
        }

		#endregion
		#endregion
    }
}
