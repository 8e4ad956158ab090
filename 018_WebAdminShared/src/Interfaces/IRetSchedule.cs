using System.Xml;
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    /// <summary>
    /// Retention schedule operations.
    /// </summary>
    public interface IRetSchedule
    {
        /// <summary>
        ///     Gets a retention name based off the id
        /// </summary>
        /// <param name="id">Id of the object to retrieve</param>
        /// <returns>The name of the retention schedule</returns>
        string GetRetScheduleNameById(string id);

        /// <summary>
        ///     Gets all web retention schedules in the repository
        /// </summary>
        /// <returns>An array of the web retention schedules</returns>
        WebRetSchedule[] GetRetSchedules();

        /// <summary>
        ///     Gets a web retention schedule based off of the given id
        /// </summary>
        /// <param name="id">ID of the retention schedule</param>
        /// <returns>The web retention schedule of the item</returns>
        WebRetSchedule GetRetScheduleById(int id);

        /// <summary>
        ///     Edits a give id of a retention schedule with new information
        /// </summary>
        /// <param name="id">ID of retention schedule to edit</param>
        /// <param name="webRetSchedule">Web retention schedule containing the new properties</param>
        /// <returns>An integer greater than 0 for the type of WebRetentionTrigger</returns>
        int EditRetScheduleById(WebRetSchedule webRetSchedule, int id);

        /// <summary>
        ///     Creates a retention schedule based off the web object passed in
        /// </summary>
        /// <param name="webRetSchedule">Object to be created</param>
        /// <returns>Id of the newly created retention schedule object</returns>
        int CreateRetSchedule(WebRetSchedule webRetSchedule);

        /// <summary>
        ///     Deletes multiple retention schedules based of of the given ids
        /// </summary>
        /// <param name="ids">An array of id's to be deleted</param>
        void DeleteRetSchedules(int[] ids);

        /// <summary>
        ///     Pastes multiple retention objects based off of the clip board object
        /// </summary>
        /// <param name="clipRetScheduleObject">Clipboard object containing retention objects</param>
        /// <param name="conn">Repository connection wrapper object</param>
        void PasteRetSchedules(ClipboardObject clipRetScheduleObject, IRepositoryConnection conn);

        /// <summary>
        ///     Clones a web retention schedule based off the id passed in
        /// </summary>
        /// <param name="id">ID of the web retention schedule</param>
        /// <returns>An instance of the cloned web retention schedule</returns>
        WebRetSchedule CloneRetSchedule(int id);

        /// <summary>
        ///     Builds an XML string of multiple retention schedules
        /// </summary>
        /// <param name="ids">Array of Ids of retention schedules to build with into XML</param>
        /// <returns>XML String</returns>
        string BuildRetScheduleXMLString(string[] ids);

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
        ///     Determines if the current user has the necessary privilege
        /// </summary>
        /// <returns>True if user has privilege, False if not</returns>
        bool HasPrivilege();
    }
}
