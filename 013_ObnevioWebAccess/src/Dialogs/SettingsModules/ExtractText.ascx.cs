/*
 * Settings panel for PDF text extraction. On every load it sets the localised labels and looks up
 * the user settings for the repository named by the db query value. On a first load it checks one
 * of the two radio buttons from the native-extraction setting and sets the checkbox from the
 * automatic-extraction setting.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Resources;
using LFSO91Lib;


namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
		public class ExtractText : System.Web.UI.UserControl
		{
			protected System.Web.UI.WebControls.RadioButton NativeButton;
			protected System.Web.UI.WebControls.RadioButton IFilterButton;
			protected System.Web.UI.WebControls.CheckBox AutomaticallyExtractCheck;
			
			#region Protected Methods

			protected override void OnLoad( EventArgs e )
			{
				base.OnLoad( e );

                NativeButton.Text = StringTable.GetString("USE_NATIVE_TEXT_EXTRACTION");
                IFilterButton.Text = StringTable.GetString("USE_IFILTER_TEXT_EXTRACTION");

                string RepositoryName = Request.QueryString[ "db" ];
                ConnectionManager cm = WebAccessSession.GetSessionObject().ConnectionManager;
                UserSettings us = cm.GetUserSettings(cm.GetRepositoryByName(RepositoryName));
                // The stored values are shown on the first load only; a postback keeps the posted ones.
                if (!Page.IsPostBack)
                {
                    NativeButton.Checked = us.UseNativePdfTextExtract;
                    // The two buttons are set as opposites, so exactly one starts checked.
                    IFilterButton.Checked = !NativeButton.Checked;
                }

                AutomaticallyExtractCheck.Text = StringTable.GetString("AUTO_EXTRA_TEXT");
                if (!Page.IsPostBack)
                {
                    AutomaticallyExtractCheck.Checked = us.AutoExtractTextForOP;
                }

			}
			#endregion
		}
	
}
