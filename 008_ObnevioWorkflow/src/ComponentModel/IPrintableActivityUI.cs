/*
 * An activity UI whose horizontal and vertical DPI can be set for printing.
 */
using System;
using System.Xml.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IPrintableActivityUI : IActivityUI, IDisposable, IXmlSerializable
    {
        float DpiX { get; set; }

        float DpiY { get; set; }
    }
}
