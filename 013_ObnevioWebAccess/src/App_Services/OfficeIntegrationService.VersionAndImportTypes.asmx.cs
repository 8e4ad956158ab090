using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Collections;
using System.ComponentModel.Design;
using System.Web;
using System.Web.Services;
using LFSO91Lib;
using System.ComponentModel;
using Brettle.Web.NeatUpload;

namespace Obnevio.WebAccess.App_Services
{
    /// <summary>
    /// This service is used by the Obnevio Add-ins to retrieve an electronic document's contents from, and to store an electronic document's
    /// contents into a Obnevio repository.
    /// </summary>
    public partial class OfficeIntegrationService : System.Web.Services.WebService
    {
        /// <summary>
        /// The OPEntryLink class represents a Obnevio document-to-document link.
        /// </summary>
        public partial class OPEntryLink
        {
            /// <summary>
            ///  Gets all links related to a given document.
            /// </summary>
            /// <param name="doc">The Document to get links report for</param>
            /// <returns></returns> 
            public static List<OPEntryLink> GetEntryLinks(LFDocument doc)
            {
                // An entry with no links returns an empty list, never null.
                List<OPEntryLink> opList = new List<OPEntryLink>();

                ILFCollection lfIlfCollection = doc.FindLinks();

                // starting index of collection is 1
                for (int i = 1; i <= lfIlfCollection.Count; i++)
                {
                    LFEntryLink lfEntryLink = (LFEntryLink)lfIlfCollection[i];

                    // Target and Source are both mapped, so links where the document is either end
                    // are reported in the same shape.
                    ILFEntry destEntry = (ILFEntry)lfEntryLink.Target;
                    ILFEntry sourceEntry = (ILFEntry)lfEntryLink.Source;

                    ILFLinkType lfLinkType = lfEntryLink.LinkType;

                    // Only the names and description of the link type are copied into the service
                    // object.
                    OPEntryLinkType opLinkType = new OPEntryLinkType() { SourceName = lfLinkType.SourceName, TargetName = lfLinkType.TargetName, Description = lfLinkType.Description };

                    OPEntryLink link = new OPEntryLink() { OPEntryLinkType = opLinkType, Source = OPEntry.Create(sourceEntry), Target = OPEntry.Create(destEntry), Description = lfEntryLink.Notes };

                    opList.Add(link);
                }

                return opList;
            }

        }



