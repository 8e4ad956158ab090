/*
 * Reads event-log entries from a chosen server under the caller's impersonated Windows identity
 * and pages them for a jqGrid, and builds and edits the list of servers a user can pick from.
 * GetEvents wraps the read in an impersonation context that it disposes before paging. GetServers
 * and ModifyAdditionServerList share the per-session profile, where the semicolon-separated list
 * of added servers is stored.
 */
using System;
using System.Linq;
using System.Web;
using WebAdmin;
using WebAdminShared.DataObjects;
using RepAccessInterface;
using Obnevio.RepositoryAccess;
using WebAdminResources;
using WebAdminUtil;
using LfAuthenticationLib;
using System.Security.Principal;
using DistributeProcessInterface;
using WebAdminQuickFieldsAgentInterface;

namespace WebAdmin.QuickRetrieval
{
    public class EventLogViewerService : QuickRetrievalType
    {
        public EventLogViewerService()
        {
        }

        /// <summary>
        /// Every method below reads Context or Context.Session, and in this class Context is only
        /// assigned here.
        /// </summary>
        public EventLogViewerService(HttpContext c)
        {
            this.Context = c;
        }

        public JqGrid<EventsLog> GetEvents(string server, JqRequestData reqData, DateTimeOffset startDate)
        {
            // The result may be null, which the finally block allows for by disposing only a
            // non-null context.
            ImpersonationContext imp = WindowsAuthentication.GetWindowsContextFromSerializedConnection(this.Context);
            EventsLog[] logs;
            try
            {
                // The request's locale date and time settings go to the handler along with the
                // session.
                LocalizationDateTimeSetting localeInfo = WebAdminCommon.GetLocalizationDateTimeSetting(this.Context);
                logs  = new EventLogViewerHandler(server, startDate).GetEventsLog(reqData, this.Context.Session, localeInfo);
            }
            finally
            {
                // Disposal happens only after the read, so the events are fetched under the
                // impersonated identity. An exception from the read still disposes the
                // context.
                if(imp != null)
                {
                    imp.Dispose();
                }
            }
            // Paging and sorting happen in memory over the whole fetched array, after
            // impersonation has ended.
            return new JqGridHandler().Process<EventsLog>(reqData, logs.ToList());
        }

        public EventLogServerList GetServers()
        {
            EventLogServerList list = new EventLogServerList();
            ProfileHelper helper = new SessionCache(Context.Session).GetProfileHelper();
            // Registered server names, scheduler names and agent names are joined and
            // deduplicated, with first occurrences kept in order. For example, a host listed both
            // as a server and as a scheduler appears once.
            list.DefaultList = helper.ServerList.Select((RegisteredServer lfs) => { return lfs.ServerName; }).Concat(helper.DistributeProcessList.Select((RegisteredDistributeProcess dps) => { return dps.Scheduler; })).Concat(helper.QuickFieldsAgentList.Select((RegisteredQuickFieldsAgent qfa) => { return qfa.Name; })).Distinct().ToArray();
            
            // The split keeps empty entries, so "a;;b" yields three items, one of them empty.
            list.AdditionList = new SessionCache(Context.Session).GetProfileHelper().AdditionServerList.Split(new char[] { ';' });

            return list;
        }

        public string ModifyAdditionServerList(string str)
        {
            string userAdress = "";
            // Lowercasing first lets "LocalHost" match too, but it also means the whole list is
            // saved in lowercase.
            str = str.ToLower();
            if (str.IndexOf("localhost") != -1)
            {
                // Every occurrence is replaced, including one inside a longer name. For example,
                // "localhost2" becomes the client address followed by "2".
                str = str.Replace("localhost", System.Web.HttpContext.Current.Request.UserHostAddress);
                userAdress = System.Web.HttpContext.Current.Request.UserHostAddress;
            }
            ProfileHelper helper = new SessionCache(Context.Session).GetProfileHelper();
            helper.AdditionServerList = str;
            helper.Save();
            // Returns an empty string when no localhost entry was found; otherwise it returns the
            // client address that replaced it.
            return userAdress;
        }

        public class EventLogServerList
        {
            public string[] DefaultList;
            public string[] AdditionList;
        }
    }


    
}
