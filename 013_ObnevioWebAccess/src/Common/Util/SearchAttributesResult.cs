using System.Collections.Generic;
using System.Linq;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>What a search can be built from in a repository: templates, fields, tags and volumes.</summary>
    public class SearchAttributesResult
    {
        public string[] Templates { get; set; }
        /// <summary>Field name to field type.</summary>
        public Dictionary<string, string> Fields { get; set; }
        public string[] Tags { get; set; }
        public string[] Volumes { get; set; }

        internal static SearchAttributesResult Load(LFDatabase database)
        {
            // Tags holds only the tags the current connection is authorized for. ToDictionary
            // throws ArgumentException if two template fields share a name.
            return new SearchAttributesResult
            {
                Templates = database.GetAllTemplates().Cast<LFTemplate>().Select(t => t.Name).ToArray(),
                Fields = database.GetAllTemplateFields().Cast<LFTemplateField>().ToDictionary(f => f.Name, f => f.Type.ToString()),
                Tags = database.CurrentConnection.GetAuthorizedTags().Cast<LFTag>().Select(t => t.Name).ToArray(),
                Volumes = database.GetAllVolumes().Cast<LFVolume>().Select(v => v.Name).ToArray()
            };
        }
    }
}
