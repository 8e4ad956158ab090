using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using WebAdminQuickFieldsAgentInterface;
using WebAdminQuickFieldsAgentInterface.QFAServiceReference;
using WebAdminShared.DataObjects;
using Xunit;

// Against the Quick Fields Agent stand-in hosted in this process. 016's QFAClientInvoker can't
// reach it on Mono (its Ping, GetProperty, returns an object whose [ServiceKnownType] Mono's WCF
// ignores), so the schedule goes through 016's own service client, trigger handlers and mapping.
public class QuickFieldsAgentTests {
    [Fact]
    public void AScheduleAddedThroughTheAgentClientIsReadBack() {
        // Port 0 lets the system choose a free port. The listener is stopped again so the agent
        // host can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        // The client is disposed before the host, since the inner using ends first.
        using (ServiceHost host = QuickFieldsAgent.Program.Start(port))
        using (var client = new AgentServiceClient(new NetTcpBinding(), new EndpointAddress("net.tcp://localhost:" + port + "/QuickFieldsAgent8Service"))) {
            var data = new QFASchedule {
                Name = "Weekly scan", SessionReferenceName = "Invoices", TriggerType = QFATriggerType.RunWeekly,
                BeginYear = 2030, BeginMonth = 1, BeginDay = 7, StartHour = 6, StartMinute = 30, EndYear = 2031, EndMonth = 6, EndDay = 30,
                WeeklyInterval = 2, DaysOfWeek = (QFADaysOfTheWeek)0x22, SchedulePriority = 3, Options = QFAScheduleOptionFlags.ScanPages | QFAScheduleOptionFlags.StoreDocuments
            };
            var handler = new WeeklyTriggerHandler();
            // The handler makes an empty trigger, and UpdateTrigger copies the schedule fields of
            // data into it. The options cast keeps the raw flag bits, which the Options assertion
            // checks after the round trip.
            var schedule = new Schedule { name = data.Name, sessionReferenceName = data.SessionReferenceName, trigger = handler.CreateTrigger(), schedulePriority = data.SchedulePriority, options = (ScheduleOptionFlags)data.Options };
            handler.UpdateTrigger(data, schedule.trigger);
            client.AddSchedule(schedule);

            // _GetSchedule maps the agent's Schedule back to a QFASchedule, so every field below
            // has gone through both mappings.
            QFASchedule read = ServerHandler._GetSchedule(client.GetSchedule("Weekly scan"));
            Assert.Equal("Invoices", read.SessionReferenceName);
            Assert.Equal(QFATriggerType.RunWeekly, read.TriggerType);
            Assert.Equal((QFADaysOfTheWeek)0x22, read.DaysOfWeek);
            Assert.Equal(2, read.WeeklyInterval);
            Assert.Equal(new[] { 2030, 1, 7, 6, 30, 2031, 6, 30 }, new[] { read.BeginYear, read.BeginMonth, read.BeginDay, read.StartHour, read.StartMinute, read.EndYear, read.EndMonth, read.EndDay });
            Assert.Equal(data.Options, read.Options);
            Assert.Equal(3, read.SchedulePriority);
        }
    }
}
