/*
 * Exposes field and field-security operations for a named server and repository by forwarding them
 * to the field handler of the session's cached connection. Grid methods page the handler's arrays
 * in memory and, for field lists, flag whether the session clipboard holds copied fields. Copy and
 * paste form a two-step sequence. CopyFields stores the source server, repository and IDs in the
 * clipboard, and PasteFields later opens a connection to that source and passes it to the handler
 * of the destination. Privilege checks return single booleans or fixed-order arrays that callers
 * index by position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

using WebAdminShared.DataObjects;
using WebAdminShared.Interfaces;
using WebAdminUtil;
using WebAdmin;

namespace WebAdmin.QuickRetrieval
{
    public class FieldService : QuickRetrievalType
    {
        public FieldService()
        {
        }

        public FieldService(System.Web.HttpContext c)
        {
            this.Context = c;
        }

        /// <summary>
        /// Asks the session's connection cache for the connection on each call, so no handler is
        /// held between requests.
        /// </summary>
        private IField GetFieldHandler(string serverNameName, string repoName)
        {
            IRepositoryConnection conn = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverNameName, repoName,Context.Session);
            return conn.Field();
        }

        public string[] GetAllFieldNames(string serverName, string repoName)
        {
            // Returns only the names, whereas GetAllFields returns the full field objects.
            return GetFieldHandler(serverName, repoName).GetAllFieldNames();
        }

        public WebField[] GetAllFields(string serverName, string repoName)
        {
            // Calls the handler with false, unlike GetFields, which passes true for the grid view.
            return GetFieldHandler(serverName, repoName).GetAllFields(false);
        }

        public JqGrid<WebField> GetFields(JqRequestData data, string serverName, string repoName)
        {
            WebField[] fields = GetFieldHandler(serverName, repoName).GetAllFields(true);
            JqGrid<WebField> grid = new JqGridHandler().Process<WebField>(data, fields.ToList());
            grid.userdata = new Dictionary<string, object>();
            // The grid's userdata tells the client whether to enable paste. It is true only when
            // the clipboard holds a Field-type entry, and location entries are kept under a
            // separate key.
            grid.userdata["enablePaste"] = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Field) == null ? false : true;
            return grid;
        }

        public JqGrid<WebField> GetTemplateFields(JqRequestData data, string serverName, string repoName, string id)
        {
            // The id names the template whose fields are listed.
            WebField[] fields = GetFieldHandler(serverName, repoName).GetTemplateFields(id);
            JqGrid<WebField> grid = new JqGridHandler().Process<WebField>(data, fields.ToList());
            grid.userdata = new Dictionary<string, object>();
            // Sets the same paste flag as GetFields, so both grids enable paste in the same way.
            grid.userdata["enablePaste"] = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Field) == null ? false : true;
            return grid;
        }

        public WebField[] GetFieldsById(string serverName, string repoName, int[] ids)
        {
            // Returns the raw array for the requested IDs; GetFieldsByIdGridFunction pages the
            // same call for a grid.
            return GetFieldHandler(serverName, repoName).GetFieldsById(ids, false);
        }

        public JqGrid<WebField> GetFieldsByIdGridFunction(JqRequestData data, string serverName, string repoName, int[] ids)
        {
            WebField[] fields = GetFieldHandler(serverName, repoName).GetFieldsById(ids, false);
            return new JqGridHandler().Process<WebField>(data, fields.ToList());
        }

        public JqGrid<WebField> GetFieldsByName(JqRequestData data, string serverName, string repoName, string[] fieldNames)
        {
            WebField[] fields = GetFieldHandler(serverName, repoName).GetFieldsByName(fieldNames);
            return new JqGridHandler().Process<WebField>(data, fields.ToList());
        }

        public void DeleteFields(string serverName, string repoName, string[] ids)
        {
            GetFieldHandler(serverName, repoName).DeleteFields(ids);
        }

        public int[] FieldsAssociatedDataCounts(string serverName, string repoName, string[] ids)
        {
            // The handler returns one count per ID, matching the order of the given IDs as far as
            // this code shows.
            return GetFieldHandler(serverName, repoName).FieldsAssociatedDataCounts(ids);
        }

        public WebField GetFieldByName(string serverName, string repoName, string fieldName)
        {
            return GetFieldHandler(serverName, repoName).GetFieldByName(fieldName);
        }

        public WebField GetFieldById(string serverName, string repoName, int id)
        {
            // Passes true to the handler, whereas GetFieldsById passes false.
            return GetFieldHandler(serverName, repoName).GetFieldById(id, true);
        }

        public WebField EditField(string serverName, string repoName, WebField field)
        {
            // Returns the field object the handler gives back after editing.
            return GetFieldHandler(serverName, repoName).EditField(field);
        }

        public void CreateField(string serverName, string repoName, WebField field)
        {
           GetFieldHandler(serverName, repoName).CreateField(field);
        }

        public void CopyFields(string serverName, string repoName, string[] ids)
        {
            // Only the source location and the IDs are stored, not the field data itself. The
            // copied fields are read from the source when PasteFields runs.
            ClipboardObject obj = new ClipboardObject();
            obj.ServerName = serverName;
            obj.RepoName = repoName;
            obj.IDs = ids;
            // Replaces any earlier Field entry in this session's clipboard.
            ClipboardCache.GetCurrent(Context.Session).SetObject(obj, ClipboardObjectType.Field);
        }

        public void IndexFields(string serverName, string repoName, string[] ids, bool indexed)
        {
            // The same flag sets the indexed state for every listed field.
            GetFieldHandler(serverName, repoName).IndexFields(ids, indexed);
        }

        public void PasteFields(string serverName, string repoName)
        {
            ClipboardObject obj = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Field);
            // Paste does nothing when no fields have been copied in this session.
            if (obj != null)
            {
                // The source connection comes from the names saved at copy time, which may differ
                // from the destination server and repository given as arguments.
                IRepositoryConnection conn = ConnectionCache.GetCurrent(Context.Session).GetConnection(obj.ServerName, obj.RepoName,Context.Session);
                GetFieldHandler(serverName,repoName).PasteFields(obj,conn);
            }
            
        }

        public WebField CloneField(string serverName, string repoName, int id)
        {
            // Returns the clone built by the handler from the field with this ID.
            return GetFieldHandler(serverName, repoName).CloneField(id);
        }

        //Field Security

        public AccessControlTrusee[] GetAccessControlTrusteesByName(string serverName, string repoName, string fieldName)
        {
            // Looks the field up by name; the grid variant below takes an ID instead.
            return GetFieldHandler(serverName, repoName).GetAccessControlTrusteesByName(fieldName);
        }

        public JqGrid<AccessControlTrusee> GetAccessControlTrusteesById(JqRequestData data, string serverName, string repoName, string id)
        {
            AccessControlTrusee[] acts = GetFieldHandler(serverName, repoName).GetAccessControlTrusteesById(id);
            return new JqGridHandler().Process<AccessControlTrusee>(data, acts.ToList());
        }

        public JqGrid<AssignedTemplate> GetAssignedTemplates(JqRequestData data, string serverName, string repoName, string id)
        {
            AssignedTemplate[] at = GetFieldHandler(serverName, repoName).GetAssignedTemplates(id);
            return new JqGridHandler().Process<AssignedTemplate>(data, at.ToList());
        }

        public JqGrid<SingleFieldEffectiveRights> GetSingleFieldEffectiveRightsById(JqRequestData data, string serverName, string repoName, string id, string sid)
        {
            // The sid selects whose effective rights on the field are listed.
            SingleFieldEffectiveRights[] rights = GetFieldHandler(serverName, repoName).GetSingleFieldEffectiveRightsById(id, sid);
            return new JqGridHandler().Process<SingleFieldEffectiveRights>(data, rights.ToList());
        }

        public WebFieldSecurity[] GetFieldSecurityById(string serverName, string repoName, string id)
        {
            return GetFieldHandler(serverName, repoName).GetFieldSecurityById(id);
        }

        public void SetFieldSecurity(string serverName, string repoName, WebFieldSecurity[] fieldSecurities)
        {
            // Passes the whole array of security entries to the handler in one call.
            GetFieldHandler(serverName, repoName).SetFieldSecurity(fieldSecurities);
        }

        public FieldGrantedExplain[] LoadWhyGrantedFieldRights(string serverName, string repoName, string sid, string fieldID)
        {
            return GetFieldHandler(serverName, repoName).LoadWhyGrantedFieldRights(sid, fieldID);
        }

        public FieldGrantedExplain[] LoadWhyGrantedSingleFieldRights(string serverName, string repoName,
            string sid, string fieldID, int index)
        {
            // The index is passed through along with the sid and field ID to the handler.
            return GetFieldHandler(serverName, repoName).LoadWhyGrantedSingleFieldRights(sid, fieldID, index);
        }

        public bool HasPrivilege(string serverName, string repoName, string sid)
        {
            return GetFieldHandler(serverName, repoName).HasPrivilege(sid);
        }
        
        public string GetFieldNameById(string serverName, string repoName, string id)
        {
            return GetFieldHandler(serverName, repoName).GetFieldNameById(id);
        }

        public bool HasChangeSecurityPermission(string serverName, string repoName, string id)
        {
            return GetFieldHandler(serverName, repoName).HasChangeSecurityPermission(id);
        }

        public bool HasReadSecurityPermission(string serverName, string repoName, string id)
        {
            return GetFieldHandler(serverName, repoName).HasReadSecurityPermission(id);
        }

        public bool HasDeletePermission(string serverName, string repoName, string id)
        {
            return GetFieldHandler(serverName, repoName).HasDeletePermission(id);
        }

        public void RemoveAccessControlTrusee(string serverName, string repoName, string id, string sid)
        {
            GetFieldHandler(serverName, repoName).RemoveAccessControlTrusee(id, sid);
        }

        public int MergeFields(string serverName, string repoName, WebFieldMergedField mergedField)
        {
            return GetFieldHandler(serverName, repoName).MergeFields(mergedField);
        }

        public bool HasManageTemplateAndFieldPrivilege(string serverName, string repoName)
        {
            return GetFieldHandler(serverName, repoName).HasManageTemplateAndFieldPrivilege();
        }

        public bool HasCreateTemplateAndFieldPrivilege(string serverName, string repoName)
        {
            return GetFieldHandler(serverName, repoName).HasCreateTemplateAndFieldPrivilege();
        }

        public bool HasImportTemplateAndFieldPrivilege(string serverName, string repoName)
        {
            IField field = GetFieldHandler(serverName, repoName);
            // The user counts as able to import when either privilege is held. The create check
            // runs first, so the manage check is skipped if it succeeds.
            return field.HasCreateTemplateAndFieldPrivilege() || field.HasManageTemplateAndFieldPrivilege();
        }

        public bool[] GetPrivileges(string serverName, string repoName)
        {
            // The array order is fixed: index 0 is the create privilege and index 1 is the manage
            // privilege.
            List<bool > privileges = new List<bool >();
            IField field = GetFieldHandler(serverName, repoName);
            privileges.Add(field.HasCreateTemplateAndFieldPrivilege());
            privileges.Add(field.HasManageTemplateAndFieldPrivilege());
            return privileges.ToArray();
        }

        public bool[] GetFieldPrivileges(string serverName, string repoName, string id)
        {
            // The order here differs from GetPrivileges. Index 0 is manage, 1 is create, 2 is
            // delete on this field, and 3 is read-security on this field.
            List<bool> privileges = new List<bool>();
            IField field = GetFieldHandler(serverName, repoName);
            privileges.Add(field.HasManageTemplateAndFieldPrivilege());
            privileges.Add(field.HasCreateTemplateAndFieldPrivilege());
            privileges.Add(field.HasDeletePermission(id));
            privileges.Add(field.HasReadSecurityPermission(id));
            return privileges.ToArray();
        }

        public string GetLocaleCurrency(string serverName, string repoName)
        {
            IField field = GetFieldHandler(serverName, repoName);
            // Returns the currency string the handler reports for the repository's locale.
            return field.GetLocaleCurrency();
        }


        public string GetFormatExample(string serverName, string repoName, WebFieldType type, string sample,
            WebFieldFormat format, string customValue, string currency)
        {
            IField field = GetFieldHandler(serverName, repoName);
            // Builds a preview string by passing the type, sample, format, custom value and
            // currency straight to the handler.
            return field.GetFormatExample(type, sample, format, customValue, currency);
        }

        public bool CanReadSecurity(string serverName, string repoName, int id)
        {
            return GetFieldHandler(serverName, repoName).CanReadSecurity(id);
        }

        public bool CanChangeField(string serverName, string repoName, string name)
        {
            return GetFieldHandler(serverName, repoName).CanChangeField(name);
        }

        public WebFieldRights[] GetEffectiveRights(string serverName, string repoName, int[] ids)
        {
            // Returns the rights for all of the requested field IDs in a single handler call.
            return GetFieldHandler(serverName, repoName).GetEffectiveRights(ids);
        }
    }
}
