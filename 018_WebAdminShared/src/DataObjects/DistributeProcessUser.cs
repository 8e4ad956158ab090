/*
 * Describes one user entry: name, SID, node, a display string for the roles, the typed role list
 * and whether the entry can be edited.
 */
using System;
using System.Collections.Generic;

namespace WebAdminShared.DataObjects
{
    public class DistributeProcessUser
    {
        public String Name { get; set; }
        public String Sid { get; set; }
        public String Node { get; set; }
        public String RoleForDisplay { get; set; }
        public List<DPAuthorizationRole> Role { get; set; }
        public bool Editable { get; set; }
    }
}
