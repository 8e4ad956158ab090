// Stand-in for the workflow server's published-workflow store and its client objects
// (Obnevio.Workflow.Objects: WorkflowDatabase, PublishedWorkflow, WorkflowVersion, ...): publishing stores
// the workflow XML under a new version; what is stored can be listed, searched, downloaded, renamed
// and deleted (with its starting rules). The seed can hold published workflows too.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Obnevio.Workflow.ComponentModel.DataContracts;
using Obnevio.Workflow.Objects.Options;

namespace Obnevio.Workflow.Objects
{
    /// <summary>
    /// The workflow store of a server.
    /// </summary>
    public class WorkflowDatabase : ConnectedObject
    {
        internal WorkflowDatabase(WorkflowConnection connection)
        {
            Connection = connection;
            Tracking = new WorkflowTracking(connection);
            Reporting = new WorkflowReporting(connection);
        }

        public WorkflowTracking Tracking { get; private set; }

        public WorkflowReporting Reporting { get; private set; }

        /// <summary>
        /// Stores the XML as the next version of the workflow of that name, creating the workflow
        /// when there is none yet.
        /// </summary>
        public PublishedWorkflow PublishWorkflow(string name, string description, string xml)
        {
            lock (Server)
            {
                StoredWorkflow stored = Find(name);
                if (stored == null)
                {
                    stored = new StoredWorkflow { Id = Server.NewId(), Name = name };
                    Server.Workflows.Add(stored);
                }
                stored.Description = description;
                stored.Versions.Add(new StoredVersion { Version = stored.Versions.Count + 1, Xml = xml, LastUpdatedUTC = DateTime.UtcNow });
                return new PublishedWorkflow(Connection, stored);
            }
        }

        public IEnumerable<PublishedWorkflow> GetAllPublishedWorkflows()
        {
            lock (Server)
            {
                return Server.Workflows.Select(w => new PublishedWorkflow(Connection, w)).ToList();
            }
        }

        /// <returns>The workflow, or null when there is none with that id and <paramref name="throwIfNotFound"/> is false.</returns>
        public PublishedWorkflow GetPublishedWorkflow(int id, bool throwIfNotFound = false)
        {
            lock (Server)
            {
                return Wrap(Server.Workflows.FirstOrDefault(w => w.Id == id), id, throwIfNotFound);
            }
        }

        public PublishedWorkflow GetPublishedWorkflow(string name, bool throwIfNotFound = false)
        {
            lock (Server)
            {
                return Wrap(Find(name), name, throwIfNotFound);
            }
        }

        /// <summary>
        /// Finds the workflows whose name, description or latest XML contains the query, ignoring case.
        /// </summary>
        public WorkflowDefinitionSearchResults SearchWorkflowDefinitions(string query)
        {
            lock (Server)
            {
                return new WorkflowDefinitionSearchResults(Server.Workflows
                    .Where(w => Contains(w.Name, query) || Contains(w.Description, query) || Contains(w.Versions.Last().Xml, query))
                    .Select(w => new PublishedWorkflow(Connection, w)).ToList());
            }
        }

        public IEnumerable<StartingRule> GetAllStartingRules()
        {
            lock (Server)
            {
                return Server.Rules.Select(r => StartingRule.Create(Connection, r.Clone())).ToList();
            }
        }

        public StartingRule GetStartingRule(int ruleId, bool throwIfNotFound = true)
        {
            WorkflowStartingRuleInfo info = StartingRule.Load(Server, ruleId, throwIfNotFound);
            return info == null ? null : StartingRule.Create(Connection, info);
        }

