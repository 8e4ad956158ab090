/*
 * Settings panel for handling name conflicts on new documents. It has one radio group for
 * non-versioned documents and one for versioned documents. Stored codes are loaded into the radios
 * only on a first load. SaveValues maps the checked radios back to numeric codes and writes both
 * to UserSettings, so UserSettings must be assigned before either step.
 */
using System;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
	/// <summary>
	/// Summary description for NewDocNameConflictSettings.
	/// </summary>
	public partial class NewDocNameConflict : System.Web.UI.UserControl
	{
		private UserSettings m_userSettings;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			NotVersionOptionPrompt.Text = StringTable.GetString("ALWAYS_PROMPT_PROMPT");
			NotVersionOptionRename.Text = StringTable.GetString("ADD_AS_NEW_DOC_AND_RENAME_PROMPT");
			// Only the non-versioned group has an overwrite option. The versioned group offers
			// prompt, rename and new version.
			NotVersionOptionNewVersion.Text = StringTable.GetString("ADD_AS_NEW_VERSION_PROMPT");
			NotVersionOptionOverwrite.Text = StringTable.GetString("OVERWRITE_EXISTING_DOCUMENT");
			VersionOptionPrompt.Text = StringTable.GetString("ALWAYS_PROMPT_PROMPT");
			VersionOptionRename.Text = StringTable.GetString("ADD_AS_NEW_DOC_AND_RENAME_PROMPT");
			VersionOptionNewVersion.Text = StringTable.GetString("ADD_AS_NEW_VERSION_PROMPT");

			if (!Page.IsPostBack)
			{
				LoadValues();
			}
		}

		protected void LoadValues()
		{
			// Both codes start at 0, meaning prompt. TryParse also yields 0 for text such as
			// "abc", so that selects prompt as well.
			int nonVersionedConflictAction = 0;
			int versionedConflictAction = 0;

			string nonVersionedConflictActionSetting = m_userSettings["[SETTINGS]ImportNameConflictOption"];
			string VersionedConflictActionSetting = m_userSettings["[SETTINGS]ImportNameConflictVersionControlOption"];
			// A null or empty setting skips parsing and keeps 0.
			if (!String.IsNullOrEmpty(nonVersionedConflictActionSetting))
			{
				Int32.TryParse(nonVersionedConflictActionSetting, out nonVersionedConflictAction);
			}
			if (!String.IsNullOrEmpty(VersionedConflictActionSetting))
			{
				Int32.TryParse(VersionedConflictActionSetting, out versionedConflictAction);
			}

			SetNoVersionedCheckGroup(nonVersionedConflictAction);
			SetVersionedCheckGroup(versionedConflictAction);
		}

		private void SetVersionedCheckGroup(int importNameConflictVersionControlOptionInt)
		{
			// All three are cleared first, so exactly one is checked after the switch.
			VersionOptionPrompt.Checked = false;
			VersionOptionRename.Checked = false;
			VersionOptionNewVersion.Checked = false;

			// 1 is rename, 2 is new version, and 0 or any other value is prompt. For example, a
			// stored 3, which only the other group uses, selects prompt here.
			switch (importNameConflictVersionControlOptionInt)
			{
				case 1:
					VersionOptionRename.Checked = true;
					break;
				case 2:
					VersionOptionNewVersion.Checked = true;
					break;
				case 0:
					VersionOptionPrompt.Checked = true;
					break;
				default:
					VersionOptionPrompt.Checked = true;
					break;
			}
		}

		private void SetNoVersionedCheckGroup(int importNameConflictOptionInt)
		{
			NotVersionOptionPrompt.Checked = false;
			NotVersionOptionRename.Checked = false;
			NotVersionOptionNewVersion.Checked = false;
			NotVersionOptionOverwrite.Checked = false;

			// 1 is rename, 2 is new version, 3 is overwrite, and 0 or any other value is prompt.
			switch (importNameConflictOptionInt)
			{
				case 1:
					NotVersionOptionRename.Checked = true;
					break;
				case 2:
					NotVersionOptionNewVersion.Checked = true;
					break;
				case 3:
					NotVersionOptionOverwrite.Checked = true;
					break;
				case 0:
					NotVersionOptionPrompt.Checked = true;
					break;
				default:
					NotVersionOptionPrompt.Checked = true;
					break;
			}
		}

		public void SaveValues()
		{
			string nonVersionedConflictAction = "0";
			string VersionedConflictAction = "0";

			// The first checked radio in this order wins. If none is checked, the code stays "0".
			if (NotVersionOptionPrompt.Checked)
			{
				nonVersionedConflictAction = "0";
			}
			else if (NotVersionOptionRename.Checked)
			{
				nonVersionedConflictAction = "1";
			}
			else if (NotVersionOptionNewVersion.Checked)
			{
				nonVersionedConflictAction = "2";
			}
			else if (NotVersionOptionOverwrite.Checked)
			{
				nonVersionedConflictAction = "3";
			}

			if (VersionOptionPrompt.Checked)
			{
				VersionedConflictAction = "0";
			}
			else if (VersionOptionRename.Checked)
			{
				VersionedConflictAction = "1";
			}
			else if (VersionOptionNewVersion.Checked)
			{
				VersionedConflictAction = "2";
			}

			// The codes are written as strings, in the same form LoadValues parses, so saving and
			// then reloading restores the same selection.
			m_userSettings["[SETTINGS]ImportNameConflictOption"] = nonVersionedConflictAction;
			m_userSettings["[SETTINGS]ImportNameConflictVersionControlOption"] = VersionedConflictAction;
		}

		/// <summary>
		/// user settings
		/// </summary>
		public UserSettings UserSettings
		{
			set
			{
				m_userSettings = value;
			}
			get
			{
				return m_userSettings;
			}
		}
	}
}
