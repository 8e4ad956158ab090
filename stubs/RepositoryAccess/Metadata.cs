// Stands in for the repository server's client library (Obnevio.RepositoryAccess): templates,
// fields, form-logic rules, tags, link types, stamps, classification levels, external tables and
// the access rules on them, over the in-memory server of Store.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;
using Obnevio.RepositoryAccess.Common;
using Obnevio.RepositoryAccess.Data;

namespace Obnevio.RepositoryAccess
{
    /// <summary>The access rules (allow and deny, per trustee) of one object.</summary>
    public abstract class LfSecurity<TRule> where TRule : AccessRule
    {
        internal List<TRule> Rules = new List<TRule>();

        internal abstract TRule Make(IdentityReference identity, int mask, AccessControlType type);

        static bool Same(AccessRule a, AccessRule b) { return a.IdentityReference.Equals(b.IdentityReference) && a.AccessControlType == b.AccessControlType; }

        /// <summary>Adds the rule's rights to the trustee's rule of the same type.</summary>
        public void AddAccessRule(TRule rule)
        {
            TRule old = Rules.FirstOrDefault(r => Same(r, rule));
            Rules.Remove(old);
            Rules.Add(old == null ? rule : Make(rule.IdentityReference, Mask(old) | Mask(rule), rule.AccessControlType));
        }

        /// <summary>Replaces the trustee's rule of the same type.</summary>
        public void SetAccessRule(TRule rule)
        {
            Rules.RemoveAll(r => Same(r, rule));
            Rules.Add(rule);
        }

        /// <summary>Takes the rule's rights away from the trustee's rule of the same type.</summary>
        public bool RemoveAccessRule(TRule rule)
        {
            TRule old = Rules.FirstOrDefault(r => Same(r, rule));
            if (old == null) return false;
            Rules.Remove(old);
            int left = Mask(old) & ~Mask(rule);
            if (left != 0)
                Rules.Add(Make(old.IdentityReference, left, old.AccessControlType));
            return true;
        }

        public void PurgeAccessRules(IdentityReference identity) { Rules.RemoveAll(r => r.IdentityReference.Equals(identity)); }

        public ReadOnlyCollectionBase GetAccessRules() { return new AccessRuleList(Rules); }

        internal static int Mask(AccessRule r) { return ((IRuleMask)r).Mask; }

        /// <summary>The rights the SIDs hold: all rights with no rules, else what is allowed and not denied.</summary>
        internal static int Effective(IEnumerable<TRule> rules, IEnumerable<string> sids, int all)
        {
            List<TRule> list = rules.ToList();
            if (list.Count == 0) return all;
            List<TRule> mine = list.Where(r => sids.Contains(r.IdentityReference.Value)).ToList();
            int allow = mine.Where(r => r.AccessControlType == AccessControlType.Allow).Aggregate(0, (m, r) => m | Mask(r));
            int deny = mine.Where(r => r.AccessControlType == AccessControlType.Deny).Aggregate(0, (m, r) => m | Mask(r));
            return allow & ~deny;
        }

        internal static int Granted(IEnumerable<TRule> rules, SecurityIdentifier sid)
        {
            return rules.Where(r => r.AccessControlType == AccessControlType.Allow && r.IdentityReference.Equals(sid)).Aggregate(0, (m, r) => m | Mask(r));
        }

        internal T CopyAs<T>() where T : LfSecurity<TRule>, new()
        {
            return new T { Rules = Rules.ToList() };
        }
    }

    internal interface IRuleMask { int Mask { get; } }

    public sealed class AccessRuleList : ReadOnlyCollectionBase
    {
        internal AccessRuleList(IEnumerable rules) { foreach (object r in rules) InnerList.Add(r); }
    }

    // ---- templates ----

