/*
 * A typed ProfileBase subclass. Each property casts GetPropertyValue(name) to its type and passes
 * writes to SetPropertyValue(name), so each string name must match a profile property the
 * configured provider stores. Two static GetProfile overloads return either the current request's
 * profile or one created for a named user.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.Profile;

namespace WebAdmin
{
    // XmlFileProfile is the core class that's used in both .aspx code-behind and other codes
    // to read and set profile properties
    public class XmlFileProfile : ProfileBase
    {
        /// <summary>
        /// Anonymous users may read and write this setting, as they may every property in this
        /// class.
        /// </summary>
        [SettingsAllowAnonymous(true)]
        public string ShowNote
        {
            get
            {
                // For string settings, the direct cast returns null when no value is stored.
                return (string)this.GetPropertyValue("ShowNote");
            }
            set
            {
                this.SetPropertyValue("ShowNote", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public string ShowEmailNotification
        {
            get
            {
                return (string)this.GetPropertyValue("ShowEmailNotification");
            }
            set
            {
                this.SetPropertyValue("ShowEmailNotification", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public string TimeZone
        {
            get
            {
                return (string)this.GetPropertyValue("TimeZone");
            }
            set
            {
                this.SetPropertyValue("TimeZone", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public string UseHijri
        {
            get
            {
                return (string)this.GetPropertyValue("UseHijri");
            }
            set
            {
                this.SetPropertyValue("UseHijri", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public bool HelpLocal
        {
            get
            {
                // Unboxing cast: the stored value must be a bool, and a null value throws
                // NullReferenceException instead of giving false.
                return (bool)this.GetPropertyValue("HelpLocal");
            }
            set
            {
                this.SetPropertyValue("HelpLocal", value);
            }
        }

               
        [SettingsAllowAnonymous(true)]
        public string NeedSystemCheck
        {
            get
            {
                return (string)this.GetPropertyValue("NeedSystemCheck");
            }
            set
            {
                this.SetPropertyValue("NeedSystemCheck", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public string AutoLoginChecked
        {
            get
            {
                return (string)this.GetPropertyValue("AutoLoginChecked");
            }
            set
            {
                this.SetPropertyValue("AutoLoginChecked", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public string Language
        {
            get
            {
                return (string)this.GetPropertyValue("Language");
            }
            set
            {
                this.SetPropertyValue("Language", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public string Columns
        {
            get
            {
                // Null becomes the empty string, so callers always get a string; with no stored
                // value the getter returns "".
                return this.GetPropertyValue("Columns") != null ? (string)this.GetPropertyValue("Columns") : "";
            }
            set
            {
                this.SetPropertyValue("Columns", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public string HiddenColumns
        {
            get
            {
                // Follows the same null-to-empty rule as Columns.
                return this.GetPropertyValue("HiddenColumns") != null ? (string)this.GetPropertyValue("HiddenColumns") : "";
            }
            set
            {
                this.SetPropertyValue("HiddenColumns", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public string AdditionServerList
        {
            get
            {
                // Unlike Columns, this getter passes a null value through unchanged.
                return (string)this.GetPropertyValue("AdditionServerList");
            }
            set
            {
                this.SetPropertyValue("AdditionServerList", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public RegisteredServer[] RegisteredServers
        {
            get
            {
                // Returns null if no array is stored; if the stored object is of another type, the
                // cast throws InvalidCastException.
                return (RegisteredServer[])this.GetPropertyValue("RegisteredServers");

            }
            set
            {
                this.SetPropertyValue("RegisteredServers", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public RegisteredRepository[] RegisteredRepositories
        {
            get
            {
                return (RegisteredRepository[])this.GetPropertyValue("RegisteredRepositories");
            }
            set
            {
                this.SetPropertyValue("RegisteredRepositories", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public RegisteredDistributeProcess[] RegisteredDPs
        {
            get
            {
                return (RegisteredDistributeProcess[])this.GetPropertyValue("RegisteredDPs");
            }
            set
            {
                this.SetPropertyValue("RegisteredDPs", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public RegisteredQuickFieldsAgent[] Registeredqfa
        {
            get
            {
                return (RegisteredQuickFieldsAgent[])this.GetPropertyValue("Registeredqfa");
            }
            set
            {
                this.SetPropertyValue("Registeredqfa", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public GridSettings[] GridCustomSettings
        {
            get
            {
                return (GridSettings[])this.GetPropertyValue("GridCustomSettings");
            }
            set
            {
                this.SetPropertyValue("GridCustomSettings", value);
            }
        }

        public static XmlFileProfile GetProfile()
        {
            // Only works inside a request whose Profile object is an XmlFileProfile; otherwise the
            // cast throws InvalidCastException.
            return (XmlFileProfile)HttpContext.Current.Profile;
        }

        [SettingsAllowAnonymous(true)]
        public int ToolbarType
        {
            get
            {
                // Like the other int settings, a missing value unboxes from null and throws
                // NullReferenceException rather than returning 0.
                return (int)this.GetPropertyValue("ToolbarType");
            }
            set
            {
                this.SetPropertyValue("ToolbarType", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public int HelpLocation
        {
            get
            {
                return (int)this.GetPropertyValue("HelpLocation");
            }
            set
            {
                this.SetPropertyValue("HelpLocation", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public int PromptWinPwd
        {
            get
            {
                return (int)this.GetPropertyValue("PromptWinPwd");
            }
            set
            {
                this.SetPropertyValue("PromptWinPwd", value);
            }
        }

        [SettingsAllowAnonymous(true)]
        public LicenseData LastLicensedTo
        {
            get
            {
                return (LicenseData)this.GetPropertyValue("LastLicensedTo");
            }
            set
            {
                this.SetPropertyValue("LastLicensedTo", value);
            }
        }

        public static XmlFileProfile GetProfile(string userName)
        {
            // ProfileBase.Create builds the profile for the named user as an authenticated user.
            // The cast then needs the configured profile type to be XmlFileProfile.
            return (XmlFileProfile)ProfileBase.Create(userName);
        }
    }
}
