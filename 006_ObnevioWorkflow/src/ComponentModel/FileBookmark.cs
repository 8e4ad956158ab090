namespace Obnevio.Workflow.ComponentModel
{
    using System;
    using Obnevio.Serialization;
    using Obnevio.Workflow;
    using Obnevio.Workflow.Activities;
    using System.Xml;

    /// <summary>
    /// Represents a WorkflowFileData that also stores attributes of the original file or token.
    /// </summary>
    [Serializable()]
    public class FileBookmark : WorkflowFileData, ILfSerializable
    {
        /// <summary>
        /// XML element name for the FileBookmark class.
        /// </summary>
        public const string XmlElementName = "FileBookmark";

        /// <summary>
        /// XML attribute name for the source path.
        /// </summary>
        public const string XmlAttributeSourcePath = "SourcePath";

        /// <summary>
        /// XML attribute name for the source parent.
        /// </summary>
        public const string XmlAttributeSourceParent = "SourceParent";

        /// <summary>
        /// XML attribute name for the source ID.
        /// </summary>
        public const string XmlAttributeSourceId = "SourceId";

        /// <summary>
        /// XML attribute name for the source type.
        /// </summary>
        public const string XmlAttributeSourceType = "SourceType";

        /// <summary>
        /// XML attribute name for the source name.
        /// </summary>
        public const string XmlAttributeSourceName = "SourceName";


        /// <summary>
        /// These fields are written and read as XML attributes and are compared in Equals. A new
        /// field must be added to WriteXml, ReadXml and Equals together.
        /// </summary>
        private String mimeType;
        private String sourceParent;
        private String sourcePath;
        private String sourceName;
        private String sourceId;
        private String sourceType;
        private long fileLength;

        private String fileName;
        private String extension;

        /// <summary>
        /// Default constructor for the FileBookmark class.
        /// </summary>
        public FileBookmark()
        {
            // This assignment goes through the overridden setter into the base field. The
            // overridden getter ignores that field anyway.
            Flags = WorkflowFileFlags.Instance;
        }


        #region Public Properties
        /// <summary>
        /// The MIMEType of the WorkflowFileData.
        /// </summary>
        [SRPropertyToken("FileSystemItem_MIMETypeToken", MetaTypes = TokenMetaTypes.String | TokenMetaTypes.Advanced)]
        public String MimeType
        {
            get { return mimeType; }
            set { mimeType = value; }
        }

        /// <summary>
        /// The source path of the WorkflowFileData.
        /// </summary>
        [SRPropertyToken("FileSystemItem_SourcePathToken", MetaTypes = TokenMetaTypes.String | TokenMetaTypes.Folder | TokenMetaTypes.Advanced)]
        public String SourcePath
        {
            get { return sourcePath; }
            set { sourcePath = value; }
        }

        /// <summary>
        /// The source parent of the WorkflowFileData.
        /// </summary>
        [SRPropertyToken("FileSystemItem_SourceParentToken", MetaTypes = TokenMetaTypes.String | TokenMetaTypes.Name | TokenMetaTypes.Advanced)]
        public String SourceParent
        {
            get { return sourceParent; }
            set { sourceParent = value; }
        }

        /// <summary>
        /// The name of the WorkflowFileData, without the extension.
        /// </summary>
        [SRPropertyToken("FileSystemItem_FileNameToken", MetaTypes = TokenMetaTypes.String | TokenMetaTypes.Name)]
        public String FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// The extension of the WorkflowFileData.
        /// </summary>
        [SRPropertyToken("FileSystemItem_ExtensionToken", MetaTypes = TokenMetaTypes.String)]
        public String Extension
        {
            get { return extension; }
            set { extension = value; }
        }

        /// <summary>
        /// The full name of the WorkflowFileData includes both the name and extension (ExtensionToken).
        /// </summary>
        [SRPropertyToken("FileSystemItem_FullNameToken", MetaTypes = TokenMetaTypes.String)]
        public String FullName
        {
            get
            {
                // An extension that already starts with "." is appended as it is, so "report" plus
                // ".pdf" gives "report.pdf".
                if (null != extension && extension.StartsWith("."))
                {
                    return fileName + extension;
                }
                else if (!String.IsNullOrWhiteSpace(extension))
                {
                    // An extension without a dot gets one, so "report" plus "pdf" gives
                    // "report.pdf". A null, empty or whitespace extension returns the name alone.
                    return fileName + "." + extension;
                }
                else
                {
                    return fileName;
                }
            }
        }

        /// <summary>
        /// Property that overrides WorkflowFileData.Flags to determine whether or not the file is a Windows file.
        /// </summary>
        public override WorkflowFileFlags Flags
        {
            get
            {
                // if the file is a temp file, we don't want to write
                // save it to LF.
                if (String.IsNullOrEmpty(WorkflowPath))
                {
                    // Flags are derived, not stored. An empty or null WorkflowPath always reports
                    // WindowsFile, and any path reports Instance. Values given to the setter and
                    // to SetFlag do not change what this getter returns.
                    return WorkflowFileFlags.WindowsFile;
                }
                else
                {
                    return WorkflowFileFlags.Instance;
                }
            }
            set
            {
                // The value is kept in the base field, but this class's getter never reads it.
                base.Flags = value;
            }
        }

        /// <summary>
        /// Property that returns the length of the original file.
        /// </summary>
        [SRPropertyToken("FileSystemItem_FileLengthToken", MetaTypes = TokenMetaTypes.Integer)]
        public long FileLength
        {
            get { return fileLength; }
            set { fileLength = value; }
        }

        /// <summary>
        /// Property that returns the source ID of this WorkflowFileData.
        /// </summary>
        [SRPropertyToken("FileSystemItem_SourceIdToken", MetaTypes = TokenMetaTypes.String | TokenMetaTypes.Advanced)]
        public String SourceId
        {
            get { return sourceId; }
            set { sourceId = value; }
        }

        /// <summary>
        /// Property that returns the source name of this WorkflowFileData.
        /// </summary>
        [SRPropertyToken("FileSystemItem_SourceNameToken", MetaTypes = TokenMetaTypes.String | TokenMetaTypes.Advanced)]
        public String SourceName
        {
            get { return sourceName; }
            set { sourceName = value; }
        }

        /// <summary>
        /// Property that returns the source type of this WorkflowFileData.
        /// </summary>
        [SRPropertyToken("FileSystemItem_SourceTypeToken", MetaTypes = TokenMetaTypes.String | TokenMetaTypes.Advanced)]
        public String SourceType
        {
            get { return sourceType; }
            set { sourceType = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true if left equals right.
        /// </summary>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <returns>Returns true if left equals right.</returns>
        public static bool Equals(FileBookmark left, FileBookmark right)
        {
            // Two nulls count as equal, and exactly one null does not. Each null check here uses
            // the FileBookmark instance method only when both values are non-null.
            if (left == null || right == null)
            {
                return left == null && right == null;
            }
            else
            {
                return left.Equals(right);
            }
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.  
        /// Returns true if value is not null and its length, MIME type, name, extension and source attributes equal those of this object.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual bool Equals(FileBookmark value)
        {
            if (value == null)
            {
                return false;
            }
            else
            {
                // WorkflowPath and Flags are not compared. Two bookmarks that differ only by
                // server path count as equal. The string comparisons are ordinal and
                // case-sensitive.
                return (fileLength == value.fileLength) &&
                    (String.Equals(mimeType, value.mimeType) &&
                    (String.Equals(sourceParent, value.sourceParent) &&
                    (String.Equals(sourcePath, value.sourcePath) &&
                    (String.Equals(sourceName, value.sourceName) &&
                    (String.Equals(sourceId, value.sourceId) &&
                    (String.Equals(sourceType, value.sourceType) &&
                    (String.Equals(fileName, value.fileName) &&
                    (String.Equals(extension, value.extension)))))))));
            }
        }

        /// <summary>
        /// Returns a clone of the FileBookmark object.
        /// </summary>
        /// <returns></returns>
        public new FileBookmark Clone()
        {
            // The result is typed FileBookmark. It hides the base Clone, while calls through
            // WorkflowFileData still reach the base memberwise clone, which copies the same
            // fields.
            FileBookmark clone = (FileBookmark)this.MemberwiseClone();            
            return clone;
        }

        #endregion
        #region ILFSerializable Members

        /// <summary>
        /// Writes each property out as an attribute of the FileBookmark element.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="provider"></param>
        public override void WriteXml(XmlWriter writer, IServiceProvider provider)
        {
            // Everything is written as attributes of one element with no content. ReadXml depends
            // on this and reads it back as an empty element.
            writer.WriteStartElement(XmlElementName);
            // WriteAttributeString with a null value writes an empty attribute. After a round
            // trip, a null string may come back as empty.
            writer.WriteAttributeString("MIMEType", MimeType);
            writer.WriteAttributeString("FileName", FileName);
            writer.WriteAttributeString("Extension", Extension);
            // The server path is stored in the WorkflowFilePath attribute, not in the WorkflowPath
            // child element that the base class uses. The two formats cannot be read by each
            // other's ReadXml.
            writer.WriteAttributeString("WorkflowFilePath", WorkflowPath);
            XmlUtility.WriteAttributeString(writer, "FileLength", FileLength);
            writer.WriteAttributeString(XmlAttributeSourceParent, SourceParent);
            writer.WriteAttributeString(XmlAttributeSourcePath, SourcePath);
            writer.WriteAttributeString(XmlAttributeSourceId, SourceId);
            writer.WriteAttributeString(XmlAttributeSourceType, SourceType);
            writer.WriteAttributeString(XmlAttributeSourceName, SourceName);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads each property from its attribute of the FileBookmark element.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="version"></param>
        /// <param name="provider"></param>
        public override void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
        {
            // Unlike the base class, an unexpected element name throws here instead of being
            // skipped.
            if (reader.Name == XmlElementName)
            {
                MimeType = reader.GetAttribute("MIMEType");
                FileName = reader.GetAttribute("FileName");
                Extension = reader.GetAttribute("Extension");
                // This sets the stored path, which also decides what the overridden Flags getter
                // reports.
                WorkflowPath = reader.GetAttribute("WorkflowFilePath");
                FileLength = XmlUtility.GetAttributeAsInt64(reader, "FileLength");
                SourceParent = reader.GetAttribute(XmlAttributeSourceParent);
                SourcePath = reader.GetAttribute(XmlAttributeSourcePath);
                SourceId = reader.GetAttribute(XmlAttributeSourceId);
                SourceName = reader.GetAttribute(XmlAttributeSourceName);
                SourceType = reader.GetAttribute(XmlAttributeSourceType);
                // This consumes the element so the reader ends after it. The attributes must be
                // read before this call.
                XmlUtility.ReadEmptyElement(reader, XmlElementName);
            }
            else
            {
                XmlUtility.ThrowUnexpectedElementError(reader, XmlElementName, false);
            }
        }


        #endregion

        /// <summary>
        /// Returns the workflow path of the file.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // This returns null when no path is set.
            return WorkflowPath;
        }
    }
}
