/*
 * Settings panel for the document viewer. On a first load it fills the zoom and page-change
 * dropdowns with fixed value codes. It then selects the stored default zoom, the zoom behaviour on
 * page change, annotation linking and the default annotation protection, all read from
 * UserSettings. UserSettings must be assigned before a first-load OnLoad, because LoadValues reads
 * from it. On postbacks the controls keep their posted state.
 */
using System;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
	/// <summary>
	/// Summary description for DocumentViewerGeneral.
	/// </summary>
	public partial  class DocumentViewerGeneral : System.Web.UI.UserControl
	{
		/// <summary>
		/// Assigned only through the UserSettings property.
		/// </summary>
		private UserSettings m_userSettings;

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			// LoadInputs must run before LoadValues, so that the options exist when LoadValues
			// selects values.
			if (!Page.IsPostBack)
			{
				LoadInputs();
				LoadValues();
			}
		}

		protected void LoadInputs()
		{
			// Codes 0, 1 and 2 are fit modes and the rest are percentages. The switch in
			// LoadValues uses the same codes.
			ZoomTo.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("FIT_WINDOW"), "0"));
			ZoomTo.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("FIT_WIDTH"), "1"));
			ZoomTo.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("FIT_HEIGHT"), "2"));
			ZoomTo.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("25%"), "25"));
			ZoomTo.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("50%"), "50"));
			ZoomTo.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("75%"), "75"));
			ZoomTo.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("100%"), "100"));
			ZoomTo.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("200%"), "200"));
			ZoomTo.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("400%"), "400"));

			ChangingPages.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("RESTORES_DEFAULT_ZOOM"), "0"));
			ChangingPages.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("KEEPS_ZOOM"), "1"));
			ChangingPages.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("KEEPS_ZOOM_AND_POSITION"), "2"));
		}

		protected void LoadValues()
		{
			// Determine the initial zoom value
			string defZoom = m_userSettings["[SETTINGS]DefaultZoom"];
			// Any stored value that is not one of the list codes, including null, falls back to
			// "1", the fit-width entry.
			switch (defZoom)
			{
				case "0":
					ZoomTo.Value = "0";
					break;
				case "1":
					ZoomTo.Value = "1";
					break;
				case "2":
					ZoomTo.Value = "2";
					break;
				case "25":
					ZoomTo.Value = "25";
					break;
				case "50":
					ZoomTo.Value = "50";
					break;
				case "75":
					ZoomTo.Value = "75";
					break;
				case "100":
					ZoomTo.Value = "100";
					break;
				case "200":
					ZoomTo.Value = "200";
					break;
				case "400":
					ZoomTo.Value = "400";
					break;
				default:
					ZoomTo.Value = "1";
					break;
			}
			
			// Which method to use for zoom settings
			string kzf = m_userSettings["[SETTINGS]KeepZoomFactor"];
			// A missing or unknown value selects "1", keeps zoom.
			switch (kzf)
			{
				case "0":
					ChangingPages.Value = "0";
					break;
				case "1":
					ChangingPages.Value = "1";
					break;
				case "2":
					ChangingPages.Value = "2";
					break;
				default:
					ChangingPages.Value = "1";
					break;
			}

			// Only the exact string "No" unchecks the box. A missing setting or any other value
			// leaves it checked.
			if (String.Equals(m_userSettings["[SETTINGS]LinkNewAnnotations"], "No"))
			{
				LinkNewAnnButton.Checked = false;
			}
			else
			{
				LinkNewAnnButton.Checked = true;
			}

			//
			// Initialize default ann restriction combo box items
			//
			DefaultAnnProtection.Items.Clear();
			DefaultAnnProtection.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("ANN_TYPE_NORMAL"), "0"));
			DefaultAnnProtection.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("ANN_TYPE_PRIVATE"), "1"));
			DefaultAnnProtection.Items.Add(new System.Web.UI.WebControls.ListItem(StringTable.GetString("ANN_TYPE_PROTECTED"), "2"));

			//
			// Set the default ann restriction level
			//
			string defAnnotationState = m_userSettings["[SETTINGS]DefaultAnnotationState"];
			// An empty or missing setting leaves the list's default selection. A value other than
			// 0, 1 or 2 makes the SelectedValue setter throw.
			if (!String.IsNullOrEmpty(defAnnotationState))
			{
				DefaultAnnProtection.SelectedValue = defAnnotationState;
			}
		}

 		/// <summary>
		/// get/set for User's web access settings.
		/// </summary>
		public UserSettings UserSettings
		{
			get { return m_userSettings; }
			set { m_userSettings = value; }
		}
	}
}
