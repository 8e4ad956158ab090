/*
 * Sets up the process-wide Pudge logging client on demand and sends events through it.
 * TryInitialize runs the setup only while Pudge.Current is null, under a static lock, so
 * concurrent first callers set it up just once. The local store path is resolved next to the
 * assembly, and it is seeded from a default file when missing. RestartPudge and UploadData both
 * call TryInitialize first, so they work without any prior setup call. Destroy releases the
 * client.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using LfPudgeClientLib;
using WebAdminResources.Properties;

namespace WebAdminUtil
{
  public class PudgeUtil
  {
    private static readonly object _lockObj = new object();
    private const uint TIMEOUTMILLISECONDS = 10000;

    public static void TryInitialize()
    {
      bool lockTaken = false;
      try
      {
        // Passing lockTaken by ref lets the finally block release the lock only if it was really
        // acquired.
        Monitor.Enter(_lockObj, ref lockTaken);

        if (Pudge.Current == null)
        {
          // Path.GetTempFileName creates a new empty file, and only a trailing "tmp" is replaced,
          // so ...\tmp1A2B.tmp becomes ...\tmp1A2B.db.
          string directory = new Regex(@"tmp$").Replace(Path.GetTempFileName(), "db");
          // Uses the folder of the executing assembly's code base, converted from a URI to a local
          // path.
          var uri = new Uri(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath));
          string appPath = uri.LocalPath + @"\..\Store\webadmin.db";

          #region Copy default local database
          try
          {
            string defaultAppPath = uri.LocalPath + @"\..\Store\webadmin.default.db";
            // The default database is copied only when the working database is missing, so an
            // existing store is never overwritten. A failed copy is ignored, and initialization
            // goes on with whatever file is at appPath.
            if (!File.Exists(appPath) && File.Exists(defaultAppPath))
            {
              File.Copy(defaultAppPath, appPath);
            }
          }
          catch (Exception)
          {
          }
          #endregion

          Pudge.Initialize(
                              Pudge.ApplicationCode.Unlicensed,
                              new Version(NoLocalizationResources.STR_PUDGE_CURRENT_VERSION),
                              appPath,
                              directory,
                              4 * 60 * 60,  // 4 hours
                              16 * 60 * 60, // 16 hours
                              60 * 24 * 60 * 60, // 60 days
                              null, // use default callback
                              null, // use default callback
                              null, // use default callback
                              true, // use AES encryption
                              false  // send system information in events
                          );
          // Initialization, start and readiness are waited for in this order, each wait bounded by
          // TIMEOUTMILLISECONDS, which is 10 seconds.
          Pudge.Current.WaitForInitialization(TIMEOUTMILLISECONDS);
          Pudge.Current.Start();
          Pudge.Current.WaitForReadyToLog(TIMEOUTMILLISECONDS);
        }
      }
      finally
      {
        if (lockTaken)
        {
          Monitor.Exit(_lockObj);
        }
      }
    }

    public static void RestartPudge()
    {
      TryInitialize();
      Pudge.Current.ControlFromRegistry();
    }

    public static void UploadData(string data)
    {
      TryInitialize();
      Pudge.Current.LogEvent("WebAdmin", 0, false, data);
    }

    public static void Destroy()
    {
      Pudge.Destroy(true, false);
    }
  }

  public class PudgeData
  {
    public string UserAgent;
  }
}
