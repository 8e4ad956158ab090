/*
 * Defines how tokens are typed and resolved. ResolveTokenMethod picks the result form.
 * TokenMetaTypes is a 64-bit flag set: its low 48 bits tag token kinds, and its composite members
 * bundle those tags into named filter and include sets. ITokenService declares two things:
 * resolving text against an activity, optionally with extra custom tokens, and setting token
 * values by absolute name, activity, activity name or resource.
 */
using System;
using System.Resources;
using System.Workflow.ComponentModel;
using System.Collections.Generic;

namespace Obnevio.Workflow.Activities
{
    /// <summary>
    /// Text is 0, so both a default ResolveTokenMethod and the default argument of the
    /// ResolveTokenResults overload below mean Text.
    /// </summary>
    [Serializable]
    public enum ResolveTokenMethod
    {
        Text = 0,
        Value = 1,
        ExpandedValue = 2,
    }

    /// <summary>
    /// The enum is backed by long because members reach past 32 bits: Shortcut is 0x80000000 and
    /// User is 0x100000000, values an int-based enum could not hold. Composite members are declared
    /// before the single bits they OR together. C# allows these forward references inside an enum,
    /// and declaration order has no effect on the values.
    /// </summary>
    [Flags]
    public enum TokenMetaTypes : long
    {
        /// <summary>
        /// None is 0. Browsable(false) is set on None, on every composite, and on each bit above
        /// All. The single-bit tags from Boolean to Deprecated carry display-name and description
        /// attributes instead, except Multivalued through Workflow, which carry neither.
        /// </summary>
        [System.ComponentModel.Browsable( false )]
        None = 0,

        /// <summary>
        /// Equals 0x600000000000 (Advanced 0x200000000000 | Deprecated 0x400000000000). Every
        /// ...Filter composite and EntryIdFilter include both bits, so each is a superset of this
        /// value.
        /// </summary>
        [System.ComponentModel.Browsable( false )]
        DefaultExcludedFromMenus =
            TokenMetaTypes.Advanced |
            TokenMetaTypes.Deprecated,

        /// <summary>
        /// Holds identity, reference, people and status tags but no numeric or date tags. It shares
        /// no bit with StandardNumberInclude, so no single tag falls in both sets.
        /// </summary>
        [System.ComponentModel.Browsable( false )]
        StandardNumberFilter =
            TokenMetaTypes.Guid |
            TokenMetaTypes.Uri |
            TokenMetaTypes.ByteArray |
            TokenMetaTypes.Id |
            TokenMetaTypes.Name |
            TokenMetaTypes.Email |
            TokenMetaTypes.FolderPath |
            TokenMetaTypes.Trustee |
            TokenMetaTypes.Template |
            TokenMetaTypes.Entry |
            TokenMetaTypes.Folder |
            TokenMetaTypes.Shortcut |
            TokenMetaTypes.User |
            TokenMetaTypes.Group |
            TokenMetaTypes.Manager |
            TokenMetaTypes.Success |
            TokenMetaTypes.Advanced |
            TokenMetaTypes.Deprecated,

        /// <summary>
        /// ORs the numeric, date-time and counter tags to 0xC387C
        /// (0x4+0x8+0x10+0x20+0x40+0x800+0x1000+0x2000+0x40000+0x80000). TimeSpan and Char are
        /// absent here but present in StandardDurationInclude.
        /// </summary>
        [System.ComponentModel.Browsable( false )]
        StandardNumberInclude =
            TokenMetaTypes.Integer |
            TokenMetaTypes.Numeric |
            TokenMetaTypes.Date |
            TokenMetaTypes.Time |
            TokenMetaTypes.DateTime |
            TokenMetaTypes.Unsigned |
            TokenMetaTypes.Long |
            TokenMetaTypes.Short |
            TokenMetaTypes.Count |
            TokenMetaTypes.PageNumber,

        /// <summary>
        /// Shares no bit with StandardUserInclude. It lists date, time, id and reference tags but
        /// none of Email, UserName, Trustee, User, Group or Manager, which that set holds.
        /// </summary>
        [System.ComponentModel.Browsable( false )]
        StandardUserFilter =
            TokenMetaTypes.Date |
            TokenMetaTypes.Time |
            TokenMetaTypes.DateTime |
            TokenMetaTypes.TimeSpan |
            TokenMetaTypes.Guid |
            TokenMetaTypes.Uri |
            TokenMetaTypes.ByteArray |
            TokenMetaTypes.Id |
            TokenMetaTypes.Count |
            TokenMetaTypes.PageNumber |
            TokenMetaTypes.Template |
            TokenMetaTypes.Entry |
            TokenMetaTypes.Shortcut |
            TokenMetaTypes.Coordinate |
            TokenMetaTypes.Success |
            TokenMetaTypes.Advanced |
            TokenMetaTypes.Deprecated,

