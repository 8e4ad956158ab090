/*
 * Volume rollover periods, numbered 0 (None) to 3 (Monthly).
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebVolumeRolloverUnit
    {
        None,
        Daily,
        Weekly,
        Monthly
    }
}
