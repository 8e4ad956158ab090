using System;
using Microsoft.Win32;
using Obnevio.Connection;
using Obnevio.Workflow;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.AttachedProperties;

namespace Obnevio.Workflow.Activities.Proxies
{
    /// <summary>
    /// This utility class provides functionalies that are commonly used in various repository activity proxies.
    /// </summary>
    public static class ObnevioActivityProxyUtil
    {
        /// <summary>
        /// Determines if the content of a connection profile has changed, comparing to the 
        /// previous proxy property value.
        /// </summary>
        /// <param name="profileId">The identifier of the connection profile.</param>
        /// <param name="oldValue">The previous workflow connection profile collection value.</param>
        /// <param name="newValue">The new workflow connection profile collection value.</param>
        /// <returns>True if the content of the profile is changed comparing to the one stored in the
        /// previous workflow connection profile collection value, otherwise false.</returns>
        public static bool HasConnectionProfileChanged(Guid profileId, object oldValue, object newValue)
        {
            // An empty profile id is never reported as a change.
            if(profileId != Guid.Empty)
            {
                WorkflowConnectionProfile oldProfile = null;
                if (oldValue != null)
                {
                    // A non-null value has to be a WorkflowConnectionProfileCollection; the cast
                    // throws for any other type.
                    oldProfile = ((WorkflowConnectionProfileCollection)oldValue).GetProfile(profileId);
                }

                WorkflowConnectionProfile newProfile = null;
                if (newValue != null)
                {
                    newProfile = ((WorkflowConnectionProfileCollection)newValue).GetProfile(profileId);
                }

                // A profile that exists only in the old collection or only in the new one does not
                // count as a change, so adding or removing a profile returns false.
                if (oldProfile != null && newProfile != null)
                {
                    Obnevio.Connection.ConnectionProfile oldProfileValue = oldProfile.GetProfile(null, null);
                    Obnevio.Connection.ConnectionProfile newProfileValue = newProfile.GetProfile(null, null);
                    // A null resolved profile on either side counts as a change. Only Server,
                    // Repository and User are compared, so a rename or any other edit returns
                    // false.
                    if (      oldProfileValue == null || newProfileValue == null 
                           || oldProfileValue.Server != newProfileValue.Server
                           || oldProfileValue.Repository != newProfileValue.Repository
                           || oldProfileValue.User != newProfileValue.User)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the default connection profile or null if there isn't any connection profile available.
        /// It follows the policy that we use default connection profile if none is assigned.
        /// </summary>
        /// <param name="container">The attached property container. </param>
        /// <param name="currentProfileId">Currently set connection profile id.</param>
        /// <returns>The identifier of the default connection profile. If none of the connection profile,
        /// it returns Guid.Empty</returns>
        public static Guid GetDefaultProfileId(IAttachedPropertyContainer container, Guid currentProfileId)
        {
            // A profile id that is already set is returned unchanged, even if it no longer exists
            // in the collection.
            if (currentProfileId == Guid.Empty)
            {
                WorkflowConnectionProfileCollection profiles = AttachedPropertyUtils.GetProfiles(
                    container, true);
                // The default profile is preferred; otherwise the first profile in the collection
                // is used, and with no profiles the result is Guid.Empty.
                if (profiles.DefaultProfile != null 
                        && profiles.DefaultProfile.ProfileId != Guid.Empty)
                {
                    return profiles.DefaultProfile.ProfileId;
                }
                else if (profiles.Count > 0)
                {
                    return profiles[0].ProfileId;
                }

                return currentProfileId;
            }
            else
            {
                return currentProfileId;
            }
        }

        /// <summary>
        /// Validates the given connection profile, which will raise a validation error if this connection profile is 
        /// invalid.
        /// </summary>
        /// <param name="profile">The connection profile to be validated.</param>
        /// <param name="propertyDisplayName">The display name of the connection profile property.</param>
        /// <param name="error">Outputs validation error message if it's invalid.</param>
        /// <returns>True if the connection profile is valid, false otherwise.</returns>
        public static bool ValidateConnectionProfile(Obnevio.Connection.ConnectionProfile profile, string propertyDisplayName, out string error)
        {
            if (profile == null)
            {
                error = Obnevio.Workflow.Resources.Validation_ConnectionProfileNotSpecified;
                return false;
            }

            // Detect invalidation of the selected connection profile the first time we compile it
            if (string.IsNullOrEmpty(profile.Server) ||
                string.IsNullOrEmpty(profile.Repository) ||
                string.IsNullOrEmpty(profile.User))
            {
                error = string.Format(Obnevio.Workflow.Resources.Validation_InvalidConnectionProfile, profile.ProfileName);
                return false;
            }
            // The error output is null exactly when the method returns true.
            error = null;
            return true;
        }

        public static void SetDefaultProperties(object proxy)
        {
        }
    }
}
