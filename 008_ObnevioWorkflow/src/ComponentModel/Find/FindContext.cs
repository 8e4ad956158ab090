using System;
using Obnevio.Serialization;
using Obnevio.Workflow.ComponentModel.Find;


namespace Obnevio.Workflow.ComponentModel.Find
{
    /// <summary>
    /// FindContext specifies the what options and scope will be used when searching.
    /// </summary>
    public class FindContext : ILfSerializable, ICloneable
    {

        /// <summary>
        /// The Xml element name for FindContext.
        /// </summary>
        public const string XmlElementName = "FindContext";
        /// <summary>
        /// The Xml attribute name for FindOptions.
        /// </summary>
        public const string XmlAttributeFindOptions = "FindOptions";
        /// <summary>
        /// The Xml attribute name for FindScope.
        /// </summary>
        public const string XmlAttributeFindScope = "FindScope";
        /// <summary>
        /// The Xml element name for FindByName search text.
        /// </summary>
        public const string XmlElementFindByName = "FindByName";
        /// <summary>
        /// The Xml element name for FindByProperty search text.
        /// </summary>
        public const string XmlElementFindByProperty = "FindByProperty";
        /// <summary>
        /// The Xml element name for ActivityFilterText.
        /// </summary>
        public const string XmlElementActivityFilterText = "ActivityFilter";


        /// <summary>
        /// Construct a new context with default search values.
        /// </summary>
        public FindContext()
        {
            // By default a search looks for errors across all activities in the open workflows.
            this.Options = FindOptions.FindByErrors | FindOptions.AllActivities;
            this.Scope = FindScope.OpenWorkflows;
        }

        /// <summary>
        /// Gets or sets the options that will be used while searching.
        /// </summary>
        public FindOptions Options
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the scope that will be used while searching.
        /// </summary>
        public FindScope Scope
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the text that will be used to search against activity names.
        /// </summary>
        public string NameSearchText
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the text that will be used to search against activity properties.
        /// </summary>
        public string PropertySearchText
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the text that will be used to filter activities.
        /// </summary>
        public string ActivityFilterText
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets if the search will search activity errors.
        /// </summary>
        public bool FindByError
        {
            get
            {
                return this.IsOptionSet(FindOptions.FindByErrors);
            }
            set
            {
                this.SetOption(FindOptions.FindByErrors, value);
            }
        }

        /// <summary>
        /// Gets or sets if the search will search activity names.
        /// </summary>
        public bool FindByName
        {
            get
            {
                return this.IsOptionSet(FindOptions.FindByName);
            }
            set
            {
                this.SetOption(FindOptions.FindByName, value);
            }
        }

        /// <summary>
        /// Gets or sets if the search will search activity properties.
        /// </summary>
        public bool FindByProperty
        {
            get
            {
                return this.IsOptionSet(FindOptions.FindByProperty);
            }
            set
            {
                this.SetOption(FindOptions.FindByProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets if the search will be match case.
        /// </summary>
        public bool MatchCase
        {
            get
            {
                return this.IsOptionSet(FindOptions.MatchCase);
            }
            set
            {
                this.SetOption(FindOptions.MatchCase, value);
            }
        }

        /// <summary>
        /// Gets or sets if the search direction is backwards.
        /// </summary>
        public bool SearchUp
        {
            get
            {
                return this.IsOptionSet(FindOptions.SearchUp);
            }
            set
            {
                this.SetOption(FindOptions.SearchUp, value);
            }
        }

        /// <summary>
        /// Gets or sets if the search will interpret the search strings as regular expressions.
        /// </summary>
        public bool UseRegEx
        {
            get
            {
                return this.IsOptionSet(FindOptions.UseRegEx);
            }
            set
            {
                this.SetOption(FindOptions.UseRegEx, value);
            }
        }

        /// <summary>
        /// Gets or sets if the search will analyze all activities and not just invalid ones.
        /// </summary>
        public bool AllActivities
        {
            get
            {
                return this.IsOptionSet(FindOptions.AllActivities);
            }
            set
            {
                this.SetOption(FindOptions.AllActivities, value);
            }
        }

        /// <summary>
        /// Return a copy of this find context.
        /// </summary>
        /// <returns>The copy.</returns>
        public FindContext Clone()
        {
            // A shallow copy is enough, because every field is either a value type or an immutable
            // string.
            return (FindContext)this.MemberwiseClone();
        }

        object ICloneable.Clone()
        {
            return this.Clone();
        }

        /// <summary>
        /// Serializes the workflow FindContext from an XmlReader.
        /// </summary>
        /// <param name="reader">XmlReader to read from.</param>
        /// <param name="version">The file version associated with the XmlReader.</param>
        /// <param name="provider">Service provider that can be optionally used to create components.</param>
        public void ReadXml(System.Xml.XmlReader reader, Version version, IServiceProvider provider)
        {
            // Nothing is read unless the reader is positioned on the FindContext element.
            if (reader.Name == XmlElementName)
            {
                this.Options = reader.GetAttributeAsEnum<FindOptions>(XmlAttributeFindOptions);
                this.Scope = reader.GetAttributeAsEnum<FindScope>(XmlAttributeFindScope);
                // The three text elements must come in the same order that WriteXml writes them,
                // or ReadElementString throws.
                reader.Read();
                this.NameSearchText = reader.ReadElementString(XmlElementFindByName);
                this.PropertySearchText = reader.ReadElementString(XmlElementFindByProperty);
                this.ActivityFilterText = reader.ReadElementString(XmlElementActivityFilterText);
            }
        }

        /// <summary>
        /// Writes XML data representing the FindContext object.
        /// </summary>
        /// <param name="writer">XmlWriter to write to.</param>
        /// <param name="provider">Service provider that may contain optional settings when serializing.</param>
        public void WriteXml(System.Xml.XmlWriter writer, IServiceProvider provider)
        {
            // The start element is not closed here, so the caller must write the matching end
            // element.
            writer.WriteStartElement(XmlElementName);
            writer.WriteAttributeString(XmlAttributeFindOptions, this.Options);
            writer.WriteAttributeString(XmlAttributeFindScope, this.Scope);

            writer.WriteElementString(XmlElementFindByName, this.NameSearchText);
            writer.WriteElementString(XmlElementFindByProperty, this.PropertySearchText);
            writer.WriteElementString(XmlElementActivityFilterText, this.ActivityFilterText);
        }

        /// <summary>
        /// Determines if the FindOptions is set while searching, using a different SearchFlag.
        /// </summary>
        /// <param name="searchFlag">SearchFlag to use to compare.</param>
        /// <returns>True if option is set.</returns>
        public bool IsOptionSet(FindOptions searchFlag)
        {
            // The check passes only when every bit in searchFlag is set, so a combined flag needs
            // all of its parts.
            return (this.Options & searchFlag) == searchFlag;
        }

        /// <summary>
        /// Set the option for the FindOptions on the FindContext.
        /// </summary>
        /// <param name="searchFlag">Flag to set for search.</param>
        /// <param name="isSet">True to set the flag.</param>
        public void SetOption(FindOptions searchFlag, bool isSet)
        {
            if (isSet)
            {
                this.Options |= searchFlag;
            }
            else
            {
                // Clearing a combined flag removes all of its bits.
                this.Options &= ~searchFlag;
            }
        }



    }
}
