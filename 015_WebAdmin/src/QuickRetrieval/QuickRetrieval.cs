/*
 * Provides the server-side operations for an admin front end. GridService saves and loads per-grid
 * column settings in the current session's profile. DistributeProcessUtil manages registered
 * distributed-process schedulers and the nodes, jobs, tasks and users behind them. Nearly every
 * scheduler operation goes through SchedulerInvoke, which resolves a scheduler id to a host and
 * port from the profile and runs the remote call inside a Windows impersonation context built from
 * the current HttpContext. The navigator array is cached under the NAVITEM key, and the register,
 * unregister, create-node and delete-node methods remove that entry so the next read rebuilds it.
 * Context must be set before any call, because every method reads this.Context.Session.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using WebAdminShared;
using WebAdminShared.DataObjects;

namespace WebAdmin.QuickRetrieval
{
  /// <summary>
  /// Column layouts are stored per grid id in the profile helper of the current session, and the
  /// cols string is passed through unchanged.
  /// </summary>
  public class GridService : QuickRetrievalType
  {
    public void SetCustomColumns(string gid, string cols)
    {
      GridSettings gs = new GridSettings();
      gs.Id = gid;
      gs.Cols = cols;

      ProfileHelper helper = new SessionCache(this.Context.Session).GetProfileHelper();
      helper.SetGridSettings(gs);
    }

    public GridSettings GetCustomColumns(string gid)
    {
      ProfileHelper helper = new SessionCache(this.Context.Session).GetProfileHelper();
      // What comes back for an id that was never saved depends on ProfileHelper.GetGridSettings.
      return helper.GetGridSettings(gid);
    }
  }

  public class DistributeProcessUtil : QuickRetrievalType
  {
    public DistributeProcessUtil() { }
    /// <summary>
    /// Lets a caller supply the HttpContext directly; without a context, every method fails as soon
    /// as it reads Session.
    /// </summary>
    public DistributeProcessUtil(HttpContext c) { this.Context = c; }

    /// <summary>
    /// This is the variant for remote calls that return nothing, so no OperationInfo check is made
    /// afterwards.
    /// </summary>
    public void SchedulerInvoke(string scheduler, Action<string, int> action)
    {
      ProfileHelper helper = new SessionCache(this.Context.Session).GetProfileHelper();
      RegisteredDistributeProcess dpsInfo = helper.GetDistributeProcess(scheduler);
      // An unknown scheduler id is rejected with the resource message formatted with that id,
      // before any impersonation or remote call happens.
      if (dpsInfo == null)
      {
        string message = WebAdminResources.Properties.Resources.DPS_CLUSTER_NOT_EXIST;
        throw new WebAdminException(string.Format(message, scheduler));
      }

      // The action runs only while the impersonation context is alive, and the using block
      // disposes it even if the action throws.
      using (LfAuthenticationLib.ImpersonationContext c = WebAdmin.WindowsAuthentication.GetWindowsContextFromSerializedConnection(this.Context))
      {
        action(dpsInfo.Scheduler, dpsInfo.Port);
      }
    }

    public T SchedulerInvoke<T>(string scheduler, Func<string, int, T> func)
    {
      ProfileHelper helper = new SessionCache(this.Context.Session).GetProfileHelper();
      RegisteredDistributeProcess dpsInfo = helper.GetDistributeProcess(scheduler);
      if (dpsInfo == null)
      {
        string message = WebAdminResources.Properties.Resources.DPS_CLUSTER_NOT_EXIST;
        throw new WebAdminException(string.Format(message, scheduler));
      }

      // t is declared outside the using block so that impersonation has ended before the result is
      // inspected and returned.
      T t;
      using (LfAuthenticationLib.ImpersonationContext c = WebAdmin.WindowsAuthentication.GetWindowsContextFromSerializedConnection(this.Context))
      {
        t = func(dpsInfo.Scheduler, dpsInfo.Port);
      }

      // Testing through object lets a generic T be checked against OperationInfo. A failed
      // operation becomes a plain Exception carrying its Message, so the OperationInfo-returning
      // methods below only return results that did not fail. A null result fails the is test and
      // is returned as it is.
      if ((object)t is OperationInfo)
      {
        OperationInfo opInfo = (object)t as OperationInfo;
        if (opInfo.IsFailed)
          throw new Exception(opInfo.Message);
      }

      return t;
    }

    public DistributeProcessNavigatorInfo[] GetDistributeProcessNavigatorInfo()
    {
      // A null entry under NAVITEM means the array has to be built again from the registered
      // schedulers.
      object o = SourceCode.HttpContextCacheHelper.Get(SourceCode.HttpContextCacheType.NAVITEM);
      if (o == null)
      {
        RegisteredDistributeProcess[] schedulers = new SessionCache(this.Context.Session).GetProfileHelper().DistributeProcessList;
        List<DistributeProcessNavigatorInfo> list = new List<DistributeProcessNavigatorInfo>();

        foreach (RegisteredDistributeProcess schedulerObj in schedulers)
        {
          // Each registered scheduler gets its own remote call under its own impersonation. The
          // lambda mixes the loop's Id and ClusterName with the host and port resolved for that
          // Id, so three registered schedulers yield three calls and a three-element array. If any
          // one call throws, the exception escapes and nothing is cached.
          DistributeProcessNavigatorInfo nodeInfo = this.SchedulerInvoke<DistributeProcessNavigatorInfo>(schedulerObj.Id, (scheduler, port) =>
          {
            return DistributeProcessInterface.DPNodesHandler.GetDistributeProcessNavigatorInfo(schedulerObj.Id, schedulerObj.ClusterName, scheduler, port);
          });
          list.Add(nodeInfo);
        }

        o = list.ToArray();
        // Later calls reuse this array until a register, unregister, create-node or delete-node
        // call removes the entry.
        SourceCode.HttpContextCacheHelper.Set(SourceCode.HttpContextCacheType.NAVITEM, o);
      }
      return (DistributeProcessNavigatorInfo[])o;
    }

    public RegisteredDistributeProcess[] GetDistributeProcessInfoList()
    {
      return new SessionCache(this.Context.Session).GetProfileHelper().DistributeProcessList;
    }

    public RegisteredDistributeProcess[] RegisterDistributeProcess(
      string schedulerId,
      string scheduler,
      int port)
    {
      // A null or empty id falls back to the scheduler address; registering "hostA" with no id
      // stores it under id "hostA".
      if (string.IsNullOrEmpty(schedulerId))
        schedulerId = scheduler;

      // The cache is dropped before the remote lookup, so the next navigator read rebuilds even if
      // GetSchedulerHostName throws.
      SourceCode.HttpContextCacheHelper.Remove(SourceCode.HttpContextCacheType.NAVITEM);
      // The profile stores the host name reported by the scheduler at scheduler:port, which may
      // differ from the string the caller passed, while the id stays as chosen above.
      var hostName = DistributeProcessInterface.DistributeProcessAdmin.GetSchedulerHostName(scheduler, port);
      var profileHelper = new SessionCache(this.Context.Session).GetProfileHelper();
      profileHelper.RegisterDistributeProcess(schedulerId, hostName, port);

      // Returns the whole updated list so the caller can refresh its view from one call.
      return GetDistributeProcessInfoList();
    }

    public RegisteredDistributeProcess[] UnregisterDistributeProcess(string scheduler)
    {
      SourceCode.HttpContextCacheHelper.Remove(SourceCode.HttpContextCacheType.NAVITEM);

      ProfileHelper helper = new SessionCache(this.Context.Session).GetProfileHelper();
      helper.UnregisterDistributeProcess(scheduler);

      return GetDistributeProcessInfoList();
    }

    public DistributeProcessNode[] GetDPNodes(string schedulerId)
    {
      return this.SchedulerInvoke<DistributeProcessNode[]>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPNodesHandler.GetList(scheduler, port);
      });
    }

    public DistributeProcessNode[] GetNodes(string schedulerId, JqRequestData reqData)
    {
      return this.SchedulerInvoke<DistributeProcessNode[]>(schedulerId, (scheduler, port) =>
      {
        var info = DistributeProcessInterface.DPNodesHandler.GetList(scheduler, port);
        return info;
      });
    }

    /// <summary>
    /// The navigator cache is cleared before the add runs, so a failed add only costs one rebuild
    /// on the next read.
    /// </summary>
    public OperationInfo CreateNode(string schedulerId, string node, int mPort, bool taskExecutionEnabled, bool forceRegisteringNodeWithScheduler)
    {
      SourceCode.HttpContextCacheHelper.Remove(SourceCode.HttpContextCacheType.NAVITEM);

      return this.SchedulerInvoke<OperationInfo>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPNodesHandler.Add(scheduler, port, node, mPort, taskExecutionEnabled, forceRegisteringNodeWithScheduler);
      });
    }

    /// <summary>
    /// Clearing the cache first means the navigator no longer lists the removed nodes once the
    /// removal succeeds.
    /// </summary>
    public OperationInfo DeleteNode(string schedulerId, string[] nodes, bool forceRemoval)
    {
      SourceCode.HttpContextCacheHelper.Remove(SourceCode.HttpContextCacheType.NAVITEM);

      return this.SchedulerInvoke<OperationInfo>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPNodesHandler.Remove(scheduler, port, nodes, forceRemoval);
      });
    }

    public OperationInfo EnableNode(string schedulerId, string[] nodes)
    {
      return this.SchedulerInvoke<OperationInfo>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPNodesHandler.Enable(scheduler, port, nodes);
      });
    }

    public OperationInfo DisableNode(string schedulerId, string[] nodes, bool forceDisabling)
    {
      return this.SchedulerInvoke<OperationInfo>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPNodesHandler.Disable(scheduler, port, nodes, forceDisabling);
      });
    }

    public DistributeProcessNode GetNodeInfo(string schedulerId, string id)
    {
      return this.SchedulerInvoke<DistributeProcessNode>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPNodesHandler.GetNodeInfo(scheduler, port, id);
      });
    }

    public DistributeProcessSchedulerNode GetSchedulerInfo(string schedulerId)
    {
      return this.SchedulerInvoke<DistributeProcessSchedulerNode>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPNodesHandler.GetSchedulerInfo(scheduler, port);
      });
    }

    public DistributeProcessClusterAdminPerformanceInfo GetSchedulerPerformanceInfo(string schedulerId)
    {
      return this.SchedulerInvoke<DistributeProcessClusterAdminPerformanceInfo>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPNodesHandler.GetSchedulerPerformanceInfo(scheduler, port);
      });
    }

    public DistributeProcessNodeAdminPerformanceInfo GetNodePerformanceInfo(string schedulerId, string name)
    {
      return this.SchedulerInvoke<DistributeProcessNodeAdminPerformanceInfo>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPNodesHandler.GetNodePerformanceInfo(scheduler, port, name);
      });
    }

    /// <summary>
    /// The save is sent to the scheduler on the port currently in the profile, and only after that
    /// is the profile's port updated.
    /// </summary>
    public void SaveTaskExecutionInfo(string schedulerId, DistributeProcessNode node)
    {
      this.SchedulerInvoke(schedulerId, (scheduler, port) =>
      {
        DistributeProcessInterface.DPNodesHandler.SaveTaskExecutionInfo(scheduler, port, node);
      });

      if (node.IsScheduler)
      {
        var helper = new SessionCache(this.Context.Session).GetProfileHelper();
        var schedulerDef = helper.GetDistributeProcess(schedulerId);
        // A positive metadata port that differs from the registered one replaces it, so later
        // SchedulerInvoke calls reach the scheduler on its new port. For example, with 8080
        // registered and MetaDataPortNum 9090, the profile becomes 9090, while a value of 0 leaves
        // 8080 in place.
        if (schedulerDef.Port != node.MetaDataPortNum && node.MetaDataPortNum > 0)
        {
          helper.ChangeDistributeProcessPort(schedulerId, node.MetaDataPortNum);
        }
      }
    }

    public DistributeProcessJob[] GetJobs(string schedulerId, JqRequestData reqData)
    {
      return this.SchedulerInvoke<DistributeProcessJob[]>(schedulerId, (scheduler, port) =>
      {
        var info = DistributeProcessInterface.DPJobsHandler.GetList(scheduler, port);
        return info;
      });
    }

    public DistributeProcessJob GetJobInfo(string schedulerId, int jobId)
    {
      return this.SchedulerInvoke<DistributeProcessJob>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPJobsHandler.GetJobInfo(scheduler, port, jobId);
      });
    }

    public OperationInfo PauseJob(string schedulerId, int[] jIDs)
    {
      return this.SchedulerInvoke<OperationInfo>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPJobsHandler.Pause(scheduler, port, jIDs);
      });
    }

    public OperationInfo CancelJob(string schedulerId, int[] jIDs)
    {
      return this.SchedulerInvoke<OperationInfo>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPJobsHandler.Cancel(scheduler, port, jIDs);
      });
    }

    public OperationInfo CancelAllJob(string schedulerId)
    {
      return this.SchedulerInvoke<OperationInfo>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPJobsHandler.CancelAllJob(scheduler, port);
      });
    }

    public OperationInfo ResumeJob(string schedulerId, int[] jIDs)
    {
      return this.SchedulerInvoke<OperationInfo>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DPJobsHandler.Resume(scheduler, port, jIDs);
      });
    }

    public DistributeProcessTask[] GetTasks(string schedulerId, int jobId)
    {
      return this.SchedulerInvoke<DistributeProcessTask[]>(schedulerId, (scheduler, port) =>
      {
        // The task handler takes jobId before port, unlike the node and job handlers, which take
        // the port right after the scheduler.
        var info = DistributeProcessInterface.DPTasksHandler.GetList(scheduler, jobId, port);
        return info;
      });
    }

    public DistributeProcessUser[] GetUsers(string schedulerId, string worker)
    {
      return this.SchedulerInvoke<DistributeProcessUser[]>(schedulerId, (scheduler, port) =>
      {
        // The worker argument sits between scheduler and port in this handler's signature.
        var info = DistributeProcessInterface.DistributeProcessAdmin.GetUsersList(scheduler, worker, port);
        return info;
      });
    }

    public void AddUsers(string schedulerId, DistributeProcessUser[] users)
    {
      this.SchedulerInvoke(schedulerId, (scheduler, port) =>
      {
        DistributeProcessInterface.DistributeProcessAdmin.AddUsers(scheduler, port, users);
      });
    }

    public void RemoveUsers(string schedulerId, DistributeProcessUser[] users)
    {
      this.SchedulerInvoke(schedulerId, (scheduler, port) =>
      {
        DistributeProcessInterface.DistributeProcessAdmin.RemoveUsers(scheduler, port, users);
      });

    }

    /// <summary>
    /// Both changes run inside one impersonated call with removal first, so an entry can be
    /// replaced by listing it in both arrays. If the removal throws, the additions are not
    /// attempted.
    /// </summary>
    public void EditUsers(string schedulerId, DistributeProcessUser[] removedUsers, DistributeProcessUser[] addedUsers)
    {
      this.SchedulerInvoke(schedulerId, (scheduler, port) =>
      {
        DistributeProcessInterface.DistributeProcessAdmin.RemoveUsers(scheduler, port, removedUsers);
        DistributeProcessInterface.DistributeProcessAdmin.AddUsers(scheduler, port, addedUsers);
      });
    }

    public bool GetPrivacySecurityMode(string schedulerId, string name)
    {
      // A bool result passes straight through, because only OperationInfo results are checked for
      // failure.
      return this.SchedulerInvoke<bool>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DistributeProcessAdmin.GetPrivacySecurityMode(scheduler, port, name);
      });
    }

    public DistributeProcessContext GetDPSContext(string schedulerId)
    {
      // Like the other read-only calls, this does not touch the navigator cache.
      return this.SchedulerInvoke<DistributeProcessContext>(schedulerId, (scheduler, port) =>
      {
        return DistributeProcessInterface.DistributeProcessAdmin.GetDPSContext(scheduler, port);
      });
    }
  }
}
