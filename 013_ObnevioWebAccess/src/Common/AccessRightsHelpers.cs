using System.Collections.Generic;
using System.Linq;
using System.Text;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common
{
    /// <summary>
    /// The entry rights the access rights dialog offers, their resource names
    /// (ACCESS_RIGHT_&lt;name&gt;_DESC) and the three-letter codes rights travel in to the browser.
    /// </summary>
    public class AccessRightsHelpers
    {
        public static readonly AccessRightsHelpers Instance = new AccessRightsHelpers();

        /// <summary>Order of the rights in a rights string; <see cref="entryRightsStringOrderAbbr"/> holds their codes.</summary>
        public static readonly Access_Right[] entryRightsStringOrder =
        {
            Access_Right.Browse, Access_Right.Read, Access_Right.WriteContent, Access_Right.WriteMetadata, Access_Right.Rename,
            Access_Right.Delete, Access_Right.CreateFolder, Access_Right.CreateDocument, Access_Right.ReadSecurity,
            Access_Right.WriteSecurity, Access_Right.SeeThroughRedactions, Access_Right.Annotate, Access_Right.RecordProperties,
            Access_Right.VersionControl, Access_Right.Move, Access_Right.Export, Access_Right.Volume
        };

        static readonly string[] entryRightsNames =
        {
            "ENTRY_BROWSE", "ENTRY_READ", "ENTRY_WRITE_CONTENT", "ENTRY_WRITE_PROP", "ENTRY_RENAME", "ACCESS_DELETE",
            "ENTRY_CREATE_FOLDER", "ENTRY_CREATE_DOC", "ACCESS_READ_ACL", "ACCESS_WRITE_ACL", "ENTRY_SEE_THROUGH_REDACTIONS",
            "ENTRY_ANNOTATE", "ENTRY_SET_EVENT_DATE", null, null, null, null
        };

        public static readonly string[] entryRightsStringOrderAbbr =
        {
            "Bro", "Rea", "WrC", "WrM", "Ren", "Del", "CrF", "CrD", "RdS", "WrS", "StR", "Ann", "Rec", "Ver", "Mov", "Exp", "Vol"
        };

        /// <summary>The rights the dialog lets a user set (records rights only with records management).</summary>
        public Access_Right[] getValidEntryAccessRights(LFServer server)
        {
            bool recordsManagement = server != null && server.HasFeature("Records Management");
            return entryRightsStringOrder.Where((r, i) => entryRightsNames[i] != null && (r != Access_Right.RecordProperties || recordsManagement)).ToArray();
        }

        /// <summary>The resource names of <see cref="getValidEntryAccessRights"/>, in the same order.</summary>
        public string[] getValidEntryAccessRightsString(LFServer server)
        {
            return getValidEntryAccessRights(server).Select(r => entryRightsNames[System.Array.IndexOf(entryRightsStringOrder, r)]).ToArray();
        }

        /// <summary>The codes of the rights held, e.g. "BroReaWrC".</summary>
        internal static string ToRightsString(ILFEffectiveRights rights)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < entryRightsStringOrder.Length; i++)
            {
                if (rights.get_HasRight(entryRightsStringOrder[i]))
                {
                    sb.Append(entryRightsStringOrderAbbr[i]);
                }
            }
            return sb.ToString();
        }
    }
}
