/*
 * Builds the search-preferences panel. On first load it reads the fuzzy-search, partial-match,
 * stemming, quick-search and keyword-default values from the user-settings store and fills the
 * controls. It also builds a collation drop-down from the repository's database options.
 * UserSettings and Database must both be assigned before OnLoad runs, because LoadValues reads
 * through both without null checks. The Prev* properties read the same stored fuzzy values
 * straight from the settings, not from the controls.
 */
namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
  using System;
  using System.Data;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;
  using Obnevio.WebAccess.Common.UserSettings;

  using LFSO91Lib;

  public class SearchOptions : System.Web.UI.UserControl
  {
    /// <summary>
    /// Classification that GetCollationFromString gives a rule string; only UNKNOWN is tested, to
    /// choose the fallback label text.
    /// </summary>
    private enum CollationRule
    {
      DEFAULT,
      CSAS,
      CIAS,
      CIAI,
      UNKNOWN
    }

    #region Controls
    protected System.Web.UI.WebControls.CheckBox UseFuzzyCheck;
    protected System.Web.UI.WebControls.RadioButton PercentageButton;
    protected System.Web.UI.HtmlControls.HtmlInputText PercentageInput;
    protected System.Web.UI.WebControls.RadioButton LettersButton;
    protected System.Web.UI.HtmlControls.HtmlInputText LettersInput;
    protected System.Web.UI.WebControls.CheckBox PartialMatchesCheck;
    protected System.Web.UI.WebControls.CheckBox EnableStemmingCheck;
    protected System.Web.UI.WebControls.CheckBox QuickSearchWithinFolderCheck;
    protected System.Web.UI.WebControls.DropDownList SearchCollationDD;
    protected System.Web.UI.HtmlControls.HtmlGenericControl DefaultKeywordMatchPromptLabel;
    protected System.Web.UI.HtmlControls.HtmlSelect DefaultKeywordMatch;
    protected System.Web.UI.HtmlControls.HtmlGenericControl DefaultKeywordMatchLabel;
    #endregion

    #region Members
    protected string hDirection;
    /// <summary>
    /// String forms "0", "1" and "2" of the stored [SEARCH]Option value: fuzzy off, fuzzy by letter
    /// count and fuzzy by percentage.
    /// </summary>
    protected string FUZZY_NONE = 0.ToString();
    protected string FUZZY_BYNUM = 1.ToString();
    protected string FUZZY_BYPER = 2.ToString();
    protected string defaultSelectionKeyword = null;
    private Obnevio.WebAccess.Common.UserSettings.UserSettings m_userSettings = null;
    private LFDatabase m_db = null;
    #endregion

    protected override void OnLoad(System.EventArgs e)
    {
      base.OnLoad(e);
      // Put user code to initialize the page here

      hDirection = (Resources.StringTable.GetString("_DIRECTION") == "rtl") ? "right" : "left";

      UseFuzzyCheck.Text = Resources.StringTable.GetString("USE_FUZZY_SEARCH");
      PercentageButton.Text = Resources.StringTable.GetString("PERCENTAGE_OF_WORD_PROMPT");
      LettersButton.Text = Resources.StringTable.GetString("NUMBER_OF_LETTERS_PROMPT");
      PartialMatchesCheck.Text = Resources.StringTable.GetString("FIND_PARTIAL_MATCHES");
      EnableStemmingCheck.Text = Resources.StringTable.GetString("ENABLE_STEMMING_MSG");
      QuickSearchWithinFolderCheck.Text = Resources.StringTable.GetString("QUICK_SEARCH_WITHIN_FOLDERS_MSG");

      DefaultKeywordMatchPromptLabel.InnerText = Resources.StringTable.GetString("SEARCH_DEFAULTS_KEYWORD_PROMPT");
      DefaultKeywordMatchLabel.InnerText = Resources.StringTable.GetString("SEARCH_DEFAULTS_KEYWORD");

      // The client handler name comes from this control's ClientID, so a control with ClientID
      // "opts" wires all three controls to opts_UpdateGraying(), which keeps several instances on
      // one page apart.
      string UpdateGrayingScript = this.ClientID + "_UpdateGraying()";
      UseFuzzyCheck.Attributes["onclick"] = UpdateGrayingScript;
      PercentageButton.Attributes["onclick"] = UpdateGrayingScript;
      LettersButton.Attributes["onclick"] = UpdateGrayingScript;

      // Values are filled only on the first request; on postback the controls keep what the user
      // posted instead of being reset from storage.
      if (!this.Page.IsPostBack)
        LoadValues();
    }

    protected void LoadValues()
    {
      // [SEARCH]Error holds the value for the selected fuzzy mode and [SEARCH]AltError the value
      // for the other mode, which is why the two inputs swap sources below.
      string SearchNum = m_userSettings["[SEARCH]Error"];
      string SearchPct = m_userSettings["[SEARCH]AltError"];
      string SearchOpt = m_userSettings["[SEARCH]Option"];

      // With no stored option, percentage mode is assumed and the fuzzy box ends up checked.
      if (SearchOpt == null)
        SearchOpt = FUZZY_BYPER;

      string SelectedSearchOpt = SearchOpt;

      // When fuzzy is off, [SEARCH]LastError remembers the mode last used so the radio buttons
      // still show it; for example, Option "0" with LastError "1" leaves the box unchecked but
      // Letters selected.
      if (SearchOpt.Equals(FUZZY_NONE))
      {
        UseFuzzyCheck.Checked = false;
        SelectedSearchOpt = m_userSettings["[SEARCH]LastError"];

        if (SelectedSearchOpt == null)
          SelectedSearchOpt = FUZZY_BYPER;
      }
      else
      {
        UseFuzzyCheck.Checked = true;
      }

      // In letter mode Error fills the letter box (default "1") and AltError fills the percentage
      // box (default "25"); percentage mode reverses the sources and keeps the same defaults.
      if (SelectedSearchOpt.Equals(FUZZY_BYNUM))
      {
        PercentageButton.Checked = false;
        PercentageInput.Value = (SearchPct == null) ? "25" : SearchPct;
        LettersButton.Checked = true;

        LettersInput.Value = (SearchNum == null) ? "1" : SearchNum;
      }
      else
      {
        LettersButton.Checked = false;
        LettersInput.Value = (SearchPct == null) ? "1" : SearchPct;
        PercentageButton.Checked = true;
        
        PercentageInput.Value = (SearchNum == null) ? "25" : SearchNum;
      }

      string searchPartialMatches = m_userSettings["[SETTINGS]SearchPartialMatches"];
      // Only the exact string "No" unchecks partial matching; a missing value or any other text
      // leaves it checked.
      if (string.Equals(searchPartialMatches, "No"))
        PartialMatchesCheck.Checked = false;
      else
        PartialMatchesCheck.Checked = true;

      string enableStemming = m_userSettings["[SETTINGS]EnableStemming"];
      // Stemming stays on unless the helper recognises the stored text as a no, false or zero
      // value.
      if (Obnevio.WebAccess.Common.StringUtil.IsNoFalseOrZero(enableStemming))
        EnableStemmingCheck.Checked = false;
      else
        EnableStemmingCheck.Checked = true;

      QuickSearchWithinFolderCheck.Checked = Obnevio.WebAccess.Common.StringUtil.IsYesTrueOrOne(m_userSettings["[SEARCH]QuickSearchWithinFolders"]);

      LFDatabaseOptions options = m_db.DatabaseOptions;

      string defaultCollation;
      // A non-empty search-specific collation overrides the database default. Upper-casing
      // afterwards lets the case-sensitive IndexOf tests match lower-case rules.
      string setCollation = options.SearchCollationRule;
      if (string.IsNullOrEmpty(setCollation))
        defaultCollation = options.DefaultCollationRule;
      else
        defaultCollation = setCollation;
      defaultCollation = defaultCollation.ToUpper();

      string defaultCollationText;
      // Unless the rule is UNKNOWN, the label is built from substring tests: "CI,AS" gives case
      // insensitive and accent sensitive, and a rule with none of the markers also formats, as
      // insensitive on both.
      if (CollationRule.UNKNOWN == this.GetCollationFromString(defaultCollation))
        defaultCollationText = Resources.StringTable.GetString("DEFAULT_COLLATION_UNKNOWN");            
      else
        defaultCollationText = string.Format(Resources.StringTable.GetString("DEFAULT_COLLATION_FORMAT"), Resources.StringTable.GetString((defaultCollation.IndexOf("CS") == -1) ? "CASE_INSENSITIVE" : "CASE_SENSITIVE"), Resources.StringTable.GetString((defaultCollation.IndexOf("AS") == -1) ? "ACCENT_INSENSITIVE" : "ACCENT_SENSITIVE"));

      // The first item, with an empty value, stands for the repository default; the others carry
      // rule strings such as "CS,AS".
      SearchCollationDD.Items.Add(new ListItem(defaultCollationText, String.Empty));
      SearchCollationDD.Items.Add(new ListItem(string.Format(Resources.StringTable.GetString("COLLATION_FORMAT"), Resources.StringTable.GetString("CASE_SENSITIVE"), Resources.StringTable.GetString("ACCENT_SENSITIVE")), "CS,AS"));
      SearchCollationDD.Items.Add(new ListItem(string.Format(Resources.StringTable.GetString("COLLATION_FORMAT"), Resources.StringTable.GetString("CASE_INSENSITIVE"), Resources.StringTable.GetString("ACCENT_INSENSITIVE")), "CI,AI"));
      SearchCollationDD.Items.Add(new ListItem(string.Format(Resources.StringTable.GetString("COLLATION_FORMAT"), Resources.StringTable.GetString("CASE_INSENSITIVE"), Resources.StringTable.GetString("ACCENT_SENSITIVE")), "CI,AS"));

      // A stored rule must equal one of the item values to be selected; if the user has none, the
      // database's SearchCollationRule option is used.
      if (m_userSettings.Search_UseDefaultCollation)
      {
        SearchCollationDD.SelectedValue = String.Empty;
      }
      else
      {
        string rule = UserSettings.Search_CollationRule;
        if (string.IsNullOrEmpty(rule))
          rule = options.GetOptionByName("SearchCollationRule");
        SearchCollationDD.SelectedValue = rule;
      }

      // The keyword-requirement default is kept in a field here, not set on a control.
      this.defaultSelectionKeyword = this.UserSettings["[WEBACCESS]SearchDefaultKeywordRequirement"];
    }

    /// <summary>
    /// Returns the determined collation rule from a string
    /// </summary>
    /// <param name="rule"></param>
    /// <returns></returns>
    private CollationRule GetCollationFromString(string rule)
    {
      // The tests run in order, so the pairs are checked only after the no-marker case: "CI,AS"
      // fails the CS and AI tests and becomes CIAS, while "CS,AI" matches none of the pairs and
      // returns UNKNOWN.
      if (rule.IndexOf("CS") == -1 && rule.IndexOf("AS") == -1 && rule.IndexOf("CI") == -1 && rule.IndexOf("AI") == -1)
        return CollationRule.DEFAULT;
      else if (rule.IndexOf("CS") != -1 && rule.IndexOf("AS") != -1)
        return CollationRule.CSAS;
      else if (rule.IndexOf("AI") != -1 && rule.IndexOf("CI") != -1)
        return CollationRule.CIAI;
      else if (rule.IndexOf("CI") != -1 && rule.IndexOf("AS") != -1)
        return CollationRule.CIAS;
      else
        return CollationRule.UNKNOWN;
    }

    public Obnevio.WebAccess.Common.UserSettings.UserSettings UserSettings
    {
      get { return m_userSettings; }
      set { m_userSettings = value; }
    }

    public LFDatabase Database
    {
      get
      {
        return m_db;
      }
      set
      {
        m_db = value;
      }
    }

    /// <summary>
    /// Returns the stored option unless it is empty or "0" (fuzzy off); in that case it falls back
    /// to [SEARCH]LastError, which may itself be null.
    /// </summary>
    public string PrevOption
    {
      get
      {
        string searchOpt = m_userSettings["[SEARCH]Option"];
        if (string.IsNullOrEmpty(searchOpt) || string.Equals(searchOpt, FUZZY_NONE))
          searchOpt = m_userSettings["[SEARCH]LastError"];
        return searchOpt;
      }
    }

    /// <summary>
    /// This and PrevAltError return the raw stored values, null when absent, without the defaults
    /// LoadValues applies.
    /// </summary>
    public string PrevError
    {
      get
      {
        return m_userSettings["[SEARCH]Error"];
      }
    }

    public string PrevAltError
    {
      get
      {
        return m_userSettings["[SEARCH]AltError"];
      }
    }
  }
}
