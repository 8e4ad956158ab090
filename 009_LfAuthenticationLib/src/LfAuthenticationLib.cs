/*
 * Declares the WCF service contract through which clients store, fetch, refresh and remove
 * serialized connection data identified by an auth code and a profile, with "Unique" variants that
 * also take a unique ID. It also declares an admin check against a named server and a three-level
 * logging enum.
 */
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;
using System.Timers;
using System.ServiceModel;
using System.Management;

namespace LfAuthenticationLib
{
    /// <summary>
    /// WCF exposes only the interface members marked with OperationContract as callable service
    /// operations.
    /// </summary>
    [ServiceContract()]
    public interface ILfAuthenticationService
    {
        [OperationContract()]
        void UpdateKeys(string profile);

        [OperationContract()]
        LfAuthenticationResponse StoreConnection(
          byte[] serializedConnection, 
          string profile);


        /// <summary>
        /// Unlike StoreConnection, the caller supplies the auth code and unique ID here instead of
        /// passing only the serialized bytes.
        /// </summary>
        [OperationContract()]
        LfAuthenticationResponse StoreConnectionUnique(
           byte[] serializedConnection, 
           string AuthCode, 
           string UniqueID,
           string profile);
           

        
        [OperationContract()]
        LfAuthenticationResponse RefreshConnection(
          string authCode,
          string profile);

        [OperationContract()]
        LfAuthenticationResponse GetConnection(
          string authCode,
          string profile);

        [OperationContract()]
        LfAuthenticationResponse GetConnectionUnique(
          string authCode,
          string UniqueID,
          string profile);
          
        [OperationContract()]
        void RemoveConnection(
          string authCode,
          string profile);


        [OperationContract()]
        void RemoveConnectionUnique(
          string authCode,
          string UniqueID,
          string profile);

        /// <summary>
        /// Returns a plain bool rather than an LfAuthenticationResponse, and is the only operation
        /// that takes a server name.
        /// </summary>
        [OperationContract()]
        bool CheckIsAdminByWMI(
            string authCode,
            string UniqueID,
            string profile,
            string serverName);

    }

    /// <summary>
    /// Members carry explicit values of 0, 10 and 20, rising from NONE to INFO.
    /// </summary>
    public enum LogLevel
    {
        NONE = 0,
        ERROR = 10,
        INFO = 20
    }
}
