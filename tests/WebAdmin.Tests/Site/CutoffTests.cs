/*
 * Drives the cycle and cutoff services through a signed-in browser. It creates a cycle and a
 * cutoff on it, exports the cutoff to XML, deletes it, and imports the XML back. It then checks
 * that the import reuses the existing cycle, even after that cycle has been edited.
 */
using Xunit;
using static SignedIn;

// A cutoff instruction with a calendar cycle, exported to XML and imported back as the browser's
// export and import pages post them.
[Collection(SignedIn.Collection)]
public class CutoffTests {
    const int CutoffXml = 12; // XmlType.Cutoff
    readonly WebAdminSite site;

    public CutoffTests(WebAdminSite site) {
        this.site = site;
    }

    [Fact]
    public void AMonthlyCycleIsExportedAsMonthsAndImportedBack() {
        Browser browser = Admin(site);
        string cycle = Unique("Quarters"), cutoff = Unique("Quarterly");
        // A cycle of Type 0 is exported with cycletype M, and each definition becomes a cm element
        // whose ordinal is its Name (3 and 6 here).
        int cycleId = (int)Ok(browser.Write("CycleService", "CreateCycle", new { Code = cycle, Description = "ends", Type = 0,
            Definitions = new[] { new { Name = 3, Description = "Q1" }, new { Name = 6, Description = "Q2" } } }));
        int cutoffId = (int)Ok(browser.Write("CutoffService", "CreateCutoff", new { Name = cutoff, Description = "", Type = 2, CycyleId = cycleId, Events = new string[0] }));

        string xml = browser.Export(CutoffXml, cutoffId);
        Assert.Contains("cycletype=\"M\"><cm ordinal=\"3\" descrip=\"Q1\" /><cm ordinal=\"6\" descrip=\"Q2\" /></cycle>", xml);

        Ok(browser.Write("CutoffService", "DeleteCutoffs", new[] { cutoffId }));
        // The cutoff is deleted first so that the NotExistCreate import creates it again; success
        // is a body whose Error is null.
        Assert.Equal("{\"Error\":null}", browser.Import(CutoffXml, xml).Body);

        var imported = Row(browser.List("CutoffService", "GetCutoffs"), "Name", cutoff);
        // Period is the cycle code followed by its description in parentheses, for example
        // "Quarters 1a2b3c(ends)".
        Assert.Equal(cycle + "(ends)", imported["Period"]);
        // The cycle keeps its ID, so the import did not make a second cycle.
        Assert.Equal(cycleId, Row(browser.List("CycleService", "GetCycles"), "Code", cycle)["ID"]);

        // A cycle changed since the export is kept, and the imported cutoff points at it.
        Ok(browser.Write("CycleService", "EditCycleById", cycleId, new { Code = cycle, Description = "changed", Type = 0, Definitions = new[] { new { Name = 3, Description = "Q1" } } }));
        // The cutoff is deleted by the imported row's ID, because the original ID was already
        // deleted.
        Ok(browser.Write("CutoffService", "DeleteCutoffs", new[] { (int)imported["ID"] }));
        Assert.Equal("{\"Error\":null}", browser.Import(CutoffXml, xml).Body);
        // Period shows "changed", so the cycle carried in the XML did not overwrite the edited
        // one.
        Assert.Equal(cycle + "(changed)", Row(browser.List("CutoffService", "GetCutoffs"), "Name", cutoff)["Period"]);
    }
}
