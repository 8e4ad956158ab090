/*
 * Reads and changes server-level settings and Windows service states by creating a ServerHandler
 * for the named server. Most calls run the handler while impersonating the user from the
 * serialized connection, then dispose the impersonation context in a finally block so it ends even
 * when the handler throws. Each method also records the server it was given in m_strServerName,
 * which the ServerName property exposes to callers.
 */
using System;
using System.Web;
using LfAuthenticationLib;
using RepAccessInterface;
using WebAdminShared.DataObjects;
using WebAdminUtil;

namespace WebAdmin.QuickRetrieval
{
	public class ServerSettingService:QuickRetrievalType
	{
		#region Constructors and Destructor
		public ServerSettingService()
			: base()
		{ }

		public ServerSettingService(HttpContext c)
		{
			Context = c;
		}

		#endregion

		#region Private Variables
		/// <summary>
		/// Holds the last server name passed to any method. Some methods set it before the handler
		/// call and some only after the call returns, so a call that throws may or may not have
		/// updated it.
		/// </summary>
		private String m_strServerName;
		#endregion

		#region properties

		public String ServerName
		{
			get { return this.m_strServerName; }
			set { this.m_strServerName = value; }
		}

		#endregion

		#region non-static public methods

		#region General
		public WebServerInfomation GetServerGeneralInfomation(String serverName)
		{
			//Impersonate the user
			ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);


			WebServerInfomation info;
			try
			{
				this.m_strServerName = serverName;
				ServerHandler handler= new ServerHandler(serverName);
				info= handler.GetServerGeneralInfomation();
			}
			finally
			{
				if (context != null)
				{
					context.Dispose();
				}
			}
			return info;
		}

		/// <summary>
		/// Unlike the other handler calls in this class, this one runs without taking an
		/// impersonation context.
		/// </summary>
		public String[] GetAllRepositories(String serverName)
		{
			this.m_strServerName = serverName;
			ServerHandler handler = new ServerHandler(serverName);
			return handler.GetAllRepositories();
		}
		#endregion

		#region Setting
		public void SetServerSettings(String serverName, WebServerPort port, String defaultRepository, String[] addedNames, String[] removedNames, bool usepudge)
		{
			this.m_strServerName = serverName;

			//impersonate
			ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
			try
			{
				ServerHandler handler = new ServerHandler(serverName);
				handler.SetServerSettings(port, defaultRepository, addedNames, removedNames, usepudge);
			}
			finally
			{
				//cancel impersonation
				if (context!=null)
				{
					context.Dispose();
				}
			}
		}

		public WebServerSettings GetServerSettings(String serverName)
		{
			//Impersonate
			ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);

			WebServerSettings settings;
			try
			{
				ServerHandler handler = new ServerHandler(serverName);
				settings = handler.GetServerSettings();
				this.m_strServerName = serverName;
			}
			finally
			{
				//stop impersonation
				if (context!=null)
				{
					context.Dispose();
				}
			}
			return settings;
		}
		#endregion

		#region Status
		/// <summary>
		/// Update the has changed status from serverhandler in order checking the view
		/// </summary>
		/// <param name="serverName"></param>
		/// <returns></returns>
		public ServerStatus[] UpdateStatus(String serverName)
		{
			ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);

			// Uses a fixed two-slot result: index 0 is the LFS service and index 1 the LFFTSrv
			// service, the same names that StartServer and StartSearchServer pass to
			// ChangeServiceStatus.
			ServerStatus[] statuses = new ServerStatus[2];
			try
			{
				ServerHandler handler = new ServerHandler(serverName);
				// GetStatus only queries the service, through the same handler call that is used
				// to start or stop it.
				statuses[0] = handler.ChangeServiceStatus("LFS",SERVICE_CALLBACK_METHODS.GetStatus);
				statuses[1] = handler.ChangeServiceStatus("LFFTSrv",SERVICE_CALLBACK_METHODS.GetStatus);

				this.m_strServerName = serverName;
			}
			finally
			{
				if (context!=null)
				{
					context.Dispose();
				}
			}
			return statuses;
		}

		/// <summary>
		/// Serves as the shared entry point for status queries and start/stop. The method value
		/// picks the action and servicename picks the service; for example,
		/// ServerStatService.StopServer passes LFS with Stop.
		/// </summary>
		public ServerStatus ChangeServiceStatus(String serverName, String servicename, SERVICE_CALLBACK_METHODS method)
		{
			ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);

			ServerStatus status;
			try
			{
				ServerHandler handler = new ServerHandler(serverName);
				status = handler.ChangeServiceStatus(servicename, method);
				this.m_strServerName = serverName;
			}
			finally
			{
				if (context != null)
				{
					context.Dispose();
				}
			}
			return status;
		}
		#endregion

		/// <summary>
		/// Makes the same check that SessionService.CheckSysManager makes for the Webadmin product,
		/// wrapped in this class's impersonation pattern.
		/// </summary>
		public Boolean IsSM(string serverName)
		{
            ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
			Boolean b;
			try
			{
				b=WebNetUtil.IsSM(serverName);
				this.m_strServerName = serverName;
			}
			finally
			{
				if (context!=null)
				{
					context.Dispose();
				}
			}

			return b;
		}

		public WebLicenseRegime GetLicenseType(string serverName)
		{
			ImpersonationContext context = WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
			this.m_strServerName = serverName;
			ServerHandler handler = new ServerHandler(serverName);
			WebLicenseRegime wlr = handler.GetLicenseType();
			if (context != null)
			{
				context.Dispose();
			}
			return wlr;
		}
		#endregion

	}
}
