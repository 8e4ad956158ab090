// Stands in for LfPudgeClientLib.Pudge, the usage telemetry client: it keeps the events it is given
// in its local store file (one line each) while usage reporting is enabled in the registry, and
// sends nothing anywhere.
using System;
using System.IO;
using Microsoft.Win32;

namespace LfPudgeClientLib
{
    public class Pudge
    {
        public enum ApplicationCode
        {
            Unlicensed
        }

        private const string PUDGE_KEY = @"Software\Obnevio\Pudge";
        private static readonly object lockObj = new object();

        private readonly ApplicationCode application;
        private readonly Version version;
        private readonly string storePath;
        private bool started;
        private bool enabled;

        public static Pudge Current { get; private set; }

        private Pudge(ApplicationCode application, Version version, string storePath)
        {
            this.application = application;
            this.version = version;
            this.storePath = storePath;
        }

        /// <summary>
        /// Creates the current instance. The upload and check intervals, callbacks and encryption
        /// settings only matter for sending, which this client never does.
        /// </summary>
        public static void Initialize(ApplicationCode application, Version version, string storePath, string workingDirectory,
            int uploadIntervalSeconds, int checkIntervalSeconds, int maxAgeSeconds,
            Action uploadCallback, Action errorCallback, Action statusCallback, bool useAes, bool sendSystemInformation)
        {
            lock (lockObj)
            {
                if (Current == null)
                    Current = new Pudge(application, version, storePath);
            }
        }

        public static void Destroy(bool waitForShutdown, bool flush)
        {
            lock (lockObj)
            {
                Current = null;
            }
        }

        public bool WaitForInitialization(uint timeoutMilliseconds)
        {
            return true;
        }

        public void Start()
        {
            started = true;
            ControlFromRegistry();
        }

        public bool WaitForReadyToLog(uint timeoutMilliseconds)
        {
            return started;
        }

        /// <summary>
        /// Reads "Enabled" (1 = on) from HKLM, then HKCU, under Software\Obnevio\Pudge; with no value
        /// reporting stays off.
        /// </summary>
        public void ControlFromRegistry()
        {
            object value = ReadEnabled(Registry.LocalMachine) ?? ReadEnabled(Registry.CurrentUser);
            enabled = value is int && (int)value == 1;
        }

        public void LogEvent(string eventName, int eventId, bool immediate, string data)
        {
            if (!started || !enabled)
                return;

            string line = string.Format("{0:o}\t{1}\t{2}\t{3}\t{4}\t{5}", DateTime.UtcNow, application, version, eventName, eventId, data);
            lock (lockObj)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(storePath));
                File.AppendAllText(storePath, line + Environment.NewLine);
            }
        }

        private static object ReadEnabled(RegistryKey root)
        {
            try
            {
                using (RegistryKey key = root.OpenSubKey(PUDGE_KEY))
                {
                    return key == null ? null : key.GetValue("Enabled");
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
