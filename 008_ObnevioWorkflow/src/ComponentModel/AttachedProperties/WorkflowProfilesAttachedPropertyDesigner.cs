/*
 * Keeps a workflow's collection of connection profiles in step with the activities that point at
 * those profiles through a profile id. When an activity is added, it may fill in a missing id from
 * the collection's default profile, first seeding an empty collection from the locally configured
 * default profile or from a prompt. The profile manager dialog edits the collection; profile
 * removal is vetoed while any activity in the tree still uses the profile, and reassignment
 * rewrites ids across the whole tree. Validation, equality and the summary all resolve each
 * workflow profile to its underlying connection profile through GetProfile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Obnevio.Workflow.UI;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.BusinessProcess;
using Obnevio.Workflow.Activities;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Class responsible for facilitating the <see cref="WorkflowConnectionProfileCollection"/> property on an
    /// <see cref="IAttachedPropertyContainer"/> (i.e. <see cref="IActivityProxy"/> or <see cref="IWorkflowTemplate"/>)
    /// during design-time activities.
    /// </summary>
    internal sealed class WorkflowProfilesAttachedPropertyDesigner : AttachedPropertyCollectionDesigner<WorkflowConnectionProfile>
    {
        #region Constants

        /// <summary>
        /// The name of collection property of all WorkflowProfiles.
        /// </summary>
        public const string ProfileCollectionPropertyName = "ProfileCollection";

        /// <summary>
        /// The name of the activity property used to connect activity to workflow profile.
        /// </summary>
        public const string ProfileIdPropertyName = "ProfileId";

        /// <summary>
        /// Key under which an activity may carry a bool that overrides ShowPromptDialog for that
        /// activity; true means the prompt is suppressed.
        /// </summary>
        public const string DoNotShowPromptDialogProperty = "{F207C146-15D2-4DCB-8A44-A47D34EF847E}";

        /// <summary>
        /// Static, so one answer is shared by every designer instance in the process;
        /// PromptForConnectionProfile sets it from the dialog's "do not show again" choice.
        /// </summary>
        public static bool ShowPromptDialog = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Only the manage capability is declared, so profiles are changed through Manage rather
        /// than through per-item add or edit.
        /// </summary>
        public WorkflowProfilesAttachedPropertyDesigner()
        {
            Flags = AttachedPropertyDesignerFlags.SupportsManage;
        }
        #endregion

        #region Properties

        /// <summary>
        /// The name of the public collection property.
        /// </summary>
        public override string PropertyName
        {
            get { return ProfileCollectionPropertyName; }
        }

        /// <summary>
        /// Activities reference a profile through this property name; ReassignProfiles and
        /// CheckProxyForWorkflowProfile read the same id through the IWorkflowProfile and
        /// IAdditionalConnectionProfile interfaces.
        /// </summary>
        public override string ActivityPropertyName
        {
            get { return ProfileIdPropertyName; }
        }

        /// <summary>
        /// The activity side stores only the profile's id, not a copy of the profile.
        /// </summary>
        public override AttachedPropertyType ActivityPropertyType
        {
            get { return AttachedPropertyType.SynchronizedId; }
        }

        /// <summary>
        /// Both overrides return false, turning off the base designer's gating on whether profiles
        /// are referenced.
        /// </summary>
        public override bool OnlyPublishIfReferenced
        {
            get { return false; }
        }

        public override bool OnlySaveIfReferenced
        {
            get { return false; }
        }

        /// <summary>
        /// Hides the base Collection with a typed view; the cast throws if the base holds a
        /// different collection type.
        /// </summary>
        WorkflowConnectionProfileCollection Collection
        {
            get { return (WorkflowConnectionProfileCollection)base.Collection; }
        }


        #endregion

        #region Methods

        public override void InitializeToContainer(IAttachedPropertyContainer container)
        {
            Obnevio.Connection.ConnectionOptionsProvider options = new Obnevio.Connection.ConnectionOptionsProvider();
            Obnevio.Connection.ConnectionProfile defaultProfile = null;
            using (Obnevio.Connection.ConnectionProfileManager profileManager = new Obnevio.Connection.ConnectionProfileManager())
            {
                if (!string.IsNullOrEmpty(options.DefaultProfileName))
                {
                    foreach (Obnevio.Connection.ConnectionProfile profile in profileManager.SystemProfiles)
                    {
                        if (profile.ProfileName == options.DefaultProfileName)
                        {
                            defaultProfile = profile;
                            break;
                        }
                    }
                    if (defaultProfile == null)
                    {
                        foreach (Obnevio.Connection.ConnectionProfile profile in profileManager.UserProfiles)
                        {
                            if (profile.ProfileName == options.DefaultProfileName)
                            {
                                defaultProfile = profile;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Nothing is assigned while the container reports it is loading, so ids read from a saved
        /// workflow are left as they are.
        /// </summary>
        public override void OnActivityAdded(IWorkflow workflow, IActivityProxyEx activity)
        {  
            ILoading loading = Container as ILoading;
            if (loading == null || !loading.IsLoading)
            {
                // Acts as a three-state marker: null when the activity has no main profile slot or
                // already had an id, Guid.Empty when a default was needed but none was found,
                // otherwise the id just assigned.
                Guid? currentProfileId = null;
                if (activity is IWorkflowProfile && ((IWorkflowProfile)activity).ProfileId == Guid.Empty)
                {
                    WorkflowConnectionProfile profile = GetDefaultProfile(workflow, activity);
                    if (profile != null)
                    {
                        ((IWorkflowProfile)activity).ProfileId = profile.ProfileId;
                        currentProfileId = profile.ProfileId;
                    }
                    else
                    {
                        // If a default profile cannot be found, and the current profile is still empty, mark the current profile
                        // as not-found so that auto-assigning of the profile-id of additional connection profiles does not occur.
                        currentProfileId = Guid.Empty;
                    }
                }

                // The additional profile is filled only when the main lookup did not fail. For
                // example, an activity that implements both interfaces with empty ids and no
                // default available gets currentProfileId = Guid.Empty and the second block is
                // skipped; if the activity only implements IAdditionalConnectionProfile,
                // currentProfileId stays null, which differs from Guid.Empty, so the lookup runs.
                if (activity is IAdditionalConnectionProfile && ((IAdditionalConnectionProfile)activity).ProfileId == Guid.Empty)
                {
                    if (currentProfileId != Guid.Empty)
                    {
                        WorkflowConnectionProfile profile = GetDefaultProfile(workflow, activity);
                        if (profile != null)
                        {
                            ((IAdditionalConnectionProfile)activity).ProfileId = profile.ProfileId;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one message per profile whose GetProfile(null, null) resolves to null, on top of
        /// the base messages.
        /// </summary>
        public override IEnumerable<string> Validate()
        {
            List<string> results = new List<string>(base.Validate());
            WorkflowConnectionProfileCollection collection = Collection;

            if (collection != null)
            {
                foreach (WorkflowConnectionProfile profile in collection)
                {
                    Obnevio.Connection.ConnectionProfile connectionProfile = profile.GetProfile(null, null);
                    if (connectionProfile == null)
                    {
                        // An empty profile name is replaced by the WorkflowErrors.Null text so the
                        // formatted message still names something.
                        string profileName = string.IsNullOrEmpty(profile.ProfileName) ? Obnevio.Workflow.WorkflowErrors.Null : profile.ProfileName;
                        string invalidMessage = String.Format(Resources.Validation_InvalidConnectionProfile, profileName);
                        results.Add(invalidMessage);
                    }
                }
            }
            return results;
        }

        /// <summary>
        /// Create the <see cref="WorkflowConnectionProfileCollection"/>.
        /// </summary>
        /// <returns></returns>
        public override IAttachedPropertyCollection CreateCollection()
        {
            return new WorkflowConnectionProfileCollection();
        }

        /// <summary>
        /// Checks whether a property is offline.
        /// </summary>
        /// <param name="property">The property to check.</param>
        /// <returns>true if the property is offline.</returns>
        public override bool IsPropertyOffline(IAttachedProperty property)
        {
            // Every profile is reported as offline, whatever property is passed.
            return true;
        }

        /// <summary>
        /// Manage the available <see cref="WorkflowConnectionProfile"/> values.
        /// </summary>
        /// <param name="options">A <see cref="PropertyDesignerOptions"/> containing information about the request.</param>
        /// <returns>true if management succeeded, otherwise false.</returns>
        public override bool Manage(PropertyDesignerOptions options = null)
        {
            // A null options argument is replaced with default options so the owner window and
            // selected property can be read without null checks.
            if (options == null)
                options = new PropertyDesignerOptions();

            try
            {
                using (UI.WorkflowProfileManager manager = new UI.WorkflowProfileManager())
                {
                    manager.ReadOnly = ReadOnly;
                    // Removal is cancelled when the profile id is still used anywhere under the
                    // container; the wait cursor is restored in finally even if the tree walk
                    // throws.
                    manager.RemovingProfile += delegate(object sender, UI.WorkflowProfileManager.RemovingProfileEventArgs e)
                    {
                        WorkflowConnectionProfile profile = e.Value;
                        manager.Cursor = Cursors.WaitCursor;
                        try
                        {
                            bool cancel = CheckProxyForWorkflowProfile(Container as IActivityProxyEx, profile.ProfileId);
                            e.Cancel = cancel;
                        }
                        finally
                        {
                            manager.Cursor = Cursors.Default;
                        }
                    };

                    // Reassignment rewrites the old id to the new one on every activity under the
                    // container, not only on the selected one.
                    manager.ProfileReassigned += delegate(object sender, UI.WorkflowProfileManager.ProfileReassignedEventArgs e)
                    {
                        manager.Cursor = Cursors.WaitCursor;
                        try
                        {
                            ReassignProfiles(Container as IActivityProxyEx, e.OldProfile, e.NewProfile);
                        }
                        finally
                        {
                            manager.Cursor = Cursors.Default;
                        }
                    };
                    if (options.SelectedProperty is WorkflowConnectionProfile)
                        manager.SelectedStartupProfileId = ((WorkflowConnectionProfile)options.SelectedProperty).ProfileId;
                    // The container receives manager.Collection only when the dialog returns OK;
                    // on any other result Manage returns false and does not call
                    // SetPropertyCollection.
                    manager.Collection = Collection;
                    if (manager.ShowDialogRtl(options.OwnerWindow) == DialogResult.OK)
                    {
                        Container.SetPropertyCollection(manager.Collection);
                        if (options != null)
                            options.SelectedProperty = manager.SelectedProfile;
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
        /// Gets whether the given properties should be considered equal.
        /// </summary>
        /// <param name="sourceProperty">The property from the source.</param>
        /// <param name="targetProperty">The property from the target.</param>
        /// <returns>True if they should be considered equal; otherwise false.</returns>
        protected override bool PropertiesAreEqual(WorkflowConnectionProfile sourceProperty, WorkflowConnectionProfile targetProperty)
        {
            // Two nulls are equal and a single null is unequal, so the GetProfile calls below only
            // run when both sides are set.
            if (sourceProperty == null && targetProperty == null)
                return true;
            if (sourceProperty == null || targetProperty == null)
                return false;

            Obnevio.Connection.ConnectionProfile source = sourceProperty.GetProfile();
            Obnevio.Connection.ConnectionProfile target = targetProperty.GetProfile();
            // Profile names are not compared. Two workflow profiles named A and B that both
            // resolve to the same Server, Repository and User count as equal.
            return (source.Server == target.Server &&
                    source.Repository == target.Repository &&
                    source.User == target.User);
        }

        /// <summary>
        /// Returns a summary of the properties for this instance (which may be empty).
        /// </summary>
        /// <returns>String summarizing property values.</returns>
        protected internal override string GetSummaryOfAttachedProperties()
        {
            // The header is followed by one line per profile with its name, server, repository and
            // user; an empty collection falls back to the base summary.
            WorkflowConnectionProfileCollection collection = Collection;
            if (collection.Count > 0)
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(Resources.ConnectionProfileCollection_Summary);
                foreach (WorkflowConnectionProfile item in collection)
                {
                    Obnevio.Connection.ConnectionProfile profile = item.GetProfile();
                    stringBuilder.AppendLine();
                    stringBuilder.AppendFormat(Resources.ConnectionProfile_Summary,
                        item.ProfileName, profile.Server, profile.Repository, profile.User);
                }
                return stringBuilder.ToString();
            }
            return base.GetSummaryOfAttachedProperties();
        }

        /// <summary>
        /// Seeding happens only when the collection exists and is empty; a non-empty collection is
        /// used as it is, and its DefaultProfile is returned.
        /// </summary>
        WorkflowConnectionProfile GetDefaultProfile(IWorkflow workflow, IActivityProxyEx activity)
        {
            WorkflowConnectionProfileCollection currentCollection = Collection;
            if (currentCollection != null && currentCollection.Count == 0)
            {
                WorkflowConnectionProfile defaultWorkflowProfile = CreateDefaultProfile();
                Obnevio.Connection.ConnectionProfile defaultProfile = null;
                if (defaultWorkflowProfile != null)
                    defaultProfile = defaultWorkflowProfile.GetProfile();

                // A configured default that cannot be resolved leads to a prompt; a profile chosen
                // there is stored locally so later calls find it through CreateDefaultProfile.
                if (defaultProfile == null)
                {
                    defaultWorkflowProfile = PromptForConnectionProfile(workflow, activity);
                    defaultProfile = defaultWorkflowProfile != null ? defaultWorkflowProfile.GetProfile() : null;
                    if (defaultProfile != null)
                        SetDefaultProfile(defaultProfile);
                }

                // Both the workflow profile and its resolved connection profile must exist before
                // the container's collection is replaced with a new one holding just that profile.
                if (defaultWorkflowProfile != null && defaultProfile != null)
                {
                    WorkflowConnectionProfileCollection newCollection = new WorkflowConnectionProfileCollection();
                    newCollection.Add(defaultWorkflowProfile);
                    Container.SetPropertyCollection(newCollection);

                    currentCollection = newCollection;
                }
                // Validation errors for the profile collection are refreshed whether or not a
                // profile was found, so the root activity's errors reflect the new or still empty
                // collection.
                workflow.RootActivity.RefreshPropertyValidationErrors(ProfileCollectionPropertyName);
            }

            if (currentCollection != null && currentCollection.Count > 0)
                return currentCollection.DefaultProfile;

            return null;
        }

        /// <summary>
        /// The profile is added and saved as a user profile before its name is saved as the
        /// default, so a later lookup by that name can find it.
        /// </summary>
        private void SetDefaultProfile(Obnevio.Connection.ConnectionProfile profile)
        {
            using (Obnevio.Connection.ConnectionProfileManager profileManager = new Obnevio.Connection.ConnectionProfileManager())
            {
                profileManager.AddUserProfile(profile);
                profileManager.Save();
            }

            Obnevio.Connection.ConnectionOptionsProvider options = new Obnevio.Connection.ConnectionOptionsProvider();
            options.DefaultProfileName = profile.ProfileName;
            options.Save();
        }

        /// <summary>
        /// Returns null when no default name is configured or no profile matches it. System
        /// profiles are searched before user profiles, and the first exact, case-sensitive name
        /// match wins.
        /// </summary>
        private WorkflowConnectionProfile CreateDefaultProfile()
        {
            Obnevio.Connection.ConnectionOptionsProvider options = new Obnevio.Connection.ConnectionOptionsProvider();
            if (!string.IsNullOrEmpty(options.DefaultProfileName))
            {
                using (Obnevio.Connection.ConnectionProfileManager profileManager = new Obnevio.Connection.ConnectionProfileManager())
                {
                    foreach (Obnevio.Connection.ConnectionProfile profile in profileManager.SystemProfiles)
                    {
                        if (profile.ProfileName == options.DefaultProfileName)
                        {
                            WorkflowConnectionProfile workflowProfile = new WorkflowConnectionProfile();
                            workflowProfile.SetProfile(profile);
                            return workflowProfile;
                        }
                    }
                    foreach (Obnevio.Connection.ConnectionProfile profile in profileManager.UserProfiles)
                    {
                        if (profile.ProfileName == options.DefaultProfileName)
                        {
                            WorkflowConnectionProfile workflowProfile = new WorkflowConnectionProfile();
                            workflowProfile.SetProfile(profile);
                            return workflowProfile;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Walks the activity tree depth first; both the main and the additional profile ids are
        /// rewritten wherever they equal the old id.
        /// </summary>
        private void ReassignProfiles(IActivityProxyEx proxy, Guid oldProfileId, Guid newProfileId)
        {
            IWorkflowProfile profile = proxy as IWorkflowProfile;
            if (profile != null && profile.ProfileId == oldProfileId)
            {
                profile.ProfileId = newProfileId;
            }

            IAdditionalConnectionProfile additionalProfile = proxy as IAdditionalConnectionProfile;
            if (additionalProfile != null && additionalProfile.ProfileId == oldProfileId)
            {
                ((IAdditionalConnectionProfile)proxy).ProfileId = newProfileId;
            }

            ICompositeActivityProxyEx composite = proxy as ICompositeActivityProxyEx;
            if (composite != null)
            {
                foreach (IActivityProxyEx childProxy in composite.Children)
                    ReassignProfiles(childProxy, oldProfileId, newProfileId);
            }
        }

        /// <summary>
        /// Returns true at the first activity found using the id, searching depth first through
        /// composite children.
        /// </summary>
        private bool CheckProxyForWorkflowProfile(IActivityProxyEx proxy, Guid guid)
        {
            IWorkflowProfile profile = proxy as IWorkflowProfile;
            if (profile != null && profile.ProfileId == guid)
            {
                // If this is not the root activity, immediately return true that it is in use
                if (proxy != proxy.RootActivity)
                    return true;

                // If this is the root activity, check if it is enabled for
                // business process, in which case return true. Otherwise, fall through to
                // continue checking for activities that reference the specified workflow
                // profile id.
                ISupportBusinessProcessOptions options = proxy as ISupportBusinessProcessOptions;
                // The root's own use counts only when its business process options report
                // IsEnabledForLFS; otherwise the search goes on to its additional profile and its
                // children.
                if (options != null && options.Options != null && options.Options.IsEnabledForLFS)
                    return true;
            }

            IAdditionalConnectionProfile additionalProfile = proxy as IAdditionalConnectionProfile;
            if (additionalProfile != null && additionalProfile.ProfileId == guid)
            {
                return true;
            }

            ICompositeActivityProxyEx composite = proxy as ICompositeActivityProxyEx;
            if (composite != null)
            {
                foreach (IActivityProxyEx childProxy in composite.Children)
                {
                    if (CheckProxyForWorkflowProfile(childProxy, guid))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Form.ActiveForm is captured before the dialog opens and used as its owner.
        /// </summary>
        private WorkflowConnectionProfile PromptForConnectionProfile(IWorkflow workflow, IActivityProxyEx activity)
        {
            IWorkflowUIControl activeEditor = DUIManagerBase.Instance.SelectedWorkflowUIControl;
            Form activeForm = Form.ActiveForm;
            bool currentShowDialog = ShowPromptDialog;

            // A bool stored on the activity under DoNotShowPromptDialogProperty takes precedence
            // over the shared flag; values of any other type are ignored.
            object overrideShowDialog = activity.GetProperty(DoNotShowPromptDialogProperty);
            if (overrideShowDialog != null && overrideShowDialog is bool)
            {
                currentShowDialog = !((bool)overrideShowDialog);
            }

            if (currentShowDialog)
            {
                using (RequestConnectionProfileForm dlg = new RequestConnectionProfileForm())
                {
                    DialogResult result = dlg.ShowDialogRtl(activeForm);
                    ShowPromptDialog = !dlg.DoNotShowAgain;

                    if (result == DialogResult.OK)
                    {
                        WorkflowConnectionProfile workflowProfile = dlg.WorkflowProfile;
                        Obnevio.Connection.ConnectionProfile connectionProfile = workflowProfile.GetProfile();
                        // The returned profile's name is set to its repository name and written
                        // back with SetProfile, so a profile chosen here is named after its
                        // repository.
                        connectionProfile.ProfileName = connectionProfile.Repository;
                        workflowProfile.SetProfile(connectionProfile);
                        return workflowProfile;
                    }
                }
            }
            // Null is returned when the prompt is suppressed or the dialog does not return OK.
            return null;
        }
        #endregion
    }
}
