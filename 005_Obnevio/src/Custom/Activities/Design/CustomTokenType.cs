using System;
using Obnevio.Workflow;
using System.ComponentModel;
using System.Workflow.ComponentModel;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Custom.Activities.Design
{
    /// <summary>
    /// Represents a bit field to indicate a set of supported assignment types.
    /// </summary>
    [Flags]    
    public enum CustomTokenType : long
    {
        /// <summary> No type is supported.</summary>
        [Browsable(false)]
        None = 0,

        /// <summary> A Boolean value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_Boolean")]
        [CommonWorkflowDisplayName("Boolean")]
        Boolean = 0x0001,

        /// <summary> A string value is supported.</summary>        
        [CommonWorkflowDisplayName("String")]
        [CommonWorkflowDescription("TokenMetaType_Desc_String")]
        String = 0x0002,

        /// <summary> A 32-bit integer value is supported.</summary>
        [CommonWorkflowDisplayName("Integer")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Integer")]
        Integer = 0x0004,

        /// <summary> A numeric value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_Numeric")]
        [CommonWorkflowDisplayName("Number")]
        Numeric = 0x0008,

        /// <summary> A date time value without hours and seconds is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_Date")]
        [CommonWorkflowDisplayName("Date")]
        Date = 0x0010,

        /// <summary> A time value without days, months, and years is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_Time")]
        [CommonWorkflowDisplayName("Time")]
        Time = 0x0020,

        /// <summary> A <see cref="DateTime"/> value is supported.</summary>
        [CommonWorkflowDisplayName("DateTime")]
        [CommonWorkflowDescription("TokenMetaType_Desc_DateTime")]
        DateTime = 0x0040,

        /// <summary> A <see cref="TimeSpan"/> value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_TimeSpan")]
        [CommonWorkflowDisplayName("TimeSpan")]
        TimeSpan = 0x0080,

        /// <summary> A global, unique, identifier is supported.</summary>
        [CommonWorkflowDisplayName("Guid")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Guid")]        
        Guid = 0x00100,

        /// <summary> A character value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_Char")]
        [CommonWorkflowDisplayName("Char")]
        Char = 0x0200,

        /// <summary> A byte value is supported.</summary>
        [Browsable(false)]
        Byte = Char | Unsigned,

        /// <summary> A unsigned 32-bit integer value is supported.</summary>
        [CommonWorkflowDisplayName("Unsigned")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Unsigned")]
        Unsigned = 0x0800,

        /// <summary> A signed 64-bit integer value is supported.</summary>
        [CommonWorkflowDisplayName("Long")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Long")]
        Long = 0x1000,

        /// <summary> A signed 16-bit integer value is supported.</summary>
        [CommonWorkflowDisplayName("Short")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Short")]
        Short = 0x2000,

        /// <summary> A web uri value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_URI")]
        [CommonWorkflowDisplayName("Uri")]
        Uri = 0x4000,

        /// <summary> A series of byte values is supported.</summary>
        [CommonWorkflowDisplayName("ByteArray")]
        [CommonWorkflowDescription("TokenMetaType_Desc_ByteArray")]
        ByteArray = 0x8000,

        /// <summary> A obnevio object id value is supported.</summary>
        [CommonWorkflowDisplayName("Id")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Id")]
        Id = 0x10000,

        /// <summary> A obnevio object name value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_Name")]
        [CommonWorkflowDisplayName("Name")]
        Name = 0x20000,

        /// <summary> An unsigned 32-bit integer value or count is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_Count")]
        [CommonWorkflowDisplayName("Count")]
        Count = 0x40000,

        /// <summary> A page number value is supported.</summary>
        [CommonWorkflowDisplayName("PageNumber")]
        [CommonWorkflowDescription("TokenMetaType_Desc_PageNumber")]
        PageNumber = 0x80000,

        /// <summary> An email address value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_Email")]
        [CommonWorkflowDisplayName("Email")]
        Email = 0x100000,

        /// <summary> A folder path value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_FolderPath")]
        [CommonWorkflowDisplayName("FolderPath")]
        FolderPath = 0x200000,

        /// <summary> A user name value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_UserName")]
        [CommonWorkflowDisplayName("UserName")]
        UserName = 0x400000,

        /// <summary> A Obnevio trustee value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_Trustee")]
        [CommonWorkflowDisplayName("Trustee")]
        Trustee = 0x800000,

        /// <summary> A Obnevio template value is supported.</summary>        
        [CommonWorkflowDisplayName("ObnevioTemplate")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Template")]
        Template = 0x1000000,

        /// <summary> A Obnevio template field value is supported.</summary>
        [CommonWorkflowDisplayName("ObnevioField")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Field")]
        Field = 0x2000000,

        /// <summary> A Obnevio annotation value is supported.</summary>
        [CommonWorkflowDisplayName("Annotation")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Annotation")]
        Annotation = 0x4000000,

        /// <summary> A Obnevio volume value is supported.</summary>
        [CommonWorkflowDisplayName("ObnevioVolume")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Volume")]
        Volume = 0x8000000,

        /// <summary> A general Obnevio entry value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_Entry")]
        [CommonWorkflowDisplayName("Entry")]
        Entry = 0x10000000,

        /// <summary> A Obnevio document value is supported.</summary>
        [CommonWorkflowDisplayName("ObnevioDocument")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Document")]
        Document = 0x20000000,

        /// <summary> A Obnevio folder value is supported.</summary>
        [CommonWorkflowDisplayName("ObnevioFolder")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Folder")]
        Folder = 0x40000000,

        /// <summary> A Obnevio shortcut value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_Shortcut")]
        [CommonWorkflowDisplayName("Shortcut")]
        Shortcut = 0x80000000,

        /// <summary> A Obnevio user value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_User")]
        [CommonWorkflowDisplayName("User")]
        User = 0x100000000,

        /// <summary> A Obnevio group value is supported.</summary>
        [CommonWorkflowDisplayName("Group")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Group")]        
        Group = 0x200000000,

        /// <summary> A Obnevio manager value is supported.</summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_Manager")]        
        [CommonWorkflowDisplayName("Manager")]
        Manager = 0x400000000,

        /// <summary> A Obnevio coordinate value is supported.</summary>
        [CommonWorkflowDisplayName("Coordinate")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Coordinate")]        
        Coordinate = 0x800000000,

        /// <summary> A common return value of success is supported. </summary>
        [CommonWorkflowDisplayName("Success")]
        [CommonWorkflowDescription("TokenMetaType_Desc_Success")]
        Success = 0x100000000000,

        /// <summary> This entry type should be hidden in the context menu. </summary>
         [CommonWorkflowDescription("TokenMetaType_Desc_Advanced")]
        [CommonWorkflowDisplayName("Advanced")]
        Advanced = 0x200000000000,

        /// <summary> This entry type is deprecated and should not be used. </summary>
        [CommonWorkflowDescription("TokenMetaType_Desc_Deprecated")]
        [CommonWorkflowDisplayName("Deprecated")]
        Deprecated = 0x400000000000,

        /// <summary>All values are supported.</summary>        
        [Browsable(false)]
        All = 0xFFFFFFFFFFFF,

        /// <summary>Used to initialize the default excluded value</summary>
        [Browsable(false)]
        DefaultExcludedFromMenus = Guid | Advanced | Deprecated,

        /// <summary>
        /// The masks below are raw numbers, not unions of named members. Their meaning depends on
        /// the current bit of every flag, so moving or reusing any bit above silently changes what
        /// these filters match. The enum's underlying type is long because members from Shortcut
        /// (0x80000000) upward do not fit in an int. All sets only the low 48 bits, 0xFFFFFFFFFFFF.
        /// That range includes Success, Advanced and Deprecated, so a new flag at bit 48 or higher
        /// would not be in All. Byte is the union of two flags, Char | Unsigned = 0x0A00. A
        /// HasFlag(Byte) test is therefore true only when both bits are set, and a value holding
        /// Byte also reports Char and Unsigned. DefaultExcludedFromMenus works out to 0x0100 |
        /// 0x200000000000 | 0x400000000000 = 0x600000000100.
        /// </summary>
        [Browsable(false)]
        StandardNumberFilter = 0x7007D1B3C100,

        /// <summary>
        /// This is a raw mask like the other filters, so it must be checked again whenever a flag
        /// bit changes.
        /// </summary>
        [Browsable(false)]
        StandardUserFilter = 0x7008910DC1F0,

        /// <summary>
        /// This is a raw mask like the other filters, so it must be checked again whenever a flag
        /// bit changes.
        /// </summary>
        [Browsable(false)]
        StandardEmailFilter = 0x7008090CABCD,

        /// <summary>
        /// This is a raw mask like the other filters, so it must be checked again whenever a flag
        /// bit changes.
        /// </summary>
        [Browsable(false)]
        StandardDurationFilter = 0x700FF5FFC101,

        /// <summary>
        /// This include mask sits entirely below bit 26, so it never contains Success, Advanced or
        /// Deprecated.
        /// </summary>
        [Browsable(false)]
        StandardDurationInclude = 0x2003AFC,

        /// <summary>
        /// This is a raw mask like the other filters, so it must be checked again whenever a flag
        /// bit changes.
        /// </summary>
        [Browsable(false)]
        EntryIdFilter = 0x700F0D9CCBF1,

        /// <summary>
        /// This is a raw mask like the other filters, so it must be checked again whenever a flag
        /// bit changes.
        /// </summary>
        [Browsable(false)]
        StandardUserInclude = 0x700D00000
    }
}
