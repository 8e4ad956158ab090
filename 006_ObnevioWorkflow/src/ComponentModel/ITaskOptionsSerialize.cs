/*
 * Declares XML round-tripping of task options under an element name; reading also receives a
 * Version.
 */
using System;
using System.Xml;

namespace Obnevio.Workflow.ComponentModel
{
    public interface ITaskOptionsSerialize
    {
        string ElementName { get; }

        void WriteXml( XmlWriter writer, IServiceProvider provider );

        void ReadXml( XmlReader reader, Version version, IServiceProvider provider );
    }
    
}
