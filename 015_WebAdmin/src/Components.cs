using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Web;
using System.Xml.Serialization;

namespace WebAdmin
{
    [Serializable]
    public class WebComponent
    {
        public string Name;
        public string Title;
        public string HomeUrl;
        public string CssStyle;
        public bool Enabled;
        /// <summary>
        /// Not serialized; the title is resolved at read time from the resource key held in Title.
        /// </summary>
        [XmlIgnore]
        public string Title_Local
        {
            get {
                try
                {
                    return WebAdminResources.Properties.Resources.ResourceManager.GetString(this.Title);
                }
                catch 
                {
                    // Returned when the resource lookup throws; a missing key gives null rather
                    // than this text.
                    return "Unknow Name";
                }
            }
        }
    }

    public static class WebComponents
    {
        /// <summary>
        /// Evaluated once, on first use, and needs HttpContext.Current at that time.
        /// </summary>
        static string path = String.Format("{0}Components.xml", HttpContext.Current.Server.MapPath("~/"));

        static List<WebComponent> DefaultComponents = new List<WebComponent>() { 
                new WebComponent() { Name = "LFS", Title = "STR_OBNEVIO_SERVERS", HomeUrl = "../lfs/Home.aspx", CssStyle="home-lfs container", Enabled = true},
                new WebComponent() { Name = "QFA", Title = "QFA_STR_QUICK_FIELDS_AGENT_SERVERS", HomeUrl = "../qfa/Home.aspx", CssStyle="home-qfa container", Enabled = true},
                new WebComponent() { Name = "DPS", Title = "STR_DISTRIBUTED_PROCESSING_CLUSTERS", HomeUrl = "../dcc/Home.aspx", CssStyle="home-dps container", Enabled = true },
        };

        public static Dictionary<string, bool> ComponentsDic
        {
            get
            {
                // Duplicate component names in the file make ToDictionary throw.
                return Components.ToDictionary(component => component.Name, component => component.Enabled);
            }
        }
        
        public static List<WebComponent> Components 
        {
            // Reads the file again on every access, so edits take effect without a restart.
            get
            {
                XmlSerializer xs = new XmlSerializer(typeof(List<WebComponent>));
                try
                {
                    using (StreamReader sr = new StreamReader(path))
                    {
                        return xs.Deserialize(sr) as List<WebComponent>;
                    }
                }
                catch
                {
                    try
                    {
                        // CreateNew writes only a missing file; a file that failed to read is kept.
                        using (StreamWriter sw = new StreamWriter(new FileStream(path, FileMode.CreateNew)))
                        {
                            xs.Serialize(sw, DefaultComponents);
                        }
                    }
                    catch { } 

                    return DefaultComponents;                    
                }
            }
        }
    }
}
