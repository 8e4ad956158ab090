/*
 * Declares an attached property as cloneable, with a settable string InternalId.
 */
using System;
using System.Security;
using System.Security.Permissions;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    public interface IAttachedProperty : ICloneable
    {
        string InternalId { get; set; }
    }
}
