/*
 * Holds an activity's attached property collections, found by name or by type, with set and remove
 * calls managing membership. WorkflowValidator walks Collections, calls CreateDesigner for each,
 * and synchronizes those whose designer supports it.
 */
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using System.Collections.Generic;

namespace Obnevio.Workflow.ComponentModel
{
    public interface IAttachedPropertyContainer
    {
        ICompositeActivityProxyEx RootActivity { get; }
        IEnumerable<IAttachedPropertyCollection> Collections { get; }
        IAttachedPropertyCollection GetAttachedPropertyContainer(string name);
        IAttachedPropertyCollection GetAttachedPropertyContainer(AttachedPropertyType attachedPropertyType);
        void SetPropertyCollection(IAttachedPropertyCollection collection);
        void RemovePropertyCollection(IAttachedPropertyCollection collection);
        AttachedPropertyCollectionDesigner CreateDesigner(IAttachedPropertyCollection collection);
    }
}
