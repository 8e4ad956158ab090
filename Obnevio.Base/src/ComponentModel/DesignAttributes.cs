namespace Obnevio.ComponentModel
{
    using System;

    /// <summary>
    /// Whether the designer lists a type, such as an activity in the toolbox.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field, Inherited = false)]
    public class DesignerVisibleAttribute : Attribute
    {
        public DesignerVisibleAttribute(bool visible)
        {
            this.Visible = visible;
        }

        public bool Visible { get; private set; }
    }

    /// <summary>
    /// Whether a property is shown by default or only when asked for.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class DefaultVisibleAttribute : Attribute
    {
        public DefaultVisibleAttribute(bool visible)
        {
            this.Visible = visible;
        }

        public bool Visible { get; private set; }
    }

    /// <summary>
    /// The place of a property or value in sorted lists: lower ranks come first.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class SortableAttribute : Attribute
    {
        public SortableAttribute(int rank)
        {
            this.Rank = rank;
        }

        public int Rank { get; private set; }
    }

    /// <summary>
    /// Marks a property whose value can be bound to the value of another activity.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class BindingTargetAttribute : Obnevio.Workflow.ComponentModel.BindingTargetBaseAttribute
    {
        public BindingTargetAttribute(bool bindable)
            : base(bindable)
        {
            this.Bindable = bindable;
        }

        public bool Bindable { get; private set; }
    }

    /// <summary>
    /// Marks a condition whose value is read at an index of a multi-valued value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class IndexedConditionAttribute : Attribute
    {
        public IndexedConditionAttribute(bool indexed)
        {
            this.Indexed = indexed;
        }

        public bool Indexed { get; private set; }
    }

    /// <summary>
    /// Instructions shown with the editor of a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class InstructionsAttribute : Attribute
    {
        public InstructionsAttribute(string instructions)
        {
            this.InstructionsValue = instructions;
        }

        public virtual string Instructions
        {
            get { return this.InstructionsValue; }
        }

        /// <summary>
        /// The stored text, which subclasses may replace (with a localized one).
        /// </summary>
        protected string InstructionsValue { get; set; }
    }

    /// <summary>
    /// Search words describing a type, given directly or read from a text file (one a line).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class MetadataAttribute : Attribute
    {
        private string file;

        public MetadataAttribute()
            : this(new string[0])
        {
        }

        public MetadataAttribute(params string[] metadata)
        {
            this.MetadataValues = metadata ?? new string[0];
        }

        public virtual string[] Metadata
        {
            get { return this.MetadataValues; }
        }

        /// <summary>
        /// A text file holding the words; setting it reads them.
        /// </summary>
        public virtual string File
        {
            get
            {
                return this.file;
            }
            set
            {
                this.file = value;
                if (!string.IsNullOrEmpty(value))
                {
                    this.ExtractMetadataFromFile(value);
                }
            }
        }

        protected string[] MetadataValues { get; set; }

        /// <summary>
        /// Reads the words from the file's non-blank lines.
        /// </summary>
        protected virtual void ExtractMetadataFromFile(string file)
        {
            this.MetadataValues = Array.FindAll(System.IO.File.ReadAllLines(file), line => line.Trim().Length > 0);
        }
    }

    public enum HelpLinkStyle
    {
        None,
        Icon,
    }

    public enum ScriptLanguage
    {
        C_Sharp,
        VB_Net,
        CSharp = C_Sharp,
        VB = VB_Net,
    }

    /// <summary>
    /// Marks a custom activity's designer proxy.
    /// </summary>
    public interface ICustomActivityProxy
    {
    }
}
