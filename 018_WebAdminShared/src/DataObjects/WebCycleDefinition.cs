/*
 * One cycle definition; its Name field is an int, not a string.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebCycleDefinition
    {
        public int Name;
        public String Description;
    }
}
