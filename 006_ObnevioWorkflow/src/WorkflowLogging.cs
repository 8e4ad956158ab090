/*
 * Routes workflow messages and exceptions through the Enterprise Library: text goes to Logger
 * under one of the category names below, and exceptions go to ExceptionPolicy under a named
 * policy. Each entry point can also echo to the console. The static ConsoleMode flag governs
 * errors and plain messages, and ConsoleTrace and ConsoleTraceVerbose govern trace output.
 * Exceptions that LFSOException.IsLFSOException recognizes are wrapped in a new LFSOException
 * before handling. Two helpers shape the output: a Tracer bound to the SqlTrace category and an
 * XML exception formatter that caps the length of exception Data values.
 */
namespace Obnevio.Workflow
{
  using System;
  using System.Data.Common;
  using System.Xml;
  using System.Workflow.Runtime;
  using System.Workflow.Activities;
  using System.Reflection;
  using System.IO;

  using Microsoft.Practices.EnterpriseLibrary.Logging;
  using Microsoft.Practices.EnterpriseLibrary.ExceptionHandling;

  using Obnevio.Connection;

  /// <summary>
  /// Handles logging activities offered by the EntLib.
  /// </summary>
  public static class WfLog
  {
    /// <summary>
    /// Category names handed to Logger.Write; CategoryTrace is used by Trace and TraceVerbose, and
    /// CategorySqlTrace by TraceDatabase and SQLTracer.
    /// </summary>
    public const string CategoryGeneral = "General";
    public const string CategoryActivity = "Activity";
    public const string CategoryEvent = "Event";
    public const string CategorySqlTrace = "SqlTrace";
    public const string CategoryTrace = "Trace";
    public const string CategorySource = "SourceTrace";

    /// <summary>
    /// Priorities run from 0 to 4; the Log overloads that do not take a priority use
    /// PriorityNormal, and TraceVerbose uses PriorityLowest.
    /// </summary>
    public const int PriorityLowest = 0;
    public const int PriorityLow = 1;
    public const int PriorityNormal = 2;
    public const int PriorityHigh = 3;
    public const int PriorityHighest = 4;

    /// <summary>
    /// When set, errors and Log messages are also printed to the console, with errors shown in red.
    /// </summary>
    public static bool ConsoleMode
    {
      get;
      set;
    }

    /// <summary>
    /// When set, trace messages are echoed to the console in yellow; verbose ones additionally need
    /// ConsoleTraceVerbose.
    /// </summary>
    public static bool ConsoleTrace
    {
      get;
      set;
    }

    public static bool ConsoleTraceVerbose
    {
      get;
      set;
    }

    public static bool LoggingEnabled
    {
      get
      {
        return WfLog.loggingEnabledOverride;
      }
      set
      {
        WfLog.loggingEnabledOverride = value;
      }
    }

    /// <summary>
    /// True only when the local override is on and the Enterprise Library logger itself also
    /// reports logging as enabled.
    /// </summary>
    public static bool IsLoggingEnabled
    {
      get
      {
        return (WfLog.loggingEnabledOverride && Logger.IsLoggingEnabled());
      }
    }

    public static bool HandleException(Exception error)
    {
      // A null error returns false without reaching any policy.
      if (error == null)
      {
        return false;
      }

      // Recognized exceptions are wrapped and sent to the General policy directly, without the
      // console echo and outside the try below, so a failure inside the policy propagates on this
      // path.
      if (LFSOException.IsLFSOException(error))
      {
        return ExceptionPolicy.HandleException(new LFSOException(error), WfLog.CategoryGeneral);
      }

      WriteConsoleError(error);
      // Any failure while the policy runs is swallowed and reported as true, the same value the
      // policy returns when it recommends rethrowing.
      try
      {
        return ExceptionPolicy.HandleException(error, WfLog.CategoryGeneral);
      }
      catch
      {
        return true;
      }
    }

    public static bool HandleException(Exception error, bool cacheDatabaseException)
    {
      // Only DbException instances go to the cache, keyed by their ErrorCode as a string; when
      // AddException returns false, the policy is skipped and true is returned.
      if (cacheDatabaseException && error is DbException)
      {
        DbException dbe = (error as DbException);
        if (!WfLog.DatabaseExceptionCache.AddException(dbe.ErrorCode.ToString(), dbe))
        {
          return true;
        }
      }
      return WfLog.HandleException(error);
    }

    public static bool HandleException(Exception error, string policy)
    {
      if (LFSOException.IsLFSOException(error))
      {
        error = new LFSOException(error);
      }

      WriteConsoleError(error);
      return ExceptionPolicy.HandleException(error, policy);
    }

