/*
 * Administers a distributed-processing scheduler for the web admin: it resolves the scheduler's
 * host name, builds the list of Windows accounts and their authorization roles per node, grants or
 * revokes roles, and reports privacy security mode and the caller's own admin rights. Every public
 * method opens an AdminClientUtil for the given scheduler and port and disposes it before
 * returning. User listing merges the role-mapping lists of every node into one hashtable keyed by
 * account SID plus node host name, so an account holding several roles on a node appears once with
 * all of them. Role changes are sent one role at a time and are checked through
 * Util.CheckAdminOperationInfo, so the first error stops the loop as an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using Obnevio.DistributedProcessing.Common;
using Obnevio.DistributedProcessing.Common.Admin;
using WebAdminShared.DataObjects;
using WebAdminResources;
using WebAdminUtil;
using WebAdminShared;
using System.Collections;

namespace DistributeProcessInterface
{
    public class DistributeProcessAdmin
    {
        /// <summary>
        /// Connectivity failures are turned into localized WebAdminException messages naming the
        /// scheduler: an unreachable endpoint, a DPS fault, a DPS exception, and finally any other
        /// exception, whose own message is added to the text.
        /// </summary>
        public static String GetSchedulerHostName( String scheduler, int port)
        {
            try
            {
                using (AdminClientUtil admin = new AdminClientUtil(scheduler, port))
                    return admin.Instance.GetSchedulerAdminInfo().NodeAddress.NodeId.HostName;
            }
            catch (EndpointNotFoundException)
            {
                throw new WebAdminShared.DataObjects.WebAdminException(String.Format(WebAdminResources.Properties.Resources.DPS_INVALID_MACHINE, scheduler));
            }
            catch (FaultException<DpsFault>)
            {
                throw new WebAdminShared.DataObjects.WebAdminException(String.Format(WebAdminResources.Properties.Resources.DPS_INVALID_SCHEDULER, scheduler));
            }
            catch (DpsException)
            {
                throw new WebAdminShared.DataObjects.WebAdminException(String.Format(WebAdminResources.Properties.Resources.DPS_SERVICES_NOT_STARTED, scheduler));
            }
            catch (Exception exc)
            {
                throw new WebAdminShared.DataObjects.WebAdminException(String.Format(WebAdminResources.Properties.Resources.DPS_CANNOT_REGISTER, scheduler, exc.Message));
            }
        }
        /// <summary>
        /// Joins the localized names of the roles with commas in list order, for example
        /// ReadWriteAdministrator then Client gives the read-write admin text, a comma and the
        /// client text; role values not named in the switch are skipped.
        /// </summary>
        static String FormatRole(List<DPAuthorizationRole> list)
        {
            List<String> roleList = new List<String>();
            foreach (DPAuthorizationRole role in list)
            {
                switch (role)
                {
                    case DPAuthorizationRole.ReadWriteAdministrator:
                        roleList.Add(WebAdminResources.Properties.Resources.DPS_ROLE_READWRITE_ADMIN);
                    break;
                    case DPAuthorizationRole.ReadOnlyAdministrator:
                        roleList.Add(WebAdminResources.Properties.Resources.DPS_ROLE_READONLY_ADMIN);
                    break;
                    case DPAuthorizationRole.Client:
                        roleList.Add(WebAdminResources.Properties.Resources.DPS_ROLE_CLIENT);
                    break;
                    case DPAuthorizationRole.InterNode:
                        roleList.Add(WebAdminResources.Properties.Resources.DPS_ROLE_NODE);
                    break;
                }
            }
            return string.Join(",", roleList);
        }
        /// <summary>
        /// Accounts whose SID is the built-in Administrators group are marked as not editable; a
        /// SID string that SecurityIdentifier cannot parse throws, which is caught here, so it is
        /// also reported as not editable.
        /// </summary>
        static bool IsAccountEditable(String sid)
        {
            try
            {
                return !(new System.Security.Principal.SecurityIdentifier(sid).IsWellKnown(System.Security.Principal.WellKnownSidType.BuiltinAdministratorsSid));
            }
            catch { return false; }
        }
        /// <summary>
        /// Adds one role to each account of one node's list, creating the entry on first sight; the
        /// key joins SID and host name, so the same account on two nodes yields two separate
        /// entries.
        /// </summary>
        static void TraversalWindowsAccounts(Hashtable ht, List<WindowsAccount> list, String hostName, DPAuthorizationRole role)
        {
            String key;
            foreach (WindowsAccount item in list)
            {
                key = item.Sid + hostName;
                if (!ht.ContainsKey(key))
                {
                    ht[key] = new WebAdminShared.DataObjects.DistributeProcessUser()
                    {
                        Name = item.Name,
                        Node = hostName,
                        Role = new List<DPAuthorizationRole>(),
                        Sid = item.Sid,
                        Editable = IsAccountEditable( item.Sid),
                    };
                }
                ((WebAdminShared.DataObjects.DistributeProcessUser)ht[key]).Role.Add(role);
            }

            // Recomputes the display text of every entry in the table, not only those touched in
            // this call, so after the last call each entry's text matches its complete role list.
            foreach(var k in ht.Keys)
            {
                ((WebAdminShared.DataObjects.DistributeProcessUser)ht[k]).RoleForDisplay=FormatRole(((WebAdminShared.DataObjects.DistributeProcessUser)ht[k]).Role);
            }

        }

        /// <summary>
        /// Builds the user list across all nodes, or only the node whose host name equals worker
        /// when worker is non-empty; nodes without role mappings are skipped.
        /// </summary>
        public static WebAdminShared.DataObjects.DistributeProcessUser[] GetUsersList(String scheduler, String worker, int port)
        {
            using (AdminClientUtil admin = new AdminClientUtil(scheduler, port))
            {
                AdminInfo<NodeAdminInfo> info = admin.Instance.GetNodeInfo();

                Hashtable ht = new Hashtable();

                foreach (NodeAdminInfo item in info.Items)
                {
                    if (item.AuthorizationRoleMappings == null)
                        continue;

                    if (!String.IsNullOrEmpty(worker))
                    {
                        // String.Equals here is an ordinal, case-sensitive comparison, so the
                        // worker name must match the node's host name exactly.
                        if (!String.Equals(worker, item.NodeAddress.NodeId.HostName))
                            continue;
                    }

                    // The four calls share the table, which merges an account's roles on this node
                    // into one entry.
                    TraversalWindowsAccounts(ht, item.AuthorizationRoleMappings.ReadWriteAdministrators.WindowsAccounts, item.NodeAddress.NodeId.HostName, DPAuthorizationRole.ReadWriteAdministrator);
                    TraversalWindowsAccounts(ht, item.AuthorizationRoleMappings.ReadOnlyAdministrators.WindowsAccounts, item.NodeAddress.NodeId.HostName, DPAuthorizationRole.ReadOnlyAdministrator);
                    TraversalWindowsAccounts(ht, item.AuthorizationRoleMappings.Clients.WindowsAccounts, item.NodeAddress.NodeId.HostName, DPAuthorizationRole.Client);
                    TraversalWindowsAccounts(ht, item.AuthorizationRoleMappings.Nodes.WindowsAccounts, item.NodeAddress.NodeId.HostName, DPAuthorizationRole.InterNode);
                }

                var iter = ht.Values.GetEnumerator();
                List<WebAdminShared.DataObjects.DistributeProcessUser> list = new List<WebAdminShared.DataObjects.DistributeProcessUser>();
                while (iter.MoveNext())
                {
                    list.Add((WebAdminShared.DataObjects.DistributeProcessUser)iter.Current);
                }

                
                // Sorted by account name; entries for the same name on different nodes remain
                // separate.
                return list.OrderBy(left => left.Name).ToArray();
            }
        }

        /// <summary>
        /// Grants each user every role in its Role list on the user's node, one request per role,
        /// and throws on the first error, leaving roles granted before it in place.
        /// </summary>
        public static void AddUsers( String scheduler, int port, WebAdminShared.DataObjects.DistributeProcessUser[] users)
        {
            using(AdminClientUtil admin = new AdminClientUtil( scheduler, port))
            {
                List<string> sidList;

                foreach (WebAdminShared.DataObjects.DistributeProcessUser user in users)
                {
                    // When a name is given, the SID is looked up from that name and the supplied
                    // Sid is ignored; only an empty name falls back to user.Sid.
                    sidList = new List<string>()
                    { 
                        String.IsNullOrEmpty(user.Name) ? user.Sid : WebNTAccount.GetSidByUserName(user.Name) 
                    };
                        
                    foreach (var role in user.Role)
                    {
                        // The role enum is cast by numeric value, so the web-admin role values
                        // must line up with the scheduler's AuthorizationRole values.
                        Util.CheckAdminOperationInfo( admin.Instance.AddAuthorizationRoleToPrincipal(user.Node, new AuthorizationRoleModificationArgs(){
                            Role = (AuthorizationRole)role,
                            WindowsUserOrGroupSids = sidList
                        }) );
                    }
                }
            }
        }

        /// <summary>
        /// Revokes each listed role from the user's SID on the user's node, one request per role,
        /// stopping with an exception at the first error.
        /// </summary>
        public static void RemoveUsers(String scheduler, int port, WebAdminShared.DataObjects.DistributeProcessUser[] users)
        {
            using (AdminClientUtil admin = new AdminClientUtil(scheduler, port))
            {
                
                List<string> sidList;

                foreach (WebAdminShared.DataObjects.DistributeProcessUser user in users)
                {
                    sidList = new List<string>(){user.Sid};

                    foreach (var role in user.Role)
                    {
                        Util.CheckAdminOperationInfo(admin.Instance.RemoveAuthorizationRoleFromPrincipal(user.Node, new AuthorizationRoleModificationArgs()
                        {
                            Role = (AuthorizationRole)role,
                            WindowsUserOrGroupSids = sidList
                        }));
                    }
                }
            }
        }

        // name:  the host name of a node or the single Scheduler/Supervisor
        // return: true: the privacy security mode of that node is not off.
        public static bool GetPrivacySecurityMode( String scheduler, int port, String name)
        {

            // A node matches when its host name equals name ignoring case, or when it is the
            // scheduler and name equals the scheduler argument; the first match decides the
            // result, and with no match FirstOrDefault yields false.
            using (AdminClientUtil admin = new AdminClientUtil(scheduler, port))
            {
                List<Obnevio.DistributedProcessing.Common.Admin.NodeAdminInfo> nodes = admin.Instance.GetNodeInfo().Items;

                return (
                   from node in nodes
                    where node.NodeAddress.NodeId.HostName.Equals(name, StringComparison.OrdinalIgnoreCase)
                       || (node.IsScheduler && scheduler.Equals(name, StringComparison.OrdinalIgnoreCase))
                    select new { node }
                    into info
                    select !(info.node.NodeAddress.PrivacySecurityMode == PrivacySecurityMode.Off)).FirstOrDefault();
            }
        }
        
        /// <summary>
        /// Makes two separate calls on one connection: the caller's roles set the two admin flags,
        /// and the scheduler's own address tells whether security is in use, meaning its privacy
        /// security mode is anything but Off.
        /// </summary>
        public static WebAdminShared.DataObjects.DistributeProcessContext GetDPSContext(String scheduler, int port)
        {
            using (AdminClientUtil admin = new AdminClientUtil(scheduler, port))
            {
                AdminCallerSecurityInfo info = admin.Instance.GetCallerSecurityInfo();
                SchedulerAdminInfo schInfo = admin.Instance.GetSchedulerAdminInfo();
                
                return new WebAdminShared.DataObjects.DistributeProcessContext()
                {
                    IsReadWriteAdmin = info.AuthorizedRoles.Contains(AuthorizationRole.ReadWriteAdmin),
                    IsReadOnlyAdmin = info.AuthorizedRoles.Contains(AuthorizationRole.ReadOnlyAdmin),
                    SchedulerName = scheduler,
                    usingSecurity = !(schInfo.NodeAddress.PrivacySecurityMode == PrivacySecurityMode.Off)
                };
            }
        }
    }
}
