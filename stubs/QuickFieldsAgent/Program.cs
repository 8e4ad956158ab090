// Stands in for the Quick Fields Agent Windows service's host: hosts AgentService on this machine
// at the addresses the web admin's client (016 QFAClientInvoker) builds for a registered server:
// net.tcp://<server>:<port>/QuickFieldsAgent8Service, and net.pipe://localhost//QuickFieldsAgent8Service,
// which the client uses when the server is this machine. Port: first argument, else environment
// variable QFA_PORT, else 8095. Seed: environment variable QFA_SEED, else appSettings key
// "QuickFieldsAgent.Seed", else QuickFieldsAgent.seed.xml beside QuickFieldsAgent.exe.
using System;
using System.Configuration;
using System.IO;
using System.ServiceModel;
using System.Threading;
using WebAdminQuickFieldsAgentInterface.QFAServiceReference;

namespace QuickFieldsAgent
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("QFA_PORT") ?? "8095");
            ServiceHost host = Start(port);
            foreach (var endpoint in host.Description.Endpoints)
                Console.WriteLine("Quick Fields Agent stand-in listening at " + endpoint.Address);
            Console.WriteLine("Press Ctrl-C to stop.");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>Opens the service over a new in-memory state read from the seed.</summary>
        public static ServiceHost Start(int port)
        {
            ServiceHost host = new ServiceHost(new AgentService(SeedPath()));
            host.AddServiceEndpoint(typeof(IAgentService), new NetTcpBinding
            {
                TransferMode = TransferMode.Buffered,
                ReaderQuotas = { MaxStringContentLength = 1024000000, MaxArrayLength = 1024000000 },
                MaxReceivedMessageSize = 1024000000,
                MaxBufferSize = 1024000000
            }, string.Format("net.tcp://localhost:{0}/QuickFieldsAgent8Service", port));
            host.AddServiceEndpoint(typeof(IAgentService), new NetNamedPipeBinding
            {
                TransferMode = TransferMode.Streamed,
                MaxBufferSize = 65536,
                MaxReceivedMessageSize = 67108864,
                ReaderQuotas = { MaxStringContentLength = 1024000000, MaxArrayLength = 1024000000 }
            }, "net.pipe://localhost//QuickFieldsAgent8Service");
            host.Open();
            return host;
        }

        private static string SeedPath()
        {
            string path = Environment.GetEnvironmentVariable("QFA_SEED");
            if (string.IsNullOrEmpty(path))
                path = ConfigurationManager.AppSettings["QuickFieldsAgent.Seed"];
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location), "QuickFieldsAgent.seed.xml");
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, path);
        }
    }
}
