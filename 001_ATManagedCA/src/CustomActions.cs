using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.DirectoryServices;
using Microsoft.Deployment.WindowsInstaller;

namespace ATManagedCA
{
	public class CustomActions
	{
		#region Custom Actions
		[CustomAction]
		public static ActionResult EnableASPNETExtensionIIS6(Session session)
		{
			session.Log("Enter EnableASPNETExtension");
			// CustomActionData is the property through which a deferred custom action gets its
			// input. Here it carries the extension name, which is passed on without any check.
			string aspnetExtName = session["CustomActionData"];
			session.Log(String.Format("{0}:{1}", "ASPNET Extension Name", aspnetExtName));
			
			// No catch here, so a metabase error escapes the action instead of returning Success.
			EnableASPNETExtensionEx(aspnetExtName, session);
			
			session.Log(String.Format("Finished EnableASPNETExtension"));
			return ActionResult.Success;
		}

		[CustomAction]
		public static ActionResult EnableHttpCompressionIIS6(Session session)
		{
			session.Log("Enter EnableHttpCompressionIIS6");
			// Errors from the compression helper are not caught either, so the first failing
			// metabase write ends the action with an exception.
			EnableHttpCompressionIIS6Ex(session);
			session.Log(String.Format("Finished EnableHttpCompressionIIS6"));
			return ActionResult.Success;
		}

		[CustomAction]
		public static ActionResult CleanupVirtualDirectoriesIIS6(Session session)
		{
			session.Log("Enter CleanupVirtualDirectoriesIIS6");

			try
			{
				// Each removal catches its own errors, so a missing directory does not stop the
				// next removal, and the action still returns Success.
				RemoveVirtualDirectoryIIS6("AuditTrail", session);
				RemoveVirtualDirectoryIIS6("AuditTrailConfig", session);
				RemoveVirtualDirectoryIIS6("AuditTrailDocumentation", session);
			}
			catch (Exception e)
			{
				session.Log("Exception during CleanupVirtualDirectoriesIIS6: " + e.ToString());
			}

			session.Log("Exit CleanupVirtualDirectoriesIIS6");
			return ActionResult.Success;
		}

		[CustomAction]
		public static ActionResult CleanupVirtualDirectoriesIIS7(Session session)
		{
			session.Log("Enter CleanupVirtualDirectoriesIIS7");

			try
			{
				RemoveVirtualDirectoryIIS7("AuditTrail", session);
				RemoveVirtualDirectoryIIS7("AuditTrailConfig", session);
				RemoveVirtualDirectoryIIS7("AuditTrailDocumentation", session);
			}
			catch (Exception e)
			{
				session.Log("Exception during CleanupVirtualDirectoriesIIS7: " + e.ToString());
			}
			
			session.Log("Exit CleanupVirtualDirectoriesIIS7");
			return ActionResult.Success;
		}
		#endregion

		#region methods

		private static void RemoveVirtualDirectoryIIS6(string Name, Session session)
		{
			try
			{
				session.Log("Checking " + Name);
				// The path is fixed to site 1. Binding or deleting a directory that does not exist
				// throws, and the catch below logs that as a message.
				DirectoryEntry vDir = new DirectoryEntry("IIS://localhost/W3SVC/1/ROOT/" + Name);
				vDir.DeleteTree();
				session.Log("Cleaned up the following virtual directory: " + Name);				
			}
			catch (Exception e)
			{
				session.Log("Message during CleanupVirtualDirectoriesIIS6 for " + Name + ": " + e.ToString());
			}
		}

		private static void RemoveVirtualDirectoryIIS7(string vdirName, Session session)
		{
			try
			{
				session.Log("RemoveVirtualDirectory " + vdirName);
				
				// This resolves to the system folder plus inetsrv, e.g.
				// C:\Windows\System32\inetsrv\appcmd.exe.
				string appcmdexe = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), @"inetsrv\appcmd.exe");

				string website = session["DEFAULTWEBSITENAME"];

