/*
 * Stores WebTrustee settings as XML files, one file per setting name, in App_Data/SavedSettings,
 * through a single shared instance. Every public method holds the same lock, so operations through
 * this instance run one at a time. MakeFileName turns a name into a full path and rejects names
 * that resolve outside that folder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using WebAdminShared.DataObjects;
using System.IO;
using System.Xml.Serialization;

namespace WebAdmin.SavedSettings
{
    public class SavedUserSettings
    {

        public static readonly SavedUserSettings Instance = new SavedUserSettings();

        private const string SaveLocation = "~/App_Data/SavedSettings/";
        /// <summary>
        /// Resolved through HttpContext.Current on each access, so it requires a current request.
        /// </summary>
        private string SaveDirectory
        {
            get { return HttpContext.Current.Server.MapPath(SaveLocation); }
        }
        private object _lock = new object();

        private SavedUserSettings()
        {
        }

        public IEnumerable<string> GetSavedSettings()
        {
            lock (_lock)
            {
                return
                    Directory.GetFiles(SaveDirectory, "*.xml").Select(filename => Path.GetFileNameWithoutExtension(filename));
            }
        }

        /// <summary>
        /// Builds "&lt;folder&gt;\&lt;name&gt;.xml", resolves it to an absolute path and compares
        /// its parent folder with the save folder, ignoring case. Trailing separators are trimmed
        /// from the folder because GetDirectoryName returns a path without one. For example, "..\x"
        /// resolves one level up and a name like "a\b" lands in a subfolder, so both throw
        /// ArgumentException.
        /// </summary>
        private string MakeFileName(string settingName)
        {
            string directory = Path.GetFullPath(SaveDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string filename = Path.GetFullPath(String.Format("{0}\\{1}.xml", SaveDirectory, settingName));
            if (!String.Equals(Path.GetDirectoryName(filename), directory, StringComparison.OrdinalIgnoreCase))
                throw new ArgumentException("Invalid setting name.", "settingName");
            return filename;
        }

        public WebTrustee ReadSetting(string settingName)
        {
            lock (_lock)
            {
                XmlSerializer xml = new XmlSerializer(typeof(WebTrustee));
                string filename = MakeFileName(settingName);
                if (File.Exists(filename))
                {
                    using (FileStream fs = File.OpenRead(filename))
                    {
                        return (WebTrustee)xml.Deserialize(fs);
                    }
                }
                // A name with no file yields null rather than an exception.
                return null;
            }
        }

        public string SaveSetting(WebTrustee setting)
        {
            lock (_lock)
            {
                // Tries UserSetting1, UserSetting2, and so on; if the first two exist, it saves
                // and returns "UserSetting3". The lock is re-entrant, so the nested SaveSetting
                // call can take it again. Holding it across the check and the write stops two
                // callers on this instance from picking the same name.
                int counter = 1;
                string settingName;
                while (true)
                {
                    settingName = "UserSetting" + counter;
                    if (!File.Exists(MakeFileName(settingName)))
                    {
                        SaveSetting(settingName, setting);
                        return settingName;
                    }
                    counter++;
                }
            }
        }

        public void SaveSetting(string settingName, WebTrustee setting)
        {
            lock (_lock)
            {
                XmlSerializer xml = new XmlSerializer(typeof(WebTrustee));
                string filename = MakeFileName(settingName);
                // File.Create overwrites an existing setting with the same name.
                using (FileStream fs = File.Create(filename))
                {
                    xml.Serialize(fs, setting);
                }
            }
        }
        public void DeleteSetting(string settingName)
        {
            lock (_lock)
            {
                string filename = MakeFileName(settingName);
                // Deleting a name that has no file does not throw.
                File.Delete(filename);
            }
        }

    }
}
