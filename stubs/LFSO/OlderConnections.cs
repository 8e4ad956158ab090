// Stands in for the older repository COM libraries LFSO80Lib...LFSO90Lib at run time: in COM, the
// objects of the installed library answer the interfaces of the older ones, so the 9.1 connection,
// database, locale and collections of this stand-in implement the older interfaces too (those of
// OlderLibs.cs), forwarding to their own members.
namespace LFSO91Lib
{
    public partial class ILFCollection : LFSO81Lib.ILFCollection, LFSO82Lib.ILFCollection, LFSO83Lib.ILFCollection, LFSO90Lib.ILFCollection { }
    public partial class ILFGroupWatermarks : LFSO81Lib.LFGroupWatermarks, LFSO82Lib.LFGroupWatermarks, LFSO83Lib.LFGroupWatermarks, LFSO90Lib.LFGroupWatermarks { }
    public partial class ILFGroupNameCollection : LFSO81Lib.LFGroupNameCollection, LFSO82Lib.LFGroupNameCollection, LFSO83Lib.LFGroupNameCollection, LFSO90Lib.LFGroupNameCollection { }
    public partial class ILFLocale : LFSO81Lib.LFLocale, LFSO82Lib.LFLocale, LFSO83Lib.LFLocale, LFSO90Lib.LFLocale { }
    public partial class LFDatabase : LFSO81Lib.LFDatabase, LFSO82Lib.LFDatabase, LFSO83Lib.LFDatabase, LFSO90Lib.LFDatabase { }
    public partial class ILFConnection : LFSO80Lib.ILFConnection, LFSO81Lib.ILFConnection, LFSO82Lib.ILFConnection, LFSO83Lib.ILFConnection, LFSO90Lib.ILFConnection
    {
        object LFSO80Lib.ILFConnection.Database { get { return Database; } }
        object LFSO80Lib.ILFConnection.Trustee { get { return Trustee; } }
        LFSO80Lib.License_Type LFSO80Lib.ILFConnection.LicenseType { get { return (LFSO80Lib.License_Type)LicenseType; } }
        LFSO80Lib.Trustee_Type LFSO80Lib.ILFConnection.TrusteeType { get { return (LFSO80Lib.Trustee_Type)TrusteeType; } }
        object LFSO80Lib.ILFConnection.GetAuthorizedTags() { return GetAuthorizedTags(); }
        object LFSO80Lib.ILFConnection.GetAvailableAuditReasons(LFSO80Lib.Audit_Event e) { return GetAvailableAuditReasons((Audit_Event)e); }
        object LFSO80Lib.ILFConnection.GetEffectiveWatermarks() { return GetEffectiveWatermarks(); }
        object LFSO80Lib.ILFConnection.GetGroupNames() { return GetGroupNames(); }
        bool LFSO80Lib.ILFConnection.get_HasFeatureRight(LFSO80Lib.Feature_Right r) { return HasFeatureRight((Feature_Right)r); }
        bool LFSO80Lib.ILFConnection.get_HasPrivilege(LFSO80Lib.Privilege p) { return HasPrivilege((Privilege)p); }
        bool LFSO80Lib.ILFConnection.get_IsEventClassAudited(LFSO80Lib.Audit_Event_Class c) { return IsEventClassAudited((Audit_Event_Class)c); }

