using System;
using System.IO;
using System.Xml;
using Obnevio.Workflow.UI;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Names the view class that shows a workflow type in one display style (by assembly-qualified
    /// name, so the class may live in the designer program); it is constructed with the workflow.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public sealed class WorkflowUIAttribute : Attribute
    {
        public WorkflowUIAttribute(string workflowUITypeName, WorkflowUIDisplayStyle style)
        {
            this.WorkflowUITypeName = workflowUITypeName;
            this.Style = style;
        }

        public string WorkflowUITypeName { get; private set; }

        public WorkflowUIDisplayStyle Style { get; private set; }
    }

    /// <summary>
    /// Reads workflows from their designer XML (a Designer element holding the root activity's
    /// element), makes the view for a display style and removes autosave files.
    /// </summary>
    public class WorkflowSerializer
    {
        private const string DesignerElement = "Designer";
        private const string FlowchartRootElement = "FlowchartWorkflowActivityProxy";

        private static readonly WorkflowSerializer instance = new WorkflowSerializer();

        protected WorkflowSerializer()
        {
        }

        public static WorkflowSerializer Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Returns the workflow (a flowchart canvas for a flowchart root), or null when its root
        /// type can't be created. The reader ends after the workflow's XML.
        /// </summary>
        public virtual IWorkflow ReadWorkflowFromXml(XmlReader reader)
        {
            reader.MoveToContent();
            bool inDesigner = reader.IsStartElement(DesignerElement);
            if (inDesigner)
            {
                reader.ReadStartElement(DesignerElement);
                reader.MoveToContent();
            }

            WorkflowBase workflow = reader.IsStartElement(FlowchartRootElement) ? new FlowchartWorkflowCanvas() : new WorkflowBase();
            workflow.ReadXml(reader);

            if (inDesigner)
            {
                // the view state stored after the workflow is read by the views themselves
                while (reader.MoveToContent() == XmlNodeType.Element)
                {
                    reader.Skip();
                }
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.ReadEndElement();
                }
            }

            return workflow.RootActivity != null ? workflow : null;
        }

        /// <summary>
        /// The view named by the workflow type's WorkflowUI attribute for the style; the tree view
        /// when the type names none for the tree style; none for the None style.
        /// </summary>
        public virtual IWorkflowUI CreateWorkflowUI(IWorkflow workflow, WorkflowUIDisplayStyle style)
        {
            if (style == WorkflowUIDisplayStyle.None)
            {
                return null;
            }
            // the most derived workflow type's attribute wins
            for (Type workflowType = workflow.GetType(); workflowType != null; workflowType = workflowType.BaseType)
            {
                foreach (WorkflowUIAttribute attribute in workflowType.GetCustomAttributes(typeof(WorkflowUIAttribute), false))
                {
                    if (attribute.Style == style)
                    {
                        Type type = TypeGetter.GetType(attribute.WorkflowUITypeName);
                        if (type == null)
                        {
                            throw WER.NewInvalidOperationException("The workflow view '{0}' could not be loaded.", attribute.WorkflowUITypeName);
                        }
                        return (IWorkflowUI)Activator.CreateInstance(type, workflow);
                    }
                }
            }

            if (style == WorkflowUIDisplayStyle.Tree)
            {
                return new TreeUIBase(workflow);
            }
            throw WER.NewInvalidOperationException("No view is registered for the {0} style of {1}.", style, workflow.GetType().FullName);
        }

        public virtual void DeleteAutoSaveFile(IWorkflowUIDocument document)
        {
            string path = document.AutoSaveFilePath;
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
