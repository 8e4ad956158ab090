/*
 * Accepts an XML file uploaded by form post and imports its items into a repository.
 * ProcessRequest reads the server, repository, user data, conflict mode and item type from form
 * fields. It sets the UI culture from the session profile's language, decodes the first uploaded
 * file as UTF-8 and passes the text to AddXMLItems. AddXMLItems parses the XML, checks that the
 * expected elements are present and that some others are absent, then hands the XML string or
 * selected child nodes to the handler for that item type, obtained from the inherited getters. Any
 * exception message is stored in the inherited _error object, and the response always ends with
 * _error serialized as JSON.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using WebAdminShared.DataObjects;
using System.Xml;
using RepAccessInterface;
using System.Threading;
using System.Web.Services;
using WebAdminResources.Properties;
using System.Globalization;
using System.IO;
using WebAdmin.QuickRetrieval;
using System.Text;

namespace WebAdmin.HttpHandler
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class ImportHttpHandler : WebHttpHandler, IHttpHandler
    {
        /// <summary>
        /// Holds the "userdata" form value for the current request. Only the Attribute import reads
        /// it, so ProcessRequest must set it before calling AddXMLItems.
        /// </summary>
        private string m_userdata { set; get; }
        public void ProcessRequest(HttpContext context)
        {
            try
            {
                // A missing or non-numeric "importXml" or "type" field makes Int32.Parse throw;
                // the catch below turns that into an error message in the response. The conflict
                // mode is read from the "importXml" field. The enum casts do not check range, so
                // an undefined type value reaches the switch's default branch and imports nothing.
                String repo_item = context.Request.Form["server"];
                String repo = context.Request.Form["repository"];
                m_userdata = context.Request.Form["userdata"];
                ConflictReolution conflict = (ConflictReolution)Int32.Parse(context.Request.Form["importXml"]);
                XmlType type = (XmlType)Int32.Parse(context.Request.Form["type"]);

                // set language to the current user
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(new SessionCache(context.Session).GetProfileHelper().Language);

                // Only the first uploaded file is read; any further files are ignored.
                if (context.Request.Files.Count > 0)
                {
                    var filePath = context.Request.PhysicalApplicationPath;

                    if (context.Request.Files.Count > 0)
                    {
                        HttpPostedFile hpf = context.Request.Files[0];

                        // A zero-length upload is skipped without raising an error, so the
                        // response carries _error unchanged.
                        if (hpf.ContentLength > 0)
                        {
                            // The whole upload is buffered in memory; ReadBytes reads until the
                            // buffer is full or the stream ends.
                            byte[] content_buffer = new BinaryReader(hpf.InputStream).ReadBytes(hpf.ContentLength);

                            // The decoded string is what AddXMLItems parses and what several
                            // handlers receive as raw XML.
                            string strFileContent = Encoding.UTF8.GetString(content_buffer);

                            AddXMLItems(repo_item, repo, strFileContent, conflict, type, context.Session);
                        }
                    }
                }
                // CompressOutput is reached only when no exception was thrown above.
                CompressOutput(context);
            }
            catch (Exception ex)
            {
                // Only the message is kept. The JSON written below is the same object in both the
                // success and the failure case.
                _error.Error = ex.Message;
            }
            _json.Serialize(_error);
            // The JSON is sent with a text/plain content type, not application/json.
            context.Response.ContentType = "text/plain";
            context.Response.Write(_json.Serialize(_error));
        }

        /// <summary>
        /// Parses the XML, enforces the shape required by the chosen type, and dispatches to a
        /// type-specific handler. It throws WebAdminException with a localized message when the XML
        /// is invalid or lacks the expected elements.
        /// </summary>
        public void AddXMLItems(string server, string repos, string strXml, ConflictReolution conflict, XmlType _type, HttpSessionState session)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, the parser does not load external DTDs or entities that the
            // document references.
            doc.XmlResolver = null;

            XmlNamespaceManager nsmgr = null;
            XmlNode repositoryNode = null;
            XmlNodeList nodes = null;

            byte[] bytes;
            MemoryStream ms;

            try
            {
                // The text is re-encoded to UTF-8 bytes and loaded through a stream. Every parse
                // failure is replaced below by the same localized invalid-XML exception, which
                // discards the parser's own detail.
                bytes = Encoding.UTF8.GetBytes(strXml);
                ms = new MemoryStream(bytes);
                ms.Flush();
                ms.Position = 0;

                doc.Load(ms);
                nsmgr = new XmlNamespaceManager(doc.NameTable);
                // Every query below except the Attribute query uses the "ns" prefix, so only
                // elements in this namespace match.
                nsmgr.AddNamespace("ns", "http://obnevio.com/namespaces/cr/");
            }
            catch (Exception)
            {
                throw new WebAdminException(Resources.STR_INVALID_XML_FILE);
            }
            //make sure it is our schema

            if (doc.HasChildNodes)
            {
                try
                {
                    // Takes the first element named "repository" anywhere in the document. If
                    // there is none, repositoryNode stays null.
                    XmlNodeList reposNodes = doc.GetElementsByTagName("repository");
                    repositoryNode = reposNodes[0];
                }
                catch (Exception) {}

                // Attribute files are the only type accepted without a repository element. Every
                // other type that reads repositoryNode relies on this check having passed.
                if (repositoryNode == null && _type != XmlType.Attribute)
                {
                    throw new WebAdminException(Resources.STR_INVALID_XML_FILE);
                }
            }
            else
            {
                throw new WebAdminException(Resources.STR_INVALID_XML_FILE);
            }
            // Each case counts the elements its type requires and throws a localized "doesn't
            // contain" message naming the item kind when there are none. Several cases also reject
            // files that contain elements of another type.
            switch (_type)
            {
                case XmlType.ObnevioUser:
                    {
                        nodes = doc.DocumentElement.SelectNodes("//ns:user", nsmgr);
                        if (nodes.Count == 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_USER.ToLower()));
                        // The user handler receives the whole XML string, not nodes, and parses it
                        // again itself.
                        GetUserHandler(server, repos, session).AddXMLItems(strXml, conflict);
                    }
                    break;
                case XmlType.ObnevioGroup:
                    {
                        nodes = doc.DocumentElement.SelectNodes("//ns:group", nsmgr);
                        if (nodes.Count == 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_GROUP.ToLower()));
                        GetGroupHandler(server, repos, session).AddXMLItems(strXml, conflict);
                    }
                    break;
                case XmlType.WindowsAccount:
                    {
                        // Windows accounts must appear as windowsaccount elements directly under
                        // windowsaccountdefs.
                        nodes = doc.DocumentElement.SelectNodes("//ns:windowsaccountdefs/ns:windowsaccount", nsmgr);
                        if (nodes.Count == 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_WINDOWS_ACCOUNT));
                        // Windows and LDAP imports share the same handler, cast to
                        // TrusteeHandlerWindowsLDAPBase. The second argument is true here and
                        // false in the LDAP case.
                        TrusteeHandlerWindowsLDAPBase handler = (TrusteeHandlerWindowsLDAPBase)GetWindowsHandler(server, repos, session);
                        handler.AddWindowsAccXMLItems(strXml, true, conflict, true);
                    }
                    break;
                case XmlType.LdapAccount:
                    {
                        nodes = doc.DocumentElement.SelectNodes("//ns:ldapaccountdefs/ns:ldapaccount", nsmgr);
                        if (nodes.Count == 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_LDAP_ACCOUNT));
                        TrusteeHandlerWindowsLDAPBase handler = (TrusteeHandlerWindowsLDAPBase)GetWindowsHandler(server, repos, session);
                        handler.AddWindowsAccXMLItems(strXml, false, conflict, true);
                    }
                    break;
                case XmlType.Attribute:
                    {
                        // This query has no prefix, so it matches only Attribute elements in no
                        // namespace. The conflict value is cast to the attribute-specific conflict
                        // enum.
                        nodes = doc.DocumentElement.SelectNodes("//Attribute");
                        if (nodes.Count == 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_ATTRIBUTES.ToLower()));
                        GetTrusteeHandler(server, repos, session).AddAttributeXMLItems(strXml, m_userdata, (AttrConflictReolution)conflict);
                    }
                    break;
                case XmlType.Field:
                    {
                        // A field file must contain prop elements and no pset elements. The
                        // rejection reuses the "doesn't contain fields" message.
                        nodes = doc.DocumentElement.SelectNodes("//ns:prop", nsmgr);
                        if (nodes.Count == 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_FIELDS.ToLower()));

                        nodes = doc.DocumentElement.SelectNodes("//ns:pset", nsmgr);
                        if (nodes.Count > 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_FIELDS.ToLower()));
                        
                        Dictionary<string, object> uiValues = new Dictionary<string, object>();
                        // The handler receives the children of the repository element's first
                        // child node; for example, with repository > container > prop, prop, it
                        // gets the two prop nodes. A new, empty uiValues dictionary is passed on
                        // each call.
                        this.GetFieldHandler(server, repos, session).AddXMLItems(repositoryNode.ChildNodes[0].ChildNodes, conflict, uiValues);
                    }
                    break;
                case XmlType.Template:
                    {
                        nodes = doc.DocumentElement.SelectNodes("//ns:pset", nsmgr);
                        if (nodes.Count == 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_TEMPLATES.ToLower()));

                        // Unlike fields, templates pass the repository element's direct children.
                        this.GetTemplateHandler(server, repos, session).AddXMLItems(repositoryNode.ChildNodes, conflict);
                    }
                    break;
                case XmlType.Tag:
                    {
                        nodes = doc.DocumentElement.SelectNodes("//ns:tag", nsmgr);
                        if (nodes.Count == 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_TAGS.ToLower()));

                        Dictionary<string, object> uiValues = new Dictionary<string, object>();
                        // Tags use the same first-child nesting as fields and pass false as the
                        // last argument.
                        this.GetTagHandler(server, repos, session).AddXMLItems(repositoryNode.ChildNodes[0].ChildNodes, conflict, uiValues, false);
                    }
                    break;
                case XmlType.DocLink:
                    {
                        nodes = doc.DocumentElement.SelectNodes("//ns:docrel", nsmgr);
                        if (nodes.Count == 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_DOCUMENT_RELATIONSHIP.ToLower()));

                        // A document-relationship file is rejected if it also contains coff
                        // elements.
                        nodes = doc.DocumentElement.SelectNodes("//ns:coff", nsmgr);
                        if (nodes.Count > 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_DOCUMENT_RELATIONSHIP.ToLower()));

                        Dictionary<string, object> uiValues = new Dictionary<string, object>();
                        this.GetDocLinkHandler(server, repos, session).AddXMLItems(repositoryNode.ChildNodes[0].ChildNodes, conflict, uiValues);
                    }
                    break;
                case XmlType.PublicStamp:
                    {
                        nodes = doc.DocumentElement.SelectNodes("//ns:stamp", nsmgr);
                        // The stamp count is not checked, so a file with no stamp elements still
                        // reaches the handler with the raw XML string.
                        int count = nodes.Count;
                        this.GetPublicStampHandler(server, repos, session).AddXMLItems(strXml, conflict);
                    }
                    break;
                case XmlType.Location:
                    {
                        nodes = doc.DocumentElement.SelectNodes("//ns:location", nsmgr);
                        if (nodes.Count == 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_LOCATION.ToLower()));

                        // Location files are rejected if they contain coff or dispsched elements.
                        nodes = doc.DocumentElement.SelectNodes("//ns:coff", nsmgr);
                        if (nodes.Count > 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_LOCATION.ToLower()));

                        nodes = doc.DocumentElement.SelectNodes("//ns:dispsched", nsmgr);
                        if (nodes.Count > 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_LOCATION.ToLower()));

                        Dictionary<string, object> uiValues = new Dictionary<string, object>();
                        this.GetLocationHandler(server, repos, session).AddXMLItems(repositoryNode.ChildNodes[0].ChildNodes, conflict, uiValues);
                    }
                    break;
                case XmlType.Cycle:
                    {
                        nodes = doc.DocumentElement.SelectNodes("//ns:cycle", nsmgr);
                        if (nodes.Count == 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_CYCLE_DEFINITION.ToLower()));

                        // Cycle files are rejected if they contain coff elements.
                        nodes = doc.DocumentElement.SelectNodes("//ns:coff", nsmgr);
                        if (nodes.Count > 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_CYCLE_DEFINITION.ToLower()));

                        Dictionary<string, object> uiValues = new Dictionary<string, object>();
                        this.GetCycleHandler(server, repos, session).AddXMLItems(repositoryNode.ChildNodes[0].ChildNodes, conflict, uiValues);
                    }
                    break;
                case XmlType.Cutoff:
                    {
                        nodes = doc.DocumentElement.SelectNodes("//ns:coff", nsmgr);
                        if (nodes.Count == 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_CUTOFF_INSTRUCTION.ToLower()));

                        // Cutoff and retention-schedule imports pass the repository element's
                        // direct children.
                        this.GetCutoffHandler(server, repos, session).AddXMLItems(repositoryNode.ChildNodes, conflict);
                    }
                    break;
                case XmlType.RetSchedule:
                    {
                        nodes = doc.DocumentElement.SelectNodes("//ns:dispsched", nsmgr);
                        if (nodes.Count == 0)
                            throw new WebAdminException(string.Format(Resources.STR_DOESNT_CONTAIN, Resources.STR_RETENTION_SCHEDULES.ToLower()));

                        this.GetRetScheduleHandler(server, repos, session).AddXMLItems(repositoryNode.ChildNodes, conflict);
                    }
                    break;
                case XmlType.Event:
                    {
                        // Events run no element check; the children of the repository element's
                        // first child go straight to the handler.
                        this.GetEventHandler(server, repos, session).AddXMLItems(repositoryNode.ChildNodes[0].ChildNodes, conflict);
                    }
                    break;
                // Unlisted type values import nothing and return without error.
                default:
                    break;
            }
        }

        /// <summary>
        /// Returning false gives each request its own handler instance, so m_userdata is never
        /// shared between requests.
        /// </summary>
        public bool IsReusable
        {
            get { return false; }
        }
    }
}
