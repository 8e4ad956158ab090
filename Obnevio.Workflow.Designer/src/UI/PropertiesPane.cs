using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// The properties pane: the properties of the activity that has the focus on the current
    /// canvas, in a property grid.
    /// </summary>
    public class PropertiesPane : BackendUserControl, IPropertiesViewer
    {
        private readonly PropertyGrid uxGrid = new PropertyGrid();
        private readonly Dictionary<string, bool> propertyVisibleOverrides = new Dictionary<string, bool>();
        private int suspendUpdates;

        public PropertiesPane()
        {
            Key = "Properties";
            Title = "Properties";
            uxGrid.Dock = DockStyle.Fill;
            uxGrid.ToolbarVisible = false;
            Controls.Add(uxGrid);
        }

        /// <summary>
        /// Gets the activity shown.
        /// </summary>
        public IActivityProxyEx SelectedActivity
        {
            get { return uxGrid.SelectedObject as IActivityProxyEx; }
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
        /// The grid shows the properties alphabetically or by category, not one category at a time.
        /// </summary>
        public ReadOnlyCollection<string> Categories
        {
            get { return null; }
        }

        public string ActiveCategory { get; set; }

        public bool CategorizeProperties
        {
            get { return uxGrid.PropertySort == PropertySort.CategorizedAlphabetical; }
            set { uxGrid.PropertySort = value ? PropertySort.CategorizedAlphabetical : PropertySort.Alphabetical; }
        }

        public bool ShowConnectionProfileProperties { get; set; }

        public void ShowProperty(string propertyName, bool show)
        {
            propertyVisibleOverrides[propertyName] = show;
        }

        public void SelectProperty(string propertyName)
        {
            for (GridItem item = uxGrid.SelectedGridItem; item != null; item = item.Parent)
            {
                if (item.Parent == null)
                {
                    SelectProperty(item, propertyName);
                    return;
                }
            }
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
            IActivityUI focus = control != null && control.WorkflowUI != null ? control.WorkflowUI.SelectionManager.SelectionFocus : null;
            IActivityProxyEx activity = focus != null ? focus.Activity : null;
            if (uxGrid.SelectedObject != activity)
            {
                uxGrid.SelectedObject = activity;
            }
        }

        public void SaveCurrentValue()
        {
        }

        public void SaveProperty(string propertyName)
        {
        }

        public void Save(XmlWriter writer)
        {
            writer.WriteElementString("CategorizeProperties", XmlConvert.ToString(CategorizeProperties));
        }

        public void Load(XmlReader reader)
        {
            if (reader.IsStartElement("CategorizeProperties"))
            {
                CategorizeProperties = XmlConvert.ToBoolean(reader.ReadElementString());
            }
        }

        public void EditDefaultProperty()
        {
            SelectProperty("DisplayName");
            uxGrid.Focus();
        }

        public void EditSelectedProperty()
        {
            uxGrid.Focus();
        }

        public void SuspendPropertyValueUpdates()
        {
            suspendUpdates++;
        }

        public void ResumePropertyValueUpdates()
        {
            if (suspendUpdates > 0 && --suspendUpdates == 0)
            {
                UpdateSelectedObject();
                uxGrid.Refresh();
            }
        }

        public void ToggleCategory()
        {
            CategorizeProperties = !CategorizeProperties;
        }

        #region ISupportEditMenu

        // the grid's own text boxes cut, copy and paste; the pane has no undo of its own

        public bool CanUndo() { return false; }
        public bool CanRedo() { return false; }
        public bool CanCut() { return false; }
        public bool CanCopy() { return false; }
        public bool CanPaste() { return false; }
        public bool CanDelete() { return false; }
        public bool CanSelectAll() { return false; }
        public void Undo() { }
        public void Redo() { }
        public void Cut() { }
        public void Copy() { }
        public void Paste() { }
        public void Delete() { }
        public void SelectAll() { }

        #endregion

        private bool SelectProperty(GridItem item, string propertyName)
        {
            if (item.PropertyDescriptor != null && item.PropertyDescriptor.Name == propertyName)
            {
                uxGrid.SelectedGridItem = item;
                return true;
            }
            foreach (GridItem child in item.GridItems)
            {
                if (SelectProperty(child, propertyName))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
