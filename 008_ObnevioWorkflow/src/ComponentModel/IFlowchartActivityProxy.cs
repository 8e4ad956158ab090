/*
 * The flowchart item proxy, which adds ObjectType to the activity proxy, XML, naming and
 * reachability contracts.
 */
using System.Xml.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IFlowchartActivityProxy : IActivityProxyEx, IXmlSerializable, INameValidationService, Obnevio.ComponentModel.INameValidation, ISupportReachability
    {
        FlowchartObjectType ObjectType { get; }
    }
}
