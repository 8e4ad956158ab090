/*
 * Exposes the CanvasMetadataStore that holds canvas metadata for the implementer.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public interface ISupportCanvasMetadata
    {
        CanvasMetadataStore MetadataStore { get; }
    }
}
