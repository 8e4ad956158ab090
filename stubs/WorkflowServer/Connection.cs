// Stand-in for the workflow server and the connection side of its client API
// (Obnevio.Workflow.WorkflowConnection, Obnevio.Workflow.Objects.WorkflowApplication): the server is an
// in-memory one that lives as long as the process, so a connection is a handle on it and closes nothing.
//
// The server starts from a seed file (servers, their settings and settings registries, published workflows
// and the records of instances that ran them), read once, on the first connection. Its location is, in this order:
//   1. the environment variable OBNEVIO_WORKFLOW_SEED,
//   2. the appSettings key "WorkflowServerSeed" of the program's .config file,
//   3. WorkflowServer.seed.xml beside this assembly.
// The first server of the seed is the application's default server.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Obnevio.Workflow.ComponentModel.DataContracts;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Instances;

namespace Obnevio.Workflow
{
    /// <summary>
    /// A connection to a workflow server.
    /// </summary>
    public class WorkflowConnection : IDisposable
    {
        private static WorkflowConnection defaultConnection;

        internal WorkflowConnection(WorkflowServer server, string applicationName)
        {
            Server = server;
            ApplicationName = applicationName;
            Database = new WorkflowDatabase(this);
            Settings = new ServerSettings(this);
        }

        /// <summary>
        /// Gets the shared connection to the default server, or null when none was opened yet.
        /// </summary>
        public static WorkflowConnection DefaultConnection
        {
            get { return defaultConnection; }
            internal set { defaultConnection = value; }
        }

        internal WorkflowServer Server { get; private set; }

        public string ApplicationName { get; private set; }

        public string ServerName { get { return Server.Name; } }

        public string ServerId { get { return Server.Id; } }

        public bool IsConnected { get { return Server != null; } }

        public bool IsHealthy { get { return IsConnected; } }

        public WorkflowDatabase Database { get; private set; }

        public ServerSettings Settings { get; private set; }

        /// <summary>
        /// Opens a new connection to the application's default server.
        /// </summary>
        public static WorkflowConnection CreateDefaultConnection()
        {
            return CreateConnection(WorkflowApplication.Default.Configuration.ServerName, WorkflowApplication.Default.ApplicationName);
        }

        /// <exception cref="WorkflowServerNotFoundException">No server of that name.</exception>
        public static WorkflowConnection CreateConnection(string server, string applicationName)
        {
            return new WorkflowConnection(WorkflowServer.Find(server), applicationName);
        }

        /// <summary>
        /// Does nothing: the in-process server holds no channel to close.
        /// </summary>
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// Thrown when the named workflow server cannot be reached.
    /// </summary>
    [Serializable]
    public class WorkflowServerNotFoundException : Exception
    {
        public WorkflowServerNotFoundException(string server)
            : base(string.Format("The workflow server '{0}' could not be found.", server))
        {
        }
    }
}

namespace Obnevio.Workflow.Objects
{
    /// <summary>
    /// The designer's view of its workflow server.
    /// </summary>
    public class WorkflowApplication
    {
        private static readonly WorkflowApplication defaultApplication = new WorkflowApplication();

        public static WorkflowApplication Default { get { return defaultApplication; } }

        public string ApplicationName { get { return "Obnevio Workflow Designer"; } }

        public WorkflowConfiguration Configuration { get { return new WorkflowConfiguration(); } }

        /// <summary>
        /// Gets a value indicating whether the shared connection to the default server is open.
        /// </summary>
        public bool IsConnected
        {
            get { return WorkflowConnection.DefaultConnection != null && WorkflowConnection.DefaultConnection.IsConnected; }
        }

        /// <summary>
        /// Opens the shared connection to the default server.
        /// </summary>
        public IDisposable Open()
        {
            WorkflowConnection connection = WorkflowConnection.CreateDefaultConnection();
            WorkflowConnection.DefaultConnection = connection;
            return connection;
        }
    }

    public class WorkflowConfiguration
    {
        public string ServerName { get { return WorkflowServer.DefaultName; } }
    }

    /// <summary>
    /// An object read through a connection.
    /// </summary>
    public abstract class ConnectedObject
    {
        public WorkflowConnection Connection { get; internal set; }

