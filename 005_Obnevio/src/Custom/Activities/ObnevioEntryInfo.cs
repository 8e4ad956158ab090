using System;
using System.Drawing.Design;
using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Compiler;
using System.Workflow.ComponentModel.Serialization;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.Activities;
using Obnevio.Serialization;

namespace Obnevio.Custom.Activities
{
    /// <summary>
    ///  Specifies information about a Obnevio entry.
    /// </summary>
    [Serializable]
    public class ObnevioEntryInfo : ICloneable, IEquatable<ObnevioEntryInfo>
    {
        public enum EntryTarget
        {
            StartingEntry,
            FirstEntry,
            SecondEntry
        }

        /// <summary>
        /// This field is never left null. Every constructor either assigns a fresh instance or puts
        /// back an empty one when it is given null.
        /// </summary>
        private EntryInformation82 actualInfo = new EntryInformation82();

        public ObnevioEntryInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObnevioEntryInfo"/> class.
        /// </summary>
        /// <param name="entryId">Entry ID</param>
        /// <param name="fullPath">Full path given to the entry</param>
        /// <param name="entryGuid">Entry Guid</param>
        /// <param name="repository">Repository name where the target Obnevio entry exists</param>
        /// <param name="server">Server name where the target Obnevio entry exists.</param>
        public ObnevioEntryInfo(int entryId, string fullPath, Guid entryGuid, string repository, string server)
        {
            actualInfo = new EntryInformation82(fullPath, entryId, repository, server, entryGuid);
        }

        public ObnevioEntryInfo(EntryInformation82 workflowEntry)
        {
            // A clone is stored, so later changes to the caller's EntryInformation82 do not reach
            // this object.
            actualInfo = workflowEntry.Clone();
        }

        /// <summary>
        /// Creates a <see cref="EntryInformation82" /> object for single-entry activities based on the supplied activity
        /// </summary>
        /// <param name="context">Activity execution context</param>
        /// <param name="activity">Single-entry activity the information will be calculated from.</param>
        public ObnevioEntryInfo(ActivityExecutionContext context, CustomSingleEntryActivity activity) : this(context, activity, false)
        {
        }

        /// <summary>
        /// Creates a <see cref="EntryInformation82" /> object for single-entry activities based on the supplied activity
        /// </summary>
        /// <param name="context">Activity execution context</param>
        /// <param name="activity">Single-entry activity the information will be calculated from.</param>
        /// <param name="getStartingEntry">If true will create the entry for the starting entry, even if the entry argument is bound</param>
        public ObnevioEntryInfo(ActivityExecutionContext context, CustomSingleEntryActivity activity, bool getStartingEntry)
        {
            // When getStartingEntry is true, the activity's starting entry is used even if the
            // activity's entry argument is bound.
            actualInfo = getStartingEntry ? activity.GetStartingEntryInformationInternal(context) : activity.GetEntryInformationInternal(context);
            if (actualInfo == null) actualInfo = new EntryInformation82();
        }

        public ObnevioEntryInfo(ActivityExecutionContext context, CustomDoubleEntryActivity activity, EntryTarget target)
        {
            switch (target)
            {
                case EntryTarget.StartingEntry:
                    actualInfo = activity.GetStartingEntryInformationInternal(context);
                    break;
                case EntryTarget.SecondEntry:
                    actualInfo = activity.GetSecondEntryInternal(context);
                    break;
                case EntryTarget.FirstEntry:
                // Any target value that is not listed falls back to the first entry.
                default:
                    actualInfo = activity.GetEntryInformationInternal(context);
                    break;
            }
            if (actualInfo == null) actualInfo = new EntryInformation82();
        }

        #region LFSO Constructors

        /// <summary>
        /// The repository name and server are taken from the connection. This assumes
        /// LiteConnection is an LFObject, and the cast throws if it is not.
        /// </summary>
        public ObnevioEntryInfo(LFSO80Lib.ILFEntry lfsoEntry, ConnectionWrapper wrapper)
            : this(lfsoEntry, ((Obnevio.Connection.Lfso.LFObject)wrapper.LiteConnection).Repository.DatabaseName, wrapper.LiteConnection.ServerName)
        {
        }

        public ObnevioEntryInfo(LFSO80Lib.ILFEntry lfsoEntry, string repository, string server)
        {
            // The entry GUID string must be in a format that Guid accepts, or FormatException is
            // thrown.
            actualInfo = new EntryInformation82(lfsoEntry.FullPath, lfsoEntry.ID, repository, server, new Guid(lfsoEntry.EntryGUID));
        }
        public ObnevioEntryInfo(LFSO81Lib.ILFEntry lfsoEntry, ConnectionWrapper wrapper)
            : this(lfsoEntry, ((Obnevio.Connection.Lfso.LFObject)wrapper.LiteConnection).Repository.DatabaseName, wrapper.LiteConnection.ServerName)
        {
        }

        public ObnevioEntryInfo(LFSO81Lib.ILFEntry lfsoEntry, string repository, string server)
        {
            actualInfo = new EntryInformation82(lfsoEntry.FullPath, lfsoEntry.ID, repository, server, new Guid(lfsoEntry.EntryGUID));
        }

