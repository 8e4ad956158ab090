using System.Collections.Generic;
using System.Linq;
using Xunit;
using static SignedIn;

// Clone, and copy then paste, within the repository: each gives a new object under the first
// free " (n)" name, while creating under a taken name stays refused.
[Collection(SignedIn.Collection)]
public class ClonePasteTests {
    readonly WebAdminSite site;

    public ClonePasteTests(WebAdminSite site) {
        this.site = site;
    }

    static object Location(string name) {
        // Every field is sent. Only the address has a value.
        return new { Name = name, Description = "", Contact1 = "", Phone1 = "", Email1 = "", Contact2 = "", Phone2 = "", Email2 = "", Fax = "", Address = "1 Main St" };
    }

    static IEnumerable<object> Names(Browser browser, string service, string list, string column) {
        return Rows(browser.List(service, list)).Select(r => r[column]);
    }

    [Fact]
    public void ClonesAreNewObjectsUnderTheFirstFreeName() {
        Browser browser = Admin(site);
        // Unique names keep this test from meeting objects left by earlier runs.
        string tag = Unique("Tag"), field = Unique("Field"), template = Unique("Template"), schedule = Unique("Schedule"), group = Unique("Group");
        Ok(browser.Write("TagService", "CreateTag", new { Name = tag, Description = "d", IsSecure = true }));
        int tagId = (int)Row(browser.List("TagService", "GetAllTags"), "Name", tag)["ID"];
        // The first clone is " (2)", because the original counts as the first. A second clone of
        // the same tag skips the taken " (2)" and gets " (3)".
        Assert.Equal(tag + " (2)", ((Dictionary<string, object>)Ok(browser.Write("TagService", "CloneTag", tagId)))["Name"]);
        Assert.Equal(tag + " (3)", ((Dictionary<string, object>)Ok(browser.Write("TagService", "CloneTag", tagId)))["Name"]);

        Ok(browser.Write("FieldService", "CreateField", new { Name = field, Type = 0, Width = 40, ListItems = new string[0], DefaultValue = "" }));
        // A template is created through EditTemplate with an empty ID.
        Ok(browser.Write("TemplateService", "EditTemplate", new { ID = "", Name = template, Description = "", Color = "", ChangedFields = new object[0], FieldNames = new[] { field } }, new object[0]));
        // Template IDs are read as strings and parsed, while tag IDs come back as ints.
        var templateClone = (Dictionary<string, object>)Ok(browser.Write("TemplateService", "CloneTemplate", int.Parse((string)Row(browser.Read("TemplateService", "GetAllTemplates"), "Name", template)["ID"])));
        Assert.Equal(template + " (2)", templateClone["Name"]);
        // The clone carries the source template's fields, not only its name.
        Assert.Equal(field, ((Dictionary<string, object>)((System.Collections.ArrayList)templateClone["Fields"])[0])["Name"]);

        Ok(browser.Write("RetScheduleService", "CreateRetSchedule", new { Name = schedule, Description = "", RetentionMonths = 84, FinalDisposition = 2, Transfers = new object[0] }));
        var scheduleClone = (Dictionary<string, object>)Ok(browser.Write("RetScheduleService", "CloneRetSchedule", Row(browser.List("RetScheduleService", "GetRetSchedules"), "Name", schedule)["ID"]));
        // The retention months are copied along with the new name.
        Assert.Equal(new object[] { schedule + " (2)", 84 }, new[] { scheduleClone["Name"], scheduleClone["RetentionMonths"] });

        string admin = (string)Row(browser.Read("AccountService", "GetLfUserList", Grid), "Name", "admin")["ID"];
        string userClone = (string)Ok(browser.Write("AccountService", "CloneUser", admin));
        // Other tests also clone admin and take numbers, so only the "admin (" prefix is checked
        // here.
        Assert.StartsWith("admin (", (string)Row(browser.Read("AccountService", "GetLfUserList", Grid), "ID", userClone)["Name"]);
        Ok(browser.Write("AccountService", "AddGroup", new { Name = group, Description = "", AddMemberList = new string[0], RemoveMemberList = new string[0], LinkWindowsAccount = new string[0], UnlinkWindowsAccount = new string[0] }));
        // CloneGroup replies with the new group's ID. Its name is looked up by that ID.
        string groupClone = (string)Ok(browser.Write("AccountService", "CloneGroup", Row(browser.Read("AccountService", "GetLfGroupsListJq", Grid), "Name", group)["ID"]));
        Assert.Equal(group + " (2)", Row(browser.Read("AccountService", "GetLfGroupsListJq", Grid), "ID", groupClone)["Name"]);
    }

