using System.Xml;
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    /// <summary>
    /// Records event operations.
    /// </summary>
    public interface IEvent
    {
        /// <summary>
        ///     Gets all events in the repository
        /// </summary>
        /// <returns>array of all the events in the repository</returns>
        WebEvent[] GetEvents();

        /// <summary>
        ///     Deletes multiple events from a list of IDs
        /// </summary>
        /// <param name="ids">An array of unique identifiers</param>
        void DeleteEvents(int[] ids);

        /// <summary>
        ///     Pastes multiple events from a clipboard object
        /// </summary>
        /// <param name="clipFieldObject">Clipboard Object wrapper for field objects</param>
        /// <param name="conn">Repository connection wrapper</param>
        void PasteEvents(ClipboardObject clipFieldObject, IRepositoryConnection conn);

        /// <summary>
        ///     Gets an event based off the unique identifier
        /// </summary>
        /// <param name="id">event ID</param>
        /// <returns>web version of the event</returns>
        WebEvent GetEventById(int id);

        /// <summary>
        ///     Edits event information
        /// </summary>
        /// <param name="id">ID of the event being edited</param>
        /// <param name="webEvent">web version of an event with new properties</param>
        void EditEventById(int id, WebEvent webEvent);

        /// <summary>
        ///     Creates an event and returns the id
        /// </summary>
        /// <param name="webEvent">web version of an event with all properties set</param>
        /// <returns>unique identifier of the new event</returns>
        int CreateEvent(WebEvent webEvent);

        /// <summary>
        ///     Parses XML items and performs the necessary actions
        /// </summary>
        /// <param name="nodeList"> XML node list containing the XML items</param>
        /// <param name="conflict">
        ///     The conflict resolution option defines if a conflict occurs
        ///     and objects will be overwritten or not
        /// </param>
        void AddXMLItems(XmlNodeList nodeList, ConflictReolution conflict);

        /// <summary>
        ///     Creates an XML string based off the list of unique identifiers
        /// </summary>
        /// <param name="ids">An array of unique identifiers</param>
        /// <returns>XML string</returns>
        string BuildEventXMLString(string[] ids);
    }
}
