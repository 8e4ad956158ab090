using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Common.Search
{
    /// <summary>A name and value of a search attribute, e.g. ("Comparison", "Contains").</summary>
    public class SearchAttributeProp
    {
        public SearchAttributeProp()
        {
        }

        public SearchAttributeProp(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>One condition of a search as the search panels build it: its panel (ID) and values.</summary>
    public class SearchAttribute
    {
        public string ID { get; set; }
        public SearchAttributeProp[] Definition { get; set; }

        internal string Get(string name)
        {
            // A null Definition counts as empty. Names match exactly, and with duplicates the
            // first wins.
            SearchAttributeProp prop = (Definition ?? new SearchAttributeProp[0]).FirstOrDefault(p => p.Name == name);
            return prop == null ? null : prop.Value;
        }
    }

    /// <summary>A search as saved: the quick search text and where it looks, plus the panels' conditions.</summary>
    public class SearchDefinition
    {
        public string Name { get; set; }
        public string BasicString { get; set; }
        /// <summary>"1" when the quick search looks in the text.</summary>
        public string SearchText { get; set; }
        public string SearchNames { get; set; }
        public string SearchFields { get; set; }
        public string SearchAnnotations { get; set; }
        /// <summary>Bit mask of the checked custom quick searches.</summary>
        public string CustomItems { get; set; }
        public SearchAttribute[] Attributes { get; set; }
    }

    /// <summary>A saved search as listed: global (saved for everyone) or the user's; from the basic pages or the full client.</summary>
    public class SavedSearchItem
    {
        public string Name { get; set; }
        public bool IsGlobalType { get; set; }
        public bool IsLiteType { get; set; }
    }

    /// <summary>
    /// The saved searches of a repository, kept in the settings "[WEBACCESS]SavedSearches" of the
    /// user (and of Everyone, for global ones), and the last search of the session.
    /// </summary>
    public static class SavedSearches
    {
        static UserSettings.UserSettings Settings(string repositoryName)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            return session.ConnectionManager.GetUserSettings(session.ConnectionManager.GetRepositoryByName(repositoryName));
        }

        static XmlDocument Load(UserSettings.UserSettings settings)
        {
            XmlDocument document = settings.GetXmlAttribute("WEBACCESS", "SavedSearches");
            // With no saved setting, the caller gets an empty list. Nothing is stored until a
            // save.
            if (document == null)
            {
                document = new XmlDocument();
                document.LoadXml("<SavedSearches />");
            }
            return document;
        }

        static IEnumerable<XmlElement> Searches(XmlDocument document)
        {
            // Only element children count; text and comments are skipped.
            return document.DocumentElement.ChildNodes.OfType<XmlElement>();
        }

        /// <summary>The saved searches: the user's, and with <paramref name="includeGlobal"/> those saved for everyone.</summary>
        public static SavedSearchItem[] GetSavedSearches(string repositoryName, bool includeGlobal)
        {
            UserSettings.UserSettings settings = Settings(repositoryName);
            List<SavedSearchItem> items = Searches(Load(settings)).Select(s => Item(s, false)).ToList();
            if (includeGlobal)
            {
                // User searches come first, then global ones. A name may appear in both.
                items.AddRange(Searches(Load(settings.GetEveryoneTrustee)).Select(s => Item(s, true)));
            }
            return items.ToArray();
        }

        public static SavedSearchItem[] GetSavedSearches(HttpContext context, string repositoryName, bool includeGlobal)
        {
            return GetSavedSearches(repositoryName, includeGlobal);
        }

        static SavedSearchItem Item(XmlElement search, bool global)
        {
            return new SavedSearchItem { Name = search.GetAttribute("Name"), IsGlobalType = global, IsLiteType = search.GetAttribute("Type") == "L" };
        }

        /// <summary>
        /// A saved search by name. The scope is "U" (the user's), "G" (saved for everyone) or "F"
        /// (the user's, else everyone's).
        /// </summary>
        public static SearchDefinition GetSearch(string repositoryName, string name, string scope)
        {
            UserSettings.UserSettings settings = Settings(repositoryName);
            // A null scope means "F", and case is ignored. Any value other than "U" or "G" looks
            // in both places, like "F".
            string which = (scope ?? "F").ToUpperInvariant();
            XmlElement search = null;
            if (which != "G")
            {
                search = Find(Load(settings), name);
            }
            if (search == null && which != "U")
            {
                search = Find(Load(settings.GetEveryoneTrustee), name);
            }
            if (search == null)
            {
                throw new KeyNotFoundException(string.Format("The saved search '{0}' was not found.", name));
            }
            return Read(search);
        }

        static XmlElement Find(XmlDocument document, string name)
        {
            // The lookup ignores case by the current culture and ignores the Type attribute.
            // Removal and renaming instead need an exact name and a matching type.
            return Searches(document).FirstOrDefault(s => string.Equals(s.GetAttribute("Name"), name, StringComparison.CurrentCultureIgnoreCase));
        }

        /// <summary>
        /// Saves the search under its name (marked as a basic-pages search with <paramref name="isLite"/>);
        /// false when the name is taken and <paramref name="overwrite"/> is not set.
        /// </summary>
        public static bool SaveSearch(string repositoryName, SearchDefinition search, bool overwrite, bool isLite)
        {
            UserSettings.UserSettings settings = Settings(repositoryName);
            XmlDocument document = Load(settings);
            XmlElement existing = Find(document, search.Name);
            if (existing != null && !overwrite)
            {
                return false;
            }
            // The new element must be created by the same document before it can replace or join a
            // child.
            XmlElement element = Write(document, search, isLite);
            if (existing != null)
            {
                // Overwriting replaces in place, so the search keeps its position in the list.
                document.DocumentElement.ReplaceChild(element, existing);
            }
            else
            {
                document.DocumentElement.AppendChild(element);
            }
            // The whole list is written back to the user's settings only; searches saved for
            // everyone are never changed here.
            settings.SetXmlAttribute("WEBACCESS", "SavedSearches", document.OuterXml);
            settings.Update();
            return true;
        }

        /// <summary>Removes the user's saved search of that name and type ("L" basic pages, "F" full client).</summary>
        public static void RemoveSearch(string repositoryName, string name, string type)
        {
            UserSettings.UserSettings settings = Settings(repositoryName);
            XmlDocument document = Load(settings);
            // Any type other than "L" matches entries not marked "L", including ones with no Type
            // attribute.
            XmlElement search = Searches(document).FirstOrDefault(s => s.GetAttribute("Name") == name && (s.GetAttribute("Type") == "L") == (type == "L"));
            if (search != null)
            {
                document.DocumentElement.RemoveChild(search);
                settings.SetXmlAttribute("WEBACCESS", "SavedSearches", document.OuterXml);
                settings.Update();
            }
        }

        public static void RenameSearch(string repositoryName, string name, string type, string newName)
        {
            UserSettings.UserSettings settings = Settings(repositoryName);
            XmlDocument document = Load(settings);
            XmlElement search = Searches(document).FirstOrDefault(s => s.GetAttribute("Name") == name && (s.GetAttribute("Type") == "L") == (type == "L"));
            if (search == null)
            {
                throw new KeyNotFoundException(string.Format("The saved search '{0}' was not found.", name));
            }
            search.SetAttribute("Name", newName);
            settings.SetXmlAttribute("WEBACCESS", "SavedSearches", document.OuterXml);
            settings.Update();
        }

        static XmlElement Write(XmlDocument document, SearchDefinition search, bool isLite)
        {
            XmlElement element = document.CreateElement("Search");
            element.SetAttribute("Name", search.Name ?? "");
            element.SetAttribute("Type", isLite ? "L" : "F");
            foreach (KeyValuePair<string, string> value in new Dictionary<string, string>
            {
                { "BasicString", search.BasicString }, { "SearchText", search.SearchText }, { "SearchNames", search.SearchNames },
                { "SearchFields", search.SearchFields }, { "SearchAnnotations", search.SearchAnnotations }, { "CustomItems", search.CustomItems }
            })
            {
                // Null parts are left out, so Read gives them back as null rather than empty.
                if (value.Value != null)
                {
                    element.SetAttribute(value.Key, value.Value);
                }
            }
            foreach (SearchAttribute attribute in search.Attributes ?? new SearchAttribute[0])
            {
                XmlElement attributeElement = document.CreateElement("Attribute");
                attributeElement.SetAttribute("ID", attribute.ID ?? "");
                foreach (SearchAttributeProp prop in attribute.Definition ?? new SearchAttributeProp[0])
                {
                    XmlElement propElement = document.CreateElement("Prop");
                    propElement.SetAttribute("Name", prop.Name ?? "");
                    // Null names and values are stored as empty, so they read back as empty, not
                    // null.
                    propElement.SetAttribute("Value", prop.Value ?? "");
                    attributeElement.AppendChild(propElement);
                }
                element.AppendChild(attributeElement);
            }
            return element;
        }

        static SearchDefinition Read(XmlElement element)
        {
            // A missing attribute reads as null, which the query builder treats like "not set".
            Func<string, string> get = name => element.HasAttribute(name) ? element.GetAttribute(name) : null;
            return new SearchDefinition
            {
                Name = get("Name"),
                BasicString = get("BasicString"),
                SearchText = get("SearchText"),
                SearchNames = get("SearchNames"),
                SearchFields = get("SearchFields"),
                SearchAnnotations = get("SearchAnnotations"),
                CustomItems = get("CustomItems"),
                Attributes = element.ChildNodes.OfType<XmlElement>().Select(a => new SearchAttribute
                {
                    ID = a.GetAttribute("ID"),
                    Definition = a.ChildNodes.OfType<XmlElement>().Select(p => new SearchAttributeProp(p.GetAttribute("Name"), p.GetAttribute("Value"))).ToArray()
                }).ToArray()
            };
        }

        #region The last search of the session

        static string Key(string kind, string repositoryName)
        {
            // One value per repository and session, e.g. "LastSearchQuery_Main".
            // HttpContext.Current must be set.
            return "LastSearch" + kind + "_" + repositoryName;
        }

        public static SearchDefinition GetLastSearchDefinition(string repositoryName)
        {
            return HttpContext.Current.Session[Key("Definition", repositoryName)] as SearchDefinition;
        }

        public static void SetLastSearchDefinition(string repositoryName, SearchDefinition search)
        {
            HttpContext.Current.Session[Key("Definition", repositoryName)] = search;
        }

        public static string GetLastSearchQuery(string repositoryName)
        {
            return HttpContext.Current.Session[Key("Query", repositoryName)] as string;
        }

        public static void SetLastSearchQuery(string repositoryName, string query)
        {
            HttpContext.Current.Session[Key("Query", repositoryName)] = query;
        }

        #endregion

        /// <summary>
        /// The repository query of a saved search, built as the search panels build it: the quick
        /// search over text, names, fields and annotations, each panel's condition, all joined by "&amp;".
        /// </summary>
        public static string GetQueryStringFromSearch(string repositoryName, SearchDefinition search)
        {
            // Partial matching is on unless the setting is exactly "No" (case-sensitive), so a
            // missing setting also gives partial matching.
            bool partial = !string.Equals(Settings(repositoryName)["[SETTINGS]SearchPartialMatches"], "No");
            List<string> clauses = new List<string>();
            if (!string.IsNullOrEmpty(search.BasicString))
            {
                // Double quotes are doubled so the text stays inside its quoted literal, e.g. say
                // "hi" becomes say ""hi"".
                string text = search.BasicString.Replace("\"", "\"\"");
                string pattern = partial ? "*" + text + "*" : text;
                List<string> parts = new List<string>();
                bool any = search.SearchText == "1" || search.SearchNames == "1" || search.SearchFields == "1" || search.SearchAnnotations == "1";
                // Text is searched when flagged, or when none of the four places is flagged, so a
                // quick search always looks somewhere. The text term never gets wildcards.
                if (search.SearchText == "1" || !any) parts.Add("\"" + text + "\"");
                if (search.SearchNames == "1") parts.Add("{LF:name=\"" + pattern + "\", Type=\"DFS\"}");
                // With partial matching, fields match both the wildcard pattern and the exact
                // text.
                if (search.SearchFields == "1") parts.Add("{[]:[]=\"" + pattern + "\"}" + (partial ? " | {[]:[]=\"" + text + "\"}" : ""));
                if (search.SearchAnnotations == "1") parts.Add(string.Format("{{LF:sticky=\"{0}\"}} | {{LF:callout=\"{0}\"}} | {{LF:textbox=\"{0}\"}}", pattern));
                // The quick search becomes one parenthesized OR group, so it is ANDed as a whole
                // with the panel clauses. For example, "invoice" over names only, partial:
                // ({LF:name="*invoice*", Type="DFS"}).
                clauses.Add("(" + string.Join(" | ", parts) + ")");
            }
            foreach (SearchAttribute attribute in search.Attributes ?? new SearchAttribute[0])
            {
                string clause = Clause(attribute);
                if (!string.IsNullOrEmpty(clause))
                {
                    clauses.Add(clause);
                }
            }
            // No quick search text and no usable panel gives an empty query.
            return string.Join(" & ", clauses);
        }

        static string Quote(string value)
        {
            return (value ?? "").Replace("\"", "\"\"");
        }

        static string Clause(SearchAttribute attribute)
        {
            switch (attribute.ID)
            {
                case "Custom":
                    // The custom query is used verbatim, without quoting.
                    return attribute.Get("Query");
                case "Name":
                    string name = Quote(attribute.Get("String"));
                    if (name.Length == 0) return null;
                    // Any comparison other than "Exactly" wraps the name in wildcards. An empty
                    // name drops the condition.
                    return "{LF:name=\"" + (attribute.Get("Comparison") == "Exactly" ? name : "*" + name + "*") + "\", Type=\"DFS\"}";
                case "EntryType":
                    string type = attribute.Get("Type") == "Folder" ? "FS" : attribute.Get("Type") == "Document" ? "DS" : null;
                    return type == null ? null : "{LF:name=\"*\", Type=\"" + type + "\"}";
                case "Template":
                    int templateId;
                    // A missing, non-numeric or negative TemplateID drops the condition.
                    return int.TryParse(attribute.Get("TemplateID"), out templateId) && templateId >= 0 ? "{LF:templateid=" + templateId + "}" : null;
                case "Tags":
                    // Tags are ORed unless Join is "And". For example, TagList "a, b" with And
                    // gives ({LF:tags="a"} & {LF:tags="b"}).
                    return Join((attribute.Get("TagList") ?? "").Split(','), attribute.Get("Join") == "And" ? " & " : " | ", t => "{LF:tags=\"" + Quote(t) + "\"}");
                case "Efile":
                    // Extensions may be split by commas or semicolons and are always ORed.
                    return Join((attribute.Get("ExtensionList") ?? "").Split(',', ';'), " | ", e => "{LF:ext=\"" + Quote(e) + "\"}");
                case "CreatedModified":
                    return DateClause(attribute);
            }
            return null;
        }

        static string Join(IEnumerable<string> terms, string separator, Func<string, string> clause)
        {
            // Terms are trimmed and blanks dropped. A single term is returned without parentheses,
            // and no terms gives null so the caller skips the clause.
            List<string> parts = terms.Select(t => t.Trim()).Where(t => t.Length > 0).Select(clause).ToList();
            if (parts.Count == 0) return null;
            return parts.Count == 1 ? parts[0] : "(" + string.Join(separator, parts) + ")";
        }

        static string DateClause(SearchAttribute attribute)
        {
            string format = CultureInfo.CurrentUICulture.DateTimeFormat.ShortDatePattern;
            // A two-digit year pattern is widened, e.g. "M/d/yy" becomes "M/d/yyyy".
            if (!format.Contains("yyyy")) format = format.Replace("yy", "yyyy");
            string span = attribute.Get("SpanType");
            if (span == "Relative")
            {
                // Number must be an integer in invariant form, or int.Parse throws. A missing
                // Number counts as 0.
                int count = int.Parse(attribute.Get("Number") ?? "0", CultureInfo.InvariantCulture);
                DateTime today = DateTime.Today;
                if (count == 0)
                {
                    // Zero means modified or created exactly today.
                    return string.Format("({{LF:modified=\"{0}\"}}|{{LF:created=\"{0}\"}})", today.ToString(format));
                }
                string unit = attribute.Get("Unit");
                // Any unit other than Weeks, Months or Years counts days. For example, 2 Weeks
                // starts 14 days before today.
                DateTime from = unit == "Weeks" ? today.AddDays(-7 * count) : unit == "Months" ? today.AddMonths(-count) : unit == "Years" ? today.AddYears(-count) : today.AddDays(-count);
                return string.Format("({{LF:modified>=\"{0}\"}}|{{LF:created>=\"{0}\"}})", from.ToString(format));
            }
            // Fixed dates go into the query as stored, not reformatted to the culture pattern.
            string date1 = attribute.Get("Date1"), date2 = attribute.Get("Date2");
            switch (span)
            {
                case "Between":
                    return string.Format("({{LF:modified>=\"{0}\", modified<=\"{1}\"}}|{{LF:created>=\"{0}\", created<=\"{1}\"}})", date1, date2);
                case "After":
                    return string.Format("({{LF:modified>=\"{0}\"}}|{{LF:created>=\"{0}\"}})", date1);
                case "Before":
                    return string.Format("({{LF:modified<=\"{0}\"}}|{{LF:created<=\"{0}\"}})", date1);
            }
            // An unknown span type gives null, so the condition is left out.
            return null;
        }
    }
}

namespace Obnevio.WebAccess.Common
{
    /// <summary>A custom quick search: its name, the query it adds ("%(SearchTerm)" stands for the typed text), and whether it is on.</summary>
    public class CustomQuickSearchData
    {
        public string Name { get; set; }
        public string Data { get; set; }
        public string Guid { get; set; }
        public bool IsChecked { get; set; }
        /// <summary>Defined for everyone (not by the user).</summary>
        public bool IsEveryone { get; set; }
    }
}

namespace Obnevio.WebAccess.Common.Util
{
    using Obnevio.WebAccess.Common.Search;

    /// <summary>
    /// What the quick search looks in: the search-type flags ("[SEARCH]QuickSearchFlags") and the
    /// custom quick searches ("[SEARCH]CustomQuickSearches" of Everyone and of the user, the checked
    /// ones in the mask "[SEARCH]CustomQuickSearchFlags").
    /// </summary>
    public static class CustomQuickSearch
    {
        static UserSettings.UserSettings Settings(string repositoryName)
        {
            WebAccessSession session = WebAccessSession.GetSessionObject();
            return session.ConnectionManager.GetUserSettings(session.ConnectionManager.GetRepositoryByName(repositoryName));
        }

        public static SearchTypeFlags GetDefaultSearchFlags(string repositoryName)
        {
            int flags;
            // A missing or non-numeric setting gives Text | Fields.
            return int.TryParse(Settings(repositoryName)["[SEARCH]QuickSearchFlags"], out flags) ? (SearchTypeFlags)flags : SearchTypeFlags.Text | SearchTypeFlags.Fields;
        }

        /// <summary>Everyone's custom quick searches, then the user's; the n-th is checked when bit n of the mask is set.</summary>
        public static CustomQuickSearchData[] GetCustomQuickSearchItems(string repositoryName)
        {
            UserSettings.UserSettings settings = Settings(repositoryName);
            // Everyone's items come first, so the mask bit of a user item depends on how many
            // items Everyone has.
            List<CustomQuickSearchData> items = Items(UserSettings.UserSettings.RetrieveAttribute(settings.GetEveryoneTrustee, "[SEARCH]CustomQuickSearches"), true)
                .Concat(Items(UserSettings.UserSettings.RetrieveAttribute(settings, "[SEARCH]CustomQuickSearches"), false)).ToList();
            int mask;
            // A missing or non-numeric mask leaves 0, so nothing is checked.
            int.TryParse(settings["[SEARCH]CustomQuickSearchFlags"], out mask);
            // Only the first 31 items can be checked. Bit 31 is never used, and later items stay
            // unchecked.
            for (int i = 0; i < items.Count && i < 31; i++)
            {
                items[i].IsChecked = (mask & (1 << i)) != 0;
            }
            return items.ToArray();
        }

        static IEnumerable<CustomQuickSearchData> Items(string xml, bool everyone)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return new CustomQuickSearchData[0];
            }
            // Only "Item" elements are read. Missing attributes become null.
            return XElement.Parse(xml).Elements("Item").Select(i => new CustomQuickSearchData
            {
                Name = (string)i.Attribute("Name"),
                Data = (string)i.Attribute("Data"),
                Guid = (string)i.Attribute("Guid"),
                IsEveryone = everyone
            }).ToList();
        }

        /// <summary>Saves where the quick search looks (the definition's four flags and custom item mask).</summary>
        public static void SaveQuickSearches(string repositoryName, SearchDefinition search)
        {
            SearchTypeFlags flags = SearchTypeFlags.None;
            if (search.SearchText == "1") flags |= SearchTypeFlags.Text;
            if (search.SearchFields == "1") flags |= SearchTypeFlags.Fields;
            if (search.SearchNames == "1") flags |= SearchTypeFlags.Name;
            if (search.SearchAnnotations == "1") flags |= SearchTypeFlags.Annotations;
            UserSettings.UserSettings settings = Settings(repositoryName);
            settings.WaitToUpdate = true;
            settings["[SEARCH]QuickSearchFlags"] = ((int)flags).ToString(CultureInfo.InvariantCulture);
            // The mask is stored as given; empty means no custom item checked.
            settings["[SEARCH]CustomQuickSearchFlags"] = string.IsNullOrEmpty(search.CustomItems) ? "0" : search.CustomItems;
            settings.Update();
        }
    }

    /// <summary>The fuzzy search option of the user settings ("[SEARCH]Option").</summary>
    public enum Client_Fuzzy_Type
    {
        None = 0,
        Percent = 1,
        Letter = 2
    }

    public static class FuzzyTypeTranslation
    {
        /// <summary>The repository's fuzzy type of a user setting (no fuzziness, by percentage, by letters).</summary>
        public static Fuzzy_Type ClientFuzzyTypeToFuzzyType(Client_Fuzzy_Type type)
        {
            switch (type)
            {
                case Client_Fuzzy_Type.None: return (Fuzzy_Type)0;
                case Client_Fuzzy_Type.Percent: return (Fuzzy_Type)2;
                case Client_Fuzzy_Type.Letter: return (Fuzzy_Type)3;
            }
            // Values outside the three defined ones throw.
            throw new ArgumentOutOfRangeException("type");
        }
    }
}
