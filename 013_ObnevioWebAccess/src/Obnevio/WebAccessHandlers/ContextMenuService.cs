/*
 * Builds a JSON description of context menus from XML, preferring a file under the site's Config
 * folder and falling back to an embedded resource. GetContextMenuItems turns each child of the
 * ContextMenus root into a dictionary key whose value lists that child's own children, each
 * converted by the recursive GetContextItem. The serialized text is kept in a static field shared
 * by every handler instance, so the XML is read once and later edits are not seen while the
 * application domain lives.
 */
using System;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Obnevio.WebAccess.Common.Util;

namespace Obnevio.WebAccessHandlers
{
    public class ContextMenuService : BaseWAIHttpHandler
    {
        /// <summary>
        /// The serialized context menu items, cached after the first request.
        /// </summary>
        private static string s_cachedSerializedContextItem;

        /// <summary>
        /// Gets the serialized list of available menu items.
        /// </summary>
        [WAWebMethod]
        public string GetContextMenuItems()
        {
            try
            {
                // Serializing a dictionary always yields at least "{}", so after one successful
                // build this check always returns the cached text.
                if (!string.IsNullOrEmpty(s_cachedSerializedContextItem))
                {
                    return s_cachedSerializedContextItem;
                }

                string xmlPath = context.Server.MapPath("~/Config/CustomContextMenu.xml");
                XmlDocument xmlDoc = null;
                if (File.Exists(xmlPath))
                {
                    xmlDoc = new XmlDocument();
                    // With no resolver, external DTDs and entities referenced by the XML are not
                    // fetched.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(xmlPath);
                }

                if (xmlDoc == null)
                {
                    xmlDoc = new XmlDocument();
                    xmlDoc.XmlResolver = null;
                    Assembly _localAssembly = Assembly.GetExecutingAssembly();
                    Stream _xmlStream = _localAssembly.GetManifestResourceStream("Obnevio.WebAccess.ReleaseConfig.CustomContextMenu.xml");
                    xmlDoc.Load(_xmlStream);
                }

                Dictionary<string, object> serializedDocument = new Dictionary<string, object>();
                if (xmlDoc != null)
                {
                    // If the root element is missing, root is null and the loop throws, which the
                    // catch below standardizes. For example, a Grid element with two items gives
                    // {"Grid":[item,item]}.
                    XmlNode root = xmlDoc.SelectSingleNode("/ContextMenus");
                    for (int r = 0; r < root.ChildNodes.Count; r++)
                    {
                        List<ContextItem> children = new List<ContextItem>();
                        for (int c = 0; c < root.ChildNodes[r].ChildNodes.Count; c++)
                        {
                            children.Add(GetContextItem(root.ChildNodes[r].ChildNodes[c]));
                        }

                        // Two top-level menus with the same element name share one key, and the
                        // later one replaces the earlier.
                        serializedDocument[root.ChildNodes[r].Name] = children;
                    }
                }

                JavaScriptSerializer serializer = new JavaScriptSerializer();
                s_cachedSerializedContextItem = serializer.Serialize(serializedDocument);
                return s_cachedSerializedContextItem;
            }
            catch (Exception e)
            {
                throw ErrorHandler.Standardize(e);
            }
        }

        /// <summary>
        /// An element without an Action child becomes a spacer and its other children are ignored.
        /// Action and StringTableName lose line breaks, are upper-cased and trimmed, so " open\r\n"
        /// becomes "OPEN"; Name only loses line breaks.
        /// </summary>
        private ContextItem GetContextItem(XmlNode node)
        {
            ContextItem item = new ContextItem();
            XmlNode child = node.SelectSingleNode("Action");
            if (child != null)
            {
                item.Action = child.InnerText.Replace("\r\n", "").ToUpper().Trim();

                child = node.SelectSingleNode("StringTableName");
                if (child != null)
                {
                    item.StringTableName = child.InnerText.Replace("\r\n", "").ToUpper().Trim();
                }

                child = node.SelectSingleNode("Name");
                if (child != null)
                {
                    item.Name = child.InnerText.Replace("\r\n", "");
                }

                child = node.SelectSingleNode("Children");
                if (child != null)
                {
                    item.IsMenu = true;
                    // Every child node is converted, so an XML comment here becomes a spacer.
                    item.MenuChildren = new ContextItem[child.ChildNodes.Count];
                    for (int c = 0; c < child.ChildNodes.Count; c++)
                    {
                        item.MenuChildren[c] = GetContextItem(child.ChildNodes[c]);
                    }
                }
            }
            else
            {
                item.IsSpacer = true;
            }

            return item;
        }

        /// <summary>
        /// JavaScriptSerializer writes these public fields as JSON properties; MenuChildren stays
        /// null unless a Children element exists.
        /// </summary>
        public class ContextItem
        {
            public string StringTableName;
            public string Name;
            public string Action;
            public bool IsMenu;
            public bool IsSpacer;
            public ContextItem[] MenuChildren;
        }
    }
}
