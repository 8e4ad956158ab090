/*
 * Shows a workflow's attached-property collections in a drop-down list and lists the properties of
 * the chosen collection. Changing the context or the selection queues LoadCollection on the thread
 * pool. It synchronizes the collection and adds its items to the list through Invoke. The shared
 * field collectionBeingUpdated marks the collection that the list should show, so results from a
 * superseded background load are dropped. The manage link and a double-click both open the manager
 * dialog, after which both lists are rebuilt on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;

namespace Obnevio.Workflow.UI.AttachedProperties
{
    public class AttachedPropertiesEditControl : Obnevio.UI.EditPanel.EditPanelControlBase
    {
        /// <summary>
        /// Name of the collection whose properties were last listed, used to reselect the same
        /// collection after the drop-down is rebuilt.
        /// </summary>
        private string lastCollectionName;
        /// <summary>
        /// True while RefreshValue runs, so that HandleTypeSelected does not queue a second load if
        /// the rebuild raises ValueChanged.
        /// </summary>
        private bool refreshingValue;
        /// <summary>
        /// Collection most recently queued for loading; a repeat selection of it queues nothing,
        /// and background list updates for any other collection are skipped.
        /// </summary>
        private IAttachedPropertyCollection collectionBeingUpdated;

        private IContainer components;
        private ComboBoxEx uxTypes;
        private LinkLabel uxManage;
        private ListBox uxProperties;

        public AttachedPropertiesEditControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Null when there is no context or its instance is not an IActivityProxyEx.
        /// </summary>
        protected IActivityProxyEx ContextActivity
        {
            get
            {
                if (this.Context != null)
                {
                    return this.Context.Instance as IActivityProxyEx;
                }

                return null;
            }
        }

        /// <summary>
        /// Collections come from the root activity, not from the context activity itself.
        /// </summary>
        protected IAttachedPropertyContainer PropertyContainer
        {
            get
            {
                var activity = this.ContextActivity;
                if (activity != null)
                {
                    return activity.RootActivity as IAttachedPropertyContainer;
                }
                return null;
            }
        }

        /// <summary>
        /// Drop-down items are Display wrappers, so this unwraps the selected one; null when
        /// nothing is selected.
        /// </summary>
        protected IAttachedPropertyCollection SelectedCollection
        {
            get
            {
                var selectedItem = this.uxTypes.SelectedItem as Display<IAttachedPropertyCollection>;
                if (selectedItem != null)
                {
                    return selectedItem.Value;
                }
                return null;
            }
        }

        public override void RefreshValue()
        {
            try
            {
                this.refreshingValue = true;

                this.UpdateCollections(this.lastCollectionName);

                var selectedCollection = this.SelectedCollection;
                // Loading only when the selection changed avoids refilling the list on every
                // refresh of the same collection.
                if (selectedCollection != this.collectionBeingUpdated)
                {
                    this.collectionBeingUpdated = selectedCollection;
                    ThreadPool.QueueUserWorkItem(LoadCollection, selectedCollection);
                }
            }
            catch (Exception ex)
            {
                ExceptionHandler.ReportSilentUIError(ex);
            }
            finally
            {
                this.refreshingValue = false;
            }
        }

        protected override void OnContextChanged()
        {
            base.OnContextChanged();

            this.RefreshValue();
            this.UpdateManageLink();
        }

        /// <summary>
        /// Applies the same dedupe check as RefreshValue, but reports failures in a dialog because
        /// this runs on a user action.
        /// </summary>
        private void HandleTypeSelected(object sender, EventArgs e)
        {
            if (!this.refreshingValue)
            {
                try
                {
                    var selectedCollection = this.SelectedCollection;
                    if (selectedCollection != this.collectionBeingUpdated)
                    {
                        this.collectionBeingUpdated = selectedCollection;
                        ThreadPool.QueueUserWorkItem(LoadCollection, selectedCollection);
                    }
                }
                catch (Exception ex)
                {
                    ShortErrorDialog.ShowDialog(ex, this);
                }
            }

            // Runs even during a refresh so the link state always follows the current selection.
            this.UpdateManageLink();
        }

        private void UpdateManageLink()
        {
            this.uxManage.Enabled = this.SelectedCollection != null;
        }

        /// <summary>
        /// Selection is matched against the lastCollectionName field; if no collection has that
        /// name, nothing is selected.
        /// </summary>
        private void UpdateCollections(string lastCollectionName = null, bool notifyChanged = false)
        {
            this.uxTypes.Items.Clear();

            var container = this.PropertyContainer;
            var contextActivity = this.ContextActivity;
            if (container != null)
            {
                var collections = new List<IAttachedPropertyCollection>(container.Collections);
                foreach (var collection in collections)
                {
                    var collectionDesigner = container.CreateDesigner(collection);
                    var collectionName = collectionDesigner.DisplayName;
                    var displayCollection = new Display<IAttachedPropertyCollection>(collection, collectionName);

                    int index = this.uxTypes.Items.Add(displayCollection);
                    if (string.Equals(this.lastCollectionName, collection.Name))
                    {
                        this.uxTypes.SelectedIndex = index;
                    }
                }
            }
        }

        /// <summary>
        /// On a pool thread each UI change is marshaled through Invoke and made only if collection
        /// is still collectionBeingUpdated. Example: A is picked, then B before A's load finishes;
        /// A's worker finds collection != B and adds nothing, so only B's properties appear.
        /// </summary>
        private void UpdateList(IAttachedPropertyCollection collection = null, bool synchronize = true)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new Action(() => { if (collection == this.collectionBeingUpdated) this.uxProperties.Items.Clear(); }));
            }
            else
            {
                // On the UI thread the list is cleared without the staleness check.
                this.uxProperties.Items.Clear();
            }

            if (collection != null)
            {
                if (synchronize)
                {
                    this.SynchronizeCollection(collection);
                }

                var container = this.PropertyContainer;
                if (container != null)
                {
                    var collectionDesigner = container.CreateDesigner(collection);
                    // Only the current collection may overwrite lastCollectionName, so a stale
                    // load cannot change which collection is restored later.
                    if (!this.InvokeRequired || collection == this.collectionBeingUpdated)
                    {
                        this.lastCollectionName = collection.Name;
                    }

                    foreach (IAttachedProperty property in collection)
                    {
                        var displayProperty = new Display<IAttachedProperty>(property, collectionDesigner.GetPropertyDisplayName(property));
                        if (this.InvokeRequired)
                        {
                            this.Invoke(new Action(() => { if (collection == this.collectionBeingUpdated) this.uxProperties.Items.Add(displayProperty); }));
                        }
                        else
                        {
                            this.uxProperties.Items.Add(displayProperty);
                        }
                    }
                }
            }
        }

        private void SynchronizeCollection(IAttachedPropertyCollection collection)
        {
            var activity = this.ContextActivity;
            if ((collection != null) && (activity != null))
            {
                var owner = activity.RootActivity as IAttachedPropertyContainer;
                if (owner != null)
                {
                    var designer = owner.CreateDesigner(collection);
                    // The options are built around this control and passed, with the root
                    // container, to AttachedPropertyUtils.Synchronize.
                    PropertyDesignerOptions options = new PropertyDesignerOptions(this);
                    AttachedPropertyUtils.Synchronize(collection, owner, options);
                }
            }
        }

        private void HandleManagePropertiesClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.OpenManager();
        }

        private void OpenManager()
        {
            try
            {
                var collection = this.SelectedCollection;
                if (collection != null)
                {
                    // Synchronizing before the dialog opens lets the manager work on an up-to-date
                    // collection.
                    this.SynchronizeCollection(collection);
                }

                // Manage the collection AND the selection
                using (var managerDialog = new GenericManagerDialog(this.ContextActivity))
                {
                    managerDialog.ReadOnly = this.ReadOnly;
                    managerDialog.SelectedCollection = collection;
                    managerDialog.SelectedCollectionEditOnly = false;

                    managerDialog.ShowDialogRtl(this);

                    // The dialog may have changed the collections, so both lists are rebuilt on
                    // the UI thread. The list is not synchronized again because that was already
                    // done before the dialog opened.
                    this.UpdateCollections(this.lastCollectionName, true);
                    this.UpdateList(this.SelectedCollection, false);
                }
            }
            catch (Exception ex)
            {
                // The activity's display name serves as the error title when there is one;
                // otherwise a generic error string is used.
                string windowTitle = this.ContextActivity != null ? this.ContextActivity.DisplayName : CommonWorkflowStrings.Error;
                ShortErrorDialog.ShowDialog(ex, windowTitle, this);
            }
        }

        /// <summary>
        /// Thread-pool callback; state is the collection to show, and null just clears the list.
        /// </summary>
        private void LoadCollection(object state)
        {
            try
            {
                // Sets up the pool thread's culture through BaseProject before any display names
                // are built.
                BaseProject.SetThreadCulture();

                this.UpdateList(state as IAttachedPropertyCollection, true);
            }
            catch (Exception ex)
            {
                // Errors are logged for diagnostics rather than shown, since no dialog can be
                // raised from this worker thread.
                ExceptionHandler.DiagnosticException(ex);
            }
        }

        private void HandlePropertiesMouseDoubleClick(object sender, MouseEventArgs e)
        {
            this.OpenManager();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The drop-down uses DropDownList style, so only existing collections can be chosen;
        /// ValueChanged, the link click and the list double-click are wired to the handlers above.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AttachedPropertiesEditControl));
            this.uxTypes = new ComboBoxEx();
            this.uxManage = new LinkLabel();
            this.uxProperties = new ListBox();
            this.SuspendLayout();
            // 
            // uxTypes
            // 
            resources.ApplyResources(this.uxTypes, "uxTypes");
            this.uxTypes.DropDownStyle = ComboBoxStyle.DropDownList;
            this.uxTypes.FormattingEnabled = true;
            this.uxTypes.InstructionTextColor = SystemColors.GrayText;
            this.uxTypes.IsDataLoaded = false;
            this.uxTypes.Name = "uxTypes";
            this.uxTypes.UserDelayLoadData = null;
            this.uxTypes.ValueChanged += new EventHandler<ComboBoxEx.ValueChangedEventArgs>(this.HandleTypeSelected);
            // 
            // uxManage
            // 
            resources.ApplyResources(this.uxManage, "uxManage");
            this.uxManage.Name = "uxManage";
            this.uxManage.TabStop = true;
            this.uxManage.LinkClicked += new LinkLabelLinkClickedEventHandler(this.HandleManagePropertiesClicked);
            // 
            // uxProperties
            // 
            resources.ApplyResources(this.uxProperties, "uxProperties");
            this.uxProperties.FormattingEnabled = true;
            this.uxProperties.Name = "uxProperties";
            this.uxProperties.MouseDoubleClick += new MouseEventHandler(this.HandlePropertiesMouseDoubleClick);
            // 
            // AttachedPropertiesEditControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.uxProperties);
            this.Controls.Add(this.uxManage);
            this.Controls.Add(this.uxTypes);
            this.Name = "AttachedPropertiesEditControl";
            this.ResumeLayout(false);
        }
    }
}
