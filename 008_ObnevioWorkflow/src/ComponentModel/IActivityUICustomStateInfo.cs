using System.Collections.Generic;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Allows custom activities to help the IActivityUI save and restore custom UI information.
    /// </summary>
    public interface IActivityUICustomStateInfo
    {
        /// <summary>
        /// Adds this activity's custom UI state to the dictionary under keys it chooses itself.
        /// </summary>
        void GetCustomData(IDictionary<string, object> data);
        /// <summary>
        /// The reason tells why the state is being restored, so the activity can decide how much of
        /// it to apply.
        /// </summary>
        void ApplyCustomData(IDictionary<string, object> data, SetStateInfoReason reason);
    }
}
