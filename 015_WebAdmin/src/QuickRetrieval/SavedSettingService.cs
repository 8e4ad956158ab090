/*
 * Saves, reads, deletes and lists named trustee settings in the store reached through
 * SavedUserSettings.Instance, not through the HTTP session.
 */
using System;
using System.Linq;
using System.Web;
using WebAdmin.SavedSettings;
using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;

namespace WebAdmin.QuickRetrieval
{
	public class SavedSettingService:QuickRetrievalType
	{
		#region Constructors and Destructor
		public SavedSettingService()
			: base()
		{ }

		public SavedSettingService(HttpContext c)
		{
			Context = c;
		}

		#endregion

		#region PublicMethods
		public string SaveUserSettings(WebTrustee setting, string name)
		{
            SavedUserSettings savedUserSettings = SavedUserSettings.Instance;
			// A null or empty name lets the store pick the name and return it; either way the
			// caller gets back the name the setting was saved under.
			if (String.IsNullOrEmpty(name))
			{
				name = savedUserSettings.SaveSetting(setting);
			}
			else
			{
                savedUserSettings.SaveSetting(name, setting);
			}
			return name;
		}

		public WebTrustee GetSavedSetting(string name)
		{
            return SavedUserSettings.Instance.ReadSetting(name);
		}

		public void DeleteSavedSetting(string name)
		{
            SavedUserSettings.Instance.DeleteSetting(name);
		}

		public string[] GetSavedSettings()
		{
            return SavedUserSettings.Instance.GetSavedSettings().ToArray();
		}
		#endregion
	}
}
