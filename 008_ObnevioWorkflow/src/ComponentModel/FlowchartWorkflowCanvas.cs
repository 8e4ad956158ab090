using System;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// The root to a workflow that uses the Microsoft flowchart control to connect activities
    /// </summary>
    [WorkflowUIAttribute("Obnevio.Workflow.UI.FlowchartWorkflowCanvasUI, Obnevio.Workflow.Designer, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda", WorkflowUIDisplayStyle.Canvas)]
    public class FlowchartWorkflowCanvas : WorkflowBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FlowchartWorkflowCanvas"/> class.
        /// </summary>
        public FlowchartWorkflowCanvas() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="FlowchartWorkflowCanvas"/> class.
        /// </summary>
        /// <param name="root">The starting activity for the FlowchartWorkflowCanvas.</param>
        public FlowchartWorkflowCanvas(ICompositeActivityProxyEx root) : base(root) { }

        #region WorkflowBase overrides

        /// <summary>
        /// Retrieves the service object of the specified type.
        /// </summary>
        /// <param name="serviceType">An object that specifies the type of service object to get.</param>
        /// <returns>
        /// A service object of type <paramref name="serviceType"/>.
        /// -or-
        /// null if there is no service object of type <paramref name="serviceType"/>.
        ///   </returns>
        public override object GetService(Type serviceType)
        {
            // The attached-property container is the root activity itself, so this returns null
            // when the root does not implement the interface.
            if (serviceType == typeof(IAttachedPropertyContainer))
            {
                return this.RootActivity as IAttachedPropertyContainer;
            }
            else if (serviceType == typeof(IProxyTokenService))
            {
                // The token service comes from the root activity.
                return RootActivity.GetTokenService();
            }

            // Every other service type is resolved by the base workflow.
            return base.GetService(serviceType);
        }

        /// <summary>
        /// Checks the type for being an acceptable activity type
        /// </summary>
        /// <param name="type">Type to be checked</param>
        /// <returns>True iff the type is acceptable</returns>
        public override bool IsActivityTypeAllowed(Type type)
        {
            // A null type is rejected here rather than letting GetInterface be called on it.
            if (type == null)
            {
                return false;
            }
            // A type is allowed only if it implements both proxy interfaces, matched by full
            // interface name. An activity proxy that lacks the flowchart interface cannot be
            // placed on this canvas.
            return type.GetInterface(typeof(IActivityProxyEx).FullName) != null && type.GetInterface(typeof(IFlowchartActivityProxy).FullName) != null;
        }

        /// <summary>
        /// Creates a script based on the workflow.
        /// </summary>
        /// <param name="codeText">The text element containing the code.</param>
        /// <param name="assemblyVersion">The version of the assembly being generated.</param>
        public override void Publish(System.IO.TextWriter codeText, string assemblyVersion)
        {
            
        }

        /// <summary>
        /// Creates a script based on the workflow
        /// </summary>
        public override void Publish(string codefile)
        {

        }

        /// <summary>
        /// Performs the reachability validation for this activity and its subworkflows
        /// </summary>
        protected override void PerformReachabilityValidation()
        {
            //no need to check for reachable activities -- all activities must be linked by a linked object
        }
        #endregion
    }
}
