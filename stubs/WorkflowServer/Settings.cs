// Stand-in for the workflow server's settings and settings registries (Obnevio.Workflow.Objects:
// ServerSettings, EmailServer, DataSource, Attachment, DistributedProcessingServer, WebServiceReference,
// Certificate; their options in Obnevio.Workflow.Objects.Options; the processing-server test records of
// Obnevio.Workflow.ComponentModel.DataContracts). Registry items come from the seed and can be added,
// changed and removed; connection tests open a TCP connection to the host and port an item names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Xml.Linq;
using Obnevio.Workflow.ComponentModel.DataContracts;
using Obnevio.Workflow.Objects.DirectoryServices;
using Obnevio.Workflow.Objects.Options;

namespace Obnevio.Workflow.Objects
{
    /// <summary>
    /// The settings of a workflow server.
    /// </summary>
    public class ServerSettings : ConnectedObject
    {
        internal ServerSettings(WorkflowConnection connection)
        {
            Connection = connection;
            EmailServers = new EmailServerRegistry { Connection = connection };
            DataSources = new ServerItemRegistry<DataSource> { Connection = connection };
            Attachments = new ServerItemRegistry<Attachment> { Connection = connection };
            Directories = new TrusteeDirectoryRegistry { Connection = connection };
            DistributedProcessingServers = new ServerItemRegistry<DistributedProcessingServer> { Connection = connection };
            WebServices = new ServerItemRegistry<WebServiceReference> { Connection = connection };
            Certificates = new ServerItemRegistry<Certificate> { Connection = connection };
        }

        public EmailServerRegistry EmailServers { get; private set; }

        public ServerItemRegistry<DataSource> DataSources { get; private set; }

        public ServerItemRegistry<Attachment> Attachments { get; private set; }

        public TrusteeDirectoryRegistry Directories { get; private set; }

        public ServerItemRegistry<DistributedProcessingServer> DistributedProcessingServers { get; private set; }

        public ServerItemRegistry<WebServiceReference> WebServices { get; private set; }

        public ServerItemRegistry<Certificate> Certificates { get; private set; }

        public ObnevioProfileSettings ObnevioProfiles
        {
            get { return new ObnevioProfileSettings { UseSSL = GetBoolean("UseSSL") }; }
        }

        public TaskSettings TaskSettings
        {
            get
            {
                ActivityTaskSystemOptions options = new ActivityTaskSystemOptions();
                options.TaskShouldWaitForCleanup = GetBoolean("TaskShouldWaitForCleanup");
                string minutes;
                lock (Server)
                {
                    Server.Settings.TryGetValue("TaskCleanupTimerFrequencyInMinutes", out minutes);
                }
                options.TaskCleanupTimerFrequencyInMinutes = string.IsNullOrEmpty(minutes) ? 0 : int.Parse(minutes);
                return new TaskSettings { Options = options };
            }
        }

        private bool GetBoolean(string name)
        {
            string value;
            lock (Server)
            {
                return Server.Settings.TryGetValue(name, out value) && bool.Parse(value);
            }
        }
    }

    public class ObnevioProfileSettings
    {
        public bool UseSSL { get; set; }
    }

    public class TaskSettings
    {
        public ActivityTaskSystemOptions Options { get; set; }
    }

    /// <summary>
    /// One registry of server settings (email servers, data sources, ...). Items are read as copies.
    /// </summary>
    public class ServerItemRegistry<T> : ConnectedObject where T : ServerItem, new()
    {
        public IEnumerable<T> GetAllItems()
        {
            return Find(i => true).ToList();
        }

        /// <returns>The item, or null when there is none and <paramref name="throwIfNotFound"/> is false.</returns>
        public T GetItem(int id, bool throwIfNotFound = false)
        {
            return Single(Find(i => i.Id == id), id, throwIfNotFound);
        }

        public T GetItem(string name, bool throwIfNotFound = false)
        {
            return Single(Find(i => string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase)), name, throwIfNotFound);
        }

        /// <summary>
        /// Makes a new item, stored on <see cref="ServerItem.Create"/>.
        /// </summary>
        public T ConstructNewItem()
        {
            return new T { Connection = Connection };
        }

        internal IEnumerable<T> Find(Func<ServerItem, bool> match)
        {
            lock (Server)
            {
                return Server.Registry(typeof(T).Name).Where(match).Select(i => (T)i.Copy(Connection)).ToList();
            }
        }

