namespace Obnevio.Connection.Lfso
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The metadata definitions (templates, fields, tags, volumes, stamps, link types) and
    /// business processes of the repository. The lookups by name throw when there is none.
    /// </summary>
    public partial class LFRepository
    {
        /// <summary>
        /// The connection the repository was opened on (set by the connection).
        /// </summary>
        public LFConnection Connection { get; internal set; }

        public string ServerName
        {
            get { return this.Database.Server.Name; }
        }

        public string GUID
        {
            get { return this.Database.GUID; }
        }

        public object GetTemplateByName(string name)
        {
            return this.Database.GetTemplateByName(name);
        }

        public object GetTemplateFieldByName(string name)
        {
            return this.Database.GetTemplateFieldByName(name);
        }

        public object GetTagByName(string name)
        {
            return this.Database.GetTagByName(name);
        }

        public object GetVolumeByName(string name)
        {
            return this.Database.GetVolumeByName(name);
        }

        public object GetPublicStampByName(string name)
        {
            return this.Database.GetPublicStampByName(name);
        }

        public IList<LFLinkType> GetAllLinkTypes()
        {
            List<LFLinkType> linkTypes = new List<LFLinkType>();
            foreach (LFSO91Lib.LFLinkType linkType in this.Database.GetAllLinkTypes())
            {
                linkTypes.Add(new LFLinkType(this, linkType));
            }
            return linkTypes;
        }

        public LFBusinessProcessDatabase GetBusinessProcessDatabase()
        {
            return new LFBusinessProcessDatabase(this, this.Database.GetBusinessProcessDatabase());
        }
    }

    /// <summary>
    /// A kind of link between two entries: its source and target names.
    /// </summary>
    public class LFLinkType : LFObject
    {
        private readonly LFRepository repository;

        internal LFLinkType(LFRepository repository, LFSO91Lib.LFLinkType linkType)
            : base(linkType)
        {
            this.repository = repository;
        }

        public override LFRepository Repository
        {
            get { return this.repository; }
        }

        public string SourceName
        {
            get { return ((LFSO91Lib.LFLinkType)this.BackingObject).SourceName; }
        }

        public string TargetName
        {
            get { return ((LFSO91Lib.LFLinkType)this.BackingObject).TargetName; }
        }
    }

    /// <summary>
    /// The business processes of a repository.
    /// </summary>
    public class LFBusinessProcessDatabase : LFObject
    {
        private readonly LFRepository repository;

        internal LFBusinessProcessDatabase(LFRepository repository, LFSO91Lib.LFBusinessProcessDatabase database)
            : base(database)
        {
            this.repository = repository;
        }

        public override LFRepository Repository
        {
            get { return this.repository; }
        }

        public LFBusinessProcess LookupProcessByID(int id)
        {
            return new LFBusinessProcess(this.repository, ((LFSO91Lib.LFBusinessProcessDatabase)this.BackingObject).LookupProcessByID(id));
        }
    }

    /// <summary>
    /// A business process of the repository: its starting instructions, security policy and
    /// whether it can be started. Changes are kept until Update.
    /// </summary>
    public class LFBusinessProcess : LFObject
    {
        private readonly LFRepository repository;

        internal LFBusinessProcess(LFRepository repository, LFSO91Lib.LFBusinessProcess process)
            : base(process)
        {
            this.repository = repository;
            this.StartInstructions = Convert.ToString(process.StartInstructions);
            this.SecurityPolicy = Convert.ToString(process.SecurityPolicy);
            this.IsActive = !string.IsNullOrEmpty(this.StartInstructions);
        }

        public override LFRepository Repository
        {
            get { return this.repository; }
        }

        public LFConnection Connection
        {
            get { return this.repository.Connection; }
        }

        public int Id
        {
            get { return ((LFSO91Lib.LFBusinessProcess)this.BackingObject).ID; }
        }

        public string Name
        {
            get { return ((LFSO91Lib.LFBusinessProcess)this.BackingObject).Name; }
        }

        public string StartInstructions { get; set; }

        public string SecurityPolicy { get; set; }

        /// <summary>
        /// The process definition; the repository client library gives none.
        /// </summary>
        public string Definition
        {
            get { return string.Empty; }
        }

        public bool IsActive { get; set; }

        /// <summary>
        /// Saves the changes to the repository. The repository client library (its stand-in here)
        /// offers no way to change a business process, so this throws.
        /// </summary>
        public void Update()
        {
            throw new NotSupportedException("The repository client library cannot change business processes.");
        }
    }
}
