/*
 * Cycle periods, Annual (0) and Weekly (1), with implicit values.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebCycleType
    {
        Annual,
        Weekly
    }
}
