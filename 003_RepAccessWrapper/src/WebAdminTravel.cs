using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Audit;
using WebAdminShared.DataObjects;
using WebAdminResources.Properties;

namespace RepAccessWrapper
{
    /// <summary>
    /// Every traversal method adds each SID it enters to this one visited set and never removes it.
    /// Nothing here clears the set, so a second traversal on the same instance skips every SID an
    /// earlier traversal reached.
    /// </summary>
    public class WebAdminTravel
    {
        private HashSet<SecurityIdentifier> m_arrivedGroup = new HashSet<SecurityIdentifier>();
        private List<SecurityIdentifier> _trusteeGroups;

        /// <summary>
        /// This must be set before a traversal starts. When it is null, no traversal follows
        /// inherited groups at all. Only groups in this list are followed from EnumInheritedGroups,
        /// and in TravelEffectiveReasons from the linked accounts too.
        /// </summary>
        public List<SecurityIdentifier> m_trusteeGroups {
            get { return _trusteeGroups; }
            set { _trusteeGroups = value; }
        }

        private Session m_Session;

        public WebAdminTravel(Session session)
        {
            m_Session = session;
        }

        /**
         * Recursively travel the group tree of an account for effective tags to generate the effective
         * tag list which contains effective tag information and the list of accounts that are using them.
         */

