using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// Windows Forms keeps one display for the process: its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Workflow.Tests
{
    /// <summary>
    /// Gives the Windows Forms tests a display: when DISPLAY is not set, starts Xvfb on a free one
    /// for the rest of the test run.
    /// </summary>
    internal static class TestDisplay
    {
        private static readonly object gate = new object();

        public static void Ensure()
        {
            lock (gate)
            {
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                {
                    return;
                }
                int n = 90;
                while (File.Exists("/tmp/.X11-unix/X" + n) || File.Exists("/tmp/.X" + n + "-lock"))
                {
                    n++;
                }
                Process xvfb = Process.Start(new ProcessStartInfo("Xvfb", ":" + n + " -nolisten tcp") { UseShellExecute = false });
                for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + n); i++)
                {
                    Thread.Sleep(100);
                }
                Environment.SetEnvironmentVariable("DISPLAY", ":" + n);
                // SIGTERM, so that Xvfb removes its lock and socket.
                AppDomain.CurrentDomain.ProcessExit += delegate { Process.Start("kill", xvfb.Id.ToString()).WaitForExit(); };
            }
        }
    }
}
