namespace Obnevio.Workflow
{
  using System;
  using System.Data.Common;
  using System.Net;
  using System.Runtime.InteropServices;
  using System.Reflection;
  using System.Workflow.Activities;

  using Obnevio.Connection;

  /// <summary>
  /// Contain functions used during binding resolution.
  /// </summary>
  internal static class SpecialBindingFunction
  {
    /// <summary>
    /// Find a error code in an object.
    /// </summary>
    /// <param name="value">The object to look in for an error code.</param>
    /// <returns>An object representing an error code.</returns>
    /// <remarks>
    /// This function is used during binding resolution to search of a suitable value by which to do a
    /// coditional branch in a <see cref="Obnevio.Workflow.Activities.ExecuteTask"/>.
    /// </remarks>
    internal static object FindErrorCode(object value)
    {
      // Checks run in order and the first match wins, so an exception that is both an
      // ExternalException and carries an ErrorCode data entry reports the ExternalException code.
      try
      {
        // Check to see if it is an ExternalException.
        if (value is ExternalException)
        {
          return ((ExternalException)value).ErrorCode;
        }
        // Check to see if it is a Obnevio exception.
        else if (value is ObnevioException)
        {
          return ((ObnevioException)value).ErrorId;
        }
        // Check to see if it contains a Obnevio database exception.
        else if (value is LFSOException)
        {
          return ((LFSOException)value).ErrorCode;
        }
        // Check to see if it is a web exception.
        else if (value is WebException)
        {
          WebException ex = (WebException)value;

          // If the exception has an inner server IIS response, return the code
          if (ex.Response is HttpWebResponse)
          {
            HttpWebResponse httpResp = (HttpWebResponse)ex.Response;
            // Returns the numeric HTTP status, for example 404, rather than the enum name.
            return (int) httpResp.StatusCode;
          }
          else // otherwise return the status of the web exception item
            return Convert.ToString(ex.Status);
        }
        // Check to see if it is an exception with ErrorCode Property
        else if (value != null && value is Exception)
        {
          Exception exception = (Exception)value;
          // When Data has no ErrorCode entry, the reflection lookup below is still tried.
          if (exception.Data.Contains("ErrorCode"))
            return exception.Data["ErrorCode"];
        }

        // Check to see if it has an ErrorCode property.
        if (value != null)
        {
          Type type = value.GetType();
          // Lets any object exposing a public instance ErrorCode property supply its own code.
          PropertyInfo propInfo = type.GetProperty("ErrorCode", BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
          if (propInfo != null)
          {
            MethodInfo methodInfo = propInfo.GetGetMethod();
            if (methodInfo != null)
            {
              return methodInfo.Invoke(value, null);
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Any failure is traced with the inspected value attached, and the method falls through to
        // -1.
        ex.Data["Value"] = Convert.ToString(value);
        WfLog.Trace(ex);
      }

      // Default when no code is found, when the value is null, or when the lookup fails.
      return -1;
    }
  }
}