    public static class Template
    {
        public static TemplateInfo Create(TemplateInfo info, bool freeName, Session session) { return Store.Create(info, freeName, session); }
        public static void Delete(int id, Session session) { Store.Delete<TemplateInfo>(session, id); }
        public static TemplateInfoReader EnumAll(Session session) { return new TemplateInfoReader(Store.All<TemplateInfo>(session)); }
        public static TemplateInfo GetInfo(int id, Session session) { return Store.Get<TemplateInfo>(session, id); }
        public static TemplateInfo GetInfo(int id, bool loadFields, Session session) { return Store.Get<TemplateInfo>(session, id); }
        public static TemplateInfo GetInfo(string name, Session session) { return Store.Get<TemplateInfo>(session, name); }
        public static TemplateSecurity GetAccessControl(int id, Session session) { return GetInfo(id, session).GetAccessControl(); }
        public static TemplateRights GetEffectiveRights(int id, Session session) { return GetInfo(id, session).GetEffectiveRights(); }
        public static TemplateRights GetAclDisplayRights(int id, SecurityIdentifier sid, Session session) { return (TemplateRights)TemplateSecurity.Granted(GetInfo(id, session).Security.Rules, sid); }

        public static TemplateSecurity GetDefaultAccessControl(Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                return r.Content.DefaultTemplateSecurity.CopyAs<TemplateSecurity>();
        }

        public static TemplateRights GetDefaultAclDisplayRights(SecurityIdentifier sid, Session session) { return (TemplateRights)TemplateSecurity.Granted(GetDefaultAccessControl(session).Rules, sid); }

        public static void SetDefaultAccessControl(TemplateSecurity security, Session session)
        {
            if (!session.HasAnyPrivileges(Privileges.Metadata))
                throw Store.Denied();
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                r.Content.DefaultTemplateSecurity = security.CopyAs<TemplateSecurity>();
        }
    }

    public sealed class TemplateInfoReader : InfoReader<TemplateInfo> { internal TemplateInfoReader(IEnumerable<TemplateInfo> e) : base(e) { } }

    /// <summary>A template: a named, ordered list of fields.</summary>
    public class TemplateInfo : InfoBase
    {
        internal List<int> FieldIds = new List<int>();
        internal TemplateSecurity Security;

        public string Name { get; set; }
        public string Description { get; set; }
        public LfColor? Color { get; set; }
        internal override string Key { get { return Name; } }
        internal override void AddSuffix(string suffix) { Name += suffix; }
        public int FieldCount { get { return FieldIds.Count; } }

        /// <summary>The field at a 1-based position.</summary>
        public FieldInfo this[int position] { get { return Field.GetInfo(FieldIds[position - 1], RequireSession()); } }

        public FieldInfo[] Fields { get { Session s = RequireSession(); return FieldIds.Select(id => Field.GetInfo(id, s)).ToArray(); } }

        public void AddField(string name)
        {
            int id = Field.GetInfo(name, RequireSession()).Id;
            if (FieldIds.Contains(id))
                throw new ObnevioRepositoryException(string.Format("The template already holds the field {0}.", name), Errors.ObjectExists);
            FieldIds.Add(id);
        }

        public void RemoveField(string name) { FieldIds.Remove(Field.GetInfo(name, RequireSession()).Id); }
        public void RemoveFieldAt(int position) { FieldIds.RemoveAt(position - 1); }

        /// <summary>Moves a field to a 1-based position.</summary>
        public void MoveField(string name, int position)
        {
            int id = Field.GetInfo(name, RequireSession()).Id;
            if (!FieldIds.Remove(id))
                throw new ObjectNotFoundException(string.Format("The template does not hold the field {0}.", name));
            FieldIds.Insert(Math.Max(0, Math.Min(position - 1, FieldIds.Count)), id);
        }

        public bool HasFormLogicRules()
        {
            RepositoryState r = RequireSession().Repo;
            lock (Store.Gate)
                return r.Table(typeof(FormLogicRuleInfo)).Cast<FormLogicRuleInfo>().Any(x => x.TemplateId == Id);
        }

        public TemplateSecurity GetAccessControl() { return (Security ?? Template.GetDefaultAccessControl(RequireSession())).CopyAs<TemplateSecurity>(); }
        public void SetAccessControl(TemplateSecurity security) { Security = security.CopyAs<TemplateSecurity>(); }
        public TemplateRights GetEffectiveRights() { return (TemplateRights)TemplateSecurity.Effective(GetAccessControl().Rules, RequireSession().Identities(), (int)TemplateRights.All); }

        internal override InfoBase Clone()
        {
            TemplateInfo c = (TemplateInfo)base.Clone();
            c.FieldIds = FieldIds.ToList();
            return c;
        }