        /// <summary>
        /// The OPNewVersionGroupOptions class represent the new version operation options in Office Integration
        /// </summary>
        public class OPNewVersionGroupOptions
        {
            private string comment = null;
            public OPNewVersionGroupOptions()
            {
            }
            /// <summary>
            /// Gets or sets the comment to save for the new version
            /// </summary>
            public string Comment
            {
                get { return comment; }
                set { comment = value; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="T:OPNewVersionGroupOptions"/> class
            /// </summary>
            /// <param name="comment">The comment to save for the new version</param>
            public OPNewVersionGroupOptions(string comment)
            {
                this.Comment = comment;
            }
        }

        /// <summary>
        /// The OPVersionGroup class represents a version group in Obnevio repository.
        /// </summary>
        public class OPVersionGroup
        {
            /// <summary>
            /// Gets the name for the version group item
            /// </summary>
            public string Name { get; set; }

            /// <summary>
            /// Gets the version number for the version group item
            /// </summary>
            public int Version { get; set; }

            /// <summary>
            /// Gets the name of the creator
            /// </summary>
            public string Creator { get; set; }

            /// <summary>
            /// Gets the date information for when the version group item was created
            /// </summary>
            public DateTime CreationDate { get; set; }

            /// <summary>
            /// Gets the Obnevio full path for the version group item
            /// </summary>
            public string Path { get; set; }

            /// <summary>
            /// Gets the entry ID of the version group item
            /// </summary>
            public int EntryId { get; set; }

            /// <summary>
            /// Gets the notes of the Version group item
            /// </summary>
            public string Notes { get; set; }

            /// <summary>
            /// Gets the list of all items in the version group of the given document.
            /// </summary>
            /// <param name="repo">The repository for this operation</param>
            /// <param name="entryId">The entry ID of the any version group under operation</param>
            /// <returns>List of OPVersionGroup</returns> 
            public static IList<OPVersionGroup> GetVersionList(LFDatabase repo, int entryId)
            {
                List<OPVersionGroup> list = new List<OPVersionGroup>();
                // The cast assumes entryId refers to a document. Any other entry type throws here.
                LFDocument document = (LFDocument)repo.GetEntryByID(entryId);
                LFVersionGroup versionGroup = document.VersionData.VersionGroup;
                // A document without a version group yields an empty list. The group is indexed
                // from 1, like other repository collections.
                for (int i = 1; versionGroup != null && i <= versionGroup.Count; i++)
                {
                    // Each member is reported with its own version data, so the list includes the
                    // document passed in as well as its siblings.
                    LFDocument vDocument = (LFDocument)versionGroup[i];
                    LFVersionData vData = vDocument.VersionData;
                    OPVersionGroup group = new OPVersionGroup()
                    {
                        Name = vDocument.Name,
                        EntryId = vDocument.ID,
                        Version = vData.Version,
                        Creator = vDocument.CreatorName,
                        CreationDate = vDocument.CreateDate,
                        Path = vDocument.FullPath,
                        Notes = vData.VersionNotes
                    };
                    list.Add(group);
                }

                return list;
            }
        }

        /// <summary>
        /// The OPDocumentVersionDifferences class represents differences between two data object versions.
        /// </summary>
        public class OPDocumentVersionDifferences
        {
            /// <summary>
            /// -1 marks a version number that was never set. Create never assigns these, so they
            /// stay -1 unless a caller sets them.
            /// </summary>
            private int prevVersion = -1;
            private int curVersion = -1;
            private OPVersionChanges changes;
            /// <summary>
            /// Gets or sets the document version number for the reference version, where changes are compared.
            /// </summary>
            public int PrevVersionNumber
            {
                get { return this.prevVersion; }
                set { this.prevVersion = value; }
            }

            /// <summary>
            /// Gets or sets the document version number for the 'target' version, where the changes are compared.
            /// This is usually the latest version
            /// </summary>
            public int CurVersionNumber
            {
                get { return this.curVersion; }
                set { this.curVersion = value; }
            }

            /// <summary>
            /// Gets or sets the changes between the two document versions, expressed as flags
            /// </summary>
            public OPVersionChanges Changes
            {
                get { return this.changes; }
                set { this.changes = value; }
            }

            /// <summary>
            /// Creates and initializes an instance of the OPDocumentVersionDifferences class
            /// </summary>
            /// <param name="stats">The LF-SDK LFDocumentVersionDiffStats object to use for initialization</param>
            /// <returns>New OPDocumentVersionDifferences created with the specified LF-SDK object</returns>
            public static OPDocumentVersionDifferences Create(LFDocumentVersionDiffStats stats)
            {
                // A null stats object gives an empty result instead of throwing, so callers can
                // pass stats that may not exist.
                if (stats == null)
                {
                    return new OPDocumentVersionDifferences();
                }

                // Each category sets its flag independently, so several flags can be combined.
                // Page reflects added or deleted pages only. Content changes on existing pages are
                // reported as Image or Text.
                OPVersionChanges changes = OPVersionChanges.None;
                if (stats.AnnotationsAdded > 0 || stats.AnnotationsChanged > 0 || stats.AnnotationsDeleted > 0)
                {
                    changes |= OPVersionChanges.Annotation;
                }
                if (stats.EdocChanged)
                {
                    changes |= OPVersionChanges.ElectFile;
                }
                if (stats.FieldsAdded > 0 || stats.FieldsChanged > 0 || stats.FieldsDeleted > 0)
                {
                    changes |= OPVersionChanges.Fields;
                }
                if (stats.PagesAdded > 0 || stats.PagesDeleted > 0)
                {
                    changes |= OPVersionChanges.Page;
                }
                if (stats.PagesWithImageChanged > 0)
                {
                    changes |= OPVersionChanges.Image;
                }
                if (stats.PagesWithTextChanged > 0)
                {
                    changes |= OPVersionChanges.Text;
                }
                if (stats.TemplateChanged)
                {
                    changes |= OPVersionChanges.Templates;
                }

                return new OPDocumentVersionDifferences()
                {
                    Changes = changes
                };
            }
        }

        /// <summary>
        /// The OPDocumentVersion class represents the version manifest list for a document.
        /// </summary>
        public class OPDocumentVersion
        {
            private OPDocumentVersionDifferences diff;
            private int versionNumber = -1;
            private string creator = string.Empty;
            private string comment = string.Empty;
            /// <summary>
            /// Arrays start empty rather than null, so serialized results and callers can enumerate
            /// them without checks.
            /// </summary>
            private string[] labels = new string[0];
            private string[] signatures = new string[0];
            private string extension = string.Empty;
            private string creatorSid = string.Empty;
            /// <summary>
            /// MinValue marks a creation date that was never set.
            /// </summary>
            private DateTime creationDate = DateTime.MinValue;

            /// <summary>
            /// Gets or sets the changes between this version to the next version.
            /// </summary>
            public OPDocumentVersionDifferences ChangeStat
            {
                get { return this.diff; }
                set { this.diff = value; }
            }

            /// <summary>
            /// Gets or sets the version number
            /// </summary>
            public int VersionNumber
            {
                get { return this.versionNumber; }
                set { this.versionNumber = value; }
            }

            /// <summary>
            /// Gets or sets the name of the creator
            /// </summary>
            public string Creator
            {
                get { return this.creator; }
                set { this.creator = value; }
            }

            /// <summary>
            /// Gets or sets the date of creation
            /// </summary>
            public DateTime CreationDateTime
            {
                get { return this.creationDate; }
                set { this.creationDate = value; }
            }

            /// <summary>
            /// Gets or sets the version comment
            /// </summary>
            public string Comment
            {
                get { return this.comment; }
                set { this.comment = value; }
            }

            /// <summary>
            /// Gets or sets the collection of labels
            /// </summary>
            public string[] Label
            {
                get { return this.labels; }
                set { this.labels = value; }
            }

            public string[] Signatures
            {
                get { return this.signatures; }
                set { this.signatures = value; }
            }

            /// <summary>
            /// Gets or sets the electronic document file's extension
            /// </summary>
            public string Extension
            {
                get { return this.extension; }
                set { this.extension = value; }
            }

            /// <summary>
            /// Gets or sets the SID of the creator
            /// </summary>
            public string CreatorSID
            {
                get { return this.creatorSid; }
                set { this.creatorSid = value; }
            }

            /// <summary>
            /// Orders by ascending version number so the loop below can find each version's
            /// predecessor by index.
            /// </summary>
            private static int CompareVersion(LFDocumentVersion v1, LFDocumentVersion v2)
            {
                return v1.VersionNumber - v2.VersionNumber;
            }
            public static OPVersionHistory CreateVersionHistory(LFDocument doc)
            {
                LFVersionControlInfo vInfo = doc.VersionControlInfo;

                LFVersionHistory history = vInfo.VersionHistory;

                List<OPDocumentVersion> list = new List<OPDocumentVersion>(history.Count);
                List<LFDocumentVersion> l = new List<LFDocumentVersion>();
                // The history is copied into a list because it is enumerated once and needs
                // sorting and indexed access afterwards.
                foreach (LFDocumentVersion v in history)
                {
                    l.Add(v);
                }
                l.Sort(CompareVersion);
                // The list is sorted oldest to newest and walked from the newest down, so Versions
                // in the result is ordered newest first.
                for (int i = l.Count - 1; i >= 0; i--)
                {
                    LFDocumentVersion v = l[i];
                    if (!v.IsDeleted)
                    {
                        // Scan back past deleted entries to find the nearest surviving older
                        // version. preVN stays 0 when none exists.
                        int prev = i - 1;
                        int preVN = 0;
                        while (prev >= 0)
                        {
                            ILFDocumentVersion pv = l[prev];
                            if (!pv.IsDeleted)
                            {
                                preVN = pv.VersionNumber;
                                break;
                            }
                            prev--;
                        }

                        // retrieve the version changes if this version is not the first version for the document
                        if ((v.VersionNumber - 1) != preVN)
                        {
                            OPDocumentVersion opDocumentVersion = OPDocumentVersion.Create(v);
                            LFDocumentVersionDiffStats stats = null;
                            // With no surviving earlier version there is nothing to compare
                            // against. Create(null) then yields an instance with both version
                            // numbers at -1 and default Changes.
                            if (preVN > 0)
                            {
                                stats = vInfo.get_DocumentVersionDifferences(v.VersionNumber, preVN);
                            }
                            opDocumentVersion.ChangeStat = OPDocumentVersionDifferences.Create(stats);
                            list.Add(opDocumentVersion);
                        }
                        else
                        {
                            // For a version whose number directly follows the previous surviving
                            // one, the change stats stored on the version itself are used, set
                            // inside Create.
                            list.Add(OPDocumentVersion.Create(v));
                        }
                    }
                }
                OPVersionHistory versionHistory = new OPVersionHistory()
                {
                    Versions = list.ToArray(),
                    LatestVersionNumber = history.LatestVersionNumber
                };
                return versionHistory;
            }

            /// <summary>
            /// Creates and initializes an instance of the OPDocumentVersion class
            /// </summary>
            /// <param name="lfVersion">The LF-SDK object to use in creating and initializing the OPDocumentVersion instance</param>
            /// <returns>A new OPDocumentVersion created with the specified LF-SDK object</returns>
            public static OPDocumentVersion Create(ILFDocumentVersion lfVersion)
            {
                List<string> labelList = new List<string>();
                // Labels and signer subjects come back as untyped collections. Each item is cast
                // to string, and a non-string item throws.
                foreach (object o in lfVersion.Labels)
                {
                    labelList.Add((string)o);
                }
                List<string> signList = new List<string>();
                foreach (object o in lfVersion.SignatureSignerSubjects())
                {
                    signList.Add((string)o);

                }
                OPDocumentVersion opVersion = new OPDocumentVersion()
                {
                    Comment = lfVersion.Comment,
                    Label = labelList.ToArray(),
                    CreationDateTime = lfVersion.CreateDate,
                    Creator = lfVersion.CreatorName,
                    ChangeStat = OPDocumentVersionDifferences.Create(lfVersion.ChangeStats),
                    Signatures = signList.ToArray(),
                    VersionNumber = lfVersion.VersionNumber,
                    Extension = lfVersion.ElectFile.Extension,
                    CreatorSID = lfVersion.CreatorSID
                };


                return opVersion;
            }

        }

        /// <summary>
        /// The OPVersionDetails class represents the version operation required for version control.
        /// </summary>
        public class OPVersionDetails
        {
            private string comment = string.Empty;
            private string[] addedLabels = new string[0];
            private string[] deletedLabels = new string[0];
            /// <summary>
            /// The comment is only meant to be saved when this is true, so an empty Comment alone
            /// does not mean "clear the comment".
            /// </summary>
            private bool saveComment = false;
            /// <summary>
            /// Gets or sets the version comment
            /// </summary>
            public string Comment
            {
                get { return this.comment; }
                set { this.comment = value; }
            }

            /// <summary>
            /// Gets or sets the version labels to be added
            /// </summary>
            public string[] AddedLabels
            {
                get { return this.addedLabels; }
                set { this.addedLabels = value; }
            }

            /// <summary>
            /// Gets or sets the version labels to be deleted
            /// </summary>
            public string[] DeletedLabels
            {
                get { return this.deletedLabels; }
                set { this.deletedLabels = value; }
            }

            /// <summary>
            /// Gets or sets the flag indicating if the comment is saved
            /// </summary>
            public bool SaveComment
            {
                get { return this.saveComment; }
                set { this.saveComment = value; }
            }
        }

        public sealed class OPVersionHistory
        {
            private OPDocumentVersion[] versions;
            private int latestVersion;
            public OPVersionHistory()
            {
            }
            public OPDocumentVersion[] Versions
            {
                get { return this.versions; }
                set { this.versions = value; }
            }

            public int LatestVersionNumber
            {
                get { return this.latestVersion; }
                set { this.latestVersion = value; }
            }
        }

        /// <summary>
        /// Holds one word box read from a location file. Coordinates are ints even though the file
        /// stores 16-bit values.
        /// </summary>
        private struct WordRectangle
        {
            private int x;
            private int y;
            private int width;
            private int height;

            public int X
            {
                get { return this.x; }
                set { this.x = value; }
            }

            public int Y
            {
                get { return this.y; }
                set { this.y = value; }
            }

            public int Width
            {
                get { return this.width; }
                set { this.width = value; }
            }

            public int Height
            {
                get { return this.height; }
                set { this.height = value; }
            }

            public int Left
            {
                get { return this.x; }
            }

            public int Right
            {
                get { return this.x + this.width; }
            }

            public int Top
            {
                get { return this.y; }
            }

            public int Bottom
            {
                get { return this.y + this.height; }
            }

            public WordRectangle(int x, int y, int width, int height)
            {
                this.x = x;
                this.y = y;
                this.width = width;
                this.height = height;
            }

            public static bool operator ==(WordRectangle a, WordRectangle b)
            {
                return (a.x == b.x) && (a.y == b.y) && (a.width == b.width) && (a.height == b.height);
            }

            public static bool operator !=(WordRectangle a, WordRectangle b)
            {
                // This is kept as the exact negation of ==, so Equals, == and != agree.
                return (a.x != b.x) || (a.y != b.y) || (a.width != b.width) || (a.height != b.height);
            }

            public override bool Equals(object obj)
            {
                // A boxed value of any other type, including null, is never equal.
                if (!(obj is WordRectangle))
                {
                    return false;
                }

                return this == (WordRectangle)obj;
            }

            public override int GetHashCode()
            {
                // Equal rectangles always hash equal because every field is combined. Shifted bits
                // may overlap for large values, which only costs collisions.
                return x ^ (y << 4) ^ (width << 8) ^ (height << 12);
            }

            public override string ToString()
            {
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "({0}, {1}, {2}, {3})",
                    this.Left,
                    this.Top,
                    this.Right,
                    this.Bottom);
            }
        }