        internal WorkflowServer Server { get { return Connection.Server; } }
    }

    /// <summary>
    /// The kinds of server objects a <see cref="WfsoObjectNotFoundException"/> names.
    /// </summary>
    public enum KnownTransfer
    {
        PublishedWorkflow,
        WorkflowVersion,
        StartingRule,
        SearchFilter,
    }

    /// <summary>
    /// Thrown when a server object is not (or no longer) on the server.
    /// </summary>
    [Serializable]
    public class WfsoObjectNotFoundException : Exception
    {
        public WfsoObjectNotFoundException(string transferType, object key)
            : base(string.Format("The {0} '{1}' was not found on the workflow server.", transferType, key))
        {
            TransferType = transferType;
        }

        public string TransferType { get; private set; }
    }

    /// <summary>
    /// The state of one in-memory workflow server.
    /// </summary>
    internal sealed class WorkflowServer
    {
        private static List<WorkflowServer> servers;

        private int lastId;

        internal readonly Dictionary<string, string> Settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        internal readonly List<StoredWorkflow> Workflows = new List<StoredWorkflow>();
        internal readonly List<WorkflowStartingRuleInfo> Rules = new List<WorkflowStartingRuleInfo>();
        internal readonly Dictionary<string, List<ServerItem>> Registries = new Dictionary<string, List<ServerItem>>();
        internal readonly List<SearchFilter> Filters = new List<SearchFilter>();
        internal readonly List<WorkflowInstance> Instances = new List<WorkflowInstance>();

        internal string Name { get; private set; }

        internal string Id { get; private set; }

        /// <summary>
        /// Gets the server's own connection, which the records it keeps (instances, tasks) are read through.
        /// </summary>
        internal WorkflowConnection Records { get; private set; }

        internal static string DefaultName { get { return Servers[0].Name; } }

        internal int NewId()
        {
            return ++lastId;
        }

        internal List<ServerItem> Registry(string kind)
        {
            List<ServerItem> items;
            if (!Registries.TryGetValue(kind, out items))
            {
                Registries[kind] = items = new List<ServerItem>();
            }
            return items;
        }

        internal static WorkflowServer Find(string name)
        {
            WorkflowServer server = Servers.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
            if (server == null)
            {
                throw new WorkflowServerNotFoundException(name);
            }
            return server;
        }

        private static List<WorkflowServer> Servers
        {
            get
            {
                lock (typeof(WorkflowServer))
                {
                    return servers ?? (servers = Load(SeedPath()));
                }
            }
        }

        private static string SeedPath()
        {
            string path = Environment.GetEnvironmentVariable("OBNEVIO_WORKFLOW_SEED");
            if (string.IsNullOrEmpty(path))
            {
                path = ConfigurationManager.AppSettings["WorkflowServerSeed"];
            }
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Path.GetDirectoryName(typeof(WorkflowServer).Assembly.Location), "WorkflowServer.seed.xml");
            }
            return path;
        }

        private static List<WorkflowServer> Load(string path)
        {
            List<WorkflowServer> result = new List<WorkflowServer>();
            foreach (XElement element in XDocument.Load(path).Root.Elements("Server"))
            {
                WorkflowServer server = new WorkflowServer();
                server.Name = (string)element.Attribute("name");
                server.Id = (string)element.Attribute("id") ?? Guid.NewGuid().ToString();
                server.Records = new WorkflowConnection(server, server.Name);
                foreach (XElement child in element.Elements())
                {
                    if (child.Name == "Setting")
                    {
                        server.Settings[(string)child.Attribute("name")] = (string)child.Attribute("value");
                    }
                    else if (child.Name == "Workflow")
                    {
                        server.Workflows.Add(StoredWorkflow.Load(child, server.NewId()));
                    }
                    else if (child.Name == "Instance")
                    {
                        server.Instances.Add(WorkflowInstance.Load(child, server));
                    }
                    else
                    {
                        ServerItem item = ServerItem.Load(child, server.NewId());
                        server.Registry(child.Name.LocalName).Add(item);
                    }
                }
                result.Add(server);
            }
            if (result.Count == 0)
            {
                throw new InvalidDataException(string.Format("The workflow server seed '{0}' holds no server.", path));
            }
            return result;
        }
    }
}