        internal override void OnSave(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.Metadata))
                throw Store.Denied();
            if (string.IsNullOrEmpty(Name))
                throw new ObnevioRepositoryException("A template needs a name.", Errors.InvalidEntryId);
            if (Security == null)
                Security = repo.Content.DefaultTemplateSecurity.CopyAs<TemplateSecurity>();
            foreach (int f in FieldIds)
                if (!repo.Table(typeof(FieldInfo)).Any(x => x.Id == f))
                    throw new ObjectNotFoundException(string.Format("The field {0} was not found.", f));
        }

        internal override void OnDelete(RepositoryState repo)
        {
            OnSave(repo);
            repo.Table(typeof(FormLogicRuleInfo)).RemoveAll(x => ((FormLogicRuleInfo)x).TemplateId == Id);
        }
    }

    // ---- fields ----

    public enum FieldType { String, Long, Short, Number, Date, Time, DateTime, List, Blob }

    public static class Field
    {
        public static FieldInfo Create(FieldInfo info, bool freeName, Session session) { return Store.Create(info, freeName, session); }
        public static void Delete(int id, Session session) { Store.Delete<FieldInfo>(session, id); }
        public static FieldInfo GetInfo(int id, Session session) { return Store.Get<FieldInfo>(session, id); }
        public static FieldInfo GetInfo(string name, Session session) { return Store.Get<FieldInfo>(session, name); }
        public static FieldInfoReader EnumAll(Session session) { return new FieldInfoReader(Store.All<FieldInfo>(session)); }
        public static FieldRights GetEffectiveRights(string name, Session session) { return GetInfo(name, session).GetEffectiveRights(); }
        public static FieldRights GetEffectiveRights(int id, Session session) { return GetInfo(id, session).GetEffectiveRights(); }

        public static FieldSecurity GetDefaultAccessControl(Session session)
        {
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                return r.Content.DefaultFieldSecurity.CopyAs<FieldSecurity>();
        }

        public static void SetDefaultAccessControl(FieldSecurity security, Session session)
        {
            if (!session.HasAnyPrivileges(Privileges.Metadata))
                throw Store.Denied();
            RepositoryState r = session.Repo;
            lock (Store.Gate)
                r.Content.DefaultFieldSecurity = security.CopyAs<FieldSecurity>();
        }
    }

    public sealed class FieldInfoReader : InfoReader<FieldInfo> { internal FieldInfoReader(IEnumerable<FieldInfo> e) : base(e) { } }

    /// <summary>A field definition.</summary>
    public class FieldInfo : InfoBase
    {
        internal List<string> Items = new List<string>();
        internal FieldSecurity Security;

        public string Name { get; set; }
        public string Description { get; set; }
        public FieldType FieldType { get; set; }
        public int Length { get; set; }
        public FieldFormat Format { get; set; }
        public string FormatPattern { get; set; }
        public string Currency { get; set; }
        public string Constraint { get; set; }
        public string ConstraintError { get; set; }
        public object DefaultValue { get; set; }
        public bool IsIndexed { get; set; }
        public bool IsMultiValue { get; set; }
        public bool IsRequired { get; set; }
        internal override string Key { get { return Name; } }
        internal override void AddSuffix(string suffix) { Name += suffix; }

        /// <summary>The choices of a list field.</summary>
        public List<string> GetItemList() { return Items.ToList(); }
        public void SetItemList(IEnumerable<string> items) { Items = items.ToList(); }

        /// <summary>The templates that hold the field.</summary>
        public List<TemplateInfo> GetContainingTemplates()
        {
            Session s = RequireSession();
            return Store.All<TemplateInfo>(s).Where(t => t.FieldIds.Contains(Id)).ToList();
        }

        /// <summary>Entries with a value in the field; the stand-in stores no field values.</summary>
        public int GetAssignedEntryCount() { RequireSession(); return 0; }

        public FieldSecurity GetAccessControl() { return (Security ?? Field.GetDefaultAccessControl(RequireSession())).CopyAs<FieldSecurity>(); }
        public void SetAccessControl(FieldSecurity security) { Security = security.CopyAs<FieldSecurity>(); }
        public FieldRights GetEffectiveRights() { return (FieldRights)FieldSecurity.Effective(GetAccessControl().Rules, RequireSession().Identities(), (int)FieldRights.All); }
        public FieldRights GetAclDisplayRights(SecurityIdentifier sid) { return (FieldRights)FieldSecurity.Granted(GetAccessControl().Rules, sid); }

        internal override InfoBase Clone()
        {
            FieldInfo c = (FieldInfo)base.Clone();
            c.Items = Items.ToList();
            return c;
        }

        internal override void OnSave(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.Metadata | Privileges.CreateField))
                throw Store.Denied();
            if (string.IsNullOrEmpty(Name))
                throw new ObnevioRepositoryException("A field needs a name.", Errors.InvalidEntryId);
            if (Security == null)
                Security = repo.Content.DefaultFieldSecurity.CopyAs<FieldSecurity>();
        }

        internal override void OnDelete(RepositoryState repo)
        {
            OnSave(repo);
            if (repo.Table(typeof(TemplateInfo)).Cast<TemplateInfo>().Any(t => t.FieldIds.Contains(Id)))
                throw new ObnevioRepositoryException(string.Format("The field {0} is in use by a template.", Name), Errors.InUse);
        }
    }

    // ---- form-logic rules ----

    public static class FormLogicRule
    {
        public static FormLogicRuleInfoReader GetAll(int templateId, Session session)
        {
            Template.GetInfo(templateId, session);
            return new FormLogicRuleInfoReader(Store.All<FormLogicRuleInfo>(session).Where(r => r.TemplateId == templateId));
        }

        public static FormLogicRuleInfo GetInfo(int templateId, int fieldId, Session session)
        {
            FormLogicRuleInfo r = Store.All<FormLogicRuleInfo>(session).FirstOrDefault(x => x.TemplateId == templateId && x.FieldId == fieldId);
            if (r == null)
                throw new ObnevioRepositoryException(string.Format("No rule for field {0} of template {1}.", fieldId, templateId), Errors.InvalidEntryId);
            return r;
        }
    }

    public sealed class FormLogicRuleInfoReader : InfoReader<FormLogicRuleInfo> { internal FormLogicRuleInfoReader(IEnumerable<FormLogicRuleInfo> e) : base(e) { } }

    /// <summary>Binds a template field to a column of an external table.</summary>
    public class FormLogicRuleInfo : InfoBase
    {
        public int TemplateId { get; set; }
        public int FieldId { get; set; }
        public int BoundTable { get; set; }
        public string BoundColumn { get; set; }
        public int[] ParentFields { get; set; } = new int[0];
        public string SortColumn { get; set; }
        public SortDirection SortDirection { get; set; }
        public bool IsValueRequired { get; set; }
        public bool Validate { get; set; }

        internal override void OnSave(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.Metadata))
                throw Store.Denied();
            if (repo.Table(typeof(FormLogicRuleInfo)).Cast<FormLogicRuleInfo>().Any(x => x.Id != Id && x.TemplateId == TemplateId && x.FieldId == FieldId))
                throw new ObnevioRepositoryException("The field already has a rule in this template.", Errors.FormLogicRuleExists);
            if (!repo.Table(typeof(TemplateInfo)).Any(x => x.Id == TemplateId) || !repo.Table(typeof(FieldInfo)).Any(x => x.Id == FieldId)
                || !repo.Table(typeof(LfExternalTableInfo)).Any(x => x.Id == BoundTable))
                throw new ObnevioRepositoryException("The rule names a template, field or table that does not exist.", Errors.InvalidEntryId);
        }

        internal override void OnDelete(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.Metadata))
                throw Store.Denied();
        }
    }

    // ---- tags ----

    public enum WatermarkPosition
    {
        TopLeft, TopCenter, TopRight, MiddleLeft, MiddleCenter, MiddleRight, BottomLeft, BottomCenter, BottomRight,
        TopMiddle = TopCenter, BottomMiddle = BottomCenter
    }

    public static class Tag
    {
        public static TagInfo Create(TagInfo info, bool freeName, Session session) { return Store.Create(info, freeName, session); }
        public static void Delete(int id, Session session) { Store.Delete<TagInfo>(session, id); }
        public static TagInfoReader EnumAll(Session session) { return new TagInfoReader(Store.All<TagInfo>(session)); }
        public static TagInfo GetInfo(int id, Session session) { return Store.Get<TagInfo>(session, id); }
        public static TagInfo GetInfo(string name, Session session) { return Store.Get<TagInfo>(session, name); }
    }

    public sealed class TagInfoReader : InfoReader<TagInfo> { internal TagInfoReader(IEnumerable<TagInfo> e) : base(e) { } }

    public class TagInfo : InfoBase
    {
        internal TagEntrySecurity Security = new TagEntrySecurity();

        public string Name { get; set; }
        public string Description { get; set; }
        public bool IsSecure { get; set; }
        public bool IsWatermarkMandatory { get; set; }
        string watermarkText;
        /// <summary>The watermark's text; "" when the tag has none.</summary>
        public string WatermarkText { get { return watermarkText ?? ""; } set { watermarkText = value; } }
        public WatermarkPosition WatermarkPosition { get; set; }
        public int WatermarkRotationAngle { get; set; }
        public int WatermarkTextSize { get; set; }
        internal override string Key { get { return Name; } }
        internal override void AddSuffix(string suffix) { Name += suffix; }

        public TagEntrySecurity GetAccessControl() { return Security.CopyAs<TagEntrySecurity>(); }
        public void SetAccessControl(TagEntrySecurity security) { Security = security.CopyAs<TagEntrySecurity>(); }

        internal override void OnSave(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.Tag))
                throw Store.Denied();
        }

        internal override void OnDelete(RepositoryState repo)
        {
            OnSave(repo);
            if (repo.Trustees.Values.Any(t => t.TagIds.Contains(Id)))
                throw new ObnevioRepositoryException(string.Format("The tag {0} is assigned to trustees.", Name), Errors.TagInUse);
        }
    }

    public class TagEntryAccessRule : AccessRule, IRuleMask
    {
        public TagEntryAccessRule(IdentityReference identity, FeatureRights rights, AccessControlType type)
            : base(identity, (int)rights, false, InheritanceFlags.None, PropagationFlags.None, type) { }
        public FeatureRights FeatureRights { get { return (FeatureRights)AccessMask; } }
        int IRuleMask.Mask { get { return AccessMask; } }
    }

    public class TagEntrySecurity : LfSecurity<TagEntryAccessRule>
    {
        internal override TagEntryAccessRule Make(IdentityReference identity, int mask, AccessControlType type) { return new TagEntryAccessRule(identity, (FeatureRights)mask, type); }
    }

    // ---- link types ----

    public static class EntryLinkType
    {
        public static EntryLinkTypeInfo Create(EntryLinkTypeInfo info, bool freeName, Session session) { return Store.Create(info, freeName, session); }
        public static EntryLinkTypeInfoReader EnumAll(Session session) { return new EntryLinkTypeInfoReader(Store.All<EntryLinkTypeInfo>(session)); }
        public static EntryLinkTypeInfo GetInfo(int id, Session session) { return Store.Get<EntryLinkTypeInfo>(session, id); }
    }

    public sealed class EntryLinkTypeInfoReader : InfoReader<EntryLinkTypeInfo> { internal EntryLinkTypeInfoReader(IEnumerable<EntryLinkTypeInfo> e) : base(e) { } }

    /// <summary>A kind of link between two entries, named from each end.</summary>
    public class EntryLinkTypeInfo : InfoBase
    {
        public string SourceLabel { get; set; }
        public string TargetLabel { get; set; }
        public string Description { get; set; }
        internal override string Key { get { return SourceLabel + "\u0001" + TargetLabel; } }
        internal override void AddSuffix(string suffix) { SourceLabel += suffix; TargetLabel += suffix; }

        internal override void OnSave(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.EntryLink))
                throw Store.Denied();
        }

        internal override void OnDelete(RepositoryState repo)
        {
            OnSave(repo);
            if (repo.Table(typeof(Records.CutoffCriterionInfo)).Cast<Records.CutoffCriterionInfo>().Any(c => c.TriggerLinkTypeId == Id))
                throw new ObnevioRepositoryException("The link type is used by a cutoff instruction.", Errors.LinkTypeInUse);
        }
    }

    // ---- stamps ----

    public static class Stamp
    {
        public static StampInfo Create(StampInfo info, bool freeName, Session session) { return Store.Create(info, freeName, session); }
        public static StampInfoReader EnumPublicStamps(Session session) { return new StampInfoReader(Store.All<StampInfo>(session)); }
        public static StampInfo GetInfo(int id, Session session) { return Store.Get<StampInfo>(session, id); }
        public static StampInfo GetInfoPublic(string name, Session session) { return Store.Get<StampInfo>(session, name); }
    }

    public sealed class StampInfoReader : InfoReader<StampInfo> { internal StampInfoReader(IEnumerable<StampInfo> e) : base(e) { } }

    /// <summary>A public stamp: a named image.</summary>
    public class StampInfo : InfoBase
    {
        public string Name { get; set; }
        public byte[] ImageData { get; set; }
        internal override string Key { get { return Name; } }
        internal override void AddSuffix(string suffix) { Name += suffix; }

        internal override void OnSave(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.Stamp))
                throw Store.Denied();
        }

        internal override void OnDelete(RepositoryState repo) { OnSave(repo); }
    }

    // ---- classification levels ----

    public static class ClassificationLevel
    {
        public static ClassificationLevelInfoReader Enum(Session session) { return new ClassificationLevelInfoReader(Store.All<ClassificationLevelInfo>(session).OrderBy(c => c.LevelNumber)); }
        /// <summary>The level with the given level number (the number names a level).</summary>
        public static ClassificationLevelInfo GetInfo(int level, Session session)
        {
            ClassificationLevelInfo c = Store.All<ClassificationLevelInfo>(session).FirstOrDefault(x => x.LevelNumber == level);
            if (c == null)
                throw new ObjectNotFoundException(string.Format("The classification level {0} was not found.", level));
            return c;
        }

        public static void Delete(int level, Session session)
        {
            ClassificationLevelInfo c = GetInfo(level, session);
            c.Delete();
            c.Save();
        }
    }

    public sealed class ClassificationLevelInfoReader : InfoReader<ClassificationLevelInfo> { internal ClassificationLevelInfoReader(IEnumerable<ClassificationLevelInfo> e) : base(e) { } }

    public class ClassificationLevelInfo : InfoBase
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public int LevelNumber { get; set; }
        internal override string Key { get { return Name; } }

        internal override void OnSave(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.ClassificationLevels))
                throw Store.Denied();
            if (repo.Table(typeof(ClassificationLevelInfo)).Cast<ClassificationLevelInfo>().Any(c => c.Id != Id && c.LevelNumber == LevelNumber))
                throw new ObnevioRepositoryException(string.Format("A classification level numbered {0} already exists.", LevelNumber), Errors.ObjectExists);
        }

        internal override void OnDelete(RepositoryState repo) { OnSave(repo); }
    }
}

