using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;


namespace WACManagedCA
{
    public class CustomActions
    {

        /// <summary>
        /// Only the first value of a multi-valued property is returned. The result is null when the
        /// property is absent.
        /// </summary>
        public static object GetObjectProperty( DirectoryEntry entry, string name )
        {
            if (entry.Properties.Contains(name))
            {
                return entry.Properties[name][0];
            }

            return null;
        }



        /// <summary>
        /// If the Enable32bitAppOnWin64 property exists and is true, return true, otherwise return false
        /// </summary>
        public static bool IIS32Enabled()
        {
            bool enabled = false;
            DirectoryEntry entry = new System.DirectoryServices.DirectoryEntry("IIS://LocalHost/W3SVC/AppPools");
            object value = GetObjectProperty( entry, "Enable32bitAppOnWin64");

            // An absent property counts as 64-bit mode. A non-bool value makes the cast throw.
            if( value != null )
            {
                enabled = (bool)value;
            }
            return enabled;
        }


        /// <summary>
        /// Enable the installed ASPNet Extension
        /// </summary>
        [CustomAction]
        public static ActionResult EnableASPNETExtension(Session session)
        {
            session.Log("Enter EnableASPNETExtension");
            // This action reads its input from CustomActionData, which is the only property a
            // deferred custom action can see.
            string aspnetExtName = session["CustomActionData"]; 
            session.Log(string.Format("{0}:{1}", "ASPNET Extension Name", aspnetExtName));
            EnableASPNETExtensionEx(aspnetExtName, session);

            session.Log(string.Format("Finished EnableASPNETExtension"));
            // Return ERROR_SUCCESS = 0
            return ActionResult.Success;
        }

