/*
 * A classification level with its own ID, a level number, a name and a description.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebClassificationLevel
    {
        public int ID;
        public int LevelNumber;
        public String Name;
        public String Description;
    }
}
