/*
 * Reads the browse quick bar items from ToolbarXml on the first request and writes three values
 * per item into hidden inputs: the action, a show-text flag, and a title. Actions and flags are
 * joined by ";", and titles are serialized as a JSON array. All three stay aligned by item index.
 * ToolbarXml must be set before OnLoad runs. The localized label strings are public fields filled
 * when the control is constructed, and AddNode and AddAttribute are helpers that append to a given
 * XmlDocument.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Obnevio.WebAccess.Common.UserSettings;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    /// <summary>
    /// Summary description for BrowserToolbar.
    /// </summary>
    public class BrowserToolbar : System.Web.UI.UserControl
    {
        protected string JS_SUFFIX = ".js";
        protected string DOJO_FILE = "dojo.js";
        protected string DJCONFIG = "";
        protected string TOOLBAR_FLAG = "1";
        /// <summary>
        /// These initializers run when the control object is constructed, before OnLoad, using the
        /// string table as it stands at that point.
        /// </summary>
        public string showAll = Resources.StringTable.GetString("SHOW_ALL");
        public string edit = Resources.StringTable.GetString("EDIT");
        public string businessProcess = Resources.StringTable.GetString("BUSINESS_PROCESS");
        public string customize = Resources.StringTable.GetString("CUSTOMIZE");
        public string exportString = Resources.StringTable.GetString("EXPORT");
        public string recordManagement = Resources.StringTable.GetString("RECORD_MANAGEMENT");
        public string annotation = Resources.StringTable.GetString("ANNOTATION");
        public string metadata = Resources.StringTable.GetString("METADATA");

        protected HtmlInputHidden MadeChanges;
        protected HtmlInputHidden SelectedActions;
        protected HtmlInputHidden SelectedActionsShowText;
        protected HtmlInputHidden SelectedActionsTitle;

        protected string hDirection;

        private XmlDocument m_toolbarXml;
        private UserSettings m_userSettings;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            hDirection = Obnevio.WebAccess.Resources.StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";
            
            // Loading is skipped on postback so the hidden inputs keep the values the client
            // posted.
            if (!this.Page.IsPostBack)
            {
                LoadValues();
            }
        }

        protected void LoadValues()
        {
            List<string> showText = new List<string>();
            List<string> actionsList = new List<string>();
            List<string> titleList = new List<string>();
            // Only QuickBarItem elements under this exact root path are read; items placed
            // elsewhere in the document are ignored.
            XmlNodeList nodes = ToolbarXml.SelectNodes("/QuickBarDefinitions/BrowseQuickBar/QuickBarItem");
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode node = nodes[i];
                XmlNode actionNode = node.SelectSingleNode("Action");
                // A missing Action still adds an empty entry so every list keeps one slot per
                // item. For example, items with actions "A", none and "B" give "A;;B".
                if (actionNode != null)
                {
                    actionsList.Add(actionNode.InnerText);
                }
                else
                {
                    actionsList.Add("");
                }

                XmlNode titleNode = node.SelectSingleNode("Title");
                titleList.Add(titleNode == null ? "" : titleNode.InnerText);

                XmlAttribute attr = node.Attributes["ShowText"];
                // The attribute must read "true" in any letter case to give "1". A missing
                // attribute or any other value gives "0".
                if (attr != null && string.Equals(attr.InnerText, "true", StringComparison.InvariantCultureIgnoreCase))
                    showText.Add("1");
                else
                    showText.Add("0");
            }

            SelectedActions.Value = string.Join(";", actionsList.ToArray());
            SelectedActionsShowText.Value = string.Join(";", showText.ToArray());
            // Titles are JSON-encoded rather than ";"-joined, so a title containing ";" or quotes
            // still arrives intact on the client.
            SelectedActionsTitle.Value = new JavaScriptSerializer().Serialize(titleList.ToArray());
        }


        /// <summary>
        /// Creates an element in the empty namespace, appends it as the last child of the given
        /// node, and returns it so callers can nest further.
        /// </summary>
        private XmlNode AddNode(XmlDocument xmldoc, XmlNode node, String name)
        {
            XmlNode returnVal = xmldoc.CreateNode(XmlNodeType.Element, name, "");
            node.AppendChild(returnVal);
            return returnVal;
        }

        /// <summary>
        /// Creates the attribute, sets its value, and appends it to the node. If the node already
        /// has an attribute of that name, it is replaced.
        /// </summary>
        private XmlAttribute AddAttribute(XmlDocument xmldoc, XmlNode node, String name, String value)
        {
            XmlAttribute returnVal = xmldoc.CreateAttribute(name);
            returnVal.Value = value;
            node.Attributes.Append(returnVal);
            return returnVal;
        }

        /// <summary>
        /// The xml document that contains the toolbar item definitions entered by the user.
        /// </summary>
        public XmlDocument ToolbarXml
        {
            get
            {
                return m_toolbarXml;
            }
            set
            {
                m_toolbarXml = value;
            }
        }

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
    }
}
