/*
 * Connection90 wraps an Lfso.LFConnection, opened here at LfsoVersion.v900 or adopted from a
 * caller. Most members forward to InternalConnection, which is the wrapper's BackingObject cast to
 * ILFConnection. ConnectionInformation, TerminateOnClose, ApplicationName, ServerName and Close
 * use the wrapper itself. Repository caches the COM database object in cachedDatabase until
 * ClearCache or Dispose. Dispose releases that cached object and then closes the wrapper, and
 * Terminate sets TerminateOnClose before calling Dispose.
 */
namespace Obnevio.Connection
{
    using LFSO90Lib;
    using System;
    using System.Runtime.InteropServices;

    [Serializable]
    public class Connection90 : IDisposable, ILFConnection
    {
        /// <summary>
        /// Filled on first read of Repository. ClearCache only drops the reference, while Dispose
        /// releases the COM object first.
        /// </summary>
        private ILFDatabase cachedDatabase;
        /// <summary>
        /// Wrapper whose BackingObject feeds InternalConnection; the members that read it directly
        /// bypass the COM object.
        /// </summary>
        private Lfso.LFConnection connection;

        /// <summary>
        /// Opens a new connection from info, pinned to LfsoVersion.v900.
        /// </summary>
        public Connection90(ConnectionInfo info)
        {
            this.connection = Lfso.LFConnection.OpenConnection(info, LfsoVersion.v900);
        }

        /// <summary>
        /// Adopts a wrapper that is already open; Close and Dispose on this instance will close it.
        /// </summary>
        internal Connection90(Lfso.LFConnection connection)
        {
            this.connection = connection;
        }

        public void Clone(LFConnection SourceConnection)
        {
        }

        public void Connect(LFDatabase Database)
        {
        }

        public void Create(LFDatabase Database)
        {
        }

        public bool get_HasFeatureRight(Feature_Right Right)
        {
            return this.InternalConnection.get_HasFeatureRight(Right);
        }

        public bool get_HasPrivilege(Privilege Priv)
        {
            return this.InternalConnection.get_HasPrivilege(Priv);
        }

        /// <summary>
        /// Explicit interface versions return the typed COM results, while the public
        /// GetAuthorizedTags, GetAvailableAuditReasons, GetEffectiveWatermarks and GetGroupNames
        /// further down make the same calls but return object.
        /// </summary>
        ILFCollection LFSO90Lib.ILFConnection.GetAuthorizedTags()
        {
            return this.InternalConnection.GetAuthorizedTags();
        }

        public ILFCollection GetBackgroundTasks()
        {
            return this.InternalConnection.GetBackgroundTasks();
        }

        ILFCollection LFSO90Lib.ILFConnection.GetAvailableAuditReasons(Audit_Event EventType)
        {
            return this.InternalConnection.GetAvailableAuditReasons(EventType);
        }

        LFGroupWatermarks LFSO90Lib.ILFConnection.GetEffectiveWatermarks()
        {
            return this.InternalConnection.GetEffectiveWatermarks();
        }

        LFGroupNameCollection LFSO90Lib.ILFConnection.GetGroupNames()
        {
            return this.InternalConnection.GetGroupNames();
        }

        public bool get_IsEventClassAudited(Audit_Event_Class EventClass)
        {
            return this.InternalConnection.get_IsEventClassAudited(EventClass);
        }

        public bool get_IsTerminatedEx(bool Poll)
        {
            return this.InternalConnection.get_IsTerminatedEx(Poll);
        }

        /// <summary>
        /// The flag must be set before Dispose, because Dispose ends in Close and the value has to
        /// already be on the wrapper by then.
        /// </summary>
        public void Terminate()
        {
            this.TerminateOnClose = true;
            this.Dispose();
        }

        /// <summary>
        /// The object is handed unchanged to the COM connection's CloneFromSerializedConnection.
        /// </summary>
        public void CloneFromSerializedConnection(object SourceConnection)
        {
            this.InternalConnection.CloneFromSerializedConnection(SourceConnection);
        }

