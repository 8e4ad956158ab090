/*
 * Holds one user's profile as a serializable ProfileInfo: the base fields, its own activity and
 * update timestamps, and a set of display, help, licensing and registration settings. The
 * constructor copies the two dates into private fields. The overridden LastActivityDate and
 * LastUpdatedDate getters return those fields, so NoteActivity and NoteUpdated can move them later
 * without touching the base values. The constructor gives starting values to every setting except
 * Columns, HiddenColumns and the three LastLicensedTo strings, which stay null until assigned.
 */
using System;
using System.Web;
using System.Web.Profile;

namespace WebAdmin
{
    [Serializable]
    public class LfProfileProperty : ProfileInfo
    {
        const string SPLITTER = ",";
        
        /// <summary>
        /// Backing value for the overridden LastActivityDate; it starts as the constructor argument
        /// and changes only through NoteActivity or NoteUpdated.
        /// </summary>
        private DateTime lastAct;
        /// <summary>
        /// Backing value for LastUpdatedDate; only the constructor and NoteUpdated write it.
        /// </summary>
        private DateTime lastUpdated;

        public LfProfileProperty(
            string username,
            bool isAnonymous,
            DateTime lastActivityDate,
            DateTime lastUpdatedDate,
            int size)
            : base(username, isAnonymous, lastActivityDate, lastUpdatedDate, size)
        {
            lastAct = lastActivityDate;
            lastUpdated = lastUpdatedDate;

            // The registration lists start as zero-length arrays rather than null, so a new
            // profile can be enumerated without a null check.
            this.RegisteredServers = new RegisteredServer[0]; 
            this.RegisteredRepositories = new RegisteredRepository[0];
            // Flag-like settings are kept as strings such as "1", "0" or "false"; HelpLocal is the
            // only bool among them.
            this.ShowNote = "1";
            this.ShowEmailNotification = "1";
            this.TimeZone = "";
            this.UseHijri = "0";
            this.HelpLocal = false;
            this.NeedSystemCheck = "false";
            this.AutoLoginChecked = "false";
            this.Language = "";
            // Bitwise OR of the TEXT and IMAGE flags, so the default ToolbarType has both flags
            // set.
            this.ToolbarType = TType.TEXT | TType.IMAGE;
            this.HelpLocation = 0;
            this.AdditionServerList = "";
            this.RegisteredDPs = new RegisteredDistributeProcess[0];
            this.Registeredqfa = new RegisteredQuickFieldsAgent[0];
            this.GridCustomSettings = new GridSettings[0]; 
        }

        // Override the last activity date
        public override DateTime LastActivityDate
        {
            get { return lastAct; }
        }

        // This class doesn't have a built-in activity date so we'll create a class method for this purpose
        public void NoteActivity()
        {
            // Uses local time from DateTime.Now, not UTC, the same as NoteUpdated.
            lastAct = DateTime.Now;
        }

        // Override the last updated date
        public override DateTime LastUpdatedDate
        {
            get { return lastUpdated; }
        }

        // Create a new mechanism to note an update happened
        //		- Note: Often you'll want to note both an update (normally associated with
        //			   updating property values) and an activity at the same time
        public void NoteUpdated()
        {
            // The chained assignment gives both timestamps the same DateTime.Now value, read once.
            lastAct = lastUpdated = DateTime.Now;
        }

        /// <summary>
        /// This pair of attributes repeats on every setting below: it allows anonymous users and
        /// names the XmlFileProfileProvider provider.
        /// </summary>
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public string ShowNote { get; set; }
        
        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public string ShowEmailNotification { get; set; }
        
        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public string TimeZone { get; set; }
        
        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public string UseHijri { get; set; }
        
        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public bool HelpLocal { get; set; }
        
        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public string NeedSystemCheck { get; set; }
        
        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public string AutoLoginChecked { get; set; }
        
        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public string Language { get; set; }

        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public TType ToolbarType { get; set; }
        
        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public int HelpLocation { get; set; }
        
        
        /// <summary>
        /// Columns gets no constructor default, so it is null on a new instance until something
        /// assigns it.
        /// </summary>
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public string Columns { get; set; }

        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public string HiddenColumns { get; set; }
        
        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public string AdditionServerList { get; set; }

        /// <summary>
        /// LastLicensedToUser, LastLicensedToCompany and LastLicensedToServer also get no
        /// constructor default and start null.
        /// </summary>
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public string LastLicensedToUser { get; set; }

        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public string LastLicensedToCompany { get; set; }

        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public string LastLicensedToServer { get; set; }

        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public RegisteredServer[] RegisteredServers { get; set; }
        
        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public RegisteredRepository[] RegisteredRepositories { get; set; }
        
        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public RegisteredDistributeProcess[] RegisteredDPs { get; set; }
        
        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public RegisteredQuickFieldsAgent[] Registeredqfa { get; set; }
        
        
        [SettingsAllowAnonymous(true), ProfileProvider("XmlFileProfileProvider")]
        public GridSettings[] GridCustomSettings { get; set; }
    }
}
