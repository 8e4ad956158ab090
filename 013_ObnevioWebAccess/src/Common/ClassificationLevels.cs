using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common
{
    /// <summary>
    /// The classification levels of a repository as a new or existing entry may take them: none
    /// below the level of the folder it is in.
    /// </summary>
    public class ClassificationLevels
    {
        readonly List<LFClassificationLevel> m_levels;
        readonly int m_current;

        /// <summary>For an existing entry: the folder it is in sets the lowest level.</summary>
        public ClassificationLevels(ILFEntry entry) : this(entry.Database, entry.ParentFolder == null ? 0 : entry.ParentFolder.ClassificationLevel, entry.ClassificationLevel) { }

        /// <summary>For an entry to be made in the folder.</summary>
        public ClassificationLevels(LFFolder parent) : this(parent.Database, parent.ClassificationLevel, parent.ClassificationLevel) { }

        ClassificationLevels(LFDatabase database, int parentLevel, int current)
        {
            m_levels = database.GetAllClassificationLevels().Cast<LFClassificationLevel>().OrderBy(l => l.LevelNumber).ToList();
            ParentLevel = parentLevel;
            m_current = current;
        }

        public bool DatabaseHasClassificationLevels { get { return m_levels.Count > 0; } }
        public int ParentLevel { get; private set; }

        /// <summary>Lists the levels the entry may take (the current one selected) and, when given, names the folder's level.</summary>
        public void PopulateControls(DropDownList list, HtmlGenericControl parentLevelLabel)
        {
            list.Items.Clear();
            foreach (LFClassificationLevel level in m_levels.Where(l => l.LevelNumber >= ParentLevel))
            {
                list.Items.Add(new ListItem(level.Name, level.LevelNumber.ToString(CultureInfo.InvariantCulture)));
            }
            ListItem selected = list.Items.FindByValue(m_current.ToString(CultureInfo.InvariantCulture));
            if (selected != null)
            {
                list.ClearSelection();
                selected.Selected = true;
            }
            if (parentLevelLabel != null)
            {
                LFClassificationLevel parent = m_levels.FirstOrDefault(l => l.LevelNumber == ParentLevel);
                parentLevelLabel.InnerText = parent == null ? ParentLevel.ToString(CultureInfo.CurrentCulture) : parent.Name;
            }
        }
    }
}
