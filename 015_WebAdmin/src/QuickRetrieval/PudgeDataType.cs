using System.Web;
using Microsoft.Win32;
using System.Xml.Serialization;
using WebAdmin.FSE;
using WebAdmin.QuickRetrieval;
using System.Timers;

namespace WebAdmin.QuickRetrieval
{
    /// <summary>
    /// Status of the Pudge
    /// </summary>
    public enum PudgeDataType
    {
        /// <summary>
        /// Negative, so it sorts below both Disable and Enable in any numeric check.
        /// </summary>
        NotExist = -1,
        /// <summary>
        /// Service is disabled, could be running
        /// </summary>
        Disable = 0,
        /// <summary>
        /// Service is enabled
        /// </summary>
        Enable = 1,
        /// <summary>
        /// The NotLocalHost states are separate values, not flags combined with Enable or Disable.
        /// </summary>
        NotLocalHostEnable = 2,
        NotLocalHostDisable = 3,
    }
}
