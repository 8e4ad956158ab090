/*
 * Flags naming root token groups; the values combine, e.g. Global | BusinessProcess = 5.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    [Flags]
    public enum RootTokenTypes
    {
        None = 0,
        Global = 1,
        InputParameters = 2,
        BusinessProcess = 4,
        OutputParameters = 8,
    }
}
