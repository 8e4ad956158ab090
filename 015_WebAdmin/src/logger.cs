/*
 * Writes diagnostic messages to the Windows event log and to System.Diagnostics.Trace, each sink
 * with its own severity threshold. Tracing always admits levels up to Informational. The event log
 * threshold is the number stored under the LogLevel key in web.config, read afresh on each check.
 * LogMessage, LogClientStats and LogException filter with CheckLogLevel, build text and hand it to
 * WriteLogEntry, which dispatches to both sinks. Event log writes skip a message whose text after
 * its first '|' matches one already written. Initialize must be called once to start the timer
 * that clears that memory.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Timers;
using System.Xml;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using Resources = WebAdminResources.Properties.Resources;

namespace WebAdmin
{
    public class Logger
    {
        /// <summary>
        /// Shared EventLog handle, created on first write by GetEventLog and reused afterwards.
        /// </summary>
        static System.Diagnostics.EventLog m_eventlog = null;
        public static void Initialize()
        {
            // Hooks the clearing handler to the static timer and starts it; with AutoReset the
            // handler runs every 300000 ms. Each extra call adds the handler again, and without
            // any call the remembered messages are never cleared.
            t.Elapsed += new System.Timers.ElapsedEventHandler(theout);
            t.AutoReset = true;
            t.Enabled = true;
        }

        public static LogLevel TraceLogLevel
        {
            get
            {
                // Fixed rather than configured: trace output admits every level at or below
                // Informational.
                return LogLevel.Informational;
            }
        }

        public static LogLevel EventLogLevel
        {
            get
            {
                // Reads web.config on every access. An absent key yields "0", and a value that is
                // not an integer makes Int32.Parse throw FormatException.
                String sLevel = GetLogLevel();
                return (LogLevel)Int32.Parse(sLevel);
            }
        }


        #region "Message Method"
        /// <summary>
        /// 300000 ms is five minutes, the window during which a repeated event log message is
        /// suppressed.
        /// </summary>
        static System.Timers.Timer t = new System.Timers.Timer(300000);
        /// <summary>
        /// Event log texts written since the last clear, each with the part up to its first '|' and
        /// the next character removed; checked and appended under m_lock.
        /// </summary>
        static List<string> MessageList = new List<string>();
        /// <summary>
        /// Serializes web.config writes, the duplicate check and EventLog creation.
        /// </summary>
        static object m_lock = new object();
        public static void theout(Object source, ElapsedEventArgs e)
        {
            // Forgets all remembered messages, so a repeat after this point is written again.
            MessageList.Clear();
        }
        #endregion

        // Writes the level to the web.config file
        public static void SetLogLevel(LogLevel level)
        {
            // check the configuration file to see if logging exists
            String xpath = @"/configuration/appSettings/add[@key='LogLevel']";
            try
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                // Keeps two callers from loading and saving web.config at once. Any error, such as
                // a null HttpContext.Current or an unwritable file, is swallowed by the catch
                // below.
                lock (m_lock)
                {
                    xmldoc.Load(HttpContext.Current.Server.MapPath("~/web.config"));

                    XmlNode node = xmldoc.SelectSingleNode(xpath);
                    // Only an existing LogLevel entry is changed; nothing is added when the key is
                    // absent. Saving web.config normally makes ASP.NET restart the application,
                    // which also empties the static message list.
                    if (node != null)
                    {
                        // Only if web admin value is present in config change value
                            node.Attributes["value"].InnerText = ((int)level).ToString();
                            xmldoc.Save(HttpContext.Current.Server.MapPath("~/web.config"));
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        // Reads the level from the web.config file
        public static String GetLogLevel()
        {
            String sLevel = "0";
            String xpath = @"/configuration/appSettings/add[@key='LogLevel']";
            
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            // Uses the application's physical path instead of HttpContext, so it also works
            // outside a request; load errors are not caught and reach the caller.
            xmldoc.Load(System.IO.Path.Combine(HttpRuntime.AppDomainAppPath, "web.config"));

            XmlNode node = xmldoc.SelectSingleNode(xpath);
            if (node != null)
            {
                sLevel = node.Attributes["value"].InnerText;
            }

            return sLevel;
        }

        public static void LogMessage(LogLevel messageLogLevel, string message, string server, string repository,
                                      string functionName, string user, string url)
        {
            // Returns early unless the level passes the trace threshold or the event log
            // threshold.
            if (!CheckLogLevel( messageLogLevel ) )
                return;

            String finalMessage = ConstructMessage( message, server, repository, functionName, user, url);

            WriteLogEntry(messageLogLevel, finalMessage);  
        }

        private static String ConstructMessage(String message, String server, String repository, String functionName, 
            String user, String url)
        {
            StringBuilder messageBuilder = new StringBuilder();

          
            HttpContext context = HttpContext.Current;

            DateTime timeStamp = DateTime.Now;
            String sessionId = "";
            if (context != null)
            {
                // Inside a request, the time stamp is the request's start time rather than now,
                // and the session id is added when session state exists.
                timeStamp = context.Timestamp;

                HttpSessionState session = context.Session;
                if (session != null)
                {
                    sessionId = session.SessionID;
                }

            }

            messageBuilder.AppendLine(String.Format(Resources.STR_LOG_SESSION, timeStamp, sessionId));    
            // Server, repository, user and function lines are added only for non-empty values.
            if (server != null && server.Length > 0)
                messageBuilder.AppendLine(String.Format(Resources.STR_LOG_SERVER, server));
            if (repository != null && repository.Length > 0)
                messageBuilder.AppendLine(String.Format(Resources.STR_LOG_REPOSITORY, repository));
            if (user != null && user.Length > 0)
                messageBuilder.AppendLine(String.Format(Resources.STR_LOG_USER, user));
            if (functionName != null && functionName.Length > 0)
                messageBuilder.AppendLine(String.Format(Resources.STR_LOG_FUNCTION, functionName));
            // Only a null URL skips this line; an empty URL still adds one.
            if (url != null)
                messageBuilder.AppendLine(String.Format(Resources.STR_LOG_URL, url));

            messageBuilder.AppendLine(String.Format(Resources.STR_LOG_MSG, message));


            string finalMessage = messageBuilder.ToString();

            return finalMessage;
        }

        public static void TraceMessage(LogLevel messageLogLevel, string tracer, string message)
        {
            if (!CheckLogLevel( messageLogLevel ) )
                return;

            // Only the empty string is replaced; a null tracer is passed through as the category.
            if (tracer == String.Empty)
                tracer = "Default";
            Trace.WriteLine(message, tracer);
        }

        public static void LogClientStats()
        {
            HttpContext context = HttpContext.Current;
            if (!CheckLogLevel(LogLevel.Important))
                return;

            StringBuilder logMessage = new StringBuilder();

            // Must run within a request that has session state, since context and its Session are
            // used directly.
            HttpSessionState session = context.Session; 
            HttpRequest request = context.Request;

            logMessage.AppendLine(String.Format(Resources.STR_LOG_CLIENT_INFORMATION, context.Timestamp, session.SessionID ));
            logMessage.AppendLine(String.Format(Resources.STR_LOG_BROWSER, request.UserAgent));
            logMessage.AppendLine(String.Format(Resources.STR_LOG_IP_ADDRESS, request.UserHostAddress));

            
            
            WriteLogEntry(LogLevel.Important, logMessage.ToString() ); 
        }

        public static void LogException(Exception ex)
        {
            if (!CheckLogLevel(LogLevel.Critical))
                return;

            DateTime timeStamp = DateTime.Now;
            HttpContext context = HttpContext.Current;
            String user = "";
            String currentUrl = "";
            if (context != null)
            {
                timeStamp = context.Timestamp;
                HttpSessionState session = context.Session;

                // Outside a request, user and URL stay empty; inside one, the URL is the referring
                // page, not the one being requested.
                if (context.User != null && context.User.Identity != null)
                {
                    user = context.User.Identity.Name;
                }
                HttpRequest request = context.Request;
                if (request != null && request.UrlReferrer != null)
                {
                    currentUrl = request.UrlReferrer.AbsoluteUri;
                }
            }


            StringBuilder logMessage = new StringBuilder();

            // The first line is the outer exception's message, or a resource fallback when ex is
            // null or its message is empty.
            logMessage.AppendLine(ex != null && !string.IsNullOrEmpty(ex.Message) ? ex.Message : Resources.STR_LOG_UNHANDLED_EXCEPTION);
            logMessage.AppendLine(String.Format(Resources.STR_LOG_EXCEPTION_TIME_USER, timeStamp, user));
            logMessage.AppendLine(String.Format(Resources.STR_LOG_EXCEPTION_URL, currentUrl));

            // build stack trace with all inner exceptions
            for (Exception innerException = ex; innerException != null; innerException = innerException.InnerException)
            {
                logMessage.AppendLine(String.Format(Resources.STR_LOG_MSG, innerException.Message));
                logMessage.AppendLine(String.Format(Resources.STR_LOG_STACK_TRACE, innerException.StackTrace));
            }



            WriteLogEntry(LogLevel.Critical, logMessage.ToString());
        }

        private static void WriteLogEntry(LogLevel messageLogLevel, string finalMessage)
        {
            // Event log branch; it runs only when the level is at or below the threshold, which is
            // read from web.config again here.
            if (messageLogLevel <= EventLogLevel)
            {
                try
                {
                    // Get rid of the time stamp 
                    int idx = finalMessage.IndexOf( '|' );
                    // Worked: for "T | rest" the '|' is at 2 and the text from index 4, "rest", is
                    // kept. With no '|', IndexOf gives -1 and the text from index 1 is kept. A '|'
                    // as the last character makes Substring throw, which the catch below absorbs.
                    string eventMessage = finalMessage.Substring( idx + 2 );

                    // Ignore all repeated events.  Since it is hard to determine identity based on message format, 
                    // this check is simply done by ignoring the time stamp 
                    lock (m_lock)
                    {
                        // Linear scan over the messages remembered since the last clear.
                        foreach (string s in MessageList)
                        {
                            if (eventMessage.Equals(s))
                                return;
                        }
                        EventLog log = GetEventLog();
                        // Critical maps to an Error entry; every other level is written as
                        // Information.
                        EventLogEntryType type = messageLogLevel == LogLevel.Critical ? EventLogEntryType.Error : EventLogEntryType.Information;
                        // The full text, time stamp included, goes to the log; only the shortened
                        // text is remembered for the duplicate check.
                        log.WriteEntry(finalMessage, type);

                        MessageList.Add(eventMessage);
                    }
                }
                catch (Exception e)
                {
                    // Any failure while writing, including one from registering the event source,
                    // is swallowed, and the trace branch below still runs.
                    string s = e.Message;
                }
            }

            // Independent of the event log branch, so one message can reach both sinks.
            if (messageLogLevel <= TraceLogLevel)
            {
                // Use the traceflags approach
                TraceMessage(messageLogLevel, "TestTractor", finalMessage);
            }

        }

        private static bool CheckLogLevel(LogLevel messageLogLevel)
        {
            LogLevel traceLogLevel = TraceLogLevel;
            LogLevel eventLogLevel = EventLogLevel;

            // True when either sink admits the level; a sink rejects it when its threshold is None
            // or the message level is higher. A message above Informational therefore passes only
            // if the web.config threshold is not None and is at least the message level.
            return ! ( ( traceLogLevel == LogLevel.None || messageLogLevel > traceLogLevel ) && 
                  ( eventLogLevel == LogLevel.None || messageLogLevel > eventLogLevel ) );
        }

        private static EventLog GetEventLog()
        {
            // The source is registered under the Application log on first use; exceptions from
            // these calls reach WriteLogEntry's catch.
            if (!EventLog.SourceExists("Repository Web Admin"))
            {
                EventLog.CreateEventSource("Repository Web Admin", "Application");
            }

            lock (m_lock)
            {
                // Created once and reused; the lock is re-entrant, so calling this while
                // WriteLogEntry holds m_lock does not block.
                if (m_eventlog == null)
                {
                    m_eventlog = new System.Diagnostics.EventLog();
                    m_eventlog.Source = "Repository Web Admin";
                }
            }

            return m_eventlog;
        }


    

    }
}
