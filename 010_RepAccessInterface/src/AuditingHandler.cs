using Obnevio.RepositoryAccess;
using Obnevio.RepositoryAccess.Audit;
using Obnevio.RepositoryAccess.Records;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Security.Principal;
using WebAdminShared;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using WebAdminUtil;
using WebAdminResources.Properties;
using System.Security.AccessControl;

namespace RepAccessInterface
{
    /// <summary>
    /// Wraps one repository connection and maps audit settings, archived logs and tamper detection
    /// onto web data objects; each call reads or writes through that connection's session.
    /// </summary>
    public class AuditingHandler : IAuditing
    {
        /// <summary>
        /// Interface which differentiates webclient and web administration code by 
        /// abstracting what is essentially the similar functionality.
        /// </summary>
        private RepositoryConnection m_repConn;
        // Authority to get time stamps
        public string AuditAuthority = "DefaultRFC3161CompliantTSA";

        /// <summary>
        /// Internal constructor to create Auditing Handler class which
        /// manages auditing related function calls.
        /// </summary>
        /// <param name="repConn">The repository connection</param>
        internal AuditingHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        // GET SINGLE DATA
        /// <summary>
        /// Returns the Auditing Option
        /// </summary>
        /// <returns>The Auditing Option</returns>
        public WebAuditingOption GetAuditingOption()
        {
            WebAuditingOption audioption = new WebAuditingOption();
            RepositoryOptions options = Repository.GetOptions(m_repConn.Session);
            audioption.AuditLogPath = options.AuditLogPath;
            audioption.MaxSize = options.MaximumAuditLogSizeMB;
            audioption.MaxDays = options.MaximumAuditLogAgeDays;
            audioption.CompressAuditLogs = options.CompressAuditLogs;
            audioption.AuditLogArchivalDirectory = options.AuditLogArchivalDirectory;
            return audioption;
        }

        /// <summary>
        /// Sets the Auditing Options
        /// </summary>
        /// <param name="webOption">The Auditing Option</param>
        public void SetAuditingOption(WebAuditingOption webOption)
        {
            RepositoryOptions options = Repository.GetOptions(m_repConn.Session);
            options.AuditLogPath = webOption.AuditLogPath;
            options.MaximumAuditLogSizeMB = webOption.MaxSize;
            options.MaximumAuditLogAgeDays = webOption.MaxDays;
            options.CompressAuditLogs = webOption.CompressAuditLogs;
            options.AuditLogArchivalDirectory = webOption.AuditLogArchivalDirectory;
            options.Save();
        }

        /// <summary>
        /// Checks for Manage Settings Privilege
        /// </summary>
        /// <returns>has privilege</returns>
        public bool HasManageSettingPrivilege()
        {
            return m_repConn.Session.HasAnyPrivileges(Privileges.ManageSettings);
        }

        /// <summary>
        /// Checks for Retrive Data
        /// </summary>
        /// <returns>has privilege</returns>
        public bool HasRetrieveDataPrivilege()
        {
            return m_repConn.Session.HasAnyPrivileges(Privileges.RetrieveData);
        }

        /// <summary>
        /// Checks whether the session has the manage settings privilege
        /// and the server has the advanced audit trail feature.
        /// </summary>
        /// <returns>has privilege</returns>
        public bool CanViewWatermark()
        {
            Server server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);
            return HasManageSettingPrivilege() && server.Features.Contains(FEATURE.FEATURE_ADVANCEDAUDITTRAIL);
        }

        /// <summary>
        /// Function for comparing audit logs
        /// </summary>
        /// <param name="log1">First audit log</param>
        /// <param name="log2">Second audit log</param>
        /// <returns>Diff</returns>
        private int Compare(WebAuditLog log1, WebAuditLog log2)
        {
            // Arguments are reversed so the sort is descending by name, e.g. "B" sorts before "A".
            return log2.Name.CompareTo(log1.Name);
        }

        /// <summary>
        /// Gets available audit logs.
        /// </summary>
        /// <returns>An array of audit logs</returns>
        public WebAuditLog[] GetAuditLogs()
        {
            List<WebAuditLog> list = new List<WebAuditLog>();

            AuditLogReader auditReader = Auditing.EnumArchivedAuditLogs(m_repConn.Session);

            // Get archival directory from options.
            RepositoryOptions options = Repository.GetOptions(m_repConn.Session);
            // Read once, outside the loop, so all rows share the same value.
            string directory = options.AuditLogArchivalDirectory;
            // Create ID
            int index = 0;

            SessionLocale local = m_repConn.Session.GetSessionLocale();
            foreach (AuditLog auditLog in auditReader)
            {
                WebAuditLog log = new WebAuditLog();

                // IDs are positions in enumeration order, assigned before sorting, so they number
                // rows rather than identify a log across calls.
                log.ID = (index++).ToString();
                log.Name = auditLog.Name;
                // Every log gets the current archival directory, not a per-log path.
                log.Path = directory;
                log.StartTime = new WebDateTime()
                                    {
                                        LocaleFormatedTicks =
                                            local.Format(auditLog.StartTimestamp, LocaleFormat.DateTime),
                                        Ticks = auditLog.StartTimestamp.Ticks
                                    };
                log.EndTime = new WebDateTime()
                                  {
                                      LocaleFormatedTicks =
                                          local.Format(auditLog.EndTimestamp, LocaleFormat.DateTime),
                                      Ticks = auditLog.EndTimestamp.Ticks
                                  };
                log.IsCompressed = auditLog.IsCompressed;
                log.Version = auditLog.Version;
                // The download key joins name and version with "*", e.g. "log1*3"; the name must
                // not contain "*" for a consumer to split it back.
                log.Download = auditLog.Name + "*" + auditLog.Version.ToString();
                list.Add(log);
            }
            list.Sort(Compare);

            return list.ToArray();
        }

