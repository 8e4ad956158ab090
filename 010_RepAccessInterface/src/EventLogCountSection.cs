/*
 * Reads the int MaxEntryCount setting from configuration; EventViewer uses it as its record cap.
 */
using System.Configuration;

namespace RepAccessInterface
{
    public class EventLogCountSection : ConfigurationSection
    {
        [ConfigurationProperty("MaxEntryCount")]
        public int MaxEntryCount
        {
            get
            {
                return (int)this["MaxEntryCount"];
            }
        }
    }
}