namespace Obnevio.RepositoryAccess.Common
{
    /// <summary>Template rights (bit values as the Web Admin's WebTemplateRights).</summary>
    [Flags]
    public enum TemplateRights { AddEntry = 1, ModifyTemplate = 2, RemoveTemplate = 65536, ReadSecurity = 131072, ChangeSecurity = 262144, All = 0x60003 }

    /// <summary>Field rights (bit values as the Web Admin's WebFieldRights).</summary>
    [Flags]
    public enum FieldRights { Read = 1, Edit = 2, Create = 4, Modify = 8, Delete = 65536, ReadSecurity = 131072, ChangeSecurity = 262144, All = 0x7000F }

    public enum FieldFormat { General, Currency, Percent, Scientific, ShortDate, LongDatetime, ShortDateTime, ShortTime, LongTime, Custom }

    public class TemplateAccessRule : AccessRule, IRuleMask
    {
        public TemplateAccessRule(IdentityReference identity, TemplateRights rights, AccessControlType type)
            : base(identity, (int)rights, false, InheritanceFlags.None, PropagationFlags.None, type) { }
        public TemplateRights TemplateRights { get { return (TemplateRights)AccessMask; } }
        int IRuleMask.Mask { get { return AccessMask; } }
    }

    public class TemplateSecurity : LfSecurity<TemplateAccessRule>
    {
        internal override TemplateAccessRule Make(IdentityReference identity, int mask, AccessControlType type) { return new TemplateAccessRule(identity, (TemplateRights)mask, type); }
    }

