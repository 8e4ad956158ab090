/*
 * Describes a folder tree node by path, name and type string.
 */
using System;

namespace WebAdminShared.DataObjects
{
    public class FolderNode
    {
        public String path { get; set; }

        public String name { get; set; }

        public String type { get; set; }
    }
}
