// Stand-in for the workflow server's starting rules and their client objects (Obnevio.Workflow.Objects:
// StartingRule and its kinds; the rule record WorkflowStartingRuleInfo of
// Obnevio.Workflow.ComponentModel.DataContracts): rules are added, changed and removed on the in-memory
// server; the stand-in keeps them but starts no workflows by them.
using System;
using System.Linq;
using Obnevio.Workflow.ComponentModel.DataContracts;

namespace Obnevio.Workflow.Objects
{
    public enum StartingRuleType
    {
        Condition,
        Schedule,
        Client,
        ClientFunction,
        BusinessProcess,
    }

    public enum WorkflowStartType
    {
        None,
        Condition,
        Schedule,
        Client,
    }

    /// <summary>
    /// The repository event that starts a condition rule.
    /// </summary>
    public enum ConditionStartingRuleTrigger
    {
        None,
        EntryCreated,
        EntryChanged,
        EntryCopied,
        EntryMoved,
        EntryDeleted,
        EntryRestored,
        DocumentSigned,
    }

    /// <summary>
    /// The entry a condition rule hands to the workflow it starts.
    /// </summary>
    public enum ConditionStartingRuleTarget
    {
        Entry,
        ParentFolder,
        OtherFolder,
        OtherEntry,
    }

    /// <summary>
    /// What the current user may do with a rule.
    /// </summary>
    public class EffectiveRights
    {
        internal EffectiveRights(bool canDelete)
        {
            CanDelete = canDelete;
        }

        public bool CanDelete { get; private set; }
    }

    /// <summary>
    /// A starting rule of a published workflow. Changes are kept locally until <see cref="Create"/>
    /// or <see cref="Update"/>.
    /// </summary>
    public class StartingRule : ConnectedObject
    {
        private PublishedWorkflow workflow;

        public WorkflowStartingRuleInfo BackingObject { get; private set; }

        public int RuleId
        {
            get { return BackingObject.RuleId; }
            set { BackingObject.RuleId = value; }
        }

        public string Name
        {
            get { return BackingObject.Name; }
            set { BackingObject.Name = value; }
        }

        public string Description
        {
            get { return BackingObject.Description; }
            set { BackingObject.Description = value; }
        }

        public bool IsActive
        {
            get { return BackingObject.IsActive; }
            set { BackingObject.IsActive = value; }
        }

        public StartingRuleType RuleType { get { return BackingObject.RuleType; } }

        /// <summary>
        /// Gets or sets the rule's XML: the condition, the schedule or the client rule document.
        /// </summary>
        public string RuleValue
        {
            get { return BackingObject.ConditionXml; }
            set { BackingObject.ConditionXml = value; }
        }

        public bool IsValueLoaded { get { return BackingObject.ConditionXml != null; } }

        public string WorkflowName { get { return BackingObject.WorkflowName; } }

        public PublishedWorkflow Workflow
        {
            get
            {
                if (workflow == null || workflow.Id != BackingObject.WorkflowId)
                {
                    workflow = Connection.Database.GetPublishedWorkflow(BackingObject.WorkflowId, true);
                }
                return workflow;
            }
        }

        internal static StartingRule Create(WorkflowConnection connection, WorkflowStartingRuleInfo info)
        {
            StartingRule rule;
            switch (info.RuleType)
            {
                case StartingRuleType.Condition:
                    rule = new ConditionStartingRule();
                    break;
                case StartingRuleType.Schedule:
                    rule = new ScheduledStartingRule();
                    break;
                default:
                    rule = new ClientStartingRule();
                    break;
            }
            rule.Connection = connection;
            rule.BackingObject = info;
            return rule;
        }

        internal static WorkflowStartingRuleInfo Load(WorkflowServer server, int ruleId, bool throwIfNotFound)
        {
            lock (server)
            {
                WorkflowStartingRuleInfo stored = server.Rules.FirstOrDefault(r => r.RuleId == ruleId);
                if (stored == null && throwIfNotFound)
                {
                    throw new WfsoObjectNotFoundException(KnownTransfer.StartingRule.ToString(), ruleId);
                }
                return stored == null ? null : stored.Clone();
            }
        }

        /// <summary>
        /// Replaces the local rule with the given record.
        /// </summary>
        public void SetObject(WorkflowStartingRuleInfo info)
        {
            BackingObject = info.Clone();
        }

        /// <summary>
        /// Stores the rule as a new rule of its workflow and gives it its new id.
        /// </summary>
        public void Create()
        {
            lock (Server)
            {
                BackingObject.WorkflowName = Workflow.Name;
                BackingObject.RuleId = Server.NewId();
                Server.Rules.Add(BackingObject.Clone());
            }
        }

        public void Update()
        {
            lock (Server)
            {
                int index = Server.Rules.FindIndex(r => r.RuleId == RuleId);
                if (index < 0)
                {
                    throw new WfsoObjectNotFoundException(KnownTransfer.StartingRule.ToString(), Name);
                }
                Server.Rules[index] = BackingObject.Clone();
            }
        }

        public void Delete()
        {
            lock (Server)
            {
                if (Server.Rules.RemoveAll(r => r.RuleId == RuleId) == 0)
                {
                    throw new WfsoObjectNotFoundException(KnownTransfer.StartingRule.ToString(), Name);
                }
            }
        }

        /// <summary>
        /// Reads the rule again from the server.
        /// </summary>
        public void Refresh()
        {
            BackingObject = Load(Server, RuleId, true);
        }

        /// <summary>
        /// Reads the rule's XML from the server.
        /// </summary>
        public void PreFetchData()
        {
            BackingObject.ConditionXml = Load(Server, RuleId, true).ConditionXml;
        }

        public EffectiveRights GetEffectiveRights()
        {
            return new EffectiveRights(Load(Server, RuleId, false) != null);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class ConditionStartingRule : StartingRule
    {
        public string ConditionXml { get { return RuleValue; } }

        public ConditionStartingRuleTrigger Trigger { get { return BackingObject.Trigger; } }

        public ConditionStartingRuleTarget WorkflowInvokeTarget { get { return BackingObject.Target; } }
    }

    public class ScheduledStartingRule : StartingRule
    {
        public string ScheduleXml { get { return RuleValue; } }
    }

    /// <summary>
    /// A rule that lets clients (and business processes) start the workflow.
    /// </summary>
    public class ClientStartingRule : StartingRule
    {
    }
}

namespace Obnevio.Workflow.ComponentModel.DataContracts
{
    using Obnevio.Workflow.Objects;

    /// <summary>
    /// The record of a starting rule as the server keeps it.
    /// </summary>
    [Serializable]
    public class WorkflowStartingRuleInfo
    {
        public int RuleId { get; set; }

        public int WorkflowId { get; set; }

        public string WorkflowName { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool IsActive { get; set; }

        public StartingRuleType RuleType { get; set; }

        /// <summary>
        /// Gets or sets the rule's XML (condition, schedule or client rule document).
        /// </summary>
        public string ConditionXml { get; set; }

        public ConditionStartingRuleTrigger Trigger { get; set; }

        public ConditionStartingRuleTarget Target { get; set; }

        public WorkflowStartType StartType
        {
            get
            {
                switch (RuleType)
                {
                    case StartingRuleType.Condition:
                        return WorkflowStartType.Condition;
                    case StartingRuleType.Schedule:
                        return WorkflowStartType.Schedule;
                    default:
                        return WorkflowStartType.Client;
                }
            }
        }

        public WorkflowStartingRuleInfo Clone()
        {
            return (WorkflowStartingRuleInfo)MemberwiseClone();
        }
    }
}
