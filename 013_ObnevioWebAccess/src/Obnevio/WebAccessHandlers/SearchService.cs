/*
 * Serves the search dialog: listing saved searches, loading one, saving, removing all of them, and
 * reordering them. An empty search name stands for the quick-search default. That default
 * `SearchDefinition` is built from the flag bits returned by
 * `CustomQuickSearch.GetDefaultSearchFlags`, and it is saved through `SaveQuickSearches`. Named
 * searches are read and written through `SavedSearches` and are held as XML in the user settings.
 * `ModifySearchDialog_Callback` loads every saved search, deletes them all, and saves back the
 * listed ones in the client's order under new names.
 */
namespace Obnevio.WebAccessHandlers
{
    using System;
    using System.Collections.Generic;
    using Obnevio.WebAccess.Common;
    using Obnevio.WebAccess.Common.Search;
    using Obnevio.WebAccess.Common.Util;
    using LFSO91Lib;

    using System.Xml;
    using LFExceptions = Obnevio.WebAccess.Common.Util.ErrorHandler;
    using System.Web.SessionState;

    public class SearchService : BaseWAIHttpHandler, IReadOnlySessionState
    {
        #region SearchDialog

        [WAWebMethod]
        public SavedSearchItem[] GetSavedSearches(string repoName)
        {
            try
            {
                return SavedSearches.GetSavedSearches(context, repoName, false);
            }
            catch (System.Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public SearchDefinition GetSavedSearchByType(string repoName, string searchname, bool allowGlobal, bool allowUser)
        {
            try
            {
                // Flag bits map to 1 text, 2 fields, 4 names and 8 annotations. `None` falls back
                // to 3 (text and fields), while flags 6 would turn on fields and names.
                if (searchname == "")
                {
                    SearchDefinition searchDef = new SearchDefinition();
                    SearchTypeFlags searchType = CustomQuickSearch.GetDefaultSearchFlags(repoName);
                    if (searchType == SearchTypeFlags.None)
                    {
                        searchType = (SearchTypeFlags)3;
                    }
                    if (((int)searchType & 1) == 1)
                    {
                        searchDef.SearchText = "1";
                    }
                    if (((int)searchType & 2) == 2)
                    {
                        searchDef.SearchFields = "1";
                    }
                    if (((int)searchType & 8) == 8)
                    {
                        searchDef.SearchAnnotations = "1";
                    }
                    if (((int)searchType & 4) == 4)
                    {
                        searchDef.SearchNames = "1";
                    }
                    searchDef.BasicString = "";
                    searchDef.Attributes = new SearchAttribute[0];
                    return searchDef;

                }
                else
                {
                    // The scope letter is "F" for both, "G" for global only and "U" for user only.
                    // When neither is allowed, the empty string is passed on.
                    string repositoryScope = string.Empty;
                    if (allowGlobal && allowUser)
                    {
                        repositoryScope = "F"; // both
                    }
                    else if (allowGlobal && !allowUser)
                    {
                        repositoryScope = "G"; // global repo only
                    }
                    else if (!allowGlobal)
                    {
                        if (allowUser)
                        {
                            repositoryScope = "U"; // user only
                        }
                    }
                   return SavedSearches.GetSearch(repoName, searchname, repositoryScope);
                }
            }
            catch (System.Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public SearchDefinition GetSearch(string repoName, string searchname)
        {
            try
            {
                // Unlike `GetSavedSearchByType`, there is no fallback here: when the flags are
                // `None`, all four search options stay unset.
                if (searchname == "")
                {
                    SearchDefinition searchDef = new SearchDefinition();
                    SearchTypeFlags searchType = CustomQuickSearch.GetDefaultSearchFlags(repoName);
                    if (((int)searchType & 1) == 1)
                    {
                        searchDef.SearchText = "1";
                    }
                    if (((int)searchType & 2) == 2)
                    {
                        searchDef.SearchFields = "1";
                    }
                    if (((int)searchType & 8) == 8)
                    {
                        searchDef.SearchAnnotations = "1";
                    }
                    if (((int)searchType & 4) == 4)
                    {
                        searchDef.SearchNames = "1";
                    }
                    searchDef.BasicString = "";
                    searchDef.Attributes = new SearchAttribute[0];
                    return searchDef;

                }
                else
                {
                    // Named searches are always fetched with scope "f".
                    return SavedSearches.GetSearch(repoName, searchname, "f");
                }
            }
            catch (System.Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public bool SaveSearch(string repoName, SearchDefinition searchinfo, bool overwrite)
        {
            try
            {
                // A null or empty name saves the definition as the quick-search default and
                // returns true. A named search returns whatever `SavedSearches.SaveSearch`
                // reports.
                if (searchinfo.Name == null || searchinfo.Name == "")
                {
                    CustomQuickSearch.SaveQuickSearches(repoName, searchinfo);
                }
                else
                {
                    return SavedSearches.SaveSearch(repoName, searchinfo, overwrite, false);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public bool RemoveAllSavedSearches(string repoName)
        {
            try
            {
                WebAccessSession wasSession = WebAccessSession.GetSessionObject();
                LFDatabase repository = wasSession.ConnectionManager.GetRepositoryByName(repoName);

                WebAccess.Common.UserSettings.UserSettings userSettings = wasSession.ConnectionManager.GetUserSettings(repository);
                // Saved searches live in one XML user-setting under "WEBACCESS"/"SavedSearches";
                // when it is absent, the method returns false and nothing changes.
                XmlDocument searchDoc = userSettings.GetXmlAttribute("WEBACCESS", "SavedSearches");

                if (searchDoc == null) return false;

                XmlNode searchesNode = searchDoc.SelectSingleNode("/SavedSearches");
                // `RemoveAll` drops every child and attribute of the root element but keeps the
                // root itself, so an empty `<SavedSearches>` document is written back.
                searchesNode.RemoveAll();

                // The XML is stored again and `Update` persists it; without `Update` the removal
                // would not be saved.
                userSettings.SetXmlAttribute("WEBACCESS", "SavedSearches", searchDoc.OuterXml);
                userSettings.Update();

                return true;
            }
            catch (System.Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        private XmlNode AddNode(XmlDocument xmldoc, XmlNode node, String name)
        {
            // The element is created with an empty namespace and appended as the last child of
            // `node`.
            XmlNode newNode = xmldoc.CreateNode(XmlNodeType.Element, name, "");
            node.AppendChild(newNode);
            return newNode;
        }

        private XmlAttribute AddAttribute(XmlDocument xmldoc, XmlNode node, String name, String value)
        {
            // The attribute is created on `xmldoc`, given `value`, and appended to `node`.
            XmlAttribute newAttribute = xmldoc.CreateAttribute(name);
            newAttribute.Value = value;
            node.Attributes.Append(newAttribute);
            return newAttribute;
        }

        [WAWebMethod]
        public CustomQuickSearchData[] GetCustomQuickSearchItems(string repoName)
        {
            try
            {
                return CustomQuickSearch.GetCustomQuickSearchItems(repoName);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public bool ModifySearchDialog_Callback(string repoName, string CurrentValues)
        {
            try
            {
                //Get Search Information
                SavedSearchItem[] savedsearches = GetSavedSearches(repoName);
                // The dictionary keys are positions in the saved-search list as it stands at the
                // start of this call, and they are what the client's index lines refer to.
                Dictionary<int, SearchDefinition> searches = new Dictionary<int, SearchDefinition>();
                for (int index = 0; index < savedsearches.Length; index++)
                {
                    searches.Add(index, GetSearch(repoName, savedsearches[index].Name));
                }

                string values = CurrentValues;
                // Carriage returns are removed so that both CRLF and LF input split on '\n'.
                values = values.Replace("\r", "");
                List<KeyValuePair<SearchDefinition, string>> ordered = new List<KeyValuePair<SearchDefinition, string>>();
                if (values != "")
                {
                    // Lines come in pairs of an index and a new name; "1\nB\n0\nA" saves search 1
                    // as "B" first, then search 0 as "A". An index that is not in the dictionary
                    // throws before anything is removed.
                    string[] tokens = values.Split(new char[] { '\n' });
                    // An odd line count makes tokens[index + 1] throw before any search has
                    // been removed.
                    for (int index = 0; index < tokens.Length; index += 2)
                    {
                        SearchDefinition sd = searches[int.Parse(tokens[index])];
                        ordered.Add(new KeyValuePair<SearchDefinition, string>(sd, tokens[index + 1]));
                    }
                }

                //found some errors while trying to modify inplace, so now we;ll just remove all of the searchs and re-instert in the correct order. 
                RemoveAllSavedSearches(repoName);

                // Only the searches listed in `CurrentValues` are saved again, so an unlisted
                // search stays deleted, and an empty `CurrentValues` leaves none. Each is saved
                // with overwrite on, and an empty new name sends it to the quick-search save
                // instead.
                foreach (KeyValuePair<SearchDefinition, string> pair in ordered)
                {
                    pair.Key.Name = pair.Value;
                    SaveSearch(repoName, pair.Key, true);
                }
                return true;
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }

        [WAWebMethod]
        public SearchAttributesResult RequestSearchAttributes(string repoName)
        {
            try
            {
                // Search attributes come from the session object for the given repository.
                return WebAccessSession.GetSessionObject().GetSearchAttributesResult(repoName);
            }
            catch (Exception ex)
            {
                throw ErrorHandler.Standardize(ex);
            }
        }
        #endregion
    }
}
