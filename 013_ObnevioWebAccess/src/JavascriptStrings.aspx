<%@ Page Language="C#" Inherits="Obnevio.WebAccess.JavascriptStrings" %>
<%@ Import Namespace="System.Collections" %>
<%@ Import Namespace="System.Linq" %>
<%@ Import Namespace="Obnevio.WebAccess.Resources" %>
<%-- The browser's string table: every key of the English tables (translated and untranslated), with its text in the session's language. --%>
var StringTable = {<%
    var keys = StringTable.GetEnglishResource().Cast<DictionaryEntry>().Concat(StringTable.GetEnglishResourceNoTranslate().Cast<DictionaryEntry>())
        .Select(e => (string)e.Key).Distinct().OrderBy(k => k, StringComparer.Ordinal).ToList();
    for (int i = 0; i < keys.Count; i++)
    {
        Response.Write((i == 0 ? "\n" : ",\n") + HttpUtility.JavaScriptStringEncode(keys[i], true) + ":" + HttpUtility.JavaScriptStringEncode(StringTable.GetString(keys[i]), true));
    }
%>
};
