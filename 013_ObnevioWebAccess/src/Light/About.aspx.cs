/*
 * Builds the About page. OnLoad points the return link back at the referring Light page, or at
 * Main.aspx otherwise. It also shows the footer only while the requested or default repository is
 * logged in. Three protected properties are recomputed on every read and supply the text to show:
 * the licensed organization, the product version with a beta or demo suffix, and the version of
 * the registered repository COM server, with a file date used when the registry lookup fails.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using LFSO91Lib;
using Microsoft.Win32;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using System.IO;
using System.Text;
using System.Reflection;
using System.Diagnostics;

namespace Obnevio.WebAccess.Light
{
    public partial class About : WebAccessPage
    {
        protected string OriginURL;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            Uri referrer = Request.UrlReferrer;

            if (referrer != null)
            {
                OriginURL = referrer.ToString();
            }

            // Only a referrer inside the Light pages is reused. A missing referrer leaves
            // OriginURL null, and that case, like any referrer outside Light, links to Main.aspx.
            if (OriginURL != null &&
                OriginURL.Contains("/Light"))
            {
                this.ReturnLink.HRef = OriginURL;
            }
            else
            {
                this.ReturnLink.HRef = "Main.aspx";
            }

            string repositoryName = Request["db"];
            WebAccessSession wxSession = WebAccessSession.GetSessionObject();
            LFDatabase db;

            // With no db parameter the default repository is used, and its name replaces the empty
            // value.
            if (String.IsNullOrEmpty(repositoryName))
            {
                db = wxSession.ConnectionManager.GetDefaultRepository();
                repositoryName = db.Name;
            }
            else
            {
                db = wxSession.ConnectionManager.GetRepositoryByName(repositoryName, false);
            }

            // Any exception from the login check hides the footer instead of failing the page.
            try
            {
                Footer.Visible = ConnectionManager.IsLoggedIn(db);
            }
            catch (Exception)
            {
                Footer.Visible = false;
            }
           
        }

        protected string RegisteredOrganization
        {
            get
            {
                try
                {
                    // If the license can't be read, the fixed text "UNREGISTERED VERSION" is shown
                    // instead.
                    License currentLicense = License.GetLicense();
                    return currentLicense.RegisteredOrganization;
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
                Assembly assembly = Assembly.GetExecutingAssembly();
                string version = FileVersionInfo.GetVersionInfo(assembly.Location).FileVersion;
                // Unlike RegisteredOrganization, a license failure here is not caught. Beta is
                // tested first, so a license flagged as both beta and demo gets only " Beta".
                License currentLicense = License.GetLicense();

                // Check if it's beta
                if (currentLicense.IsBeta)
                {
                    version += " Beta";
                }
                else if (currentLicense.IsDemo)
                {
                    version += " Demo";
                }

                return version;
            }
        }

        protected string LFSOVersion
        {
            get
            {
                try
                {
                    // Follows the registry chain from the ProgID to its CLSID value, then to
                    // CLSID\{id}\InProcServer32, whose default value is the server DLL path, and
                    // reads that file's version. Any missing key returns null, and the resulting
                    // exception lands in the catch below.
                    RegistryKey key = Registry.ClassesRoot.OpenSubKey("LFSO90.Application");
                    key = key.OpenSubKey("CLSID");
                    string id = key.GetValue("").ToString();
                    key = Registry.ClassesRoot.OpenSubKey("CLSID");
                    key = key.OpenSubKey(id);
                    key = key.OpenSubKey("InProcServer32");
                    string file = key.GetValue("").ToString();

                    string version = FileVersionInfo.GetVersionInfo(file).FileVersion;
                    return version;
                }
                catch (Exception)
                {
                    // Fallback: the last-write time of the assembly that defines LFApplication,
                    // formatted by DateTimeUtil, or with the general "G" pattern if that throws.
                    // If both fail, the result is an empty string.
                    Assembly asm = Assembly.GetAssembly(typeof(LFApplication));
                    string date = "";

                    try
                    {
                        date = DateTimeUtil.GetString(System.IO.File.GetLastWriteTime(asm.Location));
                    }
                    catch (Exception)
                    {
                        try
                        {
                            date = System.IO.File.GetLastWriteTime(asm.Location).ToString("G");
                        }
                        catch (Exception)
                        {
                        }
                    }
                    return date;
                }
            }
        }
    }
}
