namespace Obnevio.Workflow.ComponentModel
{
   using Obnevio.Workflow;
   using Obnevio.Workflow.Activities;
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.IO;
   using System.Xml;
   using System.Xml.Schema;
   using Obnevio.ComponentModel;
   using System.Workflow.ComponentModel.Compiler;
   using System.Workflow.ComponentModel;

   /// <summary>
   /// This class represents the entry information and its associated metadata.
   /// </summary>
   [Obnevio.ComponentModel.MemberwiseSerializable]
   [Obnevio.ComponentModel.PrimitiveSerializable]
   [TypeConverter(typeof(Obnevio.Workflow.ComponentModel.EntryInformationTypeConverter))]
   [Serializable]
   public class EntryInformation82 : ICloneable, IComparable, IComparable<EntryInformation82>
   {
      #region Public public static fields

      /// <summary>
      /// The xml attribute for the entry information object
      /// </summary>
      public const string XmlElementName = "EntryInformation";

      /// <summary>
      /// The format used to name the indexed entry dependency properties.
      /// </summary>
      public const string PropertyNameFormat = "Entry{0}";

      /// <summary>
      /// The dependency property that represents the entry.
      /// </summary>
      public static DependencyProperty EntryInformationProperty;

      /// <summary>
      /// The dependency property that represents the target entry.
      /// </summary>
      public static DependencyProperty TargetEntryProperty;

      /// <summary>
      /// The dependency property that represents the 0th entry.
      /// </summary>
      public static DependencyProperty Entry0Property;

      /// <summary>
      /// The dependency property that represents the 1st entry.
      /// </summary>
      public static DependencyProperty Entry1Property;

      /// <summary>
      /// The dependency property that represents the 2nd entry.
      /// </summary>
      public static DependencyProperty Entry2Property;

      /// <summary>
      /// The dependency property that represents the 3rd entry.
      /// </summary>
      public static DependencyProperty Entry3Property;

      /// <summary>
      /// The dependency property that represents the 4th entry.
      /// </summary>
      public static DependencyProperty Entry4Property;

      /// <summary>
      /// The dependency property that represents the 5th entry.
      /// </summary>
      public static DependencyProperty Entry5Property;

      /// <summary>
      /// The dependency property that represents the 6th entry.
      /// </summary>
      public static DependencyProperty Entry6Property;

      /// <summary>
      /// The dependency property that represents the 7th entry.
      /// </summary>
      public static DependencyProperty Entry7Property;

      /// <summary>
      /// The name for the EntryInformation property on a workflow
      /// </summary>
      public const string EntryInformationPropertyName = "EntryInformation";

      /// <summary>
      /// The name for the TargetEntry property on a workflow
      /// </summary>
      public const string TargetEntryPropertyName = "TargetEntry";

      /// <summary>
      /// The id used to indicate that an id wasn't specified
      /// </summary>
      public const int IdNotSpecified = -1;

      #endregion Public public static fields

      #region Private fields

      /// <summary>
      /// The field starts at IdNotSpecified (-1) so an entry built by any path reports "no id"
      /// until one is set.
      /// </summary>
      private int id = IdNotSpecified;
      private string fullpath = string.Empty;
      /// <summary>
      /// Guid.Empty means no unique id is known; WriteXml still writes it, and ReadXml keeps it
      /// when the element is absent.
      /// </summary>
      private Guid entryGuid;
      private String repository = string.Empty;
      private String server = String.Empty;

      #endregion Private fields

      #region Public constructors