    [Fact]
    public void AClonedUserKeepsItsAttributeValues() {
        Browser browser = Admin(site);
        string admin = (string)Row(browser.Read("AccountService", "GetLfUserList", Grid), "Name", "admin")["ID"];
        string user = (string)Ok(browser.Write("AccountService", "CloneUser", admin));
        // The value holds &, < and >, so any escaping added while copying would show up as a
        // mismatch.
        Ok(browser.Write("AccountService", "AddAccountAttributes", user, new { Name = "Department", Data = "R&D <Lab>" }));
        string clone = (string)Ok(browser.Write("AccountService", "CloneUser", user));
        // The clone's value is compared to its source's value instead of to a literal.
        Assert.Equal(Row(browser.Read("AccountService", "GetAccountAttributesList", user, false, Grid), "Name", "Department")["Data"],
            Row(browser.Read("AccountService", "GetAccountAttributesList", clone, false, Grid), "Name", "Department")["Data"]);
    }

    [Fact]
    public void PastingIntoTheSameRepositoryAddsCopies() {
        Browser browser = Admin(site);
        string name = Unique("Copied");
        Ok(browser.Write("TagService", "CreateTag", new { Name = name, Description = "", IsSecure = false }));
        Ok(browser.Write("EventService", "CreateEvent", new { Name = name, Description = "" }));
        Ok(browser.Write("LocationService", "CreateLocation", Location(name)));
        Ok(browser.Write("DocLinkService", "CreateDocLink", new { SourceLabel = name, TargetLabel = "of " + name, Description = "" }));
        Ok(browser.Write("CycleService", "CreateCycle", new { Code = name, Description = "", Type = 0, Definitions = new[] { new { Name = 3, Description = "March" } } }));
        Ok(browser.Write("RetScheduleService", "CreateRetSchedule", new { Name = name, Description = "", RetentionMonths = 12, FinalDisposition = 2, Transfers = new object[0] }));
        var kinds = new[] {
            new { Service = "TagService", List = "GetAllTags", Column = "Name", Copy = "CopyTags", Paste = "PasteTags" },
            new { Service = "EventService", List = "GetEvents", Column = "Name", Copy = "CopyEvents", Paste = "PasteEvents" },
            new { Service = "LocationService", List = "GetLocations", Column = "Name", Copy = "CopyLocations", Paste = "PasteLocations" },
            new { Service = "DocLinkService", List = "GetAllDocLinks", Column = "SourceLabel", Copy = "CopyDocLinks", Paste = "PasteDocLinks" },
            new { Service = "CycleService", List = "GetCycles", Column = "Code", Copy = "CopyCycles", Paste = "PasteCycles" },
            new { Service = "RetScheduleService", List = "GetRetSchedules", Column = "Name", Copy = "CopyRetSchedules", Paste = "PasteRetSchedules" },
        };
        foreach (var kind in kinds) {
            // An ID is sent as a string whatever type the list gives it.
            var id = Row(browser.List(kind.Service, kind.List), kind.Column, name)["ID"];
            // The cast to object makes the string array one argument instead of the whole argument
            // list.
            Ok(browser.Write(kind.Service, kind.Copy, (object)new[] { id.ToString() }));
            // The paste takes no arguments and adds to the repository what the copy before it
            // selected.
            Ok(browser.Write(kind.Service, kind.Paste));
            // Other objects are listed too, so the check is Contains, not equality.
            Assert.Contains(name + " (2)", Names(browser, kind.Service, kind.List, kind.Column));
        }

        // templates are listed without a grid
        Ok(browser.Write("TemplateService", "EditTemplate", new { ID = "", Name = name, Description = "", Color = "", ChangedFields = new object[0], FieldNames = new string[0] }, new object[0]));
        Ok(browser.Write("TemplateService", "CopyTemplates", (object)new[] { (string)Row(browser.Read("TemplateService", "GetAllTemplates"), "Name", name)["ID"] }));
        Ok(browser.Write("TemplateService", "PasteTemplates"));
        Assert.Contains(name + " (2)", Rows(browser.Read("TemplateService", "GetAllTemplates")).Select(t => t["Name"]));
    }

    [Fact]
    public void CreatingUnderATakenNameIsStillRefused() {
        Browser browser = Admin(site);
        string name = Unique("Taken");
        Ok(browser.Write("LocationService", "CreateLocation", Location(name)));
        Assert.Equal("An object named \"" + name + "\" already exists.", Error(browser.Write("LocationService", "CreateLocation", Location(name))));
        // The refused create left no " (n)" copy, so exactly one name starts with the taken name.
        Assert.Single(Names(browser, "LocationService", "GetLocations", "Name"), n => ((string)n).StartsWith(name));
    }
}