        private static T Single(IEnumerable<T> items, object key, bool throwIfNotFound)
        {
            T item = items.FirstOrDefault();
            if (item == null && throwIfNotFound)
            {
                throw new WfsoObjectNotFoundException(typeof(T).Name, key);
            }
            return item;
        }
    }

    public class EmailServerRegistry : ServerItemRegistry<EmailServer>
    {
        /// <returns>The email server marked as default, or null.</returns>
        public EmailServer GetDefaultEmailServer()
        {
            return Find(i => ((EmailServer)i).IsDefaultEmailServer).FirstOrDefault();
        }
    }

    public class TrusteeDirectoryRegistry : ServerItemRegistry<TrusteeDirectory>
    {
        public TrusteeDirectory GetItemByQualifiedName(string qualifiedName)
        {
            return Find(i => string.Equals(((TrusteeDirectory)i).QualifiedName, qualifiedName, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
        }
    }

    /// <summary>
    /// An item of a settings registry: its name plus the values the seed or the client gave it.
    /// </summary>
    public abstract class ServerItem : ConnectedObject
    {
        internal Dictionary<string, string> Values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public int Id { get; internal set; }

        public string Name { get; set; }

        public string Description { get; set; }

        internal string this[string key]
        {
            get
            {
                string value;
                return Values.TryGetValue(key, out value) ? value : null;
            }
            set { Values[key] = value; }
        }

        internal static ServerItem Load(XElement element, int id)
        {
            Type type = typeof(ServerItem).Assembly.GetTypes().FirstOrDefault(t => t.Name == element.Name.LocalName && typeof(ServerItem).IsAssignableFrom(t));
            if (type == null)
            {
                throw new InvalidDataException("Unknown workflow server setting: " + element.Name.LocalName);
            }
            ServerItem item = (ServerItem)Activator.CreateInstance(type);
            item.Id = id;
            foreach (XAttribute attribute in element.Attributes())
            {
                item[attribute.Name.LocalName] = attribute.Value;
            }
            item.Name = item["name"];
            item.Description = item["description"];
            item.LoadChildren(element);
            return item;
        }

        internal virtual void LoadChildren(XElement element)
        {
        }

        internal virtual ServerItem Copy(WorkflowConnection connection)
        {
            ServerItem copy = (ServerItem)MemberwiseClone();
            copy.Values = new Dictionary<string, string>(Values, StringComparer.OrdinalIgnoreCase);
            copy.Connection = connection;
            return copy;
        }

        /// <summary>
        /// Stores the item as a new item of its registry and gives it its id.
        /// </summary>
        public virtual void Create()
        {
            lock (Server)
            {
                Id = Server.NewId();
                Server.Registry(GetType().Name).Add(Copy(null));
            }
        }

        public void Update()
        {
            lock (Server)
            {
                List<ServerItem> items = Server.Registry(GetType().Name);
                int index = items.FindIndex(i => i.Id == Id);
                if (index < 0)
                {
                    throw new WfsoObjectNotFoundException(GetType().Name, Name);
                }
                items[index] = Copy(null);
            }
        }

        public void Delete()
        {
            lock (Server)
            {
                if (Server.Registry(GetType().Name).RemoveAll(i => i.Id == Id) == 0)
                {
                    throw new WfsoObjectNotFoundException(GetType().Name, Name);
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <returns>Null when a TCP connection to the host and port opens, else the error.</returns>
        internal static Exception TestTcp(string host, string port)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    if (!client.ConnectAsync(host, int.Parse(port)).Wait(5000))
                    {
                        throw new TimeoutException(string.Format("{0}:{1} did not answer.", host, port));
                    }
                }
                return null;
            }
            catch (Exception ex)
            {
                return ex is AggregateException ? ex.InnerException : ex;
            }
        }
    }

    public class EmailServer : ServerItem
    {
        public bool IsDefaultEmailServer { get { return this["IsDefault"] == "true"; } }

        public EmailServerOptions GetEmailServerOptions()
        {
            return new EmailServerOptions { Host = this["Host"], Port = this["Port"] };
        }
    }

    public class DataSource : ServerItem
    {
        public DataSourceOptions GetDataSourceOptions()
        {
            return new DataSourceOptions { Host = this["Host"], Port = this["Port"] };
        }

        /// <returns>Null when the data source's host answers, else the error.</returns>
        public Exception TestConnection()
        {
            return TestTcp(this["Host"], this["Port"]);
        }
    }

    /// <summary>
    /// A file kept on the server for workflows to use; each upload makes a new version.
    /// </summary>
    public class Attachment : ServerItem
    {
        private string pendingFile;

        internal byte[] Content { get; private set; }

        public string Extension { get { return this["Extension"]; } }

        public int Version { get { return this["Version"] == null ? 0 : int.Parse(this["Version"]); } }

        /// <summary>
        /// Names the local file that <see cref="Create"/> uploads.
        /// </summary>
        public void SetPendingFileUpload(string path)
        {
            pendingFile = path;
        }

        public override void Create()
        {
            if (pendingFile != null)
            {
                Content = File.ReadAllBytes(pendingFile);
                this["Extension"] = Path.GetExtension(pendingFile);
                this["Version"] = (Version + 1).ToString();
                pendingFile = null;
            }
            base.Create();
        }
    }

    public class DistributedProcessingServer : ServerItem
    {
        public bool IsDefaultDistributedProcessingServer { get { return this["IsDefault"] == "true"; } }

        public DistributedProcessingServerOptions GetConfigurationOptions()
        {
            return new DistributedProcessingServerOptions { Host = this["Host"], Port = this["Port"] };
        }

        public DistributedProcessingNodeInfo TestConnection(DistributedProcessingServerOptions options)
        {
            Exception error = TestTcp(options.Host, options.Port);
            return new DistributedProcessingNodeInfo { ErrorMessage = error == null ? null : error.Message, InnerException = error };
        }

        /// <summary>
        /// Tests the connection, then looks for the module among the server's Modules (ids separated by commas).
        /// </summary>
        public DistributedProcessingNodeInfo TestModuleAvailability(DistributedProcessingServerOptions options, DistributedProcessingModuleType moduleType)
        {
            DistributedProcessingNodeInfo node = TestConnection(options);
            if (node.ErrorMessage == null && !(this["Modules"] ?? string.Empty).Split(',').Select(m => m.Trim()).Contains(moduleType.Id.ToString()))
            {
                node.ErrorMessage = string.Format("The module {0} ({1} {2}) is not available on {3}.", moduleType.Desc, moduleType.Id, moduleType.Version, Name);
            }
            return node;
        }
    }

    public class WebServiceReference : ServerItem
    {
        public WebServiceOptions GetWebServiceOptions()
        {
            return new WebServiceOptions { ServiceURL = this["ServiceURL"], User = this["User"], WebServiceType = this["WebServiceType"] };
        }
    }

    public class Certificate : ServerItem
    {
        public CertificateOptions CertificateOptions
        {
            get { return new CertificateOptions { Thumbprint = this["Thumbprint"], IssuedTo = this["IssuedTo"] }; }
        }
    }
}

namespace Obnevio.Workflow.Objects.Options
{
    using System.Collections.Generic;

    public class DataSourceOptions
    {
        public string Host { get; set; }

        public string Port { get; set; }

        /// <summary>
        /// Gets the designer's description of the source; the stand-in keeps none.
        /// </summary>
        public object SourceInformation { get; set; }
    }

    public class EmailServerOptions
    {
        public string Host { get; set; }

        public string Port { get; set; }
    }

    public class DistributedProcessingServerOptions
    {
        public string Host { get; set; }

        public string Port { get; set; }
    }

    public class WebServiceOptions
    {
        public string ServiceURL { get; set; }

        public string User { get; set; }

        public string WebServiceType { get; set; }
    }

    public class CertificateOptions
    {
        public string Thumbprint { get; set; }

        public string IssuedTo { get; set; }
    }

    public class ActivityTaskSystemOptions
    {
        public bool TaskShouldWaitForCleanup { get; set; }

        public int TaskCleanupTimerFrequencyInMinutes { get; set; }
    }

    /// <summary>
    /// What the server does when a workflow is terminated, by option name.
    /// </summary>
    public class WorkflowTerminationOptions : Dictionary<string, string>
    {
    }

    /// <summary>
    /// How the server runs a workflow, by option name.
    /// </summary>
    public class WorkflowPerformanceOptions : Dictionary<string, string>
    {
    }
}

namespace Obnevio.Workflow.ComponentModel.DataContracts
{
    /// <summary>
    /// The answer of a distributed processing server to a test.
    /// </summary>
    public class DistributedProcessingNodeInfo
    {
        public string ErrorMessage { get; set; }

        public Exception InnerException { get; set; }
    }

    public class DistributedProcessingModuleType
    {
        public int Id { get; set; }

        public string Desc { get; set; }

        public string Version { get; set; }
    }
}
