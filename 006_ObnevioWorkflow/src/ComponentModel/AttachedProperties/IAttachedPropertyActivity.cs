/*
 * Declares, for any T implementing IAttachedProperty, a settable string AttachedPropertyId.
 */
using System;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    public interface IAttachedPropertyActivity<T> where T : IAttachedProperty
    {
        String AttachedPropertyId { get; set; }
    }
}
