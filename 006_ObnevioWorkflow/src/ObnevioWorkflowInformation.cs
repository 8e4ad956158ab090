namespace Obnevio.Workflow
{
   using System;
   using System.Workflow.ComponentModel;

   /// <summary>
   /// Represents the workflow information of a running workflow instance.
   /// </summary>
   [Serializable]
   public sealed class ObnevioWorkflowInformation
   {
      public const string WorkflowInformationPropertyName = "WorkflowInformation";
      public static DependencyProperty WorkflowInformationProperty;

      static ObnevioWorkflowInformation()
      {
         // This registers the property under the name "WorkflowInformation" so that workflows can
         // attach an instance.
         WorkflowInformationProperty = DependencyProperty.RegisterAttached(WorkflowInformationPropertyName, typeof(ObnevioWorkflowInformation), typeof(ObnevioWorkflowInformation));
      }

      // By default use UTC time, since if the running workflow is serialized,
      // we might lose the time zone information.
      private DateTime startingTime = DateTime.UtcNow;
      /// <summary>
      /// Apart from startingTime, every field keeps its type's default (null, 0, or no parent)
      /// until it is set.
      /// </summary>
      private string ruleName;
      private int workflowId;
      private string displayName;
      private int version;
      private string user;
      /// <summary>
      /// A null value means the workflow has no parent workflow.
      /// </summary>
      private Guid? parentWorkflowId;

      #region Public constructors

      /// <summary>
      /// Initializes a new instance of ObnevioWorkflowInformation.
      /// </summary>
      public ObnevioWorkflowInformation()
      {
      }

      #endregion Public constructors

      #region Public properties

      /// <summary>
      /// Gets or sets the name of the rule.
      /// </summary>
      public string RuleName
      {
         get { return ruleName; }
         set { ruleName = value; }
      }

      /// <summary>
      /// Gets or sets the workflow definition's name.
      /// </summary>
      public string DisplayName
      {
         get { return displayName; }
         set { displayName = value; }
      }

      /// <summary>
      /// Gets or sets the time the workflow was started
      /// </summary>
      public DateTime StartingTimeUTC
      {
         get { return startingTime; }
         // The value is stored as given. Callers should pass UTC, because StartingTime converts it
         // with ToLocalTime, which treats an Unspecified kind as UTC.
         set { startingTime = value; }
      }

      /// <summary>
      /// Gets the time the workflow was started in local time
      /// </summary>
      public DateTime StartingTime
      {
         // This is computed on each read in the current machine's time zone, so results can differ
         // between hosts.
         get { return startingTime.ToLocalTime(); }
      }

      /// <summary>
      /// Gets or sets the workflow ID.
      /// </summary>
      public int WorkflowId
      {
         get { return workflowId; }
         set { workflowId = value; }
      }

      /// <summary>
      /// Gets or sets the workflow version.
      /// </summary>
      public int Version
      {
         get { return version; }
         set { version = value; }
      }

      /// <summary>
      /// Gets or sets the workflow user.
      /// </summary>
      public string User
      {
         get { return user; }
         set { user = value; }
      }

      /// <summary>
      /// Gets or sets the workflow id of the parent.
      /// </summary>
      public Guid? ParentWorkflowId
      {
         get { return parentWorkflowId; }
         set { parentWorkflowId = value; }
      }

      #endregion Public properties
   }
}