        public void TravelEffectivetags( SecurityIdentifier sid, ref List<EffectiveInfo> tagList)
        {
            //The trustee is identified as an user
            m_arrivedGroup.Add(sid);
            // Account SIDs walk their Groups property. Any other SID is handled as a Windows or
            // LDAP trustee through its linked accounts.
            if ( AccountReference.IsAccountSid(sid) ) //true if the SID identifies a Obnevio user or group.
            {
                //get account info

                AccountInfo ainfo = Account.GetInfo(sid, m_Session);
                AccountReference accRef = new AccountReference(ainfo.Sid, m_Session);

                //For each tag assigned to the account
                foreach (AssignedTag id in Trustee.GetInfo(sid, m_Session).Tags) //Assigned tag collection
                {
                    // Tag IDs stay unique in tagList as long as the caller's list has no
                    // duplicates, because an entry is added only when this scan finds none.
                    // Example: tag 7 on a user and on one of its groups gives one entry with two
                    // trustees.
                    bool found = false;
                    foreach (EffectiveInfo info in tagList)
                    {
                        if (id.TagId == info.ID)
                        {
                            found = true;
                            info.Trustees.Add(new WebTypeTrustee(ainfo.Name, WebTrusteeTypeFormatter.FormattWebTrusteeType(accRef.ToSecurityIdentifier().Value, accRef.TrusteeType, accRef.IsUser)));

                        }
                    }
                    if (!found)
                    {
                        EffectiveInfo info2 = new EffectiveInfo();
                        info2.ID = id.TagId;
                        info2.Name = id.TagName;

                        info2.Trustees.Add(new WebTypeTrustee( ainfo.Name, (WebTrusteeType)ainfo.TrusteeType));
                        tagList.Add(info2);
                    }
                }
                //end loop

                //Travel the account group list and recursive loop
                foreach (String id in ainfo.Groups) //id type is PropId.AccountGroupIdList
                {
                    AccountReference accRef2 = new AccountReference(id, m_Session);
                    //only travel the group which has not been travelled.
                    //add this filter to avoid infinite recursive loop
                    if (!m_arrivedGroup.Contains(accRef2.ToSecurityIdentifier()))
                    {
                        TravelEffectivetags(accRef2.ToSecurityIdentifier(), ref  tagList);
                    }
                }
            }
            else
            {
                //The trustee is identified as an group
                //trustee is a group
                //get group tasgs
                //get accounts list which group belongto 

                //get Linked Accounts: trustee is a windows or ldap group
                //if there is a user, linked to it, then calculate permissions for it, if not, return nothing
                AccountReference accRef = new AccountReference(sid, m_Session);

                AccountReference userAccount = null;

                AccountReferenceCollection linkedAccounts = Trustee.GetLinkedAccounts(sid, m_Session); //includes lf, windows, and ldap groups)
                foreach (AccountReference accRef2 in linkedAccounts)
                {
                    // The redirect here happens only when the trustee itself is also a user. A
                    // group trustee never redirects and always records its own tags.
                    if ((accRef.IsUser == true) && accRef2.IsUser == true)
                    {
                        userAccount = accRef2;
                        break;
                    }
                }

                if (userAccount != null)
                {
                    // trustee only has to recurse to other member of the linked group, as they are effectively the same.
                    TravelEffectivetags(userAccount.ToSecurityIdentifier(), ref tagList);

                    // Returning skips this trustee's own tags and its inherited-group walk, so
                    // both are reported only through the linked user.
                    return;
                }
                else
                {
                    //get this trustee info
                    TrusteeInfo info = Trustee.GetInfo(sid, m_Session);

                    //For each tag assigned to the account
                    foreach (AssignedTag id in info.Tags) //Assigned tag collection
                    {
                        bool found = false;
                        foreach (EffectiveInfo info2 in tagList)
                        {
                            if (id.TagId == info2.ID)
                            {
                                found = true;
                                info2.Trustees.Add(new WebTypeTrustee(info.TrusteeType == TrusteeType.LdapGroup ? info.LdapFriendlyName : accRef.AccountName,
                                    WebTrusteeTypeFormatter.FormattWebTrusteeType(accRef.ToSecurityIdentifier().Value, accRef.TrusteeType, accRef.IsUser)));
                            }
                        }
                        if (!found)
                        {
                            EffectiveInfo info3 = new EffectiveInfo();
                            info3.ID = id.TagId;
                            info3.Name = id.TagName;

                            info3.Trustees.Add(new WebTypeTrustee(info.TrusteeType == TrusteeType.LdapGroup ? info.LdapFriendlyName : accRef.AccountName,
                                WebTrusteeTypeFormatter.FormattWebTrusteeType(accRef.ToSecurityIdentifier().Value, accRef.TrusteeType, false)));

                            tagList.Add(info3);
                        }
                    }
                    //end loop

                    foreach (AccountReference linkedRef in linkedAccounts)
                    {
                        // Only linked groups are followed, so linked users are never visited from
                        // a group trustee.
                        if (linkedRef.IsUser == false && !m_arrivedGroup.Contains(linkedRef.ToSecurityIdentifier()))
                        {
                            TravelEffectivetags(linkedRef.ToSecurityIdentifier(), ref tagList);
                        }
                    }
                }
                //The trustee is candidate for privilegeTags
                //For each groups (directly or indirectly) that the candidate joined in
                {
                    //travel the privilegeTags candidate group tree
                    // all users and groups in the enumInheritedGroups will only be LFgroups and local groups

                    if (!accRef.ToSecurityIdentifier().Value.Equals("S-1-1-0")) //everyone
                    {
                        // Everyone is never expanded into its inherited groups. Unvisited
                        // inherited groups are walked only when listed in m_trusteeGroups, and
                        // when m_trusteeGroups is null none are walked.
                        AccountReferenceCollection groupsOfGroupsTrusteeIsIn = Trustee.EnumInheritedGroups(accRef.ToSecurityIdentifier(), m_Session);

                        foreach (AccountReference groupAccount in groupsOfGroupsTrusteeIsIn)
                        {
                            // only traverse the group tree of the groups with a privilege tag. Other groups will
                            // not be found in the query with expand effective = true.
                            // m_trusteeGroups is set prior to calling TravelEffectiveRights
                            if (!m_arrivedGroup.Contains(groupAccount.ToSecurityIdentifier()) &&
                                m_trusteeGroups != null && m_trusteeGroups.Contains(groupAccount.ToSecurityIdentifier()))
                            {
                                //only travel the group which has not been travelled.
                                //add this filter to avoid infinite recursive loop
                                TravelEffectivetags(groupAccount.ToSecurityIdentifier(), ref tagList);
                            }
                        }
                    }
                }
            }
        }

        /**
         * Recursively traveling through the group tree to find the of effective security groups.
         */
         
