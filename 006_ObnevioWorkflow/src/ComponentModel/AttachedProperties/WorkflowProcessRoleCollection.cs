/*
 * Holds a serializable collection of WorkflowProcessRole items built on
 * LinkedPropertyCollectionBase, and registers an attached dependency property under which such a
 * collection is stored. The static constructor registers RolesCollectionProperty once, before any
 * instance is used. The Name, Property and Type overrides then give the base class that same name,
 * the registered property and the ProcessRoles kind, so the three must stay consistent with one
 * another.
 */
namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
    using System;
    using System.ComponentModel;
    using System.Workflow.ComponentModel;

    using Obnevio.ComponentModel;
    using Obnevio.Serialization;

    /// <summary>
    /// Describes a Process Roles and which link
    /// to roles in WfxLib.SecurityAccessIf
    /// </summary>
    [Serializable]
    [Designer(
        "Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowProcessRolesAttachedPropertyDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda",
        "Obnevio.Workflow.ComponentModel.AttachedPropertyCollectionDesigner, Obnevio.Workflow.Designer.Base, Version=8.3.0.0, Culture=neutral, PublicKeyToken=d8428ff9263e6cda")]
    [MemberwiseSerializable]
    public class WorkflowProcessRoleCollection : LinkedPropertyCollectionBase<WorkflowProcessRole>
    {
        /// <summary>
        /// This is also the registration name passed to RegisterAttached, and the Name override
        /// returns this same constant, so the two cannot drift apart.
        /// </summary>
        public const string RolesCollectionPropertyName = "RolesCollection";

        public const string RoleIdPropertyName = "RoleId";

        /// <summary>
        /// Assigned only by the static constructor, and readonly keeps it from being replaced
        /// afterwards.
        /// </summary>
        public static readonly DependencyProperty RolesCollectionProperty;

        /// <summary>
        /// Initializes static members of the <see cref="WorkflowProcessRoleCollection"/> class.
        /// </summary>
        static WorkflowProcessRoleCollection()
        {
            // This type is both the value type and the owner type, and the Metadata option marks
            // it as a Windows Workflow Foundation metadata property rather than per-instance data.
            RolesCollectionProperty = DependencyProperty.RegisterAttached(RolesCollectionPropertyName, typeof(WorkflowProcessRoleCollection),
                typeof(WorkflowProcessRoleCollection), new PropertyMetadata(DependencyPropertyOptions.Metadata));
        }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="WorkflowProcessRoleCollection"/> class.
        /// </summary>
        public WorkflowProcessRoleCollection()
        {
        }

        /// <inheritdoc/>
        public override string Name
        {
            get { return WorkflowProcessRoleCollection.RolesCollectionPropertyName; }
        }

        /// <inheritdoc/>
        public override DependencyProperty Property
        {
            get { return WorkflowProcessRoleCollection.RolesCollectionProperty; }
        }

        /// <inheritdoc />
        public override AttachedPropertyType Type
        {
            get { return AttachedPropertyType.ProcessRoles; }
        }
    }
}
