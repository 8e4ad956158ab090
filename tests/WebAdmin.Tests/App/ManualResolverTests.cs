using System;
using System.Web.Script.Serialization;
using WebAdmin;
using WebAdminShared.DataObjects;
using Xunit;

// The QuickRetrieval handler's serializer, as QuickRetrievalBase builds it.
public class ManualResolverTests {
    [Fact]
    public void DataObjectsTravelByShortNameAndNoOtherTypeComesBack() {
        var json = new JavaScriptSerializer(new ManualResolver());
        string reply = json.Serialize(new ReturnData { RD = new WebExpired { IsExpired = true, UserName = "admin" } });
        Assert.Contains("\"__type\":\"WebExpired\"", reply);
        // Only data objects are tagged: the wrapping ReturnData is written without a __type.
        Assert.DoesNotContain("ReturnData", reply);

        object argument = json.Deserialize("{\"__type\":\"WebExpired\",\"UserName\":\"admin\"}", typeof(object));
        Assert.Equal("admin", Assert.IsType<WebExpired>(argument).UserName);
        // Only a data object's short name resolves. Full names, generic names, assembly-qualified
        // names and types outside the data objects all fail.
        foreach (string type in new[] { "ConnectionCache", "WebAdminShared.DataObjects.WebExpired", "JqGrid`1", "System.IO.FileInfo, mscorlib" })
            Assert.ThrowsAny<Exception>(() => json.Deserialize("{\"__type\":\"" + type + "\"}", typeof(object)));
    }
}
