/*
 * Holds a connection profile's server, repository, user and password for a custom activity,
 * storing them in one ConnectionProfile field. Each constructor and conversion builds a new
 * ConnectionProfile from its input rather than keeping the caller's object. The properties and
 * SetPassword read and write through that field. ToTaskProfile wraps a new profile in a task
 * profile.
 */
using System;
using Obnevio.Connection;

namespace Obnevio.Custom.Activities
{
    [Serializable]
    public class AuthenticationInfo
    {
        /// <summary>
        /// Every constructor assigns a newly constructed ConnectionProfile here, so the property
        /// accessors never see it unset.
        /// </summary>
        private ConnectionProfile profile;

        public AuthenticationInfo()
        {
            this.profile = new ConnectionProfile();
        }

        public AuthenticationInfo(ConnectionProfile profile)
        {
            this.profile = new ConnectionProfile(profile);
        }

        public AuthenticationInfo(string server, string repository, string user, string password)
        {
            // The first ConnectionProfile argument is passed as an empty string; the other four
            // are taken from the parameters as given.
            this.profile = new ConnectionProfile(
                string.Empty,
                server,
                repository,
                user,
                password);
        }

        internal AuthenticationInfo(Obnevio.Workflow.ComponentModel.ObnevioTaskProfile profile)
        {
            this.profile = new ConnectionProfile(profile.Profile);
        }

        public string Server
        {
            get { return this.profile.Server; }
            set { this.profile.Server = value; }
        }

        public string Repository
        {
            get { return this.profile.Repository; }
            set { this.profile.Repository = value; }
        }

        public string User
        {
            get { return this.profile.User; }
            set { this.profile.User = value; }
        }

        public static explicit operator ConnectionProfile(AuthenticationInfo info)
        {
            // Returns a newly constructed ConnectionProfile, not the field itself.
            return new ConnectionProfile(info.profile);
        }

        public static explicit operator AuthenticationInfo(ConnectionProfile profile)
        {
            return new AuthenticationInfo(profile);
        }

        /// <summary>
        /// The password can only be written here; no property reads it back.
        /// </summary>
        public void SetPassword(string password)
        {
            this.profile.Password = password;
        }

        internal Obnevio.Workflow.ComponentModel.ObnevioTaskProfile ToTaskProfile()
        {
            Obnevio.Workflow.ComponentModel.ObnevioTaskProfile taskProfile = new Obnevio.Workflow.ComponentModel.ObnevioTaskProfile();
            taskProfile.Profile = new ConnectionProfile(this.profile);
            // The task profile gets an empty ProfileId and carries its ConnectionProfile directly.
            taskProfile.ProfileId = Guid.Empty;
            return taskProfile;
        }
    }
}
