using System.Linq;
using Obnevio.RepositoryAccess;
using RepAccessInterface;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using Xunit;

public class VolumeRightsTests {
    [Fact]
    public void AGroupsDenyOutweighsEveryonesAllowInTheDefaultVolumeRights() {
        // Backend.Connect gives the session under which the group, the user and the volume rights
        // are created and read.
        RepositoryConnection conn = Backend.Connect();
        IVolume volumes = conn.Volume();
        var group = (GroupInfo)Account.Create(new GroupInfo { Name = Backend.Unique("Archivists") }, false, conn.Session);
        var user = new UserInfo { Name = Backend.Unique("archivist") };
        // The membership is set before Account.Create, so the user is stored already in the group.
        user.JoinGroup(group.Name);
        user = (UserInfo)Account.Create(user, false, conn.Session);

        // S-1-1-0 is the well-known Everyone SID. The group's deny on ReadData must win over
        // Everyone's allow.
        WebVolumeSecurityInfo info = volumes.SetVolumeRightsInfo(0, new[] {
            new WebVolumeTrusteeRights { Sid = "S-1-1-0", Rights = new VolumeAssignRight { Allow = WebVolumeRight.ReadData | WebVolumeRight.CreateDocument } },
            new WebVolumeTrusteeRights { Sid = group.Sid.Value, Rights = new VolumeAssignRight { Deny = WebVolumeRight.ReadData } } });
        VolumeAssignRight groupRights = info.List.Single(t => t.Sid == group.Sid.Value).rights;
        Assert.Equal(new[] { WebVolumeRight.None, WebVolumeRight.ReadData }, new[] { groupRights.Allow, groupRights.Deny });
        Assert.Equal(2, info.List.Length);

        // Everyone's ReadData allow is outweighed by the group's deny, leaving only CreateDocument
        // allowed.
        VolumeEffectRights effective = volumes.GetVolumeEffectiveRights(user.Sid.Value, 0);
        Assert.Equal(WebVolumeRight.ReadData, effective.Deny);
        Assert.Equal(WebVolumeRight.CreateDocument, effective.Allow);
    }
}
