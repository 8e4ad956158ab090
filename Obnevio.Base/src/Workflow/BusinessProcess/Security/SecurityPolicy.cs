namespace Obnevio.Workflow.BusinessProcess.Security
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    public enum SecurityPolicyAccessType
    {
        StartWorkflow,
        ViewAssociatedTask
    }

    public enum SecurityPolicyAuthorization
    {
        Inherit,
        Allow,
        Deny
    }

    public class SecurityPolicyAccessRight
    {
        public SecurityPolicyAccessType AccessType { get; set; }

        public SecurityPolicyAuthorization Authorization { get; set; }
    }

    /// <summary>
    /// The rights of one trustee (user or group) on a business process.
    /// </summary>
    public class SecurityPolicyItem
    {
        public SecurityPolicyItem()
        {
            this.Rights = new List<SecurityPolicyAccessRight>();
        }

        public string SecurityIdentifier { get; set; }

        /// <summary>The trustee's name.</summary>
        public string DisplayValue { get; set; }

        /// <summary>The rights on an entry the trustee needs besides (access right letters).</summary>
        public string RequiredEntryAccessRights { get; set; }

        public List<SecurityPolicyAccessRight> Rights { get; private set; }
    }

    /// <summary>
    /// Who may start a business process and view its tasks. XML: a root element with Item
    /// elements (attributes Sid, DisplayValue, RequiredEntryAccessRights) holding Right elements
    /// (attributes AccessType, Authorization). A policy with no item lets everyone.
    /// </summary>
    public class SecurityPolicyDocument
    {
        public SecurityPolicyDocument()
        {
            this.Items = new List<SecurityPolicyItem>();
        }

        public List<SecurityPolicyItem> Items { get; private set; }

        public void LoadXml(string xml)
        {
            this.Items.Clear();
            if (string.IsNullOrEmpty(xml))
            {
                return;
            }
            foreach (XElement item in XElement.Parse(xml).Elements("Item"))
            {
                SecurityPolicyItem policyItem = new SecurityPolicyItem
                {
                    SecurityIdentifier = (string)item.Attribute("Sid"),
                    DisplayValue = (string)item.Attribute("DisplayValue"),
                    RequiredEntryAccessRights = (string)item.Attribute("RequiredEntryAccessRights") ?? string.Empty
                };
                policyItem.Rights.AddRange(item.Elements("Right").Select(r => new SecurityPolicyAccessRight
                {
                    AccessType = (SecurityPolicyAccessType)Enum.Parse(typeof(SecurityPolicyAccessType), (string)r.Attribute("AccessType")),
                    Authorization = (SecurityPolicyAuthorization)Enum.Parse(typeof(SecurityPolicyAuthorization), (string)r.Attribute("Authorization"))
                }));
                this.Items.Add(policyItem);
            }
        }
    }

    /// <summary>
    /// What a granted right asks of the entry.
    /// </summary>
    public class SecurityPolicyToken
    {
        public string EntryRightsString { get; set; }
    }

    /// <summary>
    /// The groups a trustee belongs to, as security identifiers.
    /// </summary>
    public interface ISecurityGroupProvider
    {
        string[] GetAllGroupIdentifiers(string securityIdentifier, bool isGroup);
    }

    /// <summary>
    /// Decides a user's right from a policy: a deny to the user or one of the user's groups wins,
    /// else an allow grants, else the right is refused.
    /// </summary>
    public class SecurityPolicyEvaluator
    {
        private readonly ISecurityGroupProvider groups;

        public SecurityPolicyEvaluator(ISecurityGroupProvider groups)
        {
            this.groups = groups;
        }

        public bool HasRight(SecurityPolicyDocument policy, string userSid, SecurityPolicyAccessType accessType, out SecurityPolicyToken token)
        {
            token = null;
            if (policy.Items.Count == 0)
            {
                token = new SecurityPolicyToken { EntryRightsString = string.Empty };
                return true;
            }

            HashSet<string> sids = new HashSet<string>(this.groups.GetAllGroupIdentifiers(userSid, false), StringComparer.OrdinalIgnoreCase) { userSid };
            bool allowed = false;
            foreach (SecurityPolicyItem item in policy.Items.Where(i => sids.Contains(i.SecurityIdentifier ?? string.Empty)))
            {
                foreach (SecurityPolicyAccessRight right in item.Rights.Where(r => r.AccessType == accessType))
                {
                    if (right.Authorization == SecurityPolicyAuthorization.Deny)
                    {
                        token = null;
                        return false;
                    }
                    if (right.Authorization == SecurityPolicyAuthorization.Allow && !allowed)
                    {
                        allowed = true;
                        token = new SecurityPolicyToken { EntryRightsString = item.RequiredEntryAccessRights };
                    }
                }
            }
            return allowed;
        }
    }
}
