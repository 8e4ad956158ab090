/*
 * Fills the search-results display panel from user settings on first load: a highlight-colour
 * list, the context-line, shortcut and latest-version options, the context line length and the
 * full-text result limit. LoadInputs must run before LoadValues. It builds the seven preset colour
 * items and sets HAS_CUSTOM_IMAGECOLOR, and that flag decides whether LoadValues selects by stored
 * colour or by stored index. UserSettings has to be assigned before OnLoad.
 */
namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
  using System;
  using System.Data;
  using System.Web.UI;
  using System.Web.UI.WebControls;
  using System.Web.UI.HtmlControls;
  using Obnevio.WebAccess.Common.Util;
  using Obnevio.WebAccess.Common.UserSettings;

  public class SearchResultsDisplay : System.Web.UI.UserControl
  {
    /// <summary>
    /// Set by LoadInputs when the stored hit colour matches no preset at the stored index, and read
    /// by LoadValues in the same request.
    /// </summary>
    protected bool HAS_CUSTOM_IMAGECOLOR = false;
    private Obnevio.WebAccess.Common.UserSettings.UserSettings m_userSettings = null;
    protected System.Web.UI.HtmlControls.HtmlSelect ImageHighlightSelect;
    protected System.Web.UI.WebControls.CheckBox ContextLinesCheck;
    protected System.Web.UI.WebControls.Label ContextHitLengthLabel;
    protected System.Web.UI.WebControls.TextBox ContextHitLengthTB;
    protected System.Web.UI.WebControls.CheckBox ShortcutsCheck;
    protected System.Web.UI.WebControls.CheckBox LatestVersionsCheck;
    protected System.Web.UI.WebControls.CheckBox LimitTextSearchCheck;
    protected System.Web.UI.WebControls.TextBox FullTextSearchLimitTB;
    protected System.Web.UI.WebControls.Label ResultsLbl;
    protected System.Web.UI.WebControls.Label FullTextSearchLimitLabel;

    protected override void OnLoad(System.EventArgs e)
    {
      base.OnLoad(e);

      // Put user code to initialize the page here

      ContextLinesCheck.Text = Resources.StringTable.GetString("SHOW_CONTEXT_LINES");
      ShortcutsCheck.Text = Resources.StringTable.GetString("INCLUDE_SHORTCUTS_IN_SEARCH_RESULTS");
      LatestVersionsCheck.Text = Resources.StringTable.GetString("RETURN_ONLY_THE_LATEST_DOCUMENT_IN_A_LINK_GROUP");
      ContextHitLengthLabel.Text = Resources.StringTable.GetString("CHAR_PER_CONTEXT_LINE");
      LimitTextSearchCheck.Text = Resources.StringTable.GetString("LIMIT_TEXT_SEARCHES_TO");
      FullTextSearchLimitLabel.Text = Resources.StringTable.GetString("MAXIMUM_RESULTS");
      ResultsLbl.Text = Resources.StringTable.GetString("RESULTS_PROMPT");

      if (!this.Page.IsPostBack)
      {
        // Both calls run only on the first request, and in this order.
        LoadInputs();
        LoadValues();
      }
    }

    protected void LoadInputs()
    {
      // The seven presets sit at indexes 0 to 6, and the stored index points into this order, so 6
      // is light blue "99CCFF".
      ImageHighlightSelect.Items.Add(new ListItem(Resources.StringTable.GetString("YELLOW"), "FFFF00"));
      ImageHighlightSelect.Items.Add(new ListItem(Resources.StringTable.GetString("BLUE"), "000080"));
      ImageHighlightSelect.Items.Add(new ListItem(Resources.StringTable.GetString("GREEN"), "00FF00"));
      ImageHighlightSelect.Items.Add(new ListItem(Resources.StringTable.GetString("RED"), "FF0000"));
      ImageHighlightSelect.Items.Add(new ListItem(Resources.StringTable.GetString("MAGENTA"), "FF00FF"));
      ImageHighlightSelect.Items.Add(new ListItem(Resources.StringTable.GetString("BLACK"), "000000"));
      ImageHighlightSelect.Items.Add(new ListItem(Resources.StringTable.GetString("LIGHT_BLUE"), "99CCFF"));

      string hitColorIndexStr = m_userSettings["[SETTINGS]ImageSearchHitColorIndex"];

      int hitIndex = 6; // Default index, light blue.

      // A value that fails to parse makes TryParse write 0, which selects yellow instead of
      // keeping the default of 6.
      if (hitColorIndexStr != null)
        Int32.TryParse(hitColorIndexStr, out hitIndex);

      string highlightHitColorStr = m_userSettings["[SETTINGS]ImageSearchHitColor"];
      string highlightHexString = null;
      if (highlightHitColorStr != null)
        highlightHexString = Obnevio.WebAccess.Common.Util.AnnotationUtil.GetHexString(highlightHitColorStr);

      // A stored colour counts as custom when its hex differs from the preset at the stored index:
      // index 6 with "99CCFF" is not custom, while "123456" adds an "Other" item.
      if ((highlightHexString != null) && !(ImageHighlightSelect.Items[hitIndex].Value.Equals(highlightHexString)))
      {
        // No defaults match the color.  Add it as custom.
        if (ImageHighlightSelect.Items.FindByValue(highlightHexString) == null)  // It's not already added.
          ImageHighlightSelect.Items.Add(new ListItem("Other", highlightHexString));

        HAS_CUSTOM_IMAGECOLOR = true;
      }
    }

    protected void LoadValues()
    {
      if (HAS_CUSTOM_IMAGECOLOR)
      {
        string customHitColor = Obnevio.WebAccess.Common.Util.AnnotationUtil.GetHexString(m_userSettings["[SETTINGS]ImageSearchHitColor"]);
        // Selection is by value, so it lands on the matching preset or on the "Other" item added
        // in LoadInputs.
        ImageHighlightSelect.Value = customHitColor;
      }
      else
      {
        string hitColorIndexStr = m_userSettings["[SETTINGS]ImageSearchHitColorIndex"];

        int hitIndex = 6; // Default index, light blue.

        if (hitColorIndexStr != null)
          Int32.TryParse(hitColorIndexStr, out hitIndex);

        // Same parse as in LoadInputs, so both methods agree on the index.
        ImageHighlightSelect.SelectedIndex = hitIndex;
      }

      string dcontext = m_userSettings["[SETTINGS]DisplayContextLines"];
      // Context lines default to on, and only exact "No" turns them off; the shortcut and
      // latest-version options below default to off, and only exact "Yes" turns them on.
      if (string.Equals(dcontext, "No"))
        ContextLinesCheck.Checked = false;
      else
        ContextLinesCheck.Checked = true;

      string includeShortcuts = m_userSettings["[SEARCH]IncludeShortcuts"];
      if (string.Equals(includeShortcuts, "Yes"))
        ShortcutsCheck.Checked = true;
      else
        ShortcutsCheck.Checked = false;
      string retainLatestVersionsOnly = m_userSettings["[SEARCH]LatestVersionsSearch"];
      if (string.Equals(retainLatestVersionsOnly, "Yes"))
        LatestVersionsCheck.Checked = true;
      else
        LatestVersionsCheck.Checked = false;


      int maxChars = 80;
      if (!string.IsNullOrEmpty(m_userSettings["[SEARCH]ContextHitLength"]))
        if (!Int32.TryParse(m_userSettings["[SEARCH]ContextHitLength"], out maxChars))
          maxChars = 80;
      ContextHitLengthTB.Text = maxChars.ToString();

      string limitSettingVal = m_userSettings["[SETTINGS]LimitSearchResults"];
      // Unlike the flags above, this one accepts "yes", "true" or "1" in any letter case.
      if (string.Equals(limitSettingVal, "yes", StringComparison.InvariantCultureIgnoreCase) ||
          string.Equals(limitSettingVal, "true", StringComparison.InvariantCultureIgnoreCase) ||
          string.Equals(limitSettingVal, "1", StringComparison.InvariantCultureIgnoreCase))
        LimitTextSearchCheck.Checked = true;
      else
        LimitTextSearchCheck.Checked = false;

      // The stored limit is shown as stored, without parsing; a missing or empty value shows 100.
      if (string.IsNullOrEmpty(m_userSettings["[SEARCH]FullTextSearchLimit"]))
        FullTextSearchLimitTB.Text = "100";
      else
        FullTextSearchLimitTB.Text = m_userSettings["[SEARCH]FullTextSearchLimit"];
    }

    public Obnevio.WebAccess.Common.UserSettings.UserSettings UserSettings
    {
      get { return m_userSettings; }
      set { m_userSettings = value; }
    }
  }
}
