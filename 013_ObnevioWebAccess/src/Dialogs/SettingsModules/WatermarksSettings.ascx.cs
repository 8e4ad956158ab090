/*
 * Builds the optional-watermark section of a settings dialog from a UserSettings object that the
 * host must assign before the control loads. On the first request only, OnLoad does four things.
 * It reads the stored watermark id list, each id's definition, the export id and the
 * apply-on-export flag into private properties. It fills the position drop-downs, the watermark
 * list and the editor fields from those properties. It points the controls' client events at
 * script functions prefixed with this control's ClientID. It also serializes the same values into
 * a script global for that client code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Obnevio.WebAccess.Resources;

using Obnevio.WebAccess.Common.UserSettings;

using Obnevio.WebAccess.Controls;
using Obnevio.WebAccess.Common;
using LFSO91Lib;
using Obnevio.WebAccess.Common.Util;
using System.Web.Script.Serialization;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
	public partial class WatermarksSettings : System.Web.UI.UserControl
	{
		

		/// <summary>
		/// These four are set by LoadWatermarksSettingsFromUserAttributes and then read by
		/// PopulateControlValues and the initial-values script, so loading must happen first.
		/// </summary>
		private int[] m_optionalWatermarkList { get; set; }
		private WatermarkDefinition[] m_optionalWatermarkDefinitions { get; set; }
		private int m_optionalWatermarkExportIndex { get; set; }
		private bool m_optionalWatermarkUseExport { get; set; }

		

		private UserSettings m_userSettings;

		private LFDatabase m_db;

		protected override void OnLoad(EventArgs e)
		{
            

          


			base.OnLoad(e);
			// All setup runs only on the first request. On postbacks the controls keep their
			// state, and the script global is not emitted again.
			if (!Page.IsPostBack)
			{
				LoadWatermarksSettingsFromUserAttributes();
				PopulatePositionDropDownValues();
				PopulateControlValues();

				AddClientOnClickHandlers();

                string script = "";
                JavaScriptSerializer serializer = new JavaScriptSerializer();

                Dictionary<string, object> optionalWMValues = new Dictionary<string, object>();

                optionalWMValues["OptionalWatermarkList"] = m_optionalWatermarkList;
                optionalWMValues["OptionalWatermarkDefs"] = m_optionalWatermarkDefinitions;
                optionalWMValues["OptionalWatermarkExportIndex"] =  m_optionalWatermarkExportIndex;
                optionalWMValues["OptionalWatermarkUseExport"] = m_optionalWatermarkUseExport;

                // The result is a global assignment such as "X_initValues =
                // {"OptionalWatermarkList":[2,5],...};" when ClientID is X. It uses the same
                // prefix as the handler functions wired in AddClientOnClickHandlers.
                script = ClientID + "_initValues" + " = " + serializer.Serialize(optionalWMValues) +";";
                        
                InitialValues.Text = String.Format("<script>{0}</script>", script);

                ApplyOnExportCB.Text = StringTable.GetString("APPLY_WHEN_EXPORTING");

	


			}
		}

		private void AddClientOnClickHandlers()
		{
			// Each handler calls a client function named after this control's ClientID. The
			// trailing "return false" stops the button's default action, so these clicks never
			// post back.
			BttnNew.Attributes["onclick"] = string.Format("{0}_OnNewClick(); return false;", this.ClientID);
            BttnDelete.Attributes["onclick"] = string.Format("{0}_OnDeleteClick(); return false;", this.ClientID);
            BttnAdd.Attributes["onclick"] = string.Format("{0}_OnAddClick(); return false;", this.ClientID);
            BttnCancelAdd.Attributes["onclick"] = string.Format("{0}_OnCancelAddClick(); return false;", this.ClientID);
            OptionalWatermarksList.Attributes["onchange"] = string.Format("{0}_OnSelectedWMChange(); return false;", this.ClientID);
            WatermarkTextInput.Attributes["onchange"] = string.Format("{0}_OnWMDefChange(); return false;", this.ClientID);
            WatermarkTextInput.Attributes["onkeyup"] = string.Format("{0}_OnTBKeyUp(); return false;", this.ClientID);
            HorizontalDD.Attributes["onchange"] = string.Format("{0}_OnWMDefChange(); return false;", this.ClientID);
            VerticalDD.Attributes["onchange"] = string.Format("{0}_OnWMDefChange(); return false;", this.ClientID);
            RotationInput.Attributes["onchange"] = string.Format("{0}_OnWMDefChange(); return false;", this.ClientID);
            PercentInput.Attributes["onchange"] = string.Format("{0}_OnWMDefChange(); return false;", this.ClientID);

		}

		private void PopulateControlValues()
		{

			OptionalWatermarksList.Width = Unit.Pixel(250);
			OptionalWatermarksList.Items.Clear();
			// The placeholder occupies index 0, so each definition appears one position after its
			// place in the array.
			OptionalWatermarksList.Items.Add(StringTable.GetString("NO_WATERMARK_SELECTED"));
			OptionalWatermarksList.SelectedIndex = 0;
			if (m_optionalWatermarkDefinitions != null && m_optionalWatermarkDefinitions.Length > 0)
			{
				foreach (WatermarkDefinition wdef in m_optionalWatermarkDefinitions)
				{
					OptionalWatermarksList.Items.Add(new ListItem(wdef.WatermarkText, wdef.WatermarkIndex.ToString()));
					// The definition whose index equals the stored export id is selected and
					// copied into the editor fields. If none matches, the placeholder stays
					// selected and the editor stays empty. The position drop-downs are set by
					// index, so a stored position of 2 selects the third item.
					if (wdef.WatermarkIndex == m_optionalWatermarkExportIndex)
					{
						OptionalWatermarksList.SelectedValue = wdef.WatermarkIndex.ToString();
                        WatermarkTextInput.Value = wdef.WatermarkText;
                        HorizontalDD.SelectedIndex = wdef.HorizontalPosition;
                        VerticalDD.SelectedIndex = wdef.VerticalPosition;
                        RotationInput.Value = wdef.RotationAngle.ToString();
                        PercentInput.Value = wdef.SpanPercentage.ToString();
                        ApplyOnExportCB.Checked = m_optionalWatermarkUseExport;


					}
				}

                
                
                
			}
            else
			{
                // With no definitions, every editor control is disabled except BttnNew, BttnAdd
                // and BttnCancelAdd, which are left as they are.
                BttnDelete.Disabled = true;
                WatermarkTextInput.Disabled = true;
                HorizontalDD.Enabled = false;
                VerticalDD.Enabled = false;
                RotationInput.Disabled = true;
                PercentInput.Disabled = true;
                ApplyOnExportCB.Enabled = false;


			}

			

			
		}

		private void PopulatePositionDropDownValues()
		{
            HorizontalDD.Width = Unit.Pixel(110);
            // All items share the value "0". A position is identified only by its index: 0 is
            // left/top, 1 is middle, 2 is right/bottom.
            HorizontalDD.Items.Add(new ListItem(StringTable.GetString("LEFT"), "0"));
            HorizontalDD.Items.Add(new ListItem(StringTable.GetString("MIDDLE"), "0"));
            HorizontalDD.Items.Add(new ListItem(StringTable.GetString("RIGHT"), "0"));

			VerticalDD.Width = Unit.Pixel(110);
            VerticalDD.Items.Add(new ListItem(StringTable.GetString("TOP"), "0"));
            VerticalDD.Items.Add(new ListItem(StringTable.GetString("MIDDLE"), "0"));
            VerticalDD.Items.Add(new ListItem(StringTable.GetString("BOTTOM"), "0"));
			

		}

		public void LoadWatermarksSettingsFromUserAttributes()
		{
			// The list is stored as comma-separated ids. Each id's definition is held under its
			// own key, "OptionalWatermark" followed by the id.
			string optionalWatermarksListKey = m_userSettings["[Settings]OptionalWatermarkList"];

			List<int> idList = new List<int>();
			if (!string.IsNullOrEmpty(optionalWatermarksListKey))
			{
				// Empty entries are dropped, so "3,,7," yields the two ids 3 and 7.
				string[] numArray = optionalWatermarksListKey.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

				try
				{
					// If any entry fails to parse, such as in "3,x", the exception is logged and
					// the assignment never happens. The whole id list then stays empty and no
					// definitions are loaded.
					idList = new List<int>(from x in numArray select int.Parse(x));
				}
				catch (Exception ex)
				{
					Obnevio.WebAccess.Common.Logger.LogException(ex);

				}
			}

			List<WatermarkDefinition> optionalWatermarksDefs = new List<WatermarkDefinition>();
			for (int i = 0; i < idList.Count; i++)
			{
				int id = idList[i];
				// A listed id with no stored definition still gets a WatermarkDefinition, built
				// from whatever the lookup returns.
				string wmDef = m_userSettings["[Settings]OptionalWatermark" + id.ToString()];
				optionalWatermarksDefs.Add(new WatermarkDefinition(id, wmDef));
			}

			//For backwards compatibility, to check for ids of watermark definitions that were stored
			//without being added to the OptionalWatermarksList
			//Watermarks could only be stored individually without being added to the oWMList key prior to WA8;
			if(string.IsNullOrEmpty(m_userSettings["[Settings]OptionalWatermarkList"]) && 
				string.IsNullOrEmpty(m_userSettings["[Settings]OptionalWatermarkExport"]) && 
				string.IsNullOrEmpty(m_userSettings["[Settings]OptionalWatermarkUseExport"]))
			{
				
                // Scans keys OptionalWatermark1 through OptionalWatermark255 in ascending order.
                // Each non-empty one is added as both a definition and an id, so a stored
                // OptionalWatermark4 becomes id 4.
                for (int i = 1; i < 256; i++)
                {
                    string wmDef = m_userSettings["[Settings]OptionalWatermark" + i.ToString()];
                    if (!string.IsNullOrEmpty(wmDef) && !idList.Contains(i))
                    {
                        optionalWatermarksDefs.Add(new WatermarkDefinition(i, wmDef));
                        idList.Add(i);

                    }
                }
			}
			

			string optionalWatermarksExport = m_userSettings["[Settings]OptionalWatermarkExport"];
			if (!string.IsNullOrEmpty(optionalWatermarksExport))
			{
                int exportId = -1;
				if (int.TryParse(optionalWatermarksExport, out exportId))
				{
					// If the key is missing or not an integer, the export index keeps its default
					// of 0. The ids found by the compatibility scan start at 1, so none of those
					// match it.
					m_optionalWatermarkExportIndex = exportId;
				}
			}

            string optionalWatermarksUseExport = m_userSettings["[Settings]OptionalWatermarkUseExport"];

            // The flag is true only for a non-empty value that StringUtil.IsYesTrueOrOne accepts.
            m_optionalWatermarkUseExport = !String.IsNullOrEmpty(optionalWatermarksUseExport) && Obnevio.WebAccess.Common.StringUtil.IsYesTrueOrOne(optionalWatermarksUseExport);

            // The definitions and the id list are built in the same order, so position i in each
            // refers to the same watermark.
            m_optionalWatermarkDefinitions = optionalWatermarksDefs.ToArray();
            m_optionalWatermarkList = idList.ToArray();
		}

		public bool HasOptionalWatermarkRight{ get; set; }


		/// <summary>
		/// This must be assigned before OnLoad on the first request, because the loading code reads
		/// it without a null check.
		/// </summary>
		public UserSettings UserSettings
		{
			get
			{
				return m_userSettings;
			}
			set
			{
				m_userSettings = value;
			}
		}

		public LFDatabase Database
		{
			get
			{
				return m_db;
			}
			set
			{
				m_db = value;
			}
		}

		
	}
}
