/*
 * Audit log settings: the log path, size and age limits, a compression flag and an archive
 * directory.
 */
using System;

namespace WebAdminShared.DataObjects
{
    [Serializable]
    public class WebAuditingOption
    {
        public String AuditLogPath;
        public int MaxSize;
        public int MaxDays;
        public bool CompressAuditLogs;
        public String AuditLogArchivalDirectory;

    }
}