        /// <summary>
        /// Performs a manual rollover of the current audit log.
        /// </summary>
        public void PerformRollover()
        {
            Auditing.RolloverCurrentLog(m_repConn.Session);
        }

        /// <summary>
        /// Deletes a list of audit logs.
        /// </summary>
        /// <param name="names">list of file names</param>
        public void DeleteAuditLogs(string[] names)
        {
            // Deletes one at a time; a failure stops the loop and leaves earlier names already
            // deleted.
            foreach (string name in names)
                Auditing.DeleteAuditLog(name, m_repConn.Session);
        }


        /// <summary>
        /// Gets the content of the audit log
        /// </summary>
        /// <param name="name">The audit log name</param>
        /// <param name="version">The audit log version</param>
        /// <returns>The content</returns>
        public byte[] GetAuditLogContent(string name, int version)
        {
            AuditLogOptions auditOptions = new AuditLogOptions();
            // Current is false so the archived log named here is read, not the live one.
            auditOptions.Current = false;
            auditOptions.LogName = name;
            auditOptions.MaxLogFormatVersion = version;
            System.IO.Stream auditStream = Auditing.GetLogContents(auditOptions, m_repConn.Session);
            // The buffer is sized from the stream length, so the stream must support Length; a log
            // over the maximum array size cannot be read this way.
            byte[] rawData = new byte[auditStream.Length];
            int offset = 0;
            int read;
            // Read may return fewer bytes than asked, so the loop keeps reading until the buffer
            // is full or the stream ends; on early end the tail stays zero.
            while (offset < rawData.Length && (read = auditStream.Read(rawData, offset, rawData.Length - offset)) > 0)
                offset += read;
            // Not in a finally block, so an exception while reading leaves the stream open.
            auditStream.Close();
            return rawData;
        }

        /// <summary>
        /// Checks whether the current repository has StarterAuditTrail Feature
        /// </summary>
        /// <returns></returns>
        public bool HasStarterAuditTrailFeature()
        {
            Server server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);
            return server.Features.Contains(FEATURE.FEATURE_STARTERAUDITTRAIL);
        }
        /// <summary>
        /// Check whether the current repository has RecordManagement feature
        /// </summary>
        /// <returns></returns>
        public bool HasRecordManagementFeature()
        {
            Server server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);
            return server.Features.Contains(FEATURE.FEATURE_RECORDS_MANAGEMENT);
        }
        /// <summary>
        /// Gets the success audit mask of the Everyone trustee
        /// </summary>
        public WebAuditClasses GetAuditingConfiguration()
        {
            // Everyone is taken from its well-known SID, so the machine's language does not matter.
            SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            TrusteeInfo ti = Trustee.GetInfo(everyone, m_repConn.Session);
            return (WebAuditClasses)ti.SuccessAuditMask;
        }

        /// <summary>
        /// Overwrites the success audit mask of the Everyone trustee with the given mask; other
        /// trustee settings are kept as read.
        /// </summary>
        public void SetAuditingConfiguration(WebAuditClasses mask)
        {
            SecurityIdentifier everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
            TrusteeInfo ti = Trustee.GetInfo(everyone, m_repConn.Session);
            ti.SuccessAuditMask = (AuditClasses)mask;
            ti.Save();
        }
        /// <summary>
        /// Returns false on any exception, including an unreachable server, so the tab is hidden
        /// rather than the page failing.
        /// </summary>
        public bool ShowTamperDetectionTab()
        {
            bool toShow = false;
            try
            {
                Server server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);
                if (server.Features.Contains(FEATURE.FEATURE_ADVANCEDAUDITTRAIL))
                {
                    // check to see if RFC authority exists
                    if (server.GetTimeStampAuthority(AuditAuthority) != null)
                    {
                        toShow = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return toShow;
        }
        /// <summary>
        /// Gets the Tamper Detection Setting Data
        /// </summary>
        /// <returns></returns>
        public TamperDetectionData GetTamperDetectionData()
        {
            Server server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);
            TamperDetectionData tamperData = new TamperDetectionData();
            RepositoryOptions repoOptions = Repository.GetOptions(m_repConn.Session);
            tamperData.EnableTamperDetection = repoOptions.TimestampAuditRecords;
            // Unlike the tab check, a missing authority here gives a null and then a
            // NullReferenceException on the next line.
            ServerTimeStampAuthority tsa = server.GetTimeStampAuthority(AuditAuthority);
            tamperData.Thumbprint = tsa.ThumbPrint;
            tamperData.URLRFCTimeStamp = tsa.TSAPath;
            return tamperData;
        }
        
        /// <summary>
        /// Sets the Tamper Detection Setting Data
        /// </summary>
        /// <param name="data"></param>
        public void SetTamperDetectionData(TamperDetectionData data)
        {
            Server server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName, m_repConn.Session.Repository.Port);
            RepositoryOptions repoOptions = Repository.GetOptions(m_repConn.Session);
            repoOptions.TimestampAuditRecords = data.EnableTamperDetection;
            ServerTimeStampAuthority tsa = server.GetTimeStampAuthority(AuditAuthority);
            tsa.ThumbPrint = data.Thumbprint;
            tsa.TSAPath = data.URLRFCTimeStamp;
            // The options and the authority are saved separately; if the second save fails, the
            // first is already stored.
            repoOptions.Save();
            tsa.Save();
        }
    }
}