        public ObnevioEntryInfo(LFSO82Lib.ILFEntry lfsoEntry, ConnectionWrapper wrapper)
            : this(lfsoEntry, ((Obnevio.Connection.Lfso.LFObject)wrapper.LiteConnection).Repository.DatabaseName, wrapper.LiteConnection.ServerName)
        {
        }

        public ObnevioEntryInfo(LFSO82Lib.ILFEntry lfsoEntry, string repository, string server)
        {
            actualInfo = new EntryInformation82(lfsoEntry.FullPath, lfsoEntry.ID, repository, server, new Guid(lfsoEntry.EntryGUID));
        }

        public ObnevioEntryInfo(LFSO83Lib.ILFEntry lfsoEntry, ConnectionWrapper wrapper)
            : this(lfsoEntry, ((Obnevio.Connection.Lfso.LFObject)wrapper.LiteConnection).Repository.DatabaseName, wrapper.LiteConnection.ServerName)
        {
        }

        public ObnevioEntryInfo(LFSO83Lib.ILFEntry lfsoEntry, string repository, string server)
        {
            actualInfo = new EntryInformation82(lfsoEntry.FullPath, lfsoEntry.ID, repository, server, new Guid(lfsoEntry.EntryGUID));
        }

        public ObnevioEntryInfo(Obnevio.RepositoryAccess.EntryInfo lfsoEntry, ConnectionWrapper wrapper)
            : this(lfsoEntry, ((Obnevio.Connection.Lfso.LFObject)wrapper.LiteConnection).Repository.DatabaseName, wrapper.LiteConnection.ServerName)
        {

        }

        public ObnevioEntryInfo(Obnevio.RepositoryAccess.EntryInfo lfsoEntry, string repository, string server)
        {
            actualInfo = new EntryInformation82(lfsoEntry.Path, lfsoEntry.Id, repository, server, lfsoEntry.Uuid);
        }

        #endregion
        /// <summary>
        /// Gets or sets the server name.
        /// </summary>
        /// <value>
        /// The server.
        /// </value>
        public string Server
        {
            get { return actualInfo.Server; }
            set { actualInfo.Server = value; }
        }

        /// <summary>
        /// Gets or sets the repository name.
        /// </summary>
        /// <value>
        /// The repository.
        /// </value>
        public string Repository
        {
            get { return actualInfo.Repository; }
            set { actualInfo.Repository = value; }
        }

        /// <summary>
        /// Gets or sets the full path.
        /// </summary>
        /// <value>
        /// The full path.
        /// </value>
        public string FullPath
        {
            get { return actualInfo.FullPath; }
            set { actualInfo.FullPath = value; }
        }

        /// <summary>
        /// Gets or sets the entry's ID number.
        /// </summary>
        /// <value>
        /// The entry ID.
        /// </value>
        public int Id
        {
            get { return actualInfo.Id; }
            set { actualInfo.Id = value; }
        }

        /// <summary>
        /// Gets the name of the entry.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return actualInfo.Name; }
        }

        /// <summary>
        /// Gets the directory of the entry.
        /// </summary>
        /// <value>
        /// The directory.
        /// </value>
        public string Directory
        {
            get { return actualInfo.Path; }
        }

        /// <summary>
        /// Gets or sets the guid of the entry.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        public Guid Guid
        {
            get { return actualInfo.Guid; }
            set { actualInfo.Guid = value; }
        }

        /// <summary>
        /// Converting out gives a clone, so changing the result does not change this entry.
        /// </summary>
        public static explicit operator EntryInformation82(ObnevioEntryInfo entry)
        {
            return entry.actualInfo.Clone();
        }

        public static explicit operator ObnevioEntryInfo(EntryInformation82 entry)
        {
            return new ObnevioEntryInfo(entry);
        }

        /// <summary>
        /// Creates a clone of the ObnevioEntryInfo
        /// </summary>
        /// <returns></returns>
        public ObnevioEntryInfo Clone()
        {
            // The new instance clones actualInfo, so the two copies do not share any state.
            return new ObnevioEntryInfo(this.actualInfo);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #region IEquatable<ObnevioEntryInfo> Members

        /// <summary>
        /// Two entries are equal only when the Id and Guid match exactly and the path, server and
        /// repository match without regard to case. GetHashCode is not overridden.
        /// </summary>
        public bool Equals(ObnevioEntryInfo other)
        {
            if (other != null
                && other.Id == this.Id
                && other.Guid == this.Guid
                && string.Equals(other.FullPath, this.FullPath, StringComparison.OrdinalIgnoreCase)
                && string.Equals(other.Server, this.Server, StringComparison.OrdinalIgnoreCase)
                && string.Equals(other.Repository, this.Repository, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Returns the Full path of the entry
        /// </summary>
        /// <returns>FullPath</returns>
        public override string ToString()
        {
            return FullPath;
        }

        /// <summary>
        /// Returns the task entry information.
        /// </summary>
        /// <returns>Entry information</returns>
        internal ObnevioTaskEntry ToTaskEntry()
        {
            // The task entry is given a clone, so this instance stays separate from it.
            return new ObnevioTaskEntry(this.actualInfo.Clone());
        }
    }
}
