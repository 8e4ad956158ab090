/*
 * Wraps one opened connection and exposes its underlying objects through typed accessors. Each
 * group of static factories turns a server/repository/user/password set, a connection profile or
 * an authentication info into connection info. It then opens the connection against one fixed
 * LfsoVersion per group and wraps the result. The accessors reach the connection's backing object,
 * the repository's backing object, or the backing object of an entry looked up by id or path, and
 * cast it to whatever type the caller names. Callers create a wrapper through a factory, use the
 * accessors, then call Dispose; after Dispose the field is null and the accessors that go through
 * it throw.
 */
using System;
using System.Collections.Generic;
using System.Security;
using Obnevio.Connection.Lfso;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Object to wrap the LFConnection object so that it can be used like a object model object.
    /// </summary>
    public class ConnectionWrapper : IDisposable
    {
        Obnevio.Connection.Lfso.LFConnection connection;
        /// <summary>
        /// Holds the connection information read from the wrapped connection at construction time.
        /// </summary>
        Obnevio.Connection.ConnectionInfo information;
        List<Obnevio.Connection.Lfso.ILFEntry> entries = new List<ILFEntry>();


        /// <summary>
        /// Internal, so code outside this assembly can only get a wrapper from the static factories
        /// below.
        /// </summary>
        internal ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection connection)
        {
            this.connection = connection;
            // Reads ConnectionInformation from the argument, so passing a null connection throws a
            // NullReferenceException here.
            this.information = connection.ConnectionInformation;
        }

        /// <summary>
        /// Reference to wrapped LFConnection object.
        /// </summary>
        public Obnevio.Connection.Lfso.LFConnection LiteConnection
        {
            get
            {
                // Returns null once Dispose has run, because Dispose clears this field.
                return connection;
            }
        }

        public object Connection
        {
            get 
            {
                // Dereferences the field, so calling this after Dispose throws a
                // NullReferenceException.
                return connection.BackingObject;
            }
        }

        public T GetConnection<T>()
        {
            // Plain cast of the backing object: a T that does not match its runtime type throws
            // InvalidCastException, and GetConnection<object>() always succeeds.
            return (T)this.Connection;
        }

        public object Database
        {
            get
            {
                // Delegates to Repository, so Database, GetDatabase, Repository and GetRepository
                // all yield the same backing object.
                return Repository;
            }
        }

        public T GetDatabase<T>()
        {
            return (T)Database;
        }


        public T GetEntryById<T>(Int32 entryId)
        {
            // Looks the entry up through the wrapped repository, casts it to IBackingObject, takes
            // its BackingObject and casts that to T. If the lookup returns null, reading
            // BackingObject throws a NullReferenceException.
            return (T)((IBackingObject)connection.Repository.GetEntryById(entryId)).BackingObject;
        }

        public T GetEntryByPath<T>(string path)
        {
            // Same chain as GetEntryById, but the path string is handed unchanged to the
            // repository lookup.
            return (T)((IBackingObject)connection.Repository.GetEntryByPath(path)).BackingObject;
        }

        public T GetEntry<T>(ObnevioEntryInfo entryInfo)
        {
            // Only entryInfo.Id is used, so this is equivalent to GetEntryById(entryInfo.Id); a
            // null entryInfo throws a NullReferenceException.
            return (T)((IBackingObject)connection.Repository.GetEntryById(entryInfo.Id)).BackingObject;
        }

        public object Repository
        {
            get 
            {
                // Casts the repository to the LFObject class rather than to IBackingObject as the
                // entry accessors do, so the repository object must be an LFObject.
                return ((LFObject)connection.Repository).BackingObject;
            }
        }

        public T GetRepository<T>()
        {
            // Goes through Database, so it returns the same object as GetDatabase<T>.
            return (T)Database;
        }

        /// <summary>
        /// Opens the Connection using the lfsession
        /// </summary>
        /// <returns>The lfsession object</returns>
        public static ConnectionWrapper CreateConnection80(string server, string repository, string userName, string password)
        {
            // The four strings become a profile whose first argument is String.Empty; the call
            // then takes the profile path below, so both paths open the connection the same way.
            return CreateConnection80(new Obnevio.Connection.ConnectionProfile(String.Empty, server, repository, userName, password));
        }

        /// <summary>
        /// Opens the Connection using the connection profile and returns the lfsession object. 
        /// </summary>
        /// <returns>The lfsession object</returns>
        public static ConnectionWrapper CreateConnection80(Obnevio.Connection.ConnectionProfile profile)
        {
            // Converts the profile to connection info first, then opens the connection pinned to
            // LFSO800; each CreateConnection group differs only in the version passed here.
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO800));
        }

        public static ConnectionWrapper CreateConnection80(AuthenticationInfo authenticationInfo)
        {
            // Relies on an explicit conversion from AuthenticationInfo to ConnectionProfile, then
            // repeats the profile overload's two steps rather than calling it.
            Obnevio.Connection.ConnectionProfile profile = (Obnevio.Connection.ConnectionProfile)authenticationInfo;
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO800));
        }

        /// <summary>
        /// Opens the Connection using the lfsession
        /// </summary>
        /// <returns>The lfsession object</returns>
        public static ConnectionWrapper CreateConnection81(string server, string repository, string userName, string password)
        {
            return CreateConnection81(new Obnevio.Connection.ConnectionProfile(String.Empty, server, repository, userName, password));
        }

        /// <summary>
        /// Opens the Connection using the connection profile and returns the lfsession object. 
        /// </summary>
        /// <returns>The lfsession object</returns>
        public static ConnectionWrapper CreateConnection81(Obnevio.Connection.ConnectionProfile profile)
        {
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            // Same steps as the 8.0 group, but the connection is opened with LFSO810.
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO810));
        }

        public static ConnectionWrapper CreateConnection81(AuthenticationInfo authenticationInfo)
        {
            Obnevio.Connection.ConnectionProfile profile = (Obnevio.Connection.ConnectionProfile)authenticationInfo;
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO810));
        }

        /// <summary>
        /// Opens the Connection using the lfsession
        /// </summary>
        /// <returns>The lfsession object</returns>
        public static ConnectionWrapper CreateConnection82(string server, string repository, string userName, string password)
        {
            return CreateConnection82(new Obnevio.Connection.ConnectionProfile(String.Empty, server, repository, userName, password));
        }

        /// <summary>
        /// Opens the Connection using the connection profile and returns the lfsession object. 
        /// </summary>
        /// <returns>The lfsession object</returns>
        public static ConnectionWrapper CreateConnection82(Obnevio.Connection.ConnectionProfile profile)
        {
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            // Opens with LFSO820.
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO820));
        }

        public static ConnectionWrapper CreateConnection82(AuthenticationInfo authenticationInfo)
        {
            Obnevio.Connection.ConnectionProfile profile = (Obnevio.Connection.ConnectionProfile)authenticationInfo;
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO820));
        }

        /// <summary>
        /// Opens the Connection using the lfsession
        /// </summary>
        /// <returns>The lfsession object</returns>
        public static ConnectionWrapper CreateConnection83(string server, string repository, string userName, string password)
        {
            return CreateConnection83(new Obnevio.Connection.ConnectionProfile(String.Empty, server, repository, userName, password));
        }

        /// <summary>
        /// Opens the Connection using the connection profile and returns the lfsession object. 
        /// </summary>
        /// <returns>The lfsession object</returns>
        public static ConnectionWrapper CreateConnection83(Obnevio.Connection.ConnectionProfile profile)
        {
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            // Opens with LFSO830.
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO830));
        }

        public static ConnectionWrapper CreateConnection83(AuthenticationInfo authenticationInfo)
        {
            Obnevio.Connection.ConnectionProfile profile = (Obnevio.Connection.ConnectionProfile)authenticationInfo;
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO830));
        }

        /// <summary>
        /// Opens the Connection using the lfsession
        /// </summary>
        /// <returns>The lfsession object</returns>
        public static ConnectionWrapper CreateConnection90(Obnevio.Connection.ConnectionProfile profile)
        {
            // This group has no server/repository/user/password overload, so callers build a
            // ConnectionProfile themselves; it opens with LFSO900.
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO900));
        }

        public static ConnectionWrapper CreateConnection90(AuthenticationInfo authenticationInfo)
        {
            Obnevio.Connection.ConnectionProfile profile = (Obnevio.Connection.ConnectionProfile)authenticationInfo;
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO900));
        }

        /// <summary>
        /// Opens the Connection using the lfsession
        /// </summary>
        /// <returns>The lfsession object</returns>
        [Obsolete("Use CreateConnectionRA91")]
        public static ConnectionWrapper CreateConnectionRA(string server, string repository, string userName, string password)
        {
            return CreateConnectionRA(new Obnevio.Connection.ConnectionProfile(String.Empty, server, repository, userName, password));
        }

        /// <summary>
        /// Opens the Connection using the connection profile and returns the lfsession object. 
        /// </summary>
        /// <returns>The lfsession object</returns>
        [Obsolete("Use CreateConnectionRA91")]
        public static ConnectionWrapper CreateConnectionRA(Obnevio.Connection.ConnectionProfile profile)
        {
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            // The obsolete RA group opens with LFSO821, while CreateConnectionRA91, which the
            // Obsolete attribute points callers to, opens with LFSO910.
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO821));
        }

        /// <summary>
        /// Opens the Connection using the lfsession
        /// </summary>
        /// <returns>The lfsession object</returns>
        [Obsolete("Use CreateConnectionRA91")]
        public static ConnectionWrapper CreateConnectionRA(AuthenticationInfo authenticationInfo)
        {
            Obnevio.Connection.ConnectionProfile profile = (Obnevio.Connection.ConnectionProfile)authenticationInfo;
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO821));
        }


        public static ConnectionWrapper CreateConnectionRA91(string server, string repository, string userName, string password)
        {
            // Same string-to-profile step as the other groups, delegating to the RA91 profile
            // overload.
            return CreateConnectionRA91(new Obnevio.Connection.ConnectionProfile(String.Empty, server, repository, userName, password));
        }

        public static ConnectionWrapper CreateConnectionRA91(Obnevio.Connection.ConnectionProfile profile)
        {
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            // Opens with LFSO910.
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO910));
        }

        public static ConnectionWrapper CreateConnectionRA91(AuthenticationInfo authenticationInfo)
        {
            Obnevio.Connection.ConnectionProfile profile = (Obnevio.Connection.ConnectionProfile)authenticationInfo;
            Obnevio.Connection.ConnectionInfo information = profile.ToConnectionInfo();
            return new ConnectionWrapper(Obnevio.Connection.Lfso.LFConnection.OpenConnection(information, Obnevio.Connection.LfsoVersion.LFSO910));
        }

        /// <summary>
        /// Close the lfsession connection
        /// </summary>
        public void Dispose()
        {
            // The null check lets Dispose be called more than once; later calls do nothing.
            if (connection != null)
            {
                connection.Dispose();
                // Clearing the field is what makes repeat calls harmless. It also makes
                // LiteConnection return null and makes Connection, Repository and the entry
                // accessors throw.
                connection = null;
            }
        }
    }
}