      /// <summary>
      /// Registration order matters: index starts at 0 and is post-incremented, so the eight calls
      /// register "Entry0" through "Entry7". GetEntryProperty looks these up by the same names, so
      /// renaming the format or reordering breaks that lookup.
      /// </summary>
      static EntryInformation82()
      {
         int index = 0;
         // EntryInformation and TargetEntry are typed as EntryInformation82, while the indexed
         // Entry0-7 properties below are typed as object and can hold any value.
         EntryInformationProperty = DependencyProperty.RegisterAttached(EntryInformationPropertyName, typeof(EntryInformation82), typeof(EntryInformation82), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
         TargetEntryProperty = DependencyProperty.RegisterAttached(TargetEntryPropertyName, typeof(EntryInformation82), typeof(EntryInformation82), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
         // Each call formats the current index, then advances it, so this line produces "Entry0"
         // and leaves index at 1.
         Entry0Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(object), typeof(EntryInformation82), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
         Entry1Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(object), typeof(EntryInformation82), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
         Entry2Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(object), typeof(EntryInformation82), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
         Entry3Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(object), typeof(EntryInformation82), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
         Entry4Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(object), typeof(EntryInformation82), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
         Entry5Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(object), typeof(EntryInformation82), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
         Entry6Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(object), typeof(EntryInformation82), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
         Entry7Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(object), typeof(EntryInformation82), new PropertyMetadata(new ValidationOptionAttribute(ValidationOption.None)));
      }

      /// <summary>
      /// Represents an entry without an id or path.
      /// </summary>
      public EntryInformation82()
      {
         // These repeat the field initialisers so the default constructor states the empty-entry
         // invariant explicitly: id -1, empty strings, Guid.Empty.
         this.id = IdNotSpecified;
         this.fullpath = string.Empty;
         this.repository = string.Empty;
         this.server = string.Empty;
         this.entryGuid = Guid.Empty;
      }

      /// <summary>
      /// Represents an entry with the given id.
      /// </summary>
      /// <param name="entryId">The entry id.</param>
      /// <param name="repository">The name of the repository.</param>
      /// <param name="server">The name of the server.</param>
      public EntryInformation82(int entryId, String repository, String server)
      {
         // Repository and server are stored as given, so a null here stays null. Only the default
         // constructor guarantees empty strings.
         this.id = entryId;
         this.repository = repository;
         this.server = server;
         fullpath = string.Empty;
         entryGuid = Guid.Empty;
      }

      /// <summary>
      /// Represents an entry with the full path
      /// </summary>
      /// <param name="fullpath">The full path.</param>
      /// <param name="repository">The name of the repository.</param>
      /// <param name="server">The name of the server.</param>
      public EntryInformation82(string fullpath, String repository, String server)
      {
         this.fullpath = fullpath;
         this.repository = repository;
         this.server = server;
         this.id = IdNotSpecified;
         this.entryGuid = Guid.Empty;
      }

      /// <summary>
      /// Represents an entry with the full path and an entry id
      /// </summary>
      /// <param name="fullpath">The full path.</param>
      /// <param name="id">The id.</param>
      /// <param name="repository">The name of the repository.</param>
      /// <param name="server">The name of the server.</param>
      public EntryInformation82(string fullpath, int id, String repository, String server)
      {
         this.fullpath = fullpath;
         this.id = id;
         this.repository = repository;
         this.server = server;
         this.entryGuid = Guid.Empty;
      }

      /// <summary>
      /// Represents an entry with the full path and an entry id
      /// </summary>
      /// <param name="fullpath">The full path.</param>
      /// <param name="id">The id.</param>
      /// <param name="repository">The name of the repository.</param>
      /// <param name="server">The name of the server.</param>
      /// <param name="entryGuid">The unique identifier of the entry</param>
      public EntryInformation82(string fullpath, int id, String repository, String server, Guid entryGuid)
      {
         this.fullpath = fullpath;
         this.id = id;
         this.repository = repository;
         this.server = server;
         this.entryGuid = entryGuid;
      }

      #endregion Public constructors

      #region Properties

      /// <summary>
      /// Gets the name of the xml element for the entry information
      /// </summary>
      public static string EntryInformationElement
      {
         get { return XmlElementName; }
      }

      /// <summary>
      /// The name of the entry.
      /// </summary>
      [SRPropertyToken("EntryInformation_NameToken", MetaTypes = TokenMetaTypes.String | TokenMetaTypes.Name | TokenMetaTypes.Entry)]
      public string Name
      {
         get
         {
            // Derived on every call from fullpath, so it never goes stale after FullPath is set.
            // Example: "\A\B\doc" gives "doc".
            return GetName(fullpath);
         }
      }

      /// <summary>
      /// The entry id.  -1 if not known.
      /// </summary>
      [SRPropertyToken("EntryInformation_IdToken", MetaTypes = TokenMetaTypes.Integer | TokenMetaTypes.Id | TokenMetaTypes.Entry)]
      public int Id
      {
         get { return id; }
         set { id = value; }
      }

      /// <summary>
      /// The path of the entry, excluding the name.
      /// </summary>
      [SRPropertyToken("EntryInformation_PathToken", MetaTypes = TokenMetaTypes.String | TokenMetaTypes.FolderPath | TokenMetaTypes.Entry)]
      public string Path
      {
         get
         {
            // Example: "\A\B\doc" gives "\A\B"; "\doc" gives "\". A path with no backslash gives
            // an empty string.
            return GetPath(fullpath);
         }
      }

      /// <summary>
      /// The full path of the entry.
      /// </summary>
      [SRPropertyToken("EntryInformation_FullPathToken", MetaTypes = TokenMetaTypes.String | TokenMetaTypes.FolderPath | TokenMetaTypes.Entry)]
      public string FullPath
      {
         get { return fullpath; }
         set { fullpath = value; }
      }

      /// <summary>
      /// The name of the repository this entry belongs to.
      /// </summary>
      [SRPropertyToken("EntryInformation_RepositoryToken", MetaTypes = TokenMetaTypes.String | TokenMetaTypes.Entry | TokenMetaTypes.Advanced)]
      public string Repository
      {
         get { return repository; }
         set { repository = value; }
      }

      /// <summary>
      /// The name of the server this entry belongs to.
      /// </summary>
      [SRPropertyToken("EntryInformation_ServerToken", MetaTypes = TokenMetaTypes.String | TokenMetaTypes.Uri | TokenMetaTypes.Entry | TokenMetaTypes.Advanced)]
      public string Server
      {
         get { return server; }
         set { server = value; }
      }

      /// <summary>
      /// The unique identifier of the entry
      /// </summary>
      [SRPropertyToken("EntryInformation_GuidToken", MetaTypes = TokenMetaTypes.Guid | TokenMetaTypes.Id | TokenMetaTypes.Entry)]
      public Guid Guid
      {
         get { return entryGuid; }
         set { entryGuid = value; }
      }
      #endregion Properties

      #region Public static methods

      /// <summary>
      /// Gets the indexed entry dependency property. Useful for using in a collection to bind to indexed entries.
      /// </summary>
      /// <param name="index">Index between 0 and 7.</param>
      /// <returns>The indexed entry dependency property.</returns>
      public static DependencyProperty GetEntryProperty(int index)
      {
         // Only indices 0 to 7 have registered properties, which matches the eight static
         // registrations.
         if (index < 0 || index >= 8)
         {
            throw WER.NewArgumentOutOfRangeException("index", index);
         }
         // The name is resolved through GetEntryPropertyName, so the lookup depends on the static
         // constructor having registered the same "Entry{n}" names.
         return DependencyProperty.FromName(EntryInformation82.GetEntryPropertyName(index), typeof(EntryInformation82));
      }

      /// <summary>
      /// Gets the indexed entry property name.
      /// </summary>
      /// <param name="index">Index between 0 and 7.</param>
      /// <returns>The indexed entry dependency property.</returns>
      public static string GetEntryPropertyName(int index)
      {
         if (index < 0 || index >= 8)
         {
            throw WER.NewArgumentOutOfRangeException("index", index);
         }
         return string.Format(PropertyNameFormat, index);
      }

      /// <summary>
      /// Determines if a given property name is an entry property
      /// </summary>
      /// <param name="property">the property to check</param>
      /// <returns>True if a dependency property with that name is registered on this type.</returns>
      public static bool IsEntryProperty(string property)
      {
         // This is true for any property registered on this type, including "EntryInformation" and
         // "TargetEntry", not only the indexed Entry0-7.
         return DependencyProperty.FromName(property, typeof(EntryInformation82)) != null;
      }

      #endregion Public static methods

      /// <summary>
      /// Returns the full path of this entry.
      /// </summary>
      /// <returns>The full path of the entry.</returns>
      public override string ToString()
      {
         return FullPath;
      }

      #region IComparable<EntryInformation82> Members
      /// <summary>
      /// Uses the full path and id as a comparison to another entryobject
      /// </summary>
      /// <param name="other"></param>
      /// <returns></returns>
      public virtual int CompareTo(EntryInformation82 other)
      {
         // A null other returns EntryIsNull (1), so this instance sorts after null.
         if (other == null)
         {
            return EntryIsNull;
         }

         // The result is a category code, not a total ordering, and repository and server are
         // never compared. The id decides first; the path then distinguishes the two differing-id
         // cases.
         if (this.id != other.id)
         {
            // Null and empty paths count as the same here. Example: ids 5 and 7, both with path ""
            // or null, gives PathSameIdDiffer (-1).
            if (this.fullpath == other.fullpath
                || (String.IsNullOrEmpty(this.fullpath) && String.IsNullOrEmpty(other.fullpath)))
            {
                return PathSameIdDiffer;
            }
            return IdDiffer;
         }
         else if (this.fullpath != other.fullpath)
         {
            // With equal ids, a null path and an empty path differ under != but are treated as
            // Identical.
            if (String.IsNullOrEmpty(this.fullpath) && String.IsNullOrEmpty(other.fullpath))
            {
               return Identical;
            }
            return PathDiffer;
         }
         return Identical;
      }

      /// <summary>
      /// Uses the full path and id as a comparison to another entryobject
      /// </summary>
      /// <param name="obj"></param>
      /// <returns></returns>
      public virtual int CompareTo(object obj)
      {
         // Any non-EntryInformation82 object becomes null through the as cast and returns
         // EntryIsNull (1).
         return CompareTo(obj as EntryInformation82);
      }
      #endregion

      /// <summary>
      /// Returns a copy of this value.
      /// </summary>
      /// <returns>A copy of this value.</returns>
      public virtual EntryInformation82 Clone()
      {
         // This is a shallow copy. Strings and the Guid are immutable, so a memberwise copy fully
         // separates the base fields.
         return (EntryInformation82)MemberwiseClone();
      }

      /// <summary>
      /// Returns a copy of this value as a object.
      /// </summary>
      /// <returns>A copy of this value.</returns>
      object ICloneable.Clone()
      {
         return Clone();
      }

      /// <summary>
      /// Not supported.
      /// </summary>
      /// <returns>Always throws.</returns>
      public XmlSchema GetSchema()
      {
         throw WER.NewNotImplementedException();
      }

      /// <summary>
      /// Populates this instance with the XML.
      /// </summary>
      /// <param name="reader">The XmlReader that contains the xml document to deserialize.</param>
      public void ReadXml(XmlReader reader)
      {
         // If the reader is not positioned on the EntryInformation element, nothing is read and
         // the reader is not advanced.
         if (reader.Name == XmlElementName)
         {
            // An empty element (<EntryInformation/>) is consumed and the instance keeps its
            // current values.
            if(reader.IsEmptyElement)
            {
               reader.Read();
               return;
            }
            reader.ReadStartElement(XmlElementName);
            // The children are read by position, not by name. The order id, full path, repository,
            // server must match WriteXml, otherwise values land in the wrong fields or the int
            // parse throws.
            id = reader.ReadElementContentAsInt();
            fullpath = reader.ReadElementContentAsString();
            repository = reader.ReadElementContentAsString();
            server = reader.ReadElementContentAsString();
            // The guid is optional and accepted under either the name "EntryGuid" or "Guid". If
            // neither is present, entryGuid keeps its prior value.
            if (reader.Name == "EntryGuid")
            {
               // An invalid guid string makes the Guid constructor throw FormatException.
               entryGuid = new Guid(reader.ReadElementContentAsString());
            }
            else if (reader.Name == "Guid")
            {
               entryGuid = new Guid(reader.ReadElementContentAsString());
            }
            reader.ReadEndElement();
         }
      }

      /// <summary>
      /// Converts the current value to a XML representation of this instance.
      /// </summary>
      /// <param name="writer">The XmlWriter that will be used to serialize this object.</param>
      public void WriteXml(XmlWriter writer)
      {
         writer.WriteStartElement(XmlElementName);
         // The element order here is the contract that ReadXml relies on positionally.
         writer.WriteElementString("EntryId", id.ToString());
         writer.WriteElementString("EntryFullPath", fullpath);
         writer.WriteElementString("EntryRepository", repository);
         writer.WriteElementString("EntryServer", server);
         // Guid.Empty is still written, so the output always has five child elements.
         writer.WriteElementString("EntryGuid", entryGuid.ToString());
         writer.WriteEndElement();
      }

      /// <summary>
      /// Deserialize an XML string into an instance of EntryInformation82.
      /// </summary>
      /// <param name="xml">The xml to deserialize.</param>
      /// <returns>A new instance of EntryInformation82 if no serialization errors occurred.</returns>
      #region PublicMethods
      public static EntryInformation82 DeserializeFromXml(string xml)
      {
         // If the XML holds no EntryInformation element, the result is a default entry with id -1
         // and empty strings, not null.
         EntryInformation82 value = new EntryInformation82();
         using (var sr = new StringReader(xml))
         {
            XmlReaderSettings readerSettings = new XmlReaderSettings();

            readerSettings.IgnoreComments = true;
            readerSettings.IgnoreWhitespace = true;
            // CheckCharacters is disabled so that text containing characters invalid in XML does
            // not fail reading.
            readerSettings.CheckCharacters = false;
            using (var reader = XmlReader.Create(sr, readerSettings))
            {
               // The reader skips to the first EntryInformation element anywhere in the document,
               // so wrapping elements are tolerated.
               if (reader.ReadToFollowing(XmlElementName))
               {
                  // read the element
                  value.ReadXml(reader);
               }
            }
            return value;
         }
      }
      #endregion
      #region EntryHelpers

      /// <summary>
      /// Extracts the path from a full path.
      /// </summary>
      /// <param name="fullPath">Full path of an entry to get the path from.</param>
      /// <returns>A string containing the path only.</returns>
      public static String GetPath(String fullPath)
      {
         // Null is returned as null and empty as empty, unchanged.
         if (String.IsNullOrEmpty(fullPath))
         {
            return fullPath;
         }

         int lastBackSlash = fullPath.LastIndexOf('\\');
         if (lastBackSlash == -1)
         {
            return String.Empty;
         }
         // A root-level entry such as "\doc" has the root "\" as its path rather than an empty
         // string.
         if (lastBackSlash == 0)
         {
            return @"\";
         }
         // Example: "\A\B" gives "\A".
         return fullPath.Substring(0, lastBackSlash);
      }

      /// <summary>
      /// Extracts the name from a full path.
      /// </summary>
      /// <param name="value">Full path of an entry to getthe name from.</param>
      /// <returns>A string containing the name only.</returns>
      public static String GetName(String value)
      {
         // Null is returned as null and empty as empty, unchanged.
         if (String.IsNullOrEmpty(value))
         {
            return value;
         }

         int lastBackSlash = value.LastIndexOf('\\');
         // With no backslash the whole string is the name; "doc" gives "doc", while GetPath
         // gives an empty path.
         if (lastBackSlash == -1)
         {
            return value;
         }
         // The lone root "\" is its own name. Any other trailing backslash yields an empty name,
         // for example "\A\" gives "".
         if (lastBackSlash == 0 && value.Length == 1)
         {
            return value;
         }
         return value.Substring(lastBackSlash + 1);
      }

      /// <summary>
      /// Formats the path and name into a combined path.  Use for folder or document (not trusted) path and a entry name.
      /// </summary>
      /// <param name="path">A folder or document (not trusted) path.</param>
      /// <param name="name">An entry name.</param>
      /// <returns>A full path.</returns>
      public static String FormatFullPath(String path, String name)
      {
         // Both parts empty or null produces the root "\".
         if (String.IsNullOrEmpty(name) && String.IsNullOrEmpty(path))
         {
            return @"\";
         }

         String result;
         // The result always begins with a backslash: a missing leading one is prepended, and a
         // null path becomes the root.
         if (path != null && path.StartsWith(@"\"))
         {
            result = path;
         }
         else
         {
            if (path == null)
            {
               result = @"\";
            }
            else
            {
               result = String.Format(@"\{0}", path);
            }
         }

         if (!String.IsNullOrEmpty(name))
         {
            // A separator is added only when the result is longer than the root and does not
            // already end in one. Examples: ("A","x") gives "\A\x"; ("\","x") gives "\x";
            // ("\A\","x") gives "\A\x".
            if (result.Length > 1 && !result.EndsWith(@"\"))
            {
               result = String.Format(@"{0}\{1}", result, name);
            }
            else
            {
               // An empty path with a name gives "\" + "" + name. Example: ("", "x") gives "\x".
               result = result + name;
            }
         }

         return result;
      }

      #region Private private constants

      /// <summary>
      /// CompareTo output when both entries servers and repository names do not equal
      /// </summary>
      private const Int32 ServersDiffer = -5;

      /// <summary>
      /// CompareTo output when both entries repository names do not equal
      /// </summary>
      private const Int32 RepositoryDiffer = -4;

      /// <summary>
      /// CompareTo output when both entries ids do not match and the paths are different
      /// </summary>
      private const Int32 IdDiffer = -3;

      /// <summary>
      /// CompareTo output when both entries have the same id but do not have the same path.
      /// </summary>
      private const Int32 PathDiffer = -2;

      /// <summary>
      /// CompareTo output when the entries ids do not match but they have the same path.
      /// </summary>
      private const Int32 PathSameIdDiffer = -1;

      /// <summary>
      /// CompareTo output when both entries have the same id and the same path.
      /// </summary>
      private const Int32 Identical = 0;

      /// <summary>
      /// CompareTo output when other object is null 
      /// </summary>
      private const Int32 EntryIsNull = 1;
      #endregion

      /// <summary>
      /// Nested inside EntryInformation82; it extends it with an arbitrary key/value bag.
      /// </summary>
      [Serializable]
      public class ExtendedEntryInformation82 : EntryInformation82
      {
         private Dictionary<string, object> extraValues = new Dictionary<string, object>();

         public ExtendedEntryInformation82(Dictionary<string, object> values)
         {
            // The dictionary passed in is kept by reference, not copied, so later changes by the
            // caller are visible here. A null argument makes lookups throw.
            this.extraValues = values;
         }

         /// <summary>
         /// Gets the extra value for a key by specifying key as index, i.e. {enriched:State}
         /// </summary>
         /// <param name="valueKey"></param>
         /// <returns></returns>
         public object this[string valueKey]
         {
            get { return GetExtraValue(valueKey); }
         }

         /// <summary>
         /// Gets the extra value for a key.
         /// </summary>
         /// <param name="valueKey"></param>
         /// <returns>If the extra value exists, the value is returned.  Otherwise returns null.</returns>
         public object GetExtraValue(string valueKey)
         {
            object value;
            // A missing key returns null, so a stored null cannot be told apart from an absent
            // key.
            if(extraValues.TryGetValue(valueKey, out value))
            {
              return value;
            }
            return null;
         }

         public override EntryInformation82 Clone()
         {
            // The memberwise copy would share the dictionary, so a new one is built. The values
            // themselves are still shared references.
            ExtendedEntryInformation82 clone = (ExtendedEntryInformation82)MemberwiseClone();
            clone.extraValues = new Dictionary<string, object>();
            foreach(var kvp in this.extraValues)
            {
               clone.extraValues[kvp.Key] = kvp.Value; 
            }
            return clone;
         }
      }
      #endregion
   }

   /// <summary>
   /// Constructs a generic list of <see cref="EntryInformation82"/>. This class allows property panels to edit
   /// a list of entries.
   /// </summary>
   [Serializable]
   [PrimitiveSerializable]
   public sealed class EntryInformationCollection : List<EntryInformation82>
   {
      /// <summary>
      /// A string format use to name the dependency properties created.
      /// </summary>
      public const string PropertyNameFormat = "EntryCollection{0}";
      
      /// <summary>
      /// Static constructor that registers dependency properties.
      /// </summary>
      static EntryInformationCollection() 
      {
         // As in EntryInformation82, the post-increment registers the names "EntryCollection0"
         // through "EntryCollection7" in order, and the lookup methods depend on those names.
         int index = 0;
         EntryCollection0Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(EntryInformationCollection), typeof(EntryInformationCollection));
         EntryCollection1Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(EntryInformationCollection), typeof(EntryInformationCollection));
         EntryCollection2Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(EntryInformationCollection), typeof(EntryInformationCollection));
         EntryCollection3Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(EntryInformationCollection), typeof(EntryInformationCollection));
         EntryCollection4Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(EntryInformationCollection), typeof(EntryInformationCollection));
         EntryCollection5Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(EntryInformationCollection), typeof(EntryInformationCollection));
         EntryCollection6Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(EntryInformationCollection), typeof(EntryInformationCollection));
         EntryCollection7Property = DependencyProperty.RegisterAttached(string.Format(PropertyNameFormat, index++), typeof(EntryInformationCollection), typeof(EntryInformationCollection));
      }
      
      /// <summary>
      /// These fields are assigned by the static constructor, which runs before any static member
      /// of this type is first used.
      /// </summary>
      public static DependencyProperty EntryCollection0Property;
      public static DependencyProperty EntryCollection1Property;
      public static DependencyProperty EntryCollection2Property;
      public static DependencyProperty EntryCollection3Property;
      public static DependencyProperty EntryCollection4Property;
      public static DependencyProperty EntryCollection5Property;
      public static DependencyProperty EntryCollection6Property;
      public static DependencyProperty EntryCollection7Property;

      /// <summary>
      /// Gets the indexed entry collection dependency property. 
      /// </summary>
      /// <param name="index">Index between 0 and 7.</param>
      /// <returns>The indexed entry dependency property.</returns>
      public static DependencyProperty GetEntryProperty(int index)
      {
         // Only indices 0 to 7 are registered.
         if (index < 0 || index >= 8)
         {
            throw WER.NewArgumentOutOfRangeException("index", index);
         }
         return DependencyProperty.FromName(EntryInformationCollection.GetEntryPropertyName(index), typeof(EntryInformationCollection));
      }

      /// <summary>
      /// Gets the indexed entry collection property name.
      /// </summary>
      /// <param name="index">Index between 0 and 7.</param>
      /// <returns>The indexed entry collection dependency property name.</returns>
      public static string GetEntryPropertyName(int index)
      {
         if (index < 0 || index >= 8)
         {
            throw WER.NewArgumentOutOfRangeException("index", index);
         }
         return string.Format(PropertyNameFormat, index);
      }

      /// <summary>
      /// Determines if a given property name is an indexed entry collection
      /// </summary>
      /// <param name="property">the property to check</param>
      /// <returns>True if a dependency property with that name is registered on this type.</returns>
      public static bool IsEntryProperty(string property)
      {
         return DependencyProperty.FromName(property, typeof(EntryInformationCollection)) != null;
      }
   }
}