    public static bool HandleException(Exception error, string policy, bool cacheDatabaseException)
    {
      if (cacheDatabaseException && error is DbException)
      {
        DbException dbe = (error as DbException);
        if (!WfLog.DatabaseExceptionCache.AddException(dbe.ErrorCode.ToString(), dbe))
        {
          return true;
        }
      }
      return WfLog.HandleException(error, policy);
    }

    public static void HandleActivityError(Exception exception)
    {
      if (exception != null)
      {
        // An exception that is already an LFSOException is kept as is; others recognized by
        // IsLFSOException are wrapped, so the marker below is set on the wrapper.
        if (!(exception is LFSOException))
        {
          if (LFSOException.IsLFSOException(exception))
          {
            exception = new LFSOException(exception);
          }
        }

        try
        {
          // The marker is written only after the ActivityErrors policy returns, so a later call
          // with the same object is skipped. If the policy throws, the exception stays unmarked
          // and a later call tries again. A null exception is ignored entirely.
          if (!exception.Data.Contains(WfLog.AlreadyLoggedDataKey))
          {
            WriteConsoleError(exception);
            ExceptionPolicy.HandleException(exception, Policy.ActivityErrors);
            exception.Data[WfLog.AlreadyLoggedDataKey] = true;
          }
        }
        catch (Exception ex)
        {
          // Failures of the handling itself are never rethrown; they are only printed, and only in
          // console mode.
          if (WfLog.ConsoleMode)
          {
            Console.WriteLine(ex.ToString());
          }
        }
      }
    }

    /// <summary>
    /// Same flow as HandleActivityError, but routed to the ActivityWarnings policy; because the
    /// marker key is shared, an exception already handled as an error is skipped here, and the
    /// reverse also holds.
    /// </summary>
    public static void HandleActivityWarning(Exception exception)
    {
      if (exception != null)
      {
        if (!(exception is LFSOException))
        {
          if (LFSOException.IsLFSOException(exception))
          {
            exception = new LFSOException(exception);
          }
        }

        try
        {
          if (!exception.Data.Contains(WfLog.AlreadyLoggedDataKey))
          {
            WriteConsoleError(exception);
            ExceptionPolicy.HandleException(exception, Policy.ActivityWarnings);
            exception.Data[WfLog.AlreadyLoggedDataKey] = true;
          }
        }
        catch (Exception ex)
        {
          if (WfLog.ConsoleMode)
          {
            Console.WriteLine(ex.ToString());
          }
        }
      }
    }

    /// <summary>
    /// Log a general message.
    /// </summary>
    /// <param name="message">The message to log.</param>
    public static void Log(string message)
    {
      WfLog.WriteConsoleMessage(message);
      // Event id 100 and TraceEventType.Information are fixed for every call to this overload.
      Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(message, WfLog.CategoryGeneral, WfLog.PriorityNormal, 100, System.Diagnostics.TraceEventType.Information);
    }

    /// <summary>
    /// Logs events to the event log using the EntLib.
    /// </summary>
    /// <param name="message">The message to log.</param>
    public static void Log(string message, bool isEvent)
    {
      // isEvent only switches the category from General to Event; the priority and event id stay
      // the same.
      string category = isEvent ? WfLog.CategoryEvent : WfLog.CategoryGeneral;
      WfLog.WriteConsoleMessage(message);
      Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(message, category, WfLog.PriorityNormal, 100, System.Diagnostics.TraceEventType.Information);
    }

    /// <summary>
    /// Logs into any category of log file using the EntLib.
    /// </summary>
    /// <param name="message">The message to log.</param>
    /// <param name="category">The category to log the message to.</param>
    /// <param name="priority">The priority to log the message with.</param>
    /// <param name="eventId">The event ID to log the message with.</param>
    /// <param name="traceType">The trace type to log the message with.</param>
    public static void Log(string message, string category, int priority, int eventId, System.Diagnostics.TraceEventType traceType)
    {
      WfLog.WriteConsoleMessage(message);
      Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(message, category, priority, eventId, traceType);
    }

    /// <summary>
    /// Logs to the source trace file.
    /// </summary>
    /// <param name="source"></param>
    public static void TraceSource(string source)
    {
      // Uses the trace-style console echo, so it depends on ConsoleTrace rather than ConsoleMode.
      TraceConsoleMessage(source);
      Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(source, WfLog.CategorySource);
    }

