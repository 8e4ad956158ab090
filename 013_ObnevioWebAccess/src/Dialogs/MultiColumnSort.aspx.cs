/*
 * Builds the data for a dialog that sorts a folder or search listing by several columns. OnLoad
 * reads the listing type from the query string and gathers display columns and current sort
 * columns, for a folder (type 0) or for a cached search (type 1). It then drops field columns
 * whose template field is a blob or cannot be looked up. The kept columns, the filtered sort
 * columns, per-column default flags and localized direction labels are serialized to JSON strings
 * that the read-only properties expose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Script.Serialization;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Search;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;

namespace Obnevio.WebAccess.Dialogs {
  public class MultiColumnSort : DialogPage {
    /// <summary>
    /// The JSON fields start as an empty array or null literal, so a type other than 0 or 1 leaves
    /// them as they are.
    /// </summary>
    string m_availableColumns = "[]";
    string m_directionOptions = "";
    string m_selectedColumns = "null";
    string m_defaultValueIndices = "null";
    string m_repository;
    int m_type;
    /// <summary>
    /// Stays -100 unless the folder case (type 0) reads an entry id from the query string.
    /// </summary>
    int m_id = -100;
    protected string EncodedColumns;
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    public string AvailableColumns { get { return m_availableColumns; } }
    public string DirectionOptions { get { return m_directionOptions; } }
    public string SelectedColumns { get { return m_selectedColumns; } }
    public string DefaultValueIndices { get { return m_defaultValueIndices; } }
    public string RepositoryName { get { return m_repository; } set { m_repository = value; } }
    public int Type { get { return m_type; } }
    public int EntryId { get { return m_id; } }

    protected override void OnLoad(EventArgs e) {
      // int.Parse throws if t is missing or not an integer; only 0 and 1 are handled below, and
      // any other value leaves columns and sortColumns null.
      m_type = int.Parse(Request.QueryString["t"]);
      m_repository = Request.QueryString["r"];
      var session = WebAccessSession.GetSessionObject(this.Session);
      var database = session.ConnectionManager.GetRepositoryByName(m_repository);
      var userSettings = session.ConnectionManager.GetUserSettings(database);
      List<Column> columns = null;
      List<SortColumn> sortColumns = null;

      List<String> encodedColumns = new List<String>();
      switch (m_type) {
        case 0: {
            m_id = int.Parse(Request.QueryString["i"]);
            var colListing = new DisplayColumnListing();
            LFSO91Lib.LFFolder folder = (LFSO91Lib.LFFolder)database.GetEntryByID(m_id);
            columns = colListing.GetFolderColumnListing(userSettings, folder);
            // Reads columns[0] directly, so an empty folder column listing would throw here.
            if (columns[0].SystemType == LFSO91Lib.Column_Type.szT_Volume ||
              columns[0].SystemType == LFSO91Lib.Column_Type.szT_Name) {
              //In the case we're opening the multi column sort dialog for a shortcut
              //replace Volume and Name columns with its display equivelent, display column 
              //As of Web Access 8.3, the listing of a shortcut is equivelent to the listing 
              //of folders and volumes, so we do not need to check that the passed entry id is a shortcut 
              //entry here.
              columns[0] = new Column(LFSO91Lib.Column_Type.szT_Name, 0);
            }
            var sortColListing = new DisplayListingSortColumns();
            // Folder sort columns are fetched separately from the display columns and are later
            // filtered only against removed field columns.
            sortColumns = sortColListing.GetFolderListingSortColumns(userSettings, session, folder);
            break;
          }
        case 1: {
            var colListing = new SearchColumnListing();
            columns = colListing.GetColumnListing(userSettings, session);
            var searchHandle = Request.QueryString["sh"];
            // The handle arrives HTML-encoded; decoding it and turning non-breaking spaces
            // (U+00A0) into ordinary spaces gives the form used for both search cache lookups.
            searchHandle = HttpUtility.HtmlDecode(searchHandle).Replace('\xA0', ' ');
            LFSearch search = session.SearchCache.GetSearch(searchHandle);
            SearchInfo search_info = session.SearchCache.GetSearchInfo(searchHandle);
            // Whether the search has any content hits or full-text hits decides below whether the
            // matching hit column is kept, added or removed.
            bool hasContentHits = search.TotalHits > 0;
            bool hasFtsHits = search.TotalFullTextSearchHits > 0;
            // Together with the next check this guarantees columns[0] is a Name column: a missing
            // Name or Volume column gets one inserted, and a leading Volume is replaced.
            if (columns[0].SystemType != LFSO91Lib.Column_Type.szT_Volume &&
              columns[0].SystemType != LFSO91Lib.Column_Type.szT_Name) {
              columns.Insert(0, new Column(LFSO91Lib.Column_Type.szT_Name, 0));
            }
            if (columns[0].SystemType == LFSO91Lib.Column_Type.szT_Volume) {
              //Web Access 8.3's display listing for shortcuts is the same as folder listing,
              //which includes a volume column instead of a display column.
              //Since the volume column is not valid for sorting, we switch it to the 
              //display equivelant (name column)
              columns[0] = new Column(LFSO91Lib.Column_Type.szT_Name, 0);
            }

            // A hit column is removed when the search has no such hits, and inserted at the front
            // when hits exist but the column does not; FTS is inserted last, so with both added
            // [Name, X] becomes [FTSHits, HasContentHits, Name, X].
            Column hasContentColumn = columns.Find(c => c.SystemType == LFSO91Lib.Column_Type.szT_HasContentHits);
            if (hasContentColumn != null) {
              if (!hasContentHits) {
                columns.Remove(hasContentColumn);
              }
            } else if (hasContentHits) {
              columns.Insert(0, new Column(LFSO91Lib.Column_Type.szT_HasContentHits, 0));
            }
            Column hasFTSColumn = columns.Find(c => c.SystemType == LFSO91Lib.Column_Type.szT_FTSHits);
            if (hasFTSColumn != null) {
              if (!hasFtsHits) {
                columns.Remove(hasFTSColumn);
              }
            } else if (hasFtsHits) {
              columns.Insert(0, new Column(LFSO91Lib.Column_Type.szT_FTSHits, 0));
            }
            // Without the modify documents right, only the first column whose system type value is
            // 1 is removed.
            if (!database.CurrentConnection.get_HasFeatureRight(LFSO91Lib.Feature_Right.szRight_ModifyDocuments)) {
              int colIndex = columns.FindIndex(col => (int)col.SystemType == 1);
              if (colIndex != -1) {
                columns.RemoveAt(colIndex);
              }
            }

            // Each searched field with no field column of the same name is appended at the end,
            // which keeps duplicates out.
            foreach (string field_name in search_info.SearchedFields) {
              bool found = false;
              foreach (Column c in columns) {
                if (c.Type == ColType.Field && c.FieldName == field_name) {
                  found = true;
                  break;
                }
              }
              if (!found) {
                columns.Add(new Column(field_name, 0));
              }
            }

            // Extra searched fields are appended the same way, after the searched fields, and are
            // skipped if any earlier step already added them.
            foreach (string field_name in search_info.ExtraSearchedFields) {
              bool found = false;
              foreach (Column c in columns) {
                if (c.Type == ColType.Field && c.FieldName == field_name) {
                  found = true;
                  break;
                }
              }
              if (!found) {
                columns.Add(new Column(field_name, 0));
              }
            }
            var sortListing = new SearchListingSortColumns();
            sortColumns = sortListing.GetListingSortColumns(userSettings, session);
            break;
          }
      }

      
      JavaScriptSerializer serializer = new JavaScriptSerializer();
      // Holds the field columns to drop; the sort column filter below also uses it.
      List<Column> toRemove = new List<Column>();
      if (columns != null) {
        //Remove columns which have field type blob since
        //we can't query for a sort column on it.
        var fieldDict = new Dictionary<string, LFSO91Lib.LFTemplateField>();
        foreach (var col in columns) {
          // System columns are encoded without a field lookup and are never dropped here.
          if (col.Type == ColType.SystemColumn) {
            encodedColumns.Add(col.GetColEncoding());
            continue;
          }
          try {
            // Any exception from the lookup, or from adding a repeated field name to fieldDict, is
            // standardized and drops the column, so one bad field doesn't stop the page from
            // loading.
            var field = database.GetTemplateFieldByName(col.FieldName);
            if (field.Type == Field_Type.szType_Blob) {
              toRemove.Add(col);
              continue;
            }
            // fieldDict supplies the ID and type used in the JSON below, and every kept field
            // column has an entry in it.
            fieldDict.Add(col.FieldName, field);
            encodedColumns.Add(col.GetColEncoding());
          } catch (Exception ex) {
            ErrorHandler.Standardize(ex);
            toRemove.Add(col);
          }
        }
        // One flag per entry in columns: 1 for the has-content-hits column, 0 otherwise; for
        // example [HasContentHits, Name, F] gives [1,0,0].
        m_defaultValueIndices = serializer.Serialize(columns.Select(x => (x.SystemType == Column_Type.szT_HasContentHits) ? 1 : 0).ToList());
        // Each kept column becomes {text, value, isSysDef, fieldType}: system columns use the
        // localized type name, the numeric column type and a mapped field type, while field
        // columns use the field name, field ID and field type.
        m_availableColumns = serializer.Serialize(columns.Except(toRemove).Select(c =>
          c.Type == ColType.SystemColumn ?
          new { text = StringTable.Localize(c.SystemType), value = (int) c.SystemType, isSysDef = true, fieldType = (int)this.SystemTypeToFieldType(c.SystemType) } :
          new { text = c.FieldName, value = fieldDict[c.FieldName].ID, isSysDef = false, fieldType = (int)fieldDict[c.FieldName].Type }
        ));

      }
      if (sortColumns != null) {
        // System sort columns are always kept; a field sort column is dropped when its name
        // matches a removed column, and each entry pairs the column encoding with its ascending
        // flag.
        m_selectedColumns = serializer.Serialize(sortColumns.Where(sc => sc.Type != ColType.Field || !toRemove.Select(c => c.FieldName).Contains(sc.FieldName))
                                            .Select(sc => new { text = sc.GetColEncoding(), value = sc.SortAscending }));
      }

      LoadDirectionOptions();
      // Encodings exist only for the kept columns, in listing order; with no columns this
      // serializes to an empty array.
      EncodedColumns = serializer.Serialize(encodedColumns);
      this.OKName = StringTable.GetString("OK");
      this.CancelName = StringTable.GetString("CANCEL");
      this.OKFunc = "OKClick";
      this.HelpFile = Configuration.GetHelpUrl("#MultiColumnSort.htm");
      base.OnLoad(e);
    }

    /// <summary>
    /// Builds nine localized [ascending, descending] label pairs, indexed by list position: 0 is
    /// generic, 1–2 are alphabetical, 3–5 are by size and 6–8 are by date.
    /// </summary>
    private void LoadDirectionOptions() {
      List<string[]> directionOptions = new List<string[]>();
      int count = 0;
      directionOptions = SetOption(count, "ASCENDING", "DESCENDING", directionOptions);
      count++;
      directionOptions = SetOption(count, "A_TO_Z", "Z_TO_A", directionOptions);
      count++;
      directionOptions = SetOption(count, "A_TO_Z", "Z_TO_A", directionOptions);
      count++;
      directionOptions = SetOption(count, "SMALLEST_TO_LARGEST", "LARGEST_TO_SMALLEST", directionOptions);
      count++;
      directionOptions = SetOption(count, "SMALLEST_TO_LARGEST", "LARGEST_TO_SMALLEST", directionOptions);
      count++;
      directionOptions = SetOption(count, "SMALLEST_TO_LARGEST", "LARGEST_TO_SMALLEST", directionOptions);
      count++;
      directionOptions = SetOption(count, "OLDEST_TO_NEWEST", "NEWEST_TO_OLDEST", directionOptions);
      count++;
      directionOptions = SetOption(count, "OLDEST_TO_NEWEST", "NEWEST_TO_OLDEST", directionOptions);
      count++;
      directionOptions = SetOption(count, "OLDEST_TO_NEWEST", "NEWEST_TO_OLDEST", directionOptions);
      JavaScriptSerializer serializer = new JavaScriptSerializer();
      m_directionOptions = serializer.Serialize(directionOptions);
    }

    /// <summary>
    /// Looks up both labels through StringTable and appends them as one pair, then returns the same
    /// list it was given.
    /// </summary>
    private List<string[]> SetOption(int index, string ascending, string decending, List<string[]> directionOptions) {
      string[] options = new string[] { StringTable.GetString(ascending), StringTable.GetString(decending) };
      directionOptions.Add(options);
      return directionOptions;
    }

    /// <summary>
    /// Maps a column type's numeric value to a string, long or date-time field type; any value
    /// outside the listed cases gets default(Field_Type), the enum's zero value.
    /// </summary>
    private LFSO91Lib.Field_Type SystemTypeToFieldType(LFSO91Lib.Column_Type colType) {
      switch ((int)colType) {
        case 2: case 4: case 5: case 12: case 13: case 28: case 31: case 38:
        case 39: case 40: case 48: case 49: case 53: case 54: case 65: case 66:
        case 67: case 68: case 79: case 80: case 82: case 88: case 96: case 112:
          return LFSO91Lib.Field_Type.szType_String;
        case 1: case 10: case 27: case 35: case 37: case 52: case 92: case 98:
        case 99: case 103:
          return LFSO91Lib.Field_Type.szType_Long;
        case 8: case 9: case 72: case 73: case 83:
          return LFSO91Lib.Field_Type.szType_DateTime;
        default:
          return default(LFSO91Lib.Field_Type);
      }
    }
  }
}
