namespace Obnevio.Workflow.BusinessProcess.Filters
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// How a condition compares an entry's value with its own.
    /// </summary>
    public enum EntryConditionOperator
    {
        None,
        EqualsMatch,
        NotEqualsMatch,
        ContainsOrInSetMatch,
        NotContainsOrInSetMatch,
        NotInSetMatch,
        BeginsMatch,
        EndsMatch,
        NotIntervalMatch,
        LessThanMatch,
        LessThanOrEqualsMatch,
        GreaterThanMatch,
        GreaterThanOrEqualsMatch,
    }

    /// <summary>
    /// The kinds of entry conditions; each names the designer that edits it.
    /// </summary>
    public enum EntryConditionType
    {
        /// <summary>A condition of a kind this version does not know.</summary>
        Unknown,

        /// <summary>A group of conditions.</summary>
        Composite,
    }

    /// <summary>
    /// Names the type (in the conditions designer assembly) that edits a kind of condition.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ConditionDesignerAttribute : Attribute
    {
        public ConditionDesignerAttribute(string designerTypeName)
        {
            this.DesignerTypeName = designerTypeName;
        }

        public string DesignerTypeName { get; private set; }
    }

    /// <summary>
    /// A condition designer whose values depend on the culture (numbers, dates): they are kept
    /// in the invariant culture and shown in the current one.
    /// </summary>
    public interface ICultureInsensitive
    {
        List<object> ConvertToInvariantCulture(List<object> values);

        List<object> ConvertToCurrentCulture(List<object> values);
    }

    /// <summary>
    /// A condition an entry must meet (to start a business process, for instance).
    /// </summary>
    [Serializable]
    public abstract class EntryConditionBase
    {
        public abstract EntryConditionType ConditionType { get; }

        public EntryConditionOperator Operator { get; set; }

        /// <summary>
        /// The value the entry's value is compared with.
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// A condition of a kind this version does not know; it is kept as it is.
    /// </summary>
    [Serializable]
    public class UnknownCondition : EntryConditionBase
    {
        public override EntryConditionType ConditionType
        {
            get { return EntryConditionType.Unknown; }
        }
    }

    /// <summary>
    /// Conditions met all together (Conjunction) or any one of them, optionally negated.
    /// </summary>
    [Serializable]
    public class CompositeEntryCondition : EntryConditionBase
    {
        private readonly List<EntryConditionBase> entryConditions = new List<EntryConditionBase>();

        public CompositeEntryCondition()
        {
            this.Conjunction = true;
        }

        public override EntryConditionType ConditionType
        {
            get { return EntryConditionType.Composite; }
        }

        public List<EntryConditionBase> EntryConditions
        {
            get { return this.entryConditions; }
        }

        public bool Conjunction { get; set; }

        public bool Negated { get; set; }
    }

    /// <summary>
    /// The conditions on the entry itself (name, path, type...).
    /// </summary>
    [Serializable]
    public class EntryFilters : CompositeEntryCondition
    {
    }

    /// <summary>
    /// The conditions on the entry's metadata (fields, tags...).
    /// </summary>
    [Serializable]
    public class MetadataFilters : CompositeEntryCondition
    {
    }
}
