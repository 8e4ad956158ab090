/*
 * Bit flags describing a token. Default is zero and each other member is a separate power of two,
 * so flags combine: Bound | Script is 0x41, or 65.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    [Flags]
    public enum TokenMetaFlags
    {
        Default = 0,
        Bound = 0x00000001,
        Managed = 0x00000002,
        Dynamic = 0x00000004,
        User = 0x00000008,
        Child = 0x00000010,
        Proxy = 0x00000020,
        Script = 0x00000040,
        NoActivityName = 0x00000080,
        Multivalued = 0x00000100,
        DialogOnly = 0x00000200,
        CustomMetaTypes = 0x00000400,
        InputParameter = 0x00000800,
        BusinessProcess = 0x00001000,
        OutputParameter = 0x00002000,
    }
}
