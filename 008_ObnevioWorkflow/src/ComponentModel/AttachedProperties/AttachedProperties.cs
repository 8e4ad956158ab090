using System;
using System.Workflow.ComponentModel;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Options;
using Microsoft.Win32;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties {
  /// <summary>
  /// Represents a collection for options related to workflow web services.
  /// </summary>
  public sealed class WorkflowWebServiceOptions {
    /// <summary>
    /// The set ignores case, so "Exchange" and "EXCHANGE" count as one entry and both match in
    /// CheckServiceType.
    /// </summary>
    private HashSet<string> serviceTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Initializes a new instance of the <see cref="WorkflowWebServiceOptions"/>.
    /// </summary>
    public WorkflowWebServiceOptions() {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WorkflowWebServiceOptions"/>.
    /// </summary>
    public WorkflowWebServiceOptions(IEnumerable<string> serviceTypes) {
      // A null sequence makes UnionWith throw; repeated names collapse to one entry.
      this.serviceTypes.UnionWith(serviceTypes);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="WorkflowWebServiceOptions"/>.
    /// </summary>
    public WorkflowWebServiceOptions(params string[] serviceTypes) {
      // Called with no arguments, this leaves the set empty, which the ServiceTypes remarks treat
      // as allowing any server.
      this.serviceTypes.UnionWith(serviceTypes);
    }

    /// <summary>
    /// Gets a list of web service type names, such as "Exchange" and "Forms".  
    /// </summary>
    /// <remarks>
    /// Amongst these types, a web service's type must match one in order for it to be considered available (since most of these options provide servers with access).  
    /// That is, if anything is in this list, then only a server whose <see cref="WorkflowExternalServiceBase.TypeName"/> (or <see cref="WorkflowExternalServiceBase.ConfiguredServiceType"/>)
    /// is one of these options will be listed.  
    /// If nothing is in this list, then any server will be considered available.  
    /// </remarks>
    public HashSet<string> ServiceTypes {
      get { return this.serviceTypes; }
    }

    /// <summary>
    /// Returns a new instance of <see cref="WorkflowWebServiceOptions"/> configured for SharePoint.
    /// </summary>
    /// <returns></returns>
    public static WorkflowWebServiceOptions CreateForSharePoint() {
      WorkflowWebServiceOptions options = new WorkflowWebServiceOptions("SharePoint®");
      return options;
    }

    /// <summary>
    /// Returns a new instance of <see cref="WorkflowWebServiceOptions"/> configured for On-Premise Forms and Online Forms.
    /// </summary>
    /// <returns></returns>
    public static WorkflowWebServiceOptions CreateForForms() {
      WorkflowWebServiceOptions options = new WorkflowWebServiceOptions("Obnevio Forms");
      return options;
    }

    /// <summary>
    /// Returns a new instance of <see cref="WorkflowWebServiceOptions"/> configured for Webrequest.
    /// </summary>
    /// <returns></returns>
    public static WorkflowWebServiceOptions CreateForWebRequest() {
      // Web requests accept both custom services and forms servers.
      WorkflowWebServiceOptions options = new WorkflowWebServiceOptions(
        "Custom",
        "Obnevio Forms"
        );
      return options;
    }

    /// <summary>
    /// Returns a new instance of <see cref="WorkflowWebServiceOptions"/> configured for On-Premise E-Mail Server Options and Online E-Mail Server Options.
    /// </summary>
    /// <returns></returns>
    public static WorkflowWebServiceOptions CreateForExchange() {
      // Both spellings are listed so that a server reporting either name matches.
      WorkflowWebServiceOptions options = new WorkflowWebServiceOptions(
        "Exchange®",
        "Exchange"
        );
      return options;
    }

    /// <summary>
    /// Returns whether the given type would be considered available to get activities of this type on a web server.  
    /// </summary>
    /// <param name="type"></param>
    /// <returns>True if the passed type would be considered available to execute activities of this type; false otherwise.</returns>
    public bool CheckServiceType(string type) {
      // An empty set allows any server, as the remarks on ServiceTypes describe; otherwise this
      // tests membership.
      return serviceTypes.Count == 0 || serviceTypes.Contains(type);
    }
  }

  /// <summary>
  /// Represents a designer for a collection of <see cref="X509CertificateReference"/>.  
  /// </summary>
  /// <remarks>
  /// Used by the X509 certificate-based activities.  
  /// </remarks>
  public class X509CertificateReferenceDesigner : AttachedPropertyCollectionDesigner<X509CertificateReference> {
    /// <summary>
    /// Identifier for the activity property by which <see cref="X509CertificateReference"/> objects are represented.  
    /// </summary>
    public const string ActivityPropertyId = "CertificateId";

    /// <summary>
    /// Gets the activity property name.
    /// </summary>
    public override string ActivityPropertyName {
      get {
        return ActivityPropertyId;
      }
    }

    /// <summary>
    /// Gets the activity property type.
    /// </summary>
    public override AttachedPropertyType ActivityPropertyType {
      get {
        return AttachedPropertyType.String;
      }
    }

    /// <summary>
    /// Gets the property name.
    /// </summary>
    public override string PropertyName {
      get {
        return "X509CertificateReferenceCollection";
      }
    }

    /// <summary>
    /// Creates a collection.  
    /// </summary>
    /// <returns></returns>
    public override IAttachedPropertyCollection CreateCollection() {
      return new X509CertificateReferenceCollection();
    }

    /// <summary>
    /// Determines whether the properties are equal to one another.  
    /// </summary>
    /// <param name="sourceProperty"></param>
    /// <param name="targetProperty"></param>
    /// <returns></returns>
    protected override bool PropertiesAreEqual(X509CertificateReference sourceProperty, X509CertificateReference targetProperty) {
      // The && binds tighter than ||, so two references match when thumbprint (case-insensitive)
      // and name (case-sensitive) both agree, or when their InternalId values are equal on their
      // own.
      return string.Equals(sourceProperty.Thumbprint, targetProperty.Thumbprint, StringComparison.OrdinalIgnoreCase) && string.Equals(sourceProperty.Name, targetProperty.Name) || string.Equals(sourceProperty.InternalId, targetProperty.InternalId);
    }

    /// <summary>
    /// Name of the column that represents the subject of the X509 certificate.  
    /// </summary>
    public const string ColumnName_IssuedTo = "IssuedTo";

    /// <summary>
    /// Name of the column that represents the thumbprint of the X509 certificate.  
    /// </summary>
    public const string ColumnName_Thumbprint = "Thumbprint";

    /// <summary>
    /// Gets a list of columns to display for an item.  
    /// </summary>
    /// <remarks>
    /// Adds columns for the subject and thumbprint of X509 certificates.
    /// </remarks>
    /// <param name="options"></param>
    /// <returns></returns>
    protected internal override IEnumerable<ItemColumn> GetItemColumns(PropertyDesignerOptions options) {
      var columns = new List<ItemColumn>(base.GetItemColumns(options));
      // Inserting at index 2 and 3 assumes the base class yields at least two columns; fewer would
      // make Insert throw. The subject column comes before the thumbprint column.
      columns.Insert(2, new ItemColumn(ColumnName_IssuedTo, CommonWorkflowStrings.Subject, 100));
      columns.Insert(3, new ItemColumn(ColumnName_Thumbprint, CommonWorkflowStrings.Thumbprint, 100));
      return columns;
    }

    /// <summary>
    /// Gets text representing a particular column of an item.  
    /// </summary>
    /// <param name="column"></param>
    /// <param name="property"></param>
    /// <param name="options"></param>
    /// <returns></returns>
    protected override string GetItemText(ItemColumn column, X509CertificateReference property, PropertyDesignerOptions options) {
      // Column names are compared with ordinal, case-sensitive string equality against the
      // constants above.
      if (column.Name == ColumnName_IssuedTo) {
        return property.IssuedTo;
      } else if (column.Name == ColumnName_Thumbprint) {
        return property.Thumbprint;
      } else {
        return base.GetItemText(column, property, options);
      }
    }

    /// <summary>
    /// Returns all the certificates.  
    /// </summary>
    /// <param name="connection"></param>
    /// <returns></returns>
    protected override List<X509CertificateReference> GetAllLinkedPropertiesFromServer(WorkflowConnection connection) {
      var certificates = new List<X509CertificateReference>();
      foreach (var item in connection.Settings.Certificates.GetAllItems()) {
        var reference = new X509CertificateReference();
        reference.Id = item.Id;
        reference.Name = item.Name;
        // Reading the certificate options can throw; the error is only logged, so the reference is
        // still listed, with no thumbprint or subject.
        try {
          var options = item.CertificateOptions;
          if (options != null) {
            reference.Thumbprint = options.Thumbprint;
            reference.IssuedTo = options.IssuedTo;
          }
        } catch (Exception ex) {
          Obnevio.ExceptionHandler.DiagnosticException(ex);
        }
        // Every server item is added, including those whose options are null or failed to load.
        certificates.Add(reference);
      }
      return certificates;
    }

    /// <summary>
    /// Synchronizes localItem using the properties in serverItem.  
    /// </summary>
    /// <param name="localItem"></param>
    /// <param name="serverItem"></param>
    protected override void SynchronizeLocalItem(X509CertificateReference localItem, X509CertificateReference serverItem) {
      localItem.IssuedTo = serverItem.IssuedTo;
      localItem.Thumbprint = serverItem.Thumbprint;
      // The subject and thumbprint are copied first; the base class then handles the rest of the
      // synchronization.
      base.SynchronizeLocalItem(localItem, serverItem);
    }

    /// <summary>
    /// Gets a summary of the attached properties managed by this instance.  
    /// </summary>
    /// <returns></returns>
    protected internal override string GetSummaryOfAttachedProperties() {
      // With no referenced certificates, the base summary is returned instead of an empty heading.
      var properties = this.GetReferencedProperties(true);
      if (properties.Count > 0) {
        var summary = new StringBuilder();
        summary.AppendSummaryLine("{0}:", CommonWorkflowStrings.X509Certificates);
        foreach (var property in properties) {
          summary.AppendBulletLine(property.ToString());
        }
        return summary.ToString();
      }
      return base.GetSummaryOfAttachedProperties();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="X509CertificateReferenceDesigner"/> class.  
    /// </summary>
    public X509CertificateReferenceDesigner() {
      // Only synchronization is enabled, which lets local references be refreshed from server
      // certificates.
      this.Flags = AttachedPropertyDesignerFlags.SupportsSynchronize;
    }

  }
}
