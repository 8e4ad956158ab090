using System;
using System.Collections.Generic;
using System.Web;
using RepAccessInterface;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using LfAuthenticationLib;

namespace WebAdmin.QuickRetrieval
{
	/// <summary>
	/// Builds folder tree nodes for browsing server drives and folders (under impersonation) and
	/// repository folders (through the cached connection).
	/// </summary>
	public class ServerFolderService:QuickRetrievalType
	{
		#region Constructors and Destructor
		public ServerFolderService()
			: base()
		{ }

		public ServerFolderService(HttpContext c)
		{
			Context = c;
		}

		#endregion

		#region Private Methods

		IRepositoryInfo GetRepositoryInfo(string serverName, string repoName)
		{ 
			IRepositoryConnection repoConn=ConnectionCache.GetCurrent(Context.Session).GetConnection(serverName,repoName,Context.Session);
			return repoConn.RepositoryInfo();
		}

		#endregion

		/// <summary>
		/// returns the server's drives
		/// </summary>
		/// <param name="serverName"></param>
		/// <returns></returns>
		public FolderNode[] GetSeverDrives(string serverName)
		{
			// Drive lookups run as the user from the serialized connection; the context is
			// disposed once the lookup finishes, whether or not it succeeds.
			String[] drives;
			//Impersonate
			ImpersonationContext context=WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
			List<FolderNode> jrNodes = new List<FolderNode>();
			try
			{
			ServerHandler handler =new ServerHandler(serverName);
			drives=handler.GetDrives();
			foreach (string d in drives)
			{
				FolderNode jrNode = new FolderNode();
				// For a drive the name doubles as the path, so child paths are built by appending
				// to it.
				jrNode.path= jrNode.name = d;
				jrNode.type = "drive";
				jrNodes.Add(jrNode);
			}

			}
			finally
			{
				//undo the impersonation
				if (context!=null)
				{
					context.Dispose();
				}
			}

			//return node collection
			return jrNodes.ToArray();
			
		}
		/// <summary>
		/// returns the Repo's drives
		/// </summary>
		/// <param name="serverName"></param>
		/// <param name="repoName"></param>
		/// <returns></returns>
		public FolderNode[] GetReposDrives(string serverName, string repoName)
		{
			string[] drives = GetRepositoryInfo(serverName, repoName).GetDrives();
			List<FolderNode> jrNodes = new List<FolderNode>();
			foreach (string d in drives)
			{
				FolderNode jrNode = new FolderNode();
				jrNode.path= jrNode.name = d;
				jrNode.type = "drive";
				jrNodes.Add(jrNode);
			}
			return jrNodes.ToArray();
		}
		/// <summary>
		/// returns the list of the given path's items(including the 'base' path)
		/// </summary>
		/// <param name="serverName"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public FolderNode[] GetDirectories(string serverName,string path)
		{
			String[] dires;
			//Impersonate
			ImpersonationContext context=WindowsAuthentication.GetWindowsContextFromSerializedConnection(Context);
			List<FolderNode> jrNodes = new List<FolderNode>();
			try
			{
			ServerHandler handler = new ServerHandler(serverName);
			dires = handler.GetDirectories(path);

			foreach (string d in dires)
			{
				FolderNode jrNode = new FolderNode();
				// The path is expected to end with a backslash; each child path gets one appended
				// so it can be passed back in. Example: "C:\" plus "Data" gives "C:\Data\".
				jrNode.path = path + d + "\\";
				jrNode.name = d;
				jrNode.type = "folder";
				jrNodes.Add(jrNode);
			}
			}
			finally
			{
				//undo the impersonation
				if (context!=null)
				{
					context.Dispose();
				}
			}
			return jrNodes.ToArray();
		}
		/// <summary>
		/// returns folders and volmues from a repo given path
		/// </summary>
		/// <param name="serverName"></param>
		/// <param name="repoName"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public FolderNode[] GetRepositoryList(string serverName, string repoName, string path)
		{
			string[] reposlist;
			// An empty path means the root: a single empty entry yields one "drive" node named
			// after the repository, with path "\".
			if (string.IsNullOrEmpty(path))
			{
				reposlist = new string[] { "" };   
			}
			else
			{
                reposlist = GetRepositoryInfo(serverName, repoName).GetReposListDirectories(path);
			}
			List<FolderNode> jrNodes = new List<FolderNode>();
			string nodeType = string.IsNullOrEmpty(path) ? "drive" : "folder";
			// A null listing from the repository gives an empty result rather than an error.
			if (reposlist != null)
			{
				foreach (string d in reposlist)
				{
					FolderNode jrNode = new FolderNode();
					jrNode.path = path + d + "\\";
					jrNode.name = string.IsNullOrEmpty(path) ? repoName : d;
					jrNode.type = nodeType;
					jrNodes.Add(jrNode);
				}
			}
			return jrNodes.ToArray();
		}

        /// <summary>
        /// returns folders only from a repo given path
        /// </summary>
        /// <param name="serverName"></param>
        /// <param name="repoName"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public FolderNode[] GetReposListDirectories(string serverName, string repoName, string path)
        {
            string[] reposlist;
            if (string.IsNullOrEmpty(path))
            {
                reposlist = new string[] { "" };
            }
            else
            {
                reposlist = GetRepositoryInfo(serverName, repoName).GetReposListDirectories(path);
            }
            List<FolderNode> jrNodes = new List<FolderNode>();
            string nodeType = string.IsNullOrEmpty(path) ? "drive" : "folder";
            if (reposlist != null)
            {
                foreach (string d in reposlist)
                {
                    FolderNode jrNode = new FolderNode();
                    jrNode.path = path + d + "\\";
                    jrNode.name = string.IsNullOrEmpty(path) ? repoName : d;
                    jrNode.type = nodeType;
                    jrNodes.Add(jrNode);
                }
            }
            return jrNodes.ToArray();
        }

		/// <summary>
		/// returns folders and volmues from a repo given path
		/// </summary>
		/// <param name="serverName"></param>
		/// <param name="repoName"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public FolderNode[] GetReposDirectories(string serverName, string repoName, string path)
		{
			string[] reposlist;
			if (string.IsNullOrEmpty(path))
			{
				reposlist = new string[] { "" };   
			}
			else
			{
                reposlist = GetRepositoryInfo(serverName, repoName).GetDirectories(path);
			}
			List<FolderNode> jrNodes = new List<FolderNode>();
			string nodeType = string.IsNullOrEmpty(path) ? "drive" : "folder";
			if (reposlist != null)
			{
				foreach (string d in reposlist)
				{
					FolderNode jrNode = new FolderNode();
					jrNode.path = path + d + "\\";
					jrNode.name = string.IsNullOrEmpty(path) ? repoName : d;
					jrNode.type = nodeType;
					jrNodes.Add(jrNode);
				}
			}
			return jrNodes.ToArray();
		}
	}
}
