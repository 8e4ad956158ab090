/*
 * Bit flags naming the designer operations an attached property supports, combined with bitwise
 * OR, so SupportsAdd | SupportsRemove gives 6.
 */
using System;


namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    [Flags]
    public enum AttachedPropertyDesignerFlags
    {
        None = 0,
        SupportsManage = 0x00000001,
        SupportsAdd = 0x00000002,
        SupportsRemove = 0x00000004,
        SupportsEdit = 0x00000008,
        /// <summary>
        /// 0x000000010 is 16, the bit after SupportsEdit's 8.
        /// </summary>
        SupportsSynchronize = 0x000000010,
        SupportsReassign= 0x000000020,
        ReassignOnRemove = 0x00000040
    }

}