    /// <summary>
    /// Logs exceptions to the general trace file using the EntLib.
    /// </summary>
    /// <param name="error">The exception to log.</param>
    public static void Trace(Exception error)
    {
      if (LFSOException.IsLFSOException(error))
      {
        error = new LFSOException(error);
      }

      WriteConsoleError(error);
      // Exceptions are written at normal priority as TraceEventType.Error under the Trace category
      // and are not passed to any exception policy.
      Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(error, WfLog.CategoryTrace, WfLog.PriorityNormal, 100, System.Diagnostics.TraceEventType.Error);
    }

    /// <summary>
    /// Logs a general string message to the general trace file using the EntLib.
    /// </summary>
    /// <param name="message">The message to log.</param>
    public static void Trace(string message)
    {
      WfLog.TraceConsoleMessage(message);
      Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(message, WfLog.CategoryTrace);
    }

    /// <summary>
    /// Log a general string message to the general trace file using a formatting structure.
    /// </summary>
    /// <param name="message">The format specifier.</param>
    /// <param name="args">The format arguments.</param>
    public static void Trace(string message, params object[] args)
    {
      try
      {
        // Formatting happens only when arguments are given: Trace("{0} items", 3) logs "3 items",
        // while with no arguments the text is logged verbatim, braces included. If formatting
        // fails, the error is echoed and the unformatted text is logged.
        if (args != null && args.Length > 0)
        {
          message = string.Format(message, args);
        }
      }
      catch(Exception ex)
      {
        WriteConsoleError(ex);
      }

      WfLog.TraceConsoleMessage(message);
      Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(message, WfLog.CategoryTrace);
    }

    /// <summary>
    /// Logs general string messages to the general trace file using the EntLib.
    /// </summary>
    /// <param name="message">The message to log.</param>
    public static string TraceVerbose(string message)
    {
      // Console output needs both ConsoleTrace and ConsoleTraceVerbose; the message is returned so
      // a caller can reuse the logged text.
      WfLog.TraceConsoleMessage(message, true);
      Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(message, WfLog.CategoryTrace, WfLog.PriorityLowest, 100, System.Diagnostics.TraceEventType.Verbose);
      return message;
    }

    /// <summary>
    /// Log a general string message to the general trace file using a formatting structure.
    /// </summary>
    /// <param name="message">The format specifier.</param>
    /// <param name="formatArgs">The format arguments.</param>
    public static string TraceVerbose(string message , params object[] formatArgs)
    {
      try
      {
        // Unlike Trace, an empty argument array still goes through String.Format. "{{x}}"
        // therefore becomes "{x}", while a placeholder with no matching argument fails and the raw
        // text is logged.
        if(null != formatArgs)
        {
         message = String.Format(message, formatArgs);
        }
      }
      catch (Exception ex)
      {
        WriteConsoleError(ex);
      }

      return TraceVerbose(message);
    }

    /// <summary>
    /// Logs messages to the activity trace file using EntLib.
    /// </summary>
    /// <param name="message">The message to log</param>
    public static void TraceActivity(string message)
    {
      WfLog.TraceConsoleMessage(message);
      Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(message, WfLog.CategoryActivity);
    }

    public static void TraceActivity(string message, params object[] args)
    {
      // The console gets the unformatted text while the log gets the formatted one, and a format
      // error here is not caught and reaches the caller.
      WfLog.TraceConsoleMessage(message);
      Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(string.Format(message, args), WfLog.CategoryActivity);
    }

    /// <summary>
    /// Logs start and end of queries.
    /// </summary>
    /// <param name="message"></param>
    public static void TraceDatabase(string message)
    {
      WfLog.TraceConsoleMessage(message);
      Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(message, WfLog.CategorySqlTrace);
    }

    public static void TraceDatabase(string message, params object[] args)
    {
      try
      {
        // Formatting is always attempted; a null or mismatched argument array is caught and
        // echoed, and the raw text is logged.
        message = string.Format(message, args);
      }
      catch (Exception ex)
      {
        WriteConsoleError(ex);
      }

      WfLog.TraceConsoleMessage(message);
      Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(message, WfLog.CategorySqlTrace);
    }

    /// <summary>
    /// Both this method and HandleExceptionDontCare use the "Dont Care" policy (Policy.DontCare).
    /// This one catches failures from the policy and returns true, while HandleExceptionDontCare
    /// lets them propagate.
    /// </summary>
    public static bool HandleExceptionNoEvent(Exception error)
    {
      if (LFSOException.IsLFSOException(error))
      {
        error = new LFSOException(error);
      }

      try
      {
        WriteConsoleError(error);
        return ExceptionPolicy.HandleException(error, "Dont Care");
      }
      catch (Exception ex)
      {
        WriteConsoleError(ex);
        return true;
      }
    }

