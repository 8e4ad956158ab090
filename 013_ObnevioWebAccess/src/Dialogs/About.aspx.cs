/*
 * Builds an About dialog showing the product version, licensee, server serial number,
 * server-library version and, if found, the mobile component version. OnLoad sets up a single OK
 * button, picks text alignment from the language string table, then fills the serial and mobile
 * literals. The version, organization and library-version values are protected properties. Each
 * lookup catches its own failures and falls back to a hidden control, fixed text or an empty
 * string.
 */
using System;
using System.Data;
using System.Reflection;
using System.Diagnostics;
using System.IO;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs
{
	public class About : DialogPage
	{
		// Controls
        protected string hDirection;
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Literal MobileVersion;
        protected System.Web.UI.WebControls.Literal Serial;
		
        //
		// Event Handlers & Handler Helper Function:
		//

		protected override void OnLoad(EventArgs e)
		{
			// build buttons: no Cancel, OK button
			ShowCancel = false; 
			// These are set before base.OnLoad so the base dialog already has them when its own
			// load runs.
			OKName = StringTable.GetString("OK");
			base.OnLoad(e);

			// determine alignment direction for language
            hDirection = ( StringTable.GetString("_DIRECTION")=="rtl" )? "right" : "left";

            ShowSerial();

            ShowMobile();
		}

        private void ShowMobile()
        {
            string mobItemVersion = GetMobileVersion();
            // An empty result means no mobile component was found, so the literal keeps its markup
            // visibility; otherwise the formatted version is appended to any existing text.
            if (!string.IsNullOrEmpty(mobItemVersion))
            {
                MobileVersion.Visible = true;
                MobileVersion.Text += string.Format(GetString("MOBILE_VERSION"), mobItemVersion);
            }
        }

		protected void ShowSerial()
		{
			try
			{
				// Any failure, such as no logged-in repository or a server object that is not an
				// ILFServer, goes to the catch and hides the serial line.
				Common.Repository info = Common.ConnectionManager.GetConnectionManager(Session).GetLoggedInRepositoryEx();

                // Prompt and serial are HTML-encoded together because a Literal writes its Text
                // into the page as-is.
                Serial.Text = Server.HtmlEncode(GetString("SERIAL_NUMBER_PROMPT") + " " + ((LFSO91Lib.ILFServer)info.Server).Serial);
			}
			catch
			{
                Serial.Visible = false;
			}
		}

		protected string RegisteredOrganization
		{
			get
			{
				try
				{
					return Common.License.GetLicense().RegisteredOrganization;
				}	
				catch (Exception)
				{
					return "UNREGISTERED VERSION";
				}
			}
		}

		protected string Version
		{
			get
			{
				// Get the main version
				Assembly currentAssembly = Assembly.GetExecutingAssembly(); 
				string versionInfo = FileVersionInfo.GetVersionInfo(currentAssembly.Location).FileVersion;

				Common.License license = Common.License.GetLicense();
				
				// Add BETA
				if (license.IsBeta)
				{
					versionInfo += " Beta";
				}
					// Add DEMO
				else if (license.IsDemo)
				{
					versionInfo += " Demo";
				}


                versionInfo += " (Service Pack 2)";
				
				return versionInfo;

			}
		}

		protected string LFSOVersion
		{
			get
			{
				try
				{
					// Get the file location from the registry
					Microsoft.Win32.RegistryKey registryKey;
					// Resolves the ProgID to its CLSID, then reads the CLSID's InProcServer32
					// default value as the server DLL path; a missing key returns null, so the
					// next call throws into the catch.
					registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("LFSO91.Application");
					registryKey = registryKey.OpenSubKey("CLSID");
					string clsid = registryKey.GetValue("").ToString();

					registryKey = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey("CLSID");
					registryKey = registryKey.OpenSubKey(clsid);
					registryKey = registryKey.OpenSubKey("InProcServer32");
					string path = registryKey.GetValue("").ToString();

					// Get the Version info through the path
					return FileVersionInfo.GetVersionInfo(path).FileVersion;
				}
				catch(Exception)
				{
					// Use the Write Time
					Assembly a = Assembly.GetAssembly(typeof(LFSO91Lib.LFApplication));
					// The fallback is the last write time of the assembly holding LFApplication,
					// as a date string rather than a version number.
					string lfso = System.IO.File.GetLastWriteTime(a.Location).ToString();
					return lfso;
				}
			}
		}

        private string GetMobileVersion()
        {
            try
            {
                // This is the DEV mobile-version, it may be in "~/bin/WebAccessMobile.dll"
                string mobAssemblyPath = Server.MapPath("~/bin/WebAccessMobile.dll");
                // A copy in the site's bin folder is checked first and wins over any registered
                // install.
                if (File.Exists(mobAssemblyPath))
                {
                    return FileVersionInfo.GetVersionInfo(mobAssemblyPath).FileVersion;
                }

                // Or it is in the install's InstallPath
                using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Obnevio\Mobile", false))
                {
                    // Each missing key or empty value ends the search with an empty string, which
                    // ShowMobile treats as not installed.
                    if (key == null) return "";
                    string currentVersion = key.GetValue("CurrentVersion", "").ToString();
                    if (currentVersion == "") return "";
                    using (Microsoft.Win32.RegistryKey versionKey = key.OpenSubKey(currentVersion))
                    {
                        if (versionKey == null) return "";
                        string strVal = versionKey.GetValue("InstallPath", "").ToString();
                        if (strVal == "") return "";
                        mobAssemblyPath = Path.Combine(strVal, @"bin/WebAccessMobile.dll");
                        return FileVersionInfo.GetVersionInfo(mobAssemblyPath).FileVersion;
                    }
                }
            }
            catch (Exception)
            {
            }
            return "";
        }
	}
}
