using System;
using System.Collections.Generic;
using WebAdminShared.Interfaces;
using Obnevio.RepositoryAccess.Records;
using WebAdminShared.DataObjects;
using System.Xml;
using WebAdminShared;
using Obnevio.RepositoryAccess;
using WebAdminResources.Properties;

namespace RepAccessInterface
{
    /// <summary>
    /// Reads, edits, copies, exports and imports records-management events for one connection.
    /// </summary>
    public class EventHandler : IEvent
    {
        /// <summary>
        /// Interface which differentiates webclient and web administration code by 
        /// abstracting what is essentially the similar functionality.
        /// </summary>
        private RepositoryConnection m_repConn;

        /// <summary>
        /// Internal constructor to create Event Service Handler class which
        /// manages Event Services's related function calls.
        /// </summary>
        /// <param name="repConn">The repository connection</param>
        internal EventHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        /// <summary>
        /// Returns the current repository server name.
        /// </summary>
        internal string ServerName
        {
            get { return m_repConn.Session.Repository.ServerName + ":" + m_repConn.Session.Repository.Port; }
        }

        /// <summary>
        /// Returns the current repository name, read-only property.
        /// </summary>
        internal string RepoName
        {
            get { return m_repConn.Session.Repository.Name; }
        }

        /// <summary>
        /// Gets all the events.
        /// </summary>
        /// <returns>an array of event</returns>
        public WebEvent[] GetEvents()
        {
            List<WebEvent> list = new List<WebEvent>();
            EventInfoReader reader = Event.EnumAll(m_repConn.Session);
            foreach (EventInfo item in reader)
            {
                // Incomplete items from the enumeration are refreshed so the name and description
                // are loaded.
                if (!item.IsComplete)
                    item.Refresh(true);
                list.Add(new WebEvent()
                {
                    ID = item.Id,
                    Name = item.Name,
                    Description = item.Description
                });
            }
            return list.ToArray();
        }

        /// <summary>
        /// Deletes a list of events.
        /// </summary>
        /// <param name="ids">an array of event IDs</param>
        public void DeleteEvents(int[] ids)
        {
            EventInfo info;
            foreach (int i in ids)
            {
                info = Event.GetInfo(i, m_repConn.Session);
                // Delete marks the event and Save performs it; both calls are needed.
                info.Delete();
                info.Save();
            }
        }

        /// <summary>
        /// Paste a list of events.
        /// </summary>
        /// <param name="clipFieldObject">The clip field object</param>
        /// <param name="conn">Repository conn</param>
        public void PasteEvents(ClipboardObject clipFieldObject, IRepositoryConnection conn)
        {
            EventInfo info, newEventInfo;
            foreach (string id in clipFieldObject.IDs)
            {
                // The source event is read through the other connection, which must be a
                // RepositoryConnection or the cast throws.
                info = Event.GetInfo(int.Parse(id), ((RepositoryConnection)conn).Session);
                // The session is cleared so the copy is created in this handler's repository
                // rather than the source one.
                info.Session = null;
                newEventInfo = Event.Create(info, true, m_repConn.Session);
                newEventInfo.Save();
            }
        }

        /// <summary>
        /// Gets an event by id.
        /// </summary>
        /// <param name="id">The ID of the event.</param>
        /// <returns>The event</returns>
        public WebEvent GetEventById(int id)
        {
            WebEvent webEvent = new WebEvent();
            EventInfo info = Event.GetInfo(id, m_repConn.Session);
            webEvent.Name = info.Name;
            // A null description is returned as an empty string.
            webEvent.Description = info.Description ==  null ? "" : info.Description;
            return webEvent;
        }

        /// <summary>
        /// Edits an event by id.
        /// </summary>
        /// <param name="id">The id of the event to change</param>
        /// <param name="webEvent">The event</param>
        public void EditEventById(int id, WebEvent webEvent)
        {
            EventInfo info = Event.GetInfo(id, m_repConn.Session);
            info.Name = webEvent.Name;
            info.Description = webEvent.Description;
            info.Save();
        }

