using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Obnevio.WebAccess.Resources;
using Xunit;
using static WebAccess.Tests.SiteJobs.LightSteps;

namespace WebAccess.Tests.SiteJobs {
    /// <summary>The full client's settings dialog and its resetting dialog, and the Light regional settings.</summary>
    [Collection("Web Access site")]
    public class SettingsTests {
        readonly SiteHost m_host;

        public SettingsTests(WebSite site) { m_host = site.Host; }

        [Fact]
        public void TheSettingsDialogShowsTheAccountAndResettingAsksFirst() {
            m_host.LogIn("jdoe", "jdoe");
            Reply settings = m_host.Page("Dialogs/Settings.aspx", "db=Repository&folid=1", null);
            Assert.Equal(200, settings.Status);
            Assert.Contains("<div id=\"ChangePasswordSection_AccountInfo\">" + string.Format(StringTable.GetString("LOGGED_IN_AS_FORMATTER"), "jdoe") + "</div>", settings.Body);
            Assert.Contains(">" + StringTable.GetString("RESETTING_TO_DEFAULT") + "</button>", settings.Body);
            // the dialog opens for a folder
            Assert.Contains("System.ArgumentNullException", m_host.Page("Dialogs/Settings.aspx", "db=Repository", null).Body);

            Reply resetting = m_host.Page("Dialogs/ResettingDialog.aspx", "RepositoryName=Repository", null);
            Assert.Contains("<div>" + StringTable.GetString("RESETTING_CONFIRMATION_DESCRIPTION") + "</div>", resetting.Body);
        }

        /// <summary>Each list of the page: its name and the values of its choices.</summary>
        static List<string> Choices(Reply page) {
            return Regex.Matches(page.Body, "<select name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline).Cast<Match>()
                .Select(list => list.Groups[1].Value + ": " + string.Join(",", Regex.Matches(list.Groups[2].Value, "<option[^>]* value=\"([^\"]*)\"").Cast<Match>().Select(choice => choice.Groups[1].Value)))
                .ToList();
        }

        [Fact]
        public void TheSettingsDialogPostedBackKeepsWhatTheUserChanged() {
            m_host.LogIn("jdoe", "jdoe");
            Reply settings = m_host.Page("Dialogs/Settings.aspx", "db=Repository&folid=1", null);
            Assert.Contains("<input id=\"LayoutSection_ShowFields\" type=\"checkbox\" name=\"LayoutSection$ShowFields\" checked=\"checked\" />", settings.Body);
            Dictionary<string, string> form = settings.Form();
            form.Remove("LayoutSection$ShowFields");
            form["AutoSigningSection$tbSigningComment"] = "Approved";

            Reply posted = m_host.Page("Dialogs/Settings.aspx", "db=Repository&folid=1", form);
            Assert.Equal(200, posted.Status);
            Assert.Contains("<input id=\"LayoutSection_ShowFields\" type=\"checkbox\" name=\"LayoutSection$ShowFields\" />", posted.Body);
            Assert.Contains("value=\"Approved\" name=\"AutoSigningSection$tbSigningComment\"", posted.Body);
            Assert.Equal(Choices(settings), Choices(posted));
        }

        /// <summary>Sets one of the user's settings as the Office plug-in does.</summary>
        void SaveSetting(string key, string value) {
            Reply reply = OfficePluginTests.Soap(m_host, "SaveSetting", "<repositoryName>Repository</repositoryName><key>" + key + "</key><v>" + System.Security.SecurityElement.Escape(value) + "</v>");
            Assert.Contains("<Success>true</Success>", reply.Body);
        }

        [Fact]
        public void LightSearchSettingsKeepTheCustomQuickSearchTheUserChecked() {
            m_host.LogIn("viewer", "viewer");
            SaveSetting("[SEARCH]CustomQuickSearches", "<Items><Item Name=\"By author\" Data=\"\" /><Item Name=\"By title\" Data=\"\" /><Item Name=\"By date\" Data=\"\" /></Items>");
            try {
                Reply page = m_host.Page("Light/SearchSettings.aspx", "db=Repository", null);
                string box = "<input id=\"[^\"]*\" type=\"checkbox\" name=\"([^\"]*)\"( checked=\"checked\")? /><label for=\"[^\"]*\">";
                Dictionary<string, string> form = page.Form();
                foreach (Match quick in Regex.Matches(page.Body, box + "By")) form.Remove(quick.Groups[1].Value);
                form[Regex.Match(page.Body, box + "By title").Groups[1].Value] = "on";
                form["SaveChangesButton"] = "Save changes";
                m_host.Page("Light/SearchSettings.aspx", "db=Repository", form);

                Assert.Equal(new[] { "By author:", "By title: checked", "By date:" }, Regex.Matches(m_host.Page("Light/SearchSettings.aspx", "db=Repository", null).Body, box + "(By [a-z]+)<")
                    .Cast<Match>().Select(m => m.Groups[3].Value + ":" + (m.Groups[2].Success ? " checked" : "")));
            } finally {
                SaveSetting("[SEARCH]CustomQuickSearches", "");
            }
        }

        [Fact]
        public void RegionalSettingsOfferTheTimeZonesAndKeepTheChosenOne() {
            m_host.LogIn("admin", "admin");
            Reply regional = m_host.Page("Light/RegionalSettings.aspx", "db=Repository", null);
            Assert.True(Regex.Matches(regional.Body, "<option value=\"[A-Za-z_]+/[A-Za-z_/-]+\">").Count > 300);
            Assert.Contains("<option selected=\"selected\" value=\"\">" + string.Format(StringTable.GetString("AUTO_DETECT_FORMATTER"), System.TimeZoneInfo.Local.Id) + "</option>", regional.Body);

            m_host.Post(regional, Fields("TimeZoneList", "Asia/Kolkata", "SaveChangesButton", "Save changes"));
            Assert.Contains("<option selected=\"selected\" value=\"Asia/Kolkata\">(UTC+05:30) Asia/Kolkata</option>", m_host.Page("Light/RegionalSettings.aspx", "db=Repository", null).Body);
            // the full client is given the zone's offset in minutes
            Assert.Contains("SettingsTZ:{ name:'Asia/Kolkata' , offset:330 }", m_host.Page("Helper/ConnData.aspx", "db=Repository", null).Body);
            m_host.Post(regional, Fields("TimeZoneList", "", "SaveChangesButton", "Save changes"));
        }
    }
}
