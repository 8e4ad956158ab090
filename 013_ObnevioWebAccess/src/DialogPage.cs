/*
 * Base page for dialogs hosted by a waWindow dialog object in an enclosing frame. On load it
 * disables caching through ExpiringPage and checks the "dialog" query value against four known
 * slot names. It then builds InitializeScript, a script block that pushes the result value,
 * labels, button visibility and widths, click handlers, Enter-key submit and Ajax callback hooks
 * to the host dialog. Subclasses set these properties before calling base.OnLoad, because the
 * script is built from their values at that moment. It also validates any requested repository
 * name, remembering accepted names in a static set shared by all requests, and computes a path
 * back to the Web Access base.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using System.Web.UI;
using Obnevio.WebAccess.Resources;
using System.Web.Security;
using System.Globalization;
using System.Web.UI.WebControls;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using System.Linq;

namespace Obnevio.WebAccess
{
    public class DialogPage : ExpiringPage
    {
        /// <summary>
        /// Read-only access to the shared frame-setup script, for pages that emit it themselves.
        /// </summary>
        public static string WAWindowScript { get { return m_waWindowScript; } }

        /// <summary>
        /// Filled by UpdateInitializeScript, which OnLoad calls only when a "dialog" query value is
        /// present; otherwise it stays null.
        /// </summary>
        protected string InitializeScript;
        protected string JS_SUFFIX = ".js";
        protected string DOJO_FILE = "dojo.js.ex.js";
        protected string DJCONFIG = "";
        /// <summary>
        /// When false, the generated script turns off body scrolling; it must be set before the
        /// script is built.
        /// </summary>
        public bool AllowScrollbar;

        #region member variables

        /// <summary>
        /// Holds "waWindow." plus the dialog slot name, e.g. "waWindow.myDialog2"; every generated
        /// statement is prefixed with it.
        /// </summary>
        private string m_DialogID;
        private string m_help;
        /// <summary>
        /// The show flags start true, so a dialog shows its buttons, Cancel and OK unless a
        /// subclass turns them off.
        /// </summary>
        private bool m_showCancel = true;
        private bool m_showButtons = true;
        private string m_OKName;
        private string m_CancelName;
        private string m_ButtonWidth;
        private bool m_showOK = true;
        private string m_YesName;
        private string m_NoName;
        private string m_okFunc;
        private string m_cancelFunc;
        private string m_yesFunc;
        private string m_noFunc;
        private string m_closeFunc;
        private bool m_hideCloseButton;
        /// <summary>
        /// When true, the script only passes any result and closes the dialog, skipping all button
        /// setup.
        /// </summary>
        private bool m_closed;
        /// <summary>
        /// At most one of m_value and m_objvalue is non-null, because each property setter clears
        /// the other.
        /// </summary>
        private string m_value;
        private string m_objvalue;
        private bool m_IsYesNoCancel;
        #endregion

        #region Override Functions
        /// <summary>
        /// Inside the dialog frame, this relaxes document.domain to the last two host labels (e.g.
        /// "a.b.example.com" becomes "example.com") so frames on sibling subdomains can reach each
        /// other, ignoring any error. It walks up the parent chain to borrow the first waWindow and
        /// waDocument it finds, falling back to top. After 100 ms it sets autocomplete off on every
        /// password input.
        /// </summary>
        protected static string m_waWindowScript = "<script>" +
                "(function() { try{var parts=window.location.hostname.split('.');if(parts.length > 1) { document.domain=parts.splice(parts.length-2,2).join('.');}}catch(err){}; })();" +
                "(function(){var a=window;while(a!=a.parent){if(!!a.waWindow){waWindow=a.waWindow;waDocument=a.waDocument;break}a=a.parent;}" +
                "if(typeof(waWindow)=='undefined'||!waWindow){waWindow=top}})();" +
                //Autocomplete
                "setTimeout(function(){var c=document.getElementsByTagName('input');var d=[];for(var b=0;b<c.length;b++){var a=c[b].type;" +
                "if(a&&a.toLowerCase()=='password'){d.push(c[b])}}for(var b=0;b<d.length;b++){d[b].setAttribute('autocomplete','off')}},100);" +
                "</script>";

        protected override void OnLoad(EventArgs e)
        {
            // The base runs first, so the no-cache headers are set before anything else.
            base.OnLoad(e);

            // DJCONFIG gets a locale entry from the current culture in lower case; with an empty
            // DJCONFIG and culture "en-US" it becomes ",locale:'en-us'".
            string locale = CultureInfo.CurrentCulture.Name;

            //Add locale config to iframe
            DJCONFIG += String.Format(@"{0},locale:'{1}'", DJCONFIG, locale.ToLower());

            // Identify the namespace of the dialog
            if (!String.IsNullOrEmpty(Request.QueryString["dialog"]))
            {
                string dialog = Request.QueryString["dialog"];
                // Any name other than the four known slots, compared ignoring case, becomes
                // "INVALID_DIALOG", so the raw query value never reaches the script.
                if (!string.Equals(dialog, "myDialog", StringComparison.InvariantCultureIgnoreCase)
                    && !string.Equals(dialog, "myDialog2", StringComparison.InvariantCultureIgnoreCase)
                    && !string.Equals(dialog, "myDialog3", StringComparison.InvariantCultureIgnoreCase)
                    && !string.Equals(dialog, "myDialog4", StringComparison.InvariantCultureIgnoreCase))
                {
                    dialog = "INVALID_DIALOG";
                }

                m_DialogID = "waWindow." + HttpUtility.HtmlEncode(dialog);
                // Built here, after subclasses have set their properties; later property changes
                // need another call to take effect.
                UpdateInitializeScript();
            }

            // Runs on every load, whether or not a dialog name was given; subclasses override
            // RequiresRepoValidation to opt out.
            if (RequiresRepoValidation)
            {
                ValidateRepository();
            }
        }

        /// <summary>
        /// Performs a best-effort validation that the in-context repository, if any,
        /// is a valid repository; if it is not, throws an exception.
        /// </summary>
        protected virtual bool RequiresRepoValidation
        {
            get { return true; }
        }

        /// <summary>
        /// Shared by all requests and pages; a name is added only after its validation returned
        /// without throwing. Every access goes through repoNameLock.
        /// </summary>
        private static HashSet<string> safeRepoNames = new HashSet<string>();

        private static object repoNameLock = new object();
        private void ValidateRepository()
        {
            // The '?r' argument parameter specifies the repository name of the repository
            // associated with the current request (within the scope of the dialog).

            string[] checkParams = new[] {"r", "RepositoryName"};
            // Both "r" and "RepositoryName" are checked, and each non-empty value is validated on
            // its own.
            foreach (string param in checkParams)
            {
                // The Request indexer looks in the query string, form, cookies and server
                // variables.
                string repositoryName = Request[param];
                if (!string.IsNullOrEmpty(repositoryName))
                {
                    bool repoFound = false;
                    lock (repoNameLock)
                    {
                        repoFound = safeRepoNames.Contains(repositoryName);
                    }
                    // Validation runs outside the lock, so two concurrent requests may both
                    // validate the same name; the HashSet ignores the second add. If validation
                    // throws, nothing is cached and the exception leaves OnLoad.
                    if (!repoFound)
                    {
                        // do the validation and remember it
                        Configuration.GetConfiguration().ValidateRepository(repositoryName);
                        lock (repoNameLock)
                        {
                            safeRepoNames.Add(repositoryName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only with custom errors enabled is the error moved to ErrorDialog.aspx in the same slot,
        /// passing DialogID, e.g. "waWindow.myDialog". Otherwise the default error handling
        /// applies.
        /// </summary>
        protected override void OnError(EventArgs e)
        {
            if (Context.IsCustomErrorEnabled) // This is the global IIS override
            {
                Server.Transfer("~/ErrorDialog.aspx?dialog=" + DialogID);
            }
        }

        /// <summary>
        /// Rebuilds InitializeScript from the current property values; all statements target the
        /// host object named by m_DialogID.
        /// </summary>
        public void UpdateInitializeScript()
        {
            StringBuilder output = new StringBuilder();
            // The conditional comment applies only in IE 7, hiding form overflow.
            output.AppendLine("<!--[if IE 7]><style>form { overflow:hidden; }</style><![endif]-->");
            output.AppendLine("<script>");

            if (AllowScrollbar == false)
            {
                output.AppendLine("document.body.scroll = 'no';");
            }

            // The object value is emitted as a raw script expression, while the plain value is
            // wrapped in double quotes as a string literal.
            if (ObjectValueToSet != null)
            {
                output.AppendLine(m_DialogID + ".set_result(" + ObjectValueToSet + ");");
            }
            else if (ValueToSet != null)
            {
                output.AppendLine(m_DialogID + ".set_result(\"" + ValueToSet + "\");");
            }

            if (Closed)
            {
                output.AppendLine(m_DialogID + ".Close();");
            }
            else
            {
                // Buttons are re-enabled before labels, widths and handlers are applied.
                output.AppendLine(m_DialogID + ".OKButton.disabled = false;");
                output.AppendLine(m_DialogID + ".YesButton.disabled = false;");
                output.AppendLine(m_DialogID + ".NoButton.disabled = false;");
                output.AppendLine(m_DialogID + ".set_title(document.title);");
                output.AppendLine(m_DialogID + ".set_help('" + HelpFile + "');");
                output.AppendLine(m_DialogID + ".set_YesName(\"" + YesName + "\");");
                output.AppendLine(m_DialogID + ".set_NoName(\"" + NoName + "\");");
                output.AppendLine(m_DialogID + ".set_OKName(\"" + OKName + "\");");
                output.AppendLine(m_DialogID + ".set_CancelName(\"" + CancelName + "\");");

                // An empty width resets the inline widths, so a width left from an earlier dialog
                // in the same slot does not persist.
                if (!String.IsNullOrEmpty(ButtonWidth))
                {
                    output.AppendLine(m_DialogID + ".OKButton.style.width=\"" + ButtonWidth + "\";");
                    output.AppendLine(m_DialogID + ".YesButton.style.width=\"" + ButtonWidth + "\";");
                    output.AppendLine(m_DialogID + ".NoButton.style.width=\"" + ButtonWidth + "\";");
                    output.AppendLine(m_DialogID + ".CancelButton.style.width=\"" + ButtonWidth + "\";");
                }
                else
                {
                    output.AppendLine(m_DialogID + ".OKButton.style.width=\"\";");
                    output.AppendLine(m_DialogID + ".YesButton.style.width=\"\";");
                    output.AppendLine(m_DialogID + ".NoButton.style.width=\"\";");
                    output.AppendLine(m_DialogID + ".CancelButton.style.width=\"\";");
                }

                // Each handler property yields "null" when unset, so every assignment stays valid
                // script.
                output.AppendLine(m_DialogID + ".onclickOK = " + OKFunc + ";");
                output.AppendLine(m_DialogID + ".onclickYes = " + YesFunc + ";");
                output.AppendLine(m_DialogID + ".onclickNo = " + NoFunc + ";");
                output.AppendLine(m_DialogID + ".onclickCancel = " + CancelFunc + ";");
                output.AppendLine(m_DialogID + ".onclickClose = " + CloseFunc + ";");

                if (ShowButtons)
                {
                    output.AppendLine(m_DialogID + ".ShowButtons();");
                }
                else
                {
                    output.AppendLine(m_DialogID + ".HideButtons();");
                }

                if (ShowCancel)
                {
                    output.AppendLine(m_DialogID + ".ShowCancel();");
                }
                else
                {
                    output.AppendLine(m_DialogID + ".HideCancel();");
                }

                // OK is hidden in Yes/No/Cancel mode even when ShowOK is true, since Yes takes its
                // role.
                if (ShowOK && !IsYesNoCancel)
                {
                    output.AppendLine(m_DialogID + ".ShowOK();");
                }
                else
                {
                    output.AppendLine(m_DialogID + ".HideOK();");
                }

                if (!HideCloseButton)
                {
                    output.AppendLine(m_DialogID + ".ShowCloseX();");
                }
                else
                {
                    output.AppendLine(m_DialogID + ".HideCloseX();");
                }

                output.AppendLine(m_DialogID + ".set_IsYesNoCancel( " + (IsYesNoCancel ? "true" : "false") + ");");

                //
                // Handle "on Enter key" event
                //

                string submitButtonId = IsYesNoCancel ? "YesButton" : "OKButton";

                // The generated handler acts on Enter, as a character or key code 13/10, unless
                // Ctrl and Alt are both held. If the submit button (Yes in Yes/No/Cancel mode,
                // otherwise OK) is enabled, it focuses and clicks it, then stops the event. It
                // does nothing when the key comes from a textarea, button, link, or a button,
                // submit or file input, which handle Enter themselves.
                output.AppendLine("function Page_SubmitOnEnter(evt)");
                output.AppendLine("{");
                output.AppendLine("    var code = evt.charOrCode || evt.keyCode || 0;");
                output.AppendLine("    if ((code === '\\r' || code === '\\n' || code == 13 || code == 10) && !(evt.ctrlKey && evt.altKey))");
                output.AppendLine("    {");
                output.AppendLine("        var target = evt.target;");
                output.AppendLine("        var type = target.type? target.type.toLowerCase() : '';");
                output.AppendLine("        var nodeName = target.nodeName;");
                output.AppendLine("        if ( !" + m_DialogID + "." + submitButtonId + ".disabled     " +
                                   "  &&   nodeName != 'TEXTAREA' && nodeName != 'BUTTON' && nodeName != 'A' &&"); // IE only: button, a are always handled, so ignore
                output.AppendLine("            (nodeName != 'INPUT' || (type != 'button' && type != 'submit' && type != 'file')))"); // file & submit are always handled; so just skip them.
                output.AppendLine("        {");
                output.AppendLine("            try {");
                // Focus comes before click, each in its own try, so a focus failure does not block
                // the click.
                output.AppendLine("                " + m_DialogID + "." + submitButtonId + ".focus();");
                output.AppendLine("            } catch(e) { }"); // 'd.O.S' focus error in IE from focusing a table row in Filefilters
                output.AppendLine("            try {");
                output.AppendLine("                " + m_DialogID + "." + submitButtonId + ".click();");
                output.AppendLine("            } catch(e) { }");
                output.AppendLine("            evt.stopPropagation();");
                output.AppendLine("            evt.preventDefault();");
                output.AppendLine("        }");
                output.AppendLine("    }");
                output.AppendLine("}");
                // IE is hooked on keydown and other browsers on keypress.
                output.AppendLine("if(dojo.isIE) { dojo.connect(dojo.body(), \"onkeydown\", Page_SubmitOnEnter); } else { dojo.connect(dojo.body(), \"onkeypress\", Page_SubmitOnEnter); } ");
                // A tab index makes the body focusable, so Enter reaches the handler before the
                // user clicks into the dialog.
                output.AppendLine("document.body.tabIndex = 1;");
                output.AppendLine("document.body.focus();");

                //
                // Handle Ajax exceptions in dialogs
                //

                output.AppendLine("if(typeof(dojo) != 'undefined' && typeof(WebForm_ExecuteCallback) == 'function' && typeof(waWindow.ExecuteCallback2) == 'function' ) {");
                // Routes WebForm_ExecuteCallback through waWindow.ExecuteCallback2 only when dojo,
                // the callback and the host function all exist.
                output.AppendLine("    dojo.connect(null,'WebForm_ExecuteCallback',waWindow,'ExecuteCallback2');");
                output.AppendLine("}");

                // Resizing comes last, after the buttons have been shown or hidden.
                output.AppendLine(m_DialogID + ".AdjustForWindowSize();");
            }

            output.AppendLine("</script>");
            InitializeScript = output.ToString();
        }

        #endregion
        /// <summary>
        /// Whether the page was opened with an "is" query value from a page of this same host,
        /// whose path then gives the base of Web Access.
        /// </summary>
        internal static bool IsOpenedFromSameHost(HttpRequest request)
        {
            // Uri.Host excludes the port, so a referrer on another port of the same host still
            // matches; the comparison ignores case.
            return !String.IsNullOrEmpty(request.QueryString["is"]) && request.UrlReferrer != null
                && string.Equals(request.UrlReferrer.Host, request.Url.Host, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the /relative/ path from a Dialog page to the root 
        /// of the web server.
        /// This may not work for static URLs
        /// </summary>
        public String PATH_TO_WA_BASE
        {
            get
            {
                // Unless opened with an "is" query value from this host, the result is a relative path with
                // one ".." per folder below the app root; for example "Dialogs\Sub\" gives
                // "../..".
                if (!IsOpenedFromSameHost(Request))
                {
                    // use the relative path from root
                    String waBase = Server.MapPath("./").Replace(Server.MapPath("~/"), "");
                    // MapPath returns a file-system path, hence the backslash split.
                    Int32 partCount = waBase.Split("\\".ToCharArray(), StringSplitOptions.RemoveEmptyEntries).Length;
                    List<string> partCountBack = new List<string>(partCount);
                    for (int i = 0; i < partCount; i++)
                    {
                        partCountBack.Add("..");
                    }
                    // At the app root the count is zero, so the result is an empty string.
                    return String.Join("/", partCountBack.ToArray()); ;
                }
                else
                {
                    // The referrer is non-null here because IsOpenedFromSameHost checked it.
                    Uri uri = Request.UrlReferrer;
                    String[] stuffFromUri = uri.AbsolutePath.Split("/".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                    List<String> sourcePathEntries = new List<string>();
                    for (int i = 0; i < stuffFromUri.Length; i++)
                    {
                        // Segments are kept up to the first one containing ".aspx" or ".htm", or
                        // equal to "Dialogs"; for "/WebAccess/Dialogs/Pick.aspx" only "WebAccess"
                        // is kept.
                        if (stuffFromUri[i].Contains(".aspx") ||
                            stuffFromUri[i].Contains(".htm") ||
                            string.Equals(stuffFromUri[i], "Dialogs", StringComparison.InvariantCultureIgnoreCase))
                        {
                            break;
                        }
                        sourcePathEntries.Add(stuffFromUri[i]);
                    }
                    string sourcePath = uri.Scheme + "://" + uri.Authority + "/" + String.Join("/", sourcePathEntries.ToArray());
                    // Each read of this branch also stores the result in session under
                    // "StaticBaseUrl".
                    Session["StaticBaseUrl"] = sourcePath;
                    return sourcePath;
                }
            }
        }

        /// <summary>
        /// Returns a script defining setMaxLength_ plus fieldID, which the page must call for it to
        /// take effect. The function sets the field's maxLength and hooks keypress to alert a
        /// localized message once the value reaches the length fixed inside the script. Keys
        /// without a character code and Ctrl combinations are ignored.
        /// </summary>
        protected string LimitTextFieldLength(string fieldID, int maxLength)
        {
            StringBuilder script = new StringBuilder();

            script.AppendFormat("function setMaxLength_{0}() {{\n", fieldID);
            script.AppendFormat("    var txtField = dojo.byId(\"{0}\");\n", fieldID);
            script.AppendLine("    var checkNameLength = function(evt) {");
            script.AppendLine("        debugger;if (!(evt.charCode) || evt.ctrlKey) return;");
            script.AppendLine();
            script.AppendLine("        var maxNameLength = 254;");
            script.AppendLine("        var currentValue = new String(txtField.value);");
            script.AppendLine("        if (currentValue.length >=  maxNameLength) {");
            // The message is formatted from the "NOTE_PROMPT" label and maxLength.
            string message = string.Format(StringTable.GetString("X_MAXIMUM_ALLOWED_LENGTH_IS_Y_FORMATTER"), StringTable.GetString("NOTE_PROMPT"), maxLength);
            script.AppendFormat("            alert(\"{0}\");\n", message);
            script.AppendLine("        }");
            script.AppendLine("    }");
            script.AppendLine();
            // Only maxLength fills the {1} placeholder; fieldID is not used in this format.
            script.AppendFormat("    txtField.maxLength = {1};\n", fieldID, maxLength);
            script.AppendFormat("    dojo.connect(txtField, \"onkeypress\", checkNameLength);\n", fieldID);
            script.AppendLine("}");

            return script.ToString();
        }

        /// <summary>
        /// Exposes localized resource strings to the page markup.
        /// </summary>
        public String GetString(string name)
        {
            return StringTable.GetString(name);
        }

        #region properties
        public string DialogID
        {
            get
            {
                return m_DialogID;
            }
            set
            {
                m_DialogID = value;
            }
        }

        public string HelpFile
        {
            get
            {
                return m_help;
            }
            set
            {
                m_help = value;
            }
        }

        public string OKName
        {
            get
            {
                // Null falls back to the localized "OK"; an empty string is kept as set. The
                // Cancel, Yes and No names follow the same rule.
                return m_OKName ?? StringTable.GetString("OK"); ;
            }
            set
            {
                m_OKName = value;
            }
        }

        public string CancelName
        {
            get
            {
                return m_CancelName ?? StringTable.GetString("CANCEL"); ;
            }
            set
            {
                m_CancelName = value;
            }
        }

        public string ButtonWidth
        {
            get
            {
                return m_ButtonWidth;
            }
            set
            {
                m_ButtonWidth = value;
            }
        }

        public string YesName
        {
            get
            {
                return m_YesName ?? StringTable.GetString("YES"); ;
            }
            set
            {
                m_YesName = value;
            }
        }

        public string NoName
        {
            get
            {
                return m_NoName ?? StringTable.GetString("NO"); ;
            }
            set
            {
                m_NoName = value;
            }
        }

        public string OKFunc
        {
            get
            {
                // Null or empty becomes the literal "null", so the generated handler assignment
                // stays valid script; the other handler properties behave the same way.
                return string.IsNullOrEmpty(m_okFunc) ? "null" : m_okFunc;
            }
            set
            {
                m_okFunc = value;
            }
        }

        public string CancelFunc
        {
            get
            {
                return string.IsNullOrEmpty(m_cancelFunc) ? "null" : m_cancelFunc;
            }
            set
            {
                m_cancelFunc = value;
            }
        }

        public string YesFunc
        {
            get
            {
                return string.IsNullOrEmpty(m_yesFunc) ? "null" : m_yesFunc;
            }
            set
            {
                m_yesFunc = value;
            }
        }

        public string NoFunc
        {
            get
            {
                return string.IsNullOrEmpty(m_noFunc) ? "null" : m_noFunc;
            }
            set
            {
                m_noFunc = value;
            }
        }

        public string CloseFunc
        {
            get
            {
                return string.IsNullOrEmpty(m_closeFunc) ? "null" : m_closeFunc;
            }
            set
            {
                m_closeFunc = value;
            }
        }

        public bool ShowCancel
        {
            get
            {
                return m_showCancel;
            }
            set
            {
                m_showCancel = value;
            }
        }

        public bool ShowButtons
        {
            get
            {
                return m_showButtons;
            }
            set
            {
                m_showButtons = value;
            }
        }

        public bool HideCloseButton
        {
            get
            {
                return m_hideCloseButton;
            }
            set
            {
                m_hideCloseButton = value;
            }
        }

        public bool ShowOK
        {
            get
            {
                return m_showOK;
            }
            set
            {
                m_showOK = value;
            }
        }

        public bool Closed
        {
            get
            {
                return m_closed;
            }
            set
            {
                m_closed = value;
            }
        }

        public string ValueToSet
        {
            get { return m_value; }
            // Setting a string result clears any object result, so only the last one set is
            // emitted.
            set
            {
                m_objvalue = null;
                m_value = value;
            }
        }

        /// <summary>
        /// Must hold a script expression, e.g. an object literal, since it is emitted without
        /// quotes.
        /// </summary>
        public string ObjectValueToSet
        {
            get { return m_objvalue; }
            set
            {
                m_value = null;
                m_objvalue = value;
            }
        }

        /// <summary>
        /// Yes/No/Cancel mode hides OK, makes Yes the Enter target and is passed to the host
        /// through set_IsYesNoCancel.
        /// </summary>
        public bool IsYesNoCancel
        {
            get
            {
                return m_IsYesNoCancel;
            }

            set
            {
                m_IsYesNoCancel = value;
            }
        }
        #endregion
    }
}