        static protected int GetIisVersion(Session session)
        {
            //Get the IIS major version using the directory entry
            try
            {
                DirectoryEntry metabaseRootEntry = new DirectoryEntry("IIS://localhost/W3SVC/Info");
                return (int)metabaseRootEntry.InvokeGet("MajorIIsVersionNumber");
            }
            catch (Exception)
            {
                //that sometimes doesn't work, so try finding the version from the registry directly
            }

            try
            {
                int iisMajorVersion;
                int iisMinorVersion;

                using (RegistryKey inetstpKey =
                Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\InetStp", false))
                {
                    if (inetstpKey != null)
                    {
                        iisMajorVersion = (int)inetstpKey.GetValue("MajorVersion", -1);

                        iisMinorVersion = (int)inetstpKey.GetValue("MinorVersion", -1);

                        // Both registry values must be present, although only the major version is
                        // returned.
                        if (iisMajorVersion != -1 && iisMinorVersion != -1)
                        {
                            return iisMajorVersion; // We just need to return major version
                        }
                    }
                }
            }
            catch (Exception)
            {
                //nothing we can do here if this fails, just go to the end and return 0
            }


            session.Log("Cann't get the right version of current installed IIS.");
            //-----------------------------------------------------------------------------
            // Return Value
            //-----------------------------------------------------------------------------
            return 0;
        }


        /// <summary>
        /// Enable the installed ASPNet Extension given its name
        /// </summary>
        static protected void EnableASPNETExtensionEx(string aspnetExtName, Session session)
        {
            // Check if IIS version is greater or equals than 6.0
            if (GetIisVersion(session) >= 6)
            {
                //------------------------------------------------------------------------
                // Enable ASP.NET v4.0 IIS Extension
                //------------------------------------------------------------------------
                DirectoryEntry rootEntry = new DirectoryEntry( "IIS://localhost/W3SVC");
                // The extension name depends on whether the application pools run 32-bit on a
                // 64-bit system.
                string extName = IIS32Enabled() ? "ASP.NET v4.0.30319 (32-bit)" : "ASP.NET v4.0.30319";
                session.Log(string.Format("ASP.NET Extension is {0}", extName));

                rootEntry.Invoke("EnableWebServiceExtension", extName);
            }
        }

        /// <summary>
        /// Enable http compression for IIS6
        /// </summary>
        [CustomAction]
        public static ActionResult EnableHttpCompressionIIS6(Session session)
        {
            session.Log("Enter EnableHttpCompressionIIS6");
            // Start enable http compression for IIS6
            // -----------------------------
            EnableHttpCompressionIIS6Ex(session);
            // -----------------------------
            // End enable http compression for IIS6

            session.Log(string.Format("Finished EnableHttpCompressionIIS6"));
            // Return ERROR_SUCCESS = 0
            return ActionResult.Success;
        }

        // Add the list of entensions to the DirectoryEntry extension list
        static private void AddExtensionsToEntry(DirectoryEntry dirEnt, string[] extensionToCompress)
        {
            PropertyValueCollection HcFileExtensions = dirEnt.Properties["HcFileExtensions"];
            // The cast assumes the metabase returns the list as an object array. Existing entries
            // are kept, and only new ones are appended after them.
            List<object> objKeepExtensions = new List<object>((object[])HcFileExtensions.Value);

            List<object> objToAddExtensions = new List<object>();
            // Each requested extension is checked only against the stored list, not against the
            // others in this array. For example, stored {"htm","js"} plus {"js","css"} appends
            // only "css".
            foreach (string extToAdd in extensionToCompress)
            {
                if (!objKeepExtensions.Contains(extToAdd))
                {
                    objToAddExtensions.Add(extToAdd);
                }
            }

            if (objToAddExtensions.Count != 0)
            {
                HcFileExtensions.AddRange(objToAddExtensions.ToArray());
            }

            // This commits even when nothing was appended, so a rerun leaves the list unchanged.
            dirEnt.CommitChanges();
        }

        /// <summary>
        /// Add some file extensions into the compressed extension list and enable the static compress.
        /// </summary>
        static protected void EnableHttpCompressionIIS6Ex(Session session)
        {
            // The same list feeds both the GZIP and the DEFLATE schemes, so a file served with
            // either encoding is compressed.
            string[] extensionToCompress = new[] { "js", "css" };

            //-----------------------------------------------------------------------------
            // Add extensions to the GZip compression scheme
            //-----------------------------------------------------------------------------
            DirectoryEntry compression = new DirectoryEntry(@"IIS://localhost/w3svc/Filters/Compression/GZIP");
            AddExtensionsToEntry(compression, extensionToCompress);

            //-----------------------------------------------------------------------------
            // Add extensions to the Deflate compression scheme
            //-----------------------------------------------------------------------------
            compression = new DirectoryEntry(@"IIS://localhost/w3svc/Filters/Compression/DEFLATE");
            AddExtensionsToEntry(compression, extensionToCompress);

            //-----------------------------------------------------------------------------
            //	Enable static compression
            //-----------------------------------------------------------------------------
            compression = new DirectoryEntry(@"IIS://localhost/w3svc/1/root/Obnevio8");
            PropertyValueCollection DoStaticCompression = compression.Properties["DoStaticCompression"];
            DoStaticCompression.Value = true;
            compression.CommitChanges();

            // The global parameter and the per-scheme flags below are set in addition to the
            // application-level flag. Each CommitChanges writes at once, so if a later step
            // throws, the earlier changes stay applied.
            compression = new DirectoryEntry(@"IIS://localhost/w3svc/Filters/Compression/Parameters");
            DoStaticCompression = compression.Properties["HcDoStaticCompression"];
            DoStaticCompression.Value = true;
            compression.CommitChanges();

            compression = new DirectoryEntry(@"IIS://localhost/w3svc/Filters/Compression/GZIP");
            DoStaticCompression = compression.Properties["HcDoStaticCompression"];
            DoStaticCompression.Value = true;
            compression.CommitChanges();

            compression = new DirectoryEntry(@"IIS://localhost/w3svc/Filters/Compression/DEFLATE");
            DoStaticCompression = compression.Properties["HcDoStaticCompression"];
            DoStaticCompression.Value = true;
            compression.CommitChanges();
        }

        /// <summary>
        /// Set the WebSite Description property.
        /// </summary>
        [CustomAction]
        public static ActionResult SetWebSiteDescProp(Session session)
        {
            session.Log("Enter SetWebSiteDescProp");
            try
            {
                
                // A name already supplied, such as on the command line, is kept and never
                // overwritten.
                if (String.IsNullOrEmpty(session["DEFAULTWEBSITENAME"]))
                {
                    session["DEFAULTWEBSITENAME"] = GetWebSiteDescription();
                }

                session.Log(session["DEFAULTWEBSITENAME"]);
            }
            catch (Exception exception)
            {
                session.Log(exception.Message);
            }
            return ActionResult.Success;
        }

        /// <summary>
        /// Retrieve the current website name
        /// </summary>
        private static string GetWebSiteDescription()
        {
            // Check if WebAdmin is installed
            try
            {
                using (RegistryKey webAdminKey = Registry.LocalMachine.OpenSubKey(@"Software\Obnevio\WebAdmin"))
                {
                    if (webAdminKey != null)
                    {
                        // A missing value falls back to an empty string, which leads to the
                        // default name below.
                        string webSiteDesc = webAdminKey.GetValue("WebSiteName", "").ToString();
                        if (!String.IsNullOrEmpty(webSiteDesc))
                        {
                            // If not empty just return the value. 
                            return webSiteDesc;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return "Default Web Site";
        }

    }
}