        public void CloneFromSerializedConnectionString(string strConn)
        {
            // The string form is handed to the matching string-form call on the COM connection.
            this.InternalConnection.CloneFromSerializedConnectionString(strConn);
        }

        /// <summary>
        /// All four limits (expiry, use count, privilege mask, read-only) are passed through as
        /// given, and the token comes back as an untyped Array.
        /// </summary>
        public Array GetDelegatedAccessToken(DateTime expiration, int maxUses, int privmask, bool ReadOnly)
        {
            return this.InternalConnection.GetDelegatedAccessToken(expiration, maxUses, privmask, ReadOnly);
        }

        /// <summary>
        /// Read from the wrapper, so it reports the info the connection was opened with, not a
        /// value fetched from the server.
        /// </summary>
        public ConnectionInfo ConnectionInformation
        {
            get
            {
                return this.connection.ConnectionInformation;
            }
        }

        /// <summary>
        /// Stored on the wrapper rather than the COM object, and Terminate sets it to true.
        /// </summary>
        public bool TerminateOnClose
        {
            get
            {
                return this.connection.TerminateOnClose;
            }
            set
            {
                this.connection.TerminateOnClose = value;
            }
        }

        /// <summary>
        /// Read and written straight on the COM connection; FlushEntryCache below clears that cache
        /// on demand.
        /// </summary>
        public int EntryCacheExpiration
        {
            get
            {
                return this.InternalConnection.EntryCacheExpiration;
            }
            set
            {
                this.InternalConnection.EntryCacheExpiration = value;
            }
        }

        public bool IsTerminated
        {
            get
            {
                return this.InternalConnection.IsTerminated;
            }
        }

        public object LastLogin
        {
            get
            {
                return this.InternalConnection.LastLogin;
            }
        }

        public object LastLogout
        {
            get
            {
                return this.InternalConnection.LastLogout;
            }
        }

        public string GUID
        {
            get
            {
                return this.InternalConnection.GUID;
            }
        }

        public string SID
        {
            get
            {
                return this.InternalConnection.SID;
            }
        }

        public object Trustee
        {
            get
            {
                return this.InternalConnection.Trustee;
            }
        }

        public object SerializedConnection
        {
            get
            {
                return this.InternalConnection.SerializedConnection;
            }
        }

        public object CertificateInfo
        {
            get
            {
                return this.InternalConnection.CertificateInfo;
            }
        }

        public bool Secure
        {
            get
            {
                return this.InternalConnection.Secure;
            }
            set
            {
                this.InternalConnection.Secure = value;
            }
        }

        public string HostAddress
        {
            get
            {
                return this.InternalConnection.HostAddress;
            }
        }

        public int ID
        {
            get
            {
                return this.InternalConnection.ID;
            }
        }

        public DateTime LastActivity
        {
            get
            {
                return this.InternalConnection.LastActivity;
            }
        }

        public License_Type LicenseType
        {
            get
            {
                return this.InternalConnection.LicenseType;
            }
            set
            {
            }
        }

        public DateTime LoginTime
        {
            get
            {
                return this.InternalConnection.LoginTime;
            }
        }

        public string OSUserName
        {
            get
            {
                return this.InternalConnection.OSUserName;
            }
        }

        public string Password
        {
            set
            {
            }
        }

        public bool Shared
        {
            get
            {
                return this.InternalConnection.Shared;
            }
            set
            {
            }
        }

        public int UserID
        {
            get
            {
                return this.InternalConnection.UserID;
            }
        }

        public string UserName
        {
            get
            {
                return this.InternalConnection.UserName;
            }
            set
            {
            }
        }

        public Trustee_Type TrusteeType
        {
            get
            {
                return this.InternalConnection.TrusteeType;
            }
        }

