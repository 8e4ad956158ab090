namespace Obnevio.Workflow
{
  using System;
  using System.Reflection;
  using System.ComponentModel;
  using System.Resources;
  using System.Globalization;

  /// <summary>
  /// A strongly-typed resource class, for looking up localized strings, etc.
  /// </summary>
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
  [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
  [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
  internal class Resources
  {

      private static global::System.Resources.ResourceManager resourceMan;

      private static global::System.Globalization.CultureInfo resourceCulture;

      [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
      internal Resources()
      {
      }

      /// <summary>
      ///   Returns the cached ResourceManager instance used by this class.
      /// </summary>
      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Resources.ResourceManager ResourceManager
      {
          get
          {
              if (object.ReferenceEquals(resourceMan, null))
              {
                  global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Obnevio.Workflow.Resources", typeof(Resources).Assembly);
                  resourceMan = temp;
              }
              return resourceMan;
          }
      }

      /// <summary>
      ///   Overrides the current thread's CurrentUICulture property for all
      ///   resource lookups using this strongly typed resource class.
      /// </summary>
      [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Globalization.CultureInfo Culture
      {
          get
          {
              return resourceCulture;
          }
          set
          {
              resourceCulture = value;
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to id&gt;&lt;/id.
      /// </summary>
      internal static string Annotation_IdToken
      {
          get
          {
              return ResourceManager.GetString("Annotation_IdToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to page_number&gt;&lt;/page_number.
      /// </summary>
      internal static string Annotation_PageNumberToken
      {
          get
          {
              return ResourceManager.GetString("Annotation_PageNumberToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to Count.
      /// </summary>
      [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "Count")]
      internal static string CountToken
      {
          get
          {
              return ResourceManager.GetString("CountToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to DateTime.
      /// </summary>
      internal static string DateTimeToken
      {
          get
          {
              return ResourceManager.GetString("DateTimeToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to Date.
      /// </summary>
      internal static string DateToken
      {
          get
          {
              return ResourceManager.GetString("DateToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to EntryName.
      /// </summary>
      internal static string EntityNameToken
      {
          get
          {
              return ResourceManager.GetString("EntityNameToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to EntryStatus.
      /// </summary>
      internal static string EntityStatusToken
      {
          get
          {
              return ResourceManager.GetString("EntityStatusToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to entryId.
      /// </summary>
      internal static string EntryIdToken
      {
          get
          {
              return ResourceManager.GetString("EntryIdToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to FullPath.
      /// </summary>
      internal static string EntryInformation_FullPathToken
      {
          get
          {
              return ResourceManager.GetString("EntryInformation_FullPathToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to Guid.
      /// </summary>
      internal static string EntryInformation_GuidToken
      {
          get
          {
              return ResourceManager.GetString("EntryInformation_GuidToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to Id.
      /// </summary>
      internal static string EntryInformation_IdToken
      {
          get
          {
              return ResourceManager.GetString("EntryInformation_IdToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to Name.
      /// </summary>
      internal static string EntryInformation_NameToken
      {
          get
          {
              return ResourceManager.GetString("EntryInformation_NameToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to Path.
      /// </summary>
      internal static string EntryInformation_PathToken
      {
          get
          {
              return ResourceManager.GetString("EntryInformation_PathToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to Repository.
      /// </summary>
      internal static string EntryInformation_RepositoryToken
      {
          get
          {
              return ResourceManager.GetString("EntryInformation_RepositoryToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to Server.
      /// </summary>
      internal static string EntryInformation_ServerToken
      {
          get
          {
              return ResourceManager.GetString("EntryInformation_ServerToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to EntryName.
      /// </summary>
      internal static string EntryNameToken
      {
          get
          {
              return ResourceManager.GetString("EntryNameToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to EntryPath.
      /// </summary>
      internal static string EntryPathToken
      {
          get
          {
              return ResourceManager.GetString("EntryPathToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to EntryUserId.
      /// </summary>
      internal static string EntryUserIdToken
      {
          get
          {
              return ResourceManager.GetString("EntryUserIdToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to EntryUser.
      /// </summary>
      internal static string EntryUserToken
      {
          get
          {
              return ResourceManager.GetString("EntryUserToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to extension.
      /// </summary>
      internal static string FileSystemItem_ExtensionToken
      {
          get
          {
              return ResourceManager.GetString("FileSystemItem_ExtensionToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to fileLength.
      /// </summary>
      internal static string FileSystemItem_FileLengthToken
      {
          get
          {
              return ResourceManager.GetString("FileSystemItem_FileLengthToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to filename.
      /// </summary>
      internal static string FileSystemItem_FileNameToken
      {
          get
          {
              return ResourceManager.GetString("FileSystemItem_FileNameToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to fullName.
      /// </summary>
      internal static string FileSystemItem_FullNameToken
      {
          get
          {
              return ResourceManager.GetString("FileSystemItem_FullNameToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to mimeType.
      /// </summary>
      internal static string FileSystemItem_MIMETypeToken
      {
          get
          {
              return ResourceManager.GetString("FileSystemItem_MIMETypeToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to sourceId.
      /// </summary>
      internal static string FileSystemItem_SourceIdToken
      {
          get
          {
              return ResourceManager.GetString("FileSystemItem_SourceIdToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to sourceName.
      /// </summary>
      internal static string FileSystemItem_SourceNameToken
      {
          get
          {
              return ResourceManager.GetString("FileSystemItem_SourceNameToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to sourceParent.
      /// </summary>
      internal static string FileSystemItem_SourceParentToken
      {
          get
          {
              return ResourceManager.GetString("FileSystemItem_SourceParentToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to sourcePath.
      /// </summary>
      internal static string FileSystemItem_SourcePathToken
      {
          get
          {
              return ResourceManager.GetString("FileSystemItem_SourcePathToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to sourceType.
      /// </summary>
      internal static string FileSystemItem_SourceTypeToken
      {
          get
          {
              return ResourceManager.GetString("FileSystemItem_SourceTypeToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to Time.
      /// </summary>
      internal static string TimeToken
      {
          get
          {
              return ResourceManager.GetString("TimeToken", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to hasStartingEntry.
      /// </summary>
      internal static string Token_HasStartingEntry
      {
          get
          {
              return ResourceManager.GetString("Token_HasStartingEntry", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to There were more values than could fit into a token value. Truncating..
      /// </summary>
      internal static string TokenValuesTruncated
      {
          get
          {
              return ResourceManager.GetString("TokenValuesTruncated", resourceCulture);
          }
      }
  }
}
