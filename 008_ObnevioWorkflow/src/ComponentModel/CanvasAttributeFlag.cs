/*
 * Canvas options held as bit flags, so members combine; for example ReadOnly | ValidateDesign has
 * the value 5.
 */
using System;

namespace Obnevio.Workflow.ComponentModel
{
    [Flags]
    public enum CanvasAttributeFlag
    {
        None = 0,
        ReadOnly = 1,
        ExpectsStartingEntry = 2,
        ValidateDesign = 4,
        DoNotTrackFileVersions = 8,
        ExpectsFormsInitiation = 16
    }
}