        LFSO81Lib.LFDatabase LFSO81Lib.ILFConnection.Database { get { return Database; } }
        object LFSO81Lib.ILFConnection.Trustee { get { return Trustee; } }
        LFSO81Lib.License_Type LFSO81Lib.ILFConnection.LicenseType { get { return (LFSO81Lib.License_Type)LicenseType; } }
        LFSO81Lib.Trustee_Type LFSO81Lib.ILFConnection.TrusteeType { get { return (LFSO81Lib.Trustee_Type)TrusteeType; } }
        LFSO81Lib.ILFCollection LFSO81Lib.ILFConnection.GetAuthorizedTags() { return GetAuthorizedTags(); }
        LFSO81Lib.ILFCollection LFSO81Lib.ILFConnection.GetAvailableAuditReasons(LFSO81Lib.Audit_Event e) { return GetAvailableAuditReasons((Audit_Event)e); }
        LFSO81Lib.LFGroupWatermarks LFSO81Lib.ILFConnection.GetEffectiveWatermarks() { return GetEffectiveWatermarks(); }
        LFSO81Lib.LFGroupNameCollection LFSO81Lib.ILFConnection.GetGroupNames() { return GetGroupNames(); }
        bool LFSO81Lib.ILFConnection.get_HasFeatureRight(LFSO81Lib.Feature_Right r) { return HasFeatureRight((Feature_Right)r); }
        bool LFSO81Lib.ILFConnection.get_HasPrivilege(LFSO81Lib.Privilege p) { return HasPrivilege((Privilege)p); }
        bool LFSO81Lib.ILFConnection.get_IsEventClassAudited(LFSO81Lib.Audit_Event_Class c) { return IsEventClassAudited((Audit_Event_Class)c); }
        LFSO81Lib.LFCertificateInfo LFSO81Lib.ILFConnection.CertificateInfo { get { return (LFSO81Lib.LFCertificateInfo)CertificateInfo; } }
        LFSO81Lib.LFLocale LFSO81Lib.ILFConnection.Locale { get { return Locale; } }

        LFSO82Lib.LFDatabase LFSO82Lib.ILFConnection.Database { get { return Database; } }
        object LFSO82Lib.ILFConnection.Trustee { get { return Trustee; } }
        LFSO82Lib.License_Type LFSO82Lib.ILFConnection.LicenseType { get { return (LFSO82Lib.License_Type)LicenseType; } }
        LFSO82Lib.Trustee_Type LFSO82Lib.ILFConnection.TrusteeType { get { return (LFSO82Lib.Trustee_Type)TrusteeType; } }
        LFSO82Lib.ILFCollection LFSO82Lib.ILFConnection.GetAuthorizedTags() { return GetAuthorizedTags(); }
        LFSO82Lib.ILFCollection LFSO82Lib.ILFConnection.GetAvailableAuditReasons(LFSO82Lib.Audit_Event e) { return GetAvailableAuditReasons((Audit_Event)e); }
        LFSO82Lib.LFGroupWatermarks LFSO82Lib.ILFConnection.GetEffectiveWatermarks() { return GetEffectiveWatermarks(); }
        LFSO82Lib.LFGroupNameCollection LFSO82Lib.ILFConnection.GetGroupNames() { return GetGroupNames(); }
        bool LFSO82Lib.ILFConnection.get_HasFeatureRight(LFSO82Lib.Feature_Right r) { return HasFeatureRight((Feature_Right)r); }
        bool LFSO82Lib.ILFConnection.get_HasPrivilege(LFSO82Lib.Privilege p) { return HasPrivilege((Privilege)p); }
        bool LFSO82Lib.ILFConnection.get_IsEventClassAudited(LFSO82Lib.Audit_Event_Class c) { return IsEventClassAudited((Audit_Event_Class)c); }
        LFSO82Lib.LFCertificateInfo LFSO82Lib.ILFConnection.CertificateInfo { get { return (LFSO82Lib.LFCertificateInfo)CertificateInfo; } }
        LFSO82Lib.LFLocale LFSO82Lib.ILFConnection.Locale { get { return Locale; } }
        LFSO82Lib.ILFCollection LFSO82Lib.ILFConnection.GetBackgroundTasks() { return GetBackgroundTasks(); }

