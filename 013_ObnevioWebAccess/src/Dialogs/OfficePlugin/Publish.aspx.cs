/*
 * Builds the Office plugin download dialog. The update flag picks the upgrade or first-install
 * wording, and isX64 picks the 32- or 64-bit installer path from the string table. That path is
 * used both as the download link and, mapped on the server, to report the file size in the label.
 * When requested, an extra link is shown whose text depends on the action. OfficePluginLPSize
 * reports the size of a second installer in the same way.
 */
using System;
using System.IO;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.Dialogs.OfficePlugin
{
	/// <summary>
	/// Page displays Office Plugin download link.
	/// </summary>
	public partial class Publish : DialogPage
	{
		/// <summary>
		/// Property to determine if we are showing the 32 bit or 64 bit installer
		/// </summary>
		public bool isX64 = false;

		/// <summary>
		/// Property holding the action that was executing if we were checking out or checking in.
		/// </summary>
		public string action = null;

        protected override void OnLoad(EventArgs e)
		{
			bool fUpdate = StringUtil.IsYesTrueOrOne(Request["update"]);
			OKName = fUpdate ? 
				Obnevio.WebAccess.Resources.StringTable.GetString("CONTINUE_WITHOUT_UPGRADING") : 
				Obnevio.WebAccess.Resources.StringTable.GetString("CLOSE");
			
			ShowCancel = false;
			
			// isX64 must be set before OfficePluginSize is read below, because that property
			// chooses the installer path from it.
			isX64 = StringUtil.IsYesTrueOrOne(Request["isX64"]);
			action = Request["action"];

			DownloadButton.Title = Obnevio.WebAccess.Resources.StringTable.GetString("OFFICEPLUGIN_DOWNLOAD_TITLE");
			// The link points two folders up from this page. OfficePluginSize rebuilds the same
			// path from the same keys.
			DownloadButton.HRef = "../../" + (
					isX64 ? 
						Obnevio.WebAccess.Resources.StringTable.GetString("_OFFICEPLUGIN_INSTALL_LOCATION_X64") : 
						Obnevio.WebAccess.Resources.StringTable.GetString("_OFFICEPLUGIN_INSTALL_LOCATION_X86")
					);
			if (fUpdate)
			{
				ButtonWidth = "20em";	// make the OK button a little wider, because it's longer text
				Title = GetString("OFFICEPLUGIN_PUBLISH_UPGRADE_TITLE");	
				// The current version taken from the request is HTML-encoded before it goes into
				// the literal. It is the first format argument, and the available version is the
				// second.
				UpgradePrompt.Text = string.Format(Obnevio.WebAccess.Resources.StringTable.GetString("OFFICE_PLUGIN_UPGRADE_PROMPT"),
					Server.HtmlEncode(Request["curver"]), Global.AvailableOfficePluginVersion(Server));
			}
			string downloadFormatString = fUpdate ?
				Obnevio.WebAccess.Resources.StringTable.GetString("CLICK_TO_UPGRADE_FORMATTER") :
				Obnevio.WebAccess.Resources.StringTable.GetString("CLICK_TO_DOWNLOAD_FORMATTER");
			lblDownloadLabel.Text = string.Format(downloadFormatString, OfficePluginSize);
			// The export link is set to display inline only when showExportLink is yes, true or
			// one. Any action other than CheckOut or CheckIn gets the export wording.
			if (StringUtil.IsYesTrueOrOne(Request["showExportLink"]))
			{
				linkOfficeExport.Style["display"] = "inline";
				if (action == "CheckOut")
				{
					linkOfficeExport.InnerText = Resources.StringTable.GetString(
						"OFFICE_PLUGIN_INSTALL_JUST_CHECKOUT");
				}
				else if (action == "CheckIn")
				{
					linkOfficeExport.InnerText = Resources.StringTable.GetString(
						"OFFICE_PLUGIN_INSTALL_JUST_CHECKIN");
				}
				else
				{
					linkOfficeExport.InnerText = Resources.StringTable.GetString(
						"OFFICE_PLUGIN_INSTALL_JUST_EXPORT");
				}
			}

			base.OnLoad(e);
		}

		/// <summary>
		/// Computes the size of the Office Plugin installer.
		/// </summary>
		protected string OfficePluginSize
		{
			get 
			{ 
				string installerPath = "../../" + (isX64 ? 
					Obnevio.WebAccess.Resources.StringTable.GetString("_OFFICEPLUGIN_INSTALL_LOCATION_X64") : 
					Obnevio.WebAccess.Resources.StringTable.GetString("_OFFICEPLUGIN_INSTALL_LOCATION_X86"));
				
				// FileInfo.Length throws if the mapped installer file does not exist.
				FileInfo fi = new FileInfo(Server.MapPath(
					installerPath));
				double b = fi.Length;
				string suffix = @"b"; // bytes
				// Each step divides by 1024 while the value is still at least 1024, stopping at
				// TB. For example, 5,400,000 bytes becomes 5273.4 KB, then about 5.15 MB, and is
				// shown as "5.1 MB".
				if (b >= 1024)
				{
					b = b / 1024;
					suffix = @"KB";
				}
				if (b >= 1024)
				{
					b = b / 1024;
					suffix = @"MB";
				}
				if (b >= 1024)
				{
					b = b / 1024;
					suffix = @"GB";
				}
				if (b >= 1024)
				{
					b = b / 1024;
					suffix = @"TB";
				}
				// Math.Round defaults to rounding halves to even. ToString uses the current
				// culture, so the decimal separator may be a comma.
				return Math.Round(b, 1).ToString() + @" " + suffix;
			}
		}

		/// <summary>
		/// Computes the size of the installer for Scanner Launch Pad.
		/// </summary>
		protected string OfficePluginLPSize
		{
			// Uses the same unit conversion as OfficePluginSize, applied to the installer at the
			// _SCANNING_LP_INSTALL_LOCATION path.
			get 
			{ 
				FileInfo fi = new FileInfo(Server.MapPath(
					"../../" + Obnevio.WebAccess.Resources.StringTable.GetString("_SCANNING_LP_INSTALL_LOCATION")));
				double b = fi.Length;
				string suffix = @"b"; // bytes
				if (b >= 1024)
				{
					b = b / 1024;
					suffix = @"KB";
				}
				if (b >= 1024)
				{
					b = b / 1024;
					suffix = @"MB";
				}
				if (b >= 1024)
				{
					b = b / 1024;
					suffix = @"GB";
				}
				if (b >= 1024)
				{
					b = b / 1024;
					suffix = @"TB";
				}
				return Math.Round(b, 1).ToString() + @" " + suffix;
			}
		}
	}
}