    public class FieldAccessRule : AccessRule, IRuleMask
    {
        public FieldAccessRule(IdentityReference identity, FieldRights rights, AccessControlType type)
            : base(identity, (int)rights, false, InheritanceFlags.None, PropagationFlags.None, type) { }
        public FieldRights FieldRights { get { return (FieldRights)AccessMask; } }
        int IRuleMask.Mask { get { return AccessMask; } }
    }

    public class FieldSecurity : LfSecurity<FieldAccessRule>
    {
        internal override FieldAccessRule Make(IdentityReference identity, int mask, AccessControlType type) { return new FieldAccessRule(identity, (FieldRights)mask, type); }
    }

    /// <summary>A colour as the repository stores it.</summary>
    public struct LfColor
    {
        readonly int rgb;
        LfColor(int rgb) { this.rgb = rgb & 0xFFFFFF; }

        public static LfColor FromRgb(int rgb) { return new LfColor(rgb); }
        public static LfColor FromBgr(int bgr) { return new LfColor(((bgr & 0xFF) << 16) | (bgr & 0xFF00) | ((bgr >> 16) & 0xFF)); }
        public int ToRgb() { return rgb; }
        public int ToBgr() { return ((rgb & 0xFF) << 16) | (rgb & 0xFF00) | ((rgb >> 16) & 0xFF); }
        public static bool operator ==(LfColor a, LfColor b) { return a.rgb == b.rgb; }
        public static bool operator !=(LfColor a, LfColor b) { return a.rgb != b.rgb; }
        public override bool Equals(object o) { return o is LfColor && ((LfColor)o).rgb == rgb; }
        public override int GetHashCode() { return rgb; }
    }
}

