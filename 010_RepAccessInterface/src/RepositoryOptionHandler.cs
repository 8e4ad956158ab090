/*
 * Reads and writes repository-wide settings for a web admin front end, working through the session
 * of the single connection given to the constructor. Core options move between the repository's
 * option object and a WebRepositoryOption: LoadRepositoryOptions fills one, and
 * SetRepositoryOptionsGeneral copies one back and saves it. Outlook import settings are stored as
 * attributes on the trustee for SID S-1-1-0, under keys built from the constant prefixes.
 * SetOutlookImport writes that flag value, the template and the field mappings, and
 * GetFieldsProperty reads the mappings back for one template. Both setters finish by calling
 * LoadRepositoryOptions, so callers get back the state as stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using Obnevio.RepositoryAccess;
using WebAdminShared.DataObjects;
using WebAdminUtil;
using RepAccessInterface;
using WebAdminResources;

namespace RepAccessInterface
{
    using WebAdminShared.Interfaces;
    
    internal class RepositoryOptionHandler : IRepositoryOption
    {
        /// <summary>
        /// Outlook import attribute keys are this prefix joined to one of the names below. For
        /// example, the template key is "[SETTINGS]MsgImp_Template", and a field mapping key is
        /// "[SETTINGS]MsgImp_Field_" followed by the field name.
        /// </summary>
        internal const string PREFEXOUTLOOK = "[SETTINGS]";
        internal const string DEFAULTTEMPLATE = "MsgImp_Template";
        internal const string DEFAULTBEHAVIOR = "MsgImp_OptionFlags";
        internal const string DEFAULTFIELD = "MsgImp_Field_";
        /// <summary>
        /// Set once in the constructor; its Session provides the repository, privileges and locale
        /// for every method.
        /// </summary>
        private RepositoryConnection m_repConn;

        /// <summary>
        /// The attachment choice sits inside the 0x00f0 mask: LEAVE and FILE are separate bits, and
        /// BOTH is their union, 0x10 | 0x20 = 0x30. APPLYFIELDS and FILELIST are independent bits
        /// above the mask, so they combine freely with any attachment choice.
        /// </summary>
        internal enum AttachOptions
        {
            MSGOPT_ATCH_LEAVE = 0x0010,
            MSGOPT_ATCH_FILE = 0x0020,
            MSGOPT_ATCH_BOTH = 0x0030,
            MSGOPT_ATCH_MASK = 0x00f0,
            MSGOPT_APPLYFIELDS = 0x0100,      //apply email fields to entry
            MSGOPT_FILELIST = 0x0200,         //file with t.xt list of distr addr
        }

        internal RepositoryOptionHandler(RepositoryConnection repConn)
        {
            m_repConn = repConn;
        }

        /// <summary>
        /// Returns true if has priv ConfigureSettings, false otherwise.
        /// </summary>
        public bool HasConfigureSettingsPrivileges()
        {
            // The same check is repeated inside the load methods, so callers do not need to call
            // this first.
            return m_repConn.Session.HasAnyPrivileges(Privileges.ConfigureSettings);
        }

        /// <summary>
        /// Load the database information (WebDatabaseInfo) corresponding to the admin 
        /// connection group.
        /// </summary>
        /// <returns>WebDatabaseInfo</returns>
        public WebDatabaseInfo LoadDatabaseInfo()
        {
            WebDatabaseInfo webInfo = new WebDatabaseInfo();
            Repository repo = new Repository(m_repConn.Session.Repository);
            webInfo.RepositoryPath = repo.RepositoryPath;
            webInfo.HasPriConfigureSettings = m_repConn.Session.HasAnyPrivileges(Privileges.ConfigureSettings);

            // Without the privilege, only the path and the flag are filled in, and the driver,
            // data source, database and user fields keep their defaults.
            if (webInfo.HasPriConfigureSettings == false)
            {
                return webInfo;
            }

            DatabaseInfo dbInfo = Repository.GetDatabaseInfo(m_repConn.Session);
            webInfo.Driver = dbInfo.Driver;
            webInfo.DataSource = dbInfo.DataSource;
            webInfo.DatabaseName = dbInfo.DatabaseName;
            webInfo.UserName = dbInfo.UserId;
            webInfo.IsTrustedAuthUsed = dbInfo.IsTrustedAuthUsed;

            return webInfo;
        }

        /// <summary>
        /// Load last session log in information if setting Display last logof info has 
        /// been enabled.
        /// </summary>
        /// <returns>null if the setting is disabled</returns>
        public LastSessionLoginInfo LoadDisplayLastLogin()
        {
            // The options and the locale are fetched before the setting is checked, so a disabled
            // setting still costs both calls.
            RepositoryOptions option = Repository.GetOptions(m_repConn.Session);
            SessionLocale locale = m_repConn.Session.GetSessionLocale();
            if (option.DisplayLastLogin == false)
            {
                return null;
            }

            LastSessionLoginInfo session = new LastSessionLoginInfo();
            // Both times are formatted before the zero check, so a never-set time is still
            // formatted rather than skipped.
            session.LastLogIn = locale.Format(m_repConn.Session.LastLogIn, LocaleFormat.Full);
            session.LastLogOut = locale.Format(m_repConn.Session.LastLogOut, LocaleFormat.Full);
            // A zero tick count is the default DateTime. If either time was never recorded,
            // FirstLogin is true.
            if (m_repConn.Session.LastLogIn.Ticks == 0 ||
                m_repConn.Session.LastLogOut.Ticks == 0)
            {
                session.FirstLogin = true;
            }
            else
            {
                session.FirstLogin = false;
            }
            return session;
        }

        /// <summary>
        /// Load the repository option information corresponding to the admin connection
        /// group
        /// </summary>
        /// <returns>WebRepositoryOption</returns>
        public WebRepositoryOption LoadRepositoryOptions()
        {
            WebRepositoryOption webOption=new WebRepositoryOption();
            webOption.HasPriConfigureSettings = m_repConn.Session.HasAnyPrivileges(
                Privileges.ConfigureSettings);
            Repository repo = new Repository(m_repConn.Session.Repository);
            RepositoryOptions rOption;

            rOption = Repository.GetOptions(m_repConn.Session);
            // Zero passes means overwrite is off, and NumberOfWipePasses keeps its default.
            // SetRepositoryOptionsGeneral maps OverWrite false back to zero.
            if (rOption.NumberOfWipePasses == 0)
            {
                webOption.OverWrite = false;
            }
            else
            {
                webOption.OverWrite = true;
                webOption.NumberOfWipePasses = rOption.NumberOfWipePasses;
            }
            webOption.ConflictNumberWidth = rOption.ConflictNumberWidth;
            webOption.SaveStickyNoteHistory = rOption.SaveStickyNoteHistory;
            webOption.SearchCollationRule = rOption.SearchCollationRule;
            webOption.BackgroundThumbnailGenerator = rOption.BackgroundThumbnailGenerator;

            webOption.DefaultEntryOwner = new AccessControlTrusee();
            // An empty stored SID falls back to S-1-3-0, which the checks below classify as
            // Creator.
            webOption.DefaultEntryOwner.ID = rOption.DefaultEntryOwnerSid == "" ?
                "S-1-3-0" : rOption.DefaultEntryOwnerSid;
            AccountReference acct;
            try
            {
                // SecurityIdentifier throws on a malformed SID string, and account resolution can
                // fail. Both cases land in the catch, which shows the raw SID as the name and the
                // type as Unknown.
                acct = new AccountReference(
                        new SecurityIdentifier(webOption.DefaultEntryOwner.ID),
                        m_repConn.Session);
                webOption.DefaultEntryOwner.Name = (acct.TrusteeType == TrusteeType.LDAP ?
                    acct.LdapFriendlyName : acct.AccountName);
                // The well-known SID checks run before the trustee type checks, so S-1-1-0 and
                // S-1-3-0 map to Everyone and Creator whatever type the account reports.
                if (string.Equals(webOption.DefaultEntryOwner.ID, 
                    "S-1-1-0", StringComparison.OrdinalIgnoreCase))
                {
                    webOption.DefaultEntryOwner.Type = WebTrusteeType.Everyone;
                }
                else if (string.Equals(webOption.DefaultEntryOwner.ID,
                    "S-1-3-0", StringComparison.OrdinalIgnoreCase))
                {
                    webOption.DefaultEntryOwner.Type = WebTrusteeType.Creator;
                }
                else if (acct.TrusteeType == TrusteeType.Group)
                {
                    webOption.DefaultEntryOwner.Type = WebTrusteeType.ObnevioGroup;
                }
                else if (acct.TrusteeType == TrusteeType.Role)
                {
                    webOption.DefaultEntryOwner.Type = WebTrusteeType.Role;
                }
                else if (acct.TrusteeType == TrusteeType.LDAP)
                {
                    if (acct.IsUser)
                    {
                        webOption.DefaultEntryOwner.Type = WebTrusteeType.LdapUser;
                    }
                    else
                    {
                        webOption.DefaultEntryOwner.Type = WebTrusteeType.LdapGroup;
                    }
                }
                else if (acct.TrusteeType == TrusteeType.Windows)
                {
                    if (acct.IsUser)
                    {
                        webOption.DefaultEntryOwner.Type = WebTrusteeType.WindowsUser;
                    }
                    else
                    {
                        webOption.DefaultEntryOwner.Type = WebTrusteeType.WindowsGroup;
                    }
                }
                else
                {
                    webOption.DefaultEntryOwner.Type = WebTrusteeType.Unknown;
                }
            }
            catch (Exception)
            {
                webOption.DefaultEntryOwner.Name = webOption.DefaultEntryOwner.ID;
                webOption.DefaultEntryOwner.Type = WebTrusteeType.Unknown;
            }
            
            webOption.CounterTokenValue = rOption.CounterTokenValue;
            // Same convention as the wipe passes: zero minutes means idle disconnect is off, and
            // any other value is kept as the timeout.
            if (rOption.IdleLogoutMinutes == 0)
            {
                webOption.IdleDisconnect = false;
            }
            else
            {
                webOption.IdleDisconnect = true;
                webOption.NumberOfInactivityMinute = rOption.IdleLogoutMinutes;
            }

            webOption.DisplayLastLogin = rOption.DisplayLastLogin;
            // The server is found by the repository's server name and port. Its feature list, not
            // a session privilege, decides whether the records management options are loaded.
            Server server = WebNetUtil.GetServer(m_repConn.Session.Repository.ServerName,
                 m_repConn.Session.Repository.Port);
            webOption.HasManageRMPrivilege = server.Features.Contains(FEATURE.FEATURE_RECORDS_MANAGEMENT);
            if (webOption.HasManageRMPrivilege)
            {
                // When the feature is absent, these two values keep their defaults on the returned
                // object.
                webOption.RequireUniqueSeriesCode = rOption.RequireUniqueSeriesCode;
                webOption.TransferOrAccessionToNARA = rOption.TransferOrAccessionToNARA;
            }

            string option = "";
            string template = "";

            // Outlook import settings are attributes of the S-1-1-0 trustee, so there is one
            // shared set for the repository rather than one per user.
            AccountReference acc = new AccountReference(new SecurityIdentifier("S-1-1-0"), m_repConn.Session);
            TrusteeAttributeCollection attri = Trustee.GetAttributes(acc, m_repConn.Session);
            try
            {
                // A missing key throws from the indexer. The catch leaves option as "", so no
                // attachment or flag values are set.
                option = attri[PREFEXOUTLOOK + DEFAULTBEHAVIOR].ToString();
            }
            catch (Exception)
            {
                //no option value configured
            }
            if (option != "")
            {
                // Throws if the stored value is not a decimal integer. For example, 800 (0x0320)
                // masks to 0x20 and gives FileSeparately, and bits 0x100 and 0x200 set ApplyEMailField and
                // FileDistributionList.
                int behavior = Int32.Parse(option);
                switch (behavior & (int)AttachOptions.MSGOPT_ATCH_MASK)       //get the checkbox selection for attachment handling
                {
                    case (int)AttachOptions.MSGOPT_ATCH_FILE:
                        webOption.AttachOption = AttachmentOption.FileSeparately;
                        break;
                    case (int)AttachOptions.MSGOPT_ATCH_BOTH:
                        webOption.AttachOption = AttachmentOption.LeaveInAndFileCopy;

                        break;
                    // LEAVE (0x10), a zero nibble or any unknown nibble value all show as LeaveInEmailDocument.
                    default:
                        webOption.AttachOption = AttachmentOption.LeaveInEmailDocument;

                        break;
                }

                if ((behavior & (int)AttachOptions.MSGOPT_APPLYFIELDS) == 0)
                {
                    webOption.ApplyEMailField = false;
                }
                else
                {
                    webOption.ApplyEMailField = true;
                }
                if ((behavior & (int)AttachOptions.MSGOPT_FILELIST) == 0)
                {
                    webOption.FileDistributionList = false;
                }
                else
                {
                    webOption.FileDistributionList = true;
                }
            }
            try
            {
                // A missing template key leaves DefaultTemplate as "", which SetOutlookImport
                // treats as removing the key.
                template = attri[PREFEXOUTLOOK + DEFAULTTEMPLATE].ToString();
            }
            catch (Exception)
            {
                //no option value configured
            }
            webOption.DefaultTemplate = template;
            List<string> templateNames = new List<string>();
            // Every template in the repository is listed so the caller can offer them as choices
            // for DefaultTemplate.
            TemplateInfoReader r = Template.EnumAll(m_repConn.Session);
            foreach (TemplateInfo t in r)
            {
                templateNames.Add(t.Name);
            }
            webOption.TemplateNames = templateNames.ToArray();
            // The disabled flag is copied as is, and SetRepositoryOptionsGeneral writes
            // VersionTracking back to VersionTrackingDisabled unchanged, so a load followed by a
            // save keeps the stored value.
            webOption.VersionTracking = rOption.VersionTrackingDisabled;

            //always redact for web
            {
                string val = "";
                // The value counts as true when it is "1" or "true" in any case, and bool.ToString
                // in SetRepositoryOptionsGeneral writes "True" or "False", which this matches. If
                // the key is absent, the property keeps its default.
                if (rOption.TryGetValue("AlwaysRedactForWebLink", out val))
                {
                    webOption.AlwaysRedactForWebLink = (val == "1" || val.Equals("true", StringComparison.OrdinalIgnoreCase));
                }
            }
            return webOption;
        }

        /// <summary>
        /// Set the repository option based upon the input parameter on the admin connection
        /// group
        /// </summary>
        /// <param name="webOption">WebRepositoryOption</param>
        /// <returns>WebRepositoryOption</returns>
        public WebRepositoryOption SetRepositoryOptionsGeneral(
            WebRepositoryOption webOption)
        {
            RepositoryOptions rOption;

            rOption = Repository.GetOptions(m_repConn.Session);
            // Inverse of the load mapping: OverWrite false stores zero passes, whatever
            // NumberOfWipePasses holds.
            rOption.NumberOfWipePasses = webOption.OverWrite == false ? 
                0 : webOption.NumberOfWipePasses;
            rOption.ConflictNumberWidth = webOption.ConflictNumberWidth;
            rOption.SaveStickyNoteHistory = webOption.SaveStickyNoteHistory;
            rOption.BackgroundThumbnailGenerator = webOption.BackgroundThumbnailGenerator;
            rOption.VersionTrackingDisabled = webOption.VersionTracking;
            rOption.IdleLogoutMinutes = webOption.IdleDisconnect == false ? 
                0 : webOption.NumberOfInactivityMinute;
            rOption.DisplayLastLogin = webOption.DisplayLastLogin;
            // Here the records management values are gated on the ConfigureSettings privilege. The
            // load path gates them on the server feature instead.
            if (m_repConn.Session.HasAnyPrivileges(Privileges.ConfigureSettings))
            {
                rOption.RequireUniqueSeriesCode = webOption.RequireUniqueSeriesCode;
                rOption.TransferOrAccessionToNARA = webOption.TransferOrAccessionToNARA;
            }
            
            rOption.SearchCollationRule = webOption.SearchCollationRule;
            rOption.DefaultEntryOwnerSid = webOption.DefaultEntryOwner.ID;

            // This value is written by a separate static call with the session, not through
            // rOption, so it does not depend on the Save below.
            RepositoryOptions.SetOption("AlwaysRedactForWebLink", webOption.AlwaysRedactForWebLink.ToString(), m_repConn.Session);

            rOption.Save();
            // Reloading returns the options as the repository now reports them, including the
            // resolved owner name and type.
            return LoadRepositoryOptions();
        }

        /// <summary>
        /// Set the output option based upon the input parameter on the admin connection
        /// group
        /// </summary>
        /// <param name="webOption">WebRepositoryOption</param>
        /// <param name="isClear">are all fields selected</param>
        /// <returns> WebRepositoryOption </returns>
        public WebRepositoryOption SetOutlookImport(WebRepositoryOption webOption, 
            bool isClear)
        {
            int behavior;
            AccountReference acc = new AccountReference(new SecurityIdentifier("S-1-1-0"), m_repConn.Session);
            // Every change below goes to this one attribute collection and is written only by the
            // Save call near the end.
            TrusteeAttributeCollection attri = Trustee.GetAttributes(acc, m_repConn.Session);
            // The all-default choice (LeaveInEmailDocument with no flags) removes the key instead of storing it.
            // The load path treats an absent key the same way.
            if (webOption.ApplyEMailField == false && webOption.FileDistributionList == false &&
                webOption.AttachOption == AttachmentOption.LeaveInEmailDocument)
            {
                attri.Remove(PREFEXOUTLOOK + DEFAULTBEHAVIOR);
            }
            else
            {
                // For example, LeaveInEmailDocument plus ApplyEMailField gives 0x0010 | 0x0100 = 0x0110, which is
                // stored as "272".
                behavior = 0;
                switch (webOption.AttachOption)     //save the radio button selection for attachment handling
                {
                    case AttachmentOption.LeaveInEmailDocument:
                        behavior |= (int)AttachOptions.MSGOPT_ATCH_LEAVE;
                        break;
                    case AttachmentOption.FileSeparately:
                        behavior |= (int)AttachOptions.MSGOPT_ATCH_FILE;
                        break;
                    case AttachmentOption.LeaveInAndFileCopy:
                        behavior |= (int)AttachOptions.MSGOPT_ATCH_BOTH;
                        break;
                }
                if (webOption.ApplyEMailField == true)
                {
                    behavior |= (int)AttachOptions.MSGOPT_APPLYFIELDS;
                }
                if (webOption.FileDistributionList == true)
                {
                    behavior |= (int)AttachOptions.MSGOPT_FILELIST;
                }
                attri[PREFEXOUTLOOK + DEFAULTBEHAVIOR] = behavior.ToString();
            }

            // An empty template removes the key instead of storing "", matching how
            // LoadRepositoryOptions reads an absent key.
            if (webOption.DefaultTemplate == "")
            {
                attri.Remove(PREFEXOUTLOOK + DEFAULTTEMPLATE);
            }
            else
            {
                attri[PREFEXOUTLOOK + DEFAULTTEMPLATE] = webOption.DefaultTemplate;
            }
            // With isClear, every existing field mapping is removed first, so only the mappings in
            // webOption.Properties remain afterwards.
            if (isClear)
            {
                // The keys are copied to a list so that the collection is not changed while its
                // key view is being enumerated.
                List<string> keys = attri.Keys.ToList();
                foreach (string key in keys)
                {
                    if (key.StartsWith(PREFEXOUTLOOK+DEFAULTFIELD))
                    {
                        attri.Remove(key);
                    }
                }
            }
            foreach (WebProperty prop in webOption.Properties)
            {
                string key = PREFEXOUTLOOK + DEFAULTFIELD;
                // prop.ID must parse as a plain decimal field id, or Int32.Parse throws. The key
                // stores the field's name, not its id, and GetFieldsProperty matches on that name.
                key += Field.GetInfo(Int32.Parse(prop.ID), m_repConn.Session).Name;
                // NONE means no mapping, so the key is removed. A missing key's exception is
                // swallowed.
                if (prop.Value == EmailProperty.NONE)
                {
                    try
                    {
                        attri.Remove(key);
                    }
                    catch (Exception)
                    {
                        //ignore if not exist in repository
                    }
                }
                else
                {
                    // The mapping is stored as the decimal value of the EmailProperty, which
                    // GetFieldsProperty parses back with Int32.Parse.
                    attri[key] =( (int) prop.Value).ToString();
                }
                
            }
            attri.Save();
            // The returned options show the saved attachment flags and template. The field
            // mappings are read separately through GetFieldsProperty.
            return LoadRepositoryOptions();
        }

        /// <summary>
        /// Get email field mapping for a given template
        /// </summary>
        /// <param name="templateName"></param>
        public WebProperty[] GetFieldsProperty(string templateName)
        {
            List<WebProperty> listProp = new List<WebProperty>();
            List<string> templateFields = new List<string>();

            //add template field names to list first
            FieldInfo[] templateFieldInfos = Template.GetInfo(templateName, m_repConn.Session).Fields;
            foreach (FieldInfo f in templateFieldInfos)
            {
                templateFields.Add(f.Name);
            }

            //add to output dictionary
            AccountReference acc = new AccountReference(new SecurityIdentifier("S-1-1-0"), m_repConn.Session);
            TrusteeAttributeCollection attri = Trustee.GetAttributes(acc, m_repConn.Session);
            Dictionary<string, EmailProperty> fieldNameToEmailPropertyDict
                = new Dictionary<string, EmailProperty>();
            string fieldName = "";
            string prefix = PREFEXOUTLOOK + DEFAULTFIELD;
            //add field name->email property ID values to the output dictionary
            for (int i = 0; i != attri.Count; i++)
            {
                string key = attri.Keys.ElementAt(i);
                if (key.StartsWith(prefix))
                {
                    fieldName = key.Substring(prefix.Length);
                    if (templateFields.Contains(fieldName)) //field name is in the template
                    {
                        FieldInfo fieldInfo = null;
                        try
                        {
                            // A stored name that no longer resolves to a field is skipped, so that
                            // field falls back to NONE below.
                            fieldInfo = Field.GetInfo(fieldName, m_repConn.Session);
                        }
                        catch (Exception)
                        {
                            //don't care
                            continue;
                        }
                        // The stored value is parsed outside the try, so a non-numeric value
                        // throws out of this method. The dictionary is keyed by the resolved field
                        // name, which the loop below looks up by template field name.
                        fieldNameToEmailPropertyDict[fieldInfo.Name] = 
                            (EmailProperty) Int32.Parse(attri[key].ToString());
                    }

                }
            }
            //for each template field name, look up the dictionary for the output Email Property
            foreach (string field in templateFields)
            {
                WebProperty fieldProperty = new WebProperty();
                // This lookup has no try, so a template field that cannot be resolved makes the
                // whole call throw.
                FieldInfo fieldInfo =
                    Field.GetInfo(field, m_repConn.Session);
                fieldProperty.ID = fieldInfo.Id.ToString();
                fieldProperty.Name = field;

                EmailProperty emailProp;
                if( fieldNameToEmailPropertyDict.TryGetValue(field, out emailProp))
                {
                    fieldProperty.Value = emailProp;
                }
                else
                {
                    // Fields without a stored mapping report NONE.
                    fieldProperty.Value = EmailProperty.NONE;
                }
                
                // The ID gets a suffix from the field type. For example, a Date field with id 12
                // becomes "12_date", a List field with id 7 becomes "7_string", and any other type
                // gets "_none".
                switch (fieldInfo.FieldType)
                {
                    case FieldType.DateTime:
                    case FieldType.Date:
                        fieldProperty.ID += "_date";
                        break;
                    case FieldType.List:
                    case FieldType.String:
                        fieldProperty.ID += "_string";
                        break;
                    default:
                        fieldProperty.ID += "_none";
                        break;
                }   
                listProp.Add(fieldProperty);
            }
            return listProp.ToArray();
        }
    }
}
