/*
 * Wraps one LFSO 8.0 session for the rest of the program by pairing a Lfso.LFConnection wrapper
 * with the COM connection it exposes as BackingObject. Session, user and permission members
 * forward to that COM object through InternalConnection. ConnectionInformation, TerminateOnClose,
 * ApplicationName, ServerName and Close go to the wrapper itself. The database object is fetched
 * lazily and cached, and Dispose releases it before closing the wrapper, so a database reference
 * taken from Repository must not be used after the connection is disposed.
 */
using System;
using LFSO80Lib;
using Obnevio.Connection.Lfso;
using System.Runtime.InteropServices;
using Obnevio.Workflow;

namespace Obnevio.Connection
{
	 [Serializable()]
    public class Connection80 : IDisposable, LFSO80Lib.ILFConnection
	{
        /// <summary>
        /// Shared by Repository and DatabaseCast; filled on first use, fully released by Dispose,
        /// or merely forgotten by ClearCache.
        /// </summary>
        private ILFDatabase cachedDatabase;
        /// <summary>
        /// Opened session wrapper; InternalConnection casts its BackingObject to the LFSO80Lib
        /// connection on every access.
        /// </summary>
        private Lfso.LFConnection connection;

        public ConnectionInfo ConnectionInformation
        {
            get
            {
                return connection.ConnectionInformation;
            }
        }

        public bool TerminateOnClose
        {
            get
            {
                return connection.TerminateOnClose;
            }
            set
            {
                connection.TerminateOnClose = value;
            }
        }

        /// <summary>
        /// Opens a fresh 8.0 connection from the given settings; there is no try block, so any
        /// exception from OpenConnection reaches the caller.
        /// </summary>
        public Connection80(ConnectionInfo info)
        {
            connection = Lfso.LFConnection.OpenConnection(info, LfsoVersion.Lfso80);
        }

        /// <summary>
        /// Adopts a wrapper that is already open, as ObnevioActivity80.CreateConnection does after
        /// ProcessConnectionErrors, so no second open happens.
        /// </summary>
        internal Connection80(Lfso.LFConnection connection)
        {
            this.connection = connection;
        }
		public bool IsTerminated
		{
			get
			{
				return this.InternalConnection.IsTerminated;
			}
		}
		public System.Object LastLogin
		{
			get
			{
				return this.InternalConnection.LastLogin;
			}
		}
		public System.Object LastLogout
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
		public System.Object Trustee
		{
			get
			{
				return this.InternalConnection.Trustee;
			}
		}
		public System.Object SerializedConnection
		{
			get
			{
				return this.InternalConnection.SerializedConnection;
			}
		}
		public System.Object CertificateInfo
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
		public System.DateTime LastActivity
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
		public System.DateTime LoginTime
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
			set
			{
			}
			get
			{
				return this.InternalConnection.UserName;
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
				return connection.ApplicationName;
			}
			set
			{
			}
		}
		/// <summary>
		/// Reads the database from the COM connection on each call and bypasses the cache, so
		/// objects taken here are not released by Dispose.
		/// </summary>
		public System.Object Database
		{
			get
			{
				return this.InternalConnection.Database;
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
				return connection.ServerName;
			}
		}
		/// <summary>
		/// Nothing is stored here; each access re-reads BackingObject and casts it, and the cast
		/// throws if that object does not implement LFSO80Lib.ILFConnection.
		/// </summary>
		public LFSO80Lib.ILFConnection InternalConnection
		{
			get
			{
				return (LFSO80Lib.ILFConnection)((LFObject)connection).BackingObject;
			}
		}

        /// <summary>
        /// ReleaseComObject is called until the runtime wrapper's count reaches zero, so every
        /// reference it holds is dropped, not just one; the database is released before Close shuts
        /// the connection.
        /// </summary>
        public void Dispose()
        {
            if (cachedDatabase != null)
            {
                while (Marshal.ReleaseComObject(cachedDatabase) > 0) ;
            }
            cachedDatabase = null;
            this.Close();
        }

        public void Open()
        {
        }

        public void Open(ConnectionInfo connectionInformation)
        {

        }

		public void Close()
		{
			connection.Close();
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
        /// This wrapper does not offer copying from another connection;
        /// CloneFromSerializedConnection is the member that forwards such a request.
        /// </summary>
        public void Clone(object SourceConnection)
        {
            throw WER.NewNotSupportedException();
        }

		public void Create(System.Object Database)
		{
		}

		/// <summary>
		/// Casts the cached Database accessor as a LFSO80Lib ILFDatabase and returns
		/// it.
		/// </summary>
        [Obsolete("Use the Repository property")]
        public T DatabaseCast<T>()
        {
            // Uses the same lazy fill as Repository, so both return one object; the cast to T
            // throws InvalidCastException when the database object cannot be cast to T.
            if (cachedDatabase == null)
                cachedDatabase = (LFSO80Lib.ILFDatabase)this.InternalConnection.Database;
            return (T)cachedDatabase;
        }

        // Database accessor
        public LFSO80Lib.ILFDatabase Repository
        {
            get
            {
                // The first access pulls the database from the COM connection, and later ones
                // return that same object until ClearCache or Dispose empties the field.
                if (cachedDatabase == null)
                    cachedDatabase = (LFSO80Lib.ILFDatabase)this.InternalConnection.Database;
                return cachedDatabase;
            }
        }
        
        /// <summary>
        /// Clears the cached database accessor if the database accessor is not used otherwise it cannot be cleared.
        /// </summary>
        public void ClearCache()
        {
            // The COM object is not released here, so the next Repository call fetches a new one
            // and Dispose no longer releases the old one.
            cachedDatabase = null;
        }
		public object GetAuthorizedTags()
		{
			return this.InternalConnection.GetAuthorizedTags();
		}
		public object GetGroupNames()
		{
			return this.InternalConnection.GetGroupNames();
		}
		public void Terminate()
		{
			// The flag is set on the wrapper first, so the Close at the end of Dispose already
			// sees TerminateOnClose as true.
			this.TerminateOnClose = true;
			this.Dispose();
		}
		public void Update()
		{
			this.InternalConnection.Update();
		}
		public bool get_HasFeatureRight(Feature_Right Right)
		{
			return this.InternalConnection.get_HasFeatureRight(Right);
		}
		public bool get_HasPrivilege(Privilege Priv)
		{
			return this.InternalConnection.get_HasPrivilege(Priv);
		}
		public System.Object GetAvailableAuditReasons(Audit_Event EventType)
		{
			return this.InternalConnection.GetAvailableAuditReasons(EventType);
		}
		public System.Object GetEffectiveWatermarks()
		{
			return this.InternalConnection.GetEffectiveWatermarks();
		}
		public void CloneFromSerializedConnection(System.Object SourceConnection)
		{
			this.InternalConnection.CloneFromSerializedConnection(SourceConnection);
		}
		public bool get_IsEventClassAudited(Audit_Event_Class EventClass)
		{
			return this.InternalConnection.get_IsEventClassAudited(EventClass);
		}
	}
}
