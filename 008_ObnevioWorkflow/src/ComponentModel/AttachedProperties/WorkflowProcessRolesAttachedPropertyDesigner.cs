/*
 * Lets a designer manage the process roles of a workflow, each with a name, a description and
 * three notification options. AddItem and EditItem open a role editor whose results are copied
 * onto a WorkflowProcessRole. After each successful add, edit or delete, the currently selected
 * workflow is marked as modified. An event handler checks new role names against the roles already
 * in the collection and sets the editor's validation message. Roles are compared by name,
 * description and notification options, with no server lookup.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    internal sealed class WorkflowProcessRolesAttachedPropertyDesigner : AttachedPropertyCollectionDesigner<WorkflowProcessRole>
    {
        #region Constants

        public const string RolesCollectionPropertyName = "RolesCollection";
        public const string RoleIdPropertyName = "RoleId";

        #endregion

        public WorkflowProcessRolesAttachedPropertyDesigner()
        {
            // Unlike the server-backed designers, removal is supported here, and ReassignOnRemove
            // is set together with the delete prompt below.
            this.Flags = AttachedPropertyDesignerFlags.SupportsAdd | AttachedPropertyDesignerFlags.SupportsRemove | AttachedPropertyDesignerFlags.SupportsEdit | AttachedPropertyDesignerFlags.SupportsReassign | AttachedPropertyDesignerFlags.ReassignOnRemove;
            this.DeletePrompt = Resources.ProcessRolesAttachedPropertyDeletePrompt;
        }

        #region Override Properties

        public override string PropertyName
        {
            get { return RolesCollectionPropertyName; }
        }

        public override string ActivityPropertyName
        {
            get { return RoleIdPropertyName; }
        }

        public override AttachedPropertyType ActivityPropertyType
        {
            get { return AttachedPropertyType.ProcessRoleRelatedId; }
        }

        /// <summary>
        /// Returning false means roles are kept even when no activity refers to them, and the
        /// override below keeps new activities from getting a default role.
        /// </summary>
        public override bool OnlySaveIfReferenced
        {
            get { return false; }
        }

        protected override bool AddDefaultPropertyToNewActivities
        {
            get { return false; }
        }

        #endregion

        #region Properties

        /// <summary>
        /// This re-types base.Collection so that Add and the duplicate-name loop work on
        /// WorkflowProcessRoleCollection; it throws if the base collection is of another type.
        /// </summary>
        private WorkflowProcessRoleCollection Collection
        {
            get { return (WorkflowProcessRoleCollection)base.Collection; }
        }
        #endregion

        public override IAttachedPropertyCollection CreateCollection()
        {
            return new WorkflowProcessRoleCollection();
        }

        public override bool IsPropertyOffline(IAttachedProperty property)
        {
            // Every role is reported offline whatever is passed in, which fits the absence of any
            // server synchronization in this designer.
            return true;
        }

        public override IEnumerable<IAttachedProperty> AddItem(PropertyDesignerOptions options)
        {
            // The list starts empty and gets an item only on OK, so cancel or an error returns an
            // empty list rather than null.
            List<IAttachedProperty> retval = new List<IAttachedProperty>();

            try//show the dialog
            {
                using (Workflow.UI.RoleEditor editor = new Workflow.UI.RoleEditor())
                {
                    if (options.OwnerWindow == null)
                    {
                        // A null owner is replaced with the main UI form, and this writes into the
                        // caller's options object, so the caller sees the new OwnerWindow
                        // afterwards.
                        options.OwnerWindow = Workflow.UI.DUIManagerBase.Instance.Form;
                    }
                    // The editor raises this event to check the typed name, and the handler sets
                    // or clears NameValidationError.
                    editor.ValidateRoleName += new EventHandler(HandleValidateRoleNameFromRoleEditor);
                    // A message is set before the dialog opens, so the editor starts with an error
                    // until the handler clears it for a valid name.
                    editor.NameValidationError = Workflow.WER.NewInvalidOperationException(686).Message;
                    if (editor.ShowDialogRtl(options.OwnerWindow) == DialogResult.OK)
                    {
                        WorkflowProcessRole p = new WorkflowProcessRole();
                        p.Name = editor.RoleName;
                        p.RoleDescription = editor.RoleDescription;
                        // Each of the three notification options is set on its own from the
                        // matching editor checkbox.
                        p.SetNotificationOptions(RoleNotificationOptions.AtRiskWork, editor.NotifyOfAtRiskWork);
                        p.SetNotificationOptions(RoleNotificationOptions.OverdueWork, editor.NotifyOfWorkThatIsPastDue);
                        p.SetNotificationOptions(RoleNotificationOptions.PendingWork, editor.NotifyOfPendingWork);

                        this.Collection.Add(p);
                        retval.Add(p);
                        TryToSetWorkflowAsModified();
                    }
                }
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, options.OwnerWindow);
            }

            return retval;
        }

        public override bool DeleteProperty(IAttachedProperty selectedProperty, PropertyDesignerOptions options)
        {
            // The workflow is marked modified only when the base delete reports success.
            if (base.DeleteProperty(selectedProperty, options))
            {
                TryToSetWorkflowAsModified();
                return true;
            }
            return false;
        }

        public override bool EditItem(IAttachedProperty property, PropertyDesignerOptions options)
        {
            try
            {
                // A null property throws here, but the exception is caught below, shown to the
                // user, and false is returned.
                if (property == null)
                    throw Workflow.WER.NewArgumentNullException("property");

                using (Workflow.UI.RoleEditor editor = new Workflow.UI.RoleEditor())
                {
                    if (options.OwnerWindow == null)
                    {
                        options.OwnerWindow = Workflow.UI.DUIManagerBase.Instance.Form;
                    }
                    WorkflowProcessRole p = (WorkflowProcessRole)property;
                    editor.RoleName = p.Name;
                    editor.RoleDescription = p.RoleDescription;
                    editor.NotifyOfAtRiskWork = p.HasNotificationOption(RoleNotificationOptions.AtRiskWork);
                    editor.NotifyOfPendingWork = p.HasNotificationOption(RoleNotificationOptions.PendingWork);
                    editor.NotifyOfWorkThatIsPastDue = p.HasNotificationOption(RoleNotificationOptions.OverdueWork);
                    // The name is shown read-only and the name check is not wired on this path, so
                    // an edit changes only the description and notification options.
                    editor.RoleNameIsReadOnly = true;

                    // A read-only request from the caller is passed to the editor as is.
                    editor.ReadOnly = options.ReadOnly;

                    // True is returned only on OK; cancel falls through to false.
                    if (editor.ShowDialogRtl(options.OwnerWindow) == DialogResult.OK)
                    {
                        p.RoleDescription = editor.RoleDescription;
                        p.SetNotificationOptions(RoleNotificationOptions.AtRiskWork, editor.NotifyOfAtRiskWork);
                        p.SetNotificationOptions(RoleNotificationOptions.OverdueWork, editor.NotifyOfWorkThatIsPastDue);
                        p.SetNotificationOptions(RoleNotificationOptions.PendingWork, editor.NotifyOfPendingWork);
                        TryToSetWorkflowAsModified();
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                ShortErrorDialog.ShowDialog(ex, options.OwnerWindow);
            }
            return false;
        }

        /// <summary>
        /// Any exception, or a missing selected control or workflow, leaves nothing marked modified
        /// and does not disturb the add, edit or delete that called it.
        /// </summary>
        public void TryToSetWorkflowAsModified()
        {
            try
            {
                if (Workflow.UI.DUIManagerBase.Instance.SelectedWorkflowUIControl != null && Workflow.UI.DUIManagerBase.Instance.SelectedWorkflowUIControl.Workflow != null)
                {
                    Workflow.UI.DUIManagerBase.Instance.SelectedWorkflowUIControl.Workflow.Modified = true;
                }
            }
            catch { }
        }

        private void HandleValidateRoleNameFromRoleEditor(object sender, EventArgs e)
        {
            Workflow.UI.RoleEditor roleEditor = (Workflow.UI.RoleEditor)sender;
            // A null or empty name gets its own message and stops before the duplicate search.
            if (string.IsNullOrEmpty(roleEditor.RoleName))
            {
                roleEditor.NameValidationError = Workflow.WER.NewInvalidOperationException(686, new object[] { roleEditor.RoleName }).Message;
                return;
            }

            bool roleNameExists = false;
            foreach (WorkflowProcessRole role in this.Collection)
            {
                // Names are compared ignoring case, so "approver" is rejected when "Approver"
                // already exists.
                if (string.Equals(role.Name, roleEditor.RoleName, StringComparison.OrdinalIgnoreCase))
                {
                    roleNameExists = true;
                    break;
                }
            }

            if (roleNameExists)
            {
                roleEditor.NameValidationError = Workflow.WER.NewInvalidOperationException(685, new object[] { roleEditor.RoleName }).Message;
                return;
            }

            // Clearing the message to null marks the name as valid.
            roleEditor.NameValidationError = null;
        }

        protected override bool PropertiesAreEqual(WorkflowProcessRole sourceProperty, WorkflowProcessRole targetProperty)
        {
            // Name and description are compared ordinally with case, and there is no InternalId
            // shortcut. For example, "Approver" and "approver" count as different roles here, even
            // though the add check treats them as duplicates.
            return (string.Equals(sourceProperty.Name, targetProperty.Name) &&
                string.Equals(sourceProperty.RoleDescription, targetProperty.RoleDescription) &&
                sourceProperty.NotificationOptions == targetProperty.NotificationOptions);
        }
    }
}
