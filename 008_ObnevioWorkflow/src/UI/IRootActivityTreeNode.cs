/*
 * Tree node contract for a root activity that combines ICompositeActivityUI with XML serialization
 * and exposes a workflow UI.
 */
using System.Workflow.ComponentModel;
using System.Windows.Forms;
using Obnevio.Workflow.ComponentModel;
using System.Runtime;
using System.Xml.Serialization;

namespace Obnevio.Workflow.UI
{
    public interface IRootActivityTreeNode : ICompositeActivityUI, IXmlSerializable
    {
        IWorkflowUI WorkflowUI { get; }
    }

}
