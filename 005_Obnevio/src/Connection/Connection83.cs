/*
 * Adapts one LFSO 8.3 session and matches the 8.2 wrapper member for member, differing only in the
 * COM library and in the Lfso83 version tag used to open it. The Lfso.LFConnection wrapper holds
 * the session and answers ConnectionInformation, TerminateOnClose, ApplicationName, ServerName and
 * Close. All other members reach the LFSO83Lib connection through InternalConnection. Typed
 * results are served by explicit ILFConnection implementations, and object-returning public twins
 * cover the same calls. Repository caches the database lazily, and Dispose releases that cache
 * before closing, so it must be the last call made on an instance.
 */
using System;
using Obnevio.Connection.Lfso;
using LFSO83Lib;
using System.Runtime.InteropServices;

namespace Obnevio.Connection
{
    [Serializable()]
	public class Connection83 : IDisposable, ILFConnection
	{
		/// <summary>
		/// The lazily filled database behind Repository; ClearCache forgets it without releasing
		/// it, and Dispose releases it.
		/// </summary>
		private ILFDatabase cachedDatabase;
		/// <summary>
		/// Holds the opened session; the COM connection lives in its BackingObject and is never
		/// stored separately.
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
		/// A pass-through property: reads and writes go straight to the COM connection, so setting
		/// it affects that session immediately.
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

        /// <summary>
        /// Starts a new 8.3 session from the given settings; an exception from OpenConnection
        /// leaves no object to dispose.
        /// </summary>
        public Connection83(ConnectionInfo info)
        {
            connection = Lfso.LFConnection.OpenConnection(info, LfsoVersion.Lfso83);
        }

        /// <summary>
        /// Wraps an open session without reopening it, for callers that have already opened and
        /// checked the connection themselves.
        /// </summary>
        internal Connection83(Lfso.LFConnection connection)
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
		/// Selected only when the caller holds an ILFConnection reference; it yields the typed
		/// certificate object, while the public property returns object.
		/// </summary>
		LFCertificateInfo ILFConnection.CertificateInfo
		{
			get
			{
				return this.InternalConnection.CertificateInfo;
			}
		}
		/// <summary>
		/// This fetch bypasses cachedDatabase, so repeated calls may return distinct references and
		/// Dispose releases none of them.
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
		/// <summary>
		/// Forwarded in both directions to the COM connection; this class applies no range check of
		/// its own.
		/// </summary>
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
				return connection.ServerName;
			}
		}
		/// <summary>
		/// Each access casts the wrapper's BackingObject again; the cast throws if the object does
		/// not implement LFSO83Lib.ILFConnection.
		/// </summary>
		public LFSO83Lib.ILFConnection InternalConnection
		{
			get
			{
				return (LFSO83Lib.ILFConnection)((LFObject)connection).BackingObject;
			}
		}
        /// <summary>
        /// The release loop runs until ReleaseComObject reports zero, so a cached database with
        /// several runtime references is freed completely before Close ends the session.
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

		// Database accessor
		public LFSO83Lib.ILFDatabase Repository
		{
			get
			{
				// After the first fetch, the same object is returned on every call until
				// ClearCache or Dispose sets the field back to null.
				if (cachedDatabase == null)
					cachedDatabase = this.InternalConnection.Database;
				return cachedDatabase;
			}
		}
		/// <summary>
		/// Clears the cached database accessor if the database accessor is not used otherwise it cannot be cleared.
		/// </summary>
		public void ClearCache()
		{
			// The old COM object stays alive, and Dispose will not release it because the field no
			// longer refers to it.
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
			// Setting the flag before Dispose ensures the wrapper's Close, reached at the end of
			// Dispose, runs with it set.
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

		public void Clone(LFSO83Lib.LFConnection SourceConnection)
		{
		}

		public void Create(LFDatabase Database)
		{
		}

		/// <summary>
		/// The typed version of the public GetAuthorizedTags, used through ILFConnection; both make
		/// the same COM call.
		/// </summary>
		ILFCollection ILFConnection.GetAuthorizedTags()
		{
			return this.InternalConnection.GetAuthorizedTags();
		}
		ILFCollection ILFConnection.GetAvailableAuditReasons(Audit_Event EventType)
		{
			return this.InternalConnection.GetAvailableAuditReasons(EventType);
		}
		LFGroupWatermarks ILFConnection.GetEffectiveWatermarks()
		{
			return this.InternalConnection.GetEffectiveWatermarks();
		}
		LFGroupNameCollection ILFConnection.GetGroupNames()
		{
			return this.InternalConnection.GetGroupNames();
		}
		public void Connect(LFDatabase Database)
		{
		}
		/// <summary>
		/// Forwards to the COM connection; this does not touch cachedDatabase.
		/// </summary>
		public void FlushEntryCache()
		{
			this.InternalConnection.FlushEntryCache();
		}
		public ILFCollection GetBackgroundTasks()
		{
			return this.InternalConnection.GetBackgroundTasks();
		}
		/// <summary>
		/// The Poll argument is passed through as given, unlike IsTerminated, which takes none.
		/// </summary>
		public bool get_IsTerminatedEx(bool Poll)
		{
			return this.InternalConnection.get_IsTerminatedEx(Poll);
		}
    }
}
