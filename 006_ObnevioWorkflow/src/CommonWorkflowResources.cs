namespace Obnevio.Workflow
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Globalization;
  using System.Resources;
  using System.Xml;

  using Obnevio.Serialization;

  /// <summary>
  /// Strings shared by the workflow programs (resource "Obnevio.Workflow.CommonWorkflowStrings").
  /// </summary>
  public static class CommonWorkflowStrings
  {
    private static ResourceManager resourceMan;

    public static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager("Obnevio.Workflow.CommonWorkflowStrings", typeof(CommonWorkflowStrings).Assembly);
        }
        return resourceMan;
      }
    }

    public static CultureInfo Culture { get; set; }

    /// <summary>Looks up a localized string similar to Default authentication.</summary>
    public static string DefaultAuthentication { get { return ResourceManager.GetString("DefaultAuthentication", Culture); } }

    /// <summary>Looks up a localized string similar to New Connection Profile.</summary>
    public static string DefaultName_ConnectionProfile { get { return ResourceManager.GetString("DefaultName_ConnectionProfile", Culture); } }

    /// <summary>Looks up a localized string similar to Completed.</summary>
    public static string Status_Completed { get { return ResourceManager.GetString("Status_Completed", Culture); } }

    /// <summary>Looks up a localized string similar to Running.</summary>
    public static string Status_Running { get { return ResourceManager.GetString("Status_Running", Culture); } }

    /// <summary>Looks up a localized string similar to Terminated.</summary>
    public static string Status_Terminated { get { return ResourceManager.GetString("Status_Terminated", Culture); } }

    /// <summary>Looks up a localized string similar to Type.</summary>
    public static string Type { get { return ResourceManager.GetString("Type", Culture); } }

    /// <summary>Looks up a localized string similar to Unknown.</summary>
    public static string Unknown { get { return ResourceManager.GetString("Unknown", Culture); } }

    /// <summary>Looks up a localized string similar to ", ".</summary>
    public static string CommaSeperator { get { return ResourceManager.GetString("CommaSeperator", Culture); } }

    /// <summary>Looks up a localized string similar to Collapse.</summary>
    public static string Action_Collapse { get { return ResourceManager.GetString("Action_Collapse", Culture); } }

    /// <summary>Looks up a localized string similar to Disable.</summary>
    public static string Action_Disable { get { return ResourceManager.GetString("Action_Disable", Culture); } }

    /// <summary>Looks up a localized string similar to Enable.</summary>
    public static string Action_Enable { get { return ResourceManager.GetString("Action_Enable", Culture); } }

    /// <summary>Looks up a localized string similar to Expand.</summary>
    public static string Action_Expand { get { return ResourceManager.GetString("Action_Expand", Culture); } }

    /// <summary>Looks up a localized string similar to Activity.</summary>
    public static string Activity { get { return ResourceManager.GetString("Activity", Culture); } }

    /// <summary>Looks up a localized string similar to All.</summary>
    public static string All { get { return ResourceManager.GetString("All", Culture); } }

    /// <summary>Looks up a localized string similar to Attachment.</summary>
    public static string Attachment { get { return ResourceManager.GetString("Attachment", Culture); } }

    /// <summary>Looks up a localized string similar to Attachments.</summary>
    public static string Attachments { get { return ResourceManager.GetString("Attachments", Culture); } }

    /// <summary>Looks up a localized string similar to Blank.</summary>
    public static string Blank { get { return ResourceManager.GetString("Blank", Culture); } }

    /// <summary>Looks up a localized string similar to Business process resolution.</summary>
    public static string BusinessProcessResolution { get { return ResourceManager.GetString("BusinessProcessResolution", Culture); } }

    /// <summary>Looks up a localized string similar to Step.</summary>
    public static string BusinessProcess_Step { get { return ResourceManager.GetString("BusinessProcess_Step", Culture); } }

    /// <summary>Looks up a localized string similar to Cancel.</summary>
    public static string Cancel { get { return ResourceManager.GetString("Cancel", Culture); } }

    /// <summary>Looks up a localized string similar to Business Process.</summary>
    public static string CategoryBusinessProcess { get { return ResourceManager.GetString("CategoryBusinessProcess", Culture); } }

    /// <summary>Looks up a localized string similar to Close.</summary>
    public static string Close { get { return ResourceManager.GetString("Close", Culture); } }

    /// <summary>Looks up a localized string similar to Composite.</summary>
    public static string Composite { get { return ResourceManager.GetString("Composite", Culture); } }

    /// <summary>Looks up a localized string similar to Condition.</summary>
    public static string Condition { get { return ResourceManager.GetString("Condition", Culture); } }

    /// <summary>Looks up a localized string similar to Data Sources.</summary>
    public static string DataSources { get { return ResourceManager.GetString("DataSources", Culture); } }

    /// <summary>Looks up a localized string similar to Date.</summary>
    public static string Date { get { return ResourceManager.GetString("Date", Culture); } }

    /// <summary>Looks up a localized string similar to Distributed Processing Servers.</summary>
    public static string DistributedProcessingServers { get { return ResourceManager.GetString("DistributedProcessingServers", Culture); } }

    /// <summary>Looks up a localized string similar to Duration.</summary>
    public static string Duration { get { return ResourceManager.GetString("Duration", Culture); } }

    /// <summary>Looks up a localized string similar to {0}d.</summary>
    public static string Duration_Days2 { get { return ResourceManager.GetString("Duration_Days2", Culture); } }

    /// <summary>Looks up a localized string similar to {0}h.</summary>
    public static string Duration_Hours2 { get { return ResourceManager.GetString("Duration_Hours2", Culture); } }

    /// <summary>Looks up a localized string similar to {0}m.</summary>
    public static string Duration_Minutes2 { get { return ResourceManager.GetString("Duration_Minutes2", Culture); } }

    /// <summary>Looks up a localized string similar to {0}s.</summary>
    public static string Duration_Seconds2 { get { return ResourceManager.GetString("Duration_Seconds2", Culture); } }

    /// <summary>Looks up a localized string similar to Email.</summary>
    public static string Email { get { return ResourceManager.GetString("Email", Culture); } }

    /// <summary>Looks up a localized string similar to Email Servers.</summary>
    public static string EmailServers { get { return ResourceManager.GetString("EmailServers", Culture); } }

    /// <summary>Looks up a localized string similar to (empty).</summary>
    public static string EmptyValue { get { return ResourceManager.GetString("EmptyValue", Culture); } }

    /// <summary>Looks up a localized string similar to End time.</summary>
    public static string End_time { get { return ResourceManager.GetString("End_time", Culture); } }

    /// <summary>Looks up a localized string similar to Entry.</summary>
    public static string Entry { get { return ResourceManager.GetString("Entry", Culture); } }

    /// <summary>Looks up a localized string similar to Error.</summary>
    public static string Error { get { return ResourceManager.GetString("Error", Culture); } }

    /// <summary>Looks up a localized string similar to Errors.</summary>
    public static string Errors { get { return ResourceManager.GetString("Errors", Culture); } }

    /// <summary>Looks up a localized string similar to False.</summary>
    public static string False { get { return ResourceManager.GetString("False", Culture); } }

    /// <summary>Looks up a localized string similar to Folder Collections.</summary>
    public static string FolderCollections { get { return ResourceManager.GetString("FolderCollections", Culture); } }

    /// <summary>Looks up a localized string similar to Folder path.</summary>
    public static string Folder_path { get { return ResourceManager.GetString("Folder_path", Culture); } }

    /// <summary>Looks up a localized string similar to Every month.</summary>
    public static string Frequency_EveryMonth { get { return ResourceManager.GetString("Frequency_EveryMonth", Culture); } }

    /// <summary>Looks up a localized string similar to ID.</summary>
    public static string Id { get { return ResourceManager.GetString("Id", Culture); } }

    /// <summary>Looks up a localized string similar to Initiator.</summary>
    public static string Initiator { get { return ResourceManager.GetString("Initiator", Culture); } }

    /// <summary>Looks up a localized string similar to Input.</summary>
    public static string Input { get { return ResourceManager.GetString("Input", Culture); } }

    /// <summary>Looks up a localized string similar to Instructions.</summary>
    public static string Instructions { get { return ResourceManager.GetString("Instructions", Culture); } }

    /// <summary>Looks up a localized string similar to Last modified.</summary>
    public static string LastModifiedTime { get { return ResourceManager.GetString("LastModifiedTime", Culture); } }

    /// <summary>Looks up a localized string similar to Login required.</summary>
    public static string LoginRequired { get { return ResourceManager.GetString("LoginRequired", Culture); } }

    /// <summary>Looks up a localized string similar to Long running.</summary>
    public static string LongRunning { get { return ResourceManager.GetString("LongRunning", Culture); } }

    /// <summary>Looks up a localized string similar to Messages.</summary>
    public static string Messages { get { return ResourceManager.GetString("Messages", Culture); } }

    /// <summary>Looks up a localized string similar to No.</summary>
    public static string No { get { return ResourceManager.GetString("No", Culture); } }

    /// <summary>Looks up a localized string similar to Non-composite.</summary>
    public static string NonComposite { get { return ResourceManager.GetString("NonComposite", Culture); } }

    /// <summary>Looks up a localized string similar to None.</summary>
    public static string None { get { return ResourceManager.GetString("None", Culture); } }

    /// <summary>Looks up a localized string similar to Not applicable.</summary>
    public static string NotApplicable { get { return ResourceManager.GetString("NotApplicable", Culture); } }

    /// <summary>Looks up a localized string similar to Output.</summary>
    public static string Output { get { return ResourceManager.GetString("Output", Culture); } }

    /// <summary>Looks up a localized string similar to Parent workflow.</summary>
    public static string ParentWorkflow { get { return ResourceManager.GetString("ParentWorkflow", Culture); } }

    /// <summary>Looks up a localized string similar to Participant role.</summary>
    public static string ParticipantRole { get { return ResourceManager.GetString("ParticipantRole", Culture); } }

    /// <summary>Looks up a localized string similar to Percentage.</summary>
    public static string Percentage { get { return ResourceManager.GetString("Percentage", Culture); } }

    /// <summary>Looks up a localized string similar to Repository.</summary>
    public static string Repository { get { return ResourceManager.GetString("Repository", Culture); } }

    /// <summary>Looks up a localized string similar to Run workflow.</summary>
    public static string RunWorkflow { get { return ResourceManager.GetString("RunWorkflow", Culture); } }

    /// <summary>Looks up a localized string similar to Select an activity file.</summary>
    public static string SelectAnActivityFile { get { return ResourceManager.GetString("SelectAnActivityFile", Culture); } }

    /// <summary>Looks up a localized string similar to Server.</summary>
    public static string Server { get { return ResourceManager.GetString("Server", Culture); } }

    /// <summary>Looks up a localized string similar to Start time.</summary>
    public static string Start_time { get { return ResourceManager.GetString("Start_time", Culture); } }

    /// <summary>Looks up a localized string similar to Starting entry.</summary>
    public static string StartingEntry { get { return ResourceManager.GetString("StartingEntry", Culture); } }

    /// <summary>Looks up a localized string similar to Schedule.</summary>
    public static string StartingRule_Schedule { get { return ResourceManager.GetString("StartingRule_Schedule", Culture); } }

    /// <summary>Looks up a localized string similar to Status.</summary>
    public static string Status { get { return ResourceManager.GetString("Status", Culture); } }

    /// <summary>Looks up a localized string similar to Subject.</summary>
    public static string Subject { get { return ResourceManager.GetString("Subject", Culture); } }

    /// <summary>Looks up a localized string similar to The starting entry.</summary>
    public static string TheStartingEntry { get { return ResourceManager.GetString("TheStartingEntry", Culture); } }

    /// <summary>Looks up a localized string similar to Thumbprint.</summary>
    public static string Thumbprint { get { return ResourceManager.GetString("Thumbprint", Culture); } }

    /// <summary>Looks up a localized string similar to Time.</summary>
    public static string Time { get { return ResourceManager.GetString("Time", Culture); } }

    /// <summary>Looks up a localized string similar to True.</summary>
    public static string True { get { return ResourceManager.GetString("True", Culture); } }

    /// <summary>Looks up a localized string similar to Trustee.</summary>
    public static string Trustee { get { return ResourceManager.GetString("Trustee", Culture); } }

    /// <summary>Looks up a localized string similar to Trustee Directories.</summary>
    public static string TrusteeDirectories { get { return ResourceManager.GetString("TrusteeDirectories", Culture); } }

    /// <summary>Looks up a localized string similar to Warning.</summary>
    public static string Warning { get { return ResourceManager.GetString("Warning", Culture); } }

    /// <summary>Looks up a localized string similar to Warnings.</summary>
    public static string Warnings { get { return ResourceManager.GetString("Warnings", Culture); } }

    /// <summary>Looks up a localized string similar to Web Services.</summary>
    public static string WebServices { get { return ResourceManager.GetString("WebServices", Culture); } }

    /// <summary>Looks up a localized string similar to Windows authentication.</summary>
    public static string WindowsAuthentication { get { return ResourceManager.GetString("WindowsAuthentication", Culture); } }

    /// <summary>Looks up a localized string similar to The workflow has not been published..</summary>
    public static string WorkflowHasNotBeenPublished { get { return ResourceManager.GetString("WorkflowHasNotBeenPublished", Culture); } }

    /// <summary>Looks up a localized string similar to X.509 Certificates.</summary>
    public static string X509Certificates { get { return ResourceManager.GetString("X509Certificates", Culture); } }

    /// <summary>Looks up a localized string similar to Yes.</summary>
    public static string Yes { get { return ResourceManager.GetString("Yes", Culture); } }
  }

  /// <summary>
  /// Names of the tokens every workflow offers (resource "Obnevio.Workflow.CommonWorkflowTokens").
  /// </summary>
  public static class CommonWorkflowTokens
  {
    private static ResourceManager resourceMan;

    public static ResourceManager ResourceManager
    {
      get
      {
        if (resourceMan == null)
        {
          resourceMan = new ResourceManager("Obnevio.Workflow.CommonWorkflowTokens", typeof(CommonWorkflowTokens).Assembly);
        }
        return resourceMan;
      }
    }

    /// <summary>Looks up a localized string similar to InstanceURL.</summary>
    public static string InstanceURL { get { return ResourceManager.GetString("InstanceURL", CommonWorkflowStrings.Culture); } }

    /// <summary>Looks up a localized string similar to Business Process Tokens.</summary>
    public static string BusinessProcessTokenItems { get { return ResourceManager.GetString("BusinessProcessTokenItems", CommonWorkflowStrings.Culture); } }

    /// <summary>Looks up a localized resource of type System.Drawing.Icon.</summary>
    public static System.Drawing.Icon BusinessProcessTokens { get { return (System.Drawing.Icon)ResourceManager.GetObject("BusinessProcessTokens", CommonWorkflowStrings.Culture); } }

    /// <summary>Looks up a localized string similar to Global Tokens.</summary>
    public static string GlobalTokenItems { get { return ResourceManager.GetString("GlobalTokenItems", CommonWorkflowStrings.Culture); } }

    /// <summary>Looks up a localized resource of type System.Drawing.Icon.</summary>
    public static System.Drawing.Icon GlobalTokens { get { return (System.Drawing.Icon)ResourceManager.GetObject("GlobalTokens", CommonWorkflowStrings.Culture); } }

    /// <summary>Looks up a localized resource of type System.Drawing.Icon.</summary>
    public static System.Drawing.Icon InputParameterTokens { get { return (System.Drawing.Icon)ResourceManager.GetObject("InputParameterTokens", CommonWorkflowStrings.Culture); } }

    /// <summary>Looks up a localized string similar to Input Parameter Tokens.</summary>
    public static string InputParametersTokenItems { get { return ResourceManager.GetString("InputParametersTokenItems", CommonWorkflowStrings.Culture); } }

    /// <summary>Looks up a localized resource of type System.Drawing.Icon.</summary>
    public static System.Drawing.Icon OutputParameterTokens { get { return (System.Drawing.Icon)ResourceManager.GetObject("OutputParameterTokens", CommonWorkflowStrings.Culture); } }

    /// <summary>Looks up a localized string similar to Output Parameter Tokens.</summary>
    public static string OutputParametersTokenItems { get { return ResourceManager.GetString("OutputParametersTokenItems", CommonWorkflowStrings.Culture); } }
  }

  /// <summary>
  /// Conversions shared by the workflow programs that produce or read localized text.
  /// </summary>
  public static class CommonWorkflowSR
  {
    public static class Convert
    {
      /// <summary>
      /// Writes the time span as words, largest unit first, with at most maxParts units, for
      /// example "2 days, 3 hours". Units that are zero are left out unless includeZeroParts is
      /// set, and never before the first unit that is not zero.
      /// </summary>
      public static string ConvertTimeSpanToLongString(TimeSpan value, int maxParts, bool includeZeroParts)
      {
        TimeSpan span = value.Duration();
        int[] amounts = { span.Days, span.Hours, span.Minutes, span.Seconds };
        string[] units = { "Day", "Hour", "Minute", "Second" };
        List<string> parts = new List<string>();
        for (int i = 0; i < amounts.Length && parts.Count < maxParts; i++)
        {
          if (amounts[i] != 0 || (includeZeroParts && parts.Count > 0))
          {
            parts.Add(FormatUnit(amounts[i], units[i]));
          }
        }
        if (parts.Count == 0)
        {
          parts.Add(FormatUnit(0, "Second"));
        }
        string text = string.Join(CommonWorkflowStrings.CommaSeperator, parts);
        return value < TimeSpan.Zero ? "-" + text : text;
      }

      /// <summary>
      /// Like ConvertTimeSpanToLongString with the short unit forms, for example "2d, 3h".
      /// </summary>
      public static string ConvertTimeSpanToShortString(TimeSpan value, int maxParts, bool includeZeroParts)
      {
        TimeSpan span = value.Duration();
        int[] amounts = { span.Days, span.Hours, span.Minutes, span.Seconds };
        string[] units = { "Duration_Days2", "Duration_Hours2", "Duration_Minutes2", "Duration_Seconds2" };
        List<string> parts = new List<string>();
        for (int i = 0; i < amounts.Length && parts.Count < maxParts; i++)
        {
          if (amounts[i] != 0 || (includeZeroParts && parts.Count > 0))
          {
            parts.Add(string.Format(CultureInfo.CurrentCulture, CommonWorkflowStrings.ResourceManager.GetString(units[i], CommonWorkflowStrings.Culture), amounts[i]));
          }
        }
        if (parts.Count == 0)
        {
          parts.Add(string.Format(CultureInfo.CurrentCulture, CommonWorkflowStrings.ResourceManager.GetString(units[3], CommonWorkflowStrings.Culture), 0));
        }
        string text = string.Join(CommonWorkflowStrings.CommaSeperator, parts);
        return value < TimeSpan.Zero ? "-" + text : text;
      }

      /// <summary>
      /// The short date and the time with seconds, in the culture (the current one when null).
      /// </summary>
      public static string GetShortDateTimeStringWithSeconds(DateTime value, CultureInfo culture)
      {
        culture = culture ?? CultureInfo.CurrentCulture;
        return value.ToString(culture.DateTimeFormat.ShortDatePattern + " " + culture.DateTimeFormat.LongTimePattern, culture);
      }

      /// <summary>
      /// Makes text fit an XML attribute of a test script: markup characters escaped and line
      /// breaks replaced by the separator.
      /// </summary>
      public static string TranslateForTestXml(string text, string lineSeparator)
      {
        if (text == null)
        {
          return string.Empty;
        }
        text = System.Security.SecurityElement.Escape(text);
        return text.Replace("\r\n", lineSeparator).Replace("\n", lineSeparator).Replace("\r", lineSeparator);
      }

      private static string FormatUnit(int amount, string unit)
      {
        string format = CommonWorkflowStrings.ResourceManager.GetString("Duration_" + unit + (amount == 1 ? string.Empty : "s"), CommonWorkflowStrings.Culture);
        return string.Format(CultureInfo.CurrentCulture, format, amount);
      }
    }

    /// <summary>
    /// Texts of the common dialog buttons.
    /// </summary>
    public static class Buttons
    {
      public static string CancelButton { get { return CommonWorkflowStrings.ResourceManager.GetString("Button_Cancel", CommonWorkflowStrings.Culture); } }

      public static string CloseButton { get { return CommonWorkflowStrings.ResourceManager.GetString("Button_Close", CommonWorkflowStrings.Culture); } }
    }

    /// <summary>
    /// File dialog filters ("Description (*.ext)|*.ext").
    /// </summary>
    public static class Files
    {
      public static string TextFileFilter { get { return CommonWorkflowStrings.ResourceManager.GetString("FileFilter_Text", CommonWorkflowStrings.Culture); } }

      public static string PNGFileFilter { get { return CommonWorkflowStrings.ResourceManager.GetString("FileFilter_PNG", CommonWorkflowStrings.Culture); } }

      public static string JPGFileFilter { get { return CommonWorkflowStrings.ResourceManager.GetString("FileFilter_JPG", CommonWorkflowStrings.Culture); } }

      public static string BMPFileFilter { get { return CommonWorkflowStrings.ResourceManager.GetString("FileFilter_BMP", CommonWorkflowStrings.Culture); } }

      public static string JoinFileFilters(params string[] filters)
      {
        return string.Join("|", filters);
      }
    }

    /// <summary>
    /// Token names as the workflows write them.
    /// </summary>
    public static class Tokens
    {
      /// <summary>
      /// "Activity_Token", or the token name alone when the activity name is not prepended.
      /// </summary>
      public static string CreateActivityToken(string activityName, string tokenName, bool doNotPrependActivityName)
      {
        return (doNotPrependActivityName || string.IsNullOrEmpty(activityName)) ? tokenName : string.Format(CultureInfo.InvariantCulture, "{0}_{1}", activityName, tokenName);
      }
    }

    /// <summary>
    /// Which assemblies scripts of a workflow may reference on the server.
    /// </summary>
    public static class Applications
    {
      /// <summary>
      /// An assembly is allowed when it is listed (by full or simple name), when it is a
      /// repository (LFSO) assembly and those are allowed, when its public key token is one of
      /// the framework keys, or when it is in the global assembly cache and that is allowed.
      /// </summary>
      public static bool AssemblyIsAuthorized(string assemblyFullName, bool allowGeneralGac, bool allowLfso, string[] frameworkKeys, IList<string> allowedAssemblies, bool ignoreVersion)
      {
        System.Reflection.AssemblyName name;
        try
        {
          name = new System.Reflection.AssemblyName(assemblyFullName);
        }
        catch (Exception)
        {
          return false;
        }

        foreach (string allowed in allowedAssemblies ?? new string[0])
        {
          if (string.Equals(allowed, assemblyFullName, StringComparison.OrdinalIgnoreCase)
              || (ignoreVersion && string.Equals(allowed.Split(',')[0].Trim(), name.Name, StringComparison.OrdinalIgnoreCase)))
          {
            return true;
          }
        }

        if (allowLfso && name.Name.StartsWith("LFSO", StringComparison.OrdinalIgnoreCase))
        {
          return true;
        }

        byte[] token = name.GetPublicKeyToken();
        if (token != null && token.Length > 0)
        {
          string tokenText = BitConverter.ToString(token).Replace("-", string.Empty);
          foreach (string key in frameworkKeys ?? new string[0])
          {
            if (string.Equals(key.Trim(), tokenText, StringComparison.OrdinalIgnoreCase))
            {
              return true;
            }
          }

          if (allowGeneralGac)
          {
            try
            {
              return System.Reflection.Assembly.ReflectionOnlyLoad(assemblyFullName).GlobalAssemblyCache;
            }
            catch (Exception)
            {
              return false;
            }
          }
        }
        return false;
      }
    }

    /// <summary>
    /// The parameter document exchanged with invoked workflows:
    /// &lt;Parameters&gt;&lt;Parameter Name="…" Multivalued="…"&gt;&lt;Values&gt;&lt;Value&gt;…&lt;/Value&gt;…
    /// </summary>
    public static class Specialized
    {
      /// <summary>
      /// Adds one Value element per value: each item of a list, or the single value; null adds none.
      /// </summary>
      public static void WriteStandardValuesXml(XmlElement valuesElement, object value)
      {
        IEnumerable items = (value is IEnumerable && !(value is string)) ? (IEnumerable)value : new object[] { value };
        foreach (object item in items)
        {
          if (item != null)
          {
            XmlUtility.AppendElement(valuesElement, "Value").InnerText = System.Convert.ToString(item, CultureInfo.InvariantCulture);
          }
        }
      }

      /// <summary>
      /// Reads each parameter's values by name: a list of strings for a multivalued parameter,
      /// else its first value (null when it has none).
      /// </summary>
      public static Dictionary<string, object> ParseParameterValues(string parameterXml, bool ignoreCase)
      {
        Dictionary<string, object> result = new Dictionary<string, object>(ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
        XmlDocument document = new XmlDocument();
        document.LoadXml(parameterXml);
        foreach (XmlElement parameter in document.DocumentElement.GetElementsByTagName("Parameter"))
        {
          List<object> values = new List<object>();
          XmlElement valuesElement = parameter["Values"];
          if (valuesElement != null)
          {
            foreach (XmlElement valueElement in valuesElement.GetElementsByTagName("Value"))
            {
              values.Add(valueElement.InnerText);
            }
          }
          bool multivalued = XmlUtility.GetAttributeAsBoolean(parameter, "Multivalued", false);
          result[parameter.GetAttribute("Name")] = multivalued ? values : (values.Count > 0 ? values[0] : null);
        }
        return result;
      }
    }
  }

  /// <summary>
  /// CommonWorkflowDisplayName takes a key of the common workflow strings and shows its localized text.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  public sealed class CommonWorkflowDisplayNameAttribute : DisplayNameAttribute
  {
    private bool replaced = false;

    public CommonWorkflowDisplayNameAttribute(string stringId) : base(stringId) { }

    public override string DisplayName
    {
      get
      {
        if (!replaced)
        {
          DisplayNameValue = CommonWorkflowStrings.ResourceManager.GetString(base.DisplayName, CommonWorkflowStrings.Culture) ?? base.DisplayName;
          replaced = true;
        }
        return base.DisplayName;
      }
    }
  }

  /// <summary>
  /// CommonWorkflowDescription takes a key of the common workflow strings and shows its localized text.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  public sealed class CommonWorkflowDescriptionAttribute : DescriptionAttribute
  {
    private bool replaced = false;

    public CommonWorkflowDescriptionAttribute(string stringId) : base(stringId) { }

    public override string Description
    {
      get
      {
        if (!replaced)
        {
          DescriptionValue = CommonWorkflowStrings.ResourceManager.GetString(base.Description, CommonWorkflowStrings.Culture) ?? base.Description;
          replaced = true;
        }
        return base.Description;
      }
    }
  }
}