        /// <summary>
        /// Loads all word boxes at construction and then hands them out in file order.
        /// </summary>
        private class WordLocationsReader
        {
            private int pos;
            private WordRectangle[] locations;

            public bool EndOfStream
            {
                // This is true once every loaded record has been returned, and at once for an
                // empty or under-8-byte file.
                get { return this.pos == this.locations.Length; }
            }

            public WordLocationsReader(string fileName)
            {
                // An empty file name is rejected the same way as null.
                if (string.IsNullOrEmpty(fileName))
                {
                    throw new ArgumentNullException("fileName");
                }

                // The file is closed after loading, so Read works only from the in-memory array.
                using (FileStream fs = File.OpenRead(fileName))
                {
                    this.LoadFromStream(fs);
                }
            }

            private void LoadFromStream(System.IO.Stream input)
            {
                // Each location record is 8 bytes: four unsigned 16-bit values for X, Y, Width and
                // Height. A stream length that is not a multiple of 8 drops the trailing bytes. A
                // 20-byte file gives 2 records and ignores the last 4 bytes.
                this.locations = new WordRectangle[input.Length / 8];
                using (BinaryReader reader = new BinaryReader(input))
                {
                    for (int i = 0; i < this.locations.Length; i++)
                    {
                        // BinaryReader reads little-endian, so the file must store each value low
                        // byte first. The values range from 0 to 65535 and widen to int without
                        // sign loss.
                        this.locations[i].X = reader.ReadUInt16();
                        this.locations[i].Y = reader.ReadUInt16();
                        this.locations[i].Width = reader.ReadUInt16();
                        this.locations[i].Height = reader.ReadUInt16();
                    }
                }

                // Only pairs that are exactly equal on all four values are adjusted here. For
                // identical boxes, Right minus Left equals the width, so overlap is half the
                // width. For example, two boxes at X=10, Width=40 become X=10, Width=20 and X=30,
                // Width=20, so the two words no longer share one box.
                for (int i = 0; i < this.locations.Length; i++)
                {
                    for (int j = i + 1; j < this.locations.Length; j++)
                    {
                        if (this.locations[i] == this.locations[j])
                        {
                            int width1 = this.locations[i].Width;
                            int width2 = this.locations[j].Width;
                            // Integer division rounds down. An odd width of 41 gives an overlap of
                            // 20, so the first box keeps 21 and the second gets 21 starting 20 to
                            // the right.
                            int overlap = (this.locations[i].Right - this.locations[j].Left) / 2;
                            if (width1 >= overlap)
                            {
                                width1 -= overlap;
                            }
                            if (width2 >= overlap)
                            {
                                width2 -= overlap;
                            }
                            this.locations[i].Width = width1;
                            this.locations[j].X = this.locations[j].X + overlap;
                            this.locations[j].Width = width2;
                        }
                    }
                }
            }

