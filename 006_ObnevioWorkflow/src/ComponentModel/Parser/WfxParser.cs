using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Obnevio.Workflow.ComponentModel.Parser
{
    /// <summary>
    /// Represents an element in a Wfx file
    /// </summary>
    public class Parameter
    {
        /// <summary>
        /// Wraps the live element, so the setters below write into the document the element belongs
        /// to, and the changes show in WfxParser.Document.
        /// </summary>
        private XmlElement parameterElement;
        public Parameter(XmlElement element)
        {
            this.parameterElement = element;
        }

        public string TokenName
        {
            get { return this.parameterElement.GetAttribute("TokenName"); }
            set { this.parameterElement.SetAttribute("TokenName", value); }
        }

        public string Style
        {
            get { return this.parameterElement.GetAttribute("Style"); }
            set { this.parameterElement.SetAttribute("Style", value); }
        }

        public Obnevio.Workflow.Activities.TokenMetaTypes TokenTags
        {
            // Passes None as the fallback value for the TokenTags attribute.
            get { return Obnevio.Serialization.XmlUtility.GetAttributeAsEnum<Obnevio.Workflow.Activities.TokenMetaTypes>(this.parameterElement, "TokenTags", Obnevio.Workflow.Activities.TokenMetaTypes.None); }
            set { Obnevio.Serialization.XmlUtility.SetAttribute(this.parameterElement, "TokenTags", value); }
        }

        public bool IsMultivalued
        {
            get { return Obnevio.Serialization.XmlUtility.GetAttributeAsBoolean(this.parameterElement, "IsMultivalued"); }
            set { Obnevio.Serialization.XmlUtility.SetAttribute(this.parameterElement, "IsMultivalued", value); }
        }


        /// <summary>
        /// Get the values defined in a Parameter element
        /// </summary>
        public List<string> GetValues()
        {
            List<string> values = new List<string>();
            // Add each value that was in this parameter
            XmlElement valuesElement = this.parameterElement["Values"];
            if (valuesElement != null)
            {
                // GetElementsByTagName matches descendants at any depth, in document order, so a
                // Value nested deeper under Values is returned too.
                foreach (XmlElement valueElement in valuesElement.GetElementsByTagName("Value"))
                {
                    values.Add(valueElement.InnerText);
                }
            }
            return (values);
        }

        /// <summary>
        /// Get the source names of the Tokens used to create this parameter
        /// </summary>
        public List<string> GetSourceNames()
        {
            List<string> sourceNames = new List<string>();
            // Add each value that was in this parameter
            XmlElement sourceNamesElement = this.parameterElement["SourceNames"];
            if (sourceNamesElement != null)
            {
                // Like GetValues: any SourceName under the first SourceNames child is included, in
                // document order, and a missing SourceNames gives an empty list.
                foreach (XmlElement sourceNameElement in sourceNamesElement.GetElementsByTagName("SourceName"))
                {
                    sourceNames.Add(sourceNameElement.InnerText);
                }
            }
            return (sourceNames);
        }

    }



    /// <summary>
    /// A parser for .wfx files
    /// </summary>
    public class WfxParser
    {
        private XmlDocument wfxFile;
        public XmlDocument Document { get { return this.wfxFile; } }

        /// <summary>
        /// Get an instance of a WfxParser based on the define xml
        /// </summary>
        public static WfxParser CreateFromSource(string xml)
        {
            // LoadXml throws on malformed XML, and Initialize throws when the structure is
            // missing, so a returned parser always has DesignerElement and WorkflowElement set.
            WfxParser parser = new WfxParser();
            parser.wfxFile = new XmlDocument();
            parser.wfxFile.LoadXml(xml);
            parser.Initialize();
            return (parser);
        }

        /// <summary>
        /// Get an instance of a WfxParser based on the define wfx file
        /// </summary>
        public static WfxParser CreateFromFile(string file)
        {
            WfxParser parser = new WfxParser();
            // Load the XML
            parser.wfxFile = new XmlDocument();
            parser.wfxFile.Load(file);
            parser.Initialize();
            return (parser);
        }


        public XmlElement ParametersElement { get; protected set; }

        /// <summary>
        /// Rules enforced: the document element must be "Designer", since a document has only one
        /// root, and "SequentialWorkflowActivityProxy" must be its direct child.
        /// "WorkflowParameters" is optional, so ParametersElement may stay null.
        /// </summary>
        private void Initialize()
        {
            // Make sure we have a designer element and that it is a Designer element
            XmlElement designerElement = this.wfxFile["Designer"];
            if (designerElement != null)
            {
                this.DesignerElement = designerElement;
                // Get the top level element within the designer node.
                // This must be a SequentialWorkflowActivityProxy
                XmlElement workflowElement = designerElement["SequentialWorkflowActivityProxy"];
                if (workflowElement != null)
                {
                    string workflowType = workflowElement.GetAttribute("Type");
                    // Set the workflow element
                    this.WorkflowElement = workflowElement;
                    // get the parameter element from the wfx
                    this.ParametersElement = workflowElement["WorkflowParameters"];
                }
                else
                {
                    Exception ex = WER.NewObnevioWorkflowServiceException(132);
                    ex.Data["Details"] = "Unknown workflow type";
                    // FirstChild can be a non-element node, in which case its Name is a value such
                    // as "#comment" rather than a tag name.
                    ex.Data["Type"] = (designerElement.FirstChild != null) ? designerElement.FirstChild.Name : string.Empty;
                    throw ex;
                }
            }
            else
            {
                Exception ex = WER.NewObnevioWorkflowServiceException(132);
                ex.Data["Details"] = "Missing designer element";
                // The document's first child may be the XML declaration, which reports the name
                // "xml" instead of the root tag.
                ex.Data["Type"] = (this.wfxFile.FirstChild != null) ? this.wfxFile.FirstChild.Name : string.Empty;
                throw ex;
            }

        }


        /// <summary>
        /// Gets the DesignerElement from the wfx.
        /// </summary>
        public XmlElement DesignerElement { get; protected set; }

        public XmlElement WorkflowElement { get; protected set; }


        /// <summary>
        /// Gets the parameters from the 'Designer' of the wfx.
        /// </summary>
        /// <returns>List of xml elements representing the parameters</returns>
        public List<Parameter> GetParameters()
        {
            List<Parameter> parameters = new List<Parameter>();

            // get the parameter element from the wfx
            XmlElement parameters_element = this.ParametersElement;
            if (parameters_element != null)
            {
                // Matches Parameter elements at any depth under WorkflowParameters. With no
                // WorkflowParameters element, the list is empty.
                foreach (XmlElement parm in parameters_element.GetElementsByTagName("Parameter"))
                {
                    //get the parameter name and the parameter type
                    Parameter param = new Parameter(parm);
                    parameters.Add(param);
                }
            }
            return parameters;
        }

        /// <summary>
        /// Accessor to the XmlDocument this parser wraps.
        /// </summary>
        protected XmlDocument WfxFile { get { return this.wfxFile; } }

        /// <summary>
        /// Returns the first "Property" child whose Key and PropertyType both match, using ordinal,
        /// case-sensitive comparison. The enum is compared by its ToString name, and null means no
        /// match. The foreach casts every child node to XmlElement, so non-element children other
        /// than discarded whitespace would throw InvalidCastException.
        /// </summary>
        public XmlElement GetAttachedPropertyElement(string propertyName, Obnevio.Workflow.ComponentModel.AttachedProperties.AttachedPropertyType attachedPropertyType)
        {
            XmlElement attachedProperties = this.WorkflowElement["AttachedProperties"];
            if (attachedProperties == null)
            {
                return null;
            }
            foreach (XmlElement node in attachedProperties)
            {
                if (node.Name == "Property")
                {
                    string key = node.GetAttribute("Key");
                    string type = node.GetAttribute("PropertyType");
                    if (String.Equals(key, propertyName) &&
                        String.Equals(type, attachedPropertyType.ToString()))
                    {
                        return node;
                    }
                }
            }
            return null;
        }



    }

}
