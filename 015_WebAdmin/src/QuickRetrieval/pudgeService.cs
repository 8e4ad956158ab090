/*
 * Reads and changes the collection flag, and gathers, uploads and controls per-session data
 * through PudgeUtil. Reads run under WindowsImpersonation, try HKLM first and fall back to HKCU.
 * For requests that are not local, the enabled and disabled states become their NotLocalHost
 * variants. Writes try HKLM, fall back to HKCU, then call RestartPudge. Session data lives in the
 * session's "Pudge" entry: GatherPudgeData stores the serialized user agent there and
 * CommitPudgeData uploads it later, so nothing is sent unless gathering ran first.
 */
using System;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.SessionState;
using Microsoft.Win32;
using System.Security.AccessControl;
using System.Security.Principal;
using WebAdminUtil;

namespace WebAdmin.QuickRetrieval
{
    /// <summary>
    /// Reads and writes the usage-statistics Enabled flag under Software\Obnevio\Pudge, and wraps
    /// PudgeUtil calls so that failures are logged instead of thrown.
    /// </summary>
    public class pudgeService : QuickRetrievalType
    {
        /// <summary>
        /// Both paths are relative to whichever hive is passed in; LF_KEY is the parent under which
        /// a missing Pudge key gets created.
        /// </summary>
        private const string PUDGE_KEY = @"Software\Obnevio\Pudge";
        private const string LF_KEY = @"Software\Obnevio";

        public pudgeService()
        {
        }
        /// <summary>
        /// Constructor that has Context param, let this quick type works in side global.asax.cs
        /// </summary>
        /// <param name="c"></param>
        public pudgeService(HttpContext c)
        {
            // GetPudgeData reads HttpContext.Current rather than this field, so it still needs a
            // live request.
            Context = c;
        }

        public PudgeDataType GetPudgeData()
        {
            PudgeDataType retValue = PudgeDataType.NotExist;

            using (new WindowsImpersonation())
            {
                GetPudgeData(Registry.LocalMachine, ref retValue);
                // HKCU is read only when the value left after the HKLM read is below zero.
                if (retValue < 0)
                    GetPudgeData(Registry.CurrentUser, ref retValue);
            }
            // make sure the pudge data don't get updated if the webadmin is not localhost
            if (!(HttpContext.Current.Request.IsLocal))
            {
                // Only Enable and Disable are remapped for remote requests; every other value
                // passes through unchanged.
                if (retValue == PudgeDataType.Enable)
                { retValue = PudgeDataType.NotLocalHostEnable; }
                if (retValue == PudgeDataType.Disable)
                { retValue = PudgeDataType.NotLocalHostDisable; }
            }
            return retValue;
        }

