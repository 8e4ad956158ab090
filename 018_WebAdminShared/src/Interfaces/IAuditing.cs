/*
 * Auditing operations on a repository: reading and writing the auditing option, the audit class
 * mask and tamper detection data, plus privilege and feature checks, listing audit logs, rollover,
 * deletion by name, and fetching one log's bytes by name and version.
 */
using WebAdminShared.DataObjects;

namespace WebAdminShared.Interfaces
{
    public interface IAuditing
    {
        WebAuditingOption GetAuditingOption();
        void SetAuditingOption(WebAuditingOption webOption);
        bool HasManageSettingPrivilege();
        bool HasRetrieveDataPrivilege();
        WebAuditLog[] GetAuditLogs();
        void PerformRollover();
        void DeleteAuditLogs(string[] names);
        byte[] GetAuditLogContent(string name, int version);
        bool CanViewWatermark();
        bool HasStarterAuditTrailFeature();
        bool HasRecordManagementFeature();
        /// <summary>
        /// The WebAuditClasses values are separate bits, 1, 4, 16 and so on up to 0x40000000, so a
        /// mask is built with OR, and All (0x55555555) is their exact union.
        /// </summary>
        void SetAuditingConfiguration(WebAuditClasses mask);
        WebAuditClasses GetAuditingConfiguration();
        bool ShowTamperDetectionTab();
        TamperDetectionData GetTamperDetectionData();
        void SetTamperDetectionData(TamperDetectionData data);
    }
}
