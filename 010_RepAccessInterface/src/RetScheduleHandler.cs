/*
 * Wraps a repository session to list, read, create, edit, delete and copy disposition schedules,
 * converting between the repository's DispositionScheduleInfo records and the web layer's
 * WebRetSchedule and WebTransfer objects. Reads and edits go through the connection held in
 * m_repConn. Copies read a schedule from another connection and rebuild its locations, trigger
 * event and alternate schedule by name in this one. The XML export writes locations, events and
 * schedules with one running id counter so cross references stay unique, and it writes an
 * alternate schedule ahead of the schedule that points to it when the alternate was not already
 * written. The XML import walks that structure in document order: location and event sections fill
 * dictionaries first, then schedule sections resolve their references through them and apply a
 * conflict rule to schedules that already exist by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Obnevio.RepositoryAccess;
using AdminResources = WebAdminResources.Properties.Resources;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using System.Xml;
using Obnevio.RepositoryAccess.Records;

namespace RepAccessInterface
{
    /// <summary>
    /// Implements IRetSchedule over a single RepositoryConnection, and every member reads
    /// m_repConn.Session at the time it is called.
    /// </summary>
    public class RetScheduleHandler : IRetSchedule
    {
        /// <summary>
        /// Privilege mask passed to Session.HasAnyPrivileges by HasPrivilege.
        /// </summary>
        private const Privileges WebRetSchedulePrivilege = (Privileges)32;

        /// <summary>
        /// Connection whose session receives every write made here; CopyRetSchedule and
        /// PasteRetSchedules may read from a different connection, but they always write into this
        /// one.
        /// </summary>
        private RepositoryConnection m_repConn;

        /// <summary>
        /// Can only be created from inside the assembly; the handler keeps the given connection and
        /// does no work until a method is called.
        /// </summary>
        internal RetScheduleHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        /// <summary>
        /// Joins the repository's server name and port with a colon, so a server srv1 on port 8080
        /// gives srv1:8080.
        /// </summary>
        internal String ServerName
        {
            get { return m_repConn.Session.Repository.ServerName + ":" + m_repConn.Session.Repository.Port; }
        }

        internal String RepoName
        {
            get { return m_repConn.Session.Repository.Name; }
        }

        /// <summary>
        /// Takes the id as text and parses it with Int32.Parse, so a non-numeric or out-of-range
        /// string throws before any repository call is made.
        /// </summary>
        public string GetRetScheduleNameById(string id)
        {
            DispositionScheduleInfo retSched = DispositionSchedule.GetInfo(Int32.Parse(id), m_repConn.Session);
            return retSched.Name;
        }

        /// <summary>
        /// Get the list of Disposition Schedules on the Obnevio Repository.
        /// </summary>
        /// <returns>Array of WebRetSchedule objects</returns>
        public WebRetSchedule[] GetRetSchedules()
        {
            List<WebRetSchedule> wrsList = new List<WebRetSchedule>();
            // Enumerates every schedule on the session, and each one becomes a WebRetSchedule
            // holding id, name, description and retention months. Transfers, final disposition and
            // alternate-schedule data are left unset.
            DispositionScheduleInfoReader reader = DispositionSchedule.EnumAll(m_repConn.Session);
            foreach (DispositionScheduleInfo info in reader)
            {
                // Entries that report IsComplete false are refreshed with Refresh(true) before
                // their fields are copied; complete entries are used as they were enumerated.
                if (!info.IsComplete)
                {
                    info.Refresh(true);
                }
                WebRetSchedule wrs = new WebRetSchedule();
                wrs.ID = info.Id;
                wrs.Name = info.Name;
                wrs.Description = info.Description;
                wrs.RetentionMonths = info.RetentionMonths;
                wrsList.Add(wrs);
            }
            return wrsList.ToArray();
        }

        /// <summary>
        /// Lists every location as id and name only; GetRetScheduleById uses this to fill the
        /// location choices of the object it returns.
        /// </summary>
        private WebLocation[] GetLocations()
        {
            List<WebLocation> wlList = new List<WebLocation>();
            LocationInfoReader reader = Location.EnumAll(m_repConn.Session);
            foreach (LocationInfo info in reader)
            {
                WebLocation wl = new WebLocation();
                wl.ID = info.Id;
                wl.Name = info.Name;
                wlList.Add(wl);
            }
            return wlList.ToArray();
        }

        /// <summary>
        /// Returns event names only, without ids; EditRetScheduleById and CreateRetSchedule later
        /// resolve an alternate trigger back to an event by this name.
        /// </summary>
        private string[] GetEvents()
        {
            List<string> weList = new List<string>();
            EventInfoReader reader = Event.EnumAll(m_repConn.Session);
            foreach (EventInfo info in reader)
            {
                weList.Add(info.Name);
            }
            return weList.ToArray();
        }


        /// <summary>
        /// Lists every schedule except the one with the given id, with only id and name set, which
        /// drops that schedule from the list of possible alternates; passing -1 keeps every
        /// schedule unless one has id -1.
        /// </summary>
        private WebRetSchedule[] GetAltSchedules(int id)
        {
            List<WebRetSchedule> wrsList = new List<WebRetSchedule>();
            DispositionScheduleInfoReader reader = DispositionSchedule.EnumAll(m_repConn.Session);
            foreach (DispositionScheduleInfo info in reader)
            {
                if (info.Id != id)
                {
                    WebRetSchedule wrs = new WebRetSchedule();
                    wrs.ID = info.Id;
                    wrs.Name = info.Name;
                    wrsList.Add(wrs);
                }
            }
            return wrsList.ToArray();
        }

        /// <summary>
        /// Get the detailed information of a Disposition Schedule using its id.
        /// </summary>
        /// <param name="id">The unique id that identifies the disposition schedule</param>
        /// <returns>WebRetSchedule object</returns>
        public WebRetSchedule GetRetScheduleById(int id)
        {
            // An id of -1 skips every read of a stored schedule, which gives an object with only
            // ID set, empty Transfers and the location, schedule and event lists.
            WebRetSchedule wrs = new WebRetSchedule();
            wrs.ID = id;
            List<WebTransfer> webTransList = new List<WebTransfer>();
            if (id != -1)
            {
                DispositionScheduleInfo retSched = DispositionSchedule.GetInfo(id, m_repConn.Session);
                wrs.Name = retSched.Name;
                wrs.Description = retSched.Description;
                wrs.RetentionMonths = retSched.RetentionMonths;
                // The repository's DispositionType is cast straight to WebDispositionType, so the
                // numeric values of the two enums have to line up; the same holds for the
                // instruction cast further down.
                wrs.FinalDisposition = (WebDispositionType)retSched.FinalDisposition;
                // Transfers are fetched by 1-based position, so for TransferCount 3 the loop reads
                // GetTransfer(1), GetTransfer(2) and GetTransfer(3). ID and Index both take the
                // transfer's Index, and each transfer's location name costs one extra
                // Location.GetInfo call.
                for (int i = 0; i != retSched.TransferCount; i++)
                {
                    TransferInfo transInfo = retSched.GetTransfer(i + 1);
                    WebTransfer wt = new WebTransfer();
                    wt.ID = transInfo.Index;
                    wt.Index = transInfo.Index;
                    wt.LocationId = transInfo.LocationId;
                    wt.LocationName = Location.GetInfo(transInfo.LocationId, m_repConn.Session).Name;
                    wt.Description = transInfo.Description;
                    wt.RetentionMonths = transInfo.RetentionMonths;
                    wt.Instruction = (WebRetentionInstructions)transInfo.Instructions;
                    webTransList.Add(wt);
                }

                // RetainMetadata is derived from DispositionAction. For accession or destruction,
                // DestroyRecords gives false and any other action gives true, while permanent
                // retention always gives false. Edit and create map it back, with true becoming
                // KeepRecords and false becoming DestroyRecords.
                if (retSched.FinalDisposition == DispositionType.LocationAccession)
                {
                    // Final location fields are filled only for accession; for any other
                    // disposition FinalLocationId and FinalLocationName keep their defaults.
                    wrs.FinalLocationId = retSched.FinalLocationId;
                    wrs.FinalLocationName = Location.GetInfo(retSched.FinalLocationId, m_repConn.Session).Name;
                    if (retSched.DispositionAction == RetentionInstructions.DestroyRecords)
                    {
                        wrs.RetainMetadata = false;
                    }
                    else
                    {
                        wrs.RetainMetadata = true;
                    }
                }
                else if (retSched.FinalDisposition == DispositionType.Destruction)
                {
                    if (retSched.DispositionAction == RetentionInstructions.DestroyRecords)
                    {
                        wrs.RetainMetadata = false;
                    }
                    else
                    {
                        wrs.RetainMetadata = true;
                    }
                }
                else
                {
                    wrs.RetainMetadata = false;
                }
                // The alternate trigger is exposed by event name and the alternate schedule by id
                // and name, and each name needs a further lookup on the session.
                if (retSched.HasAlternateSchedule)
                {
                    wrs.HasAlternateSchedule = true;
                    wrs.AltEvent = Event.GetInfo(retSched.AlternateScheduleTriggerEventId, m_repConn.Session).Name;
                    wrs.AltScheduleID = retSched.AlternateScheduleId;
                    wrs.AltScheduleName = DispositionSchedule.GetInfo(retSched.AlternateScheduleId, m_repConn.Session).Name;


                }
                else
                {
                    wrs.HasAlternateSchedule = false;
                }
                wrs.Schedules = GetAltSchedules(retSched.Id);


            }
            // These assignments run for both a -1 id and an existing schedule, so the caller
            // receives the location, schedule and event choice lists either way.
            wrs.Transfers = webTransList.ToArray();
            wrs.Locations = GetLocations();
            wrs.Schedules = GetAltSchedules(-1);
            wrs.Events = GetEvents();
            return wrs;
        }


        /// <summary>
        /// Edit the given disposition schedule on the Repository with values from the given WebRetSchedule.
        /// </summary>
        /// <param name="webRetSchedule">The disposition schedule containing the new values.</param>
        /// <param name="id">The ID of the disposition schedule to be edited.</param>
        /// <returns>The new id of the disposition schedule.</returns>
        public int EditRetScheduleById(WebRetSchedule webRetSchedule, int id)
        {
            // Loads the existing schedule, overwrites name, description and retention, and then
            // replaces transfers, final disposition and alternate schedule as a whole. The
            // schedule itself is written only by the final Save, but a new trigger event is saved
            // earlier.
            DispositionScheduleInfo retSched = DispositionSchedule.GetInfo(id, m_repConn.Session);
            retSched.Name = webRetSchedule.Name;
            retSched.Description = webRetSchedule.Description;
            retSched.RetentionMonths = webRetSchedule.RetentionMonths;
            // Existing transfers are cleared first so the list sent by the web layer becomes the
            // complete set. Transfers must not be null or the foreach throws, and each entry is
            // inserted at its own Index.
            retSched.ClearTransfers();
            foreach (WebTransfer trans in webRetSchedule.Transfers)
            {
                retSched.InsertTransfer(trans.Index, trans.LocationId, trans.RetentionMonths, (RetentionInstructions)trans.Instruction,
                    trans.Description);
            }
            // Accession becomes LocationAccession with FinalLocationId, Destroy becomes
            // Destruction, and any other value becomes PermanentRetention with DoNothing.
            // RetainMetadata true picks KeepRecords and false picks DestroyRecords, which reverses
            // the derivation in GetRetScheduleById.
            if (webRetSchedule.FinalDisposition == WebDispositionType.Accession)
            {
                if (webRetSchedule.RetainMetadata)
                {
                    retSched.SetFinalDisposition(DispositionType.LocationAccession, RetentionInstructions.KeepRecords, webRetSchedule.FinalLocationId);
                }
                else
                {
                    retSched.SetFinalDisposition(DispositionType.LocationAccession, RetentionInstructions.DestroyRecords, webRetSchedule.FinalLocationId);
                }
            }
            else if (webRetSchedule.FinalDisposition == WebDispositionType.Destroy)
            {
                if (webRetSchedule.RetainMetadata)
                {
                    retSched.SetFinalDisposition(DispositionType.Destruction, RetentionInstructions.KeepRecords);
                }
                else
                {
                    retSched.SetFinalDisposition(DispositionType.Destruction, RetentionInstructions.DestroyRecords);
                }
            }
            else
            {
                retSched.SetFinalDisposition(DispositionType.PermanentRetention, RetentionInstructions.DoNothing);
            }
            if (webRetSchedule.HasAlternateSchedule)
            {
                EventInfo trigeEvent = null;
                try
                {
                    // The trigger event is looked up by name, and any exception from that lookup
                    // is taken to mean the event is missing. A new event with that name is then
                    // saved at once so its Id can be used.
                    trigeEvent = Event.GetInfo(webRetSchedule.AltEvent, m_repConn.Session);
                }
                catch (Exception) //not found
                {
                    trigeEvent = new EventInfo(m_repConn.Session);
                    trigeEvent.Name = webRetSchedule.AltEvent;
                    trigeEvent.Save();
                }
                if (trigeEvent != null)
                {
                    retSched.SetAlternateSchedule(trigeEvent.Id, webRetSchedule.AltScheduleID);
                }

            }
            else
            {
                // Zero for both the event id and the schedule id marks the schedule as having no
                // alternate and replaces whatever link was stored.
                retSched.SetAlternateSchedule(0, 0);
            }
            retSched.Save();
            // Returns the Id read after Save.
            return retSched.Id;
        }

        /// <summary>
        /// Builds a new DispositionScheduleInfo on the session with the same field mapping and
        /// event handling as EditRetScheduleById, without the ClearTransfers step, and returns the
        /// Id read after Save.
        /// </summary>
        public int CreateRetSchedule(WebRetSchedule webRetSchedule)
        {
            DispositionScheduleInfo retSched = new DispositionScheduleInfo(m_repConn.Session);
            retSched.Name = webRetSchedule.Name;
            retSched.Description = webRetSchedule.Description;
            retSched.RetentionMonths = webRetSchedule.RetentionMonths;
            foreach (WebTransfer trans in webRetSchedule.Transfers)
            {
                // Each transfer is inserted at the Index its WebTransfer carries, so the caller
                // sets the order of the transfers.
                retSched.InsertTransfer(trans.Index, trans.LocationId, trans.RetentionMonths, (RetentionInstructions)trans.Instruction, trans.Description);
            }
            if (webRetSchedule.FinalDisposition == WebDispositionType.Accession)
            {
                if (webRetSchedule.RetainMetadata)
                {
                    retSched.SetFinalDisposition(DispositionType.LocationAccession, RetentionInstructions.KeepRecords, webRetSchedule.FinalLocationId);
                }
                else
                {
                    retSched.SetFinalDisposition(DispositionType.LocationAccession, RetentionInstructions.DestroyRecords, webRetSchedule.FinalLocationId);
                }
            }
            else if (webRetSchedule.FinalDisposition == WebDispositionType.Destroy)
            {
                if (webRetSchedule.RetainMetadata)
                {
                    retSched.SetFinalDisposition(DispositionType.Destruction, RetentionInstructions.KeepRecords);
                }
                else
                {
                    retSched.SetFinalDisposition(DispositionType.Destruction, RetentionInstructions.DestroyRecords);
                }
            }
            else
            {
                retSched.SetFinalDisposition(DispositionType.PermanentRetention, RetentionInstructions.DoNothing);
            }
            if (webRetSchedule.HasAlternateSchedule)
            {
                EventInfo trigeEvent = null;
                try
                {
                    trigeEvent = Event.GetInfo(webRetSchedule.AltEvent, m_repConn.Session);
                }
                catch (Exception) //not found
                {
                    trigeEvent = new EventInfo(m_repConn.Session);
                    trigeEvent.Name = webRetSchedule.AltEvent;
                    trigeEvent.Save();
                }
                if (trigeEvent != null)
                {
                    retSched.SetAlternateSchedule(trigeEvent.Id, webRetSchedule.AltScheduleID);
                }

            }
            else
            {
                retSched.SetAlternateSchedule(0, 0);
            }
            retSched.Save();
            return retSched.Id;
        }

        /// <summary>
        /// Delete disposition schedules on the Obnevio Repository with the given IDs.
        /// </summary>
        /// <param name="ids">IDs of the disposition schedules.</param>
        public void DeleteRetSchedules(int[] ids)
        {
            // Each id is loaded, marked with Delete and written with Save in turn. If one lookup
            // or save throws, the ids before it have already been saved and the ids after it are
            // not touched.
            foreach (int tID in ids)
            {
                DispositionScheduleInfo info = DispositionSchedule.GetInfo(tID, m_repConn.Session);
                info.Delete();
                info.Save();
            }

        }

        public void PasteRetSchedules(ClipboardObject clipRetScheduleObject, IRepositoryConnection conn)
        {
            // Copies each clipboard id from the source connection conn into this handler's
            // repository. Ids are parsed with Int32.Parse, and conn has to be a
            // RepositoryConnection, because CopyRetSchedule casts it with as and reads Session
            // from the result.
            foreach (string id in clipRetScheduleObject.IDs)
            {
                CopyRetSchedule(Int32.Parse(id), conn);
            }
        }

        /// <summary>
        /// Clone the specified Disposition schedule to a new disposition schedule with a new ID.
        /// </summary>
        /// <param name="id">The ID of the disposition schedule to be cloned.</param>
        /// <returns>The new disposition schedule.</returns>
        public WebRetSchedule CloneRetSchedule(int id)
        {
            // Here the source and destination are the same connection, so the by-name lookups in
            // CopyRetSchedule search the repository the schedule came from. The copy is then read
            // back through GetRetScheduleById, which also fills the choice lists.
            int retScheduleid = CopyRetSchedule(id, m_repConn);
            return GetRetScheduleById(retScheduleid);
        }




        /// <summary>
        /// Reads the source schedule from conn, detaches it by setting Session to null, and
        /// re-creates it in the repository of m_repConn. Locations, the trigger event and the
        /// alternate schedule are matched by name, and their source ids are swapped for the ids of
        /// same-named records on this session.
        /// </summary>
        private int CopyRetSchedule(int id, IRepositoryConnection conn)
        {
            DispositionScheduleInfo srcSched = DispositionSchedule.GetInfo(id,
                (conn as RepositoryConnection).Session);
            srcSched.Session = null;
            // Transfers are copied into WebTransfer values before ClearTransfers empties the
            // source object. Their source location ids are kept for name matching later, and Index
            // is renumbered from 1.
            WebTransfer[] transfers = new WebTransfer[srcSched.TransferCount];
            for (int i = 0; i != transfers.Length; i++)
            {
                transfers[i] = new WebTransfer();
                TransferInfo transInfo = srcSched.GetTransfer(i + 1);
                transfers[i].LocationId = transInfo.LocationId;
                transfers[i].Description = transInfo.Description;
                transfers[i].Index = i + 1;
                transfers[i].Instruction = (WebRetentionInstructions)transInfo.Instructions;
                transfers[i].RetentionMonths = transInfo.RetentionMonths;
            }

            srcSched.ClearTransfers();//Clear transfer collection before copying to the destination
            // Only accession schedules carry a final location. Its source record is found by id on
            // conn, then a location with the same name is looked up here, and any exception from
            // that lookup leads to creating one from the detached source record.
            if (srcSched.FinalDisposition == DispositionType.LocationAccession)
            {
                LocationInfo origFinal = Location.GetInfo(srcSched.FinalLocationId,
                    (conn as RepositoryConnection).Session);
                LocationInfo destFinal = null;
                try
                {
                    destFinal = Location.GetInfo(origFinal.Name, m_repConn.Session);
                }
                catch (Exception)
                {
                    origFinal.Session = null;//Assume destination does not have loc created yet
                    destFinal = Location.Create(origFinal, false, m_repConn.Session);
                }
                // The final location id is replaced with the destination's id while the source
                // DispositionAction is kept.
                srcSched.SetFinalDisposition(DispositionType.LocationAccession, srcSched.DispositionAction, destFinal.Id);

            }
            if (srcSched.HasAlternateSchedule)
            {
                DispositionScheduleInfo origAltSched = DispositionSchedule.GetInfo(srcSched.AlternateScheduleId,
                    (conn as RepositoryConnection).Session);
                // The alternate schedule must already exist by name in the destination, because it
                // is never created here. If that lookup throws, or an event lookup or event
                // creation inside this try throws, the alternate link is dropped.
                try
                {

                    DispositionScheduleInfo destAltSched = DispositionSchedule.GetInfo(origAltSched.Name,
                    m_repConn.Session);
                    EventInfo origEvent = Event.GetInfo(srcSched.AlternateScheduleTriggerEventId,
                        (conn as RepositoryConnection).Session);
                    EventInfo destEvent = null;
                    try
                    {
                        destEvent = Event.GetInfo(origEvent.Name, m_repConn.Session);

                    }
                    catch (Exception)
                    {
                        origEvent.Session = null;
                        // A missing trigger event is created from the detached source event.
                        destEvent = Event.Create(origEvent, true, m_repConn.Session);
                    }
                    srcSched.SetAlternateSchedule(destEvent.Id, destAltSched.Id);
                }
                catch (Exception)//Dest does not have schedule. Clear alt sched 
                {
                    srcSched.SetAlternateSchedule(0, 0);
                }
            }


            // Create builds the destination schedule from the adjusted source object, which now
            // has no transfers. Transfers are added afterwards so that each one can point at a
            // destination location.
            DispositionScheduleInfo rsink = DispositionSchedule.Create(srcSched, true, m_repConn.Session);
            // Each transfer's source location is resolved by name on this session and is created
            // when the lookup throws. AddTransfer takes no index, and transfers are passed in
            // their source order.
            foreach (WebTransfer xfer in transfers)
            {
                LocationInfo origLoc = Location.GetInfo(xfer.LocationId, (conn as RepositoryConnection).Session);
                LocationInfo destLoc = null;
                try
                {

                    destLoc = Location.GetInfo(origLoc.Name, m_repConn.Session); //Look for same named record on dest.

                }
                catch (Exception)
                {

                    origLoc.Session = null; //Create when not found.
                    destLoc = Location.Create(origLoc, false, m_repConn.Session);
                }
                rsink.AddTransfer(destLoc.Id, xfer.RetentionMonths, (RetentionInstructions)xfer.Instruction,
                    xfer.Description);
            }
            // A final Save follows the transfer additions, and then the new schedule's Id is
            // returned.
            rsink.Save();
            return rsink.Id;
        }

        /// <summary>
        /// Accepts an array of ids then builds an XML string and returns it.
        /// </summary>
        /// <param name="ids">The IDs of the disposition schedules</param>
        /// <returns>The XML String</returns>
        public string BuildRetScheduleXMLString(string[] ids)
        {

            // Produces one XML document for the given schedule ids: a declaration, then a
            // repository root whose children are the locations, events and dispscheds sections
            // built by BuildRecursiveXMLString.
            XmlDocument xmldoc = new XmlDocument();




            // Create XML declaration.
            XmlNode docNode = xmldoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            xmldoc.AppendChild(docNode);




            // Create a new node.
            XmlElement reposEle = xmldoc.CreateElement("repository");
            reposEle.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            reposEle.SetAttribute("version", "1.1");
            reposEle.SetAttribute("app", AdminResources.STR_ADMIN_CURRENT_VERSION);
            xmldoc.AppendChild(reposEle);


            // count is shared by schedules, locations and events and only increases, so every id
            // written in the document is unique across all three kinds. The dictionaries map names
            // to ids already written, so a location or event reached twice, or an alternate
            // schedule already written, is referenced by its existing id.
            int count = 1;
            Dictionary<string, int> existLocationIDs = new Dictionary<string, int>();
            Dictionary<string, int> existEventIDs = new Dictionary<string, int>();
            Dictionary<string, int> existScheduleIDs = new Dictionary<string, int>();

            BuildRecursiveXMLString(xmldoc, reposEle, ids, ref count, existLocationIDs, existEventIDs, existScheduleIDs);

            // OuterXml returns the serialized document with the declaration included.
            return xmldoc.OuterXml;
        }



        /// <summary>
        /// Writes one dispscheds element for ids and appends it to the root only after the loop, so
        /// schedules written by nested calls for alternates land earlier in the document than the
        /// schedule that references them. Location and event sections are appended to the root as
        /// they are built, ahead of this call's dispscheds element.
        /// </summary>
        private void BuildRecursiveXMLString(XmlDocument xmldoc, XmlElement reposEle, string[] ids, ref int count,
            Dictionary<string, int> existLocationIDs, Dictionary<string, int> existEventIDs,
             Dictionary<string, int> existScheduleIDs)
        {



            XmlElement scheduleEle = xmldoc.CreateElement("dispscheds");
            scheduleEle.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            scheduleEle.SetAttribute("version", "1.1");
            scheduleEle.SetAttribute("app", AdminResources.STR_ADMIN_CURRENT_VERSION);

            foreach (string tID in ids)
            {

                // Each id is parsed with Int32.Parse before the schedule is loaded, so a
                // non-numeric id throws out of the whole export.
                DispositionScheduleInfo sched = DispositionSchedule.GetInfo(Int32.Parse(tID), m_repConn.Session);


                // The schedule takes the current count as its id before anything it references
                // does, and it is recorded by name so a later alternate reference reuses that id.
                XmlElement dispEle = xmldoc.CreateElement("dispsched");
                dispEle.SetAttribute("id", (count).ToString());
                existScheduleIDs[sched.Name] = count++;
                dispEle.SetAttribute("name", sched.Name);
                dispEle.SetAttribute("retention", sched.RetentionMonths.ToString());
                // finaldisp is A for accession, D for destruction and K for anything else, and
                // AddRetScheduleXMLItems reads the same letters back.
                dispEle.SetAttribute("finaldisp", sched.FinalDisposition == DispositionType.LocationAccession ? "A" :
                sched.FinalDisposition == DispositionType.Destruction ? "D" : "K");
                dispEle.SetAttribute("descrip", sched.Description);


                LocationInfo finalLoc = null;
                // finalLocationRef stays empty unless the schedule is an accession, and the
                // finallocation attribute is still written with that empty value.
                string finalLocationRef = "";
                if (sched.FinalDisposition == DispositionType.LocationAccession)
                {
                    finalLoc = Location.GetInfo(sched.FinalLocationId, m_repConn.Session);

                }
                // One locations element is made per schedule and holds the final location plus any
                // transfer locations not written before. It is appended to the root here when
                // there is a final location, or after the transfers otherwise.
                XmlElement locationEles = xmldoc.CreateElement("locations");
                locationEles.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
                locationEles.SetAttribute("version", "1.1");
                locationEles.SetAttribute("app", AdminResources.STR_ADMIN_CURRENT_VERSION);
                locationEles.SetAttribute("onconflict", "CO");
                if (finalLoc != null)
                {
                    locationEles.SetAttribute("onconflict", "CO");
                    // Worked example with count 1 on entry: the schedule gets id 1, a new final
                    // location gets id 2 and count moves to 3. A later transfer to a location with
                    // the same name writes locationid 2 and adds no element.
                    bool locationExist = existLocationIDs.ContainsKey(finalLoc.Name);
                    if (!locationExist)
                    {
                        finalLocationRef = count.ToString();
                    }
                    else
                    {
                        int locationID = existLocationIDs[finalLoc.Name];
                        finalLocationRef = locationID.ToString();
                    }
                    if (!locationExist)
                    {

                        existLocationIDs[finalLoc.Name] = count;
                        XmlElement locationEle = xmldoc.CreateElement("location");
                        locationEle.SetAttribute("id", (count++).ToString());
                        locationEle.SetAttribute("name", finalLoc.Name);
                        locationEle.SetAttribute("address", finalLoc.Address);
                        locationEle.SetAttribute("email1", finalLoc.Email1);
                        locationEle.SetAttribute("email2", finalLoc.Email2);
                        locationEle.SetAttribute("phone1", finalLoc.Phone1);
                        locationEle.SetAttribute("phone2", finalLoc.Phone2);
                        locationEle.SetAttribute("fax", finalLoc.Fax);
                        locationEle.SetAttribute("contact1", finalLoc.Contact1);
                        locationEle.SetAttribute("contact2", finalLoc.Contact2);
                        locationEle.SetAttribute("descrip", finalLoc.Description);
                        locationEles.AppendChild(locationEle);
                    }
                    reposEle.AppendChild(locationEles);

                }
                dispEle.SetAttribute("finallocation", finalLocationRef);
                // finalkeep is K for KeepRecords, D for DestroyRecords and N otherwise; on import
                // N matches neither letter, so it stays DoNothing.
                string finalKeep = sched.DispositionAction == RetentionInstructions.KeepRecords ? "K" :
                   sched.DispositionAction == RetentionInstructions.DestroyRecords ? "D" : "N";
                dispEle.SetAttribute("finalkeep", finalKeep);

                // count starts at 1, so the default 0 is never an id in the document, and the
                // importer finds no event or schedule for it.
                string altTriggerRef = "0";
                string altTriggerSchedRef = "0";
                if (sched.HasAlternateSchedule)
                {
                    XmlElement eventEles = xmldoc.CreateElement("events");
                    eventEles.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
                    eventEles.SetAttribute("version", "1.1");
                    eventEles.SetAttribute("app", AdminResources.STR_ADMIN_CURRENT_VERSION);
                    eventEles.SetAttribute("onconflict", "CO");
                    EventInfo eventInfo = Event.GetInfo(sched.AlternateScheduleTriggerEventId, m_repConn.Session);
                    // The trigger event is reused by name in the same way as locations, and a new
                    // one goes into an events element attached for this schedule.
                    bool eventExist = existEventIDs.ContainsKey(eventInfo.Name);
                    if (!eventExist)
                    {
                        altTriggerRef = count.ToString();
                    }
                    else
                    {
                        int eventID = existEventIDs[eventInfo.Name];
                        altTriggerRef = eventID.ToString();
                    }

                    if (!eventExist)
                    {
                        existEventIDs[eventInfo.Name] = count;
                        XmlElement eventEle = xmldoc.CreateElement("event");
                        eventEle.SetAttribute("id", (count++).ToString());
                        eventEle.SetAttribute("name", eventInfo.Name);
                        eventEle.SetAttribute("descrip", eventInfo.Description);
                        eventEles.AppendChild(eventEle);
                    }
                    reposEle.AppendChild(eventEles);

                    // altTriggerSchedRef is set to count before recursing, because the nested
                    // call's first dispsched takes exactly that value as its id. For example, with
                    // count 5 the alternate is written with id 5 and this schedule gets
                    // alttriggersched 5.
                    DispositionScheduleInfo altSched = DispositionSchedule.GetInfo(sched.AlternateScheduleId, m_repConn.Session);

                    // Each schedule is recorded by name before its alternate is examined, so a
                    // cycle of alternates stops at the first repeat and does not recurse forever.
                    eventExist = existScheduleIDs.ContainsKey(altSched.Name);

                    if (!eventExist)
                    {
                        altTriggerSchedRef = count.ToString();
                        BuildRecursiveXMLString(xmldoc, reposEle, new string[] { sched.AlternateScheduleId.ToString() }, ref count, existLocationIDs, existEventIDs, existScheduleIDs);
                    }
                    else
                    {
                        int eventID = existScheduleIDs[altSched.Name];
                        altTriggerSchedRef = eventID.ToString();
                    }

                }
                dispEle.SetAttribute("alttrigger", altTriggerRef);
                dispEle.SetAttribute("alttriggersched", altTriggerSchedRef);
                scheduleEle.AppendChild(dispEle);




                // Transfers become transfer children of the dispsched. Their action is K for
                // KeepRecords, D for DestroyRecords and A for every other instruction, and the
                // importer reads A as AcceptToNewLocation.
                TransferCollection transferCol = sched.Transfers;
                foreach (TransferInfo info in transferCol)
                {

                    XmlElement transferEle = xmldoc.CreateElement("transfer");
                    transferEle.SetAttribute("action", info.Instructions == RetentionInstructions.KeepRecords ? "K" :
                       info.Instructions == RetentionInstructions.DestroyRecords ? "D" : "A");
                    transferEle.SetAttribute("retention", info.RetentionMonths.ToString());
                    LocationInfo transferLocation = Location.GetInfo(info.LocationId, m_repConn.Session);
                    // Transfer locations use the same name dictionary as the final location. New
                    // ones go into this schedule's locations element even after that element has
                    // been attached to the root, and they still show in the output.
                    bool locationExist = existLocationIDs.ContainsKey(transferLocation.Name);
                    if (!locationExist)
                    {
                        transferEle.SetAttribute("locationid", count.ToString());
                    }
                    else
                    {
                        transferEle.SetAttribute("locationid", existLocationIDs[transferLocation.Name].ToString());
                    }
                    if (!locationExist)
                    {



                        existLocationIDs[transferLocation.Name] = count;
                        XmlElement locationEle = xmldoc.CreateElement("location");
                        locationEle.SetAttribute("id", (count++).ToString());
                        locationEle.SetAttribute("name", transferLocation.Name);
                        locationEle.SetAttribute("address", transferLocation.Address);
                        locationEle.SetAttribute("email1", transferLocation.Email1);
                        locationEle.SetAttribute("email2", transferLocation.Email2);
                        locationEle.SetAttribute("phone1", transferLocation.Phone1);
                        locationEle.SetAttribute("phone2", transferLocation.Phone2);
                        locationEle.SetAttribute("fax", transferLocation.Fax);
                        locationEle.SetAttribute("contact1", transferLocation.Contact1);
                        locationEle.SetAttribute("contact2", transferLocation.Contact2);
                        locationEle.SetAttribute("descrip", transferLocation.Description);
                        locationEles.AppendChild(locationEle);
                    }
                    transferEle.SetAttribute("descrip", info.Description);
                    dispEle.AppendChild(transferEle);
                }

                // Without a final location, the locations element has not been attached yet; it is
                // attached only when there are transfers, so a schedule with neither produces no
                // locations section.
                if (finalLoc == null && sched.TransferCount > 0)//Dont repeat yourself
                {
                    reposEle.AppendChild(locationEles);
                }





            }
            reposEle.AppendChild(scheduleEle);


        }





        /// <summary>
        /// Accepts an XML doc and conflict resolution setting then adds locations, events and disposition schedules
        /// </summary>
        /// <param name="nodeList">XML nodes to be interpreted</param>
        /// <param name="conflict">Action to be performed on conflict</param>
        public void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict)
        {

            // These dictionaries map id strings from the document to records on this session.
            // Location and event sections are handed to LocationHandler and CutoffHandler with
            // their dictionaries, and schedule sections then resolve finallocation, locationid,
            // alttrigger and alttriggersched through them, so the sections must come in the order
            // the export writes them.
            Dictionary<string, object> inputedEvents = new Dictionary<string, object>();
            Dictionary<string, object> inputedLocations = new Dictionary<string, object>();
            Dictionary<string, object> inputedRetSchedules = new Dictionary<string, object>();


            XmlAttribute onConflict = null;
            CutoffHandler cutoffHand = new CutoffHandler(m_repConn);
            LocationHandler locHand = new LocationHandler(m_repConn);
            foreach (XmlElement ele in nodeList)
            {
                // Only elements with an onconflict attribute are routed by name to the location or
                // event handler, each with its own parsed rule. An element that has onconflict but
                // any other name is skipped.
                if ((onConflict = ele.GetAttributeNode("onconflict")) != null)
                {
                    // An unknown onconflict code falls back to NotExistCreate.
                    ConflictReolution conf = ConflictReolution.NotExistCreate;

                    switch (onConflict.Value)
                    {
                        case "CO"://create or overwrite
                            conf = ConflictReolution.NotExistCreate;
                            break;
                        case "CN":
                            conf = ConflictReolution.AlwaysCreate;
                            break;
                        case "UO":
                            conf = ConflictReolution.Update;
                            break;
                        case "UC":
                            conf = ConflictReolution.UpdateCreate;
                            break;
                    }
                    switch (ele.Name)
                    {
                        case "locations":
                            locHand.AddXMLItems(ele.ChildNodes, conf, inputedLocations);
                            break;
                        case "events" :
                            cutoffHand.AddEventXMLItems(ele.ChildNodes, conf, inputedEvents);
                            break;
                    }
                }
                else
                {
                    // Elements without onconflict, such as the export's dispscheds, are read as
                    // schedule sections and use the conflict argument instead of a rule of their
                    // own.
                    AddRetScheduleXMLItems(ele.ChildNodes, conflict, inputedEvents, inputedLocations, inputedRetSchedules);
                }
            }
        }

        /// <summary>
        /// Reads each dispsched element into local values, resolves its references through the
        /// dictionaries and compares it with any existing schedule of the same name. It then
        /// creates, updates, maps or skips the element according to conflict.
        /// </summary>
        private void AddRetScheduleXMLItems(XmlNodeList nodeList, ConflictReolution conflict,
            Dictionary<string, object> inputedEvents, Dictionary<string, object> inputedLocations, 
            Dictionary<string, object> inputedRetSchedules)
        {



            foreach (XmlElement tEle in nodeList)
            {
                // GetAttribute returns an empty string for a missing attribute, so elements whose
                // name is missing or empty are ignored.
                if (!tEle.GetAttribute("name").Equals(string.Empty))
                {

                
                string name = tEle.GetAttribute("name");
                // Defaults used when an attribute is absent are an empty description, 0 months,
                // PermanentRetention and DoNothing, and these defaults also take part in the
                // comparison below.
                string description = "";
                int retMonths = 0;
                DispositionType finalDisp = DispositionType.PermanentRetention;
                LocationInfo finalLoc = null;
                RetentionInstructions finalKeep = RetentionInstructions.DoNothing;
                EventInfo trigEvent = null;
                DispositionScheduleInfo altSched = null;
                XmlAttribute tAttr;
                if ((tAttr = tEle.GetAttributeNode("descrip")) != null)
                {
                    description = tAttr.Value;
                }
                if ((tAttr = tEle.GetAttributeNode("retention")) != null)
                {
                    // retention is parsed with Int32.Parse, so a non-numeric value throws out of
                    // the whole import.
                    retMonths = Int32.Parse(tAttr.Value);
                }
                if ((tAttr = tEle.GetAttributeNode("finaldisp")) != null)
                {
                    string val = tAttr.Value;
                    // finaldisp letters are matched without regard to case, and an unknown letter
                    // leaves PermanentRetention.
                    if (val.Equals("A", StringComparison.InvariantCultureIgnoreCase))
                    {
                        finalDisp = DispositionType.LocationAccession;
                    }
                    else if (val.Equals("D", StringComparison.InvariantCultureIgnoreCase))
                    {
                        finalDisp = DispositionType.Destruction;
                    }
                    else if (val.Equals("K", StringComparison.InvariantCultureIgnoreCase))
                    {
                        finalDisp = DispositionType.PermanentRetention;
                    }

                }
                if ((tAttr = tEle.GetAttributeNode("finallocation")) != null)
                {
                    string val = tAttr.Value;
                    // finallocation resolves only through ids recorded by a locations section. An
                    // id not in the dictionary leaves finalLoc null, and SetFinalDisposition is
                    // then called without a location.
                    if (inputedLocations.ContainsKey(val))
                    {
                        try
                        {
                            LocationInfo locInfo = (LocationInfo)inputedLocations[val];
                            if (locInfo != null)
                            {
                                finalLoc = locInfo;
                            }
                        }
                        catch (Exception)
                        {
                            //Should never happen since inputed heavily verified
                        }
                    }
                }
                if ((tAttr = tEle.GetAttributeNode("finalkeep")) != null)
                {
                    string val = tAttr.Value;
                    // finalkeep K or D sets the instruction, and N or any other value leaves
                    // DoNothing.
                    if (val.Equals("K", StringComparison.InvariantCultureIgnoreCase))
                    {
                        finalKeep = RetentionInstructions.KeepRecords;
                    }
                    else if (val.Equals("D", StringComparison.InvariantCultureIgnoreCase))
                    {
                        finalKeep = RetentionInstructions.DestroyRecords;
                    }

                }
                List<WebTransfer> transList = new List<WebTransfer>();
                if (tEle.ChildNodes.Count > 0)
                {
                    for (int i = 0; i != tEle.ChildNodes.Count; i++)
                    {
                        // Only child elements named transfer are read. Missing attributes keep the
                        // WebTransfer defaults, and a locationid not found in inputedLocations
                        // leaves LocationId at its default.
                        if (tEle.ChildNodes[i].Name.Equals("transfer", StringComparison.InvariantCultureIgnoreCase))
                        {
                            WebTransfer wt = new WebTransfer();
                            if (tEle.ChildNodes[i].Attributes["retention"] != null)
                            {
                                wt.RetentionMonths = Int32.Parse(tEle.ChildNodes[i].Attributes["retention"].Value);
                            }
                            if (tEle.ChildNodes[i].Attributes["action"] != null)
                            {
                                string val = tEle.ChildNodes[i].Attributes["action"].Value;
                                RetentionInstructions instruct = RetentionInstructions.DoNothing;
                                if (val.Equals("A", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    instruct = RetentionInstructions.AcceptToNewLocation;
                                }
                                else if (val.Equals("D", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    instruct = RetentionInstructions.DestroyRecords;
                                }
                                else if (val.Equals("K", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    instruct = RetentionInstructions.KeepRecords;
                                }
                                wt.Instruction = (WebRetentionInstructions)instruct;
                            }
                            if (tEle.ChildNodes[i].Attributes["descrip"] != null)
                            {
                                wt.Description = tEle.ChildNodes[i].Attributes["descrip"].Value;
                            }
                            if (tEle.ChildNodes[i].Attributes["locationid"] != null)
                            {
                                string val = tEle.ChildNodes[i].Attributes["locationid"].Value;
                                if (inputedLocations.ContainsKey(val))
                                {
                                    LocationInfo locInfo = (LocationInfo)inputedLocations[val];
                                    wt.LocationId = locInfo.Id;
                                }

                            }
                            transList.Add(wt);
                        }
                    }
                }
                if ((tAttr = tEle.GetAttributeNode("alttrigger")) != null)
                {
                    string val = tAttr.Value;
                    // alttrigger and alttriggersched resolve only to events and schedules recorded
                    // earlier in this import, so an id that was never recorded, such as 0, leaves
                    // trigEvent or altSched null.
                    if (inputedEvents.ContainsKey(val))
                    {
                        trigEvent = (EventInfo)inputedEvents[val];

                    }
                }
                if ((tAttr = tEle.GetAttributeNode("alttriggersched")) != null)
                {
                    string val = tAttr.Value;
                    if (inputedRetSchedules.ContainsKey(val))
                    {
                        altSched = (DispositionScheduleInfo)inputedRetSchedules[val];

                    }
                }
                //Try getting Record with given name 
                DispositionScheduleInfo ret = null;
                bool identical = false;
                try
                {
                    // A schedule with the same name is looked up and compared field by field.
                    // Locations, events and alternate schedules are compared by name rather than
                    // id, so records that match by name count as the same.
                    ret = DispositionSchedule.GetInfo(name, m_repConn.Session);


                    string retDesc = ret.Description;
                    int retRetMonths = ret.RetentionMonths;
                    DispositionType retFinalDisp = ret.FinalDisposition;
                    int finalLocID = ret.FinalLocationId;
                    string retFinLocName = "";
                    string retFinLocName2 = "";
                    // A stored id of 0 is treated as no reference and compares as an empty name.
                    if (finalLocID != 0)
                    {
                        retFinLocName = Location.GetInfo(finalLocID, m_repConn.Session).Name;
                    }
                    if (finalLoc != null)
                    {
                        retFinLocName2 = finalLoc.Name;
                    }
                    RetentionInstructions retKeep = ret.DispositionAction;
                    string altTriggerName = "";
                    string altTriggerSchedName = "";
                    string altTriggerName2 = "";
                    string altTriggerSchedName2 = "";
                    if (ret.AlternateScheduleTriggerEventId != 0)
                    {
                        altTriggerName = Event.GetInfo(ret.AlternateScheduleTriggerEventId,
                            m_repConn.Session).Name;
                    }
                    if (ret.AlternateScheduleId != 0)
                    {
                        altTriggerSchedName = DispositionSchedule.GetInfo(ret.AlternateScheduleId,
                            m_repConn.Session).Name;
                    }
                    if (trigEvent != null)
                    {
                        altTriggerName2 = trigEvent.Name;
                    }
                    if (altSched != null)
                    {
                        altTriggerSchedName2 = altSched.Name;
                    }
                    int transCount = ret.TransferCount;
                    // Identity needs equal description, months, disposition, keep action, final
                    // location name, trigger event name, alternate schedule name and transfer
                    // count; only then are the transfers compared one by one in order.
                    if (retDesc == description && retRetMonths == retMonths && finalDisp == retFinalDisp
                        && retKeep == finalKeep && retFinLocName == retFinLocName2 &&
                        altTriggerName == altTriggerName2 && altTriggerSchedName == altTriggerSchedName2 &&
                        transCount == transList.Count)
                    {
                        identical = true;
                        //Check Transfers
                        for (int i = 0; i < transList.Count && (identical != false); i++)
                        {
                            // Transfers are compared by position on retention, location name,
                            // description and instruction, and the loop stops at the first
                            // mismatch. For example, stored (12 months, A), (24, B) against
                            // imported (24, B), (12, A) counts as different.
                            TransferInfo retVal = ret.Transfers[i];
                            string retLocName = "";
                            string retLocName2 = "";
                            retLocName2 = Location.GetInfo(transList[i].LocationId,
                                m_repConn.Session).Name;
                            if (retVal.LocationId != 0)
                            {
                                retLocName = Location.GetInfo(retVal.LocationId,
                                    m_repConn.Session).Name;
                            }
                            if (transList[i].RetentionMonths != retVal.RetentionMonths
                                || retLocName != retLocName2 ||
                                transList[i].Description != retVal.Description ||
                                transList[i].Instruction != (WebRetentionInstructions)retVal.Instructions)
                            {
                                identical = false;

                            }


                        }
                    }


                }
                catch (Exception)
                {
                    //Does not exist
                }
                // An exception raised during the comparison, after the lookup succeeded, leaves
                // ret set with identical false, so the decision below sees an existing schedule
                // that is not identical.
                bool newInfo = false;
                // AlwaysCreate always creates. NotExistCreate creates when the schedule
                // is not identical. UpdateCreate creates only when no schedule has the name.
                if ((!identical &&
                    (conflict == ConflictReolution.AlwaysCreate || conflict == ConflictReolution.NotExistCreate))
                    ||
                    (conflict == ConflictReolution.AlwaysCreate ||
                    (conflict == ConflictReolution.UpdateCreate && ret == null)))
                {
                    //Create since no conflict, instructed to create on conflict or report that there was a conflict
                    ret = new DispositionScheduleInfo();
                    newInfo = true;

                }
                else if ((conflict == ConflictReolution.UpdateCreate ||
                    conflict == ConflictReolution.Update) &&
                    ret != null)
                {
                    // Update and UpdateCreate update any existing schedule of that name, identical
                    // or not, and the fields below are written onto ret and saved.
                    newInfo = false;
                    //Update

                }
                else if ((tAttr = tEle.GetAttributeNode("id")) != null && ret != null &&
                    conflict != ConflictReolution.Update)//Identical
                {

                    // NotExistCreate with an identical existing schedule lands here. Nothing is
                    // written, but the element's id is mapped to the existing record so later
                    // alttriggersched references still resolve.
                    inputedRetSchedules[tAttr.Value] = ret;
                    continue;//Get next if there is one
                }
                else //silently pass with out doing anything
                {
                    // The remaining cases skip the element without recording its id, for example
                    // Update when no schedule has the name, and references to that id then resolve
                    // to nothing.
                    continue; //Get next 
                }

                // Only attributes present in the element overwrite fields, so during an update any
                // absent attribute leaves the stored value unchanged.
                if ((tAttr = tEle.GetAttributeNode("descrip")) != null)
                {
                    ret.Description = description;
                }
                if ((tAttr = tEle.GetAttributeNode("retention")) != null)
                {
                    ret.RetentionMonths = retMonths;
                }
                if ((tAttr = tEle.GetAttributeNode("finaldisp")) != null)
                {
                    // Final disposition is set only when both finaldisp and finalkeep are present,
                    // and the location is passed only if it resolved.
                    if ((tAttr = tEle.GetAttributeNode("finalkeep")) != null )
                    {
                        if ((tAttr = tEle.GetAttributeNode("finallocation")) != null && finalLoc != null)
                        {
                            ret.SetFinalDisposition(finalDisp, finalKeep, finalLoc.Id);
                        }
                        else
                        {
                            ret.SetFinalDisposition(finalDisp, finalKeep);
                        }
                    }
                }
                // An alternate schedule is set only when both its trigger and its schedule
                // resolved; otherwise an updated schedule keeps its stored alternate.
                if ((tAttr = tEle.GetAttributeNode("alttrigger")) != null && trigEvent != null)
                {
                    if ((tAttr = tEle.GetAttributeNode("alttriggersched")) != null && altSched != null)
                    {
                        ret.SetAlternateSchedule(trigEvent.Id, altSched.Id);
                    }
                }
                // Any child node causes the stored transfers to be replaced by the parsed list,
                // and that list is empty if none of the children is named transfer.
                if (tEle.ChildNodes.Count > 0)
                {
                    ret.ClearTransfers();
                    for (int i = 0; i != transList.Count; i++)
                    {
                        ret.AddTransfer(transList[i].LocationId, 
                            transList[i].RetentionMonths, (RetentionInstructions)transList[i].Instruction, transList[i].Description);
                    }
                }
                // A new schedule gets the element's name and is created through
                // DispositionSchedule.Create, whose result replaces ret so the dictionary below
                // holds the created record. An existing schedule is saved in place.
                if (newInfo)
                {
                    ret.Name = tEle.GetAttribute("name");
                    ret = DispositionSchedule.Create(ret, true, m_repConn.Session);
                }
                else
                {
                    ret.Save();
 
                }



                // Recording the id lets later schedules in the same import name this one as their
                // alternate, and the export's alternate-first order relies on this.
                if ((tAttr = tEle.GetAttributeNode("id")) != null)
                {
                    if (ret != null)
                    {

                        inputedRetSchedules[tAttr.Value] = ret;
                    }
                }
        }
            }
        }




        /// <summary>
        /// Checks if the current user has privilege for disposition schedules 
        /// </summary>
        /// <returns>A boolean that says whether the user has the privilege</returns>
        public bool HasPrivilege()
        {
            // Returns true when the session holds the privilege in WebRetSchedulePrivilege, and
            // the check is made again on each call.
            return m_repConn.Session.HasAnyPrivileges(WebRetSchedulePrivilege);
        }
    }
}
