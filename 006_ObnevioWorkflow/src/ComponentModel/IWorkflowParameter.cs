/*
 * Declares a workflow parameter that is also a token and cloneable. It has string-array values,
 * source names and a style, and its XML read and write are split into attribute and element
 * passes.
 */
using System;
using System.Xml;

using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// InputFromField is 0, so a default-initialized ParameterStyle reads as InputFromField.
    /// </summary>
    public enum ParameterStyle
    {
        InputFromField = 0,
        InputFromWorkflow = 1,
        Output = 2,
        InOut = 3,
        Constant = 4,
    }

    public interface IWorkflowParameter : IProxyTokenBase, ICloneable
    {
        string TokenName { get; }
        bool IsMultivalued { get; }

        string[] Value { get; }
        string[] SourceNames { get; set; }

        TokenMetaTypes TokenTags { get; }
        ParameterStyle Style { get; }

        void ReadXmlAttributes( XmlReader reader );
        void ReadXmlElements( XmlReader reader );
        void WriteXmlAttributes( XmlWriter writer );
        void WriteXmlElements( XmlWriter writer );

        IWorkflowParameter Clone( string property, object newValue );
    }
}
