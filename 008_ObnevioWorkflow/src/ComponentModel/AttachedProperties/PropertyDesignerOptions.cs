using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Obnevio.Connection;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    /// <summary>
    /// Options for the Add/Edit/Delete/Synchronize actions for an <see cref="Obnevio.Workflow.ComponentModel.IAttachedProperty"/>.
    /// </summary>
    public class PropertyDesignerOptions
    {
        public PropertyDesignerOptions()
        {
            // The list is created here so AvailableConnectionProfiles is never null; callers fill
            // it, but the property can't be replaced.
            AvailableConnectionProfiles = new List<ConnectionProfile>();
        }

        public PropertyDesignerOptions(IWin32Window ownerWindow)
            : this()
        {
            this.OwnerWindow = ownerWindow;
        }

        /// <summary>
        /// Obtains or sets the activity associated with the action, if applicable.
        /// </summary>
        public IActivityProxyEx ContextActivity { get; set; }

        /// <summary>
        /// Obtains or sets whether the action is should be shown as read only.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Obtains or sets the who the owner window is for dialogs.
        /// </summary>
        public IWin32Window OwnerWindow { get; set; }

        /// <summary>
        /// Obtains or sets the selected <see cref="ConnectionProfile"/> for the action.
        /// </summary>
        public ConnectionProfile SelectedConnectionProfile { get; set; }

        /// <summary>
        /// Readonly list of all the available <see cref="ConnectionProfile"/>s for the action.
        /// </summary>
        public List<ConnectionProfile> AvailableConnectionProfiles { get; private set; }

        /// <summary>
        /// Obtains or sets additional designer-specific options.
        /// </summary>
        public object DesignerOptions { get; set; }

        /// <summary>
        /// Obtains or sets the selected <see cref="Obnevio.Workflow.ComponentModel.IAttachedProperty"/> of the action.
        /// </summary>
        public object SelectedProperty { get; set; }

        /// <summary>
        /// Obtains or sets the selected <see cref="Obnevio.Workflow.WorkflowConnection"/> of the action.
        /// </summary>
        public WorkflowConnection WorkflowConnection { get; set; }

        /// <summary>
        /// Obtains or sets the desired help topic
        /// </summary>
        public string HelpTopic { get; set; }

        /// <summary>
        /// Contains a suggested <see cref="Obnevio.Workflow.ComponentModel.IAttachedProperty"/>,
        /// useful for prepopulating values in the Add operation
        /// </summary>
        public IAttachedProperty SuggestedProperty { get; set; }

        /// <summary>
        /// Obtains or sets the properties (if any) that one or more activities should be associated to.
        /// </summary>
        public IEnumerable<IAttachedProperty> AddedProperties { get; set; }

        /// <summary>
        /// Obtains or sets whether to synchronize on name only when performing a synchronize.
        /// </summary>
        public bool SynchronizeOnNameOnly { get; set; }

        /// <summary>
        /// Clone PropertyDesignerOptions
        /// </summary>
        internal PropertyDesignerOptions Clone()
        {
            // A shallow copy: the clone shares the same AvailableConnectionProfiles list,
            // connection and owner window as the original.
            return (PropertyDesignerOptions)this.MemberwiseClone();
        }
    }
}
