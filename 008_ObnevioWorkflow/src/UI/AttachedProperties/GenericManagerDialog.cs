/*
 * Shows a dialog for managing the attached-property collections of a workflow's root activity. A
 * drop-down lists the collections, and a list view shows the properties in the selected one.
 * Everything collection-specific (columns, row text, visibility, add, edit, delete, manage,
 * reassign) goes through an AttachedPropertyCollectionDesigner created for that collection.
 * Changing the drop-down selection runs RefreshSelectedCollection, which rebuilds the designer,
 * columns and rows. Each button handler calls the designer, rebuilds or patches the list, and
 * re-runs UpdateButtonsEnabled. Callers set SelectedCollection, SelectedCollectionEditOnly,
 * Options and ReadOnly before showing the dialog, because OnLoad reads them once to build the
 * first view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;

namespace Obnevio.Workflow.UI.AttachedProperties
{
public class GenericManagerDialog : Form
{
    #region Constructors/Destructor

    /// <summary>
    /// Stores the activity that handlers pass on to designers. If the root activity does not
    /// implement IAttachedPropertyContainer, the container is null and SelectedDesigner can then
    /// only be supplied through its setter.
    /// </summary>
    public GenericManagerDialog(Workflow.ComponentModel.IActivityProxyEx contextActivity)
        : this()
    {
        this.contextActivity = contextActivity;
        container = contextActivity.RootActivity as IAttachedPropertyContainer;
    }

    /// <summary>
    /// Builds the controls and registers the form under the default help topic. The
    /// SingleCollectionDesign value set here is replaced in OnLoad by the
    /// SelectedCollectionEditOnly state.
    /// </summary>
    private GenericManagerDialog()
    {
        InitializeComponent();
        Project.LfHelpProvider.RegisterControl(this, helpTopic);
        SingleCollectionDesign = true;
    }
    #endregion

    #region Properties
    /// <summary>
    /// When true, the first list rebuild that finds no visible rows on an add-capable collection
    /// clicks Add once, then clears this flag.
    /// </summary>
    public bool AutoAddIfEmpty { get; set; }

    private AttachedPropertyCollectionDesigner selectedDesigner;
    /// <summary>
    /// Created on first read once a collection is selected and a container exists, then cached
    /// until RefreshSelectedCollection or the setter replaces it.
    /// </summary>
    public Workflow.ComponentModel.AttachedPropertyCollectionDesigner SelectedDesigner
    {
        get
        {
            if (selectedDesigner == null && SelectedCollection != null && container != null)
                selectedDesigner = container.CreateDesigner(SelectedCollection);
            return selectedDesigner;
        }
        set
        {
            selectedDesigner = value;
        }
    }

    string helpTopic = "Referenced Objects";
    public string HelpTopic
    {
        get { return helpTopic; }
        set
        {
            if (helpTopic != value)
            {
                helpTopic = value;

                // Reassociate IDs to the help file
                if (Project.LfHelpProvider.IsControlRegistered(this))
                    Project.LfHelpProvider.UnregisterControl(this);
                // Unregistering first makes the control registered under only the new topic.
                Project.LfHelpProvider.RegisterControl(this, value);
            }
        }
    }

    private bool readOnly;
    /// <summary>
    /// Only stored here. Button state reads it in UpdateButtons and UpdateButtonsEnabled, and edit
    /// and manage copy it into their options, so a change after load shows up at the next refresh
    /// or selection change.
    /// </summary>
    public bool ReadOnly
    {
        get { return readOnly; }
        set { readOnly = value; }
    }

    private PropertyDesignerOptions collectionOptions;
    /// <summary>
    /// When set, add and edit clone these options and work on the clone. When null, they build
    /// fresh options bound to this dialog and the context activity.
    /// </summary>
    public PropertyDesignerOptions Options
    {
        get { return collectionOptions; }
        set { collectionOptions = value; }
    }

    /// <summary>
    /// Used by DeleteLocal whenever the designer supplies no DeletePrompt of its own.
    /// </summary>
    string defaultDeletePrompt = Obnevio.Workflow.Resources.Warning_DeletePromptGroup;

    /// <summary>
    /// When true, the collection drop-down is hidden and RefreshCollections does nothing.
    /// </summary>
    public bool SingleCollectionDesign { get; set; }

    /// <summary>
    /// Tag of the first selected row. It is null when nothing is selected or the tag is not an
    /// attached property.
    /// </summary>
    public IAttachedProperty SelectedLocalProperty
    {
        get
        {
            if (uxLocalItems.SelectedItems.Count > 0)
            {
                ListViewItem item = uxLocalItems.SelectedItems[0];
                return item.Tag as IAttachedProperty;
            }
            else
            {
                return null;
            }
        }
    }

    private IActivityProxyEx contextActivity;

    IAttachedPropertyContainer container;
    IAttachedPropertyCollection selectedCollection;
    /// <summary>
    /// The drop-down's selected entry takes precedence. The stored field is returned only while the
    /// drop-down has no selection, and the setter does not move the drop-down.
    /// </summary>
    public IAttachedPropertyCollection SelectedCollection
    {
        get
        {
            Obnevio.Collections.Display<IAttachedPropertyCollection> itemSelected
                = uxAttachedItems.SelectedItem as Obnevio.Collections.Display<IAttachedPropertyCollection>;
            if (itemSelected != null)
            {
                return itemSelected.Value;
            }
            return selectedCollection;
        }
        set
        {
            selectedCollection = value;
        }
    }

    /// <summary>
    /// Kept as the inverted Enabled state of the drop-down, so it can be set before load. True
    /// locks the dialog to the collection passed in through SelectedCollection.
    /// </summary>
    public bool SelectedCollectionEditOnly
    {
        get { return !uxAttachedItems.Enabled; }
        set { uxAttachedItems.Enabled = !value; }
    }

    public string InstructionText
    {
        get { return uxInstructionCaption.Text; }
        // A null or empty value keeps the caption from the resources.
        set { if (!String.IsNullOrEmpty(value)) uxInstructionCaption.Text = value; }
    }
    #endregion

    /// <summary>
    /// Columns are built from the designer before any rows exist, so SelectedDesigner must be
    /// resolvable here: either a collection plus container, or an explicit designer.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
        SingleCollectionDesign = SelectedCollectionEditOnly;
        uxAttachedItems.Visible = !SingleCollectionDesign;
        uxAttachedItems.Items.Clear();
        uxLocalItems.Columns.Clear();
        foreach (Workflow.ComponentModel.AttachedPropertyCollectionDesigner.ItemColumn column in
            SelectedDesigner.GetItemColumns(Options))
        {
            ColumnHeader header = new ColumnHeader();
            header.Tag = column;
            header.Name = column.Name;
            header.Text = column.Text;
            header.Width = column.Width;
            uxLocalItems.Columns.Add(header);
        }

        if (SelectedCollectionEditOnly)
        {
            var display = SelectedDesigner.DisplayName;
            // The drop-down was just cleared, so the collection comes from the stored field.
            var cl = new Obnevio.Collections.Display<IAttachedPropertyCollection>(selectedCollection, display);
            uxAttachedItems.Items.Add(cl);
            // Selecting the single entry raises SelectedIndexChanged, which calls
            // RefreshSelectedCollection and fills the rows.
            uxAttachedItems.SelectedIndex = 0;
        }
        else
            RefreshCollections();

        UpdateButtonsEnabled();
        base.OnLoad(e);
    }

    /// <summary>
    /// Runs the enable pass again after the form is shown, following the one done during load.
    /// </summary>
    protected override void OnShown(EventArgs e)
    {
        base.OnShown(e);
        UpdateButtonsEnabled();
    }

    /// <summary>
    /// Rebuilds the drop-down from the container's collections and keeps the previously selected
    /// collection (by reference) selected. Each entry's text is the collection type's enum display
    /// name, then the collection's display name, then ToString, whichever is first non-empty.
    /// </summary>
    void RefreshCollections()
    {
        if (!SingleCollectionDesign)
        {
            // Captured before Clear, because clearing the drop-down drops its selection and
            // SelectedCollection would then fall back to the field. This local also hides that
            // field.
            IAttachedPropertyCollection selectedCollection = SelectedCollection;
            uxAttachedItems.Items.Clear();
            foreach (Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedPropertyCollection collection in container.Collections)
            {
                bool selected = collection == selectedCollection;
                string text = Obnevio.AttributeHelper.GetEnumDisplayName(collection.Type);
                if (string.IsNullOrEmpty(text))
                    text = Obnevio.AttributeHelper.GetDisplayName(collection);
                if (string.IsNullOrEmpty(text))
                    text = collection.ToString();
                Obnevio.Collections.Display<IAttachedPropertyCollection> disp = new Obnevio.Collections.Display<IAttachedPropertyCollection>(collection, text);
                int index = uxAttachedItems.Items.Add(disp);
                if (selected)
                    uxAttachedItems.SelectedIndex = index;
            }
            // If the earlier selection is gone, the first collection is selected instead, which
            // also triggers a list rebuild.
            if (uxAttachedItems.SelectedIndex == -1 && uxAttachedItems.Items.Count > 0)
                uxAttachedItems.SelectedIndex = 0;
        }
    }

    /// <summary>
    /// Widens only the first column to take up unused width, keeping a 5-pixel margin. Example: a
    /// list 400 wide with columns of 200 and 100 leaves 95 spare, so the first column becomes 295.
    /// </summary>
    private void AutoSizeHeaders()
    {
        int totalWidth = 0;
        foreach (ColumnHeader header in uxLocalItems.Columns)
            totalWidth += header.Width;
        if (totalWidth < uxLocalItems.Width)
        {
            int spareWidth = uxLocalItems.Width - totalWidth - 5;
            // The check also skips resizing when less than 6 pixels are free, because spareWidth
            // is then zero or negative.
            if (spareWidth > 0)
                uxLocalItems.Columns[0].Width += spareWidth;
        }
    }

    protected override void OnHelpRequested(HelpEventArgs hevent)
    {
        // Marking the event handled before showing help stops the request from also being handled
        // further up.
        hevent.Handled = true;
        this.ShowHelp(false);
        base.OnHelpRequested(hevent);
    }

    void ShowHelp(bool fromButton)
    {
        // The event source tells the help provider whether help came from the Help button or from
        // F1.
        Obnevio.Project.LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, helpTopic, true,
            fromButton ? Project.HelpEventSource.Button : Project.HelpEventSource.Keyboard, null);
    }

    /// <summary>
    /// Asks the designer to add items, merges them into the container, rebuilds both lists, then
    /// selects the new row. It uses the cached selectedDesigner field, so a designer must already
    /// exist from load or refresh.
    /// </summary>
    private void HandleAddLocalClicked(object sender, EventArgs e)
    {
        try
        {
            IAttachedPropertyCollection collection = SelectedCollection;
            AttachedPropertyCollectionDesigner propDesigner = selectedDesigner;
            PropertyDesignerOptions options = null;
            if (Options != null)
                options = Options.Clone();
            else
            {
                options = new PropertyDesignerOptions(this);
                options.ContextActivity = this.contextActivity;
            }

            // A selected property that is missing on the server is passed as the suggestion, so
            // the add can stand in for it.
            if (propDesigner.IsPropertyNotFoundOnServer(SelectedLocalProperty)
                && propDesigner.HasFlag(AttachedPropertyDesignerFlags.SupportsReassign))
            {
                options.SuggestedProperty = SelectedLocalProperty;
            }
            // A null result means nothing was added; the list is then left as it was.
            IEnumerable<IAttachedProperty> added = propDesigner.AddItem(options);
            if (added != null)
            {
                options.AddedProperties = added;
                AttachedPropertyUtils.Synchronize(collection, container, options);
                
                // Select the first one added
                foreach (IAttachedProperty prop in added)
                {
                    // Writing the first added property into the shared Options makes AddItem
                    // pre-select its row during the rebuild below. The clone only carries it for
                    // this call.
                    if (Options != null)
                        Options.SelectedProperty = prop;
                    if (options != null)
                        options.SelectedProperty = prop;
                    break;
                }
                RefreshCollections();
                RefreshSelectedCollection();
            }

            // Select the added items
            bool found = false;
            // Selects the first row whose InternalId matches any added property, then stops. Ids
            // are compared because the rows were rebuilt.
            foreach (ListViewItem item in uxLocalItems.Items)
            {
                IAttachedProperty itemProp = item.Tag as IAttachedProperty;
                if (itemProp != null && added != null)
                {
                    foreach (IAttachedProperty prop in added)
                    {
                        if (prop != null && itemProp.InternalId == prop.InternalId)
                        {
                            item.Selected = true;
                            found = true;
                            break;
                        }
                    }
                }
                if (found)
                    break;
            }
            // Runs even when nothing was added, so the buttons match the current selection.
            UpdateButtonsEnabled();
        }
        catch (Exception exc)
        {
            ShortErrorDialog.ShowDialog(exc, this.Text, this);
        }
    }

    /// <summary>
    /// Also handles the View button. Copying ReadOnly into the options is what opens the item
    /// read-only in that case.
    /// </summary>
    private void HandleEditLocalClicked(object sender, EventArgs e)
    {
        try
        {
            IAttachedPropertyCollection collection = SelectedCollection;
            AttachedPropertyCollectionDesigner propDesigner = selectedDesigner;
            PropertyDesignerOptions options = null;
            if (Options != null)
                options = Options.Clone();
            else
            {
                options = new PropertyDesignerOptions(this);
                options.ContextActivity = this.contextActivity;
            }

            options.ReadOnly = ReadOnly;


            // If this property cannot be located, do an add instead of an edit
            if (propDesigner.IsPropertyNotFoundOnServer(SelectedLocalProperty) 
                && propDesigner.HasFlag(AttachedPropertyDesignerFlags.SupportsReassign))
            {
                // The add handler sees the same missing-on-server state and passes this property
                // as its SuggestedProperty.
                HandleAddLocalClicked(sender, e);
            }
            else if (propDesigner.EditItem(SelectedLocalProperty, options))
            {
                // After a successful edit, only the tooltip and the Description cell of the row
                // are updated; the list is not rebuilt.
                string desc = propDesigner.GetItemDescription(SelectedLocalProperty, this.Options);

                if (uxLocalItems.SelectedItems.Count > 0)
                {
                    try
                    {
                        // Errors while patching the row text are ignored, so no error dialog
                        // follows an edit the designer already accepted.
                        uxLocalItems.SelectedItems[0].ToolTipText = desc;
                        ListViewItem.ListViewSubItem item 
                            = uxLocalItems.SelectedItems[0].SubItems["Description"];
                        if (item != null)
                            item.Text = desc;
                    }
                    catch { ; }
                }
            }
        }
        catch (Exception exc)
        {
            ShortErrorDialog.ShowDialog(exc, this.Text, this);
        }
    }

    private void HandleDeleteLocalClicked(object sender, EventArgs e)
    {
        DeleteLocal();
    }

    /// <summary>
    /// Reached from the Delete button and the Delete key. After the user confirms, references may
    /// first be moved to another property, and then the designer deletes the property and its row
    /// is removed.
    /// </summary>
    private void DeleteLocal()
    {
        try
        {
            IAttachedPropertyCollection collection = SelectedCollection;
            AttachedPropertyCollectionDesigner propDesigner = selectedDesigner;
            IAttachedProperty propDel = SelectedLocalProperty;
            ListViewItem item = uxLocalItems.SelectedItems[0];
            PropertyDesignerOptions options = new PropertyDesignerOptions(this);
            options.ContextActivity = this.contextActivity;
            string prompt = selectedDesigner==null || string.IsNullOrEmpty(selectedDesigner.DeletePrompt) 
                ? defaultDeletePrompt : selectedDesigner.DeletePrompt;

            if (Obnevio.UI.RtlMessageBox.Show(this, prompt, Obnevio.Workflow.Resources.WarningText,
                MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                // Reassigning first happens only when reassign is offered, the designer asks for
                // it on removal, the property is still referenced, and the collection holds
                // another property to receive the references.
                if (propDel != null && uxReassign.Visible && propDesigner.HasFlag(AttachedPropertyDesignerFlags.ReassignOnRemove)
                    && propDesigner.GetPropertyReferenceCount(propDel) > 0 && collection.Count > 1)
                {
                    try
                    {
                        using (ReassignItemDialog dialog = new ReassignItemDialog())
                        {
                            dialog.ItemNameBeingReassigned = propDel;
                            dialog.SetEligibleProperties(collection, propDel);
                            dialog.Designer = propDesigner;
                            dialog.BuildActivityTree(contextActivity.RootActivity);
                            if (dialog.ShowDialogRtl(this) == DialogResult.OK)
                            {
                                // Uses the lazily resolved SelectedDesigner, which is the same
                                // cached instance as propDesigner once a designer exists.
                                SelectedDesigner.ReassignProperty(propDel, dialog.SelectedProperty,
                                    dialog.TargetedActivities);
                                RefreshSelectedCollection();
                                UpdateButtonsEnabled();

                                // Reselect the same item, as it may have changed
                                foreach (ListViewItem listItem in uxLocalItems.Items)
                                {
                                    // The rebuild replaced every row, so the row for the same
                                    // property is found again by comparing Tag references.
                                    if (propDel == (IAttachedProperty)listItem.Tag)
                                    {
                                        item = listItem;
                                        break;
                                    }
                                }
                            }
                            else
                                return; // We cancelled out
                        }
                    }
                    catch (Exception ex)
                    {
                        // After an error in the reassign step, the delete below still runs.
                        ShortErrorDialog.ShowDialog(ex, this);
                    }
                }

                // The row is removed only if the designer reports the delete succeeded.
                if (propDel != null && propDesigner.DeleteProperty(propDel, options))
                {
                    uxLocalItems.Items.Remove(item);
                }
            }
        }
        catch (Exception exc)
        {
            ShortErrorDialog.ShowDialog(exc, this.Text, this);
        }
    }

    private void HandleManageLocalClicked(object sender, EventArgs e)
    {
        try
        {
            // Needed because ActivateItem calls this directly, bypassing the button's enabled
            // state.
            if (!uxManageLocal.Enabled)
                return;

            IAttachedPropertyCollection collection = SelectedCollection;
            // Creates its own designer for the current collection instead of using the cached one.
            AttachedPropertyCollectionDesigner propDesigner = container.CreateDesigner(collection);
            PropertyDesignerOptions options = new PropertyDesignerOptions(this);
            options.ReadOnly = readOnly;
            options.SelectedProperty = this.SelectedLocalProperty;
            if (propDesigner.Manage(options))
            {
                // After a manage run, the collection is fetched again by name and stored in the
                // drop-down entry, so SelectedCollection and the rebuilt list use the current
                // instance.
                collection = container.GetAttachedPropertyContainer(collection.Name);
                Obnevio.Collections.Display<IAttachedPropertyCollection> disp
                    = uxAttachedItems.SelectedItem as Obnevio.Collections.Display<IAttachedPropertyCollection>;
                disp.Value = collection;
                RefreshSelectedCollection();
            }
        }
        catch (Exception exc)
        {
            ShortErrorDialog.ShowDialog(exc, this.Text, this);
        }
    }

    private void HandleHelpClicked(object sender, EventArgs e)
    {
        ShowHelp(true);
    }

    private void HandleLocalItemSelectionChanged(object sender, EventArgs e)
    {
        UpdateButtonsEnabled();
    }

    private void HandleServerItemSelectedIndexChanged(object sender, EventArgs e)
    {
        UpdateButtonsEnabled();
    }

    /// <summary>
    /// Runs whenever the drop-down selection changes, including selections made from code in OnLoad
    /// and RefreshCollections.
    /// </summary>
    private void HandleAttachedCollectionChanged(object sender, EventArgs e)
    {
        RefreshSelectedCollection();
    }

    /// <summary>
    /// Replaces the designer with a fresh one for the selected collection, except in edit-only
    /// mode, where the existing designer is kept. It then rebuilds columns and visible rows, sets
    /// button visibility, performs any pending auto-add, and widens the first column.
    /// </summary>
    void RefreshSelectedCollection()
    {
        // Rows are filled from this captured collection, while the designer checks each one for
        // visibility.
        IAttachedPropertyCollection collection = SelectedCollection;
        uxLocalItems.Items.Clear();
        if (this.SelectedCollection != null)
        {
            if (!SelectedCollectionEditOnly)
                SelectedDesigner = container.CreateDesigner(SelectedCollection);
        }
        else
            SelectedDesigner = null;

        if (SelectedDesigner != null)
        {
            uxLocalItems.Columns.Clear();
            foreach (Workflow.ComponentModel.AttachedPropertyCollectionDesigner.ItemColumn column in
                SelectedDesigner.GetItemColumns(Options))
            {
                ColumnHeader header = new ColumnHeader();
                header.Tag = column;
                header.Name = column.Name;
                header.Text = column.Text;
                header.Width = column.Width;
                uxLocalItems.Columns.Add(header);
            }

            foreach (IAttachedProperty prop in collection)
            {
                if (SelectedDesigner.GetItemIsVisible(prop, Options))
                    AddItem(prop, selectedDesigner);
            }
            UpdateButtons(SelectedDesigner);
            // Fires only when no visible rows exist, the designer supports adding, the flag is
            // still set and the Add button is enabled. Clearing the flag keeps it from happening
            // again.
            if (uxLocalItems.Items.Count == 0
                && SelectedDesigner.HasFlag(AttachedPropertyDesignerFlags.SupportsAdd)
                && AutoAddIfEmpty
                && uxAddLocal.Enabled)
            {
                uxAddLocal.PerformClick();
                this.AutoAddIfEmpty = false;
            }
            AutoSizeHeaders();
        }
    }

    protected override void OnResize(EventArgs e)
    {
        base.OnResize(e);
    }

    /// <summary>
    /// Column 0 becomes the item text and each later column a sub-item named after its header, so
    /// the sub-item index equals the column index. Lookups such as Description and References
    /// depend on this.
    /// </summary>
    private void AddItem(IAttachedProperty property, AttachedPropertyCollectionDesigner propertyDesigner)
    {
        ListViewItem item = new ListViewItem();
        item.Tag = property;
        item.ToolTipText = propertyDesigner.GetItemDescription(property, this.Options);

        for (int i = 0; i < uxLocalItems.Columns.Count; i++)
        {
            ColumnHeader header = uxLocalItems.Columns[i];
            if (i == 0)
                item.Text = propertyDesigner.GetItemText((AttachedPropertyCollectionDesigner.ItemColumn)header.Tag,
                    property, this.Options);
            else
            {
                ListViewItem.ListViewSubItem sub = item.SubItems.Add(
                     propertyDesigner.GetItemText((AttachedPropertyCollectionDesigner.ItemColumn)header.Tag,
                    property, this.Options));
                sub.Name = header.Name;
            }
        }
        uxLocalItems.Items.Add(item);
        // Pre-selects the row whose InternalId matches the shared Options' SelectedProperty. This
        // is how a newly added item ends up selected after a rebuild.
        if (Options != null && Options.SelectedProperty != null && Options.SelectedProperty is IAttachedProperty
            && ((IAttachedProperty)Options.SelectedProperty).InternalId == property.InternalId)
        {
            item.Selected = true;
        }
    }

    /// <summary>
    /// Sets button visibility from the designer's flags. In read-only mode only View (when editing
    /// is supported) and Manage can appear.
    /// </summary>
    private void UpdateButtons(AttachedPropertyCollectionDesigner designer)
    {
        uxManageLocal.Visible = designer.HasFlag(AttachedPropertyDesignerFlags.SupportsManage);

        if (readOnly)
        {
            uxViewLocal.Visible = designer.HasFlag(AttachedPropertyDesignerFlags.SupportsEdit);
            uxAddLocal.Visible = false;
            uxEditLocal.Visible = false;
            uxDeleteLocal.Visible = false;
            uxReassign.Visible = false;
        }
        else
        {
            uxViewLocal.Visible = false;
            uxAddLocal.Visible = designer.HasFlag(AttachedPropertyDesignerFlags.SupportsAdd);
            uxEditLocal.Visible = designer.HasFlag(AttachedPropertyDesignerFlags.SupportsEdit);
            uxDeleteLocal.Visible = designer.HasFlag(AttachedPropertyDesignerFlags.SupportsRemove);
            // Reassign is offered only when the context activity is the root itself. DeleteLocal
            // checks this visibility too, so the same rule governs reassign-on-delete.
            uxReassign.Visible = designer.HasFlag(AttachedPropertyDesignerFlags.SupportsReassign)
                && contextActivity != null && contextActivity == contextActivity.RootActivity;
        }
    }

    /// <summary>
    /// Sets button enabled states from the current row selection and ReadOnly. SelectedDesigner
    /// must resolve to a designer here.
    /// </summary>
    private void UpdateButtonsEnabled()
    {
        IAttachedProperty orHasServerAuth = this.SelectedLocalProperty;
        // A property that is missing on the server while the designer supports reassign blocks
        // Edit and Delete.
        bool actionRequired = this.SelectedDesigner.HasFlag(AttachedPropertyDesignerFlags.SupportsReassign)
            && SelectedDesigner.IsPropertyNotFoundOnServer(orHasServerAuth);
        int refCount = 0;
        if (uxLocalItems.SelectedItems.Count > 0
            && SelectedDesigner.HasFlag(AttachedPropertyDesignerFlags.SupportsReassign))
        {
            ListViewItem item = uxLocalItems.SelectedItems[0];
            // The reference count is read from the References column when one exists; otherwise
            // the designer counts it. Example: a cell showing 3 gives refCount 3, which enables
            // Reassign when the list has at least two rows. Text that does not parse leaves 0.
            int index = uxLocalItems.Columns.IndexOfKey("References");
            if (index >= 0)
                int.TryParse(item.SubItems[index].Text, out refCount);
            else
                refCount = SelectedDesigner.GetPropertyReferenceCount(orHasServerAuth);
        }

        uxAddLocal.Enabled = !(readOnly);
        uxEditLocal.Enabled = (orHasServerAuth != null) && !(readOnly)
            && !(actionRequired);
        uxDeleteLocal.Enabled = (orHasServerAuth != null) && !(readOnly)
            && !(actionRequired);
        uxViewLocal.Enabled = (orHasServerAuth != null);
        // Reassign needs a selected, referenced property and at least one other row to receive its
        // references.
        uxReassign.Enabled = (orHasServerAuth != null) && !(readOnly)
            && uxLocalItems.Items.Count > 1 && refCount > 0;
        uxManageLocal.Enabled = !(readOnly);

        // "Activity Types" can enable manage only when an item (Activity Type) is selected.
        if (selectedCollection != null && selectedCollection.Type == AttachedPropertyType.ActivityTypeTreeNodeCollection)
        {
            uxManageLocal.Enabled = uxLocalItems.SelectedItems.Count > 0;
            if (readOnly)
                uxManageLocal.Enabled = false;
        }
    }

    /// <summary>
    /// Opens the reassign dialog for the selected property and, on OK, moves its references through
    /// the designer and rebuilds the list.
    /// </summary>
    private void HandleReassignClicked(object sender, EventArgs e)
    {
        try
        {
            if (SelectedLocalProperty != null)
            {
                using (ReassignItemDialog dialog = new ReassignItemDialog())
                {
                    dialog.ItemNameBeingReassigned = SelectedLocalProperty;
                    dialog.SetEligibleProperties(
                        SelectedCollection, SelectedLocalProperty);
                    dialog.Designer = SelectedDesigner;
                    dialog.BuildActivityTree(contextActivity.RootActivity);
                    if (dialog.ShowDialogRtl(this) == DialogResult.OK)
                    {
                        SelectedDesigner.ReassignProperty(SelectedLocalProperty, dialog.SelectedProperty,
                            dialog.TargetedActivities);
                        RefreshSelectedCollection();
                        UpdateButtonsEnabled();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            ShortErrorDialog.ShowDialog(ex, this);
        }
    }

    private void uxLocalItems_DoubleClick(object sender, EventArgs e)
    {
        ActivateItem(sender, e);
    }

    private void uxLocalItems_ItemActivate(object sender, EventArgs e)
    {
        ActivateItem(sender, e);
    }

    /// <summary>
    /// Reached on double-click and on item activation. Editing takes precedence over managing, and
    /// if the designer supports neither, nothing happens.
    /// </summary>
    void ActivateItem(object sender, EventArgs e)
    {
        if (selectedDesigner.HasFlag(AttachedPropertyDesignerFlags.SupportsEdit))
            HandleEditLocalClicked(sender, e);
        else if (selectedDesigner.HasFlag(AttachedPropertyDesignerFlags.SupportsManage))
            HandleManageLocalClicked(sender, e);
    }

    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        // Delete removes the selected property only when the Delete button is visible and enabled.
        // Returning true consumes the key so no control handles it afterwards.
        if (keyData == Keys.Delete && uxDeleteLocal.Visible && uxDeleteLocal.Enabled)
        {
            DeleteLocal();
            return true;
        }
        return base.ProcessCmdKey(ref msg, keyData);
    }

    protected override void Dispose(bool disposing)
    {
        // Unregistered whatever the value of disposing, matching the registration made in the
        // constructor and in HelpTopic.
        Project.LfHelpProvider.UnregisterControl(this);
        if (disposing && (components != null))
            components.Dispose();
        base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    private System.ComponentModel.IContainer components = null;
    private System.Windows.Forms.Button uxOK;
    private System.Windows.Forms.Button uxHelp;
    private System.Windows.Forms.ColorDialog colorDialog1;
    private Obnevio.UI.ComboBoxEx uxAttachedItems;
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.Button uxManageLocal;
    private System.Windows.Forms.Button uxViewLocal;
    private System.Windows.Forms.Button uxAddLocal;
    private System.Windows.Forms.Button uxEditLocal;
    private System.Windows.Forms.Button uxDeleteLocal;
    private System.Windows.Forms.Label uxInstructionCaption;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader uxReferenceCount;
    private Obnevio.UI.RtlPanel uxRefreshPanel;
    private System.Windows.Forms.ProgressBar uxRefreshProgress;
    private System.Windows.Forms.Button uxCancel;
    private System.Windows.Forms.Label uxStatusLabel;
    private System.Windows.Forms.Button uxReassign;
    private Obnevio.UI.LfListView uxLocalItems;

    /// <summary>
    /// uxOK is both the Accept and the Cancel button and returns Cancel, so Enter, Esc and OK all
    /// close the dialog with Cancel. The two columns declared here are cleared and rebuilt from the
    /// designer in OnLoad.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericManagerDialog));
        this.uxOK = new System.Windows.Forms.Button();
        this.uxHelp = new System.Windows.Forms.Button();
        this.colorDialog1 = new System.Windows.Forms.ColorDialog();
        this.uxAttachedItems = new Obnevio.UI.ComboBoxEx();
        this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
        this.uxManageLocal = new System.Windows.Forms.Button();
        this.uxViewLocal = new System.Windows.Forms.Button();
        this.uxAddLocal = new System.Windows.Forms.Button();
        this.uxEditLocal = new System.Windows.Forms.Button();
        this.uxDeleteLocal = new System.Windows.Forms.Button();
        this.uxReassign = new System.Windows.Forms.Button();
        this.uxInstructionCaption = new System.Windows.Forms.Label();
        this.uxLocalItems = new Obnevio.UI.LfListView();
        this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
        this.uxReferenceCount = new System.Windows.Forms.ColumnHeader();
        this.uxRefreshPanel = new Obnevio.UI.RtlPanel();
        this.uxRefreshProgress = new System.Windows.Forms.ProgressBar();
        this.uxCancel = new System.Windows.Forms.Button();
        this.uxStatusLabel = new System.Windows.Forms.Label();
        this.flowLayoutPanel1.SuspendLayout();
        this.uxRefreshPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // uxOK
        // 
        resources.ApplyResources(this.uxOK, "uxOK");
        this.uxOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        this.uxOK.Name = "uxOK";
        this.uxOK.UseVisualStyleBackColor = true;
        // 
        // uxHelp
        // 
        resources.ApplyResources(this.uxHelp, "uxHelp");
        this.uxHelp.Name = "uxHelp";
        this.uxHelp.UseVisualStyleBackColor = true;
        this.uxHelp.Click += new System.EventHandler(this.HandleHelpClicked);
        // 
        // uxAttachedItems
        // 
        resources.ApplyResources(this.uxAttachedItems, "uxAttachedItems");
        this.uxAttachedItems.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
        this.uxAttachedItems.DropDownWidth = 198;
        this.uxAttachedItems.FormattingEnabled = true;
        this.uxAttachedItems.InstructionTextColor = System.Drawing.SystemColors.GrayText;
        this.uxAttachedItems.IsDataLoaded = false;
        this.uxAttachedItems.Name = "uxAttachedItems";
        this.uxAttachedItems.UserDelayLoadData = null;
        this.uxAttachedItems.SelectedIndexChanged += new System.EventHandler(this.HandleAttachedCollectionChanged);
        // 
        // flowLayoutPanel1
        // 
        resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
        this.flowLayoutPanel1.Controls.Add(this.uxManageLocal);
        this.flowLayoutPanel1.Controls.Add(this.uxViewLocal);
        this.flowLayoutPanel1.Controls.Add(this.uxAddLocal);
        this.flowLayoutPanel1.Controls.Add(this.uxEditLocal);
        this.flowLayoutPanel1.Controls.Add(this.uxDeleteLocal);
        this.flowLayoutPanel1.Controls.Add(this.uxReassign);
        this.flowLayoutPanel1.Name = "flowLayoutPanel1";
        // 
        // uxManageLocal
        // 
        resources.ApplyResources(this.uxManageLocal, "uxManageLocal");
        this.uxManageLocal.Name = "uxManageLocal";
        this.uxManageLocal.UseVisualStyleBackColor = true;
        this.uxManageLocal.Click += new System.EventHandler(this.HandleManageLocalClicked);
        // 
        // uxViewLocal
        // 
        resources.ApplyResources(this.uxViewLocal, "uxViewLocal");
        this.uxViewLocal.Name = "uxViewLocal";
        this.uxViewLocal.UseVisualStyleBackColor = true;
        this.uxViewLocal.Click += new System.EventHandler(this.HandleEditLocalClicked);
        // 
        // uxAddLocal
        // 
        resources.ApplyResources(this.uxAddLocal, "uxAddLocal");
        this.uxAddLocal.Name = "uxAddLocal";
        this.uxAddLocal.UseVisualStyleBackColor = true;
        this.uxAddLocal.Click += new System.EventHandler(this.HandleAddLocalClicked);
        // 
        // uxEditLocal
        // 
        resources.ApplyResources(this.uxEditLocal, "uxEditLocal");
        this.uxEditLocal.Name = "uxEditLocal";
        this.uxEditLocal.UseVisualStyleBackColor = true;
        this.uxEditLocal.Click += new System.EventHandler(this.HandleEditLocalClicked);
        // 
        // uxDeleteLocal
        // 
        resources.ApplyResources(this.uxDeleteLocal, "uxDeleteLocal");
        this.uxDeleteLocal.Name = "uxDeleteLocal";
        this.uxDeleteLocal.UseVisualStyleBackColor = true;
        this.uxDeleteLocal.Click += new System.EventHandler(this.HandleDeleteLocalClicked);
        // 
        // uxReassign
        // 
        resources.ApplyResources(this.uxReassign, "uxReassign");
        this.uxReassign.Name = "uxReassign";
        this.uxReassign.UseVisualStyleBackColor = true;
        this.uxReassign.Click += new System.EventHandler(this.HandleReassignClicked);
        // 
        // uxInstructionCaption
        // 
        resources.ApplyResources(this.uxInstructionCaption, "uxInstructionCaption");
        this.uxInstructionCaption.Name = "uxInstructionCaption";
        // 
        // uxLocalItems
        // 
        resources.ApplyResources(this.uxLocalItems, "uxLocalItems");
        this.uxLocalItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.uxReferenceCount});
        this.uxLocalItems.FullRowSelect = true;
        this.uxLocalItems.HideSelection = false;
        this.uxLocalItems.Name = "uxLocalItems";
        this.uxLocalItems.ReadOnly = false;
        this.uxLocalItems.ShowItemToolTips = true;
        this.uxLocalItems.UseCompatibleStateImageBehavior = false;
        this.uxLocalItems.View = System.Windows.Forms.View.Details;
        this.uxLocalItems.ItemActivate += new System.EventHandler(this.uxLocalItems_ItemActivate);
        this.uxLocalItems.SelectedIndexChanged += new System.EventHandler(this.HandleLocalItemSelectionChanged);
        this.uxLocalItems.DoubleClick += new System.EventHandler(this.uxLocalItems_DoubleClick);
        // 
        // columnHeader1
        // 
        resources.ApplyResources(this.columnHeader1, "columnHeader1");
        // 
        // uxReferenceCount
        // 
        resources.ApplyResources(this.uxReferenceCount, "uxReferenceCount");
        // 
        // uxRefreshPanel
        // 
        resources.ApplyResources(this.uxRefreshPanel, "uxRefreshPanel");
        this.uxRefreshPanel.BackColor = System.Drawing.SystemColors.Window;
        this.uxRefreshPanel.Controls.Add(this.uxRefreshProgress);
        this.uxRefreshPanel.Controls.Add(this.uxCancel);
        this.uxRefreshPanel.Controls.Add(this.uxStatusLabel);
        this.uxRefreshPanel.Name = "uxRefreshPanel";
        this.uxRefreshPanel.RightToLeftLayout = false;
        // 
        // uxRefreshProgress
        // 
        resources.ApplyResources(this.uxRefreshProgress, "uxRefreshProgress");
        this.uxRefreshProgress.Name = "uxRefreshProgress";
        // 
        // uxCancel
        // 
        resources.ApplyResources(this.uxCancel, "uxCancel");
        this.uxCancel.Name = "uxCancel";
        this.uxCancel.UseVisualStyleBackColor = true;
        // 
        // uxStatusLabel
        // 
        resources.ApplyResources(this.uxStatusLabel, "uxStatusLabel");
        this.uxStatusLabel.Name = "uxStatusLabel";
        // 
        // GenericManagerDialog
        // 
        this.AcceptButton = this.uxOK;
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.CancelButton = this.uxOK;
        this.Controls.Add(this.uxRefreshPanel);
        this.Controls.Add(this.uxLocalItems);
        this.Controls.Add(this.uxInstructionCaption);
        this.Controls.Add(this.flowLayoutPanel1);
        this.Controls.Add(this.uxAttachedItems);
        this.Controls.Add(this.uxOK);
        this.Controls.Add(this.uxHelp);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "GenericManagerDialog";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.flowLayoutPanel1.ResumeLayout(false);
        this.uxRefreshPanel.ResumeLayout(false);
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion

}

}
