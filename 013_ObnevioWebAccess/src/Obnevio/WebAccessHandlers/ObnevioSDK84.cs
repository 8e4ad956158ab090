using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using LFSO91Lib;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// Supplies group security identifiers for the security group provider interface, answered from
    /// the repository connection this instance is built with.
    /// </summary>
    internal class ObnevioSDK84 : Workflow.BusinessProcess.Security.ISecurityGroupProvider
    {
        private LFDatabase m_db;
        public ObnevioSDK84(LFDatabase db)
        {
            this.m_db = db;
        }

        //gets all the group identifiers the user with securityIdentifiers is part of
        //pass in the user's or the groups security identifier and it's type
        public string[] GetAllGroupIdentifiers(string securityIdentifier, bool isGroup)
        {
            string[] result;
            List<string> holder = new List<string>();

            // Groups are only known for the connected user, so any other identifier, or any group
            // identifier, yields an empty array.
            if (String.Equals(m_db.CurrentConnection.SID, securityIdentifier, StringComparison.InvariantCultureIgnoreCase))
            {
                foreach (string groupName in m_db.CurrentConnection.GetGroupNames())
                {
                    // The cast assumes every group name resolves to a securable trustee; a name
                    // that does not will throw here.
                    LFSecurableTrustee group = (LFSecurableTrustee)this.m_db.GetTrusteeByName(groupName);
                    holder.Add((String)group.SID);
                }
            }
            result = holder.ToArray();
            return result;
        }
    }
}
