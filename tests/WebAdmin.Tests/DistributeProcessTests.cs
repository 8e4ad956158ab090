using System.Collections.Generic;
using System.Linq;
using DistributeProcessInterface;
using WebAdminShared.DataObjects;
using Xunit;

// The scheduler of the Distributed Processing stand-in's seed: localhost, admin port 8732.
public class DistributeProcessTests {
    const string Scheduler = "localhost";
    const int Port = 8732;

    [Fact]
    public void ASchedulerIsFoundOnlyAtItsAddress() {
        Assert.Equal("localhost", DistributeProcessAdmin.GetSchedulerHostName(Scheduler, Port));
        Assert.Equal("localhost", DPNodesHandler.GetSchedulerInfo(Scheduler, Port).Name);
        Assert.True(DistributeProcessAdmin.GetDPSContext(Scheduler, Port).IsReadWriteAdmin);
        // No scheduler answers on 8733, so the lookup throws instead of returning a name.
        Assert.Throws<WebAdminException>(() => DistributeProcessAdmin.GetSchedulerHostName(Scheduler, Port + 1));
    }

    [Fact]
    public void ANodeAddedIsListedAndAddingItTwiceFails() {
        // The node's metadata port 8740 is separate from the scheduler's admin port.
        // AllowTaskExecution reads back false.
        OperationInfo added = DPNodesHandler.Add(Scheduler, Port, "worker-added", 8740, false, false);
        Assert.False(added.IsFailed);
        DistributeProcessNode node = DPNodesHandler.GetList(Scheduler, Port).Single(n => n.Name == "worker-added");
        Assert.Equal(8740, node.MetaDataPortNum);
        Assert.False(node.AllowTaskExecution);

        // A second add under the same name is reported in the returned OperationInfo, with
        // NodeAlreadyExists, rather than thrown.
        OperationInfo again = DPNodesHandler.Add(Scheduler, Port, "worker-added", 8740, false, false);
        Assert.True(again.IsFailed);
        Assert.Equal(OperationErrorCode.NodeAlreadyExists, again.ErrorCode);

        // Removing the node leaves the scheduler's list as before, so the name can be added again
        // on a later run.
        Assert.False(DPNodesHandler.Remove(Scheduler, Port, new[] { "worker-added" }, false).IsFailed);
        Assert.DoesNotContain(DPNodesHandler.GetList(Scheduler, Port), n => n.Name == "worker-added");
        // The scheduler itself cannot be removed from its own node list.
        Assert.Equal(OperationErrorCode.NodeBeingRemovedIsScheduler, DPNodesHandler.Remove(Scheduler, Port, new[] { "localhost" }, false).ErrorCode);
    }

    [Fact]
    public void APausedJobReadsPausedAndACancelledOneCancelled() {
        DPJobsHandler.Pause(Scheduler, Port, new[] { 2 });
        // A paused job must still accept Cancel below, and then read as cancelled.
        Assert.Equal(DPJobStatus.IsPaused, DPJobsHandler.GetJobInfo(Scheduler, Port, 2).JobStatus);
        DPJobsHandler.Cancel(Scheduler, Port, new[] { 2 });
        Assert.Equal(DPJobStatus.IsCancelled, DPJobsHandler.GetJobInfo(Scheduler, Port, 2).JobStatus);
        // Job 1 is untouched by the calls on job 2 and stays Done.
        Assert.Equal(DPJobStatus.Done, DPJobsHandler.GetJobInfo(Scheduler, Port, 1).JobStatus);
        // GetList takes the job before the port, unlike the other calls. Task IDs read
        // "<job>-<n>".
        Assert.Equal(new[] { "2-1", "2-2" }, DPTasksHandler.GetList(Scheduler, 2, Port).Select(t => t.ID));
    }

    [Fact]
    public void ARoleGrantedToAnAccountIsListedUntilRemoved() {
        var user = new DistributeProcessUser { Sid = "S-1-5-21-1-2-3-1001", Node = "localhost", Role = new List<DPAuthorizationRole> { DPAuthorizationRole.ReadOnlyAdministrator, DPAuthorizationRole.Client } };
        DistributeProcessAdmin.AddUsers(Scheduler, Port, new[] { user });
        DistributeProcessUser listed = DistributeProcessAdmin.GetUsersList(Scheduler, null, Port).Single(u => u.Sid == user.Sid);
        // Roles are read back in the order they were granted.
        Assert.Equal(new[] { DPAuthorizationRole.ReadOnlyAdministrator, DPAuthorizationRole.Client }, listed.Role.ToArray());
        Assert.True(listed.Editable);

        DistributeProcessAdmin.RemoveUsers(Scheduler, Port, new[] { user });
        Assert.DoesNotContain(DistributeProcessAdmin.GetUsersList(Scheduler, null, Port), u => u.Sid == user.Sid);
        // S-1-5-32-544, the well-known built-in Administrators SID, stays listed but cannot be
        // edited.
        Assert.False(DistributeProcessAdmin.GetUsersList(Scheduler, null, Port).Single(u => u.Sid == "S-1-5-32-544").Editable);
    }
}
