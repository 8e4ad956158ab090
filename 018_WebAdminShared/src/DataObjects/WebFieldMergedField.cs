/*
 * Extends WebField with source field IDs and a merge strategy; its string Width hides the
 * inherited int Width.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebFieldMergedField : WebField
    {
        public String[] IDs;

        public String Width;
        public WebFieldMergeResolutionStrategy Strategy;
    }
}
