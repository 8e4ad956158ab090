/*
 * A composite activity proxy that carries a settable ParameterCollection.
 */
using System.Xml.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IParameterizedWorkflow : ICompositeActivityProxyEx, IActivityProxyEx, IXmlSerializable, INameValidationService, Obnevio.ComponentModel.INameValidation, ISupportReachability
    {
        ParameterCollection Parameters { get; set; }
    }
}
