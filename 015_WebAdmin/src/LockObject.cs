/*
 * Hands out one shared lock object per server and repository pair. The objects live in a static
 * dictionary for the life of the process, so every caller naming the same pair locks on the same
 * instance.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace WebAdmin
{
    public class LockObject
    {
        private static Dictionary<string, object> m_LockObjectDict = new Dictionary<string, object>();
        private static object dicUpdateLock = new object();
        
        public static object RetrieveLockObject(string Server, string Repository)
        {
            string key = "S:" + Server+ 
                "R:" + Repository;
            object retval = null;
            // Holding dicUpdateLock across the check and the insert stops two callers from
            // creating different objects for one key.
            lock(dicUpdateLock)
            {
                if (!m_LockObjectDict.ContainsKey(key))
                {
                    m_LockObjectDict[key] = new object();
                }
                retval = m_LockObjectDict[key]; 
            }
            return retval;

        }
    }

}