        /// <summary>
        /// Creates an event.
        /// </summary>
        /// <param name="webEvent">The event</param>
        /// <returns>The id of the event created</returns>
        public int CreateEvent(WebEvent webEvent)
        {
            EventInfo newInfo = new EventInfo(m_repConn.Session);
            newInfo.Name = webEvent.Name;
            newInfo.Description = webEvent.Description;
            newInfo.Save();

            return newInfo.Id;
        }

        /// <summary>
        /// Builds event xml string
        /// </summary>
        /// <param name="ids">Event ids</param>
        /// <returns>Event xml string</returns>
        public string BuildEventXMLString(string[] ids)
        {
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode structureNode = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            xmlDoc.AppendChild(structureNode);
            XmlElement root = xmlDoc.CreateElement("repository");
            root.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            root.SetAttribute("version", "1.1");
            root.SetAttribute("app", Resources.STR_ADMIN_CURRENT_VERSION);
            xmlDoc.AppendChild(root);
            //create events section
            XmlElement EventNode = xmlDoc.CreateElement("events");
            EventNode.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            EventNode.SetAttribute("version", "1.1");
            EventNode.SetAttribute("app", Resources.STR_ADMIN_CURRENT_VERSION);
            root.AppendChild(EventNode);
            int eventCounter = 1;
            EventInfo event1;
            XmlElement eventNode;
            foreach (string id in ids)
            {
                event1 = Event.GetInfo(int.Parse(id), m_repConn.Session);
                eventNode = xmlDoc.CreateElement("event");
                // Export IDs are sequence numbers starting at 1, not repository event IDs.
                eventNode.SetAttribute("id", (eventCounter++).ToString());
                eventNode.SetAttribute("name", event1.Name);
                // A null description sets no value that round-trips; import treats an absent or
                // empty "descrip" the same way.
                eventNode.SetAttribute("descrip", event1.Description);
                EventNode.AppendChild(eventNode);
            }
            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Add xml node list's xml data into obnevio
        /// </summary>
        /// <param name="nodeList">The xml node list</param>
        /// <param name="conflict">What to do on conflict</param>
        public void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict)
        {
            foreach (XmlElement itemNode in nodeList)
            {
                // Elements without a name are ignored.
                if (!itemNode.GetAttribute("name").Equals(string.Empty))
                {
                    string name = "";
                    string description = "";

                    name = itemNode.GetAttribute("name");
                    XmlAttribute att = null;
                    att = itemNode.GetAttributeNode("descrip");
                    if (att != null)
                        if (att.Value.Length > 0)
                            description = att.Value;

                    EventInfo eventInfo = null;
                    bool isSame = false;
                    // Any lookup failure, e.g. no event by this name, leaves eventInfo null and
                    // isSame false.
                    try
                    {
                        eventInfo = Event.GetInfo(name, m_repConn.Session);
                        // Descriptions match ignoring case, so a case-only change counts as the
                        // same.
                        if (description.Equals(eventInfo.Description, StringComparison.InvariantCultureIgnoreCase))
                            isSame = true;
                    }
                    catch (Exception)
                    {
                    }

                    // Init a new one
                    bool isNew = false; //following check will determine if object is new
                    
                    // Different data, set to overwrite
                    if ((!isSame && (conflict == ConflictReolution.AlwaysCreate || conflict == ConflictReolution.NotExistCreate))
                        // Set to overwrite, or no existing event to skip
                        || (conflict == ConflictReolution.AlwaysCreate || (conflict == ConflictReolution.UpdateCreate && eventInfo == null)))
                    {
                        eventInfo = new EventInfo();
                        isNew = true;
                    }
                    // Same name, set not to overwrite
                    else if ((conflict == ConflictReolution.Update || conflict == ConflictReolution.UpdateCreate) && eventInfo != null)
                        isNew = false;
                    else
                        continue;

                    // Set the data up
                    // granted if no data are present these fields will return empty string
                    if ((att = itemNode.GetAttributeNode("descrip")) != null)
                        eventInfo.Description = description;

                    // if new, create and save. otherwise just save
                    if (isNew)
                    {
                        eventInfo.Name = itemNode.GetAttribute("name");
                        // Creating over an existing name relies on the library call with true to
                        // handle the conflict.
                        Event.Create(eventInfo, true, m_repConn.Session);
                    }
                    else
                        eventInfo.Save();
                }
            }
        }
    }
}