namespace Obnevio.RepositoryAccess.Data
{
    public static class LfExternalTable
    {
        public static LfExternalTableInfoReader EnumAll(Session session) { return new LfExternalTableInfoReader(Store.All<LfExternalTableInfo>(session)); }
        public static LfExternalTableInfo GetInfo(int id, Session session) { return Store.Get<LfExternalTableInfo>(session, id); }
        public static LfExternalTableInfo GetInfo(string name, Session session) { return Store.Get<LfExternalTableInfo>(session, name); }
    }

    public sealed class LfExternalTableInfoReader : InfoReader<LfExternalTableInfo> { internal LfExternalTableInfoReader(IEnumerable<LfExternalTableInfo> e) : base(e) { } }

    /// <summary>A table of an outside database, registered under a repository name.</summary>
    public class LfExternalTableInfo : InfoBase
    {
        public string ObnevioName { get; set; }
        public string Database { get; set; }
        public string Schema { get; set; }
        public string Table { get; set; }
        internal override string Key { get { return ObnevioName; } }

        /// <summary>Reads the table's columns from its database, which the stand-in server can't reach.</summary>
        public string[] GetColumns()
        {
            RequireSession().Repo.ToString();
            throw LfConnection.Unreachable(Database);
        }

        internal override void OnSave(RepositoryState repo)
        {
            if (!Session.HasAnyPrivileges(Privileges.ExternalTable))
                throw Store.Denied();
        }

