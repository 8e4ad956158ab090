/*
 * Plain data classes that carry tags and their access rights, templates and form rules, trustees
 * (users, groups, Windows, LDAP and everyone accounts), audit settings, volumes, repositories,
 * retention schedules and search indexing state, plus a few exception types. Almost every type is
 * marked [Serializable] and exposes public fields, so both binary serialization and XmlSerializer
 * can carry them. Field names are part of the serialized shape under both serializers, so renaming
 * a field changes which stored data maps to it. None of the classes validates its data or keeps
 * related fields in step; the code that fills and reads them is responsible for that. Objects
 * nest: a WebTrustee holds tags, audit events and named users, a WebRetSchedule holds schedules,
 * locations and transfers, and a WebVolume can hold child volumes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Resources;
using System.Web;
using System.Xml.Serialization;


namespace WebAdminShared.DataObjects
{
    #region Tag
    /// <summary>
    /// Static fields are not part of an instance's serialized state, so [Serializable] has no
    /// effect on these names. The fields are not readonly, so any code can reassign one for the
    /// whole process.
    /// </summary>
    [Serializable]
    public class FEATURE
    {
        public FEATURE()
        {
        }
        public static string FEATURE_STARTERAUDITTRAIL = "Starter Audit Trail";
        public static string FEATURE_AUDITTRAIL = "Standard Audit Trail";
        public static string FEATURE_ADVANCEDAUDITTRAIL = "Advanced Audit Trail";
        public static string FEATURE_WATERMARK = "Watermark";
        public static string FEATURE_MAPI = "Mapi";
        public static string FEATURE_DONGLE = "Dongle";
        public static string FEATURE_DEMO = "Demo";
        public static string FEATURE_RECORDS_MANAGEMENT = "Records Management";
        public static string FEATURE_DIGITAL_SIGNATURE = "Digital Signature";
    }

    /// <summary>
    /// Watermark text is held twice, as WatermarkText and inside Watermark, and nothing here keeps
    /// the two equal. Each AccessRights entry pairs a trustee with its own print and export
    /// settings and its allowed and denied feature rights.
    /// </summary>
    [Serializable]
    public class WebTag
    {
        public int ID;
        public bool IsSecure;
        public string Name;
        public string Description;
        public bool CanChange;
        public string WatermarkText;
        public WebWatermark Watermark;
        public WebTagAccessRights[] AccessRights;
    }

    /// <summary>
    /// Print and Export hold AccessRightType.Allow, the enum's zero value, until set; assign NotSet
    /// explicitly where no decision is intended.
    /// </summary>
    [Serializable]
    public class WebTagAccessRights
    {
        public AccessControlTrusee Trustee;
        public AccessRightType Print;
        public AccessRightType Export;
        public WebFeatureRights AllowFeatureRights;
        public WebFeatureRights DenyFeatureRights;
    }
    #endregion
    #region Template

    /// <summary>
    /// Fields, ChangedFields, FieldNames and RemainFields are independent arrays that nothing here
    /// keeps consistent, so code that edits one must update any of the others it depends on. The
    /// date and time patterns are plain strings and are not checked.
    /// </summary>
    [Serializable]
    public class WebTemplate
    {
        public string ID;
        public string Name;
        public string Description;
        public bool CanChange;
        // big attribute
        public WebField[] Fields;
        public WebField[] ChangedFields;
        public string[] FieldNames;
        public string[] RemainFields;
        public bool HasFormLogicRules;
        public string Color;
        public string ShortDatePattern;
        public string LongTimePattern;
    }

    /// <summary>
    /// CanDelete is stored, not computed from AssignedTemplateCount or HasFieldData, so readers
    /// must not assume it agrees with them.
    /// </summary>
    [Serializable]
    public class WebTemplateAssociatedField
    {
        public string ID;
        public string Name;
        public int AssignedTemplateCount;
        public bool HasFieldData;
        public bool CanDelete;
    }

    /// <summary>
    /// Template rights appear in two forms, the allow and deny pair and the list of right/value
    /// pairs in TemplateRights; nothing here derives one form from the other.
    /// </summary>
    [Serializable]
    public class WebTemplateSecurity
    {
        public AccessControlTrusee Trustee;
        public WebTemplateRights TemplateAllowRights;
        public WebTemplateRights TemplateDenyRights;
        public WebTemplateRightPair[] TemplateRights;
        public WebFieldSecurity[] FieldsSecurity;
        public bool CanChange;
        public WebSecurityState State;
    }

    /// <summary>
    /// The lower-case field names become XML element names under XmlSerializer, so renaming them
    /// changes the serialized form.
    /// </summary>
    [Serializable]
    public class WebTemplateRightPair
    {
        public WebTemplateRights right;
        public AccessRightType value;
    }

    [Serializable]
    public class TemplateEffectiveRights
    {
        public WebTemplateRights ID;
        public bool Granted;
    }

    [Serializable]
    public class TemplateGrantedExplain
    {
        public AccessRightType Type;
        public string Name;
        public WebTemplateRights Right;
    }
    #endregion

    #region LF user

    /// <summary>
    /// Both values are well-known Windows security identifiers: S-1-1-0 is Everyone and S-1-3-0 is
    /// Creator Owner.
    /// </summary>
    [Serializable]
    public class WebTrusteeSid {
        public WebTrusteeSid() { }
        public static readonly string EVERYONE_SID = "S-1-1-0";
        public static readonly string CREATOR_SID = "S-1-3-0";
    }
    
    /// <summary>
    /// One moment is carried in two forms, a display string already formatted for a locale and a
    /// tick count; nothing keeps them in step, so changing one means regenerating the other.
    /// </summary>
    [Serializable]
    public class WebDateTime
    {
        public string LocaleFormatedTicks;           //current date & time formated in logal setting
        public long Ticks;                           //current date & time in ticks
    }

    /// <summary>
    /// The XmlInclude list names the five subclasses so XmlSerializer can write and read them
    /// wherever a WebTrustee is declared, marking each with an xsi:type attribute. A new subclass
    /// must be added to that list, or serializing it through the base type throws.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(WebLfUser)), XmlInclude(typeof(WebLFGroup)), XmlInclude(typeof(WebWindowsUser)), XmlInclude(typeof(WebLdapUser)), XmlInclude(typeof(WebEveryone))]
    public class WebTrustee
    {
        public string Name;
        public WebDateTime LastLogin;
        public WebDateTime LastLogout;
        public string DirectoryEntryName;
        public TrusteeStatus Status;
        public WebTrusteeType Type;
        public string ID;
        public bool IsDisabled;
        public bool IsNamedUser;
        public bool ReadOnlyAccess;
        public WebFeatureRights Feature;
        public WebPrivileges Privileges;
        public WebSecueTag[] Tags;
        /// <summary>
        /// The assign and unassign lists hold tag IDs as Int32, the same type as WebSecueTag.ID;
        /// nothing here checks them against Tags.
        /// </summary>
        public Int32[] UnassignTagList;
        public Int32[] AssignTagList;
        /// <summary>
        /// Group masks and the account's own masks are kept apart, each as a string array.
        /// AuditMaskAssigned is a separate flag and is not derived from whether these arrays are
        /// empty.
        /// </summary>
        public string[] GroupSuccessAuditMask;
        public string[] GroupFailureAuditMask;
        public string[] SuccessAuditMask;
        public string[] FailureAuditMask;
        public bool AuditMaskAssigned;
        public WebAuditEvent[] ExportDocument;
        public WebAuditEvent[] ExportBriefcase;
        public WebAuditEvent[] PrintDocument;
        public string[] Watermarks;
        public bool IsNamedUsersGroup;
        public bool IsNamedUserAssigned;
        /// <summary>
        /// Each WebNamedUser can carry Children, so this array is the top level of a tree.
        /// </summary>
        public WebNamedUser[] NamedUserList;
        public string CurrentSid;
        /// <summary>
        /// These privilege flags are stored values; nothing in the class computes them from
        /// Privileges.
        /// </summary>
        public bool HasPrivilege_Trustee;                   //privileges
        public bool HasPrivilege_SetPrivileges;             //privileges
        public bool HasPrivilege_Tag;                       //administer tags
        public WebLicenseRegime LicenseRegime;
    }


    /// <summary>
    /// Groups, JoinGroupList and LeaveGroupList are separate arrays, as are LinkWindowsAccount and
    /// UnlinkWindowsAccount; nothing here applies the join or leave lists to Groups.
    /// </summary>
    [Serializable]
    public class WebLfUser : WebTrustee
    {
        public string Description;
        public string[] DomainAccountList;
        public bool CanUsePassword;
        public bool PasswordNeverExpires;
        public bool CanChangePassword;
        public bool MustChangePassword;
        public string[] AvailableGroups;
        public string[] Groups;
        public string[] JoinGroupList;
        public string[] LeaveGroupList;
        public WebNamedUserStatus NamedUserStatus;
        public string Password;
        /// <summary>
        /// The password limits are plain ints with no range check here, so zero or negative values
        /// pass through unchanged.
        /// </summary>
        public int TemporaryPasswordAgeLimit;
        public int MinimumPasswordLength;
        public int PasswordMinimumCharacterSets;
        public string[] UnlinkWindowsAccount;
        public string[] LinkWindowsAccount;
    }

    /// <summary>
    /// Members, AddMemberList and RemoveMemberList are independent arrays; nothing in this class
    /// applies the add or remove lists to Members.
    /// </summary>
    [Serializable]
    public class WebLFGroup : WebTrustee
    {
        public string Description;
        public string[] AvailableTrustees;
        public string[] Members;
        public string[] LinkedAccounts;
        /// <summary>
        /// like 'Audins Engineers', layout of array.
        /// </summary>
        public string[] AddMemberList;
        public string[] RemoveMemberList;
        public string[] UnlinkWindowsAccount;
        public string[] LinkWindowsAccount;
    }
    #endregion

    #region Window& LDAP

    /// <summary>
    /// AuthenticationType, LdapDistinguishedName and NamedUserStatus are declared again in
    /// WebLdapUser and not in WebTrustee, so code holding a WebTrustee has to cast to the concrete
    /// subclass to reach them.
    /// </summary>
    [Serializable]
    public class WebWindowsUser : WebTrustee
    {
        public WebAuthenticationType AuthenticationType;
        public string LdapDistinguishedName;
        public bool IsLicAvante;
        public WebNamedUserStatus NamedUserStatus;
        public bool IsSM;
        public string[] Groups;

    }
    #endregion

    #region account toolBar

    /// <summary>
    /// Feature and Privileges are plain ints here, where WebTrustee uses the typed WebFeatureRights
    /// and WebPrivileges; nothing in this class converts between the two.
    /// </summary>
    [Serializable]
    public class WebAccountRightsInfo
    {
        public bool HasPrivilege_Trustee;
        public bool HasPrivilege_SetPrivileges;
        public string CurrentSid;
        public int Feature;
        public int Privileges;
    }

    [Serializable]
    public class WebLdapUser : WebTrustee
    {
        public string LdapDistinguishedName;
        public WebAuthenticationType AuthenticationType;
        public bool IsLdapUser;
        public WebNamedUserStatus NamedUserStatus;
    }

    [Serializable]
    public class WebEveryone : WebTrustee
    {
        public WebAuthenticationType AuthenticationType;
    }

    /// <summary>
    /// ServerName, DistinguishedNameBase and UniqueAttribute are stored as given; nothing here
    /// checks that they are well formed.
    /// </summary>
    [Serializable]
    public class WebServerProfile
    {
        public string Name;
        public int ID;
        public WebLdapSchemaType SchemaType;
        public bool IsUsingTls;
        public string DistinguishedNameBase;
        public string ServerName;
        public string LfsUsername;
        public string Password;
        public string UniqueAttribute;
        public bool HasPrivilege_Trustee;
    }

    [Serializable]
    public class WebCreateLFUser
    {
        public WebLFGroup[] Groups;
        public bool IsLicAvante;
    }
    #endregion
    #region account security
    /// <summary>
    /// Every limit is a plain int with no range check; a new instance has each limit at 0 and both
    /// flags false until filled.
    /// </summary>
    [Serializable]
    public class PasswordPolicyInfo
    {
        public int MaximumPasswordAgeDays;
        public bool CheckForNameInPassword;
        public int MinimumPasswordLength;
        public int PasswordMinimumCharacterSets;
        public int PasswordReuseCheckDays;
        public int PasswordExpirationWarningDays;
        public bool HasPrivilege_ConfigureSettings;
    }

    [Serializable]
    public class AccountLockoutInfo
    {
        public int AccountLockoutThreshold;
        public int UnusedAccountLockoutDays;
        public bool HasPrivilege_ConfigureSettings;
    }

    /// <summary>
    /// Binary serialization needs [Serializable], which this class does not carry, so it can only
    /// be written by serializers that do not need the attribute, such as XmlSerializer. Trustees
    /// starts as an empty list on construction, so callers can add to it without a null check.
    /// </summary>
    public class EffectiveInfo
    {
        public string Name;
        public Int32 ID;
        public List<WebTypeTrustee> Trustees =
            new List<WebTypeTrustee>();
    }

    /// <summary>
    /// BelongList, InheritList and AvailableGroups are independent arrays; nothing here stops one
    /// trustee from appearing in more than one of them.
    /// </summary>
    [Serializable]
    public class GroupInheritList
    {
        public string Name;
        public bool IsLfUser;
        public WebTypeTrustee[] BelongList;
        public WebTypeTrustee[] InheritList;
        /// <summary>
        /// like 'Creator; Users', layout of array.
        /// </summary>
        public WebTypeTrustee[] AvailableGroups;
        public bool HasPrivilege_Trustee;
    }

    [Serializable]
    public class GroupMembers
    {
        /// <summary>
        /// like 'Auditors; Engineers', layout of array.
        /// </summary>
        public WebTypeTrustee[] AvailableList;
        /// <summary>
        /// The lower-case name is also the XML element name, so renaming it changes the serialized
        /// form.
        /// </summary>
        public WebTypeTrustee[] belongList;
        public WebTypeTrustee[] LinkedAccounts;
        public bool HasPrivilege_Trustee;
    }

    [Serializable]
    public class WebSecueTag
    {
        public string Name;
        public bool IsAssigned;
        public string Description;
        public Int32 ID;
    }

    [Serializable]
    public class WebAuditReason
    {
        public bool HasPrivilege_Audit;
        public WebAuditEvent[] Reasons;

        public string LinkedAccount;
    }

    [Serializable]
    public class WebAuditEvent
    {
        public string ReasonText;
        public Int32 ID;
    }

    /// <summary>
    /// An edit comes in three shapes: new reasons as bare text in AddList, changed reasons as full
    /// WebAuditEvent entries that carry their ID, and removals as IDs alone in RemoveList.
    /// </summary>
    [Serializable]
    public class WebEditAuditEvent
    {
        public string[] AddList;
        public WebAuditEvent[] ModifyList;
        public int[] RemoveList;
    }

    /// <summary>
    /// Removal and addition here are by watermark text, since these lists hold strings only;
    /// nothing applies them to Watermarks.
    /// </summary>
    [Serializable]
    public class WebWatermarks
    {
        public string[] Watermarks;
        public string[] RemoveWatermarkList;
        public string[] AddWatermarkList;
    }
    /// <summary>
    /// A node whose Children is null or empty is a leaf of the tree.
    /// </summary>
    [Serializable]
    public class WebNamedUser
    {
        public string DisplayName;
        public string FieldName;
        public bool IsAssigned;
        public WebNamedUser[] Children;
    }


    /// <summary>
    /// Lower-case field names become XML element names, so renaming them changes the serialized
    /// form.
    /// </summary>
    [Serializable]
    public class WebEffectiveRightsList
    {
        public WebEffectiveRights[] feature;
        public WebEffectiveRights[] privilieges;
    }

    /// <summary>
    /// Trustees starts as an empty list on construction, so callers can add to it without a null
    /// check.
    /// </summary>
    [Serializable]
    public class WebEffectiveRights
    {
        public string RightsName;
        public List<WebTypeTrustee> Trustees = new List<WebTypeTrustee>();
        public WebEffectiveRights() {}
    }

    /// <summary>
    /// XmlSerializer needs a public parameterless constructor, so the empty one must stay beside
    /// the two-argument one.
    /// </summary>
    [Serializable]
    public class WebTypeTrustee
    {
        public string Name;
        public string Sid;
        public WebTrusteeType Type;

        public WebTypeTrustee()
        {
        }

        /// <summary>
        /// Only Name and Type are set; Sid stays null until assigned.
        /// </summary>
        public WebTypeTrustee(string name, WebTrusteeType type)
        {
            Name = name;
            Type = type;
        }
    }

    [Serializable]
    public class WebAuthInheritList
    {
        public WebTypeTrustee[] Accounts;
        /// <summary>
        /// 0:Windows;1:LDAP
        /// </summary>
        public WebAuthenticationType Type;
    }
    #endregion
    #region Client control
    /// <summary>
    /// A trustee is identified here by ID, display name, SAM account name and distinguished name at
    /// once; nothing checks that they refer to the same account.
    /// </summary>
    [Serializable]
    public class AccessControlTrusee
    {
        public string ID;
        public string Name;
        public string SamAccountName;
        public WebTrusteeType Type;
        public string DistingushedName;
    }
    #endregion
    #region Audit

    /// <summary>
    /// The four masks are WebAuditClasses values here, where WebTrustee carries them as string
    /// arrays; nothing in this class converts between the two forms.
    /// </summary>
    [Serializable]
    public class AuditInfo
    {
        public bool auditMaskAssigned;
        public WebAuditClasses GroupSuccessAuditMask;
        public WebAuditClasses GroupFailureAuditMask;
        public WebAuditClasses SuccessAuditMask;
        public WebAuditClasses FailureAuditMask;
        public bool HasFeature_RecordsMansgement;                 // use under windows user
        public bool HasFeature_AdvancedAuditTrail;                // use under windows user
        public bool HasPrivilege_Audit;
    }

    #endregion

    #region account side bar

    /// <summary>
    /// Every flag defaults to false and Name to null, so a new instance reports no privileges until
    /// filled.
    /// </summary>
    [Serializable]
    public class SessionPriviliegs
    {
        /// <summary>
        /// name = 'HasPriTag'
        /// </summary>
        public bool HasPriTag;
        /// <summary>
        /// name = 'HasAdvAudit'
        /// </summary>
        public bool HasAdvAudit;
        /// <summary>
        /// name = 'HasAudit'
        /// </summary>
        public bool HasAudit;
        /// <summary>
        /// name = 'HasWaterMarks'
        /// </summary>
        public bool HasWaterMarks;
        /// <summary>
        /// name = 'HasPriAudit'
        /// </summary>
        public bool HasPriAudit;
        /// <summary>
        /// name = 'HasTrustee'
        /// </summary>
        public bool HasTrustee;
        /// <summary>
        /// name = 'HasRepos'
        /// </summary>
        public bool HasRepos;
        /// <summary>
        /// name = 'SameAcc'
        /// </summary>
        public bool SameAcc;
        /// <summary>
        /// name = 'IsWindows'
        /// </summary>
        public bool IsWindows;
        /// <summary>
        /// name = 'IsGroup'
        /// </summary>
        public bool IsGroup;
        /// <summary>
        /// name = 'IsEveryone '
        /// </summary>
        public bool IsEveryone;
        /// <summary>
        /// name = 'Name'
        /// </summary>
        public string Name;
    }
    /// <summary>
    /// Data and RawData are independent strings; nothing here derives one from the other.
    /// </summary>
    [Serializable]
    public class WebAttributes
    {
        public Int32 ID;
        public string Name;
        public string Data;
        public string RawData;
    }

    [Serializable]
    public class WebAccountToolBarInfo
    {
        public bool HasPriTrustee;
        public string Sid;
    }

    [Serializable]
    public class WebLDAPFrendly
    {
        public string Sid;
        public string Name;
        public WebTrusteeType TrusteeType;
    }
    #endregion

    #region Volume
    /// <summary>
    /// One record type is used for volumes and for drive information, and the grouping comments
    /// inside mark which fields apply to which. The sizes marked bytes are long, so values above 2
    /// GiB fit; for example a MaxActiveSize of 4 294 967 296 is 4 GiB.
    /// </summary>
    [Serializable]
    public class WebVolume
    {
        #region Fields

        public string Name;

        public long ActiveSize;//bytes
        public long MaxActiveSize;//bytes
        public long TotalSize;//bytes

        public int DocumentCount;
        public int ImageCount;

        public bool IsRollover;
        public WebDateTime RolloverBaseDate;//UTC DateTime
        public int RolloverPeriod;
        public WebVolumeRolloverUnit RolloverUnit;

        public bool IsLogical;
        public string ServerName;
        public string Repository;
        /// <summary>
        /// This plain int sits beside the typed EffectiveRights field further down; nothing
        /// converts between the two.
        /// </summary>
        public int EffectRights;
        public string ID;

        #region long blob

        //attribute
        public string DocumentConflict;
        public long FixedFileCount;//bytes
        public string FixPath;
        public long FixedSize;//bytes
        public string FolderConflict;

        public string IndexOption;
        public bool IncludeAllMetadata;

        public bool IsCompressed;
        public bool IsDisabled;
        public bool IsLocked;
        public bool IsEDocFixed;
        public bool IsEncrypted;
        public bool IsImageFixed;
        public bool IsReadonly;
        public bool IsDataChecksummed;
        public bool IsPermanent;
        public bool IsTextFixed;

        public WebDateTime NewestDocumentCreation;// UTC DateTime
        public WebDateTime LiveLastModified;//UTC DateTime
        public string LocalId;
        public string Location;
        public bool MustMatch;
        public WebDateTime OldestLiveDocument;//UTC DateTime
        public int PageCount;
        public string Password;
        public string EncryptionPwd;

        public string Path;
        public string PathOptions;
        public long RemovableFileCount;//bytes
        public string RemoveablePath;
        public long RemovableSize;//bytes
        public int UniqueTemplateCount;

        /// <summary>
        /// The ArrayList holds elements typed as object, so readers must cast each one back to its
        /// actual type.
        /// </summary>
        public System.Collections.ArrayList ChildVolumes;

        //all volume
        public Int64 MaximumSize;     // bytes
        //only drive info
        /// <summary>
        /// 'HasPriVolume'
        /// </summary>
        public bool HasPriVolume;
        public WebVolumeRight EffectiveRights;
        /// <summary>
        /// Used disk space is not stored; it is the difference of these two values, for example 500
        /// 000 000 000 capacity minus 120 000 000 000 free leaves 380 000 000 000 bytes used.
        /// </summary>
        public Int64 Disk_Capacity;
        public Int64 Disk_Free_Space;
        public string Disk_Path;
        //only volume
        public Int32 Level;

        /// <summary>
        /// Level, LeftNode, RightNode, IsLeaf, IsExpand and CheckBox are stored values; nothing in
        /// the class derives one from another.
        /// </summary>
        public Int32 LeftNode;
        public Int32 RightNode;
        public bool IsLeaf;
        public bool IsExpand;
        public string CheckBox;
        public WebVolumeEncryptionAlgorithm EncryptionAlgorithm;
        #endregion
        #endregion
    }

    [Serializable]
    public class WebVolumeSecurityInfo
    {
        public string Name;
        public int ID;
        public WebVolumeSecurity[] List;
        public WebVolumeRight Rights;
    }

    [Serializable]
    public class WebVolumeContext
    {
        public bool Volume;
        public bool ConfigureSearch;
        public int EffectRights;
        public bool IsLogical;
    }

    [Serializable]
    public class WebVolumeSecurity
    {
        // var_serverSid, trustee sid
        public string Sid;
        // var_accName, account name
        public string AccountName;
        // var_dactType, account type
        public WebTrusteeType Type;
        // var_permission, allow and deny rights
        public VolumeAssignRight rights;
    }
    /// <summary>
    /// Allow and Deny are held separately, so one right can appear in both; nothing here decides
    /// which one wins.
    /// </summary>
    [Serializable]
    public class VolumeAssignRight
    {
        public WebVolumeRight Allow;
        public WebVolumeRight Deny;
    }

    [Serializable]
    public class WebVolumeTrusteeRights
    {
        public string Sid;
        public VolumeAssignRight Rights;
    }

    [Serializable]
    public class VolumeTrustee
    {
        public string Name;
        public bool IsAllow;
    }
    /// <summary>
    /// AccountRightList starts empty on construction, so callers can add entries without a null
    /// check.
    /// </summary>
    [Serializable]
    public class EffectiveTrusteeList
    {
        public List<VolumeTrustee> AccountRightList =
               new List<VolumeTrustee>();
    }

    /// <summary>
    /// Each EffectiveTrusteeList entry holds VolumeTrustee items whose IsAllow says whether that
    /// trustee contributed an allow or a deny.
    /// </summary>
    [Serializable]
    public class VolumeEffectRights
    {
        public EffectiveTrusteeList[] TrusteesList;
        public WebVolumeRight Allow;
        public WebVolumeRight Deny;
        // name
        public string Name;
        // volumename
        public string VolumeName;
        /// <summary>
        /// 'HasPriVolume'
        /// </summary>
        public bool HasPriVolume;
    }
    [Serializable]
    public class TrusteesList
    {
        public string[] Trustees;
    }
    [Serializable]
    public class VolumeLongOperate
    {
        public string Guid = null;
        public int PercentComplete = 0;

    }

    /// <summary>
    /// No totals are stored; a total checked count is the sum of the three Checked fields, for
    /// example 10 attachment, 20 electronic and 30 image files give 60.
    /// </summary>
    [Serializable]
    public class WebVolumeChecksumReport
    {
        #region Fields

        public int AttachmentFilesChecked;
        public int AttachmentFileMismatches;
        public int AttachmentFilesMissingChecksum;
        public int AttachmentFilesMissingData;

        public int ElectronicFilesChecked;
        public int ElectronicFileMismatches;
        public int ElectronicFilesMissingChecksum;
        public int ElectronicFilesMissingData;

        public int ImageFilesChecked;
        public int ImageFileMismatches;
        public int ImageFilesMissingChecksum;
        public int ImageFilesMissingData;

        #endregion
    }

    [Serializable]
    public class WebVolumeContentVerfication
    {
        public string PropertyName;
        public string Title;
    }
    [Serializable]
    public class VolumePathInfo
    {
        public bool IsEncrypted;
        public bool IsValid;
    }
    [Serializable]
    public class EncryptionOptions
    {
        public bool Encrypt { get; set; }
        public string NewPassword { get; set; }
        public WebVolumeEncryptionAlgorithm EncryptionType { get; set; }
    }

    /// <summary>
    /// Auto-properties and the public Path field are all public read/write members, so
    /// XmlSerializer writes every one of them. EncryptionOptions stays null unless assigned, and
    /// Destination starts at VolPathType.Fixed, the enum's zero value.
    /// </summary>
    [Serializable]
    public class DetachOptions
    {
        public int ID { get; set; }
        public VolPathType Destination { get; set; }
        public EncryptionOptions EncryptionOptions { get; set; }
        public bool Compress { get; set; }
        public string Path;
        public int VolumeFormatVersion { get; set; }
    }

    /// <summary>
    /// The base Exception constructor is called with no arguments, so the text passed in is
    /// available from m_message and not from Message.
    /// </summary>
    [Serializable]
    public class WebVolumeException : Exception
    {
        public string m_message;

        public WebVolumeException(string msg)
        {
            m_message = msg;
        }
    }
    /// <summary>
    /// Positions, angle and percentage sizes are plain Int32 values with no range check here.
    /// </summary>
    [Serializable]
    public class WebWatermark
    {
        public Int32 XPosition;
        public Int32 YPosition;
        public Int32 RotationAngle;
        public Int32 PercentSize;
        public string Header;
        public Int32 HeaderPercentSize;
        public string Footer;
        public Int32 FooterPercentSize;
        public string Text;
    }
    #endregion

    #region Server exceptions

    /// <summary>
    /// Custom exception class to wrap server exceptions.
    /// </summary>
    [Serializable]
    public class ServerException : WebAdminException
    {
        public ServerException()
        {
        }
    }

    /// <summary>
    /// The class is thrown when WebAdmin is not connected to the server
    /// </summary>
    [Serializable]
    public class WebAdminConnectionException : WebAdminException
    {
        /// <summary>
        /// The text is passed to the base constructor, so it is what Message returns.
        /// </summary>
        public WebAdminConnectionException(string msg) : base(msg)
        {
        }
    }

    /// <summary>
    /// This exceptios is thrown when WebAdmin is logged in as readonly user and tries to perform
    /// write operations
    /// </summary>
    [Serializable]
    public class WebAdminRequiresRWException : WebAdminException
    {
        public WebAdminRequiresRWException()
        {
        }
        public WebAdminRequiresRWException(string msg) : base(msg)
        {
        }
    }

    /// <summary>
    /// This exceptios is thrown when WebAdmin does not perform POST method
    /// </summary>
    [Serializable]
    public class WebAdminRequiresPOST : WebAdminException
    {
        public WebAdminRequiresPOST()
        {
        }
    }

    /// <summary>
    /// This exception is thrown when no credentials are available for a server and repository
    /// </summary>
    [Serializable]
    public class NoCredentialsException : WebAdminException
    {
        string message;
        public string LfServer { get; set; }
        public string LfRepository { get; set; }

        /// <summary>
        /// Returns this class's own field and ignores the base message: msg for the three-argument
        /// constructor, an empty string for the two-argument one, and null for the parameterless
        /// one.
        /// </summary>
        public override string Message
        {
            get
            {
                return message;
            }
        }

        public NoCredentialsException()
        {
        }
        public NoCredentialsException(string server, string repos)
        {
            LfServer = server;
            LfRepository = repos;
            message = "";
        }
        public NoCredentialsException(string server, string repos, string msg)
        {
            LfServer = server;
            LfRepository = repos;
            message = msg;
        }
    }
    #endregion

    #region Template dynamic fields

    /// <summary>
    /// Rules and Tables stay null unless assigned. Each WebFormLogicRule carries its own
    /// TemplateId, which nothing here checks against this one.
    /// </summary>
    [Serializable]
    public class TemplateDynamicFields
    {
        public int TemplateId;
        public WebField[] Fields;
        public WebFormLogicRule[] Rules;
        public WebExtTable[] Tables;
    }

    /// <summary>
    /// This class is Serializable, like TemplateDynamicFields, which holds an array of it, so that
    /// container can be binary-serialized when Rules is not null.
    /// </summary>
    [Serializable]
    public class WebFormLogicRule
    {
        /// <summary>
        /// The field that this rule is bound to i.e. the rule's value is stored inside this field
        /// </summary>
        public string BoundColumn;

        /// <summary>
        /// The table that this rule is bound to
        /// </summary>
        public string BoundTable;

        /// <summary>
        /// The id of the field that this rule controls and that this rule is bound to
        /// </summary>
        public int FieldId;

        /// <summary>
        /// The type of rule. E.g. Pick list on change, Emptied value stamp
        /// </summary>
        public string Name;

        /// <summary>
        /// Returns true if the rule is simple i.e. does not have any parameters and true
        /// if the rule has parameters.
        /// </summary>
        public bool IsSimple;

        /// <summary>
        /// True if rule's value must be not empty before saving form.
        /// </summary>
        public bool IsValueRequired;

        /// <summary>
        /// The id of the field that this rule takes parameters from.
        /// </summary>
        public int[] ParentFields;

        /// <summary>
        /// Nothing here keeps this array the same length or order as ParentFields.
        /// </summary>
        public string[] ParentFieldNames;

        /// <summary>
        /// The field in BoundTable to sort by.
        /// </summary>
        public string SortColumn;

        /// <summary>
        /// Indicate if the results should be ordered in ascending or descending order.
        /// </summary>
        public WebSortDirection SortDirection;

        /// <summary>
        /// Identifies the template this rule is from.
        /// </summary>
        public int TemplateId;
 
        /// <summary>
        /// Indicates if this rule has a validation rule.
        /// </summary>
        public bool Validate;
    }
    #endregion

    #region Query engine 

    /// <summary>
    /// SearchPort is a short, so it holds at most 32767. DbmsType starts at SqlServer, the enum's
    /// zero value, until set.
    /// </summary>
    [Serializable]
    public class WebRepository
    {
        public string Name;
        public string ServerName;
        public DbmsType DbmsType;
        public string DataSource;
        public string SQLDatabaseName;
        public string SQLUserID;
        public string SQLPassword;
        public string RepositoryPath;
        public string OracleDriver;
        public string SearchUrl;
        public short SearchPort;
        public bool ConnectWithSSL;
        public string SearchDirectory;
        public string VolumeName;
        public string VolumePath;
        public string SearchDefaultLanguage;
    }
    #endregion

    #region Retention

    /// <summary>
    /// AltScheduleID and AltScheduleName are stored apart from Schedules, and nothing here checks
    /// that the ID appears in that array.
    /// </summary>
    [Serializable]
    public class WebRetSchedule
    {
        public int ID;
        public string Name;
        public string Description;
        public int RetentionMonths;
        public WebDispositionType FinalDisposition;            //if exist, can't exceed 320
        public int FinalLocationId;
        public string FinalLocationName;
        public bool RetainMetadata;
        public bool HasAlternateSchedule;
        public string AltEvent;
        public int AltScheduleID;
        public string AltScheduleName;
        /// <summary>
        /// available alternate event list available alternate schedule list saved together
        /// index: single unit,2n-1(0,2,...,2n-2):one available event;2n(1,3,...,2n-1):one available schedule id;
        /// value:name & id
        /// </summary>
        public WebRetSchedule[] Schedules;
        public WebLocation[] Locations;
        public WebTransfer[] Transfers;
        public string[] Events;
    }

    #region sub

    [Serializable]
    public class WebTransfer
    {
        public int ID;                          //0 means one final destination cycle
        public int Index;//when 'ID' == 'default',value >=0;other value <0
        public string LocationName;     //if exist, location should be valid
        public int LocationId;
        public string Description;
        /// <summary>
        /// Each transfer carries its own months; no total across cycles is stored, so a
        /// schedule-wide figure has to be summed by the reader.
        /// </summary>
        public int RetentionMonths;         //retention time in this cycle
        public WebRetentionInstructions Instruction;
    }

    #region Index

    [Serializable]
    public class IndexProperty
    {
        /// <summary>
        /// 'HasPriConfigSearch'
        /// </summary>
        public bool HasPriConfigSearch;
        public bool AutoIndex;
        public bool PepEnabled;
        public string IndexServer;
        public string Path;
        public int Port;
        /// <summary>
        /// language code
        /// </summary>
        public string LanguageCode;
        public string[] StopWordList;
        public bool IsCatalogExist;
        public bool IsBadCatalog;
        public bool SupportPep;
        public bool ConnectWithSSL;
    }

    #endregion
	
	#region Content Verification
    [Serializable]
    public class ExtensionItem
    {
        public string ID;
        public string ExtName;
        public string ExtDescription;
    }
	#endregion

    #region Indexing Status

    [Serializable]
    public class IndexingInfo
    {
        public IndexStatus Status;
        public bool EmptyQueue;
        public string ErrorMessage;
    }

    [Serializable]
    public class CatalogDetails
    {
        public string CatalogId;
        public string CatalogName;
        public string LFSName;
        public int LFSPort;
        //MILISERV_CATALOG_RESULT_CODES
        public int LFSReturnError;
        //MILISERV_CATALOG_RESULT_CODES Converted
        public string LFSReturnMessage;
        public string RepositoryUuid;
        public string State;
    }

    [Serializable]
    public class IndexingStatusReportData
    {
        public IndexStatus Status;
        public Int32 DocsIndexedLastMinute;
        public Int32 PagesIndexedLastMinute;
        public Int32 DocsIndexedFiveMinute;
        public Int32 PagesIndexedFiveMinute;
        public Int32 DocsIndexedLastFifteen;
        public Int32 PagesIndexedLastFifteen;
        public Int32 CurrentlyIndexingEntry;
        public bool IsMergingIndex;
        public bool IsOptimizingIndex;
        public bool IsQueueLengthAccurate;
        public Int32 LastIndexedEntry;
        public string LastIndexedName;
        public Int32 OptimizationProgress;
        public string OptimizationPurpose;
        public Int32 QueueLength;
        public string ErrorMessage;
    }

    /// <summary>
    /// Modified is a stored flag; it is not computed by comparing Words with any earlier list.
    /// </summary>
    [Serializable]
    public class StopWords
    {
        public string Language;
        public string[] Words;
        public bool Modified;
    }
    #endregion
    #endregion
    #endregion
}
