using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using LFSO91Lib;
using Obnevio.WebAccess.Common.UserSettings;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>
    /// The details the basic (Light) pages show under each listed entry, from
    /// Config/LightColumns.xml: the Column elements of the Repository element of that name (or
    /// of the one named "*"), each naming a repository column (Type) or a template field (Field).
    /// </summary>
    public class LightColumns
    {
        readonly List<Column> m_columns = new List<Column>();

        public LightColumns(string path, string repositoryName)
        {
            if (!File.Exists(path))
            {
                return;
            }
            XElement root = XDocument.Load(path).Root;
            XElement repository = root.Elements("Repository").FirstOrDefault(r => string.Equals((string)r.Attribute("Name"), repositoryName, StringComparison.OrdinalIgnoreCase))
                ?? root.Elements("Repository").FirstOrDefault(r => (string)r.Attribute("Name") == "*");
            if (repository == null)
            {
                return;
            }
            foreach (XElement column in repository.Elements("Column"))
            {
                string field = (string)column.Attribute("Field");
                Column_Type type;
                if (!string.IsNullOrEmpty(field))
                {
                    m_columns.Add(new Column(field, 0));
                }
                else if (Enum.TryParse((string)column.Attribute("Type"), true, out type))
                {
                    m_columns.Add(new Column(type, 0));
                }
            }
        }

        /// <summary>The columns to list after the name.</summary>
        public List<Column> RetrieveLightFolderColumns()
        {
            return m_columns.ToList();
        }

        /// <summary>
        /// The details of a listing row: "title: value" of each configured column, read from the
        /// row from <paramref name="firstIndex"/> on (columns past <paramref name="columnCount"/> or empty are left out).
        /// </summary>
        public string Output(string[] row, int firstIndex, int columnCount)
        {
            List<string> parts = new List<string>();
            for (int i = 0; i < m_columns.Count; i++)
            {
                int index = firstIndex + i;
                if (index < columnCount && index < row.Length && !string.IsNullOrEmpty(row[index]))
                {
                    parts.Add(HttpUtility.HtmlEncode(m_columns[i].Title + ": " + row[index]));
                }
            }
            return string.Join(Separator(), parts);
        }

        public string Separator()
        {
            return ", ";
        }
    }
}
