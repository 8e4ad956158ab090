/*
 * Windows Installer custom actions that set up an IIS 6 site through the ADSI metabase provider
 * and grant a user Modify rights on a folder. SetDU turns the LOGIN_USERNAME property into a SID
 * string and stores it in SET_PERMS_SID. SetPerm reads that property back together with
 * SET_PERMS_FOLDER, so SetDU must run first in the same session. The permission and compression
 * helpers catch and log their own exceptions. The two IIS helpers without a try block let
 * exceptions escape, so their actions return Success only when nothing throws.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Security.AccessControl;
using Microsoft.Deployment.WindowsInstaller;
using System.DirectoryServices;
using System.Collections.Generic;

namespace WAManagedCA
{
    public class CustomActions
    {
        [CustomAction]
        public static ActionResult EnableASPNETExtensionIIS6(Session session)
        {
            session.Log("Enter EnableASPNETExtensionIIS6");
            // Deferred custom actions can read only CustomActionData, so the extension name has to
            // be passed in through it.
            var aspnetExtName = session["CustomActionData"];
            session.Log(string.Format("{0}:{1}", "ASPNET Extension Name", aspnetExtName));
            EnableASPNETExtensionIIS6Ex(aspnetExtName, session);
            session.Log(string.Format("Finished EnableASPNETExtensionIIS6"));
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult RegisterXMLScriptMap(Session session)
        {
            session.Log("Enter RegisterXMLScriptMap");
            RegisterXMLScriptMapEx(session);
            session.Log(string.Format("Finished RegisterXMLScriptMap"));
            return ActionResult.Success;
        }

        protected static void EnableASPNETExtensionIIS6Ex(string aspnetExtName, Session session)
        {
            DirectoryEntry info = new DirectoryEntry("IIS://localhost/W3SVC/Info");
            // The version is read first so that the extension call is made only on IIS 6; on any
            // other major version this method does nothing.
            int majorVersion = (int)info.InvokeGet("MajorIIsVersionNumber");

            if (majorVersion == 6)
            {
                DirectoryEntry DE = new DirectoryEntry("IIS://localhost/W3SVC");
                // Invokes the ADSI method EnableWebServiceExtension on the W3SVC node, using the
                // name taken from CustomActionData.
                DE.Invoke("EnableWebServiceExtension", aspnetExtName);
            }
        }
        protected static void RegisterXMLScriptMapEx(Session session)
        {
            // Both the site number and the virtual directory path are fixed here, so another site
            // or directory needs a code change.
            DirectoryEntry dirEnt = new DirectoryEntry("IIS://localhost/W3SVC/1/ROOT/Obnevio");
            PropertyValueCollection coll = dirEnt.Properties["ScriptMaps"];
            String net4Ver = "4.0.30319";
            // The entry is built as extension, handler DLL path and flags; for example, it yields
            // ".xml,C:\WINDOWS\Microsoft.NET\Framework\v4.0.30319\aspnet_isapi.dll,1".
            string res = String.Format(".{0},C:\\WINDOWS\\Microsoft.NET\\Framework\\v{1}\\aspnet_isapi.dll,1", "xml", net4Ver);
            // Appends without first checking for an existing .xml entry, unlike
            // AddExtensionsToEntry, so each run adds another copy.
            coll.AddRange(new Object[] { res });
            // Changes to Properties stay in the local cache until CommitChanges writes them to the
            // metabase.
            dirEnt.CommitChanges();
        }

        [CustomAction]
        public static ActionResult SetDU(Session session)
        {
            session.Log("Begin SetDU");
            //Permission Granting
            SetUserDomain_Perms(session);
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult SetPerm(Session session)
        {
            // do the permission set
            SetFolderPermissionsEx(session);
            return ActionResult.Success;
        }

        // do perm setting
        private static void SetUserDomain_Perms(Session session)
        {
            session.Log("Enter SetUserDomain_Perms");

            try
            {
                // Read from the installer session; the rest of this method depends on this value
                // being set before the action runs.
                var inUser = session["LOGIN_USERNAME"];

                session.Log("LOGIN_USERNAME:{0}", inUser);
                if (!string.IsNullOrEmpty(inUser))
                {
                    NTAccount account = new NTAccount(inUser);
                    // Translate throws when the account can't be resolved; the catch below logs it
                    // and leaves SET_PERMS_SID untouched.
                    SecurityIdentifier sid = (SecurityIdentifier)account.Translate(typeof(SecurityIdentifier));
                    string outSid = sid.ToString();
                    // Stores the SID in string form (for example "S-1-5-21-…") so that
                    // SetFolderPermissionsEx can rebuild it in a later action.
                    session["SET_PERMS_SID"] = outSid;

                    session.Log("SET_PERMS_SID:{0}", outSid);
                }
                else
                {
                    session.Log("SetUserDomain_Perms unable to find username");
                    // An empty SID makes SetFolderPermissionsEx take its "arguments are empty"
                    // branch and change nothing.
                    session["SET_PERMS_SID"] = "";
                }
            }
            catch (Exception e)
            {
                session.Log("SetUserDomain_Perms failed: {0}", e.Message);
                session.Log(e.StackTrace);
            }
            session.Log("Exit SetUserDomain_Perms");
        }

        private static void SetFolderPermissionsEx(Session session)
        {
            // Perm based on value passed from the UI
            try
            {
                session.Log("Enter SetFolderPermissionsEx");
                // Quotes are trimmed because the values may arrive wrapped in double quotes, which
                // Directory APIs and the SecurityIdentifier constructor would reject.
                string folder = session["SET_PERMS_FOLDER"].Trim('\"');
                string sid = session["SET_PERMS_SID"].Trim('\"');
                session.Log("folder:{0}", folder);
                session.Log("sid:{0}", sid);
                // Both values are required; if either is empty, nothing is changed and only a log
                // line is written.
                if (!string.IsNullOrEmpty(folder) && !string.IsNullOrEmpty(sid))
                {
                    session.Log("Has Folder + SID");

                    // Throws on a malformed SID string; the outer catch logs this and no ACL is
                    // changed.
                    SecurityIdentifier securityId = new SecurityIdentifier(sid);
                    session.Log("Got SecurityIdentifier");
                    // The rule grants Modify plus DeleteSubdirectoriesAndFiles with container and
                    // object inheritance, so subfolders and files created later inherit it.
                    DirectorySecurity OSecure = Directory.GetAccessControl(folder);
                    session.Log("Got DirectorySecurity");
                    // Add the FileSystemAccessRule to the security settings. 
                    OSecure.AddAccessRule(new FileSystemAccessRule(securityId,
                        FileSystemRights.Modify |
                        FileSystemRights.DeleteSubdirectoriesAndFiles,
                        InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                        PropagationFlags.None, AccessControlType.Allow));
                    session.Log("Added Access Rule");
                    // Set the new access settings.
                    Directory.SetAccessControl(folder, OSecure);
                    session.Log("Set Access Control");

                    // Only the immediate subfolders are walked, because GetDirectories is not
                    // recursive; deeper levels rely on the inherited rule.
                    DirectoryInfo diFolder = new DirectoryInfo(folder);

                    // Loop thru the Sub Folders
                    foreach (DirectoryInfo diSubFolder in diFolder.GetDirectories())
                    {
                        // add the rule
                        DirectorySecurity subSecure = Directory.GetAccessControl(diSubFolder.FullName);
                        // An explicit copy of the same rule is added to each immediate subfolder,
                        // so it applies even where that subfolder's inherited ACL doesn't carry
                        // it.
                        subSecure.AddAccessRule(new FileSystemAccessRule(securityId,
                            FileSystemRights.Modify |
                            FileSystemRights.DeleteSubdirectoriesAndFiles,
                            InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                            PropagationFlags.None, AccessControlType.Allow));
                        Directory.SetAccessControl(diSubFolder.FullName, subSecure);
                    }
                }
                else
                {
                    session.Log("some of the arguments are empty");
                }
            }
            catch (Exception e)
            {
                session.Log("SetFolderPermissionsEx failed: {0}", e.Message);
                session.Log(e.StackTrace);
            }
            session.Log("Exit SetFolderPermissionsEx");
        }

        [CustomAction]
        public static ActionResult EnableHttpCompressionIIS6(Session session)
        {
            session.Log("Enter EnableHttpCompressionIIS6");
            EnableHttpCompressionIIS6Ex(session);
            session.Log(string.Format("Finished EnableHttpCompressionIIS6"));
            return ActionResult.Success;
        }

        protected static void EnableHttpCompressionIIS6Ex(Session session)
        {
            // Each step commits on its own, so a failure partway leaves the earlier metabase
            // changes in place.
            try
            {
                // Define the file extensions we want added
                string[] extensionToCompress = { "js", "css" };

                //GZIP Filters
                DirectoryEntry dirEnt = new DirectoryEntry("IIS://localhost/w3svc/Filters/Compression/GZIP");
                // Merges js and css into the GZIP filter's list; the same list is then applied to
                // DEFLATE.
                AddExtensionsToEntry(dirEnt, extensionToCompress);

                //Deflate Filters
                dirEnt = new DirectoryEntry("IIS://localhost/w3svc/Filters/Compression/DEFLATE");
                AddExtensionsToEntry(dirEnt, extensionToCompress);

                // Enable static compression for the virtual directory
                DirectoryEntry dirEnt2 = new DirectoryEntry("IIS://localhost/w3svc/1/root/Obnevio");
                // Turns on static compression for the virtual directory itself; the filter-level
                // flags below are set separately.
                PropertyValueCollection coll = dirEnt2.Properties["DoStaticCompression"];
                coll.Value = true;
                dirEnt2.CommitChanges();

                // Enable static compression for the filters
                DirectoryEntry dirCompressionParams = new DirectoryEntry("IIS://localhost/w3svc/Filters/Compression/Parameters");
                // The same HcDoStaticCompression flag is set on Parameters, GZIP and DEFLATE, each
                // with its own commit.
                PropertyValueCollection collParams = dirCompressionParams.Properties["HcDoStaticCompression"];
                collParams.Value = true;
                dirCompressionParams.CommitChanges();

                DirectoryEntry dirEntGzip = new DirectoryEntry("IIS://localhost/w3svc/Filters/Compression/GZIP");
                PropertyValueCollection collGzip = dirEntGzip.Properties["HcDoStaticCompression"];
                collGzip.Value = true;
                dirEntGzip.CommitChanges();

                DirectoryEntry dirEntDeflate = new DirectoryEntry("IIS://localhost/w3svc/Filters/Compression/DEFLATE");
                PropertyValueCollection collDeflate = dirEntDeflate.Properties["HcDoStaticCompression"];
                collDeflate.Value = true;
                dirEntDeflate.CommitChanges();

            }
            catch (Exception)
            {
                // Only a fixed message is logged; the exception details are discarded and the
                // action still returns Success.
                session.Log("EnableHttpCompressionIIS6Ex Failed");
            }
        }

        private static void AddExtensionsToEntry(DirectoryEntry dirEnt, string[] extensionToCompress)
        {
            PropertyValueCollection fileExtensions = dirEnt.Properties["HcFileExtensions"];
            // The current values are copied into a list so that each candidate extension can be
            // checked for membership.
            List<object> currentExtensionsList = new List<object>((object[])fileExtensions.Value);
            List<object> objectsToAdd = new List<object>();

            foreach (string extension in extensionToCompress)
            {
                // Strings compare by value here; for example, with existing {"htm","js"}, only
                // "css" is queued to be added.
                if (!currentExtensionsList.Contains(extension))
                {
                    objectsToAdd.Add(extension);
                }
            }

            // AddRange is skipped when nothing is new, so repeated runs add no duplicates; the
            // commit below still runs either way.
            if (objectsToAdd.Count != 0)
            {
                fileExtensions.AddRange(objectsToAdd.ToArray());
            }

            dirEnt.CommitChanges();
        }
    }
}
