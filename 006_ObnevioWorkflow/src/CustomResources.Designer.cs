namespace Obnevio.Workflow
{
  using System;
  using System.ComponentModel;
  using System.Resources;
  using System.Globalization;
  using System.Workflow.Activities;

  using Obnevio.Workflow.Activities;

  /// <summary>
  /// Provides access to the localized resources of this assembly.
  /// </summary>
  internal sealed class SR
  {
    /// <summary>
    /// The name of the entry information element.
    /// </summary>
    internal const string EntryInformationElement = "EntryInformation";

    /// <summary>
    /// The name of the entry id element.
    /// </summary>
    internal const string EntryIdElement = "EntryId";

    /// <summary>
    /// The name of the entry full path element.
    /// </summary>
    internal const string EntryFullPathElement = "EntryFullPath";

    /// <summary>
    /// The name of the entry server element.
    /// </summary>
    internal const string EntryServerElement = "EntryServer";

    /// <summary>
    /// The name of the entry repository element.
    /// </summary>
    internal const string EntryRepositoryElement = "EntryRepository";

    /// <summary>
    /// The name of the entry guid element.
    /// </summary>
    internal const string EntryGuidElement = "EntryGuid";

    internal const string PathSeparator = @"\";
    internal const char PathSeparatorChar = '\\';
    internal const string ActivityTokenFormat = "{0}_{1}";
    internal const string Starting = "Starting";

    private static SR instance;
    private System.Resources.ResourceManager resources;

    /// <devdoc>
    /// We do not want anybody to create this class.
    /// </devdoc>
    private SR()
    {
      resources = new System.Resources.ResourceManager(resourceClass, this.GetType().Assembly);
    }

    private string resourceClass = typeof(SR).Namespace + ".Resources";
    private static SR Instance
    {
      get
      {
        if (instance == null)
          instance = new SR();
        return instance;
      }
    }

    /// <summary>
    /// Gets the static resources that are associated with this activity.
    /// </summary>	
    public static System.Resources.ResourceManager Resources
    {
      get
      {
        return Instance.resources;
      }
    }

    public static object GetObject(string name)
    {
      if (Instance == null)
        return null;
      return Instance.resources.GetObject(name);
    }

    public static string GetString(string name)
    {
      if (Instance == null)
        return null;
      return Instance.resources.GetString(name);
    }

    public static string GetString(string name, CultureInfo cultureInfo)
    {
      if (Instance == null)
        return null;
      return Instance.resources.GetString(name, cultureInfo);
    }
  }

  /// <summary>
  /// SRDisplayName class takes a string token as an argument	
  /// The corresponding localized string for this token is looked up in the	
  /// SR class. Note that we are looking up based on a token, so renaming this	
  /// class will not affect the retrieval of localized strings.	
  /// </summary>	
  [AttributeUsage(AttributeTargets.All)]
  internal sealed class SRDisplayNameAttribute : DisplayNameAttribute
  {
    private bool replaced = false;

    public SRDisplayNameAttribute(string stringId) : base(stringId) { }

    public override string DisplayName
    {
      get
      {
        if (!replaced)
        {
          DisplayNameValue = SR.GetString(base.DisplayName);
          replaced = true;
        }
        return base.DisplayName;
      }
    }
  }

  /// <summary>
  /// SRDescription class takes a string token as an argument and looks up	
  /// the corresponding localized string in the SR class.	
  /// </summary>	
  [AttributeUsage(AttributeTargets.All)]
  internal sealed class SRDescriptionAttribute : DescriptionAttribute
  {
    private bool replaced = false;

    public SRDescriptionAttribute(string stringId) : base(stringId) { }
    public override string Description
    {
      get
      {
        if (!replaced)
        {
          DescriptionValue = SR.GetString(base.Description);
          replaced = true;
        }
        return base.Description;
      }
    }
  }

  /// <summary>
  /// SRCategory class takes a string token as an argument and looks up	
  /// the corresponding localized string in the SR class.	
  /// </summary>	
  [AttributeUsage(AttributeTargets.All)]
  internal sealed class SRCategoryAttribute : CategoryAttribute
  {
    public SRCategoryAttribute(string stringId) : base(stringId) { }

    protected override string GetLocalizedString(string value)
    {
      return SR.GetString(value);
    }
  }

  /// <summary>
  /// SRManagedTokenAttribute class takes a string token and type as input.
  /// The corresponding localized string is resolved from the resx files.
  /// </summary>
  internal sealed class SRManagedTokenAttribute : ManagedTokenAttribute
  {
    /// <summary>
    /// Initializes a new instance of the SRManagedTokenAttribute class.
    /// </summary>
    /// <param name="tokenName">The name of the token.</param>
    /// <param name="typeName">The full name of the managed type.</param>
    /// <param name="appendActivityName">
    /// True if the activity name should be appended to the value of <see cref="TokenName"/> when
    /// resolving the token value, otherwise false.
    /// </param>
    public SRManagedTokenAttribute(string tokenName, string typeName, bool appendActivityName) : base(tokenName, typeName, appendActivityName) { }

    /// <summary>
    /// Initializes a new instance of the SRManagedTokenAttribute class.
    /// </summary>
    /// <param name="tokenName">The name of the token.</param>
    /// <param name="type">The type the will be "bindable".</param>
    /// <param name="appendActivityName">
    /// True if the activity name should be appended to the value of <see cref="TokenName"/> when
    /// resolving the token value, otherwise false.
    /// </param>
    public SRManagedTokenAttribute(string tokenName, Type type, bool appendActivityName) : base(tokenName, type.FullName, appendActivityName) { }

    /// <summary>
    /// Resolve the string from the base attribute to a localized string.
    /// </summary>
    /// <param name="value">The string to localize.</param>
    /// <param name="cultureInfo">The culture information for the localized value.</param>
    /// <returns>The localized representation of the string value.</returns>
    protected override string LocalizeString(string value, CultureInfo cultureInfo)
    {
      if (!string.IsNullOrEmpty(value))
      {
        return SR.GetString(value, cultureInfo);
      }

      return base.LocalizeString(value, cultureInfo);
    }
  }

  /// <summary>
  /// SRPropertyTokenAttribute class takes a string token as input.
  /// The corresponding localized string is resolved from the resx files.
  /// </summary>
  internal sealed class SRPropertyTokenAttribute : PropertyTokenAttribute
  {
    /// <summary>
    /// Initializes a new instance of the SRPropertyTokenAttribute class.
    /// </summary>
    /// <param name="tokenName">The name of the token.</param>
    public SRPropertyTokenAttribute(string tokenName) : base(tokenName) { }

    /// <summary>
    /// Resolve the string from the base attribute to a localized string.
    /// </summary>
    /// <param name="value">The string to localize.</param>
    /// <param name="cultureInfo">The culture information for the localized value.</param>
    /// <returns>The localized representation of the string value.</returns>
    protected override string LocalizeString(string value, CultureInfo cultureInfo)
    {
      if (!string.IsNullOrEmpty(value))
      {
        return SR.GetString(value, cultureInfo);
      }
      return base.LocalizeString(value, cultureInfo);
    }
  }
}
