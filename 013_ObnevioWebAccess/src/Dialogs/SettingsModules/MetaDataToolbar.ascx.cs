/*
 * Hands the metadata toolbar's current layout to the page as two hidden fields. On the first
 * request, LoadValues reads each QuickBarItem under the metadata quick bar in the supplied XML. It
 * writes the items' actions and show-text flags as two semicolon-joined lists in matching order.
 * ToolbarXml must be assigned before that first load, and hDirection gives the markup the text
 * direction.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Xml;
using System.Collections;

namespace Obnevio.WebAccess.Dialogs.SettingsModules
{
    public class MetadataToolbar : System.Web.UI.UserControl
    {
        protected string hDirection;
        protected string TOOLBAR_FLAG = "4";
        XmlDocument m_toolbarXml;
        Common.UserSettings.UserSettings m_userSettings;

        protected HtmlInputHidden MadeChanges;
        protected HtmlInputHidden SelectedActions;
        protected HtmlInputHidden SelectedActionsShowText;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            hDirection = Resources.StringTable.GetString("_DIRECTION") == "rtl" ? "right" : "left";
            if (!Page.IsPostBack)
            {
                LoadValues();
            }
        }

        /// <summary>
        /// Produces one entry per metadata QuickBarItem in both lists, in document order, so the
        /// two hidden fields line up position by position.
        /// </summary>
        protected void LoadValues()
        {
            ArrayList selectedActionsShowText = new ArrayList();
            ArrayList selectedActions = new ArrayList();

            // Reads the metadata quick bar section; a null ToolbarXml would fail at this call.
            XmlNodeList items = ToolbarXml.SelectNodes("/QuickBarDefinitions/MetadataQuickBar/QuickBarItem");
            for (int i = 0; i < items.Count; i++)
            {
                XmlNode item = items[i];

                XmlNode actionNode = item.SelectSingleNode("Action");
                if (actionNode != null)
                {
                    selectedActions.Add(actionNode.InnerText);
                }
                else
                {
                    // An empty placeholder for an item with no Action child keeps the action list
                    // aligned with the flag list.
                    selectedActions.Add("");
                }

                // Only "true", in any letter case, yields "1"; an absent attribute or any other
                // text yields "0".
                XmlAttribute showTextAttribute = item.Attributes["ShowText"];
                if (showTextAttribute != null && string.Equals(showTextAttribute.InnerText, "true", StringComparison.InvariantCultureIgnoreCase))
                {
                    selectedActionsShowText.Add("1");
                }
                else
                {
                    selectedActionsShowText.Add("0");
                }
            }

            // Example: items with actions "Edit" (ShowText="true") and "Save" (no ShowText) give
            // "Edit;Save" and "1;0".
            SelectedActions.Value = string.Join(";", (string[])(selectedActions.ToArray(typeof(string))));
            SelectedActionsShowText.Value = string.Join(";", (string[])(selectedActionsShowText.ToArray(typeof(string))));
        }

        /// <summary>
        /// Creates an element with an empty namespace URI, appends it as the last child of node,
        /// and returns it.
        /// </summary>
        private XmlNode AddNode(XmlDocument xmldoc, XmlNode node, string name)
        {
            XmlNode ret = xmldoc.CreateNode(XmlNodeType.Element, name, "");
            node.AppendChild(ret);
            return ret;
        }

        /// <summary>
        /// Creates the attribute on xmldoc, assigns its value, appends it to node's attributes, and
        /// returns it.
        /// </summary>
        private XmlAttribute AddAttribute(XmlDocument xmldoc, XmlNode node, string name, string value)
        {
            XmlAttribute att = xmldoc.CreateAttribute(name);
            att.Value = value;
            node.Attributes.Append(att);
            return att;
        }

        public XmlDocument ToolbarXml
        {
            get { return m_toolbarXml; }
            set { m_toolbarXml = value; }
        }

        public Common.UserSettings.UserSettings UserSettings
        {
            get { return m_userSettings; }
            set { m_userSettings = value; }
        }

    }
}
