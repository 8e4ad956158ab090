/*
 * States an attached property can report, valued as distinct powers of two from 1 to 8, with None
 * as zero.
 */
using Obnevio.Workflow.Objects;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Serialization;


namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    public enum AttachedPropertyStates
    {
        None = 0,
        Synchronized = 0x00000001,
        InUse = 0x00000002,
        NotFound = 0x00000004,
        Local = 0x00000008,
    }

}
