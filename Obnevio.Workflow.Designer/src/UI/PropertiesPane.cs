using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Obnevio.ComponentModel;
using Obnevio.ComponentModel.Design;
using Obnevio.Project;
using Obnevio.Serialization;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.UI.Properties;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;
using PropertyChangedEventArgs = Obnevio.Workflow.ComponentModel.PropertyChangedEventArgs;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The properties pane: the edit controls of the properties of the activity that has the focus
    /// on the current canvas, one under the other with their names, in the order of their Sortable
    /// ranks and, while the properties are categorized, one category at a time. Each property is
    /// edited by the control its EditControlAttribute names (the default one of its type when it
    /// names none: a check box for true or false, else a text box); the values go through the
    /// activity's GetProperty and SetProperty, so its undo and validation follow.
    /// </summary>
    public class PropertiesPane : BackendUserControl, IPropertiesViewer, ILfSerializable
    {
        /// <summary>
        /// The category of the properties that name none.
        /// </summary>
        public const string GeneralCategory = "General";

        private const int Spacing = 4;

        private readonly Label uxHeader = new Label();
        private readonly ToolStrip uxCategories = new ToolStrip();
        private readonly Panel uxProperties = new Panel();
        private readonly List<PropertyEditItem> items = new List<PropertyEditItem>();
        private readonly List<string> categories = new List<string>();
        private readonly Dictionary<string, bool> propertyVisibleOverrides = new Dictionary<string, bool>();
        private IActivityProxyEx selectedActivity;
        private IWorkflowUI workflowUI;
        private IReadOnlyService readOnlyService;
        private PropertyEditItem currentItem;
        private string activeCategory;
        private bool categorizeProperties = true;
        private bool showConnectionProfileProperties;
        private int suspendUpdates;
        private bool layingOut;
        private bool layoutRequested;

        public PropertiesPane()
        {
            Key = "Properties";
            Title = "Properties";
            uxHeader.Dock = DockStyle.Top;
            uxHeader.AutoEllipsis = true;
            uxHeader.Height = Font.Height + 8;
            uxHeader.TextAlign = ContentAlignment.MiddleLeft;
            uxHeader.BackColor = PropertiesTheme.HeaderPanelBackground;
            uxCategories.Dock = DockStyle.Top;
            uxCategories.GripStyle = ToolStripGripStyle.Hidden;
            uxCategories.Renderer = new ToolStripProfessionalRenderer(new CategoryColors());
            uxCategories.Visible = false;
            uxCategories.Font = Font;
            uxProperties.Dock = DockStyle.Fill;
            uxProperties.AutoScroll = true;
            uxProperties.BackColor = PropertiesTheme.PanelContainerBackground;
            uxProperties.Resize += delegate { LayoutItems(); };
            Controls.Add(uxProperties);
            Controls.Add(uxCategories);
            Controls.Add(uxHeader);
        }

        /// <summary>
        /// Gets the activity shown.
        /// </summary>
        public IActivityProxyEx SelectedActivity
        {
            get { return selectedActivity; }
        }

        public Dictionary<string, bool> PropertyVisibleOverrides
        {
            get { return propertyVisibleOverrides; }
        }

        public int MaxLineLengthForValidationMessages
        {
            get { return 80; }
        }

        /// <summary>
        /// Gets the categories of the activity's properties while they are categorized; null
        /// otherwise.
        /// </summary>
        public ReadOnlyCollection<string> Categories
        {
            get { return categorizeProperties && categories.Count > 0 ? categories.AsReadOnly() : null; }
        }

        /// <summary>
        /// Gets or sets the category whose properties are shown while they are categorized; while
        /// the activity has none of that category, its first one is shown.
        /// </summary>
        public string ActiveCategory
        {
            get { return categories.Count > 0 && !categories.Contains(activeCategory) ? categories[0] : activeCategory; }
            set
            {
                activeCategory = value;
                ShowActiveCategory();
            }
        }

        public bool CategorizeProperties
        {
            get { return categorizeProperties; }
            set
            {
                if (categorizeProperties != value)
                {
                    categorizeProperties = value;
                    ShowActiveCategory();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the activities' connection profile properties (those edited by an
        /// <see cref="ActivityConnEditControl"/>) are shown.
        /// </summary>
        public bool ShowConnectionProfileProperties
        {
            get { return showConnectionProfileProperties; }
            set
            {
                if (showConnectionProfileProperties != value)
                {
                    showConnectionProfileProperties = value;
                    ShowProperties();
                }
            }
        }

        private bool IsWorkflowReadOnly
        {
            get { return readOnlyService != null ? readOnlyService.ReadOnly : workflowUI != null && workflowUI.ReadOnly; }
        }

        /// <summary>
        /// The edit control of the activity's property; null when the pane has none for it.
        /// </summary>
        public EditPanelControlBase GetEditControl(string propertyName)
        {
            PropertyEditItem item = FindItem(propertyName);
            return item != null ? item.EditControl : null;
        }

        /// <summary>
        /// Shows or hides the property, whatever its attributes say.
        /// </summary>
        public void ShowProperty(string propertyName, bool show)
        {
            propertyVisibleOverrides[propertyName] = show;
            CreateItems();
        }

        /// <summary>
        /// Brings the property forward: its category, scrolled into view, highlighted.
        /// </summary>
        public void SelectProperty(string propertyName)
        {
            PropertyEditItem item = FindItem(propertyName);
            if (item == null)
            {
                return;
            }
            if (categorizeProperties && item.Category != ActiveCategory)
            {
                ActiveCategory = item.Category;
            }
            SetCurrentItem(item);
            uxProperties.ScrollControlIntoView(item);
        }

        /// <summary>
        /// Shows the properties of the activity with the focus on the current canvas.
        /// </summary>
        public void UpdateSelectedObject()
        {
            if (suspendUpdates > 0)
            {
                return;
            }
            IWorkflowUIControl control = DUIManagerBase.Instance.SelectedWorkflowUIControl;
            IWorkflowUI ui = control != null ? control.WorkflowUI : null;
            IActivityUI focus = ui != null ? ui.SelectionManager.SelectionFocus : null;
            IActivityProxyEx activity = focus != null ? focus.Activity : null;
            if (activity != selectedActivity || ui != workflowUI)
            {
                ShowActivity(activity, ui);
            }
        }

        /// <summary>
        /// Saves what the current property's control holds (text typed and not yet saved).
        /// </summary>
        public void SaveCurrentValue()
        {
            if (currentItem != null)
            {
                currentItem.EditControl.Save();
            }
        }

        public void SaveProperty(string propertyName)
        {
            PropertyEditItem item = FindItem(propertyName);
            if (item != null)
            {
                item.EditControl.Save();
            }
        }

        /// <summary>
        /// Writes the pane's state: the category shown and the properties shown or hidden by
        /// <see cref="ShowProperty"/>.
        /// </summary>
        public void Save(XmlWriter writer)
        {
            writer.WriteElementString("ActiveCategory", activeCategory ?? string.Empty);
            writer.WriteStartElement("PropertyVisibleOverrides");
            foreach (KeyValuePair<string, bool> entry in propertyVisibleOverrides)
            {
                writer.WriteStartElement("Property");
                writer.WriteAttributeString("Name", entry.Key);
                writer.WriteAttributeString("Visible", XmlConvert.ToString(entry.Value));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the state <see cref="Save"/> wrote; the reader is left after it.
        /// </summary>
        public void Load(XmlReader reader)
        {
            reader.MoveToContent();
            if (reader.IsStartElement("ActiveCategory"))
            {
                string category = reader.ReadElementString();
                activeCategory = category.Length > 0 ? category : null;
                reader.MoveToContent();
            }
            if (reader.IsStartElement("PropertyVisibleOverrides"))
            {
                propertyVisibleOverrides.Clear();
                if (reader.IsEmptyElement)
                {
                    reader.Read();
                }
                else
                {
                    reader.ReadStartElement();
                    reader.MoveToContent();
                    while (reader.IsStartElement("Property"))
                    {
                        propertyVisibleOverrides[reader.GetAttribute("Name")] = XmlConvert.ToBoolean(reader.GetAttribute("Visible"));
                        reader.Skip();
                        reader.MoveToContent();
                    }
                    reader.ReadEndElement();
                }
            }
            CreateItems();
        }

        /// <summary>
        /// Moves the focus into the control of the activity's default property.
        /// </summary>
        public void EditDefaultProperty()
        {
            PropertyDescriptor property = selectedActivity != null ? TypeDescriptor.GetDefaultProperty(selectedActivity) : null;
            PropertyEditItem item = property != null ? FindItem(property.Name) : null;
            if (item == null)
            {
                item = items.FirstOrDefault(i => i.Shown);
            }
            if (item != null)
            {
                SelectProperty(item.PropertyName);
                item.EditControl.EditProperty();
            }
        }

        /// <summary>
        /// Edits the value of the current property in its control.
        /// </summary>
        public void EditSelectedProperty()
        {
            if (currentItem != null)
            {
                currentItem.EditControl.EditValue();
            }
        }

        public void SuspendPropertyValueUpdates()
        {
            suspendUpdates++;
        }

        /// <summary>
        /// Shows the values again once the last suspension ends.
        /// </summary>
        public void ResumePropertyValueUpdates()
        {
            if (suspendUpdates > 0 && --suspendUpdates == 0)
            {
                UpdateSelectedObject();
                foreach (PropertyEditItem item in items)
                {
                    item.LoadValue();
                }
                ShowValidationErrors();
            }
        }

        /// <summary>
        /// Shows the next category's properties.
        /// </summary>
        public void ToggleCategory()
        {
            if (Categories != null && categories.Count > 1)
            {
                ActiveCategory = categories[(categories.IndexOf(ActiveCategory) + 1) % categories.Count];
            }
        }

        #region ISupportEditMenu

        // the focused edit control's commands; undo and redo fall back on the workflow's

        public bool CanUndo()
        {
            ISupportEditMenu control = FocusedEditMenu;
            return (control != null && control.CanUndo()) || (WorkflowEditMenu != null && WorkflowEditMenu.CanUndo());
        }

        public bool CanRedo()
        {
            ISupportEditMenu control = FocusedEditMenu;
            return (control != null && control.CanRedo()) || (WorkflowEditMenu != null && WorkflowEditMenu.CanRedo());
        }

        public bool CanCut()
        {
            return FocusedEditMenu != null && FocusedEditMenu.CanCut();
        }

        public bool CanCopy()
        {
            return FocusedEditMenu != null && FocusedEditMenu.CanCopy();
        }

        public bool CanPaste()
        {
            return FocusedEditMenu != null && FocusedEditMenu.CanPaste();
        }

        public bool CanDelete()
        {
            return FocusedEditMenu != null && FocusedEditMenu.CanDelete();
        }

        public bool CanSelectAll()
        {
            return FocusedEditMenu != null && FocusedEditMenu.CanSelectAll();
        }

        public void Undo()
        {
            ISupportEditMenu control = FocusedEditMenu;
            if (control != null && control.CanUndo())
            {
                control.Undo();
            }
            else if (WorkflowEditMenu != null)
            {
                WorkflowEditMenu.Undo();
            }
        }

        public void Redo()
        {
            ISupportEditMenu control = FocusedEditMenu;
            if (control != null && control.CanRedo())
            {
                control.Redo();
            }
            else if (WorkflowEditMenu != null)
            {
                WorkflowEditMenu.Redo();
            }
        }

        public void Cut()
        {
            if (CanCut())
            {
                FocusedEditMenu.Cut();
            }
        }

        public void Copy()
        {
            if (CanCopy())
            {
                FocusedEditMenu.Copy();
            }
        }

        public void Paste()
        {
            if (CanPaste())
            {
                FocusedEditMenu.Paste();
            }
        }

        public void Delete()
        {
            if (CanDelete())
            {
                FocusedEditMenu.Delete();
            }
        }

        public void SelectAll()
        {
            if (CanSelectAll())
            {
                FocusedEditMenu.SelectAll();
            }
        }

        /// <summary>
        /// The edit menu of the focused edit control, or of the text box with the focus inside it.
        /// </summary>
        private ISupportEditMenu FocusedEditMenu
        {
            get
            {
                PropertyEditItem item = items.FirstOrDefault(i => i.ContainsFocus);
                if (item == null)
                {
                    return null;
                }
                if (item.EditControl is ISupportEditMenu)
                {
                    return (ISupportEditMenu)item.EditControl;
                }
                Control focused = FindFocus();
                for (Control control = focused; control != null && control != item; control = control.Parent)
                {
                    if (control is ISupportEditMenu)
                    {
                        return (ISupportEditMenu)control;
                    }
                }
                return focused is TextBoxBase ? new TextBoxEditMenu((TextBoxBase)focused) : null;
            }
        }

        private ISupportEditMenu WorkflowEditMenu
        {
            get { return workflowUI as ISupportEditMenu; }
        }

        #endregion

        #region ILfSerializable

        void ILfSerializable.WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            writer.WriteStartElement("PropertiesPane");
            Save(writer);
            writer.WriteEndElement();
        }

        void ILfSerializable.ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            reader.MoveToContent();
            if (reader.IsEmptyElement)
            {
                reader.Read();
                return;
            }
            reader.ReadStartElement("PropertiesPane");
            Load(reader);
            reader.MoveToContent();
            reader.ReadEndElement();
        }

        #endregion

        #region What the property items ask

        /// <summary>
        /// The property's value: from the activity's GetProperty when it knows the property, else
        /// from the property itself.
        /// </summary>
        internal object GetValue(PropertyEditItem item)
        {
            if (selectedActivity.GetPropertyNames().Contains(item.PropertyName))
            {
                return selectedActivity.GetProperty(item.PropertyName);
            }
            return item.Descriptor.GetValue(selectedActivity);
        }

        /// <summary>
        /// Gives the activity the value the property's edit control took: through its SetProperty
        /// when it knows the property, else through the property itself. While the workflow is
        /// read-only only a control that lifts that state is heard; a value the activity refuses
        /// is reported and the control shows the property's value again.
        /// </summary>
        internal void SetValue(PropertyEditItem item, object value)
        {
            if (IsWorkflowReadOnly && !item.EditControl.IgnoreContainerReadOnly)
            {
                item.LoadValue();
                return;
            }
            try
            {
                if (!(selectedActivity.GetPropertyNames().Contains(item.PropertyName) && selectedActivity.SetProperty(item.PropertyName, value)) && !item.Descriptor.IsReadOnly)
                {
                    item.Descriptor.SetValue(selectedActivity, value);
                }
            }
            catch (Exception ex)
            {
                BaseProject.ShowErrorMessage(ex.InnerException != null ? ex.InnerException.Message : ex.Message, ex);
                item.LoadValue();
            }
            finally
            {
                item.EditControl.IgnoreContainerReadOnly = false;
            }
        }

        /// <summary>
        /// Makes the property the current one, its title highlighted.
        /// </summary>
        internal void SetCurrentItem(PropertyEditItem item)
        {
            if (currentItem != item)
            {
                if (currentItem != null)
                {
                    currentItem.Selected = false;
                }
                currentItem = item;
                if (currentItem != null)
                {
                    currentItem.Selected = true;
                }
            }
        }

        /// <summary>
        /// Moves on from the property to the next one shown and edits it.
        /// </summary>
        internal void SelectNextProperty(PropertyEditItem item)
        {
            PropertyEditItem next = items.Skip(items.IndexOf(item) + 1).FirstOrDefault(i => i.Shown);
            if (next != null)
            {
                SelectProperty(next.PropertyName);
                next.EditControl.EditProperty();
            }
        }

        /// <summary>
        /// Lays the properties out again once the control of one of them changed its height by
        /// itself.
        /// </summary>
        internal void RequestLayout(PropertyEditItem item)
        {
            if (layingOut || layoutRequested || !item.Shown)
            {
                return;
            }
            if (IsHandleCreated)
            {
                layoutRequested = true;
                BeginInvoke(new MethodInvoker(delegate
                {
                    layoutRequested = false;
                    LayoutItems();
                }));
            }
            else
            {
                LayoutItems();
            }
        }

        #endregion

        /// <summary>
        /// Shows the activity's properties (none when it is null) with the services of the
        /// workflow view.
        /// </summary>
        private void ShowActivity(IActivityProxyEx activity, IWorkflowUI ui)
        {
            if (currentItem != null && currentItem.ContainsFocus)
            {
                SaveCurrentValue();
            }
            if (selectedActivity != null)
            {
                selectedActivity.PropertyChanged -= Activity_PropertyChanged;
                ISupportRefreshNotifications<RefreshInfo> notifications = selectedActivity as ISupportRefreshNotifications<RefreshInfo>;
                if (notifications != null)
                {
                    notifications.RefreshRequested -= Activity_RefreshRequested;
                }
            }
            if (readOnlyService != null)
            {
                readOnlyService.ReadOnlyChanged -= ReadOnlyService_ReadOnlyChanged;
            }
            selectedActivity = activity;
            workflowUI = ui;
            readOnlyService = ui != null ? ui.GetService(typeof(IReadOnlyService)) as IReadOnlyService : null;
            if (readOnlyService != null)
            {
                readOnlyService.ReadOnlyChanged += ReadOnlyService_ReadOnlyChanged;
            }
            if (selectedActivity != null)
            {
                selectedActivity.PropertyChanged += Activity_PropertyChanged;
                ISupportRefreshNotifications<RefreshInfo> notifications = selectedActivity as ISupportRefreshNotifications<RefreshInfo>;
                if (notifications != null)
                {
                    notifications.RefreshRequested += Activity_RefreshRequested;
                }
            }
            CreateItems();
        }

        /// <summary>
        /// Makes the items of the activity's properties, in their order.
        /// </summary>
        private void CreateItems()
        {
            uxProperties.SuspendLayout();
            try
            {
                foreach (PropertyEditItem item in items)
                {
                    uxProperties.Controls.Remove(item);
                    try
                    {
                        // a control that follows the workflow lets go of it
                        item.EditControl.Context = null;
                    }
                    catch (Exception ex)
                    {
                        ExceptionHandler.ReportSilentUIError(ex);
                    }
                    item.Dispose();
                }
                items.Clear();
                currentItem = null;
                uxHeader.Text = selectedActivity != null ? string.Format("{0} ({1})", selectedActivity.DisplayName, AttributeHelper.GetDisplayName(selectedActivity.GetType(), selectedActivity.GetType().Name)) : string.Empty;
                if (selectedActivity == null)
                {
                    return;
                }

                ServiceContainer services = new ServiceContainer(workflowUI);
                services.AddService(typeof(IAttachedPropertyContainer), selectedActivity.RootActivity as IAttachedPropertyContainer);
                services.AddService(typeof(IPropertiesViewer), this);
                List<PropertyDescriptor> properties = TypeDescriptor.GetProperties(selectedActivity).Cast<PropertyDescriptor>().ToList();
                foreach (PropertyDescriptor property in properties.OrderBy(p => Rank(p)).ThenBy(p => p.Name, StringComparer.Ordinal))
                {
                    bool visible;
                    if (!(propertyVisibleOverrides.TryGetValue(property.Name, out visible) ? visible : property.IsBrowsable))
                    {
                        continue;
                    }
                    EditControlAttribute attribute = GetEditControlAttribute(property);
                    EditPanelControlBase control = CreateEditControl(property, attribute);
                    InstructionsAttribute instructions = attribute == null || attribute.ShowInstructions ? AttributeHelper.GetAttribute<InstructionsAttribute>(property) : null;
                    string category = string.IsNullOrEmpty(property.Category) || property.Category == CategoryAttribute.Default.Category ? GeneralCategory : property.Category;
                    TypeDescriptorContext context = new TypeDescriptorContext(null, selectedActivity, property) { ServiceProvider = services };
                    PropertyEditItem item = new PropertyEditItem(this, property, attribute, category, control, instructions != null ? instructions.Instructions : null, context);
                    item.Shown = false;
                    items.Add(item);
                }
                foreach (PropertyEditItem item in items)
                {
                    item.EditControl.ReadOnly = IsReadOnly(item);
                    item.LoadValue();
                    uxProperties.Controls.Add(item);
                }
            }
            finally
            {
                uxProperties.ResumeLayout(false);
            }
            ShowValidationErrors();
            ShowProperties();
        }

        /// <summary>
        /// Shows the properties that are visible: the browsable ones but those that are hidden by
        /// default, and the connection profile properties only when they are to be shown; the
        /// overrides decide first.
        /// </summary>
        private void ShowProperties()
        {
            categories.Clear();
            foreach (PropertyEditItem item in items)
            {
                if (IsVisible(item) && !categories.Contains(item.Category))
                {
                    categories.Add(item.Category);
                }
            }
            ShowActiveCategory();
        }

        private bool IsVisible(PropertyEditItem item)
        {
            bool visible;
            if (propertyVisibleOverrides.TryGetValue(item.PropertyName, out visible))
            {
                return visible;
            }
            if (!item.Descriptor.IsBrowsable)
            {
                return false;
            }
            EditControlAttribute attribute = item.Attribute;
            if (attribute != null && attribute.EditControlType != null && typeof(ActivityConnEditControl).IsAssignableFrom(attribute.EditControlType))
            {
                return showConnectionProfileProperties;
            }
            DefaultVisibleAttribute defaultVisible = AttributeHelper.GetAttribute<DefaultVisibleAttribute>(item.Descriptor);
            return defaultVisible == null || defaultVisible.Visible;
        }

        /// <summary>
        /// Shows the visible properties of the active category (all of them while they are not
        /// categorized) and the category buttons.
        /// </summary>
        private void ShowActiveCategory()
        {
            string active = ActiveCategory;
            uxCategories.SuspendLayout();
            uxCategories.Items.Clear();
            foreach (string category in categories)
            {
                ToolStripButton button = new ToolStripButton(category) { Checked = category == active };
                button.Click += delegate { ActiveCategory = button.Text; };
                uxCategories.Items.Add(button);
            }
            uxCategories.ResumeLayout();
            uxCategories.Visible = categorizeProperties && categories.Count > 1;
            foreach (PropertyEditItem item in items)
            {
                item.Shown = IsVisible(item) && (!categorizeProperties || item.Category == active);
            }
            if (currentItem != null && !currentItem.Shown)
            {
                SetCurrentItem(null);
            }
            LayoutItems();
        }

        /// <summary>
        /// Stacks the visible properties in the width of the pane.
        /// </summary>
        private void LayoutItems()
        {
            if (layingOut)
            {
                return;
            }
            layingOut = true;
            try
            {
                int width = uxProperties.ClientSize.Width - 2 * Spacing;
                int height = StackItems(width);
                if (height > uxProperties.ClientSize.Height && !uxProperties.VerticalScroll.Visible)
                {
                    // the scroll bar that comes takes its width from the properties
                    height = StackItems(width - SystemInformation.VerticalScrollBarWidth);
                }
                uxProperties.AutoScrollMinSize = new Size(0, height);
            }
            finally
            {
                layingOut = false;
            }
        }

        /// <summary>
        /// Puts the visible properties one under the other in the width; returns their height.
        /// </summary>
        private int StackItems(int width)
        {
            width = Math.Max(1, width);
            int top = uxProperties.AutoScrollPosition.Y + Spacing;
            foreach (PropertyEditItem item in items)
            {
                if (item.Shown)
                {
                    item.Arrange(width);
                    item.SetBounds(Spacing, top, width, item.Height);
                    top += item.Height + Spacing;
                }
            }
            return top - uxProperties.AutoScrollPosition.Y;
        }

        private void ShowValidationErrors()
        {
            if (selectedActivity == null)
            {
                return;
            }
            foreach (PropertyEditItem item in items)
            {
                item.ShowValidationErrors(selectedActivity.ValidationErrors.Where(error => error.PropertyName == item.PropertyName));
            }
        }

        private PropertyEditItem FindItem(string propertyName)
        {
            return items.FirstOrDefault(item => item.PropertyName == propertyName);
        }

        /// <summary>
        /// The edit controls are read-only while the workflow is; a default control also while its
        /// property can't be set.
        /// </summary>
        private bool IsReadOnly(PropertyEditItem item)
        {
            EditControlAttribute attribute = item.Attribute;
            bool defaultControl = attribute == null || attribute.EditControlType == null;
            return IsWorkflowReadOnly || (defaultControl && item.Descriptor.IsReadOnly && !selectedActivity.GetPropertyNames().Contains(item.PropertyName));
        }

        private static int Rank(PropertyDescriptor property)
        {
            SortableAttribute sortable = AttributeHelper.GetAttribute<SortableAttribute>(property);
            return sortable != null ? sortable.Rank : int.MaxValue;
        }

        /// <summary>
        /// The property's own edit control attribute (that of its most derived declaration).
        /// </summary>
        private static EditControlAttribute GetEditControlAttribute(PropertyDescriptor property)
        {
            for (Type type = property.ComponentType; type != null; type = type.BaseType)
            {
                PropertyInfo info = type.GetProperty(property.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    return (EditControlAttribute)Attribute.GetCustomAttributes(info, typeof(EditControlAttribute), true).FirstOrDefault();
                }
            }
            return AttributeHelper.GetAttribute<EditControlAttribute>(property);
        }

        /// <summary>
        /// The control the attribute names, made with its constructor arguments. A property whose
        /// attribute names none, or lets the default one be used, takes the edit control its type
        /// names, else the default one of its type: a check box for true or false, a text box for
        /// the rest.
        /// </summary>
        private static EditPanelControlBase CreateEditControl(PropertyDescriptor property, EditControlAttribute attribute)
        {
            if (attribute == null || attribute.EditControlType == null || attribute.UseDefaultEditControl)
            {
                EditControlAttribute typeAttribute = TypeDescriptor.GetAttributes(property.PropertyType).OfType<EditControlAttribute>().FirstOrDefault(a => a.EditControlType != null);
                if (typeAttribute != null)
                {
                    attribute = typeAttribute;
                }
            }
            if (attribute != null && attribute.EditControlType != null)
            {
                return (EditPanelControlBase)Activator.CreateInstance(attribute.EditControlType, attribute.GetConstructorArguments() ?? new object[0]);
            }
            return property.PropertyType == typeof(bool) ? (EditPanelControlBase)new EditCheckboxControl() : new EditTextboxControl();
        }

        private void Activity_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "ValidationErrorAdded":
                case "ValidationErrorsAdded":
                case "ValidationErrorRemoved":
                    ShowValidationErrors();
                    return;
                case ActivityProxyBase.DisplayNamePropertyName:
                    uxHeader.Text = string.Format("{0} ({1})", selectedActivity.DisplayName, AttributeHelper.GetDisplayName(selectedActivity.GetType(), selectedActivity.GetType().Name));
                    break;
            }
            PropertyEditItem item = FindItem(e.PropertyName);
            if (item != null && suspendUpdates == 0 && !Equals(item.EditControl.Value, e.NewValue))
            {
                item.LoadValue();
            }
        }

        private void Activity_RefreshRequested(object sender, EventArgs<RefreshInfo> e)
        {
            PropertyEditItem item = FindItem(e.Value.PropertyName);
            if (item == null)
            {
                return;
            }
            if (e.Value.UpdateValue)
            {
                item.LoadValue();
            }
            if (e.Value.RefreshContext)
            {
                item.EditControl.RefreshContext();
            }
            if (e.Value.RefreshValue)
            {
                item.EditControl.RefreshValue();
            }
        }

        private void ReadOnlyService_ReadOnlyChanged(object sender, EventArgs e)
        {
            foreach (PropertyEditItem item in items)
            {
                item.EditControl.ReadOnly = IsReadOnly(item);
            }
        }

        /// <summary>
        /// The colors of the category buttons.
        /// </summary>
        private class CategoryColors : ProfessionalColorTable
        {
            public override Color ToolStripGradientBegin { get { return PropertiesTheme.TabStripBackground; } }

            public override Color ToolStripGradientMiddle { get { return PropertiesTheme.TabStripBackground; } }

            public override Color ToolStripGradientEnd { get { return PropertiesTheme.TabStripBackground; } }

            public override Color ToolStripBorder { get { return PropertiesTheme.TabBorderColor; } }

            public override Color ButtonCheckedHighlight { get { return PropertiesTheme.ButtonCheckedHighlight; } }

            public override Color ButtonCheckedGradientBegin { get { return PropertiesTheme.ButtonCheckedGradientBegin; } }

            public override Color ButtonCheckedGradientMiddle { get { return PropertiesTheme.ButtonCheckedGradientMiddle; } }

            public override Color ButtonCheckedGradientEnd { get { return PropertiesTheme.ButtonCheckedGradientEnd; } }

            public override Color ButtonCheckedHighlightBorder { get { return PropertiesTheme.ButtonCheckedHighlightBorder; } }

            public override Color ButtonSelectedBorder { get { return PropertiesTheme.ButtonSelectedBorder; } }
        }

        /// <summary>
        /// The edit menu of a text box of an edit control that has none of its own.
        /// </summary>
        private class TextBoxEditMenu : ISupportEditMenu
        {
            private readonly TextBoxBase box;

            public TextBoxEditMenu(TextBoxBase box)
            {
                this.box = box;
            }

            public bool CanUndo() { return !box.ReadOnly && box.CanUndo; }

            public bool CanRedo() { return false; }

            public bool CanCut() { return !box.ReadOnly && box.SelectionLength > 0; }

            public bool CanCopy() { return box.SelectionLength > 0; }

            public bool CanPaste() { return !box.ReadOnly && Clipboard.ContainsText(); }

            public bool CanDelete() { return !box.ReadOnly && box.SelectionLength > 0; }

            public bool CanSelectAll() { return box.TextLength > 0; }

            public void Undo() { box.Undo(); }

            public void Redo() { }

            public void Cut() { box.Cut(); }

            public void Copy() { box.Copy(); }

            public void Paste() { box.Paste(); }

            public void Delete() { box.SelectedText = string.Empty; }

            public void SelectAll() { box.SelectAll(); }
        }
    }
}
