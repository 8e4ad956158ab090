/*
 * Describes one audit log file: ID, name, path, start and end time, a compression flag, a version
 * and a download string.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebAuditLog
    {
        public String ID;
        public String Name;
        public String Path;
        public WebDateTime StartTime;
        public WebDateTime EndTime;
        public bool IsCompressed;
        public int Version;
        public string Download;
    }
}
