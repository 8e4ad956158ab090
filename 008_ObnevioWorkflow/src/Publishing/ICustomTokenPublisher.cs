/*
 * Contract for publishing custom tokens through the given workflow proxy publisher.
 */
namespace Obnevio.Workflow.Publishing
{
    public interface ICustomTokenPublisher
    {
        void PublishCustomTokens(Obnevio.Workflow.ComponentModel.IWorkflowProxyPublisher publisher);
    }
}
