/*
 * A flowchart connector is itself a flowchart proxy, with settable Source and Target flowchart
 * proxies at its two ends.
 */
using System.Xml.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IFlowchartConnector : IFlowchartActivityProxy, IActivityProxyEx, IXmlSerializable, INameValidationService, Obnevio.ComponentModel.INameValidation, ISupportReachability
    {
        IFlowchartActivityProxy Source { get; set; }

        IFlowchartActivityProxy Target { get; set; }
    }
}
