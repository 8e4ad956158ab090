/*
 * Implements the cutoff-criterion side of a web administration interface over one repository
 * connection: it lists, reads, creates, edits and deletes criteria, copies them from another
 * connection, and exports or imports them as XML. Apart from the source reads in PasteCutoffs,
 * repository calls use the session of the connection given to the constructor. Web objects and
 * repository records are converted by casting the retention-type and trigger-action enums, and by
 * resolving events, cycles, link types and locations by id or by name. Export writes each event,
 * cycle, location and link type once and places the cutoff list last. Import relies on that order:
 * AddXMLItems fills four id maps from the dependency sections, and AddCutoffXMLItems then reads
 * those maps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WebAdminShared.DataObjects;
using Obnevio.RepositoryAccess.Records;
using System.Xml;
using Obnevio.RepositoryAccess;

namespace RepAccessInterface
{
    /// <summary>
    /// Cutoff operations bound to one repository connection for the handler's lifetime; the only
    /// state kept between calls is that connection.
    /// </summary>
    public class CutoffHandler : WebAdminShared.Interfaces.ICutoff
    {

        /// <summary>
        /// The target connection. Its Session is passed to the record lookups, enumerations and
        /// creates below, and its repository's server, port and name identify where pastes land.
        /// </summary>
        RepositoryConnection m_repConn;
        /// <summary>
        /// Internal, so only this assembly builds handlers; AddXMLItems builds its sibling handlers
        /// from the same connection in the same way.
        /// </summary>
        internal CutoffHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        /// <summary>
        /// Host and port joined by a colon, for example server "repo01" on port 5000 gives
        /// "repo01:5000". PasteCutoffs compares it and RepoName with the clipboard's origin to
        /// decide whether ids need translating.
        /// </summary>
        internal string ServerName
        {
            get { return m_repConn.Session.Repository.ServerName + ":" + m_repConn.Session.Repository.Port; }
        }
        /// <summary>
        /// Repository name alone; together with ServerName it identifies this handler's target when
        /// a paste is compared with the clipboard's origin.
        /// </summary>
        internal string RepoName
        {
            get { return m_repConn.Session.Repository.Name; }
        }

        /// <summary>
        /// Builds the list view: one WebCutoff per criterion in the repository, with dependent
        /// objects turned into display text (cycle code and description, event names, link labels,
        /// location name) rather than ids.
        /// </summary>
        public WebAdminShared.DataObjects.WebCutoff[] GetCutoffs()
        {
            List<WebCutoff> cutoffs = new List<WebCutoff>();
            CutoffCriterionInfoReader cutoffEnumer = CutoffCriterion.EnumAll(m_repConn.Session);

            foreach (CutoffCriterionInfo cutoff in cutoffEnumer)
            {
                // Enumerated records can be incomplete; Refresh(true) is called on those before
                // any field is read, so the values copied below come from a refreshed record.
                if (cutoff.IsComplete == false)
                {
                    cutoff.Refresh(true);
                }

                WebCutoff webCutoff = new WebCutoff();

                webCutoff.ID = cutoff.Id;
                webCutoff.Name = cutoff.Name;
                webCutoff.Description = cutoff.Description;
                webCutoff.Type = (WebRetentionType)cutoff.RetentionType;
                // Interval is copied only for the two page-based types; for other types the
                // WebCutoff keeps its default Interval.
                if (cutoff.RetentionType == RetentionType.PeriodPage || cutoff.RetentionType == RetentionType.PageRangeEvent)
                {
                    webCutoff.Interval = cutoff.Interval;
                }
                if (cutoff.RetentionType == RetentionType.Period || cutoff.RetentionType == RetentionType.PeriodEvent)
                {
                    CalendarCycleInfo cycleInfo = CalendarCycle.GetInfo(cutoff.CalendarCycleId, m_repConn.Session);

                    // Shown as the code followed by the description in parentheses, for example
                    // code "Q" with description "Quarterly" gives "Q(Quarterly)".
                    webCutoff.Period = cycleInfo.Code + "(" + cycleInfo.Description + ")";
                }
                else
                {
                    webCutoff.Period = "";
                }
                // Events, DocLink and Location start as empty values, so criteria of types that do
                // not use them return an empty array or empty strings rather than null.
                webCutoff.Events = new string[0];
                if (cutoff.RetentionType == RetentionType.Event || cutoff.RetentionType == RetentionType.PeriodEvent || cutoff.RetentionType == RetentionType.PageRangeEvent)
                {
                    List<string> eventNames = new List<string>();
                    // Walks EventIds up to EventCount with one Event.GetInfo per id; a criterion
                    // with three events makes three lookups and yields three names in stored
                    // order.
                    for (int i = 0; i != cutoff.EventCount; i++)
                    {
                        eventNames.Add(Event.GetInfo(cutoff.EventIds[i], m_repConn.Session).Name);
                    }
                    webCutoff.Events = eventNames.ToArray();
                }
                webCutoff.DocLink = "";
                webCutoff.Location = "";
                if (cutoff.RetentionType == RetentionType.SourceTracking)
                {
                    EntryLinkTypeInfo linkInfo = EntryLinkType.GetInfo(cutoff.TriggerLinkTypeId, m_repConn.Session);
                    // The link type is shown as its two labels joined by a colon, for example
                    // source label "Parent" and target label "Child" give "Parent:Child".
                    webCutoff.DocLink = linkInfo.SourceLabel + ":" + linkInfo.TargetLabel;
                    // LinkAction is set only for SourceTracking; other types keep the WebCutoff
                    // default.
                    webCutoff.LinkAction = (WebRetentionTriggerAction)cutoff.TriggerAction;
                    if (cutoff.TriggerAction == RetentionTriggerAction.SubLocation)
                    {
                        webCutoff.Location = Location.GetInfo(cutoff.TriggerLocationId, m_repConn.Session).Name;
                    }
                    // AnyLocation has no stored location, so a fixed marker string goes into
                    // Location instead of a name; DirectLocation leaves Location empty.
                    if (cutoff.TriggerAction == RetentionTriggerAction.AnyLocation)
                    {
                        webCutoff.Location = "STR_ANY_LOCATION";
                    }
                }
                
                cutoffs.Add(webCutoff);

            }
            return cutoffs.ToArray();
        }

        /// <summary>
        /// Deletes the ids in turn and saves after each delete. If a lookup or save throws partway
        /// through, the ids already processed stay deleted and the rest are untouched.
        /// </summary>
        public void DeleteCutoffs(int[] ids)
        {
            foreach (int id in ids)
            {
                CutoffCriterionInfo cutoffInfo = CutoffCriterion.GetInfo(id, m_repConn.Session);
                cutoffInfo.Delete();
                cutoffInfo.Save();
            }
        }

        /// <summary>
        /// Copies the clipboard's criteria into this handler's repository. Records are read through
        /// conn, the connection the clipboard came from, detached from it, and created through this
        /// handler's session. When source and target differ, each dependency id is first replaced
        /// by the id of a target object found or created by its code, name or labels.
        /// </summary>
        public void PasteCutoffs(WebAdminShared.DataObjects.ClipboardObject clipFieldObject, WebAdminShared.Interfaces.IRepositoryConnection conn)
        {

            foreach (string id in clipFieldObject.IDs)
            {
                // Clipboard ids are strings. int.Parse throws on one that is not a number, which
                // stops the paste after the criteria already created.
                CutoffCriterionInfo cutoffInfo = CutoffCriterion.GetInfo(int.Parse(id), ((RepositoryConnection)conn).Session);
                cutoffInfo.Session = null;
                // Ids are remapped only when the server or the repository name differs. When both
                // match, the record is created again with the source's dependency ids, which are
                // valid in that same repository.
                if (clipFieldObject.ServerName != ServerName || clipFieldObject.RepoName != RepoName)
                {
                    if (cutoffInfo.RetentionType == RetentionType.Period || cutoffInfo.RetentionType == RetentionType.PeriodEvent)
                    {
                        // The cycle is read from the source only to learn its code, which is the
                        // key used to find the matching cycle in the target.
                        CalendarCycleInfo calCycleInfo = CalendarCycle.GetInfo(cutoffInfo.CalendarCycleId, ((RepositoryConnection)conn).Session);
                        String calCycyleCode = calCycleInfo.Code;
                        CalendarCycleInfo targetCycle = null;
                        //try to get it by cycle code, if not found, go add it
                        try
                        {
                            // Any exception here, not only a missing code, leads to the create
                            // branch; the id of the copy created there then replaces the source
                            // cycle id.
                            targetCycle = CalendarCycle.GetInfo(calCycyleCode, m_repConn.Session);

                        }
                        catch (Exception exp)
                        {
                            calCycleInfo.Session = null;
                            targetCycle = CalendarCycle.Create(calCycleInfo, m_repConn.Session);
                        }
                        cutoffInfo.CalendarCycleId = targetCycle.Id;
                    }

                    // Every event-based type, PageRangeEvent included, has its events remapped
                    // when the copy is made.
                    if (cutoffInfo.RetentionType == RetentionType.Event || cutoffInfo.RetentionType == RetentionType.PeriodEvent || cutoffInfo.RetentionType == RetentionType.PageRangeEvent)
                    {
                        // The source event ids are taken before the list is cleared. Each one is
                        // then looked up in the source to get its name and replaced by the id of
                        // the same-named event in the target.
                        int[] eventIDs = cutoffInfo.EventIds;
                        cutoffInfo.ClearEvents();
                        foreach (int eventid in eventIDs)
                        {
                            EventInfo eventInfo = Event.GetInfo(eventid, ((RepositoryConnection)conn).Session);
                            string eventName = eventInfo.Name;
                            EventInfo targetEventInfo = null;
                            try
                            {

                                // Event names are the match key in the target. Any exception from
                                // this lookup leads to creating a copy of the source event there,
                                // whose id is added instead.
                                targetEventInfo = Event.GetInfo(eventName, m_repConn.Session);
                            }
                            catch (Exception exp)
                            {
                                eventInfo.Session = null;
                                targetEventInfo = Event.Create(eventInfo, false, m_repConn.Session);
                            }
                            cutoffInfo.AddEvent(targetEventInfo.Id);
                        }
                    }
                    if (cutoffInfo.RetentionType == RetentionType.SourceTracking)
                    {
                        EntryLinkTypeInfo docLinkTypeInfo = EntryLinkType.GetInfo(cutoffInfo.TriggerLinkTypeId, ((RepositoryConnection)conn).Session);
                        String sourceLabel = docLinkTypeInfo.SourceLabel;
                        String targetLabel = docLinkTypeInfo.TargetLabel;
                        EntryLinkTypeInfo targetLinkTypeInfo = null;
                        // Link types have no single-name lookup here, so every target link type is
                        // scanned for one whose source and target labels both equal the source's.
                        // The first match wins and ends the scan.
                        EntryLinkTypeInfoReader repLinkTypeInfoReader = EntryLinkType.EnumAll(m_repConn.Session);
                        bool found = false;
                        foreach (EntryLinkTypeInfo tmpLinkInfo in repLinkTypeInfoReader)
                        {
                            if (tmpLinkInfo.SourceLabel == sourceLabel && tmpLinkInfo.TargetLabel == targetLabel)
                            {
                                found = true;
                                targetLinkTypeInfo = tmpLinkInfo;
                                break;
                            }
                        }
                        // When no target link type has the same label pair, a copy of the source
                        // link type is created in the target and its id is used.
                        if (!found)
                        {
                            docLinkTypeInfo.Session = null;
                            targetLinkTypeInfo = EntryLinkType.Create(docLinkTypeInfo, false, m_repConn.Session);
                        }
                        cutoffInfo.TriggerLinkTypeId = targetLinkTypeInfo.Id;
                        // Only SubLocation stores a location to translate. It is matched by name
                        // and created in the target when the name lookup throws; other trigger
                        // actions keep their location id unchanged.
                        if (cutoffInfo.TriggerAction == RetentionTriggerAction.SubLocation)
                        {
                            LocationInfo locInfo = Location.GetInfo(cutoffInfo.TriggerLocationId, ((RepositoryConnection)conn).Session);
                            String locationName = locInfo.Name;
                            LocationInfo targetLocInfo = null;
                            try
                            {

                                targetLocInfo = Location.GetInfo(locationName, m_repConn.Session);
                            }
                            catch (Exception exp)
                            {
                                locInfo.Session = null;
                                targetLocInfo = Location.Create(locInfo, false, m_repConn.Session);
                            }
                            cutoffInfo.TriggerLocationId = targetLocInfo.Id;
                        }
                    }
                }
                // Creates the criterion in the target with the possibly remapped ids. Each
                // clipboard id is created in its own iteration, so an exception stops the ones
                // after it.
                CutoffCriterion.Create(cutoffInfo, true, m_repConn.Session);
            }

        }

        /// <summary>
        /// Builds the edit view for one criterion. Unlike GetCutoffs, the cycle, link type and
        /// location are given by id, and the full lists of cycles, link types, locations and unused
        /// event names are attached alongside.
        /// </summary>
        public WebAdminShared.DataObjects.WebCutoff GetCutoffById(int id)
        {
            WebCutoff cutoff = new WebCutoff();
            CutoffCriterionInfo cInfo = CutoffCriterion.GetInfo(id, m_repConn.Session);

            cutoff.Name = cInfo.Name;
            cutoff.Events = new string[0];
            // A null description becomes an empty string.
            cutoff.Description = cInfo.Description == null ? "" : cInfo.Description;
            cutoff.Type = (WebRetentionType)cInfo.RetentionType;
            if (cInfo.RetentionType == RetentionType.PeriodPage || cInfo.RetentionType == RetentionType.PageRangeEvent)
            {
                cutoff.Interval = cInfo.Interval;
            }
            if (cInfo.RetentionType == RetentionType.Period || cInfo.RetentionType == RetentionType.PeriodEvent)
            {
                // The cycle is given as its repository id, which refers into the Cycles list
                // filled below.
                cutoff.CycyleId = cInfo.CalendarCycleId;
            }
            if (cInfo.RetentionType == RetentionType.Event || cInfo.RetentionType == RetentionType.PeriodEvent || cInfo.RetentionType == RetentionType.PageRangeEvent)
            {
                List<string> eventNames = new List<string>();
                for (int i = 0; i != cInfo.EventCount; i++)
                {
                    eventNames.Add(Event.GetInfo(cInfo.EventIds[i], m_repConn.Session).Name);
                }
                cutoff.Events = eventNames.ToArray();
                // The any-event flag is copied only for event types; for other types it keeps the
                // WebCutoff default.
                cutoff.IsTriggerWithAnyEvent = cInfo.IsEligibleByAnyEvent;
            }
            if (cInfo.RetentionType == RetentionType.SourceTracking)
            {
                cutoff.TriggerLinkType = cInfo.TriggerLinkTypeId;
                cutoff.LinkAction = (WebRetentionTriggerAction)cInfo.TriggerAction;
                // TriggerLocation is copied for every trigger action, so DirectLocation and
                // AnyLocation criteria carry whatever location id the record holds.
                cutoff.TriggerLocation = cInfo.TriggerLocationId;
            }


            cutoff.Cycles = GetCycles();
            cutoff.DocLinks = GetDocLinks();
            cutoff.Locations = GetLocations();

            // RemainingEvents holds every event name not already on the criterion. Except is a set
            // difference that also drops duplicates, so events "A", "B", "C" with "B" attached
            // give "A", "C".
            cutoff.RemainingEvents = GetEvents().ToList().Except(cutoff.Events).ToArray();
            return cutoff;
        }

        /// <summary>
        /// Returns only the lookup lists for a new criterion. With nothing attached yet, every
        /// event name is offered as remaining.
        /// </summary>
        public WebAdminShared.DataObjects.WebCutoff GetCutoffInformation()
        {
            WebCutoff cutoff = new WebCutoff();

            cutoff.Cycles = GetCycles();
            cutoff.DocLinks = GetDocLinks();
            cutoff.Locations = GetLocations();
            cutoff.RemainingEvents = GetEvents();
            return cutoff;
        }

        /// <summary>
        /// Lists every calendar cycle with its id, code and description, refreshing incomplete
        /// records first as GetCutoffs does.
        /// </summary>
        private WebCycle[] GetCycles()
        {
            List<WebCycle> cycles = new List<WebCycle>();
            CalendarCycleInfoReader cycleEnumer = CalendarCycle.EnumAll(m_repConn.Session);

            foreach (CalendarCycleInfo cycle in cycleEnumer)
            {
                if (cycle.IsComplete == false)
                {
                    cycle.Refresh(true);
                }

                WebCycle webCycle = new WebCycle();

                webCycle.ID = cycle.Id;
                webCycle.Code = cycle.Code;
                webCycle.Description = cycle.Description;

                cycles.Add(webCycle);

            }
            return cycles.ToArray();
        }

        /// <summary>
        /// Lists every link type with its id and both labels. Unlike cycles, these records are read
        /// without a completeness check.
        /// </summary>
        private WebDocLink[] GetDocLinks()
        {
            List<WebDocLink> docLinks = new List<WebDocLink>();
            EntryLinkTypeInfoReader docLinkEnumer = EntryLinkType.EnumAll(m_repConn.Session);

            foreach (EntryLinkTypeInfo docLink in docLinkEnumer)
            {
                WebDocLink webDocLink = new WebDocLink();

                webDocLink.ID = docLink.Id;
                webDocLink.SourceLabel = docLink.SourceLabel;
                webDocLink.TargetLabel = docLink.TargetLabel;

                docLinks.Add(webDocLink);

            }
            return docLinks.ToArray();
        }

        private WebLocation[] GetLocations()
        {
            List<WebLocation> locations = new List<WebLocation>();
            LocationInfoReader locationEnumer = Location.EnumAll(m_repConn.Session);

            foreach (LocationInfo location in locationEnumer)
            {
                // The location with id 1 is never offered; every other location is listed with its
                // id and name.
                if(location.Id!=1)//skip the qc location
                {
                WebLocation webLocation = new WebLocation();

                webLocation.ID = location.Id;
                webLocation.Name = location.Name;

                locations.Add(webLocation);
                }

            }
            return locations.ToArray();
        }

        /// <summary>
        /// Returns event names only, because the edit and create methods work with events by name.
        /// </summary>
        private string[] GetEvents()
        {
            List<string> events = new List<string>();
            EventInfoReader eventEnumer = Event.EnumAll(m_repConn.Session);

            foreach (EventInfo cEvent in eventEnumer)
            {

                events.Add(cEvent.Name);

            }
            return events.ToArray();
        }

        /// <summary>
        /// Applies the form values to an existing criterion and saves once at the end. Only fields
        /// belonging to the new type are written, and values for other types stay on the record as
        /// they were. The id argument, not webCutoff.ID, selects the record.
        /// </summary>
        public void EditCutoffById(int id, WebAdminShared.DataObjects.WebCutoff webCutoff)
        {
            CutoffCriterionInfo cInfo = CutoffCriterion.GetInfo(id, m_repConn.Session);

            cInfo.Name = webCutoff.Name;
            cInfo.Description = webCutoff.Description;
            // The type is cast between the web and repository enums, so the mapping relies on the
            // two enums sharing numeric values. The branches below test the web names.
            cInfo.RetentionType = (RetentionType)webCutoff.Type;
            if (webCutoff.Type == WebRetentionType.Interval || webCutoff.Type == WebRetentionType.IntervalAndEvent)
            {
                cInfo.Interval = webCutoff.Interval;
            }
            if (webCutoff.Type == WebRetentionType.Time || webCutoff.Type == WebRetentionType.TimeAndEvent)
            {
                cInfo.CalendarCycleId = webCutoff.CycyleId;
            }
            if (webCutoff.Type == WebRetentionType.Event || webCutoff.Type == WebRetentionType.TimeAndEvent || webCutoff.Type == WebRetentionType.IntervalAndEvent)
            {
                // The event list is rebuilt from scratch, so a name left out of webCutoff.Events
                // detaches that event. The order of webCutoff.Events is kept.
                cInfo.ClearEvents();
                EventInfo eventInfo = null;
                foreach (string eventName in webCutoff.Events)
                {
                    eventInfo = null;
                    try
                    {
                        // Any exception from the name lookup counts as not found. A new event with
                        // only that name is then created and saved before being attached, so a new
                        // name typed in the form adds the event to the repository.
                        eventInfo = Event.GetInfo(eventName, m_repConn.Session);
                    }
                    catch
                    {

                        eventInfo = new EventInfo(m_repConn.Session);
                        eventInfo.Name = eventName;
                        eventInfo.Save();


                    }
                    if (eventInfo != null)
                    {
                        cInfo.AddEvent(eventInfo.Id);
                    }
                }
                cInfo.IsEligibleByAnyEvent = webCutoff.IsTriggerWithAnyEvent;
            }
            // LinkedDisposition carries a link type and a trigger action. A location id is taken
            // from the form only for SubLocation, whereas CreateCutoff stores one for every action
            // except DirectLocation.
            if (webCutoff.Type == WebRetentionType.LinkedDisposition)
            {
                cInfo.TriggerLinkTypeId = webCutoff.TriggerLinkType;
                cInfo.TriggerAction = (RetentionTriggerAction)webCutoff.LinkAction;
                if (cInfo.TriggerAction == RetentionTriggerAction.SubLocation)
                {
                    cInfo.TriggerLocationId = webCutoff.TriggerLocation;
                }

            }

            // One Save persists the criterion. Events created above were already saved on their
            // own before their ids were attached.
            cInfo.Save();

        }
        /// <summary>
        /// Creates a criterion from the form on a new record in this session, following the same
        /// per-type field rules as EditCutoffById, and returns the id of the saved record.
        /// </summary>
        public int CreateCutoff(WebAdminShared.DataObjects.WebCutoff webCutoff)
        {
            CutoffCriterionInfo cInfo = new CutoffCriterionInfo(m_repConn.Session);

            cInfo.Name = webCutoff.Name;
            cInfo.Description = webCutoff.Description;
            cInfo.RetentionType = (RetentionType)webCutoff.Type;
            if (webCutoff.Type == WebRetentionType.Interval || webCutoff.Type == WebRetentionType.IntervalAndEvent)
            {
                cInfo.Interval = webCutoff.Interval;
            }
            if (webCutoff.Type == WebRetentionType.Time || webCutoff.Type == WebRetentionType.TimeAndEvent)
            {
                cInfo.CalendarCycleId = webCutoff.CycyleId;
            }
            if (webCutoff.Type == WebRetentionType.Event || webCutoff.Type == WebRetentionType.TimeAndEvent || webCutoff.Type == WebRetentionType.IntervalAndEvent)
            {

                EventInfo eventInfo = null;
                foreach (string eventName in webCutoff.Events)
                {
                    eventInfo = null;
                    try
                    {
                        eventInfo = Event.GetInfo(eventName, m_repConn.Session);
                    }
                    catch
                    {

                        eventInfo = new EventInfo(m_repConn.Session);
                        eventInfo.Name = eventName;
                        eventInfo.Save();


                    }
                    if (eventInfo != null)
                    {
                        cInfo.AddEvent(eventInfo.Id);
                    }
                }
                cInfo.IsEligibleByAnyEvent = webCutoff.IsTriggerWithAnyEvent;
            }
            if (webCutoff.Type == WebRetentionType.LinkedDisposition)
            {
                cInfo.TriggerLinkTypeId = webCutoff.TriggerLinkType;
                cInfo.TriggerAction = (RetentionTriggerAction)webCutoff.LinkAction;
                // The location id is stored for SubLocation and AnyLocation alike; only
                // DirectLocation leaves it unset.
                if (cInfo.TriggerAction != RetentionTriggerAction.DirectLocation)
                {
                    cInfo.TriggerLocationId = webCutoff.TriggerLocation;
                }

            }
           
            cInfo.Save();        
            // The id is read after Save, so it is the id of the saved record.
            return cInfo.Id;

        }

        #region ImportAndExport

        /// <summary>
        /// Exports the criteria with the given ids as one XML string, together with every event,
        /// calendar cycle, location and link type they reference. Dependencies are keyed by name,
        /// so each is written once. The cutoff list is appended last, so AddXMLItems, walking the
        /// sections in order, has imported the dependencies before any cutoff refers to them.
        /// </summary>
        public string BuildCutoffXMLString(string[] ids)
        {
            // One counter numbers the cutoffs and all dependency elements alike, so every id in
            // the document is distinct. References such as eventid, cycle, triggerlocid and
            // triggerlinkid point at these numbers, not at repository ids.
            int id = 1;
            // These maps hold the export id already given to each event name, cycle code, link
            // label pair and location name. Example: with ids "7" and "9" both using event
            // "Audit", cutoff 7 gets id 1 and Audit gets id 2. Cutoff 9 then gets id 3, and its
            // coffevent reuses eventid 2 with no second event element.
            Dictionary<string, int> eventIDs = new Dictionary<string, int>();
            Dictionary<string, int> cycleIDs = new Dictionary<string, int>();
            Dictionary<KeyValuePair<string, string>, int> linkIDs = new Dictionary<KeyValuePair<string, string>, int>();
            Dictionary<string, int> locationIDs = new Dictionary<string, int>();

            XmlDocument xmlDoc = new XmlDocument();

            XmlNode docNode = xmlDoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            xmlDoc.AppendChild(docNode);

            // The repository element is the document root; the dependency sections and finally the
            // coffs section become its children.
            XmlElement gRootNode = xmlDoc.CreateElement("repository");
            gRootNode.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            gRootNode.SetAttribute("version", "1.1");
            gRootNode.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);
            xmlDoc.AppendChild(gRootNode);



            // The cutoff section has no onconflict attribute. That absence is what makes
            // AddXMLItems pass it to AddCutoffXMLItems with the caller's conflict setting.
            XmlElement root = xmlDoc.CreateElement("coffs");
            root.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            root.SetAttribute("version", "1.1");
            root.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);

            foreach (string tmpID in ids)
            {
                // Ids are parsed with int.Parse; a non-numeric one throws, and no XML is returned.
                CutoffCriterionInfo cInfo = CutoffCriterion.GetInfo(int.Parse(tmpID), m_repConn.Session);
                XmlElement coff = xmlDoc.CreateElement("coff");
                // Post-increment: the cutoff takes the current counter value, and the next element
                // starts one higher.
                coff.SetAttribute("id", id++.ToString());
                coff.SetAttribute("name", cInfo.Name);
                coff.SetAttribute("descrip", cInfo.Description);
                string cTypeString = "";
                // Each repository type maps to one letter that AddCutoffXMLItems maps back. A type
                // without a case leaves cofftype empty, and the importer skips nodes with an empty
                // cofftype.
                switch (cInfo.RetentionType)
                {
                    case RetentionType.Period:
                        cTypeString = "T";
                        break;
                    case RetentionType.Event:
                        cTypeString = "E";
                        break;
                    case RetentionType.PeriodEvent:
                        cTypeString = "N";
                        break;
                    case RetentionType.PageRange:
                        cTypeString = "S";
                        break;
                    case RetentionType.SourceTracking:
                        cTypeString = "L";
                        break;
                    case RetentionType.PeriodPage:
                        cTypeString = "I";
                        break;
                    case RetentionType.PageRangeEvent:
                        cTypeString = "R";
                        break;

                }
                coff.SetAttribute("cofftype", cTypeString);
                // anyevent is written for every type as 1 or 0; the importer reads it only for
                // event types.
                coff.SetAttribute("anyevent", cInfo.IsEligibleByAnyEvent ? "1" : "0");
                // The interval is written only for the two page-based types, which are the only
                // types whose import reads it.
                if (cInfo.RetentionType == RetentionType.PeriodPage || cInfo.RetentionType == RetentionType.PageRangeEvent)
                {
                    coff.SetAttribute("interval", cInfo.Interval.ToString());
                }
                root.AppendChild(coff);

                //deal with events contained
                if (cInfo.RetentionType == RetentionType.Event || cInfo.RetentionType == RetentionType.PeriodEvent || cInfo.RetentionType == RetentionType.PageRangeEvent)
                {
                    // An event-type criterion with no events writes no events section and no
                    // coffevent children.
                    if ((from a in cInfo.EventIds select a).Count() > 0)
                    {
                        XmlElement events = xmlDoc.CreateElement("events");
                        events.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
                        events.SetAttribute("version", "1.1");
                        events.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);
                        // Every exported section carries onconflict "CO". That attribute is how
                        // AddXMLItems recognises a dependent section, and CO maps to NotExistCreate.
                        events.SetAttribute("onconflict", "CO");
                        //loop and get all the events
                        foreach (int eventID in cInfo.EventIds)
                        {
                            EventInfo tmp = Event.GetInfo(eventID, m_repConn.Session);
                            // For an event already exported with an earlier cutoff, only a
                            // coffevent reference to its existing export id is added. For a new
                            // event, the reference uses the current counter value, which the event
                            // element below then takes.
                            bool alreadyExported = eventIDs.ContainsKey(tmp.Name);
                            XmlElement coffEvent = xmlDoc.CreateElement("coffevent");
                            if (!alreadyExported)
                            {
                                coffEvent.SetAttribute("eventid", id.ToString());
                            }
                            else
                            {
                                coffEvent.SetAttribute("eventid", eventIDs[tmp.Name].ToString());
                            }
                            //add events node for cutoff
                            coff.AppendChild(coffEvent);

                            if (!alreadyExported)
                            {
                                // If all of this cutoff's events were exported earlier, this
                                // branch never runs and the events section appended below stays
                                // empty.
                                eventIDs[tmp.Name] = id;
                                //the event node
                                XmlElement cEvent = xmlDoc.CreateElement("event");
                                cEvent.SetAttribute("id", id++.ToString());
                                cEvent.SetAttribute("name", tmp.Name);
                                cEvent.SetAttribute("descrip", tmp.Description);
                                //add event node
                                events.AppendChild(cEvent);
                            }


                        }
                        // The section is appended once per cutoff, so a document may contain
                        // several events sections, each listing only events not written before.
                        gRootNode.AppendChild(events);

                    }

                }
                //deal with calendarcycle contained
                if (cInfo.RetentionType == RetentionType.Period || cInfo.RetentionType == RetentionType.PeriodEvent)
                {
                    XmlElement cycles = xmlDoc.CreateElement("cycles");
                    cycles.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
                    cycles.SetAttribute("version", "1.1");
                    cycles.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);
                    cycles.SetAttribute("onconflict", "CO");



                    CalendarCycleInfo tmp = CalendarCycle.GetInfo(cInfo.CalendarCycleId, m_repConn.Session);
                    // Cycles are deduplicated by code, with the same reference-then-element
                    // numbering as events. Here the cycles section is appended only when a new
                    // cycle is written.
                    bool alreadyExported = cycleIDs.ContainsKey(tmp.Code);
                    if (!alreadyExported)
                    {
                        coff.SetAttribute("cycle", id.ToString());
                    }
                    else
                    {
                        coff.SetAttribute("cycle", cycleIDs[tmp.Code].ToString());
                    }
                    if (!alreadyExported)
                    {
                        cycleIDs[tmp.Code] = id;

                        XmlElement clendarCycle = xmlDoc.CreateElement("cycle");
                        clendarCycle.SetAttribute("id", id++.ToString());
                        clendarCycle.SetAttribute("name", tmp.Code);
                        clendarCycle.SetAttribute("descrip", tmp.Description == null ? "" : tmp.Description);
                        // Any cycle type other than Monthly is written as D.
                        clendarCycle.SetAttribute("cycletype", tmp.CalendarCycleType == CalendarCycleType.Monthly ? "M" : "D");


                        // Each cycle item becomes a cm element. Its ordinal is the month for
                        // monthly cycles and the day of week otherwise, both written as the
                        // integer value of their enum.
                        for (int i = 0; i != tmp.ItemCount; i++)
                        {
                            XmlElement item = xmlDoc.CreateElement("cm");
                            if (tmp.CalendarCycleType == CalendarCycleType.Monthly)
                            {
                                item.SetAttribute("ordinal", ((int)tmp[i].Month).ToString());
                            }
                            else
                            {
                                item.SetAttribute("ordinal", ((int)tmp[i].DayOfWeek).ToString());
                            }
                            item.SetAttribute("descrip", tmp[i].Description);
                            clendarCycle.AppendChild(item);
                        }
                        cycles.AppendChild(clendarCycle);

                        gRootNode.AppendChild(cycles);
                    }

                }
                //deal with locations document relations
                if (cInfo.RetentionType == RetentionType.SourceTracking)
                {

                    XmlElement locations = xmlDoc.CreateElement("locations");
                    locations.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
                    locations.SetAttribute("version", "1.1");
                    locations.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);
                    locations.SetAttribute("onconflict", "CO");


                    XmlElement docRels = xmlDoc.CreateElement("docrels");
                    docRels.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
                    docRels.SetAttribute("version", "1.1");
                    docRels.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);
                    docRels.SetAttribute("onconflict", "CO");

                    // SubLocation is written as X, AnyLocation as A and anything else as F. On
                    // import X and A map back, and any other letter becomes DirectLocation.
                    string dispAct = cInfo.TriggerAction == RetentionTriggerAction.SubLocation ? "X" : cInfo.TriggerAction == RetentionTriggerAction.AnyLocation ? "A" : "F";
                    coff.SetAttribute("triggerdispact", dispAct);

                    bool alreadyExported = false;
                    // Only SubLocation references a location, so for other actions no triggerlocid
                    // attribute or location element is written. The locations section is appended
                    // only when a new location is written.
                    if (cInfo.TriggerAction == RetentionTriggerAction.SubLocation)
                    {
                        LocationInfo tmp = Location.GetInfo(cInfo.TriggerLocationId, m_repConn.Session);
                        alreadyExported = locationIDs.ContainsKey(tmp.Name);
                        if (!alreadyExported)
                        {
                            coff.SetAttribute("triggerlocid", id.ToString());
                        }
                        else
                        {
                            coff.SetAttribute("triggerlocid", locationIDs[tmp.Name].ToString());
                        }
                        if (!alreadyExported)
                        {

                            locationIDs[tmp.Name] = id;

                            XmlElement location = xmlDoc.CreateElement("location");
                            location.SetAttribute("id", id++.ToString());
                            location.SetAttribute("name", tmp.Name);
                            location.SetAttribute("address", tmp.Address);
                            location.SetAttribute("email1", tmp.Email1);
                            location.SetAttribute("email2", tmp.Email2);
                            location.SetAttribute("phone1", tmp.Phone1);
                            location.SetAttribute("phone2", tmp.Phone2);
                            location.SetAttribute("contact1", tmp.Contact1);
                            location.SetAttribute("contact2", tmp.Contact2);
                            location.SetAttribute("descrip", tmp.Description == null ? "" : tmp.Description);
                            locations.AppendChild(location);
                            gRootNode.AppendChild(locations);

                        }
                    }
                    // The link type is written for every SourceTracking criterion and deduplicated
                    // by its source and target label pair. KeyValuePair keys compare on both
                    // values, so two link types with the same labels share one docrel.
                    EntryLinkTypeInfo docRelInfo = EntryLinkType.GetInfo(cInfo.TriggerLinkTypeId, m_repConn.Session);
                    KeyValuePair<string, string> LinkPair = new KeyValuePair<string, string>(docRelInfo.SourceLabel, docRelInfo.TargetLabel);
                    alreadyExported = linkIDs.ContainsKey(LinkPair);
                    if (!alreadyExported)
                    {
                        coff.SetAttribute("triggerlinkid", id.ToString());
                    }
                    else
                    {
                        coff.SetAttribute("triggerlinkid", linkIDs[LinkPair].ToString());
                    }
                    if (!alreadyExported)
                    {
                        linkIDs[LinkPair] = id;

                        XmlElement docRel = xmlDoc.CreateElement("docrel");
                        docRel.SetAttribute("id", id++.ToString());
                        docRel.SetAttribute("source", docRelInfo.SourceLabel);
                        docRel.SetAttribute("target", docRelInfo.TargetLabel);
                        docRel.SetAttribute("description", docRelInfo.Description == null ? "" : docRelInfo.Description);
                        docRels.AppendChild(docRel);
                        gRootNode.AppendChild(docRels);
                    }

                }

            }

            // Appended after all dependency sections, so the cutoff list is the last child of the
            // root.
            gRootNode.AppendChild(root);
            // OuterXml returns the whole document, declaration included, as one string.
            return xmlDoc.OuterXml;

        }

        /// <summary>
        /// Imports one events section. Each element with a non-empty name is matched by name in the
        /// repository and is then created, updated or reused according to the conflict setting. The
        /// repository record is stored in inputedEvents under the element's export id, so cutoff
        /// nodes can resolve their eventid references.
        /// </summary>
        public void AddEventXMLItems(XmlNodeList nodeList, ConflictReolution conflict, Dictionary<string, object> inputedEvents)
        {
            //Identify a match on name (CON: match on name only, UOC: on name & description),
            //match yes--> check conflict settings & do conflict resolution as you normally would
            //match no-->check conflict settings-->if overwrite--> simply add it
            //match no-->if create new or update --> simply add it

            string testName;
            string testDescription;
            System.Xml.XmlAttribute tmp = null;
            foreach (XmlElement node in nodeList)
            {
                // Elements with no name or an empty name are ignored and get no map entry, so
                // cutoffs that refer to them lose that event.
                if (!node.GetAttribute("name").Equals(string.Empty))
                {
                    testName = node.GetAttribute("name");
                    testDescription = "";
                    tmp = null;
                    // A missing descrip and an empty one both give an empty description, used both
                    // for the comparison and for new events.
                    if (((tmp = node.GetAttributeNode("descrip")) != null) && tmp.Value.Length > 0)
                    {
                        testDescription = tmp.Value;
                    }


                    Obnevio.RepositoryAccess.Records.EventInfo cEvent = null;
                    bool namdDescSame = false;
                    // Any exception from the lookup is treated as not found and leaves cEvent
                    // null. namdDescSame needs an exact description match, so a stored null
                    // description never equals the empty string used for a missing descrip.
                    try
                    {
                        cEvent = Obnevio.RepositoryAccess.Records.Event.GetInfo(testName, m_repConn.Session);
                        if (testDescription == cEvent.Description)
                        {
                            namdDescSame = true;
                        }
                    }
                    catch (Exception exp)
                    {
                    }
                    // A new event is created when the name and description do not both match under
                    // AlwaysCreate or NotExistCreate, or always under AlwaysCreate, or under UpdateCreate when no
                    // event of that name exists. Under NotExistCreate with an exact match, control
                    // falls through to the final branch, which reuses the existing event.
                    if ( (!namdDescSame && (conflict == ConflictReolution.AlwaysCreate || conflict == ConflictReolution.NotExistCreate))
                        || ((conflict == ConflictReolution.AlwaysCreate  || (conflict==ConflictReolution.UpdateCreate && cEvent == null)))
                        )
                    {
                        // Example under NotExistCreate: an imported "Audit" with descrip "Year
                        // end", compared with a stored "Audit" described "Annual", is not an exact
                        // match, so Event.Create is called for a new Audit record.
                        cEvent = new EventInfo();
                        cEvent.Name = testName;
                        cEvent.Description = testDescription;
                        cEvent = Obnevio.RepositoryAccess.Records.Event.Create(cEvent, true, m_repConn.Session);
                        // Only elements with an id attribute are recorded; the key is the export
                        // number, not a repository id.
                        if ((tmp = node.GetAttributeNode("id")) != null)
                        {
                            inputedEvents[tmp.Value] = cEvent;
                        }
                    }
                    else if (conflict == ConflictReolution.UpdateCreate || conflict == ConflictReolution.Update)//update 
                    {
                        // Under Update with no event of that name, nothing is created or recorded,
                        // so any cutoff referencing this export id loses that event.
                        if (cEvent != null)
                        {
                            // The description is overwritten only when the element has a descrip
                            // attribute; an empty descrip clears the stored description to an
                            // empty string.
                            if ((tmp = node.GetAttributeNode("descrip")) != null)
                            {
                                cEvent.Description = testDescription;
                            }
                            cEvent.Save();
                            if ((tmp = node.GetAttributeNode("id")) != null)
                            {
                                inputedEvents[tmp.Value] = cEvent;
                            }
                        }
                    }
                    else//skip already existing 
                    {
                        // Reached under NotExistCreate with an exact match, and for conflict
                        // values outside the four handled ones. The existing event is recorded, so
                        // cutoffs link to it rather than to a copy.
                        if (((tmp = node.GetAttributeNode("id")) != null) && cEvent != null && conflict != ConflictReolution.Update)
                        {
                            if ((tmp = node.GetAttributeNode("id")) != null)
                            {
                                inputedEvents[tmp.Value] = cEvent;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Imports a document built by BuildCutoffXMLString, treating each node in nodeList as a
        /// section whose children are the items. The four maps from export id to repository record
        /// live for this one call and are shared by all sections. A dependency section must
        /// therefore come before the cutoff section that uses it.
        /// </summary>
        public void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict)
        {
            //build up the entried table for different caches
            Dictionary<string, object> inputedEvents = new Dictionary<string, object>();

            Dictionary<string, object> inputedDocLinks = new Dictionary<string, object>();

            Dictionary<string, object> inputedLocations = new Dictionary<string, object>();

            Dictionary<string, object> inputedCycles = new Dictionary<string, object>();

            System.Xml.XmlAttribute tmp = null;

            // The sibling handlers are built on the same connection and each gets its own map.
            // AddCutoffXMLItems later reads those maps as link types, locations and cycles.
            DocLinkHandler docLinkHandler = new DocLinkHandler(m_repConn);
            LocationHandler locationHandler = new LocationHandler(m_repConn);
            CycleHandler cycleHandler = new CycleHandler(m_repConn);
            foreach (XmlElement node in nodeList)
            {
                // A section with onconflict is a dependency section and uses its own conflict
                // code. A section without one is treated as cutoffs and uses the conflict passed
                // in.
                if ((tmp = node.GetAttributeNode("onconflict")) != null)
                {
                    // CN maps to AlwaysCreate, CO to NotExistCreate, UO to Update and UC to
                    // UpdateCreate. The comparison is case sensitive, and an unknown code keeps
                    // NotExistCreate.
                    ConflictReolution conflictR = ConflictReolution.NotExistCreate;
                    switch (tmp.Value)
                    {

                        case "CN":
                            conflictR = ConflictReolution.AlwaysCreate;
                            break;
                        case "CO":
                            conflictR = ConflictReolution.NotExistCreate;
                            break;
                        case "UO":
                            conflictR = ConflictReolution.Update;
                            break;
                        case "UC":
                            conflictR = ConflictReolution.UpdateCreate;
                            break;
                        default:
                            break;
                    }
                    // A section with onconflict but any other element name is skipped.
                    switch (node.Name)
                    {
                        case "docrels":
                            docLinkHandler.AddXMLItems(node.ChildNodes, conflictR, inputedDocLinks);
                            break;
                        case "locations":
                            locationHandler.AddXMLItems(node.ChildNodes, conflictR, inputedLocations);
                            break;
                        case "cycles":
                            cycleHandler.AddXMLItems(node.ChildNodes, conflictR, inputedCycles);
                            break;
                        case "events":
                            AddEventXMLItems(node.ChildNodes, conflictR, inputedEvents);
                            break;
                    }
                }
                else
                {
                    // Every node without onconflict is handed over whatever its element name, and
                    // its children are read as coff items.
                    AddCutoffXMLItems(node.ChildNodes, conflict, inputedDocLinks, inputedEvents, inputedLocations, inputedCycles);
                }
            }
        }
        /// <summary>
        /// Creates or updates criteria from coff elements. For each element it collects the
        /// attributes that belong to its type, resolves export ids through the maps filled from the
        /// dependency sections, and compares the result with any criterion of the same name. It
        /// then creates, updates or skips the element according to the conflict setting.
        /// </summary>
        private void AddCutoffXMLItems(XmlNodeList nodeList, ConflictReolution conflict, Dictionary<string, object> inputedDocLinks, Dictionary<string, object> inputedEvents,
            Dictionary<string, object> inputedLocations, Dictionary<string, object> inputedCycles)
        {
            foreach (XmlElement node in nodeList)
            {
                //also make sure the necessary objects say event, doclink and calendar cycle are added first
                if (!node.GetAttribute("name").Equals(string.Empty) && !node.GetAttribute("cofftype").Equals(string.Empty))
                {
                  
                    // Defaults for attributes a node may omit; action stays DirectLocation unless
                    // triggerdispact says otherwise.
                    string description = "";
                    string interval = "";

                    bool isTriggerWithAnyEvent = false;
                    Obnevio.RepositoryAccess.EntryLinkTypeInfo docLink = null;
                    LocationInfo location = null;
                    RetentionTriggerAction action = RetentionTriggerAction.DirectLocation;

                    string cycleId = "";

                    List<string> coffEvents = new List<string>();
                    System.Xml.XmlAttribute tmp;
                    if ((tmp = node.GetAttributeNode("descrip")) != null)
                    {
                        description = tmp.Value;
                    }

                    if ((tmp = node.GetAttributeNode("cycle")) != null)
                    {
                        cycleId = tmp.Value;
                    }


                    string testCoffType = node.GetAttribute("cofftype");
                    // Type letters are accepted in either case; a node with any other letter, or
                    // an empty one, is skipped without error.
                    if(!(testCoffType.Equals("N",StringComparison.InvariantCultureIgnoreCase) || testCoffType.Equals("T", StringComparison.InvariantCultureIgnoreCase) || testCoffType.Equals("E", StringComparison.InvariantCultureIgnoreCase) || testCoffType.Equals("S", StringComparison.InvariantCultureIgnoreCase) || testCoffType.Equals("L", StringComparison.InvariantCultureIgnoreCase) ||  testCoffType.Equals("I", StringComparison.InvariantCultureIgnoreCase) || testCoffType.Equals("R", StringComparison.InvariantCultureIgnoreCase)))//not one of the required type
                    {
                        continue;
                    }
                        // The letter is mapped back to the repository type using the same pairing
                        // the exporter uses; R is the only letter left for the final else once the
                        // check above has passed.
                        RetentionType testCoffType2;
                    if (testCoffType.Equals("E", StringComparison.InvariantCultureIgnoreCase))
                    {
                        testCoffType2 = RetentionType.Event;
                    }
                    else if (testCoffType.Equals("T", StringComparison.InvariantCultureIgnoreCase))
                    {
                        testCoffType2 = RetentionType.Period;
                    }
                    else if (testCoffType.Equals("N", StringComparison.InvariantCultureIgnoreCase))
                    {
                        testCoffType2 = RetentionType.PeriodEvent;
                    }
                    else if (testCoffType.Equals("S", StringComparison.InvariantCultureIgnoreCase))
                    {
                        testCoffType2 = RetentionType.PageRange;
                    }
                    else if (testCoffType.Equals("L", StringComparison.InvariantCultureIgnoreCase))
                    {
                        testCoffType2 = RetentionType.SourceTracking;
                    }
                    else if (testCoffType.Equals("I", StringComparison.InvariantCultureIgnoreCase))
                    {
                        testCoffType2 = RetentionType.PeriodPage;
                    }
                    else
                    {
                        testCoffType2 = RetentionType.PageRangeEvent;
                    }
                    switch (testCoffType2)
                    {
                        case RetentionType.Event:
                        case RetentionType.PeriodEvent:
                        case RetentionType.PageRangeEvent:
                            //events
                            foreach (XmlNode cEventNode in node.ChildNodes)
                            {
                                if (cEventNode.Name == "coffevent")
                                {
                                    // A coffevent whose eventid has no entry in inputedEvents is
                                    // dropped silently, so the imported criterion can end up with
                                    // fewer events than the export listed. Events are collected by
                                    // name and resolved again by name when written.
                                    System.Xml.XmlAttribute eventIDString = cEventNode.Attributes["eventid"];
                                    if (((tmp = eventIDString) != null) && inputedEvents.ContainsKey(tmp.Value))
                                    {
                                        EventInfo cEvent = (EventInfo
            )inputedEvents[tmp.Value];
                                        coffEvents.Add(cEvent.Name);
                                    }
                                }
                            }
                            //anyevent
                            if ((tmp = node.GetAttributeNode("anyevent")) != null)
                            {
                                // Only the exact value 0 means false; any other value, such as 1
                                // or an empty string, sets the flag.
                                isTriggerWithAnyEvent = (tmp.Value == "0" ? false : true);
                            }
                            break;
                    }



                    switch (testCoffType2)
                    {
                        case RetentionType.Period:
                        case RetentionType.PeriodEvent:
                            // A time-based cutoff whose cycle reference is 0 is skipped entirely.
                            if (cycleId == "0")
                            {
                                continue;
                            }
                            break;
                    }

                    switch (testCoffType2)
                    {
                        case RetentionType.SourceTracking:
                            //docLink

                            System.Xml.XmlAttribute docLinkIDString = node.GetAttributeNode("triggerlinkid");
                            // The link type, location and action are gathered here. location stays
                            // null when triggerlocid is absent, which the exporter does for every
                            // action but SubLocation.
                            if (((tmp = docLinkIDString) != null) && inputedDocLinks[tmp.Value] != null)
                            {
                                docLink = (Obnevio.RepositoryAccess.EntryLinkTypeInfo
            )inputedDocLinks[tmp.Value];
                            }
                            //location
                            System.Xml.XmlAttribute locationIDString = node.GetAttributeNode("triggerlocid");
                            if (((tmp = locationIDString) != null) && inputedLocations[tmp.Value] != null)
                            {
                                location = (LocationInfo
            )inputedLocations[tmp.Value];
                            }
                            //triggerdispact
                            if ((tmp = node.GetAttributeNode("triggerdispact")) != null)
                            {
                                string disposition = tmp.Value;

                                // X gives SubLocation, A gives AnyLocation, and any other value,
                                // including the exporter's F, gives DirectLocation.
                                action = disposition == "X" ? RetentionTriggerAction.SubLocation : disposition == "A" ? RetentionTriggerAction.AnyLocation : RetentionTriggerAction.DirectLocation;
                            }
                            break;
                    }

                    switch (testCoffType2)
                    {
                        case RetentionType.PeriodPage:
                        case RetentionType.PageRangeEvent					  	:
                        if ((tmp = node.GetAttributeNode("interval")) != null)
                        {
                            interval = tmp.Value;
                        }
                        break;
                    }

                    //locate the cutoff in the rep if it's already there
                    CutoffCriterionInfo cInfo = null;
                    bool sameAttributes = false;

                    try
                    {
                        // Looks for an existing criterion with the same name. When the lookup
                        // throws, cInfo stays null and sameAttributes stays false.
                        cInfo = CutoffCriterion.GetInfo(node.GetAttribute("name"), m_repConn.Session);

                        string cDescription = cInfo.Description;

                        // An exact match first requires equal description and equal type; each
                        // type then adds its own checks, and any failed check makes the node a
                        // non-match.
                        if (description == cDescription && cInfo.RetentionType == testCoffType2)
                        {
                            sameAttributes = true;
                            switch (testCoffType2)
                            {
                                case RetentionType.Event:
                                case RetentionType.PeriodEvent:
                                case RetentionType.PageRangeEvent:
                                    // Events match as a set of names: the counts must be equal,
                                    // and each stored event name must appear among the imported
                                    // names. For example, stored A,B against imported B,A matches.
                                    if (cInfo.EventCount != coffEvents.Count)
                                    {
                                        sameAttributes = false;
                                    }
                                    //match all the events
                                    for (int i = 0; i != cInfo.EventCount && sameAttributes != false; i++)
                                    {
                                        EventInfo cEvent = Event.GetInfo(cInfo.EventIds[i], m_repConn.Session);
                                        string eventName = cEvent.Name;
                                        if (!coffEvents.Contains(eventName))
                                        {
                                            sameAttributes = false;

                                        }
                                    }
                                    //check the isEligible property
                                    bool isThisAnyEvent = cInfo.IsEligibleByAnyEvent;
                                    if (isThisAnyEvent != isTriggerWithAnyEvent)
                                    {
                                        sameAttributes = false;
                                    }
                                    break;
                            }
                            if (sameAttributes)
                            {

                                switch (testCoffType2)
                                {
                                    case RetentionType.Period:
                                    case RetentionType.PeriodEvent:

                                        // The stored cycle must be the same repository record the
                                        // cycles section resolved for this export id, compared by
                                        // repository id; an export id mapped to null is a
                                        // mismatch.
                                        CalendarCycleInfo targetCycle = CalendarCycle.GetInfo(cInfo.CalendarCycleId, m_repConn.Session);
                                        if (inputedCycles[cycleId] != null)
                                        {
                                            CalendarCycleInfo cCycle = (CalendarCycleInfo
                                            )inputedCycles[cycleId];
                                            if (targetCycle.Id != cCycle.Id)
                                            {
                                                sameAttributes = false;
                                            }
                                        }
                                        else
                                        {
                                            sameAttributes = false;
                                        }
                                        break;
                                }
                                switch (testCoffType2)
                                {
                                    case RetentionType.SourceTracking:
                                        // When both a stored location and an imported one exist,
                                        // their names are compared ignoring case, and the result
                                        // replaces sameAttributes outright.
                                        if (cInfo.TriggerLocationId != 0 && location != null)
                                        {
                                            string name = Location.GetInfo(cInfo.TriggerLocationId, m_repConn.Session).Name;

                                            sameAttributes = name.Equals(location.Name, StringComparison.InvariantCultureIgnoreCase);
                                        }
                                        else if (cInfo.TriggerAction == RetentionTriggerAction.SubLocation && Location.GetInfo(cInfo.TriggerLocationId, m_repConn.Session) != location)
                                        {
                                            sameAttributes = false;
                                        }

                                        // The trigger action must also agree, whatever the
                                        // location comparison found.
                                        if (cInfo.TriggerAction != action)
                                        {
                                            sameAttributes = false;
                                        }
                                        if (sameAttributes)
                                        {
                                            // When both sides have a link type, both labels must
                                            // match, ignoring case.
                                            if (cInfo.TriggerLinkTypeId != 0 && docLink != null)
                                            {

                                                Obnevio.RepositoryAccess.EntryLinkTypeInfo curLink = EntryLinkType.GetInfo(cInfo.TriggerLinkTypeId, m_repConn.Session);
                                                string linkT1 = curLink.TargetLabel;
                                                string linkS1 = curLink.SourceLabel;
                                                sameAttributes = linkT1.Equals(docLink.TargetLabel, StringComparison.InvariantCultureIgnoreCase) && linkS1.Equals(docLink.SourceLabel, StringComparison.InvariantCultureIgnoreCase);

                                            }
                                            else if (EntryLinkType.GetInfo(cInfo.TriggerLinkTypeId, m_repConn.Session) != docLink)
                                            {
                                                sameAttributes = false;
                                            }


                                        }
                                        break;

                                }
                                switch (testCoffType2)
                                {
                                    case RetentionType.PeriodPage:
                                    case RetentionType.PageRangeEvent					  	:
                                    // The interval must be present and equal to the stored value;
                                    // an absent interval is always a mismatch.
                                    if (interval == "" || cInfo.Interval != int.Parse(interval))
                                    {

                                        sameAttributes = false;
                                    }
                                    break;
                                }
                            }


                        }
                    }
                    catch (Exception exp)
                    {
                    }


                    // newCreated chooses between Create with the name set and Save on the existing
                    // record.
                    bool newCreated = false;
                    // This uses the same decision table as events. When the attributes do not
                    // match exactly, AlwaysCreate and NotExistCreate make a new criterion. Update and
                    // UpdateCreate change the existing one by name. Otherwise the node is
                    // skipped.
                    if ((!sameAttributes && (conflict == ConflictReolution.AlwaysCreate || conflict == ConflictReolution.NotExistCreate))
                        || ((conflict == ConflictReolution.AlwaysCreate || (conflict == ConflictReolution.UpdateCreate && cInfo == null)))
                        )
                    {
                        // A new record is built without a session; the session is supplied when
                        // Create is called below.
                        cInfo = new CutoffCriterionInfo();
                        newCreated = true;

                    }
                    else if ((conflict == ConflictReolution.UpdateCreate || conflict == ConflictReolution.Update) && cInfo != null)//update we need check the type
                    {
                        // Update and UpdateCreate rewrite the existing criterion of that name in
                        // place, whatever its stored type.
                        newCreated = false;

                    }
                    else
                    {

                        // Reached under Update when no criterion has that name, under
                        // NotExistCreate with an exact match, and for conflict values outside the
                        // four handled ones. The node is skipped with no change.
                        continue;
                    }
                    // Description and type are always written, so an update can change the type of
                    // an existing criterion; fields of its former type are left as stored.
                    cInfo.Description = description;
                    cInfo.RetentionType = testCoffType2;
                    switch (testCoffType2)
                    {
                        case RetentionType.Event:
                        case RetentionType.PeriodEvent:
                        case RetentionType.PageRangeEvent:
                            // The event list is rebuilt by looking each collected name up again in
                            // the repository.
                            cInfo.ClearEvents();
                            foreach (string eventName in coffEvents)
                            {
                                cInfo.AddEvent(Event.GetInfo(eventName, m_repConn.Session).Id);
                            }
                            cInfo.IsEligibleByAnyEvent = isTriggerWithAnyEvent;
                            break;
                    }

                    switch (testCoffType2)
                    {
                        case RetentionType.Period:
                        case RetentionType.PeriodEvent:
                            // The cycle id comes from the repository record the cycles section
                            // resolved; when that entry is null, the record keeps its current
                            // cycle id.
                            if (inputedCycles[cycleId] != null)
                            {
                                cInfo.CalendarCycleId = ((CalendarCycleInfo
                            )inputedCycles[cycleId]).Id;
                            }
                            break;
                    }

                    switch (testCoffType2)
                    {
                        case RetentionType.SourceTracking:
                            // For SubLocation the location resolved from triggerlocid is stored;
                            // the link type id from the docrel map is set for every SourceTracking
                            // node.
                            cInfo.TriggerAction = action;
                            if (action == RetentionTriggerAction.SubLocation)
                            {
                                cInfo.TriggerLocationId = location.Id;
                            }
                            cInfo.TriggerLinkTypeId = docLink.Id;
                            break;
                    }

                    switch (testCoffType2)
                    {
                        case RetentionType.PeriodPage:
                        case RetentionType.PageRangeEvent					  	:
                        // The interval text collected from the node is parsed to an integer here.
                        cInfo.Interval = int.Parse(interval);
                        break;
                    }

                    // Only a new criterion takes its name from the node; an updated one already
                    // has that name, because it was found by it.
                    if (newCreated)
                    {
                        cInfo.Name = node.GetAttribute("name");

                        CutoffCriterion.Create(cInfo, true, m_repConn.Session);
                    }
                    else
                    {
                        cInfo.Save();
                    }

                }
            }






        }

        #endregion
    }
}
