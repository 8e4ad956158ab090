/*
 * Kinds of flowchart objects; values step by tens, with NotSpecified and Canvas set far above all
 * others by value.
 */
namespace Obnevio.Workflow.ComponentModel
{
    public enum FlowchartObjectType
    {
        TextAnnotation = 10,
        Event = 20,
        Gateway = 30,
        Task = 40,
        SubProcess = 50,
        DataObject = 60,
        Group = 70,
        Connector = 80,
        Swimlane = 90,
        Pool = 100,
        NotSpecified = 10000,
        Canvas = 100000
    }
}
