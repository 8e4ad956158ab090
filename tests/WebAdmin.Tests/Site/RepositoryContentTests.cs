using System.Collections.Generic;
using System.Linq;
using Xunit;
using static SignedIn;

// The lists of what the seeded repository holds: the recycle bin, entry locks, checked-out
// documents and signing certificates, and the jobs on their rows.
[Collection(SignedIn.Collection)]
public class RepositoryContentTests {
    readonly WebAdminSite site;

    public RepositoryContentTests(WebAdminSite site) {
        this.site = site;
    }

    /// <summary>
    /// The document count as the repository stats report it. The restore test compares it before
    /// and after.
    /// </summary>
    static int Documents(Browser browser) {
        var stats = (Dictionary<string, object>)Ok(browser.Read("RepositoryManipulate", "GetRepositoryStats"));
        return (int)((Dictionary<string, object>)stats["FoldersInfo"])["DocumentCount"];
    }

    [Fact]
    public void DeletedEntriesAreRestoredOrPurged() {
        Browser browser = Admin(site);
        var bin = Rows(browser.Read("RecycleBinService", "GetContentsJq", Grid));
        // Single fails unless the seeded bin holds exactly one entry of this name.
        var draft = bin.Single(e => (string)e["Name"] == "Old draft");
        Assert.Equal(new object[] { @"\Projects", "docx", "admin" }, new[] { draft["Path"], draft["Extension"], draft["DeletingUser"] });
        var scans = bin.Single(e => (string)e["Name"] == "Scans");
        int documents = Documents(browser);

        // ID and FileId both take the bin entry's file id.
        Ok(browser.Write("RecycleBinService", "RestoreEntries", (object)new[] { new { ID = draft["FileId"], Path = @"\Projects", FileId = draft["FileId"], ObjectType = 0 } }));
        Assert.Equal(true, Ok(browser.Write("RecycleBinService", "PurgeEntries", (object)new[] { new { ID = scans["FileId"], Path = @"\", FileId = scans["FileId"], ObjectType = 0 } })));
        // Neither entry stays in the bin: one was restored and the other purged.
        Assert.Empty(Rows(browser.Read("RecycleBinService", "GetContentsJq", Grid)).Where(e => e["Name"].Equals("Old draft") || e["Name"].Equals("Scans")));
        // The count rises by exactly one because only the restored draft comes back as a document.
        Assert.Equal(documents + 1, Documents(browser));
    }

    [Fact]
    public void APersistentLockIsReleasedWithItsToken() {
        Browser browser = Admin(site);
        var minutes = Row(browser.Read("EntryLockService", "GetEntryLocks", Grid), "Name", "Meeting minutes");
        Assert.Equal(new object[] { @"\Projects", "admin" }, new[] { minutes["Path"], minutes["LockedBy"] });
        // A release with the wrong token is refused with this message, and the lock stays in place
        // for the next call.
        Assert.Equal("Entry " + minutes["ID"] + " holds no such lock.", Error(browser.Write("EntryLockService", "ReleaseLocks", (object)new[] { new { ID = minutes["ID"], LockToken = "not-the-token" } })));
        Ok(browser.Write("EntryLockService", "ReleaseLocks", (object)new[] { new { ID = minutes["ID"], LockToken = minutes["LockToken"] } }));
        Assert.DoesNotContain(Rows(browser.Read("EntryLockService", "GetEntryLocks", Grid)), l => l["Name"].Equals("Meeting minutes"));
    }

    // A page of one lock still counts every persistent lock of the repository, so the grid
    // reaches the others.
    [Fact]
    public void EntryLocksArePagedOverAllLocks() {
        Browser browser = Admin(site);
        int locks = Rows(browser.Read("EntryLockService", "GetEntryLocks", Grid)).Count;
        // Even with one row per page, records and total both equal the full lock count. For
        // example, 3 locks at 1 row a page give 3 records and 3 pages.
        var page = (Dictionary<string, object>)Ok(browser.Read("EntryLockService", "GetEntryLocks", new { page = 1, rows = 1, sidx = "Name", sord = "asc" }));
        Assert.Equal(new object[] { locks, locks }, new[] { page["records"], page["total"] });
    }

    [Fact]
    public void OnlyCheckedOutDocumentsAreListedAsCheckedOutUntilTheCheckOutIsUndone() {
        Browser browser = Admin(site);
        var budget = Rows(browser.Read("CheckedOutDocumentsService", "GetCheckedOutDocuments", Grid)).Single();
        Assert.Equal(new object[] { "Budget", @"\Projects", "Checked out for the quarterly review" }, new[] { budget["Name"], budget["Path"], budget["Comment"] });
        // The row's ID arrives as a string, but UndoCheckout takes ints.
        Ok(browser.Write("CheckedOutDocumentsService", "UndoCheckout", new[] { int.Parse((string)budget["ID"]) }));
        Assert.Empty(Rows(browser.Read("CheckedOutDocumentsService", "GetCheckedOutDocuments", Grid)));
    }

    [Fact]
    public void TheSigningCertificateIsListedAndRemoved() {
        Browser browser = Admin(site);
        var certificate = Rows(browser.Read("CertificateManagementService", "GetLists", Grid)).Single();
        Assert.Equal(new object[] { "Repository1 Signing", 2048, "admin" }, new[] { certificate["Subject"], certificate["KeySize"], certificate["AssociatedTrustee"] });
        Ok(browser.Write("CertificateManagementService", "RemoveCertificates", (object)new[] { certificate["ID"] }));
        Assert.Empty(Rows(browser.Read("CertificateManagementService", "GetLists", Grid)));
    }
}
