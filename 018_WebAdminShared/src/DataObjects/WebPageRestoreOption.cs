using System;

namespace WebAdminShared.DataObjects
{
    /// <summary>
    /// How a deleted page is restored (WebRecycleBin.PageRestore). The value is cast to the
    /// repository's PageRestoreOption, so it keeps the repository's number.
    /// </summary>
    [Serializable]
    public enum WebPageRestoreOption
    {
        RestoreAsNewLocation = 2
    }
}