        LFSO83Lib.LFDatabase LFSO83Lib.ILFConnection.Database { get { return Database; } }
        object LFSO83Lib.ILFConnection.Trustee { get { return Trustee; } }
        LFSO83Lib.License_Type LFSO83Lib.ILFConnection.LicenseType { get { return (LFSO83Lib.License_Type)LicenseType; } }
        LFSO83Lib.Trustee_Type LFSO83Lib.ILFConnection.TrusteeType { get { return (LFSO83Lib.Trustee_Type)TrusteeType; } }
        LFSO83Lib.ILFCollection LFSO83Lib.ILFConnection.GetAuthorizedTags() { return GetAuthorizedTags(); }
        LFSO83Lib.ILFCollection LFSO83Lib.ILFConnection.GetAvailableAuditReasons(LFSO83Lib.Audit_Event e) { return GetAvailableAuditReasons((Audit_Event)e); }
        LFSO83Lib.LFGroupWatermarks LFSO83Lib.ILFConnection.GetEffectiveWatermarks() { return GetEffectiveWatermarks(); }
        LFSO83Lib.LFGroupNameCollection LFSO83Lib.ILFConnection.GetGroupNames() { return GetGroupNames(); }
        bool LFSO83Lib.ILFConnection.get_HasFeatureRight(LFSO83Lib.Feature_Right r) { return HasFeatureRight((Feature_Right)r); }
        bool LFSO83Lib.ILFConnection.get_HasPrivilege(LFSO83Lib.Privilege p) { return HasPrivilege((Privilege)p); }
        bool LFSO83Lib.ILFConnection.get_IsEventClassAudited(LFSO83Lib.Audit_Event_Class c) { return IsEventClassAudited((Audit_Event_Class)c); }
        LFSO83Lib.LFCertificateInfo LFSO83Lib.ILFConnection.CertificateInfo { get { return (LFSO83Lib.LFCertificateInfo)CertificateInfo; } }
        LFSO83Lib.LFLocale LFSO83Lib.ILFConnection.Locale { get { return Locale; } }
        LFSO83Lib.ILFCollection LFSO83Lib.ILFConnection.GetBackgroundTasks() { return GetBackgroundTasks(); }

        LFSO90Lib.LFDatabase LFSO90Lib.ILFConnection.Database { get { return Database; } }
        object LFSO90Lib.ILFConnection.Trustee { get { return Trustee; } }
        LFSO90Lib.License_Type LFSO90Lib.ILFConnection.LicenseType { get { return (LFSO90Lib.License_Type)LicenseType; } }
        LFSO90Lib.Trustee_Type LFSO90Lib.ILFConnection.TrusteeType { get { return (LFSO90Lib.Trustee_Type)TrusteeType; } }
        LFSO90Lib.ILFCollection LFSO90Lib.ILFConnection.GetAuthorizedTags() { return GetAuthorizedTags(); }
        LFSO90Lib.ILFCollection LFSO90Lib.ILFConnection.GetAvailableAuditReasons(LFSO90Lib.Audit_Event e) { return GetAvailableAuditReasons((Audit_Event)e); }
        LFSO90Lib.LFGroupWatermarks LFSO90Lib.ILFConnection.GetEffectiveWatermarks() { return GetEffectiveWatermarks(); }
        LFSO90Lib.LFGroupNameCollection LFSO90Lib.ILFConnection.GetGroupNames() { return GetGroupNames(); }
        bool LFSO90Lib.ILFConnection.get_HasFeatureRight(LFSO90Lib.Feature_Right r) { return HasFeatureRight((Feature_Right)r); }
        bool LFSO90Lib.ILFConnection.get_HasPrivilege(LFSO90Lib.Privilege p) { return HasPrivilege((Privilege)p); }
        bool LFSO90Lib.ILFConnection.get_IsEventClassAudited(LFSO90Lib.Audit_Event_Class c) { return IsEventClassAudited((Audit_Event_Class)c); }
        LFSO90Lib.LFCertificateInfo LFSO90Lib.ILFConnection.CertificateInfo { get { return (LFSO90Lib.LFCertificateInfo)CertificateInfo; } }
        LFSO90Lib.LFLocale LFSO90Lib.ILFConnection.Locale { get { return Locale; } }
        LFSO90Lib.ILFCollection LFSO90Lib.ILFConnection.GetBackgroundTasks() { return GetBackgroundTasks(); }
    }
}
