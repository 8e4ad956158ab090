/*
 * Declares a linked attached property with a settable int Id and a read-only ObjectType, plus a
 * generic retrieval callback delegate.
 */
using System.Security;
using System.Security.Permissions;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    public interface ILinkedProperty : IAttachedProperty
    {
        int Id { get; set; }
        int ObjectType { get; }
    }

    public delegate T LinkedPropertyRetrievalCallback<T>( ILinkedProperty linkedProperty, object callbackState );
}
