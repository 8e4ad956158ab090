// Stands in for the older repository COM libraries LFSO80Lib...LFSO90Lib, of which the workflow
// parts (005's Connection80...Connection90 and custom activities) use a few types: the connection,
// database and entry interfaces their wrappers implement or cast to. The 9.1 entries and databases
// of this stand-in implement the entry and database interfaces of every version.
using System;

namespace LFSO80Lib
{
    public interface ILFConnection
    {
        object CertificateInfo { get; }
        object Database { get; }
        string DatabaseName { get; }
        string GUID { get; }
        string HostAddress { get; }
        int ID { get; }
        bool IsTerminated { get; }
        DateTime LastActivity { get; }
        object LastLogin { get; }
        object LastLogout { get; }
        License_Type LicenseType { get; }
        DateTime LoginTime { get; }
        string OSUserName { get; }
        bool Secure { get; set; }
        object SerializedConnection { get; }
        string SID { get; }
        bool Shared { get; }
        object Trustee { get; }
        Trustee_Type TrusteeType { get; }
        int UserID { get; }
        string UserName { get; }
        bool CheckPasswordExpiration();
        int CheckPasswordWarning();
        void CloneFromSerializedConnection(object SourceConnection);
        object GetAuthorizedTags();
        object GetAvailableAuditReasons(Audit_Event EventType);
        object GetEffectiveWatermarks();
        object GetGroupNames();
        void Update();
        bool get_HasFeatureRight(Feature_Right Right);
        bool get_HasPrivilege(Privilege Priv);
        bool get_IsEventClassAudited(Audit_Event_Class EventClass);
    }
    public interface ILFDatabase { object GetEntryByID(int ID); object GetEntryByPath(string Path); }
    public interface ILFEntry : IDisposable { int ID { get; } string FullPath { get; } string EntryGUID { get; } bool IsShortcut { get; } }
    /// <summary>
    /// These enums declare no members in this stub, while the library's enums name their values. A
    /// value cast into or out of one keeps its integer, so ToString shows the number instead of a
    /// name.
    /// </summary>
    public enum License_Type { }
    public enum Trustee_Type { }
    public enum Feature_Right { }
    public enum Privilege { }
    public enum Audit_Event { }
    public enum Audit_Event_Class { }
}
namespace LFSO81Lib
{
    public interface ILFConnection
    {
        LFCertificateInfo CertificateInfo { get; }
        LFDatabase Database { get; }
        string DatabaseName { get; }
        string GUID { get; }
        string HostAddress { get; }
        int ID { get; }
        bool IsTerminated { get; }
        DateTime LastActivity { get; }
        object LastLogin { get; }
        object LastLogout { get; }
        License_Type LicenseType { get; }
        DateTime LoginTime { get; }
        string OSUserName { get; }
        bool Secure { get; set; }
        object SerializedConnection { get; }
        string SID { get; }
        bool Shared { get; }
        object Trustee { get; }
        Trustee_Type TrusteeType { get; }
        int UserID { get; }
        string UserName { get; }
        bool CheckPasswordExpiration();
        int CheckPasswordWarning();
        void CloneFromSerializedConnection(object SourceConnection);
        ILFCollection GetAuthorizedTags();
        ILFCollection GetAvailableAuditReasons(Audit_Event EventType);
        LFGroupWatermarks GetEffectiveWatermarks();
        LFGroupNameCollection GetGroupNames();
        void Update();
        bool get_HasFeatureRight(Feature_Right Right);
        bool get_HasPrivilege(Privilege Priv);
        bool get_IsEventClassAudited(Audit_Event_Class EventClass);
        LFLocale Locale { get; }
        int MinimumServerVersion { get; set; }
    }
    public interface ILFDatabase { object GetEntryByID(int ID); object GetEntryByPath(string Path); }
    public interface ILFEntry : IDisposable { int ID { get; } string FullPath { get; } string EntryGUID { get; } bool IsShortcut { get; } }
    public enum License_Type { }
    public enum Trustee_Type { }
    public enum Feature_Right { }
    public enum Privilege { }
    public enum Audit_Event { }
    public enum Audit_Event_Class { }
    public interface ILFCollection : System.Collections.IEnumerable { int Count { get; } }
    public interface LFConnection : ILFConnection { }
    public interface LFDatabase : ILFDatabase { }
    public interface LFLocale { string Name { get; } }
    public interface LFCertificateInfo { }
    public interface LFGroupWatermarks : ILFCollection { }
    public interface LFGroupNameCollection : ILFCollection { }
}
namespace LFSO82Lib
{
    public interface ILFConnection
    {
        LFCertificateInfo CertificateInfo { get; }
        LFDatabase Database { get; }
        string DatabaseName { get; }
        string GUID { get; }
        string HostAddress { get; }
        int ID { get; }
        bool IsTerminated { get; }
        DateTime LastActivity { get; }
        object LastLogin { get; }
        object LastLogout { get; }
        License_Type LicenseType { get; }
        DateTime LoginTime { get; }
        string OSUserName { get; }
        bool Secure { get; set; }
        object SerializedConnection { get; }
        string SID { get; }
        bool Shared { get; }
        object Trustee { get; }
        Trustee_Type TrusteeType { get; }
        int UserID { get; }
        string UserName { get; }
        bool CheckPasswordExpiration();
        int CheckPasswordWarning();
        void CloneFromSerializedConnection(object SourceConnection);
        ILFCollection GetAuthorizedTags();
        ILFCollection GetAvailableAuditReasons(Audit_Event EventType);
        LFGroupWatermarks GetEffectiveWatermarks();
        LFGroupNameCollection GetGroupNames();
        void Update();
        bool get_HasFeatureRight(Feature_Right Right);
        bool get_HasPrivilege(Privilege Priv);
        bool get_IsEventClassAudited(Audit_Event_Class EventClass);
        LFLocale Locale { get; }
        int MinimumServerVersion { get; set; }
        int EntryCacheExpiration { get; set; }
        void FlushEntryCache();
        ILFCollection GetBackgroundTasks();
        bool get_IsTerminatedEx(bool Poll);
    }
    public interface ILFDatabase { object GetEntryByID(int ID); object GetEntryByPath(string Path); }
    public interface ILFEntry : IDisposable { int ID { get; } string FullPath { get; } string EntryGUID { get; } bool IsShortcut { get; } }
    public enum License_Type { }
    public enum Trustee_Type { }
    public enum Feature_Right { }
    public enum Privilege { }
    public enum Audit_Event { }
    public enum Audit_Event_Class { }
    public interface ILFCollection : System.Collections.IEnumerable { int Count { get; } }
    public interface LFConnection : ILFConnection { }
    public interface LFDatabase : ILFDatabase { }
    public interface LFLocale { string Name { get; } }
    public interface LFCertificateInfo { }
    public interface LFGroupWatermarks : ILFCollection { }
    public interface LFGroupNameCollection : ILFCollection { }
}
namespace LFSO83Lib
{
    public interface ILFConnection
    {
        LFCertificateInfo CertificateInfo { get; }
        LFDatabase Database { get; }
        string DatabaseName { get; }
        string GUID { get; }
        string HostAddress { get; }
        int ID { get; }
        bool IsTerminated { get; }
        DateTime LastActivity { get; }
        object LastLogin { get; }
        object LastLogout { get; }
        License_Type LicenseType { get; }
        DateTime LoginTime { get; }
        string OSUserName { get; }
        bool Secure { get; set; }
        object SerializedConnection { get; }
        string SID { get; }
        bool Shared { get; }
        object Trustee { get; }
        Trustee_Type TrusteeType { get; }
        int UserID { get; }
        string UserName { get; }
        bool CheckPasswordExpiration();
        int CheckPasswordWarning();
        void CloneFromSerializedConnection(object SourceConnection);
        ILFCollection GetAuthorizedTags();
        ILFCollection GetAvailableAuditReasons(Audit_Event EventType);
        LFGroupWatermarks GetEffectiveWatermarks();
        LFGroupNameCollection GetGroupNames();
        void Update();
        bool get_HasFeatureRight(Feature_Right Right);
        bool get_HasPrivilege(Privilege Priv);
        bool get_IsEventClassAudited(Audit_Event_Class EventClass);
        LFLocale Locale { get; }
        int MinimumServerVersion { get; set; }
        int EntryCacheExpiration { get; set; }
        void FlushEntryCache();
        ILFCollection GetBackgroundTasks();
        bool get_IsTerminatedEx(bool Poll);
    }
    public interface ILFDatabase { object GetEntryByID(int ID); object GetEntryByPath(string Path); }
    public interface ILFEntry : IDisposable { int ID { get; } string FullPath { get; } string EntryGUID { get; } bool IsShortcut { get; } }
    public enum License_Type { }
    public enum Trustee_Type { }
    public enum Feature_Right { }
    public enum Privilege { }
    public enum Audit_Event { }
    public enum Audit_Event_Class { }
    public interface ILFCollection : System.Collections.IEnumerable { int Count { get; } }
    public interface LFConnection : ILFConnection { }
    public interface LFDatabase : ILFDatabase { }
    public interface LFLocale { string Name { get; } }
    public interface LFCertificateInfo { }
    public interface LFGroupWatermarks : ILFCollection { }
    public interface LFGroupNameCollection : ILFCollection { }
}
namespace LFSO90Lib
{
    public interface ILFConnection
    {
        LFCertificateInfo CertificateInfo { get; }
        LFDatabase Database { get; }
        string DatabaseName { get; }
        string GUID { get; }
        string HostAddress { get; }
        int ID { get; }
        bool IsTerminated { get; }
        DateTime LastActivity { get; }
        object LastLogin { get; }
        object LastLogout { get; }
        License_Type LicenseType { get; }
        DateTime LoginTime { get; }
        string OSUserName { get; }
        bool Secure { get; set; }
        object SerializedConnection { get; }
        string SID { get; }
        bool Shared { get; }
        object Trustee { get; }
        Trustee_Type TrusteeType { get; }
        int UserID { get; }
        string UserName { get; }
        bool CheckPasswordExpiration();
        int CheckPasswordWarning();
        void CloneFromSerializedConnection(object SourceConnection);
        ILFCollection GetAuthorizedTags();
        ILFCollection GetAvailableAuditReasons(Audit_Event EventType);
        LFGroupWatermarks GetEffectiveWatermarks();
        LFGroupNameCollection GetGroupNames();
        void Update();
        bool get_HasFeatureRight(Feature_Right Right);
        bool get_HasPrivilege(Privilege Priv);
        bool get_IsEventClassAudited(Audit_Event_Class EventClass);
        LFLocale Locale { get; }
        int MinimumServerVersion { get; set; }
        int EntryCacheExpiration { get; set; }
        void FlushEntryCache();
        ILFCollection GetBackgroundTasks();
        bool get_IsTerminatedEx(bool Poll);
        Array GetDelegatedAccessToken(DateTime expiration, int maxUses, int privmask, bool ReadOnly);
        string SerializedConnectionString { get; }
        void CloneFromSerializedConnectionString(string SourceConnection);
    }
    public interface ILFDatabase { ILFEntry GetEntryByID(int ID); ILFEntry GetEntryByPath(string Path); }
    public interface ILFEntry : IDisposable { int ID { get; } string FullPath { get; } string EntryGUID { get; } bool IsShortcut { get; } }
    public enum License_Type { }
    public enum Trustee_Type { }
    public enum Feature_Right { }
    public enum Privilege { }
    public enum Audit_Event { }
    public enum Audit_Event_Class { }
    public interface ILFCollection : System.Collections.IEnumerable { int Count { get; } }
    public interface LFConnection : ILFConnection { }
    public interface LFDatabase : ILFDatabase { }
    public interface LFLocale { string Name { get; } }
    public interface LFCertificateInfo { }
    public interface LFGroupWatermarks : ILFCollection { }
    public interface LFGroupNameCollection : ILFCollection { }
}
