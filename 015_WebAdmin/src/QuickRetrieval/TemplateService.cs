/*
 * Exposes template operations for one named server and repository to the web layer. Each call
 * first resolves that repository's connection from the session's ConnectionCache and then forwards
 * to the connection's template handler. Most methods pass straight through. The grid methods hand
 * the handler's full array to JqGridHandler.Process together with the request data. Copy and paste
 * share state through the session's ClipboardCache under the Template slot: copy records where the
 * templates came from, and paste later reads that back. Every method reads Context.Session, so
 * Context must be set before any call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using WebAdminShared.Interfaces;
using WebAdminShared.DataObjects;

namespace WebAdmin.QuickRetrieval
{
    public class TemplateService : QuickRetrievalType
    {
        /// <summary>
        /// Does not assign Context, so a caller using this constructor must make Context available
        /// some other way before calling any method.
        /// </summary>
        public TemplateService()
        {
        }

        public TemplateService(HttpContext c)
        {
            Context = c;
        }

        /// <summary>
        /// Fetches a connection for the server and repository pair from the current session's
        /// ConnectionCache and returns its template handler. Nothing is kept between calls, so
        /// every public method looks the connection up again.
        /// </summary>
        private ITemplate GetTemplateHandler(string serverNameName, string repoName)
        {
            IRepositoryConnection conn = ConnectionCache.GetCurrent(Context.Session).GetConnection(serverNameName, repoName, Context.Session);
            return conn.Template();
        }

        /// <summary>
        /// Gets all templates associated with one repository
        /// </summary>
        public WebTemplate[] GetAllTemplates(string serverName, string repoName)
        {
            return GetTemplateHandler(serverName, repoName).GetAllTemplates();
        }

        /// <summary>
        /// Returns the repository's templates as a grid and adds an enablePaste flag for the
        /// client.
        /// </summary>
        public JqGrid<WebTemplate> GetTemplates(JqRequestData data, string serverName, string repoName)
        {
            WebTemplate[] templates = GetTemplateHandler(serverName, repoName).GetAllTemplates();
            // The whole template list is passed in, and the request data goes to Process along
            // with it.
            var grid = new JqGridHandler().Process<WebTemplate>(data, templates.ToList());
            // This replaces userdata with a new dictionary, so anything Process stored there is
            // discarded.
            grid.userdata = new Dictionary<string, object>();
            // The flag is true whenever the session clipboard holds any template copy, even one
            // taken from a different server or repository.
            grid.userdata["enablePaste"] = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Template) != null;
            return grid;
        }

        public WebTemplateAssociatedField[] TemplatesAssociatedData(string serverName, string repoName, int[] ids)
        {
            return GetTemplateHandler(serverName, repoName).TemplatesAssociatedData(ids);
        }

        public void DeleteTemplates(string serverName, string repoName, string[] tempIds, string[] fieldIds)
        {
            GetTemplateHandler(serverName, repoName).DeleteTemplates(tempIds, fieldIds);
        }

        public WebTemplate GetTemplateById(string serverName, string repoName, int id, int[] fieldIds)
        {
            return GetTemplateHandler(serverName, repoName).GetTemplateById(id, fieldIds);
        }

        public WebTemplateSecurity[] GetTemplateSecurityById(string serverName, string repoName, string id)
        {
            return GetTemplateHandler(serverName, repoName).GetTemplateSecurityById(id);
        }

        public WebField[] EditTemplate(string serverName, string repoName, WebTemplate template, WebFormLogicRule[] rules)
        {
            return GetTemplateHandler(serverName, repoName).EditTemplate(template, rules);
        }

        /// <summary>
        /// Copying never touches the repository. It only records the source server, the repository
        /// and the template IDs in the session clipboard for PasteTemplates to use later.
        /// </summary>
        public void CopyTemplates(string serverName, string repoName, string[] ids)
        {
            var clip = new ClipboardObject();
            clip.ServerName = serverName;
            clip.RepoName = repoName;

            clip.IDs = ids;

            ClipboardCache.GetCurrent(Context.Session).SetObject(clip, ClipboardObjectType.Template);
        }

        /// <summary>
        /// If no template copy is in the clipboard, the method returns without doing anything and
        /// reports nothing.
        /// </summary>
        public void PasteTemplates(string serverName, string repoName)
        {
            ClipboardObject clip = ClipboardCache.GetCurrent(Context.Session).GetObject(ClipboardObjectType.Template);
            if (clip != null)
            {
                // The source connection comes from the server and repository saved at copy time,
                // so the source can differ from the target named by serverName and repoName.
                IRepositoryConnection sourceRepo = ConnectionCache.GetCurrent(Context.Session).GetConnection(clip.ServerName, clip.RepoName, Context.Session);
                GetTemplateHandler(serverName, repoName).PasteTempaltes(clip, sourceRepo);
            }
        }

        public WebTemplate CloneTemplate(string serverName, string repoName, int id)
        {
            return GetTemplateHandler(serverName, repoName).CloneTemplate(id);
        }

        public AccessControlTrusee[] GetAccessControlTrusteesByName(string serverName, string repoName, string fieldName)
        {
            return GetTemplateHandler(serverName, repoName).GetAccessControlTrusteesByName(fieldName);
        }

        /// <summary>
        /// Gets the trustees for the template and returns them as a grid built from the request
        /// data.
        /// </summary>
        public JqGrid<AccessControlTrusee> GetAccessControlTrusteesById(JqRequestData data, string serverName, string repoName, string id)
        {
            AccessControlTrusee[] rights = GetTemplateHandler(serverName, repoName).GetAccessControlTrusteesById(id);
            return new JqGridHandler().Process<AccessControlTrusee>(data, rights.ToList());
        }

        public void SetTemplateSecurityById(string serverName, string repoName, WebTemplateSecurity[] securities, string id)
        {
            GetTemplateHandler(serverName, repoName).SetTemplateSecurityById(securities, id);
        }

        /// <summary>
        /// Builds a grid of the template rights that apply to the given sid on the template.
        /// </summary>
        public JqGrid<TemplateEffectiveRights> GetTemplateEffectiveRightsById(JqRequestData data, string serverName, string repoName, string id, string sid)
        {
            TemplateEffectiveRights[] effectiveRights = GetTemplateHandler(serverName, repoName).GetTemplateEffectiveRightsById(id, sid);
            return new JqGridHandler().Process<TemplateEffectiveRights>(data, effectiveRights.ToList());
        }

        /// <summary>
        /// Builds a grid of the field rights that apply to the given sid on the template.
        /// </summary>
        public JqGrid<WebFieldRight> GetFieldEffectiveRightsById(JqRequestData data, string serverName, string repoName, string id, string sid)
        {
            WebFieldRight[] effectiveRights = GetTemplateHandler(serverName, repoName).GetFieldEffectiveRightsById(id, sid);
            return new JqGridHandler().Process<WebFieldRight>(data, effectiveRights.ToList());
        }

        public TemplateGrantedExplain[] LoadWhyGrantedTemplateRights(string serverName, string repoName, string sid, string templateID, string index)
        {
            // index arrives as a string and is parsed here. A non-numeric index throws a
            // FormatException, and a null index throws an ArgumentNullException, before the
            // handler is called.
            return GetTemplateHandler(serverName, repoName).LoadWhyGrantedTemplateRights(sid, templateID, int.Parse(index));
        }

        public string GetTemplateNameById(string serverName, string repoName, string id)
        {
            return GetTemplateHandler(serverName, repoName).GetTemplateNameById(id);
        }

        public bool HasChangeSecurityPermission(string serverName, string repoName, string id)
        {
            return GetTemplateHandler(serverName, repoName).HasChangeSecurityPermission(id);
        }

        public bool HasReadSecurityPermission(string serverName, string repoName, string id)
        {
            return GetTemplateHandler(serverName, repoName).HasReadSecurityPermission(id);
        }

        public bool HasDeletePermission(string serverName, string repoName, string id)
        {
            return GetTemplateHandler(serverName, repoName).HasDeletePermission(id);
        }

        public void RemoveAccessControlTrusee(string serverName, string repoName, string id, string sid)
        {
            GetTemplateHandler(serverName, repoName).RemoveAccessControlTrusee(id, sid);
        }

        /// <summary>
        /// Returns positional flags: [0] is manage privilege and [1] is create privilege. When id
        /// is non-empty, [2] is delete permission and [3] is read-security permission. For example,
        /// id "" gives two elements and id "17" gives four, so callers must check the length before
        /// reading [2] or [3].
        /// </summary>
        public bool[] GetTemplatePrivileges(string serverName, string repoName, string id)
        {
            var privileges = new List<bool>();
            ITemplate temp = GetTemplateHandler(serverName, repoName);
            privileges.Add(temp.HasManageTemplateAndFieldPrivilege());
            privileges.Add(temp.HasCreateTemplateAndFieldPrivilege());
            // A null id is not handled here and throws when Length is read.
            if (id.Length > 0)
            {
                privileges.Add(temp.HasDeletePermission(id));
                privileges.Add(temp.HasReadSecurityPermission(id));
            }
            return privileges.ToArray();
        }

        public bool CanReadSecurity(string serverName, string repoName, int id)
        {
            return GetTemplateHandler(serverName, repoName).CanReadSecurity(id);
        }

        public bool[] CanReadAndChange(string serverName, string repoName, int id)
        {
            return GetTemplateHandler(serverName, repoName).CanReadAndChange(id);
        }

        public WebTemplateRights[] GetEffectiveRights(string serverName, string repoName, int[] ids)
        {
            return GetTemplateHandler(serverName, repoName).GetEffectiveRights(ids);
        }
    }
}
