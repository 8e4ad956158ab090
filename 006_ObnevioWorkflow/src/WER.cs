namespace Obnevio.Workflow
{
  using System;
  using System.Globalization;
  using System.Resources;

  /// <summary>
  /// Workflow error resources: the numbered error messages (resource "Obnevio.Workflow.WER") and the
  /// exceptions that carry them. A numbered message ends with its code as "[code-WF]", the form the
  /// error views search for; the exception's Data["ErrorCode"] holds the code.
  /// </summary>
  public static class WER
  {
    private static ResourceManager resourceMan;

    private static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager("Obnevio.Workflow.WER", typeof(WER).Assembly);
        }
        return resourceMan;
      }
    }

    /// <summary>
    /// Messages that take arguments, for <see cref="NewInvalidOperationException(string, object[])"/>.
    /// </summary>
    public static class Arguments
    {
      /// <summary>Looks up a localized string similar to The entry '{0}' is in the repository '{1}', not in the profile's repository '{2}'.</summary>
      public static string EntryIsNotOnProfileRepository { get { return GetString("EntryIsNotOnProfileRepository"); } }
    }

    /// <summary>Looks up a localized string similar to The entry could not be retrieved.</summary>
    public static string ResolveLocalizableString_Midway_BaseActivityLibrary_ActivityName_ActivityBase_RetrieveEntryFailure
    {
      get { return GetString("Midway_BaseActivityLibrary_ActivityName_ActivityBase_RetrieveEntryFailure"); }
    }

    /// <summary>Looks up a localized string similar to The starting entry information could not be retrieved.</summary>
    public static string ResolveLocalizableString_Midway_BaseActivityLibrary_ActivityName_ActivityBase_FailedGettingStartingEntryInfo
    {
      get { return GetString("Midway_BaseActivityLibrary_ActivityName_ActivityBase_FailedGettingStartingEntryInfo"); }
    }

    /// <summary>Looks up a localized string similar to The entry information is not valid.</summary>
    public static string ResolveLocalizableString_Midway_BaseActivityLibrary_ActivityName_ActivityBase_InvalidEntryInformation
    {
      get { return GetString("Midway_BaseActivityLibrary_ActivityName_ActivityBase_InvalidEntryInformation"); }
    }

    /// <summary>
    /// The message of the numbered error, with its arguments filled in.
    /// </summary>
    public static string FormatTrackingMessage(int code, params object[] args)
    {
      string text = GetString("Error" + code.ToString(CultureInfo.InvariantCulture));
      if (text == null)
      {
        throw new ArgumentOutOfRangeException("code", code, "No workflow error has this code.");
      }
      return string.Format(CultureInfo.CurrentCulture, text, args) + " [" + code.ToString(CultureInfo.InvariantCulture) + "-WF]";
    }

    /// <summary>
    /// Codes of the errors raised when activities are created, read and copied.
    /// </summary>
    public static class Code
    {
      public const int CannotCreateInstance = 301;
      public const int CannotCopyActivity = 302;
      public const int CannotReadActivityXml = 303;
    }

    /// <summary>
    /// Codes of the errors raised by activity proxies.
    /// </summary>
    public static class ErrorCode
    {
      public const int FailedToCopyActivity = 302;
      public const int MissingRequiredAttribute = 304;
    }

    /// <summary>
    /// Messages that take arguments, for the message overloads.
    /// </summary>
    public static class ObnevioWorkflowResStrings
    {
      /// <summary>Looks up a localized string similar to The script reference '{0}' is not allowed on this workflow server.</summary>
      public static string ScriptReferenceIllegal { get { return GetString("ScriptReferenceIllegal"); } }

      /// <summary>Looks up a localized string similar to The activity type '{0}' is not installed.</summary>
      public static string ActivityIsMissing { get { return GetString("ActivityIsMissing"); } }
    }

    /// <summary>
    /// The numbered error message, with its arguments and code.
    /// </summary>
    public static string FormatErrorMessage(int code, params object[] args)
    {
      return FormatTrackingMessage(code, args);
    }

    public static InvalidOperationException NewInvalidOperationException(int code, params object[] args)
    {
      return WithCode(new InvalidOperationException(FormatTrackingMessage(code, args)), code);
    }

    public static InvalidOperationException NewInvalidOperationException(int code, Exception innerException, params object[] args)
    {
      return WithCode(new InvalidOperationException(FormatTrackingMessage(code, args), innerException), code);
    }

    public static InvalidOperationException NewInvalidOperationException(string message, Exception innerException, params object[] args)
    {
      return new InvalidOperationException(args.Length > 0 ? string.Format(CultureInfo.CurrentCulture, message, args) : message, innerException);
    }

    public static Exception NewException(int code, params object[] args)
    {
      return WithCode(new Exception(FormatTrackingMessage(code, args)), code);
    }

    public static Exception NewException(int code, Exception innerException, params object[] args)
    {
      return WithCode(new Exception(FormatTrackingMessage(code, args), innerException), code);
    }

    /// <summary>
    /// The name is that of a message in the error resources, or the message itself.
    /// </summary>
    public static Exception NewException(string name, Exception innerException, params object[] args)
    {
      string text = GetString(name) ?? name;
      return new Exception(args.Length > 0 ? string.Format(CultureInfo.CurrentCulture, text, args) : text, innerException);
    }

    public static Exception NewException(string name, params object[] args)
    {
      return NewException(name, null, args);
    }

    public static ArgumentNullException NewArgumentNullException(string paramName)
    {
      return new ArgumentNullException(paramName);
    }

    public static NotSupportedException NewNotSupportedException()
    {
      return new NotSupportedException();
    }

    public static InvalidOperationException NewInvalidOperationException(string message, params object[] args)
    {
      return new InvalidOperationException(args.Length > 0 ? string.Format(CultureInfo.CurrentCulture, message, args) : message);
    }

    /// <summary>
    /// An error about the workflow service's data, such as a workflow file it cannot read.
    /// </summary>
    public static Exception NewObnevioWorkflowServiceException(int code, params object[] args)
    {
      return WithCode(new Exception(FormatTrackingMessage(code, args)), code);
    }

    public static ArgumentOutOfRangeException NewArgumentOutOfRangeException(string paramName, object actualValue)
    {
      return new ArgumentOutOfRangeException(paramName, actualValue, null);
    }

    public static NotImplementedException NewNotImplementedException()
    {
      return new NotImplementedException();
    }

    private static T WithCode<T>(T error, int code) where T : Exception
    {
      error.Data["ErrorCode"] = code;
      return error;
    }

    private static string GetString(string name)
    {
      return ResourceManager.GetString(name, CommonWorkflowStrings.Culture);
    }
  }
}
