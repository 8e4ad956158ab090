/*
 * Names the metadata entries a canvas can hold about its workflow, such as server, version and
 * author details.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public enum CanvasMetadataItem
    {
        WorkflowFilePath,
        WorkflowServerURL,
        WorkflowServerId,
        WorkflowId,
        PublishedDate,
        PrintedDate,
        WorkflowVersion,
        Author,
        AuthorCompany,
        AuthorEmail
    }
}