        internal override void OnDelete(RepositoryState repo)
        {
            OnSave(repo);
            if (repo.Table(typeof(FormLogicRuleInfo)).Cast<FormLogicRuleInfo>().Any(r => r.BoundTable == Id))
                throw new ObnevioRepositoryException(string.Format("The table {0} is used by a form-logic rule.", ObnevioName), Errors.InUse);
        }
    }

    public enum TableType { ExternalTable, RepositoryTable }

    /// <summary>A query connection to the repository's external tables.</summary>
    public class LfConnection : IDisposable
    {
        readonly Session session;
        public LfConnection(Session session) { this.session = session; }

        internal static ObnevioRepositoryException Unreachable(string database)
        {
            return new ObnevioRepositoryException(string.Format("The database {0} of the external table could not be reached.", database), Errors.ServerUnavailable);
        }

        public void Open() { session.Repo.ToString(); }
        public LfCommand CreateCommand() { return new LfCommand(session); }
        public void Dispose() { }
    }

    public class LfCommand : IDisposable
    {
        readonly Session session;
        internal LfCommand(Session session) { this.session = session; }
        public string CommandText { get; set; }
        public TableType TableType { get; set; }
        public void Prepare() { session.Repo.ToString(); }
        public void Dispose() { }

        /// <summary>Runs the query on the external database, which the stand-in server can't reach.</summary>
        public LfDataReader ExecuteReader() { throw LfConnection.Unreachable(CommandText); }
    }

    public abstract class LfDataReader : IDisposable
    {
        public virtual void Dispose() { }
        public abstract bool Read();
        public abstract bool IsDBNull(int i);
        public abstract string GetString(int i);
        public abstract string GetDataTypeName(int i);
    }
}
