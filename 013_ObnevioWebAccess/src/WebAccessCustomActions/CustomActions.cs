using System;
using System.Collections.Generic;

namespace WebAccessCustomActions
{
    /// <summary>
    /// The server side of the custom actions a site defines (their buttons are listed in
    /// Config/CustomActions.xml). A site writes its actions here; none is defined by default.
    /// </summary>
    public static class CustomActions
    {
        /// <summary>
        /// Runs the action and returns the values it derived; an unknown action is an error.
        /// </summary>
        public static IDictionary<string, object> PerformAction(string actionID, IDictionary<string, object> args)
        {
            throw new ArgumentException(string.Format("The custom action '{0}' is not defined on this server.", actionID), "actionID");
        }
    }
}