				// Quotes are stripped so a name cannot break out of the quoted app path, and null
				// becomes empty. For example, "Default Web Site" and "AuditTrail" give: delete app
				// "Default Web Site/AuditTrail".
				string arguments = String.Format(@"delete app ""{0}/{1}""", (website ?? "").Replace("\"", ""), (vdirName ?? "").Replace("\"", ""));
				session.Log("\tlaunching {0} {1}", appcmdexe, arguments);

				ProcessStartInfo psi = new ProcessStartInfo(appcmdexe, arguments);
				psi.CreateNoWindow = true;

				Process process = Process.Start(psi);
				// This waits at most 15 seconds. The exit code is never read, so a failed appcmd
				// delete leaves no log entry.
				process.WaitForExit(15000);  
			}
			catch (Exception e)
			{
				session.Log("Message during CleanupVirtualDirectoriesIIS7 for " + vdirName + ": " + e.ToString());
			}
		}
		
		protected static void EnableASPNETExtensionEx(string aspnetExtName, Session session)
		{
			DirectoryEntry entry = new DirectoryEntry("IIS://localhost/W3SVC/Info");
			// The extension is enabled only when the metabase reports IIS major version 6 or
			// higher; on lower versions nothing happens.
			int majorVersion = (int)entry.InvokeGet("MajorIIsVersionNumber");
			if (majorVersion >= 6)
			{
				DirectoryEntry vDir = new DirectoryEntry("IIS://localhost/W3SVC");
				vDir.Invoke("EnableWebServiceExtension", aspnetExtName);
			}
		}
		
		protected static void EnableHttpCompressionIIS6Ex(Session session)
		{
			// The same list is merged into both the GZIP and the DEFLATE scheme.
			string[] extensionToCompress = new string[] { "js", "css" };

			DirectoryEntry dirEnt = new DirectoryEntry("IIS://localhost/w3svc/Filters/Compression/GZIP");
			AddExtensionsToEntry(dirEnt, extensionToCompress);

			dirEnt = new DirectoryEntry("IIS://localhost/w3svc/Filters/Compression/DEFLATE");
			AddExtensionsToEntry(dirEnt, extensionToCompress);

			DirectoryEntry vdir = new DirectoryEntry("IIS://localhost/w3svc/1/root/AuditTrail");
			PropertyValueCollection p = vdir.Properties["DoStaticCompression"];
			p.Value = true;
			vdir.CommitChanges();

			vdir = new DirectoryEntry("IIS://localhost/w3svc/1/root/AuditTrailConfig");
			p = vdir.Properties["DoStaticCompression"];
			p.Value = true;
			vdir.CommitChanges();

			// Static compression is switched on both in the global Parameters node and in each
			// scheme node.
			DirectoryEntry parentEntry = new DirectoryEntry("IIS://localhost/w3svc/Filters/Compression/Parameters");
			p = parentEntry.Properties["HcDoStaticCompression"];
			p.Value = true;
			parentEntry.CommitChanges();

			DirectoryEntry compEntry = new DirectoryEntry("IIS://localhost/w3svc/Filters/Compression/GZIP");
			p = compEntry.Properties["HcDoStaticCompression"];
			p.Value = true;
			compEntry.CommitChanges();

			compEntry = new DirectoryEntry("IIS://localhost/w3svc/Filters/Compression/DEFLATE");
			p = compEntry.Properties["HcDoStaticCompression"];
			p.Value = true;
			compEntry.CommitChanges();
		}

		private static void AddExtensionsToEntry(DirectoryEntry dirEnt, string[] extensionToCompress)
		{
			PropertyValueCollection p = dirEnt.Properties["HcFileExtensions"];
			// The current values are copied so the code can test membership. Only missing
			// extensions are appended, so repeated runs add no duplicates: with {"htm","js"}
			// present, only "css" is added.
			List<object> exts = new List<object>((object[])p.Value);
			List<object> extensionsToAdd = new List<object>();

			foreach (string ext in extensionToCompress)
			{
				if (!exts.Contains(ext))
				{
					extensionsToAdd.Add(ext);
				}
			}

			if (extensionsToAdd.Count != 0)
			{
				p.AddRange(extensionsToAdd.ToArray());
			}

			// The commit runs even when nothing was added.
			dirEnt.CommitChanges();
		}		
		#endregion
	}
}