        /// <summary>
        /// Leaves retValue unchanged when the key is absent. A missing Enabled value reads as 0
        /// cast to the enum. A stored value that is not an int makes the cast throw, which is
        /// swallowed, so retValue keeps its earlier value.
        /// </summary>
        private void GetPudgeData(RegistryKey registryKey, ref PudgeDataType retValue)
        {
            RegistryKey pudgeRegistry = registryKey.OpenSubKey(PUDGE_KEY);
            try
            {
                if (pudgeRegistry != null)
                {
                    retValue = (PudgeDataType)pudgeRegistry.GetValue("Enabled", 0);
                    pudgeRegistry.Close();
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Any exception from the HKLM write, such as denied access, switches to HKCU. An exception
        /// from the HKCU write is not caught, so it propagates and RestartPudge is skipped.
        /// </summary>
        public void SetPudgeData(int value)
        {
            using (new WindowsImpersonation())
            {
                bool bResult = true;
                try
                {
                    SetPudgeData(Registry.LocalMachine, value);
                }
                catch (Exception)
                {
                    bResult = false;
                }
                //If it is the usage agent account, we can't set to HKLM, and IIS doesn't set HKCU value  for us, since usage agent account never login,
                //So we need to create the HKCU key ourselves.
                if (!bResult)
                {
                    SetPudgeData(Registry.CurrentUser, value);
                }
                // Runs after a write to either hive; it logs failures rather than throwing them.
                RestartPudge();
            }
        }

        /// <summary>
        /// Opens the Pudge key for writing, or creates it under LF_KEY when absent. If LF_KEY is
        /// also absent, nothing is written and no exception is raised, so the caller does not fall
        /// back to HKCU.
        /// </summary>
        private void SetPudgeData(RegistryKey registryKey, int value)
        {
            RegistryKey pudgeRegistry = registryKey.OpenSubKey(PUDGE_KEY, true);
            if (pudgeRegistry == null)
            {
                pudgeRegistry =
                    registryKey.OpenSubKey(LF_KEY, true);

                // CreateSubKey also opens the key if it already exists.
                if (pudgeRegistry != null)
                    pudgeRegistry = pudgeRegistry.CreateSubKey("Pudge");
            }

            if (pudgeRegistry != null)
            {
                pudgeRegistry.SetValue("Enabled", value);
                pudgeRegistry.Close();
            }
        }

        private static bool DoManualAccess(RegistrySecurity regKey, uint DesiredAccess)
        {
            // Check owner
            if (regKey.GetOwner(typeof(SecurityIdentifier)) ==
                WindowsIdentity.GetCurrent().User)
            {
                DesiredAccess &= ~(uint)(RegistryRights.ChangePermissions | RegistryRights.ReadPermissions);
            }

            // Check registry rights
            foreach (RegistryAccessRule rule in
                regKey.GetAccessRules(true, true, typeof(SecurityIdentifier)))
            {
                WindowsPrincipal princ = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                uint rights = (uint)(int)rule.RegistryRights;
                if (princ.IsInRole((SecurityIdentifier)rule.IdentityReference) &&
                    (rights & DesiredAccess) != 0)
                {
                    if (rule.AccessControlType == AccessControlType.Deny)
                        return false;

                    DesiredAccess &= ~rights;
                }
            }

            return DesiredAccess == 0;
        }

        /// <summary>
        /// Does nothing when the session has no "Pudge" entry. Upload failures, and an entry that
        /// is not a string, are logged as Critical instead of being thrown.
        /// </summary>
        public static void CommitPudgeData(System.Web.SessionState.HttpSessionState session)
        {
            try
            {
                if (session["Pudge"] != null)
                {
                    PudgeUtil.UploadData((string)session["Pudge"]);
                }
            }
            catch (Exception ex)
            {
                Logger.LogMessage(LogLevel.Critical,
                    ex.Message, null, null, "CommitPudgeData", null, null);
            }
        }

        /// <summary>
        /// Overwrites any earlier entry for this session. A request without a session throws inside
        /// the try, so the error is logged and nothing is stored.
        /// </summary>
        public static void GatherPudgeData()
        {
            try
            {
                HttpSessionState session = System.Web.HttpContext.Current.Session;
                PudgeData data = new PudgeData();
                data.UserAgent = System.Web.HttpContext.Current.Request.UserAgent;

                session["Pudge"] = new JavaScriptSerializer().Serialize(data);
            }
            catch (Exception ex)
            {
                Logger.LogMessage(LogLevel.Critical,
                    ex.Message, null, null, "GatherPudgeData", null, null);
            }
        }

        /// <summary>
        /// Failures are logged as Critical and never reach the caller.
        /// </summary>
        public static void TryInitializePudge()
        {
            try
            {
                WebAdminUtil.PudgeUtil.TryInitialize();
            }
            catch (Exception ex)
            {
                Logger.LogMessage(LogLevel.Critical,
                    ex.Message, null, null, "TryInitializePudge", null, null);
            }
        }

        /// <summary>
        /// Swallowing failures here means SetPudgeData never fails because of the restart.
        /// </summary>
        public static void RestartPudge()
        {
            try
            {
                WebAdminUtil.PudgeUtil.RestartPudge();
            }
            catch (Exception ex)
            {
                Logger.LogMessage(LogLevel.Critical,
                    ex.Message, null, null, "TryInitializePudge", null, null);
            }
        }

        public static void DestroyPudge()
        {
            try
            {
                WebAdminUtil.PudgeUtil.Destroy();
            }
            catch (Exception ex)
            {
                Logger.LogMessage(LogLevel.Critical,
                    ex.Message, null, null, "TryInitializePudge", null, null);
            }
        }
    }
}
