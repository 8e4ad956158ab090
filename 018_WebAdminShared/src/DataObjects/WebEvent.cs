/*
 * An event with an integer ID, a name and a description.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebEvent
    {
        public int ID;
        public string Name;
        public string Description;
    }
}
