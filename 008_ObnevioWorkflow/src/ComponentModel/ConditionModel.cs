using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Kinds of designer conditions; a condition type defines its own value.
    /// </summary>
    public enum ConditionType
    {
        Unknown = 0,
    }

    /// <summary>
    /// How a condition compares its subject with its values.
    /// </summary>
    public enum ConditionOperator
    {
        None,
        Equother,
        Notequo,
        Contain,
        Notcont,
        Notinse,
        Begins,
        Ends,
        Notint,
        Less,
        Greate,
        Lesseq,
        Greatee,
    }

    /// <summary>
    /// A node of a condition tree: a composite (and/or group) or a single condition.
    /// </summary>
    public interface IConditionNode
    {
        CompositeConditionEx Parent { get; set; }

        /// <summary>0 for the root; one more for each composite above.</summary>
        int Depth { get; }

        bool SupportsChildren { get; }

        ReadOnlyCollection<IConditionNode> Children { get; }

        /// <summary>
        /// The errors go to the list, each with the line (depth-first position) of its node.
        /// </summary>
        bool Validate(List<ConditionValidationError> errors, bool recursive, int lineNumber);

        void Initialize(IServiceProvider provider, bool recursive);

        string ToString(ITypeDescriptorContext context);
    }

    /// <summary>
    /// A condition on an activity's entry; EntryInformation binds the entry it tests.
    /// </summary>
    public interface IEntryCondition
    {
        object EntryInformation { get; set; }

        Guid ProfileId { get; set; }
    }

    /// <summary>
    /// A condition that names an activity and follows its renames.
    /// </summary>
    public interface IActivityNameDependent
    {
        string ActivityName { get; set; }

        string ActivityDisplayName { get; set; }
    }

    /// <summary>
    /// An activity proxy whose children or flow depend on a condition.
    /// </summary>
    public interface IConditionalActivityProxy : IActivityProxyEx
    {
        CompositeConditionEx Condition { get; set; }
    }

    /// <summary>
    /// Describes a condition value for its editor.
    /// </summary>
    public interface ICustomValueDescriptor
    {
        string Description { get; }
        string DisplayName { get; }
        bool Visible { get; }
        object DefaultValue { get; }
        Type EditControl { get; }
        bool SupportsEditControl { get; }
        Type Converter { get; }
        bool SupportsConverter { get; }
        bool SupportsEditor { get; }
        Type Editor { get; }
    }

    public class ConditionValidationError
    {
        public ConditionValidationError(string message, int lineNumber)
        {
            this.Message = message;
            this.LineNumber = lineNumber;
        }

        public string Message { get; private set; }

        public int LineNumber { get; private set; }
    }

    /// <summary>
    /// A single condition: an operator and the values its subject is compared with.
    /// </summary>
    public abstract class ConditionEx : IConditionNode
    {
        private List<object> value = new List<object>();

        public abstract ConditionType ConditionType { get; }

        [Browsable(false)]
        public CompositeConditionEx Parent { get; set; }

        [Browsable(false)]
        public int Depth
        {
            get { return this.Parent == null ? 0 : this.Parent.Depth + 1; }
        }

        [Browsable(false)]
        public bool SupportsChildren
        {
            get { return false; }
        }

        [Browsable(false)]
        public ReadOnlyCollection<IConditionNode> Children
        {
            get { return new List<IConditionNode>().AsReadOnly(); }
        }

        public virtual List<object> Value
        {
            get { return this.value; }
            set { this.value = value ?? new List<object>(); }
        }

        /// <summary>The operator, a ConditionOperator for the standard conditions.</summary>
        public object OperatorValue { get; set; }

        /// <summary>What an indexed condition tests (a field name, for instance).</summary>
        public virtual object IndexValue { get; set; }

        public virtual bool Validate(List<ConditionValidationError> errors, bool recursive, int lineNumber)
        {
            if (this.OperatorValue == null)
            {
                errors.Add(new ConditionValidationError(string.Format(CultureInfo.CurrentCulture, "'{0}' has no operator.", this.GetDisplayName()), lineNumber));
                return false;
            }
            return true;
        }

        public virtual void Initialize(IServiceProvider provider, bool recursive)
        {
        }

        /// <summary>
        /// "Name [index] operator value, value".
        /// </summary>
        public virtual string ToString(ITypeDescriptorContext context)
        {
            StringBuilder text = new StringBuilder(this.GetDisplayName());
            if (this.IndexValue != null)
            {
                text.AppendFormat(" [{0}]", this.IndexValue);
            }
            if (this.OperatorValue != null)
            {
                text.Append(' ').Append(this.OperatorValue);
            }
            if (this.Value.Count > 0)
            {
                text.Append(' ').Append(string.Join(", ", this.Value));
            }
            return text.ToString();
        }

        public override string ToString()
        {
            return this.ToString(null);
        }

        private string GetDisplayName()
        {
            return AttributeHelper.GetDisplayName(this.GetType(), this.GetType().Name);
        }
    }

    /// <summary>
    /// A condition with one of the standard comparison operators.
    /// </summary>
    public abstract class OperatorCondition : ConditionEx
    {
        [Browsable(false)]
        public ConditionOperator Operator
        {
            get { return this.OperatorValue is ConditionOperator ? (ConditionOperator)this.OperatorValue : ConditionOperator.None; }
            set { this.OperatorValue = value; }
        }
    }

    /// <summary>
    /// A group of conditions that must all hold (conjunction) or of which one must hold, the
    /// result optionally negated.
    /// </summary>
    public class CompositeConditionEx : IConditionNode
    {
        private List<IConditionNode> conditions = new List<IConditionNode>();

        public CompositeConditionEx()
        {
            this.IsConjunction = true;
        }

        public bool IsConjunction { get; set; }

        public bool IsNegated { get; set; }

        public ReadOnlyCollection<IConditionNode> Conditions
        {
            get { return this.conditions.AsReadOnly(); }
        }

        [Browsable(false)]
        public CompositeConditionEx Parent { get; set; }

        [Browsable(false)]
        public int Depth
        {
            get { return this.Parent == null ? 0 : this.Parent.Depth + 1; }
        }

        [Browsable(false)]
        public bool SupportsChildren
        {
            get { return true; }
        }

        [Browsable(false)]
        public ReadOnlyCollection<IConditionNode> Children
        {
            get { return this.Conditions; }
        }

        public void Add(IConditionNode condition)
        {
            this.Insert(this.conditions.Count, condition);
        }

        public void Insert(int index, IConditionNode condition)
        {
            if (condition.Parent != null)
            {
                condition.Parent.Remove(condition);
            }
            this.conditions.Insert(index, condition);
            condition.Parent = this;
        }

        public bool Remove(IConditionNode condition)
        {
            if (this.conditions.Remove(condition))
            {
                condition.Parent = null;
                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty group is an error, except for the root, which may be empty.
        /// </summary>
        public virtual bool Validate(List<ConditionValidationError> errors, bool recursive, int lineNumber)
        {
            bool valid = true;
            if (this.conditions.Count == 0 && this.Parent != null)
            {
                errors.Add(new ConditionValidationError("The condition group is empty.", lineNumber));
                valid = false;
            }

            if (recursive)
            {
                int line = lineNumber;
                foreach (IConditionNode condition in this.conditions)
                {
                    line++;
                    valid &= condition.Validate(errors, true, line);
                    line += CountDescendants(condition);
                }
            }
            return valid;
        }

        public virtual void Initialize(IServiceProvider provider, bool recursive)
        {
            if (recursive)
            {
                foreach (IConditionNode condition in this.conditions)
                {
                    condition.Initialize(provider, true);
                }
            }
        }

        public virtual string ToString(ITypeDescriptorContext context)
        {
            string text = this.IsConjunction ? "All of the following" : "Any of the following";
            return this.IsNegated ? "Not: " + text : text;
        }

        public override string ToString()
        {
            return this.ToString(null);
        }

        private static int CountDescendants(IConditionNode node)
        {
            int count = 0;
            foreach (IConditionNode child in node.Children)
            {
                count += 1 + CountDescendants(child);
            }
            return count;
        }
    }

    /// <summary>
    /// Creates the conditions the condition editor offers.
    /// </summary>
    public abstract class ConditionFactoryBase
    {
        public abstract CompositeConditionEx CreateRootCondition();

        public abstract ConditionEx CreateBlankCondition();

        public abstract CompositeConditionEx CreateCompositeCondition();

        /// <summary>
        /// blankCondition is the placeholder the new condition replaces.
        /// </summary>
        public abstract ConditionEx CreateCondition(Type conditionType, ConditionEx blankCondition);

        public abstract IEnumerable<Type> ConditionTypes { get; }
    }

    /// <summary>
    /// Reads a condition tree from the XML a starting rule stores: nested Condition elements;
    /// a group has IsConjunction/Negated, a single condition its Type, Operation and Value
    /// elements.
    /// </summary>
    public static class ConditionSerializer
    {
        public static CompositeConditionEx CreateCondition(string xml)
        {
            using (XmlReader reader = XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true }))
            {
                reader.MoveToContent();
                IConditionNode node = ReadNode(reader);
                CompositeConditionEx root = node as CompositeConditionEx;
                if (root == null)
                {
                    root = new CompositeConditionEx();
                    root.Add(node);
                }
                return root;
            }
        }

        private static IConditionNode ReadNode(XmlReader reader)
        {
            if (!reader.IsStartElement(SR.Condition))
            {
                throw new XmlException(string.Format(CultureInfo.InvariantCulture, "Expected a {0} element, found '{1}'.", SR.Condition, reader.Name));
            }

            string typeName = reader.GetAttribute(SR.Type);
            bool isEmpty = reader.IsEmptyElement;
            if (string.IsNullOrEmpty(typeName))
            {
                CompositeConditionEx composite = new CompositeConditionEx();
                composite.IsConjunction = !"false".Equals(reader.GetAttribute(SR.IsConjunction), StringComparison.OrdinalIgnoreCase);
                composite.IsNegated = "true".Equals(reader.GetAttribute(SR.Negated), StringComparison.OrdinalIgnoreCase);
                reader.ReadStartElement();
                if (!isEmpty)
                {
                    while (reader.IsStartElement(SR.Condition))
                    {
                        composite.Add(ReadNode(reader));
                    }
                    reader.ReadEndElement();
                }
                return composite;
            }

            Type type = TypeGetter.GetType(typeName);
            if (type == null || !typeof(ConditionEx).IsAssignableFrom(type))
            {
                throw WER.NewInvalidOperationException(string.Format(CultureInfo.InvariantCulture, "Unknown condition type '{0}'.", typeName));
            }

            ConditionEx condition = (ConditionEx)Activator.CreateInstance(type);
            string operation = reader.GetAttribute(SR.Operation);
            if (!string.IsNullOrEmpty(operation))
            {
                condition.OperatorValue = Enum.Parse(typeof(ConditionOperator), operation);
            }
            List<object> values = new List<object>();
            reader.ReadStartElement();
            if (!isEmpty)
            {
                while (reader.IsStartElement(SR.Value))
                {
                    values.Add(reader.ReadElementContentAsString());
                }
                reader.ReadEndElement();
            }
            condition.Value = values;
            return condition;
        }
    }

    /// <summary>
    /// One line of a condition trace log: four spaces per level, then "True:" or "False:" and the
    /// message of the condition.
    /// </summary>
    public class ParsedConditionLine
    {
        public int Depth { get; private set; }

        public bool Success { get; private set; }

        public string Message { get; private set; }

        public static ParsedConditionLine ParseFromLine(string line)
        {
            int indent = 0;
            while (indent < line.Length && line[indent] == ' ')
            {
                indent++;
            }

            string text = line.Substring(indent);
            int colon = text.IndexOf(':');
            bool success;
            string message = text;
            if (colon > 0 && bool.TryParse(text.Substring(0, colon), out success))
            {
                message = text.Substring(colon + 1).Trim();
            }
            else
            {
                success = false;
            }

            return new ParsedConditionLine { Depth = indent / 4, Success = success, Message = message };
        }
    }
}
