using System.Collections.Generic;
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    /// <summary>
    /// Directory server profile operations. Profiles are addressed by int ID.
    /// </summary>
    public interface IServerProfile
    {
        /// <summary>
        ///     Gets all of the current server profiles as an array of WebServerProfile objects
        /// </summary>
        /// <returns>An Array of Webserver Profile object</returns>
        WebServerProfile[] GetServerProfilesList();

        /// <summary>
        ///     Gets a server profile based off it's unique id
        /// </summary>
        /// <param name="id">unique identifier of the profile</param>
        /// <returns>A WebserverProfile object </returns>
        WebServerProfile GetServerProfilesInfo(int id);

        /// <summary>
        ///     Updates a profile based off the set of information on the web object
        /// </summary>
        /// <param name="id">Unique identifier of the server profile</param>
        /// <param name="info">WebServerProfile containing all fields filled out</param>
        void SetServerProfilesInfo(int id, WebServerProfile info);

        /// <summary>
        ///     Creates a profile based off the set of information on the web object and gets the new id
        /// </summary>
        /// <param name="info">WebServerProfile containing all fields filled out</param>
        /// <returns>Unique identifier of the newly created object</returns>
        int CreateServerProfiles(WebServerProfile info);

        /// <summary>
        ///     Gets the LDAP Server Profile based off their unique identifer
        /// </summary>
        /// <param name="id">Unique identifier of the LDAP server</param>
        /// <returns>An instance of the LDAP server profile</returns>
        WebServerProfile GetLdapServerProfilesInfo(int id);

        /// <summary>
        ///     Adds a server profile based off the set of information in the dictionary object
        /// </summary>
        /// <param name="info">Dictionary of the set of information for the server profile</param>
        void AddServerProfile(Dictionary<string, object> info);

        /// <summary>
        ///     Deletes an array of WebServerProfileIds from the repository
        /// </summary>
        /// <param name="idList">Array of unique identifiers</param>
        void DeleteServerProfiles(int[] idList);
    }
}
