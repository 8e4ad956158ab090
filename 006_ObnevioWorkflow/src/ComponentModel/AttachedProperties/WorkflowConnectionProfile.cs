using System;
using System.Security.Principal;
using System.ComponentModel;
using Obnevio.Connection;

namespace Obnevio.Workflow.ComponentModel.AttachedProperties
{
	/// <summary>
	/// Wrapper objec around a Obnevio.Connection.ConnectionProfile object that allows it to be serialized.
	/// </summary>
    [Serializable]
    [Obnevio.ComponentModel.MemberwiseSerializableAttribute]
    [Obnevio.ComponentModel.PrimitiveSerializableAttribute]
    public sealed class WorkflowConnectionProfile
	 : LinkedPropertyBase
	{
        /// <summary>
        /// Default callback that will be used to resolve link properties if not specified.
        /// </summary>
        public static LinkedPropertyRetrievalCallback<ConnectionProfile> DefaultCallback{get;set;}

        /// <summary>
        /// Constructor
        /// </summary>
        public WorkflowConnectionProfile()
        {
            // A new profile always starts with the default display name, so ToString has a name to
            // show before SetProfile runs.
            ProfileName = CommonWorkflowStrings.DefaultName_ConnectionProfile;
        }

        /// <summary>
        /// The type of link property.
        /// </summary>
        public override LinkedPropertyType PropertyType
        {
            get { return LinkedPropertyType.Mixed; }
        }

        /// <summary>
        /// The unique identifier for the connection profile.
        /// </summary>
        public Guid ProfileId
		{
            // Throws if InternalId is not a valid Guid string.
            get { return new Guid(InternalId); }
            set {InternalId = value.ToString();}
		}
        /// <summary>
        /// The user friendly name of the profile, that will be shown in the Workflow Designer.
        /// </summary>
        public string ProfileName
        {
            get { return this.Name; }
            set { this.Name = value; }
        }
		/// <summary>
		/// The encapsulated connection profile.
		/// </summary>
        [Obsolete("Use the GetProfile method.")]
        public ConnectionProfile Profile
        {
            get
            {
                return GetProfile();
            }
        }
        /// <summary>
        /// <see cref="Obnevio.Workflow.ComponentModel.LinkedPropertyBase.ObjectType"/>
        /// </summary>
        protected override WorkflowExternalObjectType ObjectType
        {
            get
            {
                return WorkflowExternalObjectType.ConnectionProfile;
            }
        }

        /// <summary>
        /// Retrieves the connection profile, preferring any linked property over an embedded connection profile object.
        /// </summary>
        /// <param name="callback">The method used to retrieve the connection profile.  If not set the DefaultCallback will be used.</param>
        /// <param name="callbackState">The callback state object that will be passed to the callback when invoked, if not null.</param>
        /// <returns>The connection profile.</returns>
        public ConnectionProfile GetProfile(LinkedPropertyRetrievalCallback<ConnectionProfile> callback = null, object callbackState = null)
        {
            ConnectionProfile result = null;
            // An explicit callback replaces DefaultCallback and does not chain to it.
            if (callback == null)
            {
                callback = WorkflowConnectionProfile.DefaultCallback;
            }
            if (callback != null)
            {
                result = callback(this, callbackState);
            }
            // The embedded XML is used only when no callback is set or the callback returns null,
            // so a linked profile always wins.
            if (result == null && !string.IsNullOrEmpty(this.OfflineXml))
            {
                result = new ConnectionProfile();
                result.FromXML(this.OfflineXml);
            }
            return result;
        }

        /// <summary>
        /// Sets an embedded profile object.
        /// </summary>
        /// <param name="profile">The connection profile.</param>
        public void SetProfile(ConnectionProfile profile)
        {
            if (profile == null)
            {
                // Clearing resets the name to the default instead of leaving the name of the
                // profile that was removed.
                OfflineXml = null;
                Name = CommonWorkflowStrings.DefaultName_ConnectionProfile;
            }
            else
            {
                // A nonempty name on the profile overwrites this wrapper's name. Otherwise the
                // profile takes the wrapper's name before it is serialized, so both stay the same.
                if (!string.IsNullOrEmpty(profile.ProfileName))
                {
                    ProfileName = profile.ProfileName;
                }
                else
                {
                    profile.ProfileName = ProfileName;
                }
                OfflineXml = profile.ToXML();
                // Id -1 marks the value as embedded. SetMap does the same.
                Id = -1;
            }
        }
        /// <summary>
        /// Returns a string representation of the connection profile.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            ConnectionProfile profile = GetProfile();
            string profileName = ProfileName;
            // The profile's own name is used only when the wrapper's name is empty.
            if (profile != null && string.IsNullOrEmpty(profileName))
            {
                profileName = profile.ProfileName;
            }
            string value = string.Empty;
            if (profile != null)
            {
                if (!string.IsNullOrEmpty(profileName))
                { 
                    if (!string.IsNullOrEmpty(profile.User) && !string.IsNullOrEmpty(profile.Repository))
                    {
                        value = string.Format("{0}: {1}@{2}", profileName, profile.User, profile.Repository);
                    }
                    else
                    {
                        value = profileName;
                    }
                }
                else if(!string.IsNullOrEmpty(profile.User) && !string.IsNullOrEmpty(profile.Repository))
                {
                    value = string.Format("{0}@{1}", profile.User, profile.Repository);
                }
                else
                {
                    value = string.Empty;
                }                
            }
            
            // Falls back to InternalId when there is no name to show. With a name but no usable
            // profile, it falls back to the base ToString.
            if (string.IsNullOrEmpty(value))
            {
                if(string.IsNullOrEmpty(profileName))
                    return this.InternalId;
                else
                    return base.ToString();
            }
            // Truncated to 5000 characters. For example, a 6000-character string returns its first
            // 5000.
            return value.Length > 5000 ? value.Substring(0, 5000) : value;
        }
    }
}
