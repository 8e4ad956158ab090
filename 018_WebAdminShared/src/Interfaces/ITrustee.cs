/*
 * Declares the trustee administration contract: lookups, listings, per-trustee settings, global
 * policy settings, group membership and XML import and export. Most members that act on one
 * trustee take a string id or sid, while password policy, account lockout and toolbar settings
 * take no id. Reads and writes come in Get/Set pairs over the same data object, and several
 * setters return that object type rather than void.
 */
using System;
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface ITrustee
    {

        SessionPriviliegs GetPriInfo(string sid);
        string GetNameFromSid(string sid);
        WebTrustee[] GetList();
        /// <summary>
        /// Same result type as the parameterless overload, with a JqRequestData argument added for
        /// request options.
        /// </summary>
        WebTrustee[] GetList(JqRequestData reqData);
        WebSecueTag[] GetTagsList(string id);
        void SetassignTag(string id, WebTrustee info);

        EffectiveInfo[] GetEffectiveTags(string id);
        /// <summary>
        /// Takes a showSysAttr flag as well as JqRequestData, so one call both chooses system
        /// attribute inclusion and carries the request options.
        /// </summary>
        WebAttributes[] GetAccountAttributesList(string id, bool showSysAttr, JqRequestData reqData);
        void AddAccountAttributes(string id, WebAttributes attrInfo);
        void RemoveAccountAttributes(string id, WebAttributes[] list);
        void ModifyAccountAttributes(string id, WebAttributes attrInfo);

        AuditInfo GetAuditInfo(string id);
        void SetAuditInfo(string id, AuditInfo info);

        WebLfUser GetPasswordPolicy();
        PasswordPolicyInfo GetPasswordPolicyInfo();
        /// <summary>
        /// Returns a PasswordPolicyInfo rather than void, so callers get an object of the written
        /// type back from the write.
        /// </summary>
        PasswordPolicyInfo SetPasswordPolicyInfo(PasswordPolicyInfo info);

        AccountLockoutInfo GetAccountLockoutInfo();
        AccountLockoutInfo SetAccountLockoutInfo(AccountLockoutInfo info);

        WebTrustee GetGeneralInfo(string id);
        WebTrustee SetGeneralInfo(string id, WebTrustee Info);
        void SetWindowsAuthentication(string id, WebAuthenticationType info, bool readOnlyAccess);

        WebAccountRightsInfo GetAccountRightsInfo(string id);

        string[] GetGroupsNamesList();
        bool GetCreateObnevioUserInfo();
        WebAuditReason GetReasons(string id, int type);
        /// <summary>
        /// GetReasons takes an id while SetReasons takes a sid, and all three reason members share
        /// the int type argument.
        /// </summary>
        WebAuditReason SetReasons(string sid, WebEditAuditEvent reasonList, int type);
        EffectiveInfo[] GetEffectiveReasons(string id, int type);

        WebWatermarks GetWatermarksInfo(string id);
        WebWatermarks SetWatermarksInfo(string id, WebWatermarks info);
        WebEffectiveRightsList GetEffectiveRights(string id);

        WebAuthInheritList GetEffectiveAuthList(string id);
        GroupInheritList GetGroupList(string id);

        GroupMembers GetGroupMembers(string id);
        GroupMembers SetGroupMembers(string id, WebLFGroup info);
        GroupMembers SetGroupLinkAccounts(string id, WebLFGroup info);
        void SetRightsInfo(string id, WebTrustee trustee);
        void DeleteWindowsLdapAccounts(string[] idList);
        string[] GetWatermarksByGroupID(string groupsSid);

        AccessControlTrusee[] SearchRepositoryTrustee(string name, WebTrusteeType[] types, string[] sids, bool isDefault, bool isIpad);
        WebAccountToolBarInfo GetWebAccountToolBarInfo();
        string AddWindowsLdapAccount(WebWindowsUser info);
        string Add(WebTrustee t);

        void AddNamedUsers(string[] sid);
        void DeleteNamedUsers(string[] sid);

        string Clone(string id);
        void Delete(string[] idList);
        /// <summary>
        /// The only member here that takes an IRepositoryConnection explicitly.
        /// </summary>
        void Paste(ClipboardObject clipFieldObject, IRepositoryConnection conn);
        bool HasPrivilegeTrustee();
        string BuildXMLString(string[] id);
        string BuildXMLString(string[] id, bool iswin);
        /// <summary>
        /// Takes XML text with a ConflictReolution value, matching in shape the string that
        /// BuildXMLString returns.
        /// </summary>
        void AddXMLItems(string strXml,ConflictReolution conflict);

        #region  Attribute XML
        /// <summary>
        /// Attribute XML is scoped to one trustee sid plus an array of attribute ids, unlike
        /// BuildXMLString, which takes trustee ids.
        /// </summary>
        string BuildAttributeXMLString(string sid, string[] ids);
        void AddAttributeXMLItems(string strXml, string sid,AttrConflictReolution conflict);
        #endregion

        AccessControlTrusee[] SearchLDAPAccount(string ldapServer, string name, WebTrusteeType[] types, string[] sids, bool isIpad);
    }
}