            public WordRectangle Read()
            {
                // Reading past the last record throws instead of returning a default rectangle.
                if (this.EndOfStream)
                {
                    throw new EndOfStreamException();
                }

                return this.locations[pos++];
            }
        }



        /// <summary>
        /// The OPDocImportData class represents the Electronic document file to be imported.
        /// </summary>
        public class OPDocImportData
        {
            private string docToken = string.Empty;
            /// <summary>
            /// Data may be only one chunk. HasMoreData tells the service to keep the token and
            /// expect further calls.
            /// </summary>
            private byte[] data = new byte[0];
            private bool hasMoreData;
            /// <summary>
            /// DataLength can differ from Data.Length, so the two should not be treated as the same
            /// value.
            /// </summary>
            private int dataLength;

            /// <summary>
            /// Gets or sets the import token
            /// </summary>
            public string DocToken
            {
                get { return this.docToken; }
                set { this.docToken = value; }
            }

            /// <summary>
            /// Gets or sets the data length of this OPDocImportData instance
            /// </summary>
            public int DataLength
            {
                get { return this.dataLength; }
                set { this.dataLength = value; }
            }

            /// <summary>
            /// Gets or sets the data represented by this OPDocImportData instance
            /// </summary>
            public byte[] Data
            {
                get { return this.data; }
                set { this.data = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if more data remain to be imported
            /// </summary>
            public bool HasMoreData
            {
                get { return this.hasMoreData; }
                set { this.hasMoreData = value; }
            }
        }

        /// <summary>
        /// The OPDocImportResult class represents the result of an import of an Electronic document file.
        /// </summary>
        public class OPDocImportResult : OPResult
        {
            private bool isImage;
            private string docToken = string.Empty;

            public OPDocImportResult() { }

            /// <summary>
            /// Initializes a new instance of OPDocImportResult class using the specified exception
            /// </summary>
            /// <param name="ex">The exception</param>
            public OPDocImportResult(Exception ex)
                :base(ex)
            {}

            /// <summary>
            /// Gets or sets token for this operation. Please note that this operation is a multi-steps operation.
            /// </summary>
            public string DocToken
            {
                get { return this.docToken; }
                set { this.docToken = value; }
            }

            /// <summary>
            /// Gets or sets the flag indicating if this document import is an image import.
            /// </summary>
            public bool IsImage
            {
                get { return this.isImage; }
                set { this.isImage = value; }
            }
        }

        /// <summary>
        /// The OPOCRedDocImportData class represents the Electronic document file with OCR text to be imported.
        /// </summary>
        public class OPOCRedDocImportData
        {
            private bool hasMoreTxt;
            private bool hasMoreLoc;
            private string txtToken = string.Empty;
            private string locToken = string.Empty;
            /// <summary>
            /// Text and location data are uploaded as separate chunked streams, each with its own
            /// token and more-data flag.
            /// </summary>
            private byte[] txtData = new byte[0];
            private byte[] locData = new byte[0];
            private int txtLength;
            private int locLength;

            /// <summary>
            /// Gets or sets the OCR text token
            /// </summary>
            public string TextToken
            {
                get { return this.txtToken; }
                set { this.txtToken = value; }
            }

            /// <summary>
            /// Gets or sets the OCR locations token
            /// </summary>
            public string LocationToken
            {
                get { return this.locToken; }
                set { this.locToken = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if more text data remain to be imported
            /// </summary>
            public bool HasMoreText
            {
                get { return this.hasMoreTxt; }
                set { this.hasMoreTxt = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if more location data remain to be imported
            /// </summary>
            public bool HasMoreLocation
            {
                get { return this.hasMoreLoc; }
                set { this.hasMoreLoc = value; }
            }

            /// <summary>
            /// Gets or sets the text data represented by this OPOCRedDocImportData instance
            /// </summary>
            public byte[] TextData
            {
                get { return this.txtData; }
                set { this.txtData = value; }
            }

            /// <summary>
            /// Gets or sets the location data represented by this OPOCRedDocImportData instance
            /// </summary>
            public byte[] LocationData
            {
                get { return this.locData; }
                set { this.locData = value; }
            }

            /// <summary>
            /// Gets or sets the amount of text data represented by this OPOCRedDocImportData instance
            /// </summary>
            public int TextLength
            {
                get { return this.txtLength; }
                set { this.txtLength = value; }
            }

            /// <summary>
            /// Gets or sets the amount of location data represented by this OPOCRedDocImportData instance
            /// </summary>
            public int LocationLength
            {
                get { return this.locLength; }
                set { this.locLength = value; }
            }
        }

        /// <summary>
        /// The OPOCRedDocImportResult class represents the result of an import of an Electronic document file with OCR text.
        /// </summary>
        public class OPOCRedDocImportResult : OPResult
        {
            private string txtToken = string.Empty;
            private string locToken = string.Empty;

            public OPOCRedDocImportResult() { }

            /// <summary>
            /// Initializes a new instance of OPOCRedDocImportResult class using the specified exception
            /// </summary>
            /// <param name="ex">The exception</param>
            public OPOCRedDocImportResult(Exception ex)
                :base(ex)
            {}

            /// <summary>
            /// Gets or sets the text token for the operation
            /// </summary>
            public string TextToken
            {
                get { return this.txtToken; }
                set { this.txtToken = value; }
            }

            /// <summary>
            /// Gets or sets the location token for the operation
            /// </summary>
            public string LocationToken
            {
                get { return this.locToken; }
                set { this.locToken = value; }
            }
        }

        /// <summary>
        /// The OPPDFImportData class represents the PDF source file to be imported
        /// </summary>
        public class OPPDFImportData
        {
            private string pdfToken = string.Empty;
            private byte[] pdfData = new byte[0];
            private int pdfLength;
            private string password = string.Empty;
            private bool importPDFPages;
            private bool importPDFEdoc;
            private bool importText;
            private bool convertPDFAnnots;
            private bool includePDFAnnots;
            private bool monochrome;
            /// <summary>
            /// 300 is the default image resolution when the client does not set one.
            /// </summary>
            private int resolution = 300;
            private bool hasMorePdf;

            /// <summary>
            /// Gets or sets the import PDF token
            /// </summary>
            public string PDFToken
            {
                get { return this.pdfToken; }
                set { this.pdfToken = value; }
            }

            /// <summary>
            /// Gets or sets the flag indicating if more data remains to be imported
            /// </summary>
            public bool HasMorePDF
            {
                get { return this.hasMorePdf; }
                set { this.hasMorePdf = value; }
            }

            /// <summary>
            /// Gets or sets the PDF document's raw data
            /// </summary>
            public byte[] PDFData
            {
                get { return this.pdfData; }
                set { this.pdfData = value; }
            }

            /// <summary>
            /// Gets or sets the length of the data in the PDFData property
            /// </summary>
            public int PDFLength
            {
                get { return this.pdfLength; }
                set { this.pdfLength = value; }
            }

            /// <summary>
            /// Gets or sets the password of the PDF document
            /// </summary>
            public string Password
            {
                get { return this.password; }
                set { this.password = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if the PDF pages will be imported
            /// </summary>
            public bool ImportPDFPages
            {
                get { return this.importPDFPages; }
                set { this.importPDFPages = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if the PDF electronic document will be imported
            /// </summary>
            public bool ImportPDFEdoc
            {
                get { return this.importPDFEdoc; }
                set { this.importPDFEdoc = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if text will be imported
            /// </summary>
            public bool ImportText
            {
                get { return this.importText; }
                set { this.importText = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if the PDF annotations will be converted to the Obnevio image annotations
            /// </summary>
            public bool ConvertPDFAnnots
            {
                get { return this.convertPDFAnnots; }
                set { this.convertPDFAnnots = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if the PDF annotations will be included in the import.
            /// </summary>
            public bool IncludePDFAnnots
            {
                get { return this.includePDFAnnots; }
                set { this.includePDFAnnots = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if the PDF images will be imported in monochrome
            /// </summary>
            public bool Monochrome
            {
                get { return this.monochrome; }
                set { this.monochrome = value; }
            }

            /// <summary>
            /// Gets or sets the image resolution for the import
            /// </summary>
            public int Resolution
            {
                get { return this.resolution; }
                set { this.resolution = value; }
            }
        }

        /// <summary>
        /// The OPPDFImportResult class represents the value returned by PDF "Import" operations on Office Integration Service.
        /// </summary>
        public class OPPDFImportResult : OPResult
        {
            private string pdfToken = string.Empty;
            public OPPDFImportResult()
            { }

            /// <summary>
            /// Initializes a new instance of OPPDFImportResult class using the specified exception
            /// </summary>
            /// <param name="ex">The exception</param>
            public OPPDFImportResult(Exception ex)
                :base(ex)
            {}

            /// <summary>
            /// Gets or sets the token for this import operation
            /// </summary>
            public string PDFToken
            {
                get { return this.pdfToken; }
                set { this.pdfToken = value; }
            }
        }

        /// <summary>
        /// The OPElectDocImportData class represents an electronic file to be imported into Obnevio Server
        /// </summary>
        public class OPElectDocImportData
        {
            private string electToken = string.Empty;
            private string textToken = string.Empty;
            private byte[] data = new byte[0];
            private byte[] textData = new byte[0];
            private bool hasMoreTextData;
            /// <summary>
            /// The electronic file and its text source are chunked independently. Each stream ends
            /// when its own flag is false.
            /// </summary>
            private bool hasMoreElecData;
            private bool hasText;
            private int textLength;
            private int electLength;
            /// <summary>
            /// This applies only when no text source is sent with the file.
            /// </summary>
            private bool autoGenerateText;

            /// <summary>
            /// Gets or sets a flag indicating if text can be auto generated if no text source is specified.
            /// </summary>
            public bool AutoGenerateText
            {
                get { return this.autoGenerateText; }
                set { this.autoGenerateText = value; }
            }

            /// <summary>
            /// Gets or sets the import token. Please note that this operation is a multi-steps operation.
            /// </summary>
            public string ElectFileToken
            {
                get { return this.electToken; }
                set { this.electToken = value; }
            }


            /// <summary>
            /// Gets or sets the text source to import
            /// </summary>
            public string TextToken
            {
                get { return this.textToken; }
                set { this.textToken = value; }
            }

            /// <summary>
            /// Gets or sets the text source data
            /// </summary>
            public byte[] TextData
            {
                get { return this.textData; }
                set { this.textData = value; }
            }

            /// <summary>
            /// Gets or sets the amount of text data represented by this OPElectDocImportData instance
            /// </summary>
            public int TextLength
            {
                get { return this.textLength; }
                set { this.textLength = value; }
            }

            /// <summary>
            /// Gets or sets the amount of electornic document data represented by this OPElectDocImportData instance
            /// </summary>
            public int ElectDadaLength
            {
                get { return this.electLength; }
                set { this.electLength = value; }
            }

            /// <summary>
            /// Gets or sets the electronic file source to import
            /// </summary>
            public byte[] Data
            {
                get { return this.data; }
                set { this.data = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if text will be imported
            /// </summary>
            public bool HasText
            {
                get { return this.hasText; }
                set { this.hasText = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if any more text data to be imported
            /// </summary>
            public bool HasMoreText
            {
                get { return this.hasMoreTextData; }
                set { this.hasMoreTextData = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if any more electronic document data to be imported
            /// </summary>
            public bool HasMoreElect
            {
                get { return this.hasMoreElecData; }
                set { this.hasMoreElecData = value; }
            }
        }

        /// <summary>
        /// The OPElectImportResult class represents the result of an import of an electronic file into Obnevio Server
        /// </summary>
        public class OPElectImportResult : OPResult
        {
            private string electToken = string.Empty;
            private string textToken = string.Empty;

            public OPElectImportResult()
            {}

            /// <summary>
            /// Initializes a new instance of OPElectImportResult class using the specified exception
            /// </summary>
            /// <param name="ex">The exception</param>
            public OPElectImportResult(Exception ex)
                :base(ex)
            {}

            /// <summary>
            /// Gets or sets token for this operation. Please note that this operation is a multi-steps operation.
            /// </summary>
            public string ElectFileToken
            {
                get { return this.electToken; }
                set { this.electToken = value; }
            }

            /// <summary>
            /// Gets or sets the token for the text import
            /// </summary>
            public string TextToken
            {
                get { return this.textToken; }
                set { this.textToken = value; }
            }

        }

        /// <summary>
        /// The OPTextExtractionData class represents the data of the extracted text from an import operation
        /// </summary>
        public class OPTextExtractionData
        {
            private bool hasMoreTextData;
            private bool hasText;
            private string textToken = string.Empty;
            private byte[] textData = new byte[0];
            /// <summary>
            /// TextLength is the total text length, not the size of this chunk in TextData.
            /// </summary>
            private int textLength;

            /// <summary>
            /// Gets or sets the extraction token
            /// </summary>
            public string TextToken
            {
                get { return this.textToken; }
                set { this.textToken = value; }
            }

            /// <summary>
            /// Gets or sets the extracted text
            /// </summary>
            public byte[] TextData
            {
                get { return this.textData; }
                set { this.textData = value; }
            }

            /// <summary>
            /// Gets or sets the total length of the text
            /// </summary>
            public int TextLength
            {
                get { return this.textLength; }
                set { this.textLength = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if any text has been extracted
            /// </summary>
            public bool HasText
            {
                get { return this.hasText; }
                set { this.hasText = value; }
            }

            /// <summary>
            /// Gets or sets a flag indicating if there is more text data to extract
            /// </summary>
            public bool HasMoreText
            {
                get { return this.hasMoreTextData; }
                set { this.hasMoreTextData = value; }
            }

        }

        /// <summary>
        /// The OPTextExtractionResult class represents the result of the text extraction from a documen
        /// </summary>
        public class OPTextExtractionResult : OPResult
        {
            
            private string textToken = string.Empty;

            public OPTextExtractionResult() { }
            /// <summary>
            /// Initializes a new instance of OPTextExtractionResult class using the specified exception
            /// </summary>
            /// <param name="ex">The exception</param>
            public OPTextExtractionResult(Exception ex)
                :base(ex)
            {}

            /// <summary>
            /// Gets or sets token for this operation. Please note that this operation is a multi-steps operation.
            /// </summary>
            public string TextToken
            {
                get { return this.textToken; }
                set { this.textToken = value; }
            }

        }

        /// <summary>
        /// The OPElectDocExportRange class defines the range of data to be exported into electronic file format
        /// </summary>
        public class OPElectDocExportRange
        {
            private string token = string.Empty;
            /// <summary>
            /// Start and End are byte offsets into the exported file, held as long so files over 2
            /// GB can be addressed.
            /// </summary>
            private long start;
            private long end;

            /// <summary>
            /// Gets or sets a token for this export operation
            /// </summary>
            public string Token
            {
                get { return this.token; }
                set { this.token = value; }
            }

            /// <summary>
            /// Gets or sets the starting offset for this batch of data
            /// </summary>
            public long Start
            {
                get { return this.start; }
                set { this.start = value; }
            }

            /// <summary>
            /// Gets or sets the ending offset for this batch of data
            /// </summary>
            public long End
            {
                get { return this.end; }
                set { this.end = value; }
            }

        }

        /// <summary>
        /// The OPDocImagesExportRange class defines the range of the images within a document to be exported
        /// </summary>
        public class OPDocImagesExportRange
        {
            /// <summary>
            /// A new export starts at page 1 with page 2 next and one page left, until the first
            /// batch updates these values.
            /// </summary>
            private int curPageId = 1;
            private int nextPageId = 2;
            private int pageLeft = 1;
            private string token = string.Empty;
            private long start;
            private long end;

            /// <summary>
            /// Gets or sets the current page ID
            /// </summary>
            public int CurrentPageId
            {
                get { return this.curPageId; }
                set { this.curPageId = value; }

            }

            /// <summary>
            /// Gets or sets the next page ID
            /// </summary>
            public int NextPageId
            {
                get { return this.nextPageId; }
                set { this.nextPageId = value; }
            }

            /// <summary>
            /// Gets or sets the pages left
            /// </summary>
            public int PageLeft
            {
                get { return this.pageLeft; }
                set { this.pageLeft = value; }
            }

            /// <summary>
            /// Gets or sets a token for this export operation
            /// </summary>
            public string Token
            {
                get { return this.token; }
                set { this.token = value; }
            }

            /// <summary>
            /// Gets or sets the starting page Id for this batch of data
            /// </summary>
            public long Start
            {
                get { return this.start; }
                set { this.start = value; }
            }

            /// <summary>
            /// Gets or sets the ending page Id for this batch of data
            /// </summary>
            public long End
            {
                get { return this.end; }
                set { this.end = value; }
            }

        }

        /// <summary>
        /// The OPExportResult class represents the result of an electronic document export call, with the ability
        /// to access export data in ranges until all the data is accessed.
        /// </summary>
        public class OPExportResult : OPResult
        {
            private long size;
            private string extension = string.Empty;
            private string token = string.Empty;
            /// <summary>
            /// RangeData holds only the current range. Callers keep requesting ranges with Token
            /// until all data is read.
            /// </summary>
            private byte[] rangeData = new byte[0];

            public OPExportResult() {}

            /// <summary>
            /// Initializes a new instance of OPExportResult class using the specified exception
            /// </summary>
            /// <param name="ex">The exception</param>
            public OPExportResult(Exception ex)
                :base(ex)
            {}

            /// <summary>
            /// Gets or sets a data to be returned for this range
            /// </summary>
            public byte[] RangeData
            {
                get { return this.rangeData; }
                set { this.rangeData = value; }
            }

            /// <summary>
            /// Gets or sets a token for this export operation
            /// </summary>
            public string Token
            {
                get { return this.token; }
                set { this.token = value; }
            }

            /// <summary>
            /// Gets or sets total size of the exported document. This only applies to electronic document export. 
            /// For document image export, the service will execute another call to get the size of the document.
            /// </summary>
            public long Size
            {
                get { return this.size; }
                set { this.size = value; }
            }

            /// <summary>
            /// Gets or sets the file extension
            /// </summary>
            public string Extension
            {
                get { return this.extension; }
                set { this.extension = value; }
            }
        }

        /// <summary>
        /// The OPDocImagesExportResult class represents the result of a document full-image export call, with the ability
        /// to access export data in ranges until all the data is accessed.
        /// </summary>
        public class OPDocImagesExportResult : OPResult
        {
            /// <summary>
            /// These defaults describe a result before any page was exported. PageLeft starts at 1,
            /// so a fresh result does not read as finished.
            /// </summary>
            private int nextPageId = 1;
            private int pageLeft = 1;
            private long size;
            private string token = string.Empty;
            private byte[] rangeData = new byte[0];

            public OPDocImagesExportResult() { }

            /// <summary>
            /// Initializes a new instance of OPDocImagesExportResult class using the specified exception
            /// </summary>
            /// <param name="ex">The exception</param>
            public OPDocImagesExportResult(Exception ex)
                :base(ex)
            { }

            /// <summary>
            /// Gets or sets the next page ID
            /// </summary>
            public int NextPageId
            {
                get { return this.nextPageId; }
                set { this.nextPageId = value; }
            }

            /// <summary>
            /// Gets or sets the pages left
            /// </summary>
            public int PageLeft
            {
                get { return this.pageLeft; }
                set { this.pageLeft = value; }
            }

            /// <summary>
            /// Gets or sets a data to hold for this range
            /// </summary>
            public byte[] RangeData
            {
                get { return this.rangeData; }
                set { this.rangeData = value; }
            }

            /// <summary>
            /// Gets or sets a token for this export operation
            /// </summary>
            public string Token
            {
                get { return this.token; }
                set { this.token = value; }
            }

            public long Size
            {
                get { return this.size; }
                set { this.size = value; }
            }
        }

        /// <summary>
        /// The OPImportResult class represents the result returned from an import of an Electronic document.
        /// </summary>
        public class OPImportResult : OPResult
        {
            public OPImportResult()
            { }

            /// <summary>
            /// Initializes a new instance of OPImportResult class using the specified exception
            /// </summary>
            /// <param name="ex">The exception</param>
            public OPImportResult(Exception ex)
                :base(ex)
            {}

        }

        /// <summary>
        /// The object that contains a signature verification status. This is a subset of ILFSigVerificationStatus.
        /// </summary>
        public partial class OPSigVerification
        {
            private OPVerificationStatus status;
            private int errorCode;
 
            /// <summary>
            /// Gets or sets the aggregate status level
            /// </summary>
            public OPVerificationStatus Status
            {
                get { return this.status; }
                set { this.status = value;}
            }

            /// <summary>
            /// Gets or sets the date and time of the verification
            /// </summary>
            public DateTime VerificationDateTime
            {
                // Backed by validateTime and msg, which are declared in another part of this
                // partial class.
                get { return this.validateTime; }
                set { this.validateTime = value;}
            }

            /// <summary>
            /// Gets or sets the error message, if an error has occurred
            /// </summary>
            public string ErrorMessage
            {
                get { return this.msg; }
                set { this.msg = value; }
            }

            /// <summary>
            /// Gets or sets the description error code, if an error has occurred
            /// </summary>
            public int ErrorCode
            {
                get { return this.errorCode; }
                set { this.errorCode = value; }
            }
        }

    }
}
