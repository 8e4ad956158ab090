using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// Data level a list request asks for (JqRequstData.n_DataLevel). WA_UNDEF = 0 means none was
    /// requested.
    /// </summary>
    [Serializable]
    public enum WebDataLevelType
    {
        WA_UNDEF = 0
    }
}
