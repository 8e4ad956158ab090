/*
 * Lets a user edit the metadata field values of one repository entry: the fields of the entry's
 * template plus any extra fields the user adds. Field values are kept in view state as a
 * dictionary from field name to values. PrepareFieldData rebuilds the input controls from that
 * dictionary on every postback, merges in the posted form values and writes the result back. The
 * choose-fields handlers use BuildSelectionList to show a checkbox list and ReadSelectedFields to
 * add or drop extra fields in the dictionary. SaveButton_Click rebuilds the inputs first, then
 * validates and converts each value by field type, writes the values to the entry and redirects
 * only when no field failed.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Web.Util;
using Obnevio.WebAccess.Common;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Resources;

namespace Obnevio.WebAccess.Light
{
    public partial class EditFields : WebAccessPage
    {
        /// <summary>
        /// Shows the message of the reported exception in the page-level error element. It does not
        /// clear any field-level messages already on the page.
        /// </summary>
        private void ChildControl_OnHasError(object sender, OnErrorEventArgs args)
        {
            ErrorMessage.InnerText = args.Exception.Message;
            ErrorMessage.Visible = true;
        }

        #region Constants
        protected int ROOT_ID = 1;
        /// <summary>
        /// A positive value makes a SHORT_STRING field whose list has more items than this render
        /// as a text box instead of a drop-down. At 0 the list length is never checked, so only
        /// fields without read right get a text box.
        /// </summary>
        protected int MAX_LIST_ITEMS = 0;
        /// <summary>
        /// Joins several values for display in one text box and splits posted text back into values
        /// in the general text-box branch. The same character appears in the multi-value hints
        /// shown to the user; for example, values a and b display as "a;b".
        /// </summary>
        protected char DELIMITER = ';';
        #endregion

        #region Members
        /// <summary>
        /// Maps each field name to the input control CreateField built for it, and is recreated on
        /// each PrepareFieldData call. SaveButton_Click treats its keys as the set of fields to
        /// save; fields without an input control, such as LINK fields, are not in it.
        /// </summary>
        protected IDictionary<string, HtmlControl> FieldInputControls;
        /// <summary>
        /// Maps each field name to the empty div placed under its label, where SaveButton_Click
        /// writes that field's validation message. Every field with an input control also has an
        /// entry here.
        /// </summary>
        protected IDictionary<string, HtmlGenericControl> FieldErrorControls;
        /// <summary>
        /// Date and time format strings shown as format hints on date, date-time and time inputs
        /// and inserted into their parse error messages.
        /// </summary>
        private string dateFormat;
        private string timeFormat;
        #endregion

        #region Controls
        /// <summary>
        /// Protected fields matched by ID to the server controls declared in the page markup.
        /// </summary>
        protected HtmlForm form1;
        protected Header LightHeader;
        protected HtmlGenericControl ErrorMessage;
        protected HtmlGenericControl LocationSpan;
        protected HtmlGenericControl AllFieldInputsDiv;
        protected DropDownList TemplateList;
        protected Button ChangeTemplateButton;
        protected HtmlGenericControl FieldInputs;
        protected HtmlGenericControl SuppFieldInputs;
        protected Button ChooseFieldsButton;
        protected HtmlGenericControl ChooseFieldsDiv;
        protected Button ConfirmFieldsButton;
        protected Button CancelFieldsButton;
        protected Button SaveButton;
        protected Footer Footer;
        #endregion

        #region Accessors
        /// <summary>
        /// Repository ID of the entry being edited, kept in view state across postbacks; it is 0
        /// when none has been stored. SaveButton_Click loads the entry with it and uses it in the
        /// redirect.
        /// </summary>
        public int EntryID
        {
            get
            {
                if (this.ViewState["ID"] != null)
                    return (int)this.ViewState["ID"];
                return 0;
            }
            set { this.ViewState["ID"] = value; }
        }

        /// <summary>
        /// Name of the repository that every data access on the page goes through, cached in view
        /// state after the first read.
        /// </summary>
        public string RepositoryName
        {
            get
            {
                if (this.ViewState["RepositoryName"] != null)
                    return (String)this.ViewState["RepositoryName"];

                Common.ConnectionManager oConnection = Common.ConnectionManager.GetConnectionManager(Session);
                string repositoryName = oConnection.GetLoggedInRepositoryName();
                // Falls back to the session's default repository when no logged-in name is known
                // or the session is not logged in to that repository.
                if (repositoryName == null || repositoryName == String.Empty ||
                    !Common.ConnectionManager.IsLoggedIn(repositoryName, Session))
                {
                    repositoryName = oConnection.GetDefaultRepositoryName();
                }
                // Once cached, later postbacks reuse the stored name without asking the session
                // again.
                this.ViewState["RepositoryName"] = repositoryName;
                return repositoryName;
            }
            set { this.ViewState["RepositoryName"] = value; }
        }

        /// <summary>
        /// Current field values keyed by field name, each an array with one string per value (a
        /// single element for single-valued fields). The dictionary stays in view state between
        /// postbacks, and the handlers read it, change it and assign it back. PrepareFieldData,
        /// BuildSelectionList and ReadSelectedFields enumerate its keys, so it must be set before
        /// they run; the getter returns null when nothing is stored.
        /// </summary>
        public IDictionary<string, string[]> FieldValues
        {
            get
            {
                if (this.ViewState["FieldValues"] != null)
                    return (IDictionary<string, string[]>)this.ViewState["FieldValues"];
                return null;
            }
            set { this.ViewState["FieldValues"] = value; }
        }

        /// <summary>
        /// ID of the template applied to the entry, or -1 when unset. Only values above 0 count as
        /// a template, so 0 or -1 means the entry is shown and saved with no template.
        /// </summary>
        public int TemplateID
        {
            get
            {
                if (this.ViewState["TemplateID"] != null)
                    return (int)this.ViewState["TemplateID"];
                return -1;
            }
            set { this.ViewState["TemplateID"] = value; }
        }
        #endregion

        /// <summary>
        /// Rebuilds every field input for this request and refreshes FieldValues from them.
        /// Template fields go into a fieldset under FieldInputs in template order; stored names
        /// that are not template fields go under SuppFieldInputs in name order. filldefault lets a
        /// template field with no stored value start from the field's default. removeEmpty drops
        /// extra fields whose value ends up empty instead of rendering them blank.
        /// </summary>
        private void PrepareFieldData(bool filldefault, bool removeEmpty)
        {
            // Both maps are replaced, so controls and error divs from an earlier call in the same
            // request are no longer tracked.
            FieldInputControls = new Dictionary<string, HtmlControl>();
            FieldErrorControls = new Dictionary<string, HtmlGenericControl>();
            // Every method here fetches the repository the same way: through the session's
            // connection manager, by RepositoryName.
            WebAccessSession myAuthSession = WebAccessSession.GetSessionObject();
            LFSO91Lib.LFDatabase repository = myAuthSession.ConnectionManager.GetRepositoryByName(RepositoryName);

            // Changes are gathered here and applied after both loops; a pair whose value is null
            // removes that name from the dictionary.
            List<Pair<string, string[]>> newvalues = new List<Pair<string, string[]>>();
            // tempDict is the dictionary read from view state, and it is changed in place; it must
            // not be null, because its keys are enumerated next.
            IDictionary<string, string[]> tempDict = FieldValues;

            List<string> suppfields = new List<string>();
            foreach (string suppfield in tempDict.Keys)
            {
                suppfields.Add(suppfield);
            }
            // The list must be sorted for BinarySearch below to work. Names that match template
            // fields are removed from it, so what remains afterwards is the set of extra fields.
            suppfields.Sort();

            if (TemplateID > 0)
            {
                LFSO91Lib.LFTemplate template = repository.GetTemplateByID(TemplateID);
                // A template with no fields produces no fieldset, and every stored name is then
                // handled as an extra field.
                if (template.Count > 0)
                {
                    HtmlGenericControl fieldset = new HtmlGenericControl("fieldset");
                    fieldset.Attributes["title"] = template.Name;
                    fieldset.Attributes["class"] = "TemplateFields";

                    FieldInputs.Controls.Add(fieldset);

                    foreach (LFSO91Lib.LFTemplateField field in template)
                    {
                        string name = field.Name;
                        // A stored value wins over the default. For a template field X with a
                        // stored value of ["a"], the input starts from "a" and X is taken out of
                        // the extra-field list.
                        int ind = suppfields.BinarySearch(name);
                        string[] value = null;
                        if (ind >= 0)
                        {
                            value = tempDict[name];
                            suppfields.RemoveAt(ind);
                        }
                        else if (!filldefault || field.Default == null)
                        {
                            value = new string[] { "" };
                        }
                        else
                        {
                            // GetFieldString turns a non-string default, such as a date or a
                            // number, into the text the input shows.
                            value = new string[] { GetFieldString(field.Type, field.Default) };
                        }

                        // CreateField returns the values actually in the input, preferring what
                        // was posted for it. A null return (from a LINK field) later removes the
                        // name from FieldValues.
                        string[] newvalue = CreateField(fieldset, field, value);
                        newvalues.Add(new Pair<string, string[]>(name, newvalue));
                    }
                }
            }
            if (suppfields.Count > 0)
            {
                foreach (string suppname in suppfields)
                {
                    // Extra fields are looked up by name in the repository, since there is no
                    // template to take their definition from.
                    LFSO91Lib.LFTemplateField field = repository.GetTemplateFieldByName(suppname);

                    string name = field.Name;
                    string[] value = tempDict[name];
                    string[] defaultvalue = new string[] { "" };

                    if (field.Default != null)
                    {
                        defaultvalue = new string[] { GetFieldString(field.Type, field.Default) };
                    }

                    // The posted value is looked up under the bare input ID, and the stored value
                    // is used when nothing comes back. CreateField below still prefers a value
                    // posted under the control's unique ID.
                    string[] formvalue = Request.Form.GetValues(CreateInputID(field.ID));
                    if (formvalue == null || formvalue.Length == 0)
                        formvalue = value;

                    // A value counts as empty only when all its parts join to an empty string. For
                    // example, ["", ""] joins to ";", which has length 1 and is not empty, while
                    // [""] is empty.
                    if (formvalue == null || formvalue.Length == 0 || String.Join(DELIMITER.ToString(), formvalue).Length == 0)
                    {
                        // With removeEmpty set, the field is dropped from FieldValues and gets no
                        // input; otherwise it is rendered blank and kept as [""].
                        if (removeEmpty)
                        {
                            newvalues.Add(new Pair<string, string[]>(name, null));
                        }
                        else
                        {
                            CreateField(SuppFieldInputs, field, new string[] { "" });
                            newvalues.Add(new Pair<string, string[]>(name, new string[] { "" }));
                        }

                        continue;
                    }

                    // The values CreateField renders, which prefer a value posted under the
                    // control's unique ID over formvalue, are the ones compared and stored below.
                    string[] newvalue = CreateField(SuppFieldInputs, field, formvalue);
                    // An extra field is only written back when it differs from the field's
                    // default or from its stored value, all joined with the delimiter; for example
                    // a default of "0", a stored ["0"] and a value of ["0"] all give "0", so
                    // nothing is written.
                    if (String.Join(DELIMITER.ToString(), defaultvalue) != String.Join(DELIMITER.ToString(), newvalue) ||
                        value == null || String.Join(DELIMITER.ToString(), value) != String.Join(DELIMITER.ToString(), newvalue))
                    {
                        newvalues.Add(new Pair<string, string[]>(name, newvalue));
                    }
                }
            }

            // Applies the gathered changes: a null value removes the name, and anything else
            // overwrites or adds it.
            foreach (Pair<string, string[]> newvalue in newvalues)
            {
                if (newvalue.Second == null)
                {
                    tempDict.Remove(newvalue.First);
                }
                else
                {
                    tempDict[newvalue.First] = newvalue.Second;
                }
            }

            // Reassigning stores the changed dictionary back in view state, so it carries over to
            // the next postback.
            FieldValues = tempDict;
        }

        /// <summary>
        /// Adds a label row, an error div and an input for one field to parent, and registers them
        /// under the field name in FieldErrorControls and FieldInputControls. It returns the values
        /// the input shows: the values posted for the control if there are any, otherwise
        /// defaultValue. A SHORT_STRING field becomes a drop-down of its list values, or a text box
        /// when the user lacks read right or the list is too long. A LINK field gets only a label
        /// and returns null, and every other type gets a text box.
        /// </summary>
        private string[] CreateField(HtmlGenericControl parent, LFSO91Lib.LFTemplateField field, string[] defaultValue)
        {
            // The ID comes from the field's numeric ID; for example, field 7 gives "field7input".
            // It becomes the control's ID.
            string inputid = CreateInputID(field.ID);
            string name = field.Name;

            LFSO91Lib.LFEffectiveRights effectiveRights = field.EffectiveRights;
            // Only read right is checked here; without it, the text-box inputs are rendered
            // disabled.
            bool hasRight = effectiveRights.HasRight(LFSO91Lib.Access_Right.ACCESS_Read);

            switch (field.Type)
            {
                case LFSO91Lib.Field_Type.SHORT_STRING:
                    {
                        HtmlGenericControl infodiv = new HtmlGenericControl("div");
                        HtmlGenericControl infolbl = new HtmlGenericControl("label");

                        // The tooltip starts with the localized type name and then collects the
                        // required and multi-value notes below.
                        string title = String.Format("{0}: {1}", StringTable.GetString("TYPE"), StringTable.GetString(field.Type.ToString()));

                        if (field.Required)
                            title += StringTable.GetString("_SEMICOLON_SEPARATOR") + StringTable.GetString("REQUIRED");
                        
                        infolbl.Attributes["for"] = inputid;
                        infolbl.InnerText = field.Name;
                        if (field.Required)
                        {
                            HtmlGenericControl reqspan = new HtmlGenericControl("span");
                            reqspan.Attributes["class"] = "RequiredLabel";
                            reqspan.InnerText = StringTable.GetString("_REQUIRED_INDICATOR");
                            infodiv.Controls.Add(reqspan);
                        }
                        infodiv.Controls.Add(infolbl);
                        parent.Controls.Add(infodiv);

                        HtmlGenericControl errordiv = new HtmlGenericControl("div");
                        // Dictionary.Add throws when the same name is registered twice, so each
                        // field name must reach CreateField at most once per PrepareFieldData
                        // call.
                        FieldErrorControls.Add(name, errordiv);
                        parent.Controls.Add(errordiv);
                      
                        // While MAX_LIST_ITEMS is 0, only the missing read right can select the
                        // text box here.
                        if ((MAX_LIST_ITEMS > 0 && field.Count > MAX_LIST_ITEMS) || !hasRight)
                        {
                            if (field.MultiValued)
                            {
                                title += StringTable.GetString("_SEMICOLON_SEPARATOR") + String.Format(StringTable.GetString("MULTIVALUED_FORMATTER"), DELIMITER);
                                HtmlGenericControl multuspan = new HtmlGenericControl("span");
                                multuspan.Attributes["class"] = "MultivaluedLabel";
                                multuspan.InnerText = " " + String.Format(StringTable.GetString("SEPARATE_MULTIPLE_VALUES_WITH_X"), DELIMITER);
                                infodiv.Controls.Add(multuspan);
                            }
                            HtmlInputText textinput = new HtmlInputText();
                            textinput.ID = inputid;
                            // The class is reset before the optional required marker is set, so
                            // the disabled style below can be appended with +=.
                            textinput.Attributes["class"] = "";
                            if (field.Required)
                                textinput.Attributes["class"] = StringTable.GetString("REQUIRED");

                            textinput.Attributes["title"] = title;
                            infodiv.Attributes["title"] = title;
                            // View state is switched off while the control joins the control tree,
                            // so saved state is not loaded into it during the add and the value
                            // set below is the one shown. It is switched back on afterwards so
                            // later changes are tracked.
                            textinput.EnableViewState = false;
                            parent.Controls.Add(textinput);
                            textinput.EnableViewState = true;

                            // The value is read by the control's UniqueID, which is the name the
                            // browser posts it under. A text box posts one string, so a posted
                            // "a;b" comes back as the single element ["a;b"] and is not split
                            // here.
                            string[] formValue = Request.Form.GetValues(textinput.UniqueID);
                            string[] joinValue = (formValue != null && formValue.Length > 0) ? formValue : defaultValue;

                            // Values are shown joined; for example, ["a", "b"] displays as "a;b".
                            textinput.Value = String.Join(DELIMITER.ToString(), joinValue);

                            FieldInputControls.Add(name, textinput);
                            if (!hasRight)
                            {
                                textinput.Disabled = true;
                                textinput.Attributes["class"] += " LightInputDisabled";
                            }

                            return joinValue;
                        }
                        else 
                        {
                            if (field.MultiValued)
                            {
                                title += StringTable.GetString("_SEMICOLON_SEPARATOR") + StringTable.GetString("MULTIVALUED");
                            }

                            // The drop-down offers exactly the field's list items. A multi-valued
                            // field allows several selections in a four-row box.
                            HtmlSelect selectbox = new HtmlSelect();
                            selectbox.ID = inputid;
                            selectbox.Attributes["title"] = title;
            
                            infodiv.Attributes["title"] = title;
                            selectbox.Attributes["class"] = "";
                            if (field.Required)
                                selectbox.Attributes["class"] = StringTable.GetString("REQUIRED");

                            if (field.MultiValued)
                            {
                                selectbox.Multiple = true;
                                selectbox.Attributes["rows"] = "4";
                            }
                            foreach (string item in field)
                            {
                                selectbox.Items.Add(new ListItem(item));
                            }
                            selectbox.EnableViewState = false;
                            parent.Controls.Add(selectbox);
                            selectbox.EnableViewState = true;

                            string[] formValue = Request.Form.GetValues(selectbox.UniqueID);
                            string[] joinValue = (formValue != null && formValue.Length > 0) ? formValue : defaultValue;
                            // Clearing the selection first means that a value matching no item
                            // leaves no item marked as selected.
                            selectbox.SelectedIndex = -1;
                            if (field.MultiValued)
                            {
                                for (int i = 0; i < joinValue.Length; i++)
                                {
                                    // Items are matched by text. Each value that matches an item
                                    // selects it, and values that match nothing are ignored here
                                    // but stay in the returned array.
                                    ListItem li = selectbox.Items.FindByText(joinValue[i]);
                                    if (li != null)
                                        li.Selected = true;
                                }
                            }
                            else
                            {
                                // A single-valued field is matched by item value, and only when
                                // exactly one value is present; for ["a", "b"] nothing is
                                // selected.
                                if (joinValue.Length == 1)
                                {
                                    for (int i = 0; i < selectbox.Items.Count; i++)
                                    {
                                        if (selectbox.Items[i].Value == joinValue[0])
                                        {
                                            selectbox.SelectedIndex = i;
                                            break;
                                        }
                                    }
                                }
                            }

                            // The select box is never disabled, unlike the text boxes, because
                            // this branch is only reached when the user has read right.
                            FieldInputControls.Add(name, selectbox);
              
                            return joinValue;
                        }
                    }
                case LFSO91Lib.Field_Type.LINK:
                    {
                        // LINK fields get only a label, with no input, no error div and no entry
                        // in either map, and the break leads to the null return at the end.
                        // Because such a name has no input control, SaveButton_Click removes that
                        // field from the entry's field data.
                        HtmlGenericControl infodiv = new HtmlGenericControl("div");
                        HtmlGenericControl infolbl = new HtmlGenericControl("label");
                        infolbl.InnerText = field.Name;
                        infodiv.Controls.Add(infolbl);
                        parent.Controls.Add(infodiv);
                        break;
                    }
                default:
                    {
                        HtmlGenericControl infodiv = new HtmlGenericControl("div");
                        HtmlGenericControl infolbl = new HtmlGenericControl("label");
                        infolbl.Attributes["for"] = inputid;
                        infolbl.InnerText = field.Name;
                        if (field.Required)
                        {
                            HtmlGenericControl reqspan = new HtmlGenericControl("span");
                            reqspan.Attributes["class"] = "RequiredLabel";
                            reqspan.InnerText = StringTable.GetString("_REQUIRED_INDICATOR");
                            infodiv.Controls.Add(reqspan);
                        }
                        infodiv.Controls.Add(infolbl);
                        parent.Controls.Add(infodiv);

                        HtmlGenericControl errordiv = new HtmlGenericControl("div");
                        FieldErrorControls.Add(name, errordiv);
                        parent.Controls.Add(errordiv);

                        HtmlInputText textinput = new HtmlInputText();

                        string regextext = String.Empty;

                        // The format hint comes from the page's date and time formats for the
                        // three date types, and from the field's own pattern for every other type.
                        // An empty hint is left out of the tooltip.
                        switch (field.Type)
                        {
                            case LFSO91Lib.Field_Type.DATE:
                                regextext = dateFormat;
                                break;
                            case LFSO91Lib.Field_Type.DATE_TIME:
                                regextext = dateFormat + " " + timeFormat;
                                break;
                            case LFSO91Lib.Field_Type.TIME:
                                regextext = timeFormat;
                                break;
                            default:
                                regextext = field.Regex; 
                                break;
                        }
                        string title = String.Format("{0}: {1}", StringTable.GetString("TYPE"), StringTable.GetString(field.Type.ToString()));
                        textinput.Attributes["class"] = "";
                        if (field.Required)
                        {
                            title += StringTable.GetString("_SEMICOLON_SEPARATOR") + StringTable.GetString("REQUIRED");
                            textinput.Attributes["class"] = StringTable.GetString("REQUIRED");                        }

                        if (field.MultiValued)
                        {
                            title += StringTable.GetString("_SEMICOLON_SEPARATOR") + String.Format(StringTable.GetString("MULTIVALUED_FORMATTER"), DELIMITER);

                            HtmlGenericControl multuspan = new HtmlGenericControl("span");
                            multuspan.Attributes["class"] = "MultivaluedLabel";
                            multuspan.InnerText = " " + String.Format(StringTable.GetString("SEPARATE_MULTIPLE_VALUES_WITH_X"), DELIMITER);
                            infodiv.Controls.Add(multuspan);
                        }

                        if (!String.IsNullOrEmpty(regextext))
                        {
                            // The format goes on a new line of the tooltip, after the type,
                            // required and multi-value parts.
                            title += String.Format("\n{0}: {1}", StringTable.GetString("FORMAT"), regextext);
                        }

                        textinput.Attributes["title"] = title;
                        infodiv.Attributes["title"] = title;
                        textinput.ID = inputid;
                        textinput.EnableViewState = false;
                        parent.Controls.Add(textinput);
                        textinput.EnableViewState = true;

                        // Unlike the SHORT_STRING text box, the posted value is split on the
                        // delimiter here, so a posted "a;b" becomes ["a", "b"]. Only the first
                        // posted string is used.
                        string[] statevalue = Request.Form.GetValues(textinput.UniqueID);

                        if (statevalue == null || statevalue.Length == 0)
                        {
                            if (defaultValue.Length == 1)
                            {
                                var defaultValue0 = defaultValue[0];
                                if (defaultValue0 != null) defaultValue[0] = defaultValue0.ToString();
                            }
                            // With nothing posted, the input shows defaultValue joined by the
                            // delimiter, and that same array is returned.
                            statevalue = defaultValue;
                        }
                        else
                        {
                            statevalue = statevalue[0].Split(DELIMITER);
                        }
                        textinput.Value = String.Join(DELIMITER.ToString(), statevalue);

                        FieldInputControls.Add(name, textinput);

                        // Without read right the box is disabled and styled. Browsers leave
                        // disabled inputs out of a form post, so on the next postback its value
                        // comes from defaultValue rather than the form.
                        if (!hasRight)
                        {
                            textinput.Disabled = true;
                            textinput.Attributes["class"] += " LightInputDisabled";
                        }

                        return statevalue;
                    }
            }
            // Reached only by LINK fields, after the break above.
            return null;
        }

        /// <summary>
        /// Switches the page into field-selection mode and lists every repository field the user
        /// can read or modify. Each field is a checkbox named "Fields" whose value is the field ID.
        /// Fields of the current template are checked and disabled, stored extra fields are
        /// checked, and all others are unchecked. ReadSelectedFields reads the posted choices back.
        /// </summary>
        private void BuildSelectionList()
        {
            WebAccessSession myAuthSession = WebAccessSession.GetSessionObject();
            LFSO91Lib.LFDatabase repository = myAuthSession.ConnectionManager.GetRepositoryByName(RepositoryName);

            // Hides the value inputs and the Save button, and shows the selection panel with its
            // confirm and cancel buttons.
            AllFieldInputsDiv.Visible = false;
            ChooseFieldsDiv.Visible = true;
            ConfirmFieldsButton.Visible = true;
            CancelFieldsButton.Visible = true;
            SaveButton.Visible = false;

            IDictionary<string, string[]> tempDict = FieldValues;

            List<string> tempfields = new List<string>();
            List<string> suppfields = new List<string>();
            foreach (string suppfield in tempDict.Keys)
            {
                suppfields.Add(suppfield);
            }
            // Sorted for BinarySearch. After template names are removed, it holds only the stored
            // extra fields.
            suppfields.Sort();

            if (TemplateID > 0)
            {
                LFSO91Lib.LFTemplate template = repository.GetTemplateByID(TemplateID);
                if (template.Count > 0)
                {
                    foreach (LFSO91Lib.LFTemplateField field in template)
                    {
                        string name = field.Name;

                        int ind = suppfields.BinarySearch(name);
                        if (ind >= 0)
                        {
                            suppfields.RemoveAt(ind);
                        }
                        // Every template field name goes into tempfields, whether or not it had a
                        // stored value.
                        tempfields.Add(name);
                    }
                }
            }
            // Sorted so that BinarySearch can test membership below.
            tempfields.Sort();

            // The panel is cleared so that a repeated call does not append a second list.
            ChooseFieldsDiv.Controls.Clear();

            HtmlGenericControl chooseinfodiv = new HtmlGenericControl("div");
            chooseinfodiv.InnerHtml = StringTable.GetString("SELECT_FIELDS");
            ChooseFieldsDiv.Controls.Add(chooseinfodiv);
         
            LFSO91Lib.ILFCollection allFields = repository.GetAllTemplateFields();
            foreach (LFSO91Lib.LFTemplateField field in allFields)
            {
                LFSO91Lib.LFEffectiveRights effectiveRights = field.EffectiveRights;
                // A field is listed if the user has either read or modify right; fields with
                // neither are left out entirely.
                if (!effectiveRights.HasRight(LFSO91Lib.Access_Right.ACCESS_Read) && !effectiveRights.HasRight(LFSO91Lib.Access_Right.ACCESS_Modify))
                    continue;
                string name = field.Name;

                bool temp = false;
                bool supp = false;

                // Classifies the field as a template field, a stored extra field, or neither,
                // which decides the checkbox state below.
                if (tempfields.BinarySearch(name) >= 0)
                {
                    temp = true;
                }
                else if (suppfields.BinarySearch(name) >= 0)
                {
                    supp = true;
                }

                HtmlGenericControl div = new HtmlGenericControl("div");
                ChooseFieldsDiv.Controls.Add(div);

                LiteralControl checkbox = new LiteralControl();
                string val = (field.ID).ToString();
                string id = "field" + field.ID + "check";
                string cle = "Fields";

                // Template fields cannot be unchecked. Browsers do not post disabled checkboxes,
                // so template field IDs never reach ReadSelectedFields.
                bool disable = temp;
                bool check = (temp || supp);

                // The checkbox is written as raw HTML so that every box shares the form name
                // "Fields", and the browser posts all checked IDs under that one key. The id
                // attribute links the checkbox to the label below.
                checkbox.Text = String.Format("<input type='checkbox' id='{0}' name='{1}' value='{2}' {3} {4} />", id, cle, val, disable ? "disabled" : "", check ? "checked" : "");
                div.Controls.Add(checkbox);

                div.Controls.Add(new LiteralControl(" "));

                HtmlGenericControl infolabel = new HtmlGenericControl("label");
                if (disable)
                    infolabel.Attributes["class"] = "Disabled";
                infolabel.InnerText = name + " - " + StringTable.GetString(field.Type.ToString());
                infolabel.Attributes["for"] = id;
                div.Controls.Add(infolabel);
            }
        }

        /// <summary>
        /// Applies the checkbox choices posted from BuildSelectionList to FieldValues. Stored extra
        /// fields that were unchecked are removed, and newly checked fields are added with their
        /// default (or an empty string). Template fields and extras that stay checked keep their
        /// values. Here tempfields ends up holding the stored extra fields and suppfields the
        /// template field names, the reverse of BuildSelectionList.
        /// </summary>
        protected void ReadSelectedFields()
        {
            WebAccessSession myAuthSession = WebAccessSession.GetSessionObject();
            LFSO91Lib.LFDatabase repository = myAuthSession.ConnectionManager.GetRepositoryByName(RepositoryName);

            // Each posted value is a field ID, parsed as an integer and turned into a field name.
            // When no box is checked, nothing is selected and every stored extra field is removed.
            string[] selected = Request.Form.GetValues("Fields");
            List<string> selectedFields = new List<string>();
            if (selected != null)
            {
                for (int i = 0; i < selected.Length; i++)
                {
                    LFSO91Lib.LFTemplateField seltemplfld = repository.GetTemplateFieldByID(Int32.Parse(selected[i]));
                    selectedFields.Add(seltemplfld.Name);
                }
            }

            IDictionary<string, string[]> tempDict = FieldValues;

            List<string> tempfields = new List<string>();
            List<string> suppfields = new List<string>();
            foreach (string suppfield in tempDict.Keys)
            {
                tempfields.Add(suppfield);
            }
            tempfields.Sort();

            if (TemplateID > 0)
            {
                LFSO91Lib.LFTemplate template = repository.GetTemplateByID(TemplateID);
                if (template.Count > 0)
                {
                    foreach (LFSO91Lib.LFTemplateField field in template)
                    {
                        string name = field.Name;
                        // Template names are taken out of the stored list, which leaves tempfields
                        // with only the extra fields.
                        int ind = tempfields.BinarySearch(name);
                        if (ind >= 0)
                        {
                            tempfields.RemoveAt(ind);
                        }
                        suppfields.Add(name);
                    }
                }
            }
            suppfields.Sort();

            List<string> addfields = new List<string>();

            // For example, stored extras {A, B}, template {T} and checked {A, C}: A is kept, C is
            // added, and B stays in tempfields to be removed.
            foreach (string selectedField in selectedFields)
            {
                int index = tempfields.BinarySearch(selectedField);
                if (index >= 0)
                {
                    tempfields.RemoveAt(index);
                    continue;
                }
                index = suppfields.BinarySearch(selectedField);
                if (index >= 0)
                {
                    suppfields.RemoveAt(index);
                    continue;
                }
                addfields.Add(selectedField);
            }

            // Every stored extra field that was not checked is removed from the values.
            foreach (string temp in tempfields)
            {
                tempDict.Remove(temp);
            }

            foreach (string suppField in addfields)
            {
                LFSO91Lib.LFTemplateField field = repository.GetTemplateFieldByName(suppField);
                string[] fieldvalue = null;
                // A new field starts from its default converted by GetFieldString, or from a
                // single empty string when it has no default.
                if (field.Default == null)
                {
                    fieldvalue = new string[] { "" };
                }
                else
                {
                    fieldvalue = new string[] { GetFieldString(field.Type, field.Default) };
                }

                // Add throws if the name is already a key. A name reaches addfields only when it
                // is neither a stored extra field nor a template field.
                tempDict.Add(suppField, fieldvalue);
            }

            FieldValues = tempDict;

        }

        /// <summary>
        /// Applies the template chosen in the list and rebuilds the inputs. removeEmpty is true, so
        /// extra fields left blank are dropped from the values on this change.
        /// </summary>
        protected void ChangeTemplateButton_Click(object sender, EventArgs e)
        {
            // The selected list value is taken as the template ID; a value of 0 or below means no
            // template.
            TemplateID = int.Parse(TemplateList.SelectedValue);
            PrepareFieldData(true, true);
        }

        /// <summary>
        /// The inputs are rebuilt first, so the values typed so far are read from the post into
        /// FieldValues before the page switches to the selection list.
        /// </summary>
        protected void ChooseFieldsButton_Click(object sender, EventArgs e)
        {
            PrepareFieldData(true, false);
            BuildSelectionList();
        }

        /// <summary>
        /// Rebuilds the inputs without reading the checkboxes, so the set of extra fields stays as
        /// it was.
        /// </summary>
        protected void CancelFieldsButton_Click(object sender, EventArgs e)
        {
            PrepareFieldData(true, false);
        }

        /// <summary>
        /// The selection must be applied before the rebuild, so that newly added fields get inputs
        /// and removed ones do not.
        /// </summary>
        protected void ConfirmFieldsButton_Click(object sender, EventArgs e)
        {
            ReadSelectedFields();
            PrepareFieldData(true, false);
        }

        /// <summary>
        /// Tells whether a value is a placeholder token, which SaveButton_Click then keeps as text
        /// instead of parsing by type. Matching ignores case, because the value is upper-cased
        /// first. Date, date-time and time fields accept the parent tokens, the three number types
        /// also accept the count, ID and parent-ID tokens, and every other type accepts none.
        /// </summary>
        private bool AcceptableToken(string value, LFSO91Lib.Field_Type ft)
        {
            value = value.ToUpper();

            string dateparent = "%(PARENT)";
            string dateparent2 = "$(PARENT)$";
            string stringspgcount = "%(GCOUNT)";
            string stringsparentid = "%(PARENTID)";
            string stringsparentid2 = "$(PARENTID)$";
            string stringsid = "%(ID)";
            string stringsid2 = "$(ID)$";
            // The two prefix forms take an argument after the colon, and a value matches only when
            // it is longer than the prefix. For example, "%(parentid:x)" matches, but
            // "%(PARENTID:" on its own does not.
            string stringsparentid3 = "%(PARENTID:";
            string stringsparentid4 = "$(PARENTID:";

           
            switch (ft)
            {
                case LFSO91Lib.Field_Type.DATE:
                case LFSO91Lib.Field_Type.DATE_TIME:
                case LFSO91Lib.Field_Type.TIME:
                    if (value == dateparent ||
                        value == dateparent2 ||
                        (value.Length > stringsparentid3.Length && value.Substring(0, stringsparentid3.Length) == stringsparentid3) ||
                        (value.Length > stringsparentid4.Length && value.Substring(0, stringsparentid4.Length) == stringsparentid4)
                         )
                        return true;
                    break;
                case LFSO91Lib.Field_Type.NUMERIC:
                case LFSO91Lib.Field_Type.LONG_INTEGER:
                case LFSO91Lib.Field_Type.SHORT_INTEGER:
                    if (value == dateparent ||
                        value == dateparent2 ||
                        value == stringspgcount ||
                        value == stringsparentid ||
                        value == stringsparentid2 ||
                        value == stringsid ||
                        value == stringsid2 ||
                        (value.Length > stringsparentid3.Length && value.Substring(0, stringsparentid3.Length) == stringsparentid3) ||
                        (value.Length > stringsparentid4.Length && value.Substring(0, stringsparentid4.Length) == stringsparentid4)
                        )
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// Saves the edited values to the entry. The inputs are rebuilt first, and fields on the
        /// entry that have no input are removed. Each remaining field's values are token-replaced,
        /// checked against the field's pattern and size, parsed by type, and set. Each failing
        /// field is marked with its message, and the entry is updated only when no field failed.
        /// </summary>
        protected void SaveButton_Click(object sender, EventArgs e)
        {
            bool errors = false;

            // Rebuilding first fills FieldInputControls and FieldErrorControls and takes the
            // posted values into FieldValues, so everything below works from this post.
            PrepareFieldData(true, false);

            WebAccessSession myAuthSession = WebAccessSession.GetSessionObject();
            LFSO91Lib.LFDatabase repository = myAuthSession.ConnectionManager.GetRepositoryByName(RepositoryName);

            // The lookup and the cast run before the try block, so an exception from them is not
            // shown in ErrorMessage by the catch below.
            LFSO91Lib.ILFHasTemplate ientry = (LFSO91Lib.ILFHasTemplate) repository.GetEntryByID(EntryID);

            try
            {
                LFSO91Lib.ILFFieldData fielddata = ientry.FieldDataEx[true];

                // A TemplateID of 0 or less clears the template.
                fielddata.Template = (TemplateID > 0) ? repository.GetTemplateByID(TemplateID) : null;

                // A copy of the keys taken once; these names are both the fields kept on the entry
                // and the fields saved below.
                List<string> inputiveControls = new List<string>(FieldInputControls.Keys);
                List<string> badFields = new List<string>();

                // Field indexes on this object run from 1 to FieldCount inclusive.
                for (int i = 1; i <= fielddata.FieldCount; i++)
                {
                    string fieldname = fielddata.get_FieldName(i);
                    // Names without an input control end up in badFields and are removed from
                    // the entry.
                    if (!inputiveControls.Contains(fieldname))
                        badFields.Add(fieldname);
                }

                TokenReplacer tokenReplacer = new TokenReplacer(repository);

                foreach (string removeField in badFields)
                {
                    fielddata.RemoveField(removeField);
                }

                foreach (string name in inputiveControls)
                {
                    List<string> acceptableValues = null;

                    bool multi = false;
                    object value = null;
                    object[] valueMulti = null;
                    string error = null;

                    #region Get Values and Check for Errors
                    LFSO91Lib.LFTemplateField field = repository.GetTemplateFieldByName(name);

                    // A name missing from FieldValues is treated as a single empty value.
                    string[] values = FieldValues.ContainsKey(name) ? FieldValues[name] : new string[] { "" };

                    // Only the first value decides emptiness: ["", "x"] counts as empty, while
                    // ["x", ""] goes on to be parsed.
                    bool allEmptyOrNull = values.Length == 0 || values[0].Length == 0;

                    if (allEmptyOrNull)
                    {
                        if (field.Required)
                        {
                            error = StringTable.GetString("FIELD_EMPTY_ERROR");
                        }

                        // multi is still false at this point, so the field is cleared with a
                        // single null either way.
                        if (multi)
                        {
                            fielddata.set_Field(name, null);
                        }
                        else
                        {
                            fielddata.set_Field(name, null);
                        }
                    }
                    else
                    {
                        multi = field.MultiValued;
                        // A multi-valued field gets one slot per value; if the loop breaks on an
                        // error, the later slots stay null.
                        if (multi) valueMulti = new object[values.Length];

                        for (int i = 0; i < values.Length; i++)
                        {
                            object thisvalue = null;

                            string thisstring = values[i];

                            // Tokens are replaced before validation, so the pattern, size and type
                            // checks apply to the replaced text.
                            thisvalue = tokenReplacer.ReplaceTokens(thisstring);

                            thisstring = thisvalue.ToString();

                            // The field's own pattern and size limit apply to every type, and the
                            // first value that fails stops the loop for this field.
                            if (!string.IsNullOrEmpty(field.Regex) && !field.ValidateRegex(thisstring))
                            {
                                error = field.RegexError;
                                break;
                            }

                            if(field.Size > 0 && thisstring.Length > field.Size)
                            {
                                error = String.Format(StringTable.GetString("FIELD_TOO_LONG_ERROR"), field.Size);
                                break;
                            }

                            // A recognized token is kept as typed, without parsing. For example,
                            // "%(id)" on a number field is stored as "%(id)", because only
                            // AcceptableToken's own copy is upper-cased.
                            if (AcceptableToken(thisstring, field.Type))
                            {
                                thisvalue = thisstring;
                            }
                            else
                            {
                                switch (field.Type)
                                {
                                    case LFSO91Lib.Field_Type.DATE:
                                        {
                                            // DateTime.Parse follows the current thread culture,
                                            // so the accepted day and month order depends on it. A
                                            // failure records an error naming the expected format,
                                            // and the check after the switch then ends the loop.
                                            try
                                            {
                                                DateTime parseddate = DateTime.Parse(thisstring);
                                                thisvalue = parseddate;
                                            }
                                            catch (Exception)
                                            {
                                                error = String.Format(StringTable.GetString("FIELD_NOT_DATE"), dateFormat);
                                            }
                                            break;
                                        }
                                    case LFSO91Lib.Field_Type.DATE_TIME:
                                        {
                                            try
                                            {
                                                DateTime parseddate = DateTime.Parse(thisstring);
                                                thisvalue = parseddate;
                                            }
                                            catch (Exception)
                                            {
                                                error = String.Format(StringTable.GetString("FIELD_NOT_DATETIME"), dateFormat + " " + timeFormat);
                                            }
                                            break;
                                        }
                                    case LFSO91Lib.Field_Type.TIME:
                                        {
                                            try
                                            {
                                                DateTime parseddate = DateTime.Parse(thisstring);
                                                thisvalue = parseddate;
                                            }
                                            catch (Exception)
                                            {
                                                error = String.Format(StringTable.GetString("FIELD_NOT_TIME"), timeFormat);
                                            }
                                            break;
                                        }
                                    case LFSO91Lib.Field_Type.NUMERIC:
                                        {
                                            try
                                            {
                                                // decimal.Parse also follows the current culture, so
                                                // the decimal separator it accepts depends on it.
                                                decimal valuedecimal = decimal.Parse(thisstring);
                                                thisvalue = valuedecimal;
                                            }
                                            catch (Exception)
                                            {
                                                error = StringTable.GetString("FIELD_NOT_NUMBER");
                                            }
                                            break;
                                        }
                                    case LFSO91Lib.Field_Type.LONG_INTEGER:
                                        {
                                            try
                                            {
                                                long valuelong = Int64.Parse(thisstring);
                                                thisvalue = valuelong;
                                            }
                                            catch (Exception)
                                            {
                                                error = StringTable.GetString("FIELD_NOT_LONG_INT");
                                            }
                                            break;
                                        }
                                    case LFSO91Lib.Field_Type.SHORT_INTEGER:
                                        {
                                            try
                                            {
                                                // Parsing fails on out-of-range numbers as well as
                                                // on text; for example, 40000 is above the
                                                // short-integer maximum of 32767 and gives the
                                                // short-integer error.
                                                short valueshort = Int16.Parse(thisstring);
                                                thisvalue = valueshort;
                                            }
                                            catch (Exception)
                                            {
                                                error = StringTable.GetString("FIELD_NOT_SHORT_INT");
                                            }
                                            break;
                                        }
                                    case LFSO91Lib.Field_Type.SHORT_STRING:
                                        {
                                            // Only the text-box form of a list field needs this
                                            // check, since the drop-down offers only list items.
                                            // The text must match a list item exactly, including
                                            // case.
                                            if (FieldInputControls[name].GetType() == typeof(HtmlInputText))
                                            {
                                                // The sorted list is built once per field, on its
                                                // first value, and reused for the remaining values.
                                                if (acceptableValues == null)
                                                {
                                                    acceptableValues = new List<string>();
                                                    foreach (string listitem in field)
                                                    {
                                                        acceptableValues.Add(listitem);
                                                    }
                                                    acceptableValues.Sort();
                                                }
                                                if (acceptableValues.BinarySearch(thisstring) < 0)
                                                {
                                                    error = StringTable.GetString("FIELD_NOT_IN_LIST");
                                                }
                                            }
                                            thisvalue = thisstring;
                                            break;
                                        }
                                    default:
                                        {
                                            break;
                                        }
                                }
                            }
                            // Any error ends the value loop, so the later values of a multi-valued
                            // field are not examined.
                            if (!String.IsNullOrEmpty(error))
                                break;

                            if (multi)
                                valueMulti[i] = thisvalue;
                            else
                                value = thisvalue;
                        }
                        // Values are set on the field data even when an error occurred. They reach
                        // the repository only through Update, which runs only when no field
                        // failed.
                        if (multi)
                        {
                            fielddata.set_Field(name, valueMulti);
                        }
                        else
                        {
                            fielddata.set_Field(name, value);
                        }
                    }
                    #endregion

                    // Gives the input and its error div error classes and shows the message under
                    // the field. This replaces the input's existing classes, such as the required
                    // marker.
                    if (!String.IsNullOrEmpty(error))
                    {
                        errors = true;
                        FieldInputControls[name].Attributes["class"] = "ErrorInput";
                        FieldErrorControls[name].Attributes["class"] = "ErrorMessage";
                        FieldErrorControls[name].InnerText = error;
                    }

                    // Called once per field after its values are processed, whether or not the
                    // field failed.
                    tokenReplacer.UpdateCount();
                }
                //Update 
                if (!errors)
                {
                    // Update and the clearing of active pages happen only when every field passed.
                    fielddata.Update();
                    myAuthSession.ClearActivePages(RepositoryName, ientry.ID);
                }

                // Disposing here and then nulling the variable keeps the finally block from
                // disposing the entry a second time.
                ientry.Dispose();
                ientry = null;

                if (errors)
                {
                    ErrorMessage.Visible = true;
                    ErrorMessage.InnerText = StringTable.GetString("FIELDS_INVALID");
                }
                else
                {
                    // On success, the browser is sent to the entry's metadata view for the same
                    // repository and entry ID.
                    Response.Redirect(String.Format("MetadataView.aspx?db={0}&id={1}", RepositoryName, EntryID));
                }
            }
            catch (Exception ex)
            {
                // Any exception raised while reading field data, setting values or updating
                // becomes a single page message through ErrorHandler.Standardize; field messages
                // set before it stay on the page.
                ErrorMessage.Visible = true;
                ErrorMessage.InnerText = ErrorHandler.Standardize(ex).Message;
            }
            finally
            {
                // Disposes the entry when the normal path did not reach its own dispose call, as
                // after an exception.
                if (ientry != null)
                    ientry.Dispose();
            }
        }

        #region String Functions
        /// <summary>
        /// Builds the input control ID from the field ID; for example, 12 gives "field12input".
        /// PrepareFieldData uses the same ID to read posted values for extra fields.
        /// </summary>
        private string CreateInputID(int fieldid)
        {
            return "field" + fieldid + "input";
        }

        /// <summary>
        /// Turns a field value into input text. Strings come back unchanged, date, date-time and
        /// time values are formatted by DateTimeUtil, and any other value uses ToString. value must
        /// not be null, because its type is read first; every caller here passes only non-null
        /// defaults.
        /// </summary>
        private string GetFieldString(LFSO91Lib.Field_Type type, object value)
        {
            if (value.GetType() == typeof(string))
                return (string)value;

            switch (type)
            {
                case LFSO91Lib.Field_Type.DATE:
                    return DateTimeUtil.GetShortDateString((DateTime)value);
                case LFSO91Lib.Field_Type.DATE_TIME:
                    return DateTimeUtil.GetString((DateTime)value);
                case LFSO91Lib.Field_Type.TIME:
                    return DateTimeUtil.GetLongTimeString((DateTime)value);
                default:
                    return value.ToString();
            }
        }
        #endregion
    }
}