        /// <summary>
        /// Covers tags only partially: DateTime is listed without Date or Time, and Unsigned and
        /// Short are listed without Long. String, Email, Name and UserName are absent.
        /// </summary>
        [System.ComponentModel.Browsable( false )]
        StandardEmailFilter =
            TokenMetaTypes.Boolean |
            TokenMetaTypes.Integer |
            TokenMetaTypes.Numeric |
            TokenMetaTypes.DateTime |
            TokenMetaTypes.TimeSpan |
            TokenMetaTypes.Guid |
            TokenMetaTypes.Char |
            TokenMetaTypes.Unsigned |
            TokenMetaTypes.Short |
            TokenMetaTypes.ByteArray |
            TokenMetaTypes.Count |
            TokenMetaTypes.PageNumber |
            TokenMetaTypes.Template |
            TokenMetaTypes.Volume |
            TokenMetaTypes.Coordinate |
            TokenMetaTypes.Success |
            TokenMetaTypes.Advanced |
            TokenMetaTypes.Deprecated,

        /// <summary>
        /// Shares no bit with StandardDurationInclude. At 25 tags it is the largest of the
        /// ...Filter composites, covering identity, people, repository and reference tags along
        /// with Boolean.
        /// </summary>
        [System.ComponentModel.Browsable( false )]
        StandardDurationFilter =
            TokenMetaTypes.Boolean |
            TokenMetaTypes.Guid |
            TokenMetaTypes.Uri |
            TokenMetaTypes.ByteArray |
            TokenMetaTypes.Id |
            TokenMetaTypes.Name |
            TokenMetaTypes.Count |
            TokenMetaTypes.PageNumber |
            TokenMetaTypes.Email |
            TokenMetaTypes.FolderPath |
            TokenMetaTypes.UserName |
            TokenMetaTypes.Trustee |
            TokenMetaTypes.Template |
            TokenMetaTypes.Annotation |
            TokenMetaTypes.Entry |
            TokenMetaTypes.Document |
            TokenMetaTypes.Folder |
            TokenMetaTypes.Shortcut |
            TokenMetaTypes.User |
            TokenMetaTypes.Group |
            TokenMetaTypes.Manager |
            TokenMetaTypes.Coordinate |
            TokenMetaTypes.Success |
            TokenMetaTypes.Advanced |
            TokenMetaTypes.Deprecated,

        /// <summary>
        /// Compared with StandardNumberInclude, it adds TimeSpan, Char and Field and drops Count
        /// and PageNumber, which sit in StandardDurationFilter instead.
        /// </summary>
        [System.ComponentModel.Browsable( false )]
        StandardDurationInclude =
            TokenMetaTypes.Integer |
            TokenMetaTypes.Numeric |
            TokenMetaTypes.Date |
            TokenMetaTypes.Time |
            TokenMetaTypes.DateTime |
            TokenMetaTypes.TimeSpan |
            TokenMetaTypes.Char |
            TokenMetaTypes.Unsigned |
            TokenMetaTypes.Long |
            TokenMetaTypes.Short |
            TokenMetaTypes.Field,

        /// <summary>
        /// Of the tags from Boolean to Deprecated, it omits String, Integer, Numeric, Long, Short,
        /// Id, Name, UserName, FolderPath, Field, Entry, Document, Folder, Shortcut,
        /// FileSystemItem, Address and Currency, plus Multivalued through Workflow.
        /// </summary>
        [System.ComponentModel.Browsable( false )]
        EntryIdFilter =
            TokenMetaTypes.Boolean |
            TokenMetaTypes.Date |
            TokenMetaTypes.Time |
            TokenMetaTypes.DateTime |
            TokenMetaTypes.TimeSpan |
            TokenMetaTypes.Guid |
            TokenMetaTypes.Char |
            TokenMetaTypes.Unsigned |
            TokenMetaTypes.Uri |
            TokenMetaTypes.ByteArray |
            TokenMetaTypes.Count |
            TokenMetaTypes.PageNumber |
            TokenMetaTypes.Email |
            TokenMetaTypes.Trustee |
            TokenMetaTypes.Template |
            TokenMetaTypes.Annotation |
            TokenMetaTypes.Volume |
            TokenMetaTypes.User |
            TokenMetaTypes.Group |
            TokenMetaTypes.Manager |
            TokenMetaTypes.Coordinate |
            TokenMetaTypes.Success |
            TokenMetaTypes.Advanced |
            TokenMetaTypes.Deprecated,

