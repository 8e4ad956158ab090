extern alias extern_Obnevio_Base;
using System;
using System.Runtime.InteropServices;
using Obnevio.Connection.Lfso;
using LFSO81Lib;

namespace Obnevio.Connection
{
	/// <summary>
	/// The <see cref="Obnevio.Connection.Connection81"/> class represents a LFSO81
	/// connection on which repository operations can be performed.
	/// </summary>
	/// <seealso cref="ConnectionInfo"/>
	[Serializable]
	public class Connection81 : IDisposable, ILFConnection
	{
		/// <summary>
		/// Filled lazily by Repository and fully released in Dispose.
		/// </summary>
		private ILFDatabase cachedDatabase;
		private Obnevio.Connection.Lfso.LFConnection connection;

		/// <summary>
		/// Creates a new <see cref="Obnevio.Connection.Connection81"/> based on the
		/// supplied <see cref="ConnectionInfo"/>.
		/// </summary>
		/// <param name="info">The <see cref="ConnectionInfo"/> to use to connect
		/// to the repository.</param>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public Connection81(ConnectionInfo info)
		{
			// Opens a new connection for this COM version; this can throw COMException.
			this.connection = Obnevio.Connection.Lfso.LFConnection.OpenConnection(info, LfsoVersion.V810);
		}

		/// <summary>
		/// Wraps a connection that is already open instead of opening another one.
		/// </summary>
		internal Connection81(Obnevio.Connection.Lfso.LFConnection connection)
		{
			this.connection = connection;
		}

