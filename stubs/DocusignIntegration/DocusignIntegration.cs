// Stands in for DocusignIntegration, the client of the DocuSign signing service. The service is
// not rebuilt: with no API user set the proxy answers "The Docusign API user configuration is not
// valid." (the callers send the user to the DocuSign settings), and with one every call to the
// service fails with a DocuSignException, as when the service cannot be reached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using DocusignIntegration.DocuSignAPI;
using DocusignIntegration.Helper;
using LFSO91Lib;

namespace DocusignIntegration
{
    /// <summary>The DocuSign API user of the site, as configured.</summary>
    public class DocuSignSettings
    {
        public string APIUserEmail { get; set; }
        public string Password { get; set; }
        public string PasswordEncrypted { get; set; }
        public string APIAccountId { get; set; }
        public string APIAccountIdEncrypted { get; set; }
        public string IntegratorsKey { get; set; }
        public bool UseCustomAPIUrl { get; set; }
        public string APIUrl { get; set; }
    }

    /// <summary>A role of an envelope template and who fills it.</summary>
    public class Role
    {
        public string RoleName { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
    }

    /// <summary>A document sent for signing.</summary>
    public class DocumentData
    {
        /// <summary>The extensions of the electronic files that can be sent.</summary>
        public static string[] ValidExtensions = new string[0];

        public DocumentData(byte[] content, string extension)
        {
            Content = content;
            Extension = extension;
        }

        public byte[] Content { get; private set; }
        public string Extension { get; private set; }
        public Dictionary<string, string> CustomFields { get; set; }
    }

    /// <summary>The connection to the DocuSign service.</summary>
    public class DSProxy
    {
        private static string s_userEmail, s_password, s_integratorsKey;

        public static void SetAPICredentials(string userEmail, string password, string integratorsKey, string apiUrl, string accountId)
        {
            s_userEmail = userEmail;
            s_password = password;
            s_integratorsKey = integratorsKey;
        }

        public DSProxy()
        {
            if (string.IsNullOrEmpty(s_userEmail) || string.IsNullOrEmpty(s_password) || string.IsNullOrEmpty(s_integratorsKey))
            {
                throw new InvalidOperationException("The Docusign API user configuration is not valid.");
            }
        }

        /// <summary>The last error the browser reported.</summary>
        public string DocuSignErrorMsg { get; set; }

        public EnvelopeTemplateDefinition[] GetDocuSignTemplates()
        {
            throw Unavailable();
        }

        public AddressBookItem[] GetAddressBook()
        {
            throw Unavailable();
        }

        public bool SendDocuSignEnvelopeByTemplate(string repository, List<DocumentData> documents, string templateId, string subject, string message, Role[] roles)
        {
            throw Unavailable();
        }

        private static DocuSignException Unavailable()
        {
            return new DocuSignException("The DocuSign service is not available.");
        }
    }

    public static class DocuSignIntegrationUtil
    {
        /// <summary>An HTML datalist of the values.</summary>
        public static string BuildDataListHTML(List<string> values, string id)
        {
            StringWriter html = new StringWriter();
            html.Write("<datalist id=\"{0}\">", HttpUtility.HtmlAttributeEncode(id));
            foreach (string value in values)
            {
                html.Write("<option value=\"{0}\"></option>", HttpUtility.HtmlAttributeEncode(value));
            }
            html.Write("</datalist>");
            return html.ToString();
        }

        /// <summary>A list item with the entry's icon and name.</summary>
        public static HtmlGenericControl BuildListItemFromEntry(LFDatabase repo, ILFEntry entry, string iconPath)
        {
            HtmlGenericControl item = new HtmlGenericControl("li");
            item.Attributes["data-id"] = entry.ID.ToString();
            HtmlImage icon = new HtmlImage { Src = iconPath };
            item.Controls.Add(icon);
            item.Controls.Add(new LiteralControl(HttpUtility.HtmlEncode(entry.Name)));
            return item;
        }

        /// <summary>Whether the entry is a document with pages or an electronic file of a valid extension.</summary>
        public static bool IsValidForDocuSign(ILFEntry entry, bool throwIfInvalid)
        {
            ILFDocument doc = entry as ILFDocument;
            bool valid = doc != null && (doc.ElectFileSize > 0 ? Array.Exists(DocumentData.ValidExtensions, e => string.Equals(e, doc.ElectFile.Extension, StringComparison.OrdinalIgnoreCase)) : doc.PageCount > 0);
            if (!valid && throwIfInvalid)
            {
                throw new DocuSignException("The entry cannot be sent for signing.");
            }
            return valid;
        }

        /// <summary>Reads the user's DocuSign name and e-mail from their settings; nothing to check without the service.</summary>
        public static void CheckUserAttribute(object userSettings, object session)
        {
        }

        /// <summary>The template's roles and settings; the service holds them.</summary>
        public static Dictionary<string, object> GetDSTemplateInfoById(DSProxy proxy, string templateId)
        {
            throw new DocuSignException("The DocuSign service is not available.");
        }
    }
}

namespace DocusignIntegration.DocuSignAPI
{
    public class EnvelopeTemplateDefinition
    {
        public string TemplateID { get; set; }
        public string Name { get; set; }
        public string OrderBy { get; set; }
    }

    public class AddressBookItem
    {
        public string UserName { get; set; }
        public string Email { get; set; }
    }
}

namespace DocusignIntegration.Helper
{
    public class DocuSignException : Exception
    {
        public DocuSignException(string message)
            : base(message)
        {
        }
    }
}
