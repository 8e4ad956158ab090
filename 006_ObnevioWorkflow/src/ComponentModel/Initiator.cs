namespace Obnevio.Workflow.ComponentModel
{
   using System;
   using Obnevio.Workflow.Activities;
   using System.Xml.Schema;
   using System.Workflow.ComponentModel.Compiler;
   using System.Workflow.ComponentModel;


   /// <summary>
   /// Represents information about the initiator 
   /// </summary>
   [Serializable]
   public sealed class Initiator
   {
      #region Public fields
      /// <summary>
      /// The name for the initiator property on a workflow
      /// </summary>
      public const string InitiatorPropertyName = "Initiator";

      /// <summary>
      /// The dependency property that represents the initiator.
      /// </summary>
      public static DependencyProperty InitiatorProperty;
      #endregion

      #region Private fields

      /// <summary>
      /// None of these fields is initialised, so each one is null until it is set.
      /// </summary>
      private string name;
      private string sid;
      private string email;

      #endregion

      static Initiator()
      {
         // This registers "Initiator" as an attached property owned by this type; the type itself
         // carries no other behaviour.
         InitiatorProperty = DependencyProperty.RegisterAttached(InitiatorPropertyName, typeof(Initiator), typeof(Initiator));
      }

      #region Properties

      /// <summary>
      /// Gets or sets the name/login of the user who configured the workflow </summary>
      public string Name
      {
         get { return name; }
         set { name = value; }
      }


      /// <summary>
      /// Gets or sets the System Identity of the user who configured the workflow </summary>
      public string SID
      {
         // This holds the user's Windows security identifier as text; it is not validated here.
         get { return sid; }
         set { sid = value; }
      }

      /// <summary>
      /// Gets or sets the email of the user who configured the workflow </summary>
      public string Email
      {
         get { return email; }
         set { email = value; }
      }

      #endregion
   }
}