    public static bool HandleExceptionDontCare(Exception error)
    {
      if (LFSOException.IsLFSOException(error))
      {
        error = new LFSOException(error);
      }

      WriteConsoleError(error);
      return ExceptionPolicy.HandleException(error, "Dont Care");
    }

    private static void WriteConsoleError(Exception ex)
    {
      if (WfLog.ConsoleMode)
      {
        // The previous foreground colour is restored so later console output is not left red.
        ConsoleColor oldColor = Console.ForegroundColor;
        Console.ForegroundColor = ConsoleColor.Red;
        Console.WriteLine(ex.ToString());
        Console.ForegroundColor = oldColor;
      }
    }

    private static void WriteConsoleMessage(string message)
    {
      if (WfLog.ConsoleMode)
      {
        Console.WriteLine(message);
      }
    }

    private static void TraceConsoleMessage(string message, bool verbose = false)
    {
      if (WfLog.ConsoleTrace)
      {
        // Non-verbose messages print whenever ConsoleTrace is set; verbose ones print only when
        // ConsoleTraceVerbose is set too.
        if (!verbose || WfLog.ConsoleTraceVerbose)
        {
          ConsoleColor oldColor = Console.ForegroundColor;
          Console.ForegroundColor = ConsoleColor.Yellow;
          Console.WriteLine(message);
          Console.ForegroundColor = oldColor;
        }
      }
    }

    /// <summary>
    /// Key placed in Exception.Data to mark an exception already handled by HandleActivityError or
    /// HandleActivityWarning.
    /// </summary>
    public static string AlreadyLoggedDataKey = "{F90DF519-DF73-415d-8C3B-DEC97F9AE29F}";
    private static bool loggingEnabledOverride = true;
    /// <summary>
    /// One instance shared by both caching HandleException overloads.
    /// </summary>
    private static ExceptionCache DatabaseExceptionCache = new ExceptionCache();
  }

  /// <summary>
  /// An Enterprise Library Tracer bound to the SqlTrace category, the same category TraceDatabase
  /// writes to.
  /// </summary>
  public class SQLTracer: Tracer
  {
    public SQLTracer()
      : base(WfLog.CategorySqlTrace)
    {
    }
  }

  public class XmlExceptionFormatter : Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.XmlExceptionFormatter
  {
    public XmlExceptionFormatter(XmlWriter xmlWriter, Exception exception, Guid handlingInstanceId)
      : base(xmlWriter, exception, handlingInstanceId)
    {
    }

    public XmlExceptionFormatter(TextWriter writer, Exception exception, Guid handlingInstanceId)
      : base(writer, exception, handlingInstanceId)
    {
    }

    protected override void WritePropertyInfo(PropertyInfo propertyInfo, object value)
    {
      // Only the Exception.Data dictionary gets custom output: each entry becomes a Property
      // element with a name attribute, and every other property is written by the base formatter.
      if (propertyInfo.Name == "Data" && propertyInfo.PropertyType.Name == "IDictionary")
      {
        System.Collections.IDictionary idictionary = value as System.Collections.IDictionary;
        if (idictionary != null)
        {
          foreach (string key in idictionary.Keys)
          {
            object item = idictionary[key];
            string stringValue = this.ConvertToString(item);
            // Values longer than 50000 characters are cut to their first 50000, so a
            // 60000-character value is written as 50000 characters; null values convert to an
            // empty string.
            if (stringValue.Length > 50000)
            {
              int SHORT_ONE = 50000;
              stringValue = stringValue.Substring(0, SHORT_ONE);
            }
            base.Writer.WriteStartElement("Property");
            base.Writer.WriteAttributeString("name", key);
            base.Writer.WriteString(stringValue);
            base.Writer.WriteEndElement();
          }
        }
      }
      else
      {
        base.WritePropertyInfo(propertyInfo, value);
      }
    }

    private string ConvertToString(object value)
    {
      return Convert.ToString(value);
    }
  }

  /// <summary>
  /// Names of policies used for exception handling.
  /// </summary>
  public struct Policy
  {
    /// <summary>
    /// Policy names handed to ExceptionPolicy.HandleException; they must match the policy names in
    /// the exception handling configuration.
    /// </summary>
    public const string DontCare = "Dont Care";
    public const string General = "General";
    public const string ActivityErrors = "ActivityErrors";
    public const string ActivityWarnings = "ActivityWarnings";
    public const string Communication = "Communication";
    public const string DatabasePolicy = "Database";
    public const string EmailPolicy = "Email";
    public const string RuntimeService = "Runtime";
    public const string UnhandledException = "Unhandled Exceptions";
    public const string Lfso = "Lfso";
  }
}