        private StoredWorkflow Find(string name)
        {
            return Server.Workflows.FirstOrDefault(w => string.Equals(w.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private PublishedWorkflow Wrap(StoredWorkflow stored, object key, bool throwIfNotFound)
        {
            if (stored == null && throwIfNotFound)
            {
                throw new WfsoObjectNotFoundException(KnownTransfer.PublishedWorkflow.ToString(), key);
            }
            return stored == null ? null : new PublishedWorkflow(Connection, stored);
        }

        private static bool Contains(string text, string query)
        {
            return text != null && text.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }

    /// <summary>
    /// A workflow kept on the server.
    /// </summary>
    internal sealed class StoredWorkflow
    {
        public int Id;
        public string Name;
        public string Description;
        public readonly List<StoredVersion> Versions = new List<StoredVersion>();
        public readonly WorkflowTerminationOptions TerminationOptions = new WorkflowTerminationOptions();
        public readonly WorkflowPerformanceOptions PerformanceOptions = new WorkflowPerformanceOptions();

        /// <summary>
        /// Reads a seeded workflow: its name, description and the designer XML of each Version element.
        /// </summary>
        internal static StoredWorkflow Load(XElement element, int id)
        {
            StoredWorkflow workflow = new StoredWorkflow { Id = id, Name = (string)element.Attribute("name"), Description = (string)element.Attribute("description") };
            foreach (XElement version in element.Elements("Version"))
            {
                workflow.Versions.Add(new StoredVersion { Version = workflow.Versions.Count + 1, Xml = version.Value.Trim(), LastUpdatedUTC = ((DateTime)version.Attribute("published")).ToUniversalTime() });
            }
            return workflow;
        }
    }

    internal sealed class StoredVersion
    {
        public int Version;
        public string Xml;
        public DateTime LastUpdatedUTC;
    }

    /// <summary>
    /// A workflow or template on the server.
    /// </summary>
    public abstract class WorkflowObject : ConnectedObject
    {
        public int Id { get; protected set; }

        public string Name { get; protected set; }

        public override string ToString()
        {
            return Name;
        }
    }

    public class TemplateWorkflow : WorkflowObject
    {
    }

    public enum PublishedWorkflowType
    {
        Workflow,
        BusinessProcess,
    }

    /// <summary>
    /// A published workflow, as read when it was fetched or last refreshed.
    /// </summary>
    public class PublishedWorkflow : WorkflowObject
    {
        internal PublishedWorkflow(WorkflowConnection connection, StoredWorkflow stored)
        {
            Connection = connection;
            Id = stored.Id;
            Read(stored);
        }

        public string Description { get; private set; }

        public int Version { get; private set; }

        public DateTime LastUpdatedUTC { get; private set; }

        public bool IsFirstVersion { get { return Version == 1; } }

        /// <summary>
        /// Always <see cref="PublishedWorkflowType.Workflow"/>: business processes are not published to the stand-in.
        /// </summary>
        public PublishedWorkflowType WorkflowType { get { return PublishedWorkflowType.Workflow; } }

        public bool HasActiveRules
        {
            get
            {
                lock (Server)
                {
                    return Server.Rules.Any(r => r.WorkflowId == Id && r.IsActive);
                }
            }
        }

        public IEnumerable<StartingRule> StartingRules
        {
            get
            {
                lock (Server)
                {
                    return Server.Rules.Where(r => r.WorkflowId == Id).Select(r => StartingRule.Create(Connection, r.Clone())).ToList();
                }
            }
        }

        public void Refresh()
        {
            lock (Server)
            {
                Read(Stored());
            }
        }

        public void Rename(string newName)
        {
            lock (Server)
            {
                StoredWorkflow stored = Stored();
                stored.Name = newName;
                foreach (WorkflowStartingRuleInfo rule in Server.Rules.Where(r => r.WorkflowId == Id))
                {
                    rule.WorkflowName = newName;
                }
                Read(stored);
            }
        }

        /// <summary>
        /// Deletes the workflow, all its versions and its starting rules.
        /// </summary>
        public void Delete()
        {
            lock (Server)
            {
                Server.Workflows.Remove(Stored());
                Server.Rules.RemoveAll(r => r.WorkflowId == Id);
            }
        }

        /// <summary>
        /// Downloads the XML of the latest version.
        /// </summary>
        public WorkflowXmlStream DownloadXml()
        {
            return GetVersion(Version).DownloadXml();
        }

        public WorkflowVersion GetVersion(int version)
        {
            lock (Server)
            {
                StoredVersion stored = Stored().Versions.FirstOrDefault(v => v.Version == version);
                if (stored == null)
                {
                    throw new WfsoObjectNotFoundException(KnownTransfer.WorkflowVersion.ToString(), Name + " " + version);
                }
                return new WorkflowVersion(Connection, Id, stored);
            }
        }

        public StartingRule ConstructNewStartingRule(StartingRuleType ruleType)
        {
            return StartingRule.Create(Connection, new WorkflowStartingRuleInfo { RuleId = -1, WorkflowId = Id, WorkflowName = Name, RuleType = ruleType, IsActive = true });
        }

        /// <summary>
        /// Makes a copy of the rule for this workflow; it is stored on <see cref="StartingRule.Create"/>.
        /// </summary>
        public StartingRule ConstructClonedStartingRule(StartingRule rule)
        {
            WorkflowStartingRuleInfo info = rule.BackingObject.Clone();
            info.RuleId = -1;
            info.WorkflowId = Id;
            info.WorkflowName = Name;
            return StartingRule.Create(Connection, info);
        }

        /// <returns>Null: the stand-in holds no business processes.</returns>
        public BusinessProcessWorkflowProperties GetBusinessProcessProperties()
        {
            return null;
        }

        public WorkflowTerminationOptions GetTerminationOptions()
        {
            lock (Server)
            {
                return Stored().TerminationOptions;
            }
        }

        public WorkflowPerformanceOptions GetPerformanceOptions()
        {
            lock (Server)
            {
                return Stored().PerformanceOptions;
            }
        }

        public override bool Equals(object obj)
        {
            PublishedWorkflow other = obj as PublishedWorkflow;
            return other != null && other.Id == Id && other.Server == Server;
        }

        public override int GetHashCode()
        {
            return Id;
        }

        private void Read(StoredWorkflow stored)
        {
            Name = stored.Name;
            Description = stored.Description ?? string.Empty;
            Version = stored.Versions.Last().Version;
            LastUpdatedUTC = stored.Versions.Last().LastUpdatedUTC;
        }

        private StoredWorkflow Stored()
        {
            StoredWorkflow stored = Server.Workflows.FirstOrDefault(w => w.Id == Id);
            if (stored == null)
            {
                throw new WfsoObjectNotFoundException(KnownTransfer.PublishedWorkflow.ToString(), Name);
            }
            return stored;
        }
    }

    /// <summary>
    /// One published version of a workflow.
    /// </summary>
    public class WorkflowVersion : ConnectedObject
    {
        private readonly string xml;

        internal WorkflowVersion(WorkflowConnection connection, int workflowId, StoredVersion stored)
        {
            Connection = connection;
            WorkflowID = workflowId;
            Version = stored.Version;
            LastUpdatedUTC = stored.LastUpdatedUTC;
            xml = stored.Xml;
        }

        public int WorkflowID { get; private set; }

        public int Version { get; private set; }

        public DateTime LastUpdatedUTC { get; private set; }

        public WorkflowXmlStream DownloadXml()
        {
            return new WorkflowXmlStream(xml);
        }
    }

    /// <summary>
    /// The downloaded XML of a workflow version.
    /// </summary>
    public sealed class WorkflowXmlStream : IDisposable
    {
        internal WorkflowXmlStream(string xml)
        {
            InnerStream = new MemoryStream(Encoding.UTF8.GetBytes(xml));
        }

        public Stream InnerStream { get; private set; }

        public void Dispose()
        {
            InnerStream.Dispose();
        }
    }

    public class WorkflowDefinitionSearchResults
    {
        internal WorkflowDefinitionSearchResults(IList<PublishedWorkflow> workflows)
        {
            Workflows = workflows;
        }

        public IList<PublishedWorkflow> Workflows { get; private set; }

        public int ResultCount { get { return Workflows.Count; } }
    }

    /// <summary>
    /// Where the repository of a business process is.
    /// </summary>
    public class BusinessProcessWorkflowProperties
    {
        public string ObnevioServer { get; set; }

        public string ObnevioRepository { get; set; }

        public string ObnevioRepositoryUUID { get; set; }

        public int BusinessProcessId { get; set; }
    }
}
