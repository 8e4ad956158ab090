/*
 * Renders a checkbox list of repository fields the current user may write, for choosing
 * supplemental fields. The repository name and two JSON integer arrays of field IDs come from the
 * query string. Template fields appear checked and disabled, and supplemental ones appear checked.
 * Candidates come from the session's field metadata and rights. The two ID arrays are kept in
 * ViewState together with bracketed string forms, which TemplateFields_JS and
 * SupplementalFields_JS return.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;

using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using System.Web.Script.Serialization;

namespace Obnevio.WebAccess.Dialogs
{
  public class SupplementalFieldsSelection : DialogPage
  {
    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.WebControls.Panel supplementalFieldSelection;

    /// <summary>
    /// Shared name of every checkbox and prefix of each element ID.
    /// </summary>
    protected string SelectionGroup = "FieldSelect";

    protected override void OnLoad(EventArgs e)
    {
      OKFunc = "OKClick";
      ShowButtons = true;
      ShowCancel = true;
      base.OnLoad(e);
      // The list is built only on the first request.
      if (!this.Page.IsPostBack)
        this.buildTable();
    }

    protected void buildTable()
    {
      JavaScriptSerializer jss = new JavaScriptSerializer();
      string repoName = Request.QueryString["r"];
      // Strips one pair of enclosing quotes, so "\"Main\"" becomes Main; an unquoted name passes
      // through unchanged.
      if (repoName.StartsWith("\"") && repoName.EndsWith("\"")) {
        repoName = repoName.Substring(1, repoName.Length - 2);
      }
      SupplementalFieldInfo[] allFields = GetAllFieldDefinitions(repoName);
      // tfid and sfid are expected as JSON arrays such as [3,12].
      int[] templateFieldIds = jss.Deserialize<int[]>(Request.QueryString["tfid"]);
      int[] supplementalFieldIds = jss.Deserialize<int[]>(Request.QueryString["sfid"]);
      // The arrays must be sorted for the Array.BinarySearch lookups in the loop below.
      Array.Sort<int>(templateFieldIds);
      Array.Sort<int>(supplementalFieldIds);
      
      // Assigning these properties also writes the bracketed strings to ViewState.
      TemplateFields = templateFieldIds;
      SupplementalFields = supplementalFieldIds;

      StringBuilder sb = new StringBuilder();
      int numFields = allFields.Length;
      for (int i = 0; i < numFields; i++)
      {
        bool isChecked = false;
        bool isDisabled = false;
        SupplementalFieldInfo f = allFields[i];
        // Template membership is tested first, so an ID in both arrays is checked and disabled.
        if (Array.BinarySearch<int>(templateFieldIds, f.ID) >= 0)
        {
          isChecked = true;
          isDisabled = true;
        }
        else if (Array.BinarySearch<int>(supplementalFieldIds, f.ID) >= 0)
        {
          isChecked = true;
        }

        // For ID 12 this gives the element ID "FieldSelect_12", and the label's for attribute
        // points back at it. Names and type names are HTML-encoded; the numeric ID needs no
        // encoding.
        string id = SelectionGroup + "_" + f.ID;
        sb.AppendFormat("<input type=\"checkbox\" name=\"{0}\" id=\"{1}\" value=\"{2}\" {3} {4} />",
                        SelectionGroup,
                        id,
                        f.ID,
                        (isChecked) ? "checked" : "",
                        (isDisabled) ? "disabled" : "");

        sb.AppendFormat("<label for=\"{0}\">{1}</label> - {2}<br />",
                        id,
                        Server.HtmlEncode(f.Name),
                        Server.HtmlEncode(f.Type));
      }

      LiteralControl selection = new LiteralControl(sb.ToString());
      this.supplementalFieldSelection.Controls.Add(selection);
    }

    protected SupplementalFieldInfo[] GetAllFieldDefinitions(string repoName)
    {
      Dictionary<int, string> FieldTypeNames = new Dictionary<int, string>();
      // Maps each Field_Type value to the localized string looked up by its enum name, for the
      // type column.
      Array fieldValues = Enum.GetValues(typeof(Field_Type));
      foreach (Field_Type fieldType in fieldValues)
      {
        FieldTypeNames[(int)fieldType] = Resources.StringTable.GetString(fieldType.ToString());
      }

      WebAccessSession waSession = WebAccessSession.GetSessionObject();      
      LFDatabase repo = waSession.ConnectionManager.GetRepositoryByName(repoName);
      
      List<SupplementalFieldInfo> candidateFields = new List<SupplementalFieldInfo>();
      List<WAFieldInfo> allWaFields = waSession.GetAllWAFieldInfosLFQL(repo);
      // Rights for all field IDs are fetched in one call and keyed by the ID as a string, hence
      // f.ID.ToString() below.
      Dictionary<string, WAFieldRights> allFieldRights = waSession.GetWAFieldRightsLFQL(repo, allWaFields.Select(i => i.ID).ToArray<int>());
      WAFieldRights fieldRights = null;
      foreach (WAFieldInfo f in allWaFields)
      {
        fieldRights = null;
        // Link fields of both kinds are never offered.
        if (f.Type == Field_Type.WAVLink || f.Type == Field_Type.WALLink)
        {
          continue;
        }
        // A field with a rights entry needs CanWriteOnce; any other field is loaded as a template
        // field and needs the Write right.
        if (allFieldRights.TryGetValue(f.ID.ToString(), out fieldRights) && fieldRights != null)
        {
          // Obnevio Web Access Field
          if (fieldRights.CanWriteOnce)
          {
            candidateFields.Add(new SupplementalFieldInfo(f, FieldTypeNames));
          }
        }
        else
        {
          // Template Field (default for all LSA fields)
          LFTemplateField tf = waSession.RetrieveTemplateField(repo, f.ID);
          if (tf.EffectiveRights.get_HasRight(Access_Right.Write))
          {
            candidateFields.Add(new SupplementalFieldInfo(tf, FieldTypeNames));
          }
        }
      }
      return candidateFields.ToArray();
    }

    /// <summary>
    /// Display row for one candidate field; Type holds the localized type name, not the enum value.
    /// </summary>
    protected class SupplementalFieldInfo
    {
      public int ID;
      public string Name;
      public string Type;

      public SupplementalFieldInfo(LFTemplateField field, Dictionary<int, String> FieldTypeNames)
      {
        this.ID = field.ID;
        this.Name = field.Name;
        this.Type = FieldTypeNames[(int)field.Type];
      }

      public SupplementalFieldInfo(WAFieldInfo field, Dictionary<int, String> FieldTypeNames)
      {
        this.ID = field.ID;
        this.Name = field.Name;
        this.Type = FieldTypeNames[(int)field.Type];
      }
    }

    /// <summary>
    /// For example, the setter stores [3,7,12] as the string "[3,7,12]" in TemplateFields_JS, and
    /// stores "[]" for null or empty input. The getter returns whatever ViewState holds, which is
    /// null if never set.
    /// </summary>
    protected int[] TemplateFields
    {
      get { return (int[])ViewState["TemplateFields"]; }
      set
      {
        ViewState["TemplateFields"] = value;
        int[] fields = value;
        if (fields == null || fields.Length == 0)
        {
          ViewState["TemplateFields_JS"] = "[]";
          return;
        }
        string tmp = "["; tmp += fields[0];
        for (int i = 1; i < fields.Length; i++)
        {
          tmp += "," + fields[i];
        }
        tmp += "]";
        ViewState["TemplateFields_JS"] = tmp;
      }
    }

    /// <summary>
    /// Same encoding as TemplateFields, under the SupplementalFields keys.
    /// </summary>
    protected int[] SupplementalFields
    {
      get { return (int[])ViewState["SupplementalFields"]; }
      set
      {
        ViewState["SupplementalFields"] = value;
        int[] fields = value;
        if (fields == null || fields.Length == 0)
        {
          ViewState["SupplementalFields_JS"] = "[]";
          return;
        }
        string tmp = "["; tmp += fields[0];
        for(int i=1; i<fields.Length; i++) {
          tmp += "," + fields[i];
        }
        tmp += "]";
        ViewState["SupplementalFields_JS"] = tmp;
      }
    }

    /// <summary>
    /// Read-only views of the strings the setters stored; null until a setter has run.
    /// </summary>
    public string TemplateFields_JS
    {
      get { return (string)ViewState["TemplateFields_JS"]; }
    }

    public string SupplementalFields_JS
    {
      get { return (string)ViewState["SupplementalFields_JS"]; }
    }
  }
}
