/*
 * Describes one workflow parameter bound to a token: its name, one or more string values, tags,
 * the source names it can be fed from, and a style marking it as input from a field, input from
 * the workflow, or output. The constructors fix the style for each use. Property setters turn null
 * arrays into non-null ones, and the Value getter trims to a single element unless the parameter
 * is multivalued. The class also writes and reads itself as XML attributes plus Values and
 * SourceNames elements, and provides full copies, single-property copies and a content comparison.
 */
using System;
using System.Xml;
using Obnevio.Collections;
using Obnevio.ComponentModel;
using Obnevio.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    [System.SerializableAttribute]
    [PrimitiveSerializable]
    public class WorkflowUserParameter : IWorkflowParameter, IProxyTokenBase, IEquatable<IWorkflowParameter>, ICloneable
    { 
        /// <summary>
        /// Starts with empty value and source arrays; the Value getter then reports one empty
        /// string.
        /// </summary>
        public WorkflowUserParameter()
        {
            value = new string[0];
            sourceNames = new string[0];
        }

        /// <summary>
        /// Input taken from a single field: the field name becomes the only source name, and the
        /// token is global.
        /// </summary>
        public WorkflowUserParameter(string tokenName, string[] defaultValue, bool isMultivalued, Activities.TokenMetaTypes tokenTags, string fieldName)
        {
            TokenName = tokenName;
            Value = defaultValue;
            IsMultivalued = isMultivalued;
            TokenTags = tokenTags;

            Style = ParameterStyle.InputFromField;

            // SourceNames returns the stored array itself, so the element assignment below fills
            // the field's own array.
            SourceNames = new string[1];
            SourceNames[0] = fieldName;

            GlobalToken = true;
        }

        /// <summary>
        /// Input taken from the calling workflow; a null sourceNames becomes an empty array through
        /// the setter.
        /// </summary>
        public WorkflowUserParameter(string tokenName, string[] defaultValue, bool isMultivalued, Activities.TokenMetaTypes tokenTags, string[] sourceNames)
        {
            TokenName = tokenName;
            Value = defaultValue;
            IsMultivalued = isMultivalued;
            TokenTags = tokenTags;

            Style = ParameterStyle.InputFromWorkflow;
            SourceNames = sourceNames;
            GlobalToken = true;
        }

        /// <summary>
        /// Output parameter; unlike the input constructors, this one takes globality from the
        /// caller.
        /// </summary>
        public WorkflowUserParameter(string outputName, string[] value, bool isMultivalued, Activities.TokenMetaTypes tokenTags, bool isGlobal)
        {
            TokenName = outputName;
            Value = value;
            IsMultivalued = isMultivalued;
            TokenTags = tokenTags;

            Style = ParameterStyle.Output;

            GlobalToken = isGlobal;
        }

        /// <summary>
        /// Copies the interface values including the token ID, so the copy keeps the same identity.
        /// The arrays are shared rather than duplicated. GlobalToken is not read from the source
        /// and keeps the field default of true.
        /// </summary>
        public WorkflowUserParameter(IWorkflowParameter parameter)
        {
            this.isMulitvalued = parameter.IsMultivalued;
            this.metaTypes = parameter.MetaTypes;
            this.sourceNames = parameter.SourceNames;
            this.style = parameter.Style;
            tokenID = parameter.TokenId;
            this.tokenName = parameter.TokenName;
            this.value = parameter.Value;
        }

        public string TokenName
        {
            get { return tokenName; }
            set { tokenName = value; }
        }

        public bool IsMultivalued
        {
            get
            {
                return isMulitvalued;
            }
            set
            {
                // Turning multivalue off drops every stored value but the first, so {"a","b"}
                // becomes {"a"}. Turning it back on does not restore the dropped values.
                if (isMulitvalued != value)
                {
                    isMulitvalued = value;
                    if (!isMulitvalued && this.value.Length > 1)
                    {
                        this.value = new string[] { this.value[0] };
                    }
                }
            }
        }

        public string[] Value
        {
            // Never returns an empty array: with no stored values it yields {""}. A single-valued
            // parameter gets a new one-element array. A multivalued one gets the stored array
            // itself, so changes to that array affect this parameter.
            get
            {
                if (value.Length > 0)
                {
                    if (!IsMultivalued)
                    {
                        return new string[1] { value[0] };
                    }
                    else
                    {
                        return value;
                    }
                }
                else
                {
                    return new string[] { string.Empty };
                }
            }
            set
            {
                // Null is stored as {""} rather than as an empty array, so at least one value
                // exists after assignment.
                if (value != null)
                {
                    this.value = value;
                }
                else
                {
                    this.value = new string[] { string.Empty };
                }
            }
        }

        public Activities.TokenMetaTypes TokenTags
        {
            get { return metaTypes; }
            set { metaTypes = value; }
        }

        public bool GlobalToken
        {
            get { return isGlobal; }
            set { isGlobal = value; }
        }

        /// <summary>
        /// The IProxyTokenBase members expose the token name, tags and ID under that interface's
        /// member names.
        /// </summary>
        string IProxyTokenBase.Name
        {
            get { return TokenName; }
        }

        Activities.TokenMetaTypes IProxyTokenBase.MetaTypes
        {
            get { return TokenTags; }
        }

        Guid IProxyTokenBase.TokenId
        {
            get { return tokenID; }
        }
        public ParameterStyle Style
        {
            get
            {
                return style;
            }
            set
            {
                style = value;
            }
        }
        public string[] SourceNames
        {
            get
            {
                return sourceNames;
            }
            set
            {
                // Null becomes an empty array, so callers can iterate SourceNames without a null
                // check.
                if (value == null)
                {
                    sourceNames = new string[0];
                }
                else
                {
                    sourceNames = value;
                }
            }
        }
        /// <summary>
        /// Makes a shallow copy, then gives it fresh value and source arrays so that editing the
        /// clone's arrays leaves this object untouched; the token ID is kept.
        /// </summary>
        public virtual WorkflowUserParameter Clone()
        {
            WorkflowUserParameter clone = (WorkflowUserParameter)this.MemberwiseClone();
            if (this.sourceNames != null)
            {
                clone.sourceNames = new string[this.sourceNames.Length];
                System.Array.Copy(sourceNames, clone.sourceNames, sourceNames.Length);
            }
            if (this.value != null)
            {
                clone.value = new string[this.value.Length];
                System.Array.Copy(this.value, clone.value, this.value.Length);
            }
            return clone;
        }

        Object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Reads attributes of the current element, so it must run while the reader is still on the
        /// start tag, before ReadXmlElements moves past it.
        /// </summary>
        public void ReadXmlAttributes(XmlReader reader)
        {
            TokenName = reader.GetAttribute("TokenName");
            this.IsMultivalued = XmlUtility.GetAttributeAsBoolean(reader, "IsMultivalued");
            Style = XmlUtility.GetAttributeAsEnum<ParameterStyle>(reader, "Style");
            TokenTags = XmlUtility.GetAttributeAsEnum<Activities.TokenMetaTypes>(reader, "TokenTags");
        }
        public void ReadXmlElements(XmlReader reader)
        {
            // Values must come before SourceNames, because each block is read only when the reader
            // is already on its start tag.
            if (reader.IsStartElement("Values"))
            {
                // Count sizes the array, and exactly that many Value elements are read. An empty
                // Values element with a nonzero Count leaves null entries; for example, Count=2
                // gives {null,null}.
                int numValues = XmlUtility.GetAttributeAsInt32(reader, "Count");
                string[] values = new string[numValues];
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    reader.ReadStartElement("Values");
                    for (int i = 0; i < numValues; i++)
                    {
                        values[i] = reader.ReadElementString("Value");
                    }
                    reader.ReadEndElement();
                }
                Value = values;
            }

            if (reader.IsStartElement("SourceNames"))
            {
                int numSources = XmlUtility.GetAttributeAsInt32(reader, "Count");
                string[] sourceNames = new string[numSources];
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    reader.ReadStartElement("SourceNames");
                    for (int i = 0; i < numSources; i++)
                    {
                        sourceNames[i] = reader.ReadElementString("SourceName");
                    }
                    reader.ReadEndElement();
                }
                SourceNames = sourceNames;
            }
        }
        public void WriteXmlAttributes(XmlWriter writer)
        {
            writer.WriteAttributeString("TokenName", TokenName);
            XmlUtility.WriteAttributeString(writer, "IsMultivalued", IsMultivalued);
            XmlUtility.WriteAttributeString(writer, "Style", Style);
            XmlUtility.WriteAttributeString(writer, "TokenTags", TokenTags);
        }
        /// <summary>
        /// Writes through the Value getter. A single-valued parameter therefore writes only its
        /// first value, and an empty one writes Count 1 with one empty Value, which reads back as
        /// {""}.
        /// </summary>
        public void WriteXmlElements(XmlWriter writer)
        {
            writer.WriteStartElement("Values");
            XmlUtility.WriteAttributeString(writer, "Count", Value.Length);
            foreach (var value in Value)
            {
                writer.WriteElementString("Value", value);
            }
            writer.WriteEndElement();

            writer.WriteStartElement("SourceNames");
            XmlUtility.WriteAttributeString(writer, "Count", SourceNames.Length);
            foreach (var sourceName in SourceNames)
            {
                writer.WriteElementString("SourceName", sourceName);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds a copy in which the named property is replaced by newValue, cast to that
        /// property's type; an unrecognized property name gives a plain copy. The token ID is kept,
        /// Style always comes from this object, and GlobalToken keeps the default of true.
        /// </summary>
        public IWorkflowParameter Clone(string property, object newValue)
        {
            WorkflowUserParameter newWorkflowParameter = new WorkflowUserParameter();
            newWorkflowParameter.tokenID = this.tokenID;
            newWorkflowParameter.TokenName = property == "TokenName" ? (string)newValue : this.TokenName;

            // The replacement array is stored without copying, so the caller's array becomes
            // shared with the new object.
            if (property == "Value")
                newWorkflowParameter.value = (string[])newValue;
            else
            {
                newWorkflowParameter.value = new string[this.value.Length];
                this.value.CopyTo(newWorkflowParameter.value, 0);
            }

            // Runs after the raw array is copied. A new object starts single-valued, so setting
            // false here changes nothing and the full array is kept, with the getter trimming it
            // on read.
            newWorkflowParameter.IsMultivalued = property == "IsMultivalued" ? (bool)newValue : this.IsMultivalued;
            newWorkflowParameter.TokenTags = property == "TokenTags" ? (Activities.TokenMetaTypes)newValue : this.TokenTags;
            newWorkflowParameter.Style = this.Style;

            if (property == "SourceNames")
                newWorkflowParameter.sourceNames = (string[])newValue;
            else
            {
                newWorkflowParameter.sourceNames = new string[this.sourceNames.Length];
                this.sourceNames.CopyTo(newWorkflowParameter.sourceNames, 0);
            }
            return newWorkflowParameter;
        }

        /// <summary>
        /// Compares name, multivalue flag, values as seen through the Value getter, tags, style and
        /// source names; TokenId and GlobalToken play no part. For single-valued parameters only
        /// the first value counts.
        /// </summary>
        public bool Equals(IWorkflowParameter other)
        {
            if (Object.ReferenceEquals(this, other))
                return true;

            return this.TokenName == other.TokenName && this.IsMultivalued == other.IsMultivalued &&
            this.Value.HasSameContents(other.Value, true) && this.TokenTags == other.TokenTags &&
            this.Style == other.Style && this.SourceNames.HasSameContents(other.SourceNames, false);
        }

        protected string tokenName;
        private string[] value = new string[0];
        private bool isMulitvalued;
        /// <summary>
        /// Each new instance gets a fresh ID; only the copy constructor and the two cloning methods
        /// carry an existing ID over.
        /// </summary>
        private Guid tokenID = Guid.NewGuid();
        private Activities.TokenMetaTypes metaTypes;
        private string[] sourceNames = new string[0];
        private ParameterStyle style = ParameterStyle.InputFromWorkflow;
        private bool isGlobal = true;
    }
}
