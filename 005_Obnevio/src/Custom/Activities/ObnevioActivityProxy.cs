using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Workflow.ComponentModel;
using Obnevio.Custom.Activities.Design;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    /// Abstract class for talking to the Obnevio Server 8.3
    /// </summary>
    [Obnevio.ComponentModel.DesignerVisibleAttribute(false)]
    [SRCategoryAttribute("CategoryObnevio")]
    [ActivityType(typeof(ObnevioActivity83))]
    [Serializable]
    public abstract class ObnevioActivityProxy83 : CustomSingleEntryActivityProxy, Obnevio.Workflow.ComponentModel.IWorkflowProfile, Obnevio.Workflow.ComponentModel.IConnectionProfile, Obnevio.Workflow.ComponentModel.IConnectionProfileId, Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedPropertyActivity<Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowConnectionProfile>
    {
        /// <summary>
        /// Initializes a new instance of the ObnevioActivityProxy83 class
        /// </summary>
        public ObnevioActivityProxy83()
            : base()
        {
        }

        /// <summary>
        /// Throws exceptions that should be retried if false. Silently retries and logs error if true.
        /// </summary>
        [Browsable(false)]
        protected bool TryAgain
        {
            // Always true, so errors are retried and logged instead of being thrown.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// List of ObneVio Repository error codes that the WF should retry instead of throwing the exception.
        /// </summary>
        [Browsable(false)]
        protected List<int> RecoverableErrors
        {
            get
            {
                // A new empty list on every read, so no error code is treated as recoverable and
                // additions made by callers are lost.
                return new List<int>();
            }
        }

        /// <summary>
        /// How long to wait to retry ObneVio Action.
        /// </summary>
        [Browsable(false)]
        protected int RetryWait
        {
            get
            {
                // Value is in seconds.
                return 5;//5 seconds
            }
        }
    }

    /// <summary>
    /// Abstract class for talking to the Obnevio Server 8.2
    /// </summary>
    [Obnevio.ComponentModel.DesignerVisibleAttribute(false)]
    [SRCategoryAttribute("CategoryObnevio")]
    [ActivityType(typeof(ObnevioActivity82))]
    [Serializable]
    public abstract class ObnevioActivityProxy82 : CustomSingleEntryActivityProxy, Obnevio.Workflow.ComponentModel.IWorkflowProfile, Obnevio.Workflow.ComponentModel.IConnectionProfile, Obnevio.Workflow.ComponentModel.IConnectionProfileId, Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedPropertyActivity<Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowConnectionProfile>
    {
        /// <summary>
        /// Initializes a new instance of the ObnevioActivityProxy82 class
        /// </summary>
        public ObnevioActivityProxy82()
            : base()
        {
        }

        /// <summary>
        /// Throws exceptions that should be retried if false. Silently retries and logs error if true.
        /// </summary>
        [Browsable(false)]
        protected bool TryAgain
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// List of ObneVio Repository error codes that the WF should retry instead of throwing the exception.
        /// </summary>
        [Browsable(false)]
        protected List<int> RecoverableErrors
        {
            get
            {
                return new List<int>();
            }
        }

        /// <summary>
        /// How long to wait to retry ObneVio Action.
        /// </summary>
        [Browsable(false)]
        protected int RetryWait
        {
            get
            {
                return 5;//5 seconds
            }
        }
    }

    /// <summary>
    /// Abstract class for talking to the Obnevio Server 8.1
    /// </summary>
    [Obnevio.ComponentModel.DesignerVisibleAttribute(false)]
    [SRCategoryAttribute("CategoryObnevio")]
    [ActivityType(typeof(ObnevioActivity81))]
    [Serializable]
    public abstract class ObnevioActivityProxy81 : CustomSingleEntryActivityProxy, Obnevio.Workflow.ComponentModel.IWorkflowProfile, Obnevio.Workflow.ComponentModel.IConnectionProfile, Obnevio.Workflow.ComponentModel.IConnectionProfileId, Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedPropertyActivity<Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowConnectionProfile>
    {
        /// <summary>
        /// Initializes a new instance of the ObnevioActivityProxy81 class
        /// </summary>
        public ObnevioActivityProxy81()
            : base()
        {
        }

        /// <summary>
        /// Throws exceptions that should be retried if false. Silently retries and logs error if true.
        /// </summary>
        [Browsable(false)]
        protected bool TryAgain
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// List of ObneVio Repository error codes that the WF should retry instead of throwing the exception.
        /// </summary>
        [Browsable(false)]
        protected List<int> RecoverableErrors
        {
            get
            {
                return new List<int>();
            }
        }

        /// <summary>
        /// How long to wait to retry ObneVio Action.
        /// </summary>
        [Browsable(false)]
        protected int RetryWait
        {
            get
            {
                return 5;//5 seconds
            }
        }
    }

    /// <summary>
    /// Abstract class for talking to the Obnevio Server 8.0
    /// </summary>
    [Obnevio.ComponentModel.DesignerVisibleAttribute(false)]
    [SRCategoryAttribute("CategoryObnevio")]
    [ActivityType(typeof(ObnevioActivity80))]
    [Serializable]
    public abstract class ObnevioActivityProxy80 : CustomSingleEntryActivityProxy, Obnevio.Workflow.ComponentModel.IWorkflowProfile, Obnevio.Workflow.ComponentModel.IConnectionProfile, Obnevio.Workflow.ComponentModel.IConnectionProfileId, Obnevio.Workflow.ComponentModel.AttachedProperties.IAttachedPropertyActivity<Obnevio.Workflow.ComponentModel.AttachedProperties.WorkflowConnectionProfile>
    {
        /// <summary>
        /// Initializes a new instance of the ObnevioActivityProxy80 class
        /// </summary>
        public ObnevioActivityProxy80()
            : base()
        {
        }

        /// <summary>
        /// Throws exceptions that should be retried if false. Silently retries and logs error if true.
        /// </summary>
        [Browsable(false)]
        protected bool TryAgain
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// List of ObneVio Repository error codes that the WF should retry instead of throwing the exception.
        /// </summary>
        [Browsable(false)]
        protected List<int> RecoverableErrors
        {
            get
            {
                return new List<int>();
            }
        }

        /// <summary>
        /// How long to wait to retry ObneVio Action.
        /// </summary>
        [Browsable(false)]
        protected int RetryWait
        {
            get
            {
                return 5;//5 seconds
            }
        }
    }
}
