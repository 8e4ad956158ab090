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

      private static string FormatUnit(int amount, string unit)
      {
        string format = CommonWorkflowStrings.ResourceManager.GetString("Duration_" + unit + (amount == 1 ? string.Empty : "s"), CommonWorkflowStrings.Culture);
        return string.Format(CultureInfo.CurrentCulture, format, amount);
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
