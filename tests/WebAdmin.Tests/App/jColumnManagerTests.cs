using System;
using RepAccessInterface;
using WebAdmin;
using Xunit;

public class jColumnManagerTests {
    [Fact]
    public void AGridShowsOnlyTheColumnsItsServerAndUserMaySee() {
        // The seeded server has no named-user licensing, so its filter drops the named-user column.
        string filter = string.Join(",", jColumnManager.GetColumnFilter(new ServerHandler("localhost")));
        Assert.Equal(new[] { "Name", "Description" }, jColumnManager.FilterOutColumns("Name, IsNamedUser FixPath,Description", filter, false));
        Assert.Equal(new[] { "Name", "FixPath" }, jColumnManager.FilterOutColumns("Name FixPath TagWatermark", "TagWatermark", true));
        // The same columns the profile hides until the user shows them.
        Assert.Equal(new[] { "WindowsDirectoryEntryName", "LDAPDirectoryEntryName", "CurrentSize", "DocumentCount", "ImageCount" }, jColumnManager.GetDefaultHiddenColumns());
    }

    [Fact]
    public void EachGridGetsItsOwnCopyOfAColumn() {
        jColumn column = jColumnManager.GetColumn("LastLogin");
        column.Hidden = "true";
        Assert.Equal("{name:\"LastLogin\",index:\"LastLogin\",width:150,hidden:false}", jColumnManager.GetColumn("LastLogin").ToString());
        Assert.Throws<ArgumentException>(() => jColumnManager.GetColumn("NoSuchColumn"));
    }
}
