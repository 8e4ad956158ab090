/*
 * Hosts named authentication profiles behind one service endpoint and forwards each call to the
 * profile named by its last argument. The service behavior makes one instance serve every call, so
 * the profile dictionary and log level are shared by all clients. Variants without a unique ID
 * pass empty strings in its place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;

namespace LfAuthenticationLib
{
    [ServiceBehaviorAttribute(InstanceContextMode = InstanceContextMode.Single)]
    public partial class LfAuthenticationService : ILfAuthenticationService
    {
        /// <summary>
        /// Keyed by profile name; a name missing here makes every forwarding method throw
        /// KeyNotFoundException from the indexer.
        /// </summary>
        private Dictionary<String, AuthenticationProfile> Profiles;
		private LogLevel LogLevel;

        public LfAuthenticationService()
        {
			this.LogLevel = LogLevel.NONE;
            this.Profiles = new Dictionary<string, AuthenticationProfile>();
        }

        /// <summary>
        /// Each profile gets the given log level; duplicate names make Dictionary.Add throw
        /// ArgumentException, unlike CreateProfile, which skips existing names.
        /// </summary>
        public LfAuthenticationService(string[] profiles, LogLevel loglevel)
        {
			this.LogLevel = loglevel;

            this.Profiles = new Dictionary<string, AuthenticationProfile>();
            for (int i = 0; i < profiles.Length; i++)
            {
                String profile = profiles[i];
                this.Profiles.Add(profile, new AuthenticationProfile(profile, this.LogLevel));
            }
        }

        public void CreateProfile(String profileName)
        {
            // An existing name keeps its current profile object instead of replacing it.
            if (!this.Profiles.ContainsKey(profileName))
            {
                this.Profiles.Add(profileName, new AuthenticationProfile(profileName, this.LogLevel));
            }
        }

        public void UpdateKeys(String profile)
        {
            this.Profiles[profile].UpdateKeys();
        }

        public LfAuthenticationResponse StoreConnection(byte[] serializedConnection, String profile)
        {
            // Passes an empty auth code and unique ID; StoreConnectionUnique supplies both
            // instead.
            return this.Profiles[profile].StoreConnection(serializedConnection, "", "");
        }

        public LfAuthenticationResponse StoreConnectionUnique(byte[] serializedConnection, String AuthCode, String UniqueID, String profile)
        {
            return this.Profiles[profile].StoreConnection(serializedConnection, AuthCode, UniqueID);
        }

        public LfAuthenticationResponse RefreshConnection(String authCode, String profile)
        {
            return this.Profiles[profile].RefreshConnection(authCode);
        }

        public LfAuthenticationResponse GetConnection(String authCode, String profile)
        {
            return this.Profiles[profile].GetConnection(authCode, "");
        }

        public LfAuthenticationResponse GetConnectionUnique(String authCode, String UniqueID, String profile)
        {
            return this.Profiles[profile].GetConnection(authCode, UniqueID);
        }

        public void RemoveConnection(String authCode, String profile)
        {
            this.Profiles[profile].RemoveConnection(authCode, "");
        }

        public void RemoveConnectionUnique(String authCode, String UniqueID, String profile)
        {
            this.Profiles[profile].RemoveConnection(authCode, UniqueID);
        }

        public bool CheckIsAdminByWMI(string authCode, String UniqueID, String profile, String serverName)
        {
            // Looks up the connection with the unique ID, then passes its serialized bytes and the
            // server name to LfConnectionSerializer.IsSMByWmi and returns that result.
            var auth = GetConnectionUnique(authCode, UniqueID, profile);

            var ls = new LfConnectionSerializer();
            return ls.IsSMByWmi(auth.ConnectionStream, serverName);
        }
    }
}
