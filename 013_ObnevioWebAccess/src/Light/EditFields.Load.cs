using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using LFSO91Lib;
using Web.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light
{
    /// <summary>
    /// Loading the field editor: the entry ("id", a shortcut's target) and its location on every request; on the
    /// first, its template and field values (FieldValues, TemplateID), the template list and the field inputs. On
    /// postbacks the buttons' handlers rebuild the inputs from FieldValues and the posted values.
    /// </summary>
    public partial class EditFields
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Event handlers do not survive postbacks, so the handler is attached on every
            // request.
            Footer.OnHasError += new Footer.OnErrorEventHandler(ChildControl_OnHasError);

            ChangeTemplateButton.Text = StringTable.GetString("CHANGE");
            ChooseFieldsButton.Text = StringTable.GetString("SELECT_FIELDS");
            ConfirmFieldsButton.Text = StringTable.GetString("OK");
            CancelFieldsButton.Text = StringTable.GetString("CANCEL");
            SaveButton.Text = StringTable.GetString("SAVE_CHANGES");

            // the field inputs show, the field chooser only once ChooseFieldsButton has built it
            AllFieldInputsDiv.Visible = SaveButton.Visible = true;
            ChooseFieldsDiv.Visible = ConfirmFieldsButton.Visible = CancelFieldsButton.Visible = false;

            dateFormat = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;
            timeFormat = CultureInfo.CurrentCulture.DateTimeFormat.LongTimePattern;
            ErrorMessage.Visible = false;

            ILFEntry entry = null;
            try
            {
                RepositoryName = Request["db"];
                // When this returns false, the user is being sent to the login page and nothing
                // more is done.
                if (!ConnectionManager.CheckConnected(Session, Server, Request, Response, RepositoryName, "Login.aspx?needlogin=1", Request.QueryString["profile"]))
                    return;
                LFDatabase database = WebAccessSession.GetSessionObject().ConnectionManager.GetRepositoryByName(RepositoryName);

                if (!IsPostBack)
                {
                    int id;
                    // A missing or non-numeric id goes back to Main.aspx.
                    if (!int.TryParse(Request["id"], out id))
                    {
                        Response.Redirect("Main.aspx");
                        return;
                    }
                    entry = (ILFEntry)database.GetEntryByID(id);
                    // A shortcut is swapped for its target and disposed. EntryID stores the
                    // target's id, so postbacks load the target directly.
                    if (entry.IsShortcut)
                    {
                        ILFEntry target = (ILFEntry)((LFShortcut)entry).EntryReferenced;
                        entry.Dispose();
                        entry = target;
                    }
                    EntryID = entry.ID;
                }
                else
                {
                    // On postbacks the entry comes from EntryID, saved on the first load, and not
                    // from the request.
                    entry = (ILFEntry)database.GetEntryByID(EntryID);
                }

                ShowLocation(entry);

                if (!IsPostBack)
                {
                    ILFFieldData data = ((ILFHasTemplate)entry).FieldData;
                    LFTemplate template = data.Template;
                    // -1 stands for "no template" and matches the value of the NONE item added
                    // below.
                    TemplateID = template == null ? -1 : template.ID;

                    Dictionary<string, string[]> values = new Dictionary<string, string[]>();
                    // Field indexes are 1-based and run through FieldCount.
                    for (int i = 1; i <= data.FieldCount; i++)
                    {
                        Field_Type type = data.get_FieldTypeByIndex(i);
                        object value = data.get_FieldByIndex(i);
                        // A multi-value field arrives as object[], and a single value is wrapped.
                        // Null values are dropped, and a field left with no values gets one empty
                        // string, so every field has at least one value.
                        object[] multiple = value as object[] ?? new object[] { value };
                        string[] texts = multiple.Where(v => v != null).Select(v => GetFieldString(type, v)).ToArray();
                        values[data.get_FieldName(i)] = texts.Length == 0 ? new string[] { "" } : texts;
                    }
                    FieldValues = values;

                    TemplateList.Items.Add(new ListItem(StringTable.GetString("NONE"), "-1"));
                    foreach (LFTemplate item in database.GetAllTemplates())
                    {
                        TemplateList.Items.Add(new ListItem(item.Name, item.ID.ToString()));
                    }
                    TemplateList.SelectedValue = TemplateID.ToString();

                    PrepareFieldData(false, false);
                }
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Response.Redirect ends the request with ThreadAbortException, so it is rethrown
                // and not shown as an error.
                throw;
            }
            catch (Exception ex)
            {
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
                ErrorMessage.Visible = true;
                // After an error the inputs and the save button are hidden, so nothing half-loaded
                // can be saved.
                AllFieldInputsDiv.Visible = SaveButton.Visible = false;
            }
            finally
            {
                // The entry is disposed on every path, including redirects and errors.
                if (entry != null)
                    entry.Dispose();
            }
        }

        /// <summary>The entry's folders, each a link to its listing (the root under the repository's name), then its name.</summary>
        void ShowLocation(ILFEntry entry)
        {
            List<Pair<int, string>> folders = new List<Pair<int, string>>();
            // Walking up from the entry and inserting each folder at the front puts the root
            // first. Each folder is disposed once its parent is fetched.
            for (ILFEntry folder = (ILFEntry)entry.ParentFolder; folder != null; )
            {
                folders.Insert(0, new Pair<int, string>(folder.ID, folder.ID == ROOT_ID ? RepositoryName : folder.DisplayName));
                ILFEntry parent = (ILFEntry)folder.ParentFolder;
                folder.Dispose();
                folder = parent;
            }
            foreach (Pair<int, string> folder in folders)
            {
                HtmlAnchor anchor = new HtmlAnchor();
                anchor.HRef = string.Format("FolderListing.aspx?db={0}&id={1}", Server.UrlEncode(RepositoryName), folder.First);
                anchor.InnerText = folder.Second;
                LocationSpan.Controls.Add(anchor);
                LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode("\\")));
            }
            LocationSpan.Controls.Add(new LiteralControl(Server.HtmlEncode(entry.DisplayName)));
        }
    }
}