		/// <summary>
		/// Gets a <see cref="ConnectionInfo"/> object that this connection
		/// was based on.
		/// </summary>
		/// <returns>A <see cref="ConnectionInfo"/> object.</returns>
		public ConnectionInfo ConnectionInformation
		{
			get
			{
				// Read from the managed wrapper, not from the native COM object.
				return this.connection.ConnectionInformation;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Connection81"/>
		/// should terminate when closed.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if Connecion should disconnect when closed;
		/// otherwise, <c>false</c>.
		/// </value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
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

		#region ILFConnection Members

		/// <summary>
		/// Gets a value indicating whether this <see cref="Connection81"/> is terminated.
		/// </summary>
		/// <value><c>true</c> if terminated; otherwise, <c>false</c>.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public bool IsTerminated
		{
			get
			{
				// Most members forward to the native COM object, so each call can raise
				// COMException.
				return this.InternalConnection.IsTerminated;
			}
		}

		/// <summary>
		/// Gets the time of the last login.
		/// </summary>
		/// <value>The last login.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public object LastLogin
		{
			get
			{
				return this.InternalConnection.LastLogin;
			}
		}

		/// <summary>
		/// Gets the time of the last logout.
		/// </summary>
		/// <value>The last logout.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public object LastLogout
		{
			get
			{
				return this.InternalConnection.LastLogout;
			}
		}

		/// <summary>
		/// Gets this connection's GUID.
		/// </summary>
		/// <value>The GUID.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public string GUID
		{
			get
			{
				return this.InternalConnection.GUID;
			}
		}

		/// <summary>
		/// Retrieves a simple string object containing the connection's
		/// security ID (also know as an SID).
		/// </summary>
		/// <value>The SID.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		/// <remarks>SID is the unique identifier for the LFUser.  It starts with US and ends with a dash and the ID number.
		/// e.x. US-23</remarks>
		public string SID
		{
			get
			{
				return this.InternalConnection.SID;
			}
		}

		/// <summary>
		/// Gets the trustee of the connection.
		/// </summary>
		/// <value>The trustee.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public object Trustee
		{
			get
			{
				return this.InternalConnection.Trustee;
			}
		}

		/// <summary>
		/// Gets a simple string representing this connection instance.
		/// </summary>
		/// <value>The serialized connection.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public object SerializedConnection
		{
			get
			{
				return this.InternalConnection.SerializedConnection;
			}
		}

		/// <summary>
		/// Gets a simple string object that contains the certificate information that was
		/// used to authenticate this connection.
		/// </summary>
		/// <value>The certificate info.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public object CertificateInfo
		{
			get
			{
				return this.InternalConnection.CertificateInfo;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Connection81"/> is secure.
		/// </summary>
		/// <value><c>true</c> if secure; otherwise, <c>false</c>.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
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

		/// <summary>
		/// Gets the TCP/IP host address of the server to which
		/// this connection is connected.
		/// </summary>
		/// <value>The host address.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public string HostAddress
		{
			get
			{
				return this.InternalConnection.HostAddress;
			}
		}

		/// <summary>
		/// Gets the numeric identifier of this connection.
		/// </summary>
		/// <value>The ID.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public int ID
		{
			get
			{
				return this.InternalConnection.ID;
			}
		}

		/// <summary>
		/// Gets the last time the connection was active.
		/// </summary>
		/// <value>The time of last activity.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public DateTime LastActivity
		{
			get
			{
				return this.InternalConnection.LastActivity;
			}
		}

		/// <summary>
		/// Gets the line type for the connection. Setting it has no effect.
		/// </summary>
		/// <value>The type of the license.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public License_Type LicenseType
		{
			get
			{
				return this.InternalConnection.LicenseType;
			}

			// Assignments are discarded; the getter always reads the native value.
			set
			{
			}
		}

		/// <summary>
		/// Gets the time of the login.
		/// </summary>
		/// <value>The login time.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public DateTime LoginTime
		{
			get
			{
				return this.InternalConnection.LoginTime;
			}
		}

		/// <summary>
		/// Gets the operating system user name of the connection.
		/// </summary>
		/// <value>The name of the OS user.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public string OSUserName
		{
			get
			{
				return this.InternalConnection.OSUserName;
			}
		}

		/// <summary>
		/// Accepts a password; the value is ignored.
		/// </summary>
		/// <value>The new password.</value>
		public string Password
		{
			// The value is discarded; nothing is stored or forwarded.
			set
			{
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="Connection81"/> is shared.
		/// Setting it has no effect.
		/// </summary>
		/// <value><c>true</c> if shared; otherwise, <c>false</c>.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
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

		/// <summary>
		/// Gets the numeric identifier of the user logged into the repository.
		/// </summary>
		/// <value>The user ID.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public int UserID
		{
			get
			{
				return this.InternalConnection.UserID;
			}
		}

		/// <summary>
		/// Gets the name of the user connected to this <see cref="Connection81"/>.
		/// Setting it has no effect.
		/// </summary>
		/// <value>The name of the user.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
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

		/// <summary>
		/// Gets the type (user or group) of the connection login.
		/// </summary>
		/// <value>The type of the trustee.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public Trustee_Type TrusteeType
		{
			get
			{
				return this.InternalConnection.TrusteeType;
			}
		}

		/// <summary>
		/// Gets the name of the application associated with the connection.
		/// </summary>
		/// <value>The name of the application.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public string ApplicationName
		{
			get
			{
				// Unlike most members, this comes from the managed wrapper rather than the native
				// object.
				return this.connection.ApplicationName;
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets the ILFCertificateInfo object that was passed along with the connection,
		/// if any.
		/// </summary>
		LFCertificateInfo ILFConnection.CertificateInfo
		{
			// Explicit interface members return the typed COM objects, while the public members of
			// the same name return object.
			get { return this.InternalConnection.CertificateInfo; }
		}

		/// <summary>
		/// Gets the repository to which the connection was made.
		/// </summary>
		LFSO81Lib.LFDatabase ILFConnection.Database
		{
			get { return this.InternalConnection.Database; }
		}

		/// <summary>
		/// Gets the object which describes the connections Locale.
		/// </summary>
		public LFLocale Locale
		{
			get { return this.InternalConnection.Locale; }
		}

		/// <summary>
		/// Gets or sets the minimum server version to accept connections from.
		/// </summary>
		/// <value>The minimum version of the server.</value>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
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

		/// <summary>
		/// Gets the database name to which the connection was made.
		/// </summary>
		public string DatabaseName
		{
			get { return this.InternalConnection.DatabaseName; }
		}

		/// <summary>
		/// Gets the name of the server used in making this connection.
		/// </summary>
		public string ServerName
		{
			get { return this.connection.ServerName; }
		}

		/// <summary>
		/// Gets the native <see cref="ILFConnection"/> object.
		/// </summary>
		/// <remarks>
		///   <para>
		/// The InternalConnection is the lowest level native COM component of the connection.
		/// This component allows all Obnevio.Connection component pieces to work together
		/// within the same connection.
		/// </para>
		/// </remarks>
		public ILFConnection InternalConnection
		{
			get
			{
				// Casts on every access and caches nothing. Callers should not release this object
				// themselves.
				return (ILFConnection)this.connection.BackingObject;
			}
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Frees any repository objects held by the connection.
		/// </summary>
		/// <remark>
		/// You should call Dispose if you are repeatedly getting objects from the connection such as the Database object.
		/// You should always Dispose connections created during calls to serverside methods like BeforeCheckIn.
		/// </remark>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public void Dispose()
		{
			if (this.cachedDatabase != null)
			{
				// ReleaseComObject returns the remaining reference count. The loop drops it to
				// zero so the repository is freed at once; after this the cached wrapper is
				// unusable.
				while (Marshal.ReleaseComObject(this.cachedDatabase) > 0)
				{
				}
			}
			// Cleared so that a later Repository call fetches a fresh object instead of the
			// released one.
			this.cachedDatabase = null;
			// The repository is released before the connection closes.
			Close();
		}

		#endregion

		#region ILFConnection Members

		/// <summary>
		/// Logs out of the repository and removes the connection from the server.
		/// </summary>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public void Close()
		{
			this.connection.Close();
		}

		/// <summary>
		/// Checks to see if the connection's user password has expired.
		/// </summary>
		/// <returns>A boolean value representing if the password has expired.</returns>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public bool CheckPasswordExpiration()
		{
			return this.InternalConnection.CheckPasswordExpiration();
		}

		/// <summary>
		/// Checks to see if the connection is about to expire.
		/// </summary>
		/// <returns>A integer representing the number of days before expiration or
		/// 0 if there is no expiration warning.</returns>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public int CheckPasswordWarning()
		{
			return this.InternalConnection.CheckPasswordWarning();
		}

		/// <summary>
		/// Gets the repository to which the connection was made.
		/// </summary>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public LFSO81Lib.ILFDatabase Repository
		{
			get
			{
				if (this.cachedDatabase == null)
				{
					// Fetched once. Later calls return the same wrapper until ClearCache or
					// Dispose.
					this.cachedDatabase = this.InternalConnection.Database;
				}
				return this.cachedDatabase;
			}
		}

		/// <summary>
		/// Clears any cached COM objects.
		/// </summary>
		/// <remarks>
		/// You must call ClearCache if you want to hot-swap repositories in the middle of use.
		/// For example, if you have a custom service that allows users to pick a repository at runtime.
		/// Normally, you would not need to use this function.
		/// </remarks>
		public void ClearCache()
		{
			// Drops the reference without calling ReleaseComObject, so the next Repository call
			// fetches a new object from the current connection.
			this.cachedDatabase = null;
		}

		/// <summary>
		/// Gets an ILFCollection of the tags that this connection is authorized to use.
		/// </summary>
		/// <returns>an ILFCollection object</returns>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public object GetAuthorizedTags()
		{
			return this.InternalConnection.GetAuthorizedTags();
		}

		/// <summary>
		/// Gets the names of all the groups this connection is a member of.
		/// </summary>
		/// <returns>an object containing a client group collection</returns>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public object GetGroupNames()
		{
			return this.InternalConnection.GetGroupNames();
		}

		/// <summary>
		/// Terminates the connection by disposing it.
		/// </summary>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public void Terminate()
		{
			// Unlike Dispose, the session is ended whatever TerminateOnClose was: the cache is
			// released and then the connection is closed.
			this.TerminateOnClose = true;
			this.Dispose();
		}

		/// <summary>
		/// Updates the connection object from the server.
		/// </summary>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public void Update()
		{
			this.InternalConnection.Update();
		}

		/// <summary>
		/// Gets a value indicating whether the connection has a particular feature right.
		/// </summary>
		/// <param name="Right">The right to check for.</param>
		/// <returns>
		/// <c>true</c> if this connection has a particular feature right; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public bool get_HasFeatureRight(Feature_Right Right)
		{
			return this.InternalConnection.get_HasFeatureRight(Right);
		}

		/// <summary>
		/// Gets a value indicating whether the connection has a particular privilege.
		/// </summary>
		/// <param name="Priv">O_PRIVILEGE_ADMINISTRATIVE_USER for administrator privilege
		/// O_PRIVILEGE_MINOR_ADMINISTRATIVE_USER for minor administrator privilege.</param>
		/// <returns>
		/// <c>true</c> if connection has privilege; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public bool get_HasPrivilege(Privilege Priv)
		{
			return this.InternalConnection.get_HasPrivilege(Priv);
		}

		/// <summary>
		/// Gets an ILFCollection of audit reasons that the connection's user is
		/// allowed to use when specifying an operation within an audited event.
		/// </summary>
		/// <param name="EventType">An Audit_Event indicating the event to which these reasons must apply.
		/// A value of O_AE_ALL_AUDITEDEVENTS will return a collection containing all
		/// of the audit reasons that the user can currently be prompted with.</param>
		/// <returns>an ILFCollection of audit reasons</returns>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public object GetAvailableAuditReasons(Audit_Event EventType)
		{
			return this.InternalConnection.GetAvailableAuditReasons(EventType);
		}

		/// <summary>
		/// Gets an ILFGroupWatermarks object that describes the various watermarks that
		/// are downloaded by the connection's user through group table membership.
		/// </summary>
		/// <returns>an ILFGroupWatermarks object</returns>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public object GetEffectiveWatermarks()
		{
			return this.InternalConnection.GetEffectiveWatermarks();
		}

		/// <summary>
		/// Clones a binary blob generated by SerializedConnection.
		/// </summary>
		/// <param name="SourceConnection">The blob to clone.</param>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public void CloneFromSerializedConnection(object SourceConnection)
		{
			this.InternalConnection.CloneFromSerializedConnection(SourceConnection);
		}

		/// <summary>
		/// Gets a value indicating whether the supplied class of events has auditing enabled on the server.
		/// </summary>
		/// <param name="EventClass">The event class to check.</param>
		/// <returns>
		/// <c>true</c> if an event class is audited; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="System.Runtime.InteropServices.COMException" />
		public bool get_IsEventClassAudited(Audit_Event_Class EventClass)
		{
			return this.InternalConnection.get_IsEventClassAudited(EventClass);
		}

		/// <summary>
		/// Not supported; does nothing.
		/// </summary>
		/// <param name="SourceConnection">The connection to clone.</param>
		public void Clone(LFSO81Lib.LFConnection SourceConnection)
		{
		}

		/// <summary>
		/// Not supported; does nothing.
		/// </summary>
		/// <param name="Database">The database to create.</param>
		public void Create(LFSO81Lib.LFDatabase Database)
		{
		}

		/// <summary>
		/// These typed versions serve the ILFConnection interface; the public versions above return
		/// the same objects as object.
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
		#endregion
	}
}