        public void Travel_Auditing( ref bool isFirst, SecurityIdentifier sid, ref WebAuditClasses auditing_success, ref WebAuditClasses auditing_fail)
        {
            //The trustee is identified as an user
            //add the given sid to the list

            m_arrivedGroup.Add(sid);

            TrusteeInfo info = Trustee.GetInfo(sid, m_Session);

            //auditMask, feature flags, or privileges
            if (!isFirst)
            {
                // isFirst is shared by ref across the whole recursion, so only the first trustee
                // entered has its masks left out, and every later trustee is OR'd in. Example: the
                // start user has success mask 0x4 and its two groups have 0x1 and 0x2; a success
                // value starting at 0 ends as 0x3, not 0x7.
                auditing_success = auditing_success | (WebAuditClasses)info.SuccessAuditMask;
                auditing_fail = auditing_fail | (WebAuditClasses)info.FailureAuditMask;
            }
            else
            {
                isFirst = false;
            }

            // The masks of a trustee with an explicit assignment are already OR'd above, and only
            // its groups are not walked. If the starting SID itself has an assignment, the method
            // returns with both masks unchanged.
            if (info.AuditMaskAssigned)
            {
                //means this trustee already have the result of auditing so, no need to traverse it anymore.
                //program never comes here while privilege class is :Auditing_Reason
                //why? the Travel_auditing is only called when find there is no explicit class assigned to account
                return;
            }
            if (AccountReference.IsAccountSid(sid))//true if the SID identifies a Obnevio user or group.
            {
                //This trustee is an user
                //get account info
                AccountInfo ainfo = Account.GetInfo(sid, m_Session);

                //Travel the account group list and recursive loop
                foreach (String id in ainfo.Groups)
                {
                    //begin to loop through this group
                    if (!m_arrivedGroup.Contains(new AccountReference(id, m_Session).ToSecurityIdentifier()))
                    {
                        //only travel the group which has not been travelled.
                        //add this filter to avoid infinite recursive loop
                        Travel_Auditing(ref isFirst, new AccountReference(id, m_Session).ToSecurityIdentifier(),
                            ref auditing_success, ref auditing_fail);
                    }
                }
                //end loop
            }
            else
            {
                //This trustee is a group
                //get this trustee info
                
                //get Linked Accounts: trustee is a windows or ldap group
                //if there is a user, linked to it, then calculate permissions for it, if not, return nothing
                AccountReferenceCollection linkedAccounts = Trustee.GetLinkedAccounts(sid, m_Session); //includes lf, windows, and ldap groups)
                // There is no redirect to a linked user here, unlike the other traversals. Every
                // unvisited linked account, user or group, is walked and its masks are OR'd in.
                foreach (AccountReference accRef2 in linkedAccounts)
                {
                    if (!m_arrivedGroup.Contains(accRef2.ToSecurityIdentifier()))
                    {
                        // trustee only has to recurse to other member of the linked group, as they are effectively the same.
                        Travel_Auditing(ref isFirst, accRef2.ToSecurityIdentifier(), ref auditing_success, ref auditing_fail);
                    }
                }

                //The trustee is candidate for privilege
                //For each groups (directly or indirectly) that the candidate joined in
                {
                    //travel the privilege candidate group tree
                    // all users and groups in the enumInheritedGroups will only be LFgroups and local groups

                    AccountReferenceCollection groupsOfGroupsTrusteeIsIn = Trustee.EnumInheritedGroups(sid, m_Session);

                    // The inherited groups of every group trustee, Everyone included, are
                    // enumerated here. Only those listed in m_trusteeGroups are walked.
                    foreach (AccountReference groupAccount in groupsOfGroupsTrusteeIsIn)
                    {
                        // only traverse the group tree of the groups with a privilege tag. Other groups will
                        // not be found in the query with expand effective = true.
                        // m_trusteeGroups is set prior to calling TravelEffectiveRights
                        if (!m_arrivedGroup.Contains(groupAccount.ToSecurityIdentifier()) &&
                            m_trusteeGroups != null && m_trusteeGroups.Contains(groupAccount.ToSecurityIdentifier()))
                        {
                            //only travel the group which has not been travelled.
                            //add this filter to avoid infinite recursive loop
                            //auditMask is OR'd. It isn't an orderly enumeration, but the inheritance of auditing is OR'd.
                            Travel_Auditing(ref isFirst, groupAccount.ToSecurityIdentifier(), ref auditing_success, ref auditing_fail);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds the trustee to one entry per audit reason of the given event type, keyed by reason
        /// Id. An entry's Name comes from the first trustee that brings that reason.
        /// </summary>
        private void InspectReasons(TrusteeInfo trusteeInfo,AccountReference aInfo,AuditEventType type, ref List<EffectiveInfo> list)
        {


            foreach (AuditReason id in Auditing.GetAuditReasons(trusteeInfo.Sid, type, m_Session))//type id is class of AuditReason
            {

                bool found = false;
                foreach (EffectiveInfo info in list)
                {
                    if (id.Id == info.ID)
                    {
                        found = true;
                        info.Trustees.Add(new WebTypeTrustee(trusteeInfo.TrusteeType == TrusteeType.LdapGroup ? trusteeInfo.LdapFriendlyName : aInfo.AccountName,
                            WebTrusteeTypeFormatter.FormattWebTrusteeType(aInfo.ToSecurityIdentifier().Value, aInfo.TrusteeType, aInfo.IsUser)));

                    }
                }
                if (!found)
                {
                    EffectiveInfo info2 = new EffectiveInfo();
                    info2.ID = id.Id;
                    info2.Name = id.ReasonText;

                    info2.Trustees.Add(new WebTypeTrustee(trusteeInfo.TrusteeType == TrusteeType.LdapGroup ? trusteeInfo.LdapFriendlyName : aInfo.AccountName,
                        WebTrusteeTypeFormatter.FormattWebTrusteeType(aInfo.ToSecurityIdentifier().Value, aInfo.TrusteeType, aInfo.IsUser)));
                    list.Add(info2);
                }
            }
        }

        /// <summary>
        /// Collects the audit reasons of one event type from sid and from every group the walk
        /// reaches, appending them to list.
        /// </summary>
        public void TravelEffectiveReasons(SecurityIdentifier sid, AuditEventType type, ref List<EffectiveInfo> list)
        {
            //The trustee is identified as an user
            //add the given sid to the list
            m_arrivedGroup.Add(sid);

            // get this trustee account info
            AccountReference accRef = new AccountReference(sid, m_Session);
            TrusteeInfo info = Trustee.GetInfo(sid, m_Session);

            if (AccountReference.IsAccountSid(sid)) //true if the SID identifies a Obnevio user or group.
            {
                // all users and groups in the Groups property of this account will only be LFgroups and local groups

                //This trustee is an user
                //for each audit reason that directly belongs to this account
                InspectReasons( info,accRef,type, ref list);

                AccountInfo ainfo = Account.GetInfo(sid, m_Session);
                //Travel the account group list and recursive loop
                foreach (String id in ainfo.Groups)//"id" type is PropId.AccountGroupIdList 
                {
                    //begin to loop through this group
                    if (!m_arrivedGroup.Contains(new AccountReference(id, m_Session).ToSecurityIdentifier()))
                    {
                        //only travel the group which has not been travelled.
                        //add this filter to avoid infinite recursive loop
                        TravelEffectiveReasons(new AccountReference(id, m_Session).ToSecurityIdentifier(), type, ref  list);
                    }
                }
                //end loop

            }
            else
            {
                //This trustee is a group

                //get this trustee info
                TrusteeInfo tInfo = Trustee.GetInfo(sid, m_Session);

                //get Linked Accounts: trustee is a windows or ldap group
                //if there is a user, linked to it, then calculate reasons for it, and do not calculate reasons for the group
                AccountReference userAccount = null;

                AccountReferenceCollection linkedAccounts = Trustee.GetLinkedAccounts(sid, m_Session); //includes lf, windows, and ldap groups)
                foreach (AccountReference accRef2 in linkedAccounts)
                {
                    // The first linked user found wins, whatever the trustee's own type, and later
                    // linked users are ignored.
                    if (accRef2.IsUser)
                    {
                        userAccount = accRef2;
                        break;
                    }
                }

                if (userAccount != null)
                {
                    // trustee only has to recurse to other member of the linked group, as they are effectively the same.
                    TravelEffectiveReasons(userAccount.ToSecurityIdentifier(), type, ref list);
                    // Returning skips this group's own reasons and its group walk, so they are
                    // reported only through the linked user.
                    return;
                }


                //This trustee is an group
                //for each audit reason that directly belongs to this group
                InspectReasons(tInfo, accRef, type, ref list);

                //The trustee is candidate for privilege tags
                //For each groups (directly or indirectly) that the candidate joined in
                {
                 //travel the privilege candidate group tree
                 // all users and groups in the enumInheritedGroups will only be LFgroups and local groups

                    AccountReferenceCollection groupsOfGroupsTrusteeIsIn = Trustee.EnumInheritedGroups(sid, m_Session);

                    // Linked groups are followed only when they are also in m_trusteeGroups. The
                    // rights and tags walks differ: they follow every unvisited linked group.
                    foreach (AccountReference groupAccount in groupsOfGroupsTrusteeIsIn.Union(linkedAccounts))
                    {
                        // only traverse the group tree of the groups with a privilege tag. Other groups will
                        // not be found in the query with expand effective = true.
                        // m_trusteeGroups is set prior to calling TravelEffectiveRights
                        if (!m_arrivedGroup.Contains(groupAccount.ToSecurityIdentifier()) &&
                            m_trusteeGroups != null && m_trusteeGroups.Contains(groupAccount.ToSecurityIdentifier()))
                        {
                            //only travel the group which has not been travelled.
                            //add this filter to avoid infinite recursive loop
                            TravelEffectiveReasons(groupAccount.ToSecurityIdentifier(), type, ref list);
                        }
                    }
                }
            }
        }

        /**
         * Recursive loop and find the total effective rights
         * This Method will still hold the ability to travel ldap groups. Due to backward compability with server 6.x  
         * It only has limited ability on these new Local groups which are added to meet the requirements of the 
         * containment only AD implementation.  Also, the limited implementation only makes sense for Membership queries
         * where the application is not adding a view authorization to the ldap group.
         */

        public void TravelEffectiveRights(SecurityIdentifier sid, ref WebEffectiveRights [] feList, ref WebEffectiveRights [] prList)
        {
            //The trustee is identified as an user
            //add the given sid to the list
            m_arrivedGroup.Add(sid);
            if (AccountReference.IsAccountSid(sid)) //true if the SID identifies a Obnevio user or group.
            {
                // all users and groups in the Groups property of this account will only be LFgroups and local groups

                //This trustee is an user
                //get account info
                AccountInfo ainfo = Account.GetInfo(sid, m_Session);

                //get account rights and add it to the list
                for (int i = 0; i < WebAdminTrusteeRight.Features.Length; ++i)
                {
                    // feList and prList must be index-aligned with Features and Privilieges, at
                    // least as long, and hold non-null entries. A feature counts when any of its
                    // bits is set. Example: Features[i] of 0x6 and FeatureRights of 0x2 gives a
                    // match.
                    if ((ainfo.FeatureRights & WebAdminTrusteeRight.Features[i]) != 0)
                    {
                        // Every account type other than LfUser is reported as an Obnevio group.
                        feList[i].Trustees.Add(new WebTypeTrustee(ainfo.Name, ainfo.TrusteeType.Equals(TrusteeType.LfUser) ? WebTrusteeType.ObnevioUser : WebTrusteeType.ObnevioGroup));
                    }
                }

                for (int i = 0; i < WebAdminTrusteeRight.Privilieges.Length; ++i)
                {
                    if ((ainfo.Privileges & WebAdminTrusteeRight.Privilieges[i]) != 0)
                    {
                        prList[i].Trustees.Add(new WebTypeTrustee(ainfo.Name, ainfo.TrusteeType.Equals(TrusteeType.LfUser) ? WebTrusteeType.ObnevioUser : WebTrusteeType.ObnevioGroup));
                    }
                }

                //Travel the account group list and recursive loop
                foreach (String id in ainfo.Groups)//"id" type is PropId.AccountGroupIdList 
                {
                    //begin to loop through this group
                    if (!m_arrivedGroup.Contains(new AccountReference(id, m_Session).ToSecurityIdentifier()))
                    {
                        //only travel the group which has not been travelled.
                        //add this filter to avoid infinite recursive loop
                        TravelEffectiveRights(new AccountReference(id, m_Session).ToSecurityIdentifier(), ref  feList, ref prList);
                    }
                }
                //end loop

            }
            else
            {
                //The trustee is identified as an group
                //trustee is a group
                //get group rights from the trustee info
                //get accounts list which group belongto 

                //get Linked Accounts: trustee is a windows or ldap group
                //if there is a user, linked to it, then calculate permissions for it, if not, return nothing
                AccountReference accRef = new AccountReference(sid, m_Session);
                TrusteeInfo info = Trustee.GetInfo(sid, m_Session);

                AccountReference userAccount = null;

                AccountReferenceCollection linkedAccounts = Trustee.GetLinkedAccounts(sid, m_Session); //includes lf, windows, and ldap groups)
                foreach (AccountReference accRef2 in linkedAccounts)
                {
                    if (accRef2.IsUser)
                    {
                        userAccount = accRef2;
                        break;
                    }
                }

                if (userAccount != null)
                {
                    // trustee only has to recurse to other member of the linked group, as they are effectively the same.
                    TravelEffectiveRights(userAccount.ToSecurityIdentifier(), ref feList, ref prList);
                    // Returning skips the group's own rights and every further walk from it.
                    return;
                }

              
                //check rights that belongsto the trustee

                for (int i = 0; i < WebAdminTrusteeRight.Features.Length; ++i)
                {
                    if (info.HasAnyFeatureRights(WebAdminTrusteeRight.Features[i]))
                    {
                        // LDAP trustees show their friendly name and map to LdapUser or LdapGroup.
                        // Any other trustee is Everyone when its SID matches, and otherwise a
                        // Windows user or group.
                        feList[i].Trustees.Add(new WebTypeTrustee(accRef.TrusteeType == TrusteeType.LdapGroup ? info.LdapFriendlyName : accRef.AccountName,
                             accRef.TrusteeType == TrusteeType.LdapGroup ? 
                                accRef.IsUser ? WebTrusteeType.LdapUser : WebTrusteeType.LdapGroup 
                             : accRef.ToSecurityIdentifier().Value.Equals(WebTrusteeSid.EVERYONE_SID) ? 
                             WebTrusteeType.Everyone : accRef.IsUser ? WebTrusteeType.WindowsUser : WebTrusteeType.WindowsGroup ));
                    }
                }

                for (int i = 0; i < WebAdminTrusteeRight.Privilieges.Length; ++i)
                {
                    if (info.HasAnyPrivileges(WebAdminTrusteeRight.Privilieges[i]))
                    {
                        prList[i].Trustees.Add(new WebTypeTrustee(accRef.TrusteeType == TrusteeType.LdapGroup ? info.LdapFriendlyName : accRef.AccountName,
                             accRef.TrusteeType == TrusteeType.LdapGroup ?
                                accRef.IsUser ? WebTrusteeType.LdapUser : WebTrusteeType.LdapGroup
                             : accRef.ToSecurityIdentifier().Value.Equals(WebTrusteeSid.EVERYONE_SID) ?
                             WebTrusteeType.Everyone : accRef.IsUser ? WebTrusteeType.WindowsUser : WebTrusteeType.WindowsGroup));
                    }
                }

                //now travel the linked accounts
                //trustee is a windows or ldap group
                //for each user who belongs to the group
                //get the linked user account             

                foreach (AccountReference linkedRef in linkedAccounts)
                {
                    if (linkedRef.IsUser == false && !m_arrivedGroup.Contains(linkedRef.ToSecurityIdentifier()))
                    {
                        TravelEffectiveRights(linkedRef.ToSecurityIdentifier(), ref feList, ref prList);
                    }
                }


                //The trustee is candidate for privilege tags
                //For each groups (directly or indirectly) that the candidate joined in
                {
                    //travel the privilege candidate group tree
                    // all users and groups in the enumInheritedGroups will only be LFgroups and local groups

                    if (!accRef.ToSecurityIdentifier().Value.Equals("S-1-1-0")) //everyone
                    {
                        // Everyone is never expanded into inherited groups. Unvisited inherited
                        // groups are walked only when listed in m_trusteeGroups.
                        AccountReferenceCollection groupsOfGroupsTrusteeIsIn = Trustee.EnumInheritedGroups(accRef.ToSecurityIdentifier(), m_Session);

                        foreach (AccountReference groupAccount in groupsOfGroupsTrusteeIsIn)
                        {
                            // only traverse the group tree of the groups with a privilege tag. Other groups will
                            // not be found in the query with expand effective = true.
                            // m_trusteeGroups is set prior to calling TravelEffectiveRights
                            if (!m_arrivedGroup.Contains(groupAccount.ToSecurityIdentifier()) &&
                                m_trusteeGroups != null && m_trusteeGroups.Contains(groupAccount.ToSecurityIdentifier()))
                            {
                                //only travel the group which has not been travelled.
                                //add this filter to avoid infinite recursive loop
                                TravelEffectiveRights(groupAccount.ToSecurityIdentifier(), ref feList, ref prList);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports the granted or denied authentication settings that reach id through its
        /// inherited groups or Everyone. id must be a SID in string form, and the
        /// SecurityIdentifier constructor throws on anything else.
        /// </summary>
        public WebAuthInheritList GetEffectiveAuthList(string id)
        {
            SecurityIdentifier sid = new SecurityIdentifier(id);
            AccountReference accRef = new AccountReference(sid, m_Session);

            List<SecurityIdentifier> listOfSIDs = Trustee.EnumInheritedGroups(sid, m_Session).Select(g => g.ToSecurityIdentifier()).ToList();

            SecurityIdentifier everyone_sid = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            // Everyone is checked for every trustee, in addition to the inherited groups.
            listOfSIDs.Add(everyone_sid);

            List<SecurityIdentifier> grantedList = new List<SecurityIdentifier>();
            List<SecurityIdentifier> deniedList = new List<SecurityIdentifier>();

            WebAuthenticationType authType = WebAuthenticationType.NoSet;


            // For Windows accounts, Everyone counts only if it is among the enumerated granted or
            // denied accounts. For LDAP trustees, its setting is read separately and appended to
            // one list.
            if (accRef.TrusteeType == TrusteeType.WindowsAccount)
            {
                //use RepAccess API, enumerate windows accounts
                grantedList = Trustee.EnumGrantedWindowsAccounts(m_Session).Select(w => w.Sid).ToList();
                deniedList = Trustee.EnumDeniedWindowsAccounts(m_Session).Select(w => w.Sid).ToList();
            }
            else if (accRef.TrusteeType == TrusteeType.LdapGroup)
            {
                //get user authentication
                grantedList = Trustee.EnumGrantedLdapAccounts(m_Session).Select(l => l.Sid).ToList();
                deniedList = Trustee.EnumDeniedLdapAccounts(m_Session).Select(l => l.Sid).ToList();

                authType = WebAdminTrusteeWindowsLDAPUtil.GetWindowsAuthentication(everyone_sid, true, m_Session);
                if (authType == WebAuthenticationType.Trust)
                {
                    grantedList.Add(everyone_sid);
                }
                else if (authType == WebAuthenticationType.Deny)
                {
                    deniedList.Add(everyone_sid);
                }
            }

            //Travel granted and denied list
            //combine them together and return

            List<WebTypeTrustee> publiclist_grant = new List<WebTypeTrustee>();
            List<WebTypeTrustee> publiclist_deny = new List<WebTypeTrustee>();
            foreach (SecurityIdentifier p_sid in listOfSIDs)
            {
                if (grantedList.Contains(p_sid) || deniedList.Contains(p_sid))
                {
                    AccountReference aa = new AccountReference(p_sid, m_Session);
                    TrusteeInfo info = Trustee.GetInfo(p_sid, m_Session);
                    if (grantedList.Contains(p_sid))
                    {
                        publiclist_grant.Add(new WebTypeTrustee(
                            info.TrusteeType == TrusteeType.LdapGroup ? info.LdapFriendlyName : aa.AccountName,
                                WebTrusteeTypeFormatter.FormattWebTrusteeType(aa.ToSecurityIdentifier().Value, aa.TrusteeType, aa.IsUser)));
                    }
                    if (deniedList.Contains(p_sid))
                    {
                        publiclist_deny.Add(new WebTypeTrustee(
                            info.TrusteeType == TrusteeType.LdapGroup ? info.LdapFriendlyName : aa.AccountName,
                                WebTrusteeTypeFormatter.FormattWebTrusteeType(aa.ToSecurityIdentifier().Value, aa.TrusteeType, aa.IsUser)));
                    }
                }
            }

            // Deny wins. A single denied SID returns the deny list alone and drops every granted
            // one. Example: group A granted and group B denied gives Type Deny with only B. A SID
            // in both lists was added to both output lists before this check.
            if (publiclist_grant.Count > 0 && publiclist_deny.Count == 0)
            {
                return new WebAuthInheritList() { Accounts = publiclist_grant.ToArray(), Type = WebAuthenticationType.Trust };
            }
            else if (publiclist_deny.Count > 0)
            {
                return new WebAuthInheritList() { Accounts = publiclist_deny.ToArray(), Type = WebAuthenticationType.Deny };
            }
            // Accounts is null, not an empty array, when nothing matched. This includes every
            // trustee type other than WindowsAccount and LdapGroup, whose granted and denied lists
            // stay empty.
            return new WebAuthInheritList() { Accounts = null, Type = WebAuthenticationType.NoSet };
        }

        /*
         * Retrieve the list of windows/ldap list that the specified user belong to.
         * 
         * input : sid of a windows / ldap user 
         * output : list of windows / ldap groups
         */

        public List<SecurityIdentifier> EnumTrusteeGroups(SecurityIdentifier sid)
        {
            if (sid == null)
            {
                throw new WebAdminException(Resources.STR_SECURITYIDENTIFIER_ID_IS_NULL);
            }
            List<SecurityIdentifier> orgUserGroups = Trustee.GetLinkedAccounts(sid, m_Session).ToList()
                                                    .FindAll(w => !w.IsUser)
                                                    .Select(w => w.ToSecurityIdentifier()).ToList();
            // For an LDAP SID, the result is every LDAP group the repository knows as granted,
            // denied or secured, not only the groups containing sid, plus the linked groups. Union
            // drops duplicates.
            if (AccountReference.IsLdapAccountSid(sid))
            {
                List<TrusteeInfo> ldapList = Trustee.EnumGrantedLdapAccounts(m_Session).Union(Trustee.EnumDeniedLdapAccounts(m_Session))
                                            .Union(Trustee.EnumSecuredLdapAccounts(m_Session)).ToList();
                // real ldap groups only
                return ldapList.FindAll(l => !l.IsLdapUser).Select(l => l.Sid).Union(orgUserGroups).ToList();
            }
            else if (AccountReference.IsWindowsAccountSid(sid))
            {
                // most realistic case is local groups
                WindowsAccountReader winReader = Trustee.EnumAllWindowsAccounts(m_Session);
                // For a Windows SID, the result is every non-user Windows account the repository
                // enumerates, plus the linked groups.
                return winReader.Select(w => new AccountReference(w.Sid, m_Session)).ToList()
                                .FindAll(w => !w.IsUser)
                                .Select(w => w.ToSecurityIdentifier()).Union(orgUserGroups).ToList();                                
            }
            // Any other SID, account SIDs included, gives null rather than an empty list.
            return null;
        }
    }
}
