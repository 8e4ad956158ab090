/*
 * Extends the canvas and workflow UI contracts for a flowchart canvas, adding a grid, end-point
 * drag state, an embedded flag and stored activity locations.
 */
using System;
using System.Drawing;
using System.Xml.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IFlowchartCanvasUI : ICanvasUI, IWorkflowUI, IWorkflowNotifyTarget, IServiceProvider, IXmlSerializable, IDisposable, ICanvasDragSupport, Obnevio.ComponentModel.ISupportEditMenu, ISupportCompactLayout, Obnevio.ComponentModel.ISupportPrinting
    {
        GridSize GridSize { get; set; }

        bool IsEndPointDragOperationInProgress { get; }

        bool IsEmbeddedCanvas { get; }

        /// <summary>
        /// When omitted, updateNowIfExisting is false. Locations set here are used together with
        /// MoveActivitiesToLocations and ClearLocations.
        /// </summary>
        void SetLocation(IActivityProxyEx activity, Point location, bool updateNowIfExisting = false);

        void ClearLocations();

        void MoveActivitiesToLocations();
    }
}
