using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Options;

namespace Obnevio.Workflow.UI.Configuration
{
    /// <summary>
    /// Adds or changes a web service reference of the workflow server. The address, the user
    /// and the kind of service are the server's (shown, not changed here); when the activity
    /// accepts only some kinds (<see cref="IncludedTypes"/>) a reference of another kind cannot
    /// be chosen.
    /// </summary>
    public class WebServiceReferencesDialog : ServerItemDialog<WebServiceReference>
    {
        private readonly TextBox uxUrl;
        private readonly TextBox uxUser;
        private readonly TextBox uxType;
        private HashSet<string> includedTypes = new HashSet<string>();
        private string suggestedType;

        public WebServiceReferencesDialog(WorkflowConnection connection)
            : this(null, connection)
        {
        }

        public WebServiceReferencesDialog(WebServiceReference webServiceReference, WorkflowConnection connection)
            : base(connection)
        {
            this.Name = "WebServiceReferencesDialog";
            this.Text = DesignerStrings.GetString("WebService_Title");
            this.uxUrl = this.AddValueRow("WebService_Url");
            this.uxUser = this.AddValueRow("WebService_User");
            this.uxType = this.AddValueRow("WebService_Type");
            this.HelpTopic = "Web Services";
            this.WebServiceReference = webServiceReference;
        }

        /// <summary>
        /// Gets or sets the kinds of web service the activity accepts; empty accepts any.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public HashSet<string> IncludedTypes
        {
            get { return includedTypes; }
            set
            {
                includedTypes = value ?? new HashSet<string>();
                this.UpdateOK();
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WebServiceReference WebServiceReference
        {
            get { return this.Item; }
            set { this.Item = value; }
        }

        /// <summary>
        /// Fills in a reference the workflow already names.
        /// </summary>
        public void SetSuggestedProperties(string name, string serviceUrl, string user, string type)
        {
            this.ItemName = name;
            this.uxUrl.Text = serviceUrl ?? string.Empty;
            this.uxUser.Text = user ?? string.Empty;
            this.uxType.Text = type ?? string.Empty;
            this.suggestedType = type;
            this.UpdateOK();
        }

        protected override bool CanAccept
        {
            get
            {
                string type = this.Item != null ? this.Item.GetWebServiceOptions().WebServiceType : this.suggestedType;
                return base.CanAccept && (includedTypes == null || includedTypes.Count == 0 || string.IsNullOrEmpty(type) || includedTypes.Contains(type));
            }
        }

        protected override ServerItemRegistry<WebServiceReference> GetRegistry(ServerSettings settings)
        {
            return settings.WebServices;
        }

        protected override void OnItemChanged()
        {
            if (this.Item == null)
            {
                return;
            }
            WebServiceOptions options = this.Item.GetWebServiceOptions();
            this.uxUrl.Text = options.ServiceURL ?? string.Empty;
            this.uxUser.Text = options.User ?? string.Empty;
            this.uxType.Text = options.WebServiceType ?? string.Empty;
        }
    }
}
