/*
 * Hooks that are called before and after a workflow is written to or read from XML.
 */
using System.Xml;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IWorkflowSerializationNotifyTarget
    {
        void OnBeforeWriteXml(IWorkflow workflow, XmlWriter writer);

        void OnAfterWriteXml(IWorkflow workflow, XmlWriter writer);

        void OnBeforeReadXml(IWorkflow workflow, XmlReader reader);

        void OnAfterReadXml(IWorkflow workflow, XmlReader reader);
    }
}
