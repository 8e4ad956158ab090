/*
 * The disposable UI contract for a flowchart item: grid size, connector anchors and a default
 * anchor, location lock, scroll state, connector drawing and invalidation of a rectangle.
 * Connections are attached by passing an end point to LinkTo and detached with UnlinkFrom.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Xml.Serialization;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IFlowchartActivityUI : IActivityUI, IDisposable, IXmlSerializable
    {
        GridSize GridSize { get; set; }

        bool CanBeOffsetFromGrid { get; }

        /// <summary>
        /// DefaultConnectorAnchor has the same type as the entries in ConnectorAnchors.
        /// </summary>
        ReadOnlyCollection<IFlowchartConnectorAnchor> ConnectorAnchors { get; }

        FlowchartObjectType ObjectType { get; }

        bool IsLocationLocked { get; }

        IFlowchartConnectorAnchor DefaultConnectorAnchor { get; }

        bool DrawAnchors { get; set; }

        bool IsBeingScrolled { get; set; }

        void LinkTo(IFlowchartConnectorEndPoint endPoint);

        void UnlinkFrom(IFlowchartConnectorEndPoint endPoint);

        void Invalidate(Rectangle rect);

        void DrawConnectors(Graphics g);
    }
}
