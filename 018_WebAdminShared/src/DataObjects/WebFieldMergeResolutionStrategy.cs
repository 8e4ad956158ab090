/*
 * Strategies for merging fields, with implicit values 0, 1 and 2.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public enum WebFieldMergeResolutionStrategy
    {
        MakeMultivalue,
        UseFirstField,
        Fail
    }
}
