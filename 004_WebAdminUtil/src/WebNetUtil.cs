using System;
using System.Threading;
using System.Timers;
using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;

namespace WebAdminUtil
{
  public class WebNetUtil
  {
    /// <summary>
    /// Returns the WMI path
    /// </summary>
    /// <param name="server">Server name</param>
    /// <returns>The WMI path</returns>
    private static string GetStandardPath(string server)
    {
      return @"\\" + server + @"\root\cimv2";
    }

    /// <summary>
    /// Determines if the current user has administrator access to the specified server
    /// </summary>
    /// <param name="serverName">Server Name</param>
    /// <returns>True if the user has administrator access, false otherwise.</returns>
    public static bool IsSM(string serverName)
    {
      // GetServer already refreshes, so the refresh below runs only if the first attempt left the
      // server incomplete.
      Server lfServer = GetServer(serverName);
      bool isAdministrator = false;
      try
      {
        if (!lfServer.IsComplete)
        {
          lfServer.Refresh();
        }
        isAdministrator = lfServer.CheckHasAdministratorAccess();
      }
      catch (Exception)
      {
      }
      return isAdministrator;
    }

    /// <summary>
    /// Gets a server object given a host name
    /// </summary>
    /// <param name="serverName">Hostname of the server</param>
    /// <returns>A Server object associated with a server.</returns>
    public static Server GetServer(String serverName)
    {
      return GetServer(serverName, true);
    }

    /// <summary>
    /// Gets a server object given a host name
    /// </summary>
    /// <param name="serverName">Hostname of the server</param>
    /// <param name="whetherRefresh">whether refresh server</param>
    /// <returns>A Server object associated with a server.</returns>
    public static Server GetServer(String serverName, Boolean whetherRefresh)
    {
      // Accepts "host" or "host:port"; with exactly one colon and a non-numeric port, lfServer
      // stays null and the later IsComplete access throws.
      String[] buffer = serverName.Split(':');
      int nPort = 0;
      Server lfServer = null;

      if (buffer.Length == 2)
      {
        if (int.TryParse(buffer[1], out nPort))
        {
          lfServer = new Server(buffer[0], nPort);
        }
      }
      else if (buffer.Length == 1)
      {
        lfServer = new Server(buffer[0]);
      }
      else
      {
        // More than one colon, e.g. an IPv6 address, is passed whole as the host name.
        lfServer = new Server(serverName);
      }

      if (whetherRefresh)
      {
        try
        {
          if (!lfServer.IsComplete)
          {
            lfServer.Refresh();
          }
        }
        catch (Exception)
        {
        }
      }
      return lfServer;
    }

    /// <summary>
    /// Returns a server object for the specified host name and port.
    /// </summary>
    /// <param name="serverName">Host name</param>
    /// <param name="port">Port</param>
    /// <returns></returns>
    public static Server GetServer(string serverName, int port)
    {
      Server server = new Server(serverName, port);
      try
      {
        if (!server.IsComplete)
        {
          server.Refresh();
        }
      }
      catch (Exception)
      {
      }
      return server;
    }

    /// <summary>
    /// Refreshes the server, timeout 30 seconds.
    /// </summary>
    /// <param name="server">A Server object representing the server.</param>
    public static void RefreshLFServer(Server server)
    {
      if (!server.IsComplete)
      {
        ServerWorker serverworker = new ServerWorker(server);
        Thread t = new Thread(serverworker.DoWork);
        t.Start();

        // 30000 ms gives the 30-second limit; the handler disables the timer so it fires once.
        System.Timers.Timer timer = new System.Timers.Timer(30000);
        bool timeout = false;
        timer.Elapsed += new ElapsedEventHandler(
            delegate(object sender, ElapsedEventArgs e)
            {
              timer.Enabled = false;
              timeout = true;
            });
        timer.Enabled = true;

        // Busy-waits on done while the timer runs, occupying a CPU for up to 30 seconds.
        while (!timeout)
        {
          Thread.MemoryBarrier();
          if (serverworker.done) break;
        }

        if (!serverworker.done)
        {
          // A worker still blocked in Refresh is aborted and the timeout is reported as a
          // WebAdminException.
          t.Abort();
          throw new WebAdminException();
        }
      }

    }

    public class ServerWorker
    {
      public bool done;

      public ServerWorker(Server server)
      {
        _Server = server;
        done = false;
      }

      public void DoWork()
      {
        try
        {
          _Server.Refresh();
          done = true;
        }
        catch (Exception)
        {
          // done is set even on failure so the waiting loop ends; the refresh error itself is
          // discarded.
          done = true;
        }
      }

      private volatile Server _Server;
    }
  }
}
