using System;

namespace Obnevio.WebAccess.Dialogs.OfficePlugin
{
	/// <summary>
	/// Page prompts the user to allow the plugin to install.
	/// </summary>
	public partial class Running : DialogPage
	{
        protected override void OnLoad(EventArgs e)
		{
			// Set before base.OnLoad so the setting is in place when the base page runs.
			ShowCancel = false;

			base.OnLoad(e);
		}
	}
}
