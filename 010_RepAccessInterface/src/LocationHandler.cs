/*
 * Reads, creates, edits, deletes and copies the record locations of one repository, always through
 * the session of the connection given to the constructor. Locations move between repositories in
 * two ways. PasteLocations reads each one from the source connection and creates it directly in
 * this repository. BuildLocationXMLString writes location elements with sequential ids, and
 * AddXMLItems reads those elements back, creating, updating or reusing a location according to the
 * conflict setting. AddXMLItems records each element id against the resulting LocationInfo. When
 * it creates a location it asks GetValidName for an unused name, which probes the repository
 * through IsValidItemName.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Records;
using WebAdminUtil;
using WebAdminResources;

namespace RepAccessInterface
{
    /// <summary>
    /// This class handles the records locations of a repository for Web Admin
    /// </summary>
    [Serializable()]
    public class LocationHandler:ILocation
    {
        /// <summary>
        /// Holds the connection whose Session every method here uses; it is assigned only in the
        /// constructor.
        /// </summary>
        private RepositoryConnection m_repConn;

        internal LocationHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        internal string ServerName
        {
            get
            {
                // Joins host and port with a colon; for example, host "srv" and port 5051 give
                // "srv:5051".
                return m_repConn.Session.Repository.ServerName + ":" + m_repConn.Session.Repository.Port;
            }
        }

        internal string RepoName
        {
            get
            {
                return m_repConn.Session.Repository.Name;
            }
        }

        /// <summary>
        /// get all locations
        /// </summary>
        /// <returns>return all Web locations</returns>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public WebLocation[] GetLocations()
        {
            List<WebLocation> webLocations = new List<WebLocation>();

            // Enumerates every location in the repository; the result keeps the reader's order.
            LocationInfoReader infoReader = Location.EnumAll(m_repConn.Session);

            foreach (LocationInfo info in infoReader)
            {
                // Entries whose IsComplete is false are refreshed before their contact fields are
                // read below.
                if (!info.IsComplete) info.Refresh(false);
                WebLocation location = new WebLocation();
                location.ID = info.Id;
                location.Name = info.Name;
                location.Description = info.Description;
                // ContactInformation is only a flag. It is true when any of the eight contact,
                // email, phone, fax or address fields is non-empty; for example, a location with
                // only Fax set gets true.
                if (info.Contact1.Length != 0 || info.Contact2.Length != 0 ||
                info.Email1.Length != 0 || info.Email2.Length != 0 ||
                info.Phone1.Length != 0 || info.Phone2.Length != 0 ||
                    info.Fax.Length != 0 || info.Address.Length != 0)
                    location.ContactInformation = true;
                else
                    location.ContactInformation = false;
                webLocations.Add(location);
            }
            return webLocations.ToArray();
        }

        /// <summary>
        /// delete a group of locations
        /// </summary>
        /// <param name="ids">given Id array</param>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public void DeleteLocations(int[] ids) 
        {
            // Each id is looked up, marked with Delete and then saved before the next id is taken.
            // An exception on any id stops the loop, and ids already handled stay processed.
            foreach (int id in ids)
            {
                LocationInfo info = Location.GetInfo(id, m_repConn.Session);
                info.Delete();
                info.Save();
            }
        }

        /// <summary>
        /// get a location information given Id
        /// </summary>
        /// <param name="id">given Id</param>
        /// <returns>WebLocation</returns>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public WebLocation GetLocationById(int id)
        {
            WebLocation webLocation = new WebLocation();

            LocationInfo info = Location.GetInfo(id, m_repConn.Session);

            webLocation.Name = info.Name;
            // A null description is returned as an empty string; the other fields are copied as
            // the library returns them.
            webLocation.Description = info.Description == null ? "" : info.Description;
            webLocation.Contact1 = info.Contact1;
            webLocation.Contact2 = info.Contact2;
            webLocation.Phone1 = info.Phone1;
            webLocation.Phone2 = info.Phone2;
            webLocation.Email1 = info.Email1;
            webLocation.Email2 = info.Email2;
            webLocation.Fax = info.Fax;
            webLocation.Address = info.Address;

            return webLocation;
        }

        /// <summary>
        /// edit location information
        /// </summary>
        /// <param name="id">location Id</param>
        /// <param name="webLocation">modified location node information</param>
        /// <returns>int ID</returns>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public int EditLocationById(int id, WebLocation webLocation)
        {
            // Every field is overwritten from webLocation, so a caller sending a partly filled
            // object replaces the omitted fields with whatever values that object carries.
            LocationInfo info = Location.GetInfo(id, m_repConn.Session);
            info.Name = webLocation.Name;
            info.Description = webLocation.Description;
            info.Contact1 = webLocation.Contact1;
            info.Contact2 = webLocation.Contact2;
            info.Phone1 = webLocation.Phone1;
            info.Phone2 = webLocation.Phone2;
            info.Email1 = webLocation.Email1;
            info.Email2 = webLocation.Email2;
            info.Fax = webLocation.Fax;
            info.Address = webLocation.Address;
            info.Save();
            return info.Id;
        }

        /// <summary>
        /// create a new location
        /// </summary>
        /// <param name="webLocation">given location</param>
        /// <returns>int ID</returns>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public int CreateLocation(WebLocation webLocation)
        {
            // The new info is bound to this handler's session, and its Id is read only after Save.
            LocationInfo newInfo = new LocationInfo(m_repConn.Session);
            newInfo.Name = webLocation.Name;
            newInfo.Description = webLocation.Description;
            newInfo.Contact1 = webLocation.Contact1;
            newInfo.Contact2 = webLocation.Contact2;
            newInfo.Phone1 = webLocation.Phone1;
            newInfo.Phone2 = webLocation.Phone2;
            newInfo.Email1 = webLocation.Email1;
            newInfo.Email2 = webLocation.Email2;
            newInfo.Fax = webLocation.Fax;
            newInfo.Address = webLocation.Address;
         
            newInfo.Save();
            return newInfo.Id;
        }

        /// <summary>
        /// Paste the given Field objects 
        /// </summary>
        /// <param name="clipFieldObject">the copied field objects</param>
        /// <param name="conn">paste to which rep</param>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public void PasteLocations(ClipboardObject clipFieldObject, IRepositoryConnection conn) 
        {
            // Each clipboard id is a numeric string parsed with int.Parse, so a non-numeric id
            // throws FormatException and stops the loop.
            foreach (string id in clipFieldObject.IDs)
            {
                // The location is read through the paste-from connection conn, not through this
                // handler's session.
                LocationInfo locationInfo = Location.GetInfo(int.Parse(id), ((RepositoryConnection)conn).Session);
                // Clearing Session detaches the copy from the source connection before
                // Location.Create writes it into this handler's repository.
                locationInfo.Session = null;
                Location.Create(locationInfo, true, m_repConn.Session);
            }
        }

        /// <summary>
        /// Add locations use XmlNodeList
        /// </summary>
        /// <param name="nodeList">locaitons element list<location /></param>
        /// <param name="conflict">reolution</param>
        /// <param name="inputedLocations">imported/pasted locations</param>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict,
            Dictionary<string, object> inputedLocations)
        {
            // Elements are processed one at a time. inputedLocations maps each element's id
            // attribute to the LocationInfo that was created, updated or matched, and existing
            // keys are overwritten.
            foreach (XmlElement locationNode in nodeList)
            {
                // GetAttribute returns an empty string when the attribute is missing, so elements
                // with no name or an empty name are skipped and never reach inputedLocations.
                if (locationNode.GetAttribute("name").Equals(string.Empty))
                {
                    continue;
                }
                // Each optional field defaults to an empty string and stays empty when its
                // attribute is missing or empty. The comparison and creation below therefore never
                // see null on the XML side.
                string description = "";
                string contact1 = "";
                string phone1 = "";
                string email1 = "";
                string contact2 = "";
                string phone2 = "";
                string email2 = "";
                string fax = "";
                string address = "";
                XmlAttribute attr = null;
                if ((attr = locationNode.GetAttributeNode("descrip")) != null && attr.Value.Length>0)
                {
                    description = attr.Value;
                }
                if ((attr = locationNode.GetAttributeNode("contact1")) != null && attr.Value.Length > 0)
                {
                    contact1 = attr.Value;
                }
                if ((attr = locationNode.GetAttributeNode("phone1")) != null && attr.Value.Length > 0)
                {
                    phone1 = attr.Value;
                }
                if ((attr = locationNode.GetAttributeNode("email1")) != null && attr.Value.Length > 0)
                {
                    email1 = attr.Value;
                }
                if ((attr = locationNode.GetAttributeNode("contact2")) != null && attr.Value.Length > 0)
                {
                    contact2 = attr.Value;
                }
                if ((attr = locationNode.GetAttributeNode("phone2")) != null && attr.Value.Length > 0)
                {
                    phone2 = attr.Value;
                }
                if ((attr = locationNode.GetAttributeNode("email2")) != null && attr.Value.Length > 0)
                {
                    email2 = attr.Value;
                }
                if ((attr = locationNode.GetAttributeNode("fax")) != null && attr.Value.Length > 0)
                {
                    fax = attr.Value;
                }
                if ((attr = locationNode.GetAttributeNode("address")) != null && attr.Value.Length > 0)
                {
                    address = attr.Value;
                }
                
                string locationName = locationNode.GetAttribute("name");
                LocationInfo locationInfo = null;
                bool sameAsExisted = false;
                try
                {
                    // Looks the location up by name. Any exception is swallowed, which leaves
                    // locationInfo null and sameAsExisted false, so the branch below treats the
                    // name as having no existing location.
                    locationInfo = Location.GetInfo(locationName, m_repConn.Session);
                    // If existed one is the same as the one need to be added, do not add it again
                    if (description == locationInfo.Description
                        && contact1 == locationInfo.Contact1
                        && phone1 == locationInfo.Phone1
                        && email1 == locationInfo.Email1
                        && contact2 == locationInfo.Contact2
                        && phone2 == locationInfo.Phone2
                        && email2 == locationInfo.Email2
                        && fax == locationInfo.Fax
                        && address == locationInfo.Address)
                    {
                        // sameAsExisted needs all nine fields to match, since the name already
                        // matched through the lookup.
                        sameAsExisted = true;
                    }
                }
                catch (Exception)
                { }

                // Because of operator precedence, AlwaysCreate always creates a new location even when
                // an identical one exists. NotExistCreate creates one only when the data differs.
                // UpdateCreate creates one only when no location of the name exists.
                if ((!sameAsExisted) && ((conflict == ConflictReolution.AlwaysCreate) || (conflict == ConflictReolution.NotExistCreate)) ||
                    ((conflict == ConflictReolution.AlwaysCreate) ||
                      (conflict == ConflictReolution.UpdateCreate) && ((object)locationInfo == null)))
                {
                    // The name changes only when it is taken; for example, AlwaysCreate with an
                    // existing "HQ" creates "HQ (2)".
                    locationName = GetValidName(locationName);
                    locationInfo = new LocationInfo();
                    locationInfo.Name = locationName;
                    locationInfo.Description = description;
                    locationInfo.Contact1 = contact1;
                    locationInfo.Contact2 = contact2;
                    locationInfo.Phone1 = phone1;
                    locationInfo.Phone2 = phone2;
                    locationInfo.Email1 = email1;
                    locationInfo.Email2 = email2;
                    locationInfo.Fax = fax;
                    locationInfo.Address = address;
                    // The object returned by Create replaces the local one, and that object is
                    // what gets mapped to the element id at the end of the loop body.
                    locationInfo = Location.Create(locationInfo, true, m_repConn.Session);
                }
                else
                {
                    // Reached when nothing is created. For example, UpdateCreate with an existing
                    // "HQ" whose phone differs makes both halves of the create test false and
                    // lands here.
                    if (conflict == ConflictReolution.UpdateCreate || conflict == ConflictReolution.Update)
                    {
                        if ((object)locationInfo != null)
                        {
                            // In this path a field is overwritten whenever its attribute is
                            // present, even if it is empty. An element with descrip="" clears the
                            // stored description, while a missing attribute leaves the stored
                            // value alone.
                            if ((attr = locationNode.GetAttributeNode("descrip")) != null)
                            {
                                locationInfo.Description = description;
                            }
                            if ((attr = locationNode.GetAttributeNode("contact1")) != null)
                            {
                                locationInfo.Contact1 = contact1;
                            }
                            if ((attr = locationNode.GetAttributeNode("phone1")) != null)
                            {
                                locationInfo.Phone1 = phone1;
                            }
                            if ((attr = locationNode.GetAttributeNode("email1")) != null)
                            {
                                locationInfo.Email1 = email1;
                            }
                            if ((attr = locationNode.GetAttributeNode("contact2")) != null)
                            {
                                locationInfo.Contact2 = contact2;
                            }
                            if ((attr = locationNode.GetAttributeNode("phone2")) != null)
                            {
                                locationInfo.Phone2 = phone2;
                            }
                            if ((attr = locationNode.GetAttributeNode("email2")) != null)
                            {
                                locationInfo.Email2 = email2;
                            }
                            if ((attr = locationNode.GetAttributeNode("fax")) != null)
                            {
                                locationInfo.Fax = fax;
                            }
                            if ((attr = locationNode.GetAttributeNode("address")) != null)
                            {
                                locationInfo.Address = address;
                            }
                            locationInfo.Save();
                            // The updated location is recorded under the element id here, because
                            // the continue below skips the mapping at the end of the loop.
                            if ((attr = locationNode.GetAttributeNode("id")) != null)
                            {
                                inputedLocations[attr.Value] = locationInfo;
                            }
                            continue;
                        }
                    }
                    // See GetInputedLocations() to see what the inputed id of the inputed node is.
                    if ((attr = locationNode.GetAttributeNode("id")) == null ||
                        (object)locationInfo == null ||
                        conflict == ConflictReolution.Update)
                    {
                        // Elements without an id have nothing to record. Under Update, an element
                        // that matched no existing location is skipped and nothing is created.
                        continue;
                    }
                    // Under NotExistCreate with an identical existing location, that location is
                    // reused instead of created again. For example, an unchanged "HQ" element with
                    // id "3" maps "3" to the existing "HQ".
                    inputedLocations[attr.Value] = locationInfo;
                    continue;
                }
                // After a create, the new location is recorded under the element id when the
                // element has one.
                if ((attr = locationNode.GetAttributeNode("id")) != null
                    && (object)locationInfo != null)
                {
                    inputedLocations[attr.Value] = locationInfo;
                }
            }
        }

        /// <summary>
        /// Judge whether the given name is free
        /// </summary>
        /// <param name="strItemName">given name</param>
        /// <returns>true if not taken, otherwise false</returns>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        private bool IsValidItemName(string strItemName)
        {
            // The name counts as free exactly when the lookup throws; any exception is read as
            // free, and a successful lookup means taken.
            bool isValidName = true;
            try
            {
                Location.GetInfo(strItemName,m_repConn.Session);
                isValidName = false;
            }
            catch (Exception)
            {
            }

            return isValidName;
        }

        /// <summary>
        /// find another name if the given name is taken
        /// </summary>
        /// <param name="strTestName">given name</param>
        /// <returns>new name which is not taken</returns>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        private string GetValidName(string strTestName)
        {
            // Repeats until IsValidItemName reports the candidate free, querying the repository
            // once per candidate. Each pass either increments a trailing "(n)" with n greater than
            // 1 or appends " (2)", keeping the result within 200 characters.
            while (IsValidItemName(strTestName) == false)
            {
                bool match = false;               
                if (strTestName.EndsWith(")"))
                {
                    int leftParenIndex = strTestName.LastIndexOf('(');
                    if (leftParenIndex > -1)
                    {
                        // This is the length of the text between the last '(' and the final ')'.
                        // For "Office (2)", the length is 10 and '(' is at 7, giving 10 - 7 - 2 =
                        // 1 character, "2".
                        int subStringToIntIndex = strTestName.Length - leftParenIndex - 2;
                        int indexNumber;
                        // Only numbers above 1 are incremented. "Office (1)", "Office (x)" and
                        // "Office ()" fall through and get " (2)" appended, so "Office (1)"
                        // becomes "Office (1) (2)".
                        if (int.TryParse(strTestName.Substring(leftParenIndex + 1, subStringToIntIndex), out indexNumber) && indexNumber > 1)
                        {
                            indexNumber = indexNumber + 1;
                            string indexStr = "(" + indexNumber.ToString() + ")";
                            // Keeps the text before '(' unless that text plus the suffix would
                            // exceed 200 characters. For example, "Office (2)" becomes "Office " +
                            // "(3)" = "Office (3)".
                            strTestName = strTestName.Substring(0, 200 - indexStr.Length > leftParenIndex ? leftParenIndex : 200 - indexStr.Length) + indexStr;
                            match = true;
                        }
                    }
                }

                if (!match)
                {
                    // Appends " (2)" to the whole name, first cutting the name to 196 characters
                    // when needed so the result is at most 200; "Office" becomes "Office (2)".
                    string indexStr = " (2)";
                    strTestName = strTestName.Substring(0, 200 - indexStr.Length > strTestName.Length ? strTestName.Length : 200 - indexStr.Length) + indexStr;
                }
            }
            return strTestName;
        }
        
        /// <summary>
        /// Build the XSD string.
        /// </summary>
        /// <param name="ids">location ids</param>
        /// <returns>string built</returns>
        /// <exception cref="Exception">If error occurs in the lower-level library.</exception>
        public string BuildLocationXMLString(string[] ids)
        {
            // Builds a document whose repository root holds a single locations element, and both
            // elements carry the same xmlns, version and app attributes.
            XmlDocument locationDoc = new XmlDocument();
            XmlNode docNode = locationDoc.CreateNode(XmlNodeType.XmlDeclaration, "", "");
            locationDoc.AppendChild(docNode);
            XmlElement rootNode = locationDoc.CreateElement("repository");
            rootNode.SetAttribute("xmlns","http://obnevio.com/namespaces/cr/");
            rootNode.SetAttribute("version", "1.1");
            rootNode.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);
            locationDoc.AppendChild(rootNode);
            XmlElement locations = locationDoc.CreateElement("locations");
            locations.SetAttribute("xmlns", "http://obnevio.com/namespaces/cr/");
            locations.SetAttribute("version", "1.1");
            locations.SetAttribute("app", WebAdminResources.Properties.Resources.STR_ADMIN_CURRENT_VERSION);
            rootNode.AppendChild(locations);

            // Element ids run from 1 in input order and are not repository ids; AddXMLItems uses
            // them only as keys in inputedLocations.
            int idCounter = 1;

            foreach (string id in ids)
            {
                // A non-numeric id makes int.Parse throw FormatException before any XML is
                // returned.
                LocationInfo location = Location.GetInfo(int.Parse(id),m_repConn.Session);
                XmlElement locationNode = locationDoc.CreateElement("location");
                locationNode.SetAttribute("id", (idCounter++).ToString());
                // These attribute names match the ones AddXMLItems reads, with the description
                // stored under "descrip" and a null description written as empty.
                locationNode.SetAttribute("name", location.Name);
                locationNode.SetAttribute("address", location.Address);
                locationNode.SetAttribute("email1", location.Email1);
                locationNode.SetAttribute("email2", location.Email2);
                locationNode.SetAttribute("phone1", location.Phone1);
                locationNode.SetAttribute("phone2", location.Phone2);
                locationNode.SetAttribute("fax", location.Fax);
                locationNode.SetAttribute("contact1", location.Contact1);
                locationNode.SetAttribute("contact2", location.Contact2);
                locationNode.SetAttribute("descrip", location.Description == null ? "" : location.Description);

                locations.AppendChild(locationNode);
            }
            return locationDoc.OuterXml;
        }
    }
}
