/*
 * Runs the server side of the annotation properties dialog. It reads the repository, document,
 * page, version, annotation id and read-only flag from the query string, loads that annotation's
 * cached info, and fills the dialog's tabs and inputs from it. OnLoad sets the tab titles and
 * calls the base load, then fills the arrow, line style and shape dropdowns. After that it calls
 * ProcessQueryString, LoadAnnotation and, on the first request only, FillInInputs, in that order,
 * since each step reads fields the one before it set. FillInInputs decides per annotation type
 * which rows, tabs and palette flags apply, and disables inputs when the dialog is read-only or
 * the user is neither creator nor owner.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Obnevio.WebAccess.Common.Util;
using Obnevio.WebAccess.Common.Controls;
using LFSO91Lib;
using Obnevio.WebAccess.Resources;
using Obnevio.WebAccess.Common;

namespace Obnevio.WebAccess.Dialogs
{
  public partial class AnnotationProperties : DialogPage
  {
    /// <summary>
    /// Palette name and "true"/"false" text flags for the line color picker. FillInInputs switches
    /// LineCustom to "true" for the types with an editable line. On postbacks these keep their
    /// defaults, because FillInInputs runs only on the first request.
    /// </summary>
    protected string LinePalette = "PEN_COLORS";
    protected string LineCustom = "false";
    protected string LineTransparent = "false";

    /// <summary>
    /// Same settings for the fill color picker. For example, a sticky note gets FillPalette
    /// "HIGHLIGHT_COLORS" and a redaction gets "REDACTION_COLORS", while shapes with a fill also
    /// get FillTransparent and FillCustom set to "true".
    /// </summary>
    protected string FillPalette = "PEN_COLORS";
    protected string FillCustom = "false";
    protected string FillTransparent = "false";

    /// <summary>
    /// Starts true and is replaced by the "ro" query value in ProcessQueryString. FillInInputs
    /// copies it into the Disabled state of nearly every input, so a true value leaves the form
    /// view-only.
    /// </summary>
    protected bool isreadonly = true;

    /// <summary>
    /// CSS side, "left" or "right", that follows the string table's text direction. OnLoad uses it
    /// as the style property name that offsets the file type and modified sections by 200px.
    /// </summary>
    protected string hDirection;

    /// <summary>
    /// Repository name from the "r" query value. Like DocID, PageID and AnnotID, it is null or 0
    /// until ProcessQueryString has run inside OnLoad.
    /// </summary>
    public string RepositoryName
    {
      get { return m_dbname; }
    }

    public int DocID
    {
      get { return m_docid; }
    }

    public int PageID
    {
      get { return m_page; }
    }

    public string AnnotID
    {
      get { return m_annotid; }
    }

    /// <summary>
    /// Builds the dialog in a fixed order: page-level settings before base.OnLoad, then the
    /// dropdown items, then query parsing, annotation loading and, on the first request only,
    /// filling the inputs from the annotation.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      // A "_DIRECTION" value of "rtl" gives "right"; any other value gives "left".
      hDirection = (Obnevio.WebAccess.Resources.StringTable.GetString("_DIRECTION") == "rtl") ? "right" : "left";
      
      this.HelpFile = Obnevio.WebAccess.Common.Configuration.GetHelpUrl("#Annotation%20Properties.htm");
      AppearanceTab.Attributes["title"] = Obnevio.WebAccess.Resources.StringTable.GetString("APPEARANCE");
      MetadataTab.Attributes["title"] = Obnevio.WebAccess.Resources.StringTable.GetString("METADATA");
      TextTab.Attributes["title"] = Obnevio.WebAccess.Resources.StringTable.GetString("TEXT");
      HistoryTab.Attributes["title"] = Obnevio.WebAccess.Resources.StringTable.GetString("HISTORY");
      AccessTab.Attributes["title"] = Obnevio.WebAccess.Resources.StringTable.GetString("ACCESS_LIST");
      // Name of the client-side function for the OK button, assigned before base.OnLoad like the
      // other dialog settings.
      OKFunc = "OKClick";

      //If we need to set property values from querystring/viewstate, then do it before
      //we call base.OnLoad
      base.OnLoad(e);

      // Reset on every request, postbacks included, before UpdateInitializeScript runs.
      registeredChange = false;
      UpdateInitializeScript();

      //Make sure these are in the same order as they are specified in the arrow enum
      this.BeginArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("NONE"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleNone).ToString()));
      // Each item's value is the ArrowStyle enum member cast to int and written as text, so the
      // value posted back is that number. The same ten styles, in the same order, go into
      // EndArrowSelect below.
      this.BeginArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("OPEN"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleOpen).ToString()));
      this.BeginArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("CLOSED"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleClosed).ToString()));
      this.BeginArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("OPEN_REVERSED"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleOpenReversed).ToString()));
      this.BeginArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("CLOSED_REVERSED"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleClosedReversed).ToString()));
      this.BeginArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("BAR"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleBar).ToString()));
      this.BeginArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("DIAMOND"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleDiamond).ToString()));
      this.BeginArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("ROUND"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleRound).ToString()));
      this.BeginArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("SQUARE"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleSquare).ToString()));
      this.BeginArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("SLASH"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleSlash).ToString()));

      //Make sure these are in the same order as they are specified in the arrow enum
      this.EndArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("NONE"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleNone).ToString()));
      this.EndArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("OPEN"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleOpen).ToString()));
      this.EndArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("CLOSED"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleClosed).ToString()));
      this.EndArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("OPEN_REVERSED"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleOpenReversed).ToString()));
      this.EndArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("CLOSED_REVERSED"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleClosedReversed).ToString()));
      this.EndArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("BAR"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleBar).ToString()));
      this.EndArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("DIAMOND"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleDiamond).ToString()));
      this.EndArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("ROUND"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleRound).ToString()));
      this.EndArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("SQUARE"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleSquare).ToString()));
      this.EndArrowSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("SLASH"), ((int)LFSO91Lib.ArrowStyle.ArrowStyleSlash).ToString()));

      //Make sure these are in the same order as they are specified in the LineStyle enum
      this.LineStyleSelect.Items.Add(new ListItem("-------------", ((int)LFSO91Lib.LineStyle.LineStyleContinuous).ToString()));
      // Line style items show a text picture of the dash pattern and carry the LineStyle enum
      // number as their value.
      this.LineStyleSelect.Items.Add(new ListItem("- - - - - - -", ((int)LFSO91Lib.LineStyle.LineStyleDash).ToString()));
      this.LineStyleSelect.Items.Add(new ListItem(". . . . . . .", ((int)LFSO91Lib.LineStyle.LineStyleDot).ToString()));
      this.LineStyleSelect.Items.Add(new ListItem("_._._._._._._", ((int)LFSO91Lib.LineStyle.LineStyleDashDot).ToString()));
      this.LineStyleSelect.Items.Add(new ListItem("_.._.._.._.._", ((int)LFSO91Lib.LineStyle.LineStyleDashDotDot).ToString()));

      // Three box shapes. Only the rectangle case sets with_shape, so only rectangles show this
      // select.
      this.ShapeSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("RECTANGLE"), ((int)LFSO91Lib.ShapeStyle.ShapeStyleRectangle).ToString()));
      this.ShapeSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("ROUNDED_RECTANGLE"), ((int)LFSO91Lib.ShapeStyle.ShapeStyleRoundedRectangle).ToString()));
      this.ShapeSelect.Items.Add(new ListItem(Obnevio.WebAccess.Resources.StringTable.GetString("ELLIPSE"), ((int)LFSO91Lib.ShapeStyle.ShapeStyleEllipse).ToString()));

      // With hDirection "left" this adds left:200px, and with "right" it adds right:200px, so the
      // offset mirrors for right-to-left text.
      FileTypeInputSection.Style.Add(hDirection, "200px");
      ModifiedInputSection.Style.Add(hDirection, "200px");

      AnnotataionAccessListCtrl.AutoLoadJavascript = false;

      // Must run before LoadAnnotation, which passes on the parsed repository, document, version,
      // page and annotation id.
      ProcessQueryString();

      LoadAnnotation();

      // On postbacks the inputs keep their posted values instead of being refilled from the stored
      // annotation.
      if (!Page.IsPostBack)
        FillInInputs();
    }

    /// <summary>
    /// Copies the loaded annotation into the form and shapes the form for the annotation type. It
    /// needs m_anninfo from LoadAnnotation and, for sticky notes, the repository from the session.
    /// </summary>
    protected void FillInInputs()
    {
      CreatorInput.Value = m_anninfo.CreatorName;

      // A missing created or modified time shows as "---".
      if (m_anninfo.Created == null)
        CreatedInput.Value = "---";
      else
        CreatedInput.Value = m_anninfo.Created.ToString();
      
      if (m_anninfo.LastModified == null)
        ModifiedInput.Value = "---";
      else
        ModifiedInput.Value = m_anninfo.LastModified.ToString();

      CommentsInput.Value = m_anninfo.Comment;
      CommentsInput.Disabled = isreadonly;

      PrivateCheck.Checked = m_anninfo.IsPrivate;
      PrivateCheck.Disabled = isreadonly;

      ThicknessInput.Disabled = isreadonly;
      OpacityInput.Disabled = isreadonly;
      RotationInput.Disabled = isreadonly;
      LineStyleSelect.Disabled = isreadonly;
      ShapeSelect.Disabled = isreadonly;
      EndArrowSelect.Disabled = isreadonly;
      BeginArrowSelect.Disabled = isreadonly;

      //Disable changing the Protect setting if it's read-only, or if the annotation is private, since private implies protect.
      ProtectedCheck.Checked = m_anninfo.Protected;
      // Reads the PrivateCheck state set just above, so the Private box must be filled before this
      // line.
      ProtectedCheck.Disabled = isreadonly || PrivateCheck.Checked;

      //Determine which fields we show
      bool with_opacity = false;
      bool with_fill = false;
      bool with_line = false;
      bool with_thickness = false;
      bool with_style = false;
      bool with_focusarrow = false;
      bool with_endarrow = false;
      bool with_beginarrow = false;
      bool with_text = false;
      bool with_shape = false;
      bool with_save = false;
      bool with_history = false;
      bool with_direction = false;
      bool with_file = false;
      bool with_rotation = false;
      bool with_textsize = false;

      // Every flag starts false and each case turns on only those that apply. A type with no case
      // here shows none of the optional rows and keeps the page's existing title.
      switch (m_anninfo.Type)
      {
        // A file link shows only the file name and type fields on the metadata tab.
        case Annotation_Type.ANN_ATTACHMENT:
          // Appearance properties aren't applicable to FileLink annotations, so hide the tab.
          AppearanceTab.Visible = false;
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("ATTACHMENT_PROPERTIES");
          with_file = true;
          break;
        case Annotation_Type.ANN_BITMAP:
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("IMAGE_PROPERTIES");
          with_opacity = true;
          break;

        // Sticky notes are the only type with a history tab, and they use the highlight palette
        // for fill.
        case Annotation_Type.ANN_STICKYNOTE:
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("STICKY_NOTE_PROPERTIES");
          with_fill = true;
          with_text = true;
          with_history = true;
          with_save = true;
          FillPalette = "HIGHLIGHT_COLORS";
          break;

        case Annotation_Type.ANN_STAMP:
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("STAMP_PROPERTIES");
          with_fill = true;
          FillCustom = "true";
          with_opacity = true;
          with_save = true;
          break;

        // Redaction has fill only, with its own palette, and further down it also loses the access
        // tab.
        case Annotation_Type.ANN_REDACTION:
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("REDACTION_PROPERTIES");
          with_fill = true;
          with_save = true;
          FillPalette = "REDACTION_COLORS";
          break;

        case Annotation_Type.ANN_HIGHLIGHT:
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("HIGHLIGHT_PROPERTIES");
          with_fill = true;
          with_save = true;
          FillPalette = "HIGHLIGHT_COLORS";
          FillCustom = "true";
          break;

        // Strikeout and underline get only a line color and the text direction, plus
        // save-as-default.
        case Annotation_Type.ANN_STRIKEOUT:
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("STRIKETHROUGH_PROPERTIES");
          with_line = true;
          with_save = true;
          LineCustom = "true";
          with_direction = true;
          break;

        case Annotation_Type.ANN_UNDERLINE:
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("UNDERLINE_PROPERTIES");
          with_line = true;
          with_save = true;
          LineCustom = "true";
          with_direction = true;
          break;
 
        // The callout sets both the focus and end arrow flags. When the arrow select is filled
        // below, the focus arrow value wins.
        case Annotation_Type.ANN_CALLOUT:
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("CALLOUT_TEXT_PROPERTIES");
          with_opacity = true;
          with_fill = true;
          with_line = true;
          with_thickness = true;
          with_style = true;
          with_endarrow = true;
          with_focusarrow = true;
          with_text = true;
          with_save = true;
          FillTransparent = "true";
          FillCustom = "true";
          LineCustom = "true";
          with_direction = true;
          with_textsize = true;
          break;

        case Annotation_Type.ANN_LINE:
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("LINE_PROPERTIES");
          with_opacity = true;
          with_fill = true;
          with_line = true;
          with_thickness = true;
          with_style = true;
          with_endarrow = true;
          with_beginarrow = true;
          with_save = true;
          FillTransparent = "true";
          FillCustom = "true";
          LineCustom = "true";
          break;

        case Annotation_Type.ANN_RECTANGLE:
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("RECTANGLE_PROPERTIES");
          with_opacity = true;
          with_fill = true;
          with_line = true;
          with_save = true;
          with_thickness = true;
          with_style = true;
          with_shape = true;
          FillTransparent = "true";
          FillCustom = "true";
          LineCustom = "true";
          break;

        case Annotation_Type.ANN_TEXTBOX:
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("TEXT_BOX_PROPERTIES");
          with_opacity = true;
          with_fill = true;
          with_line = true;
          with_save = true;
          with_thickness = true;
          with_style = true;
          with_text = true;
          FillTransparent = "true";
          FillCustom = "true";
          LineCustom = "true";
          with_direction = true;
          with_textsize = true;
          break;

        // Freehand has thickness but no style, so the line properties row shows while its style
        // cells stay hidden.
        case Annotation_Type.ANN_FREEHAND:
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("FREEHAND_PROPERTIES");
          with_opacity = true;
          with_save = true;
          with_line = true;
          with_thickness = true;
          with_style = false;
          LineCustom = "true";
          break;

        case Annotation_Type.ANN_POLYGON:
          Page.Title = Obnevio.WebAccess.Resources.StringTable.GetString("POLYGON_PROPERTIES");
          with_opacity = true;
          with_fill = true;
          with_save = true;
          with_line = true;
          with_thickness = true;
          with_style = true;
          FillTransparent = "true";
          LineCustom = "true";
          FillCustom = "true";
          break;
      }//switch(annotprop)
      
      // set the form fields based on what we've decided to put into the form
      if (with_opacity)
        OpacityInput.Value = m_anninfo.Opacity.ToString();
      if (with_rotation)
        RotationInput.Value = m_anninfo.Rotation.ToString();
      if (with_fill)
        FillColorInput.Value = m_anninfo.FillColor.ToString();
      if (with_line)
        LineColorInput.Value = m_anninfo.LineColor.ToString();
      if (with_thickness)
        ThicknessInput.Value = m_anninfo.Thickness.ToString();
      if (with_style)
        LineStyleSelect.Value = m_anninfo.LineStyle.ToString();

      // Both arrow kinds share EndArrowSelect: FocusArrow is used when with_focusarrow is set, and
      // EndArrow otherwise. The arrow rows' visibility depends only on with_endarrow.
      if (with_focusarrow)
        EndArrowSelect.Value = m_anninfo.FocusArrow.ToString();
      else if (with_endarrow)
        EndArrowSelect.Value = m_anninfo.EndArrow.ToString();

      if (with_beginarrow)
        BeginArrowSelect.Value = m_anninfo.BeginArrow.ToString();

      if (with_shape)
        ShapeSelect.Value = m_anninfo.BoxStyle.ToString();

      if (with_text)
        TextInput.Value = m_anninfo.Text;

      if (with_file)
      {
        FileNameInput.Value = m_anninfo.FileName;
        // A missing file type shows as "---".
        FileTypeInput.Value = (m_anninfo.FileType == null) ? "---" : m_anninfo.FileType;
      }

      if (with_direction)
      {
        DirectionInput.SelectedValue = m_anninfo.Direction.ToString();
        DirectionInput.Enabled = !isreadonly;
      }

      if (with_textsize)
      {
        // Text size falls back to 12 when the stored size is zero or negative. For example, 0
        // gives "12" and 14 gives "14".
        int textsize = (m_anninfo.TextSize > 0)
                          ? m_anninfo.TextSize
                          : 12;
        TextSizeInput.Value = (textsize / 1).ToString(); //Points
        TextSizeInput.Disabled = isreadonly;
      }

      //Set Text Input Enablement
      TextInput.Disabled = isreadonly;

      //Set Opacity Visibility
      OpacityLabelRow.Visible = true == with_opacity;
      OpacityInputRow.Visible = true == with_opacity;
      OpacityInputRow.Disabled = isreadonly;

      //Set Rotation Visibility
      RotationLabelRow.Visible = true == with_rotation;
      RotationInputRow.Visible = true == with_rotation;
      RotationInputRow.Disabled = isreadonly;

      //Set Direction Visibility
      DirectionLabelRow.Visible = true == with_direction;
      DirectionInputRow.Visible = true == with_direction;
      DirectionInputRow.Disabled = isreadonly;

      //Set Fill Color Visibility
      FillColorLabelCell.Visible = true == with_fill;
      FillColorInputCell.Visible = true == with_fill;
      FillColorInputCell.Disabled = isreadonly;

      //Set Line Color Visibility
      LineColorLabelCell.Visible = true == with_line;
      LineColorInputCell.Visible = true == with_line;
      LineColorInputCell.Disabled = isreadonly;

      //Set Thickness/Styles Visiblility and Disability
      LinePropsInputRow.Visible = true == with_thickness || true == with_style;
      LinePropsInputRow.Disabled = isreadonly;
      LinePropsLabelRow.Visible = true == with_thickness || true == with_style;
      StyleLabelCell.Visible = true == with_style;
      StyleValueCell.Visible = true == with_style;

      //Set Shape Visibility
      ShapeLabelRow.Visible = true == with_shape;
      ShapeLabelRow.Disabled = isreadonly;
      ShapeInputRow.Visible = true == with_shape;
      ShapeInputRow.Disabled = isreadonly;

      //Set ArROW Visibility/DISABILITY
      ArrowLabelRow.Visible = true == with_endarrow;
      ArrowInputRow.Visible = true == with_endarrow;
      ArrowInputRow.Disabled = isreadonly;
      BeginArrowLabel.Visible = true == with_beginarrow;
      BeginArrowSelect.Visible = true == with_beginarrow;
      BeginArrowSelect.Disabled = isreadonly;

      //Set Save Default Visibility/Disability
      SaveDefaultRow.Visible = true == with_save;
      SaveDefault.Disabled = isreadonly;
      SaveDefaultRow.Disabled = isreadonly;

      //Set the visibility of specific tabs
      TextTab.Visible = true == with_text;
      // The text tab shows for sticky notes, callouts and text boxes; the history tab shows only
      // for sticky notes.
      HistoryTab.Visible = true == with_history;

      //Only show these sections on the metadata tab when they're needed
      FileNameInputSection.Visible = with_file;
      FileTypeInputSection.Visible = with_file;

      TextSizeLabel.Visible = with_textsize;
      // Hides the text size input's parent element, so its whole container disappears, not just
      // the field.
      TextSizeInput.Parent.Visible = with_textsize;

      //History must be dynamically set because we display different annotations by changing querystring
      if (with_history)
      {
        //Initialize history tab stuff
        WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
        // Looks up the repository by the "r" value. Its option to save sticky note history
        // overrides the note's own KeepHistory flag.
        LFDatabase db = webAccessSession.ConnectionManager.GetRepositoryByName(m_dbname);

        // When the repository always saves history, the box is checked and locked, even in an
        // editable dialog.
        if (db.DatabaseOptions.SaveStickyNoteHistory)
        {
          KeepHistoryCheck.Checked = true;
          KeepHistoryCheck.Disabled = true;
        }
        else
        {
          KeepHistoryCheck.Checked = m_anninfo.KeepHistory;
          KeepHistoryCheck.Disabled = isreadonly; //only disable if the database option is off.
        }

        // There is no history grid for a new note or when history is off. Otherwise the grid gets
        // the note's ids, with an "ann_" prefix stripped the same way as in ProcessQueryString, so
        // "ann_42" gives 42.
        if (m_anninfo.IsNew || !KeepHistoryCheck.Checked)
        {
          //only show the control if it is allowed to have history
          SNHistoryGrid.Visible = false;
          HistoryTextSection.Visible = false;
        }
        else
        {
          SNHistoryGrid.RepositoryName = m_dbname;
          SNHistoryGrid.DocID = m_docid;
          SNHistoryGrid.PageID = m_page;
          SNHistoryGrid.SNoteID = int.Parse((m_annotid.Length > 4 && m_annotid.Substring(0, 4) == "ann_") ? m_annotid.Substring(4) : m_annotid);
        }

        HistoryTextSection.Disabled = isreadonly;
      }

      //Disable changing the Protect setting if the user doesn't have permission
      if (!canModifyProtected())
        ProtectedCheck.Disabled = true;

      //Disable changing the Private setting if the user doesn't have permission      
      if (!this.canModifyPrivate())
        PrivateCheck.Disabled = true;

      // Redaction hides the access tab with CSS display:none instead of Visible, so it is still
      // rendered but not shown. Other types mark it as a dijit LayoutContainer.
      if (m_anninfo.Type == Annotation_Type.ANN_REDACTION) // Redaction doesn't have any access controls
      {
        AccessTab.Style[HtmlTextWriterStyle.Display] = "none";
      }
      else
      {
        AccessTab.Attributes["dojoType"] = "dijit.layout.LayoutContainer";
      }
      
      
      // The access list control gets the ids as text and is disabled when the dialog is read-only.
      AnnotataionAccessListCtrl.EntryID = m_docid.ToString();
      AnnotataionAccessListCtrl.Version = m_version.ToString();
      AnnotataionAccessListCtrl.AnnotationID = m_annotid;
      AnnotataionAccessListCtrl.PageID = m_page.ToString();
      AnnotataionAccessListCtrl.RepositoryName = m_dbname;
      AnnotataionAccessListCtrl.SetDisabled = isreadonly;
    }

    /// <summary>
    /// Set from the query string by ProcessQueryString, then read by the public properties,
    /// LoadAnnotation, the permission checks and FillInInputs.
    /// </summary>
    private string m_dbname;
    private string m_annotid;

    private int m_docid;
    private int m_page;
    /// <summary>
    /// Taken from "v" through Request, which also searches form, cookie and server values. It is 0
    /// when absent, since Convert.ToInt32 turns a null string into 0.
    /// </summary>
    private int m_version;
    

    /// <summary>
    /// Reads every id from the query string. A missing "i" makes the Length check throw, and a
    /// missing or non-numeric "d" or "p", or a non-boolean "ro", makes the Parse calls throw.
    /// </summary>
    protected void ProcessQueryString()
    {
  
      m_dbname = HttpContext.Current.Request.QueryString["r"];

      m_annotid = HttpContext.Current.Request.QueryString["i"];
      string annotid;
      // Strips an "ann_" prefix only when something follows it: "ann_17" becomes "17", while
      // "ann_" alone is kept whole and then fails int.Parse. m_annotid itself keeps the prefix.
      if (m_annotid.Length > 4 && m_annotid.Substring(0, 4) == "ann_")
        annotid = m_annotid.Substring(4);
      else
      {
        annotid = m_annotid;
      }

      int id = int.Parse(annotid);

      m_docid = int.Parse(HttpContext.Current.Request.QueryString["d"]);
      m_page = int.Parse(HttpContext.Current.Request.QueryString["p"]);
      isreadonly = bool.Parse(HttpContext.Current.Request.QueryString["ro"]);
      m_version = Convert.ToInt32(this.Request["v"]);
    }

    /// <summary>
    /// True when the connection's user name matches either the annotation's creator or the
    /// document's owner, compared case-insensitively in the invariant culture. FillInInputs uses a
    /// false result only to disable the Protect box, never to enable it.
    /// </summary>
    protected bool canModifyProtected()
    {
      WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
      Repository db = webAccessSession.ConnectionManager.GetRepositoryByNameEx(this.m_dbname);
      string username = db.Conn.UserName;
      // The open entry for this document is cast to ILFDocument to read its owner; an entry of any
      // other type makes the cast throw.
      ILFDocument document = (ILFDocument)webAccessSession.OpenEntries.GetEntry(this.m_dbname, this.m_docid);

      if (String.Equals(this.m_anninfo.CreatorName, username, StringComparison.InvariantCultureIgnoreCase)
          || String.Equals(document.OwnerName, username, StringComparison.InvariantCultureIgnoreCase))
        return true;

      return false;
    }

    /// <summary>
    /// Stricter than canModifyProtected: only the annotation's creator may change Private, and
    /// being the document owner is not enough.
    /// </summary>
    protected bool canModifyPrivate()
    {
      WebAccessSession webAccessSession = WebAccessSession.GetSessionObject();
      Repository db = webAccessSession.ConnectionManager.GetRepositoryByNameEx(this.m_dbname);
      String username = db.Conn.UserName;
      ILFDocument document = (ILFDocument)webAccessSession.OpenEntries.GetEntry(this.m_dbname, this.m_docid);

      if (String.Equals(this.m_anninfo.CreatorName, username, StringComparison.InvariantCultureIgnoreCase))
        return true;

      return false;
    }

    /// <summary>
    /// Fetches the annotation's cached info using the repository, document, version, page and the
    /// unstripped id. It runs on every request, postbacks included, after ProcessQueryString.
    /// </summary>
    protected void LoadAnnotation()
    {
      WebAccessSession wa = WebAccessSession.GetSessionObject();

      m_anninfo = AnnotationUtil.GetAnnotationInfo(m_dbname,
                                                   m_docid,
                                                   m_version,
                                                   m_page,
                                                   m_annotid,
                                                   wa);

    }

    /// <summary>
    /// Set by LoadAnnotation and null until then, so FillInInputs and both permission checks must
    /// run after it.
    /// </summary>
    private CachedAnnotationInfo m_anninfo;

    protected bool registeredChange = false;

  }
}