        /// <summary>
        /// Evaluates to 0x700D00000. Email 0x100000, UserName 0x400000 and Trustee 0x800000 give
        /// 0xD00000, and User, Group and Manager add 0x700000000.
        /// </summary>
        [System.ComponentModel.Browsable( false )]
        StandardUserInclude =
            TokenMetaTypes.Email |
            TokenMetaTypes.UserName |
            TokenMetaTypes.Trustee |
            TokenMetaTypes.User |
            TokenMetaTypes.Group |
            TokenMetaTypes.Manager,

        /// <summary>
        /// From here each tag is one distinct power of two, doubling from Boolean 0x1 up to
        /// Deprecated 0x400000000000 (bit 46). Tags therefore combine with | and are tested with
        /// &amp;.
        /// </summary>
        [CommonWorkflowDisplayName( "Boolean" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Boolean" )]
        Boolean = 0x1,

        [CommonWorkflowDisplayName( "String" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_String" )]
        String = 0x2,

        [CommonWorkflowDisplayName( "Integer" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Integer" )]
        Integer = 0x4,

        [CommonWorkflowDisplayName( "Number" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Numeric" )]
        Numeric = 0x8,

        [CommonWorkflowDisplayName( "Date" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Date" )]
        Date = 0x10,

        [CommonWorkflowDisplayName( "Time" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Time" )]
        Time = 0x20,

        [CommonWorkflowDisplayName( "DateTime" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_DateTime" )]
        DateTime = 0x40,

        [CommonWorkflowDisplayName( "TimeSpan" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_TimeSpan" )]
        TimeSpan = 0x80,

        [CommonWorkflowDisplayName( "Guid" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Guid" )]
        Guid = 0x100,

        [CommonWorkflowDisplayName( "Char" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Char" )]
        Char = 0x200,

        /// <summary>
        /// Byte is 0xA00, the union of Char 0x200 and Unsigned 0x800, not a bit of its own. A test
        /// like (value &amp; Byte) == Byte succeeds only when both bits are set.
        /// </summary>
        [System.ComponentModel.Browsable( false )]
        Byte =
            TokenMetaTypes.Char |
            TokenMetaTypes.Unsigned,

        [CommonWorkflowDisplayName( "File" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_File" )]
        FileSystemItem = 0x400,

        [CommonWorkflowDisplayName( "Unsigned" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Unsigned" )]
        Unsigned = 0x800,

        [CommonWorkflowDisplayName( "Long" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Long" )]
        Long = 0x1000,

        [CommonWorkflowDisplayName( "Short" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Short" )]
        Short = 0x2000,

        [CommonWorkflowDisplayName( "Uri" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_URI" )]
        Uri = 0x4000,

        [CommonWorkflowDisplayName( "ByteArray" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_ByteArray" )]
        ByteArray = 0x8000,

        [CommonWorkflowDisplayName( "Id" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Id" )]
        Id = 0x10000,

        [CommonWorkflowDisplayName( "Name" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Name" )]
        Name = 0x20000,

        [CommonWorkflowDisplayName( "Count" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Count" )]
        Count = 0x40000,

        [CommonWorkflowDisplayName( "PageNumber" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_PageNumber" )]
        PageNumber = 0x80000,

        [CommonWorkflowDisplayName( "Email" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Email" )]
        Email = 0x100000,

        [CommonWorkflowDisplayName( "FolderPath" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_FolderPath" )]
        FolderPath = 0x200000,

        [CommonWorkflowDisplayName( "UserName" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_UserName" )]
        UserName = 0x400000,

        [CommonWorkflowDisplayName( "Trustee" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Trustee" )]
        Trustee = 0x800000,

        [CommonWorkflowDisplayName( "ObnevioTemplate" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Template" )]
        Template = 0x1000000,

        [CommonWorkflowDisplayName( "ObnevioField" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Field" )]
        Field = 0x2000000,

        [CommonWorkflowDisplayName( "Annotation" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Annotation" )]
        Annotation = 0x4000000,

        [CommonWorkflowDisplayName( "ObnevioVolume" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Volume" )]
        Volume = 0x8000000,

        [CommonWorkflowDisplayName( "Entry" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Entry" )]
        Entry = 0x10000000,

        [CommonWorkflowDisplayName( "ObnevioDocument" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Document" )]
        Document = 0x20000000,

        [CommonWorkflowDisplayName( "ObnevioFolder" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Folder" )]
        Folder = 0x40000000,

        [CommonWorkflowDisplayName( "Shortcut" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Shortcut" )]
        Shortcut = 0x80000000,

        [CommonWorkflowDisplayName( "User" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_User" )]
        User = 0x100000000,

        [CommonWorkflowDisplayName( "Group" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Group" )]
        Group = 0x200000000,

        [CommonWorkflowDisplayName( "Manager" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Manager" )]
        Manager = 0x400000000,

        [CommonWorkflowDisplayName( "Coordinate" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Coordinate" )]
        Coordinate = 0x800000000,

        [CommonWorkflowDisplayName( "Address" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Address" )]
        Address = 0x1000000000,

        [CommonWorkflowDisplayName( "Currency" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Currency" )]
        Currency = 0x2000000000,

        /// <summary>
        /// Multivalued, Description, PKData, BusinessProcessStatus, BusinessProcessIdentifier and
        /// Workflow continue the bit sequence (0x4000000000 to 0x80000000000) but carry no display
        /// or description attributes.
        /// </summary>
        Multivalued = 0x4000000000,

        Description = 0x8000000000,

        PKData = 0x10000000000,

        BusinessProcessStatus = 0x20000000000,

        BusinessProcessIdentifier = 0x40000000000,

        Workflow = 0x80000000000,

        [CommonWorkflowDisplayName( "Success" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Success" )]
        Success = 0x100000000000,

        [CommonWorkflowDisplayName( "Advanced" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Advanced" )]
        Advanced = 0x200000000000,

        [CommonWorkflowDisplayName( "Deprecated" )]
        [CommonWorkflowDescription( "TokenMetaType_Desc_Deprecated" )]
        Deprecated = 0x400000000000,

        /// <summary>
        /// All is 0xffffffffffff, the low 48 bits, covering every tag from Boolean through
        /// Deprecated. AllText and the members after it start at bit 48 (0x1000000000000), so All
        /// does not include them.
        /// </summary>
        [System.ComponentModel.Browsable( false )]
        All = 0xffffffffffff,

        [System.ComponentModel.Browsable( false )]
        AllText = 0x1000000000000,

        [System.ComponentModel.Browsable( false )]
        DocumentFieldsWithoutSize = 0x2000000000000,

        [System.ComponentModel.Browsable( false )]
        TransientCurrentValue = 0x4000000000000,

        [System.ComponentModel.Browsable( false )]
        IncludeDontPrependActivityName = 0x8000000000000,

        [System.ComponentModel.Browsable( false )]
        SpecialTokens = 0x10000000000000,

        [System.ComponentModel.Browsable( false )]
        DefaultFiltered = 0x20000000000000,
    }

    public interface ITokenService
    {
        void SetRootActivity( Activity rootActivity );
        void SetExecutionContext( ActivityExecutionContext context );
        /// <summary>
        /// A call with just (activity, text) binds here, not to the ResolveTokenResults overload
        /// below, because C# prefers the candidate that needs no default arguments. Pass method
        /// explicitly to reach that overload.
        /// </summary>
        string ResolveTokens( Activity activity, string text );
        string FormatActivityToken( Activity activity, string tokenName );
        /// <summary>
        /// Unlike the overload below, replaceWithBlanks has no default here, and customTokens comes
        /// before text.
        /// </summary>
        string ResolveTokens( Activity activity, IDictionary<string, Object> customTokens, string text, bool replaceWithBlanks );
        ResolveTokenResults ResolveTokens( Activity activity, string text, ResolveTokenMethod method = ResolveTokenMethod.Text, bool replaceWithBlanks = true );
        ResolveTokenResults ResolveTokens( ResolveTokenOptions options );
        void SetTokenValue( string absoluteTokenName, Object value );
        void SetTokenValue( Activity activity, string tokenName, Object value );
        /// <summary>
        /// The parameter order is token name, then activity name, the reverse of the Activity
        /// overload above, so SetTokenValue("a", "b", v) targets token a. A null first argument
        /// with a string second is ambiguous among this, the Activity and the ResourceManager
        /// overloads, and does not compile.
        /// </summary>
        void SetTokenValue( string tokenName, string activityName, Object value );
        void SetTokenValue( ResourceManager resourceManager, string resourceName, Object value );
        /// <summary>
        /// Adds an activity between the resource manager and the resource name; the three-argument
        /// ResourceManager overload has no activity.
        /// </summary>
        void SetTokenValue( ResourceManager resourceManager, Activity activity, string resourceName, Object value );
    }
}
