using System;
using System.IO;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using Xunit;
using WACManagedCA;

namespace Installers.Tests
{
    /// <summary>
    /// These actions read the registry: Mono keeps it under MONO_REGISTRY_PATH, set here to an empty
    /// folder beside the tests before the first use in this process.
    /// </summary>
    public class WACManagedCATests
    {
        static WACManagedCATests()
        {
            // The folder is deleted first so every run starts with no keys; the first case of the
            // version test relies on that.
            string registry = Path.Combine(Path.GetDirectoryName(typeof(WACManagedCATests).Assembly.Location), "registry");
            if (Directory.Exists(registry))
            {
                Directory.Delete(registry, true);
            }
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
        }

        [Fact]
        public void EnableASPNETExtensionTakesTheIisVersionFromTheRegistry()
        {
            Session session = new Session();
            session["CustomActionData"] = "ASP.NET v4.0.30319";

            // Neither the metabase nor the registry tell the version: nothing is enabled.
            Assert.Equal(ActionResult.Success, CustomActions.EnableASPNETExtension(session));
            Assert.Equal(new[] { "Enter EnableASPNETExtension", "ASPNET Extension Name:ASP.NET v4.0.30319",
                                 "Cann't get the right version of current installed IIS.", "Finished EnableASPNETExtension" }, session.LogLines);

            // IIS 7 in the registry: the action goes on to the metabase, which is not here.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Microsoft\InetStp"))
            {
                key.SetValue("MajorVersion", 7);
                key.SetValue("MinorVersion", 5);
            }
            try
            {
                session = new Session();
                Assert.ThrowsAny<Exception>(() => CustomActions.EnableASPNETExtension(session));
                Assert.DoesNotContain("Cann't get the right version of current installed IIS.", session.LogLines);
            }
            finally
            {
                // Removed in finally so that a failed assertion does not leave IIS 7 in the
                // registry for later tests in this process.
                Registry.LocalMachine.DeleteSubKeyTree(@"Software\Microsoft\InetStp");
            }
        }

        [Fact]
        public void EnableHttpCompressionIIS6StopsAtTheMetabaseAndFails()
        {
            Session session = new Session();

            Assert.ThrowsAny<Exception>(() => CustomActions.EnableHttpCompressionIIS6(session));
            Assert.Equal(new[] { "Enter EnableHttpCompressionIIS6" }, session.LogLines);
        }

        [Fact]
        public void SetWebSiteDescPropKeepsAGivenNameElseReadsWebAdminsElseTheDefault()
        {
            // The order is: a name already in DEFAULTWEBSITENAME, then a non-empty WebSiteName
            // from the registry, then "Default Web Site".
            Session session = new Session();
            Assert.Equal(ActionResult.Success, CustomActions.SetWebSiteDescProp(session));
            Assert.Equal("Default Web Site", session["DEFAULTWEBSITENAME"]);
            Assert.Equal(new[] { "Enter SetWebSiteDescProp", "Default Web Site" }, session.LogLines);

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\Obnevio\WebAdmin"))
            {
                // An empty WebSiteName counts as no value and falls through to the default.
                key.SetValue("WebSiteName", "");
                session = new Session();
                CustomActions.SetWebSiteDescProp(session);
                Assert.Equal("Default Web Site", session["DEFAULTWEBSITENAME"]);

                key.SetValue("WebSiteName", "Intranet");
                session = new Session();
                CustomActions.SetWebSiteDescProp(session);
                Assert.Equal("Intranet", session["DEFAULTWEBSITENAME"]);
            }

            // The key still holds "Intranet" here, because the using only closes it, so this case
            // shows that a given name wins over the registry.
            session = new Session();
            session["DEFAULTWEBSITENAME"] = "Given Site";
            CustomActions.SetWebSiteDescProp(session);
            Assert.Equal("Given Site", session["DEFAULTWEBSITENAME"]);
            // Only the given name is logged; nothing shows a registry read.
            Assert.Equal(new[] { "Enter SetWebSiteDescProp", "Given Site" }, session.LogLines);
        }
    }
}