        public string ApplicationName
        {
            get
            {
                return this.connection.ApplicationName;
            }
            set
            {
            }
        }

        /// <summary>
        /// Typed counterpart of the public CertificateInfo property, which returns object for the
        /// same value.
        /// </summary>
        LFCertificateInfo ILFConnection.CertificateInfo
        {
            get
            {
                return this.InternalConnection.CertificateInfo;
            }
        }

        /// <summary>
        /// Each read fetches the database from the COM connection and skips cachedDatabase, unlike
        /// Repository.
        /// </summary>
        LFDatabase ILFConnection.Database
        {
            get
            {
                return this.InternalConnection.Database;
            }
        }

        public LFLocale Locale
        {
            get
            {
                return this.InternalConnection.Locale;
            }
        }

        public int MinimumServerVersion
        {
            get
            {
                return this.InternalConnection.MinimumServerVersion;
            }
            set
            {
                this.InternalConnection.MinimumServerVersion = value;
            }
        }

        public string DatabaseName
        {
            get
            {
                return this.InternalConnection.DatabaseName;
            }
        }

        public string ServerName
        {
            get
            {
                return this.connection.ServerName;
            }
        }

        /// <summary>
        /// The cast runs on every access and throws InvalidCastException if the backing object does
        /// not implement ILFConnection.
        /// </summary>
        public ILFConnection InternalConnection
        {
            get
            {
                return (ILFConnection)((Lfso.LFObject)this.connection).BackingObject;
            }
        }

        public string SerializedConnectionString
        {
            get
            {
                return this.InternalConnection.SerializedConnectionString;
            }
        }

        /// <summary>
        /// Marshal.ReleaseComObject returns the remaining reference count of the runtime callable
        /// wrapper. The loop repeats until it reaches 0, so every reference taken on the cached
        /// database is dropped, and any Repository value a caller still holds then throws on use.
        /// </summary>
        public void Dispose()
        {
            if (this.cachedDatabase != null)
            {
                do
                {
                }
                while (Marshal.ReleaseComObject(this.cachedDatabase) > 0);
            }
            // Clearing the field stops Repository from returning the released object; a later read
            // fetches a fresh one.
            this.cachedDatabase = null;
            this.Close();
        }

        public void Close()
        {
            this.connection.Close();
        }

        public bool CheckPasswordExpiration()
        {
            return this.InternalConnection.CheckPasswordExpiration();
        }

        public int CheckPasswordWarning()
        {
            return this.InternalConnection.CheckPasswordWarning();
        }

        /// <summary>
        /// Lazy: the first read stores InternalConnection.Database, and later reads return that
        /// same object until ClearCache or Dispose resets it.
        /// </summary>
        public ILFDatabase Repository
        {
            get
            {
                if (this.cachedDatabase == null)
                {
                    this.cachedDatabase = this.InternalConnection.Database;
                }
                return this.cachedDatabase;
            }
        }

        /// <summary>
        /// The reference is dropped without ReleaseComObject, so Dispose will no longer release
        /// that object.
        /// </summary>
        public void ClearCache()
        {
            this.cachedDatabase = null;
        }

        public void FlushEntryCache()
        {
            this.InternalConnection.FlushEntryCache();
        }

        /// <summary>
        /// Object-returning forms of the explicit interface members above, making the same calls on
        /// the COM connection.
        /// </summary>
        public object GetAuthorizedTags()
        {
            return this.InternalConnection.GetAuthorizedTags();
        }

        public object GetGroupNames()
        {
            return this.InternalConnection.GetGroupNames();
        }

        public void Update()
        {
            this.InternalConnection.Update();
        }

        public object GetAvailableAuditReasons(Audit_Event EventType)
        {
            return this.InternalConnection.GetAvailableAuditReasons(EventType);
        }

        public object GetEffectiveWatermarks()
        {
            return this.InternalConnection.GetEffectiveWatermarks();
        }
    }
}
