using System.Globalization;
using System.Resources;

namespace Obnevio.Workflow
{
    /// <summary>
    /// Messages of the errors found while workflows are designed (resource "Obnevio.Workflow.WorkflowErrors").
    /// </summary>
    public static class WorkflowErrors
    {
        private static ResourceManager resourceMan;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Obnevio.Workflow.WorkflowErrors", typeof(WorkflowErrors).Assembly);
                }
                return resourceMan;
            }
        }

        public static CultureInfo Culture { get; set; }

        /// <summary>Looks up a localized string similar to An activity cannot be named 'Name'..</summary>
        public static string ActivityNameCannotBeName { get { return ResourceManager.GetString("ActivityNameCannotBeName", Culture); } }

        /// <summary>Looks up a localized string similar to The activity name contains characters that are not allowed in file names..</summary>
        public static string ActivityNameHasInvalidFileChars { get { return ResourceManager.GetString("ActivityNameHasInvalidFileChars", Culture); } }

        /// <summary>Looks up a localized string similar to The activity name must contain at least one letter or digit..</summary>
        public static string ActivityNameMustHaveAlphaNumericCharacters { get { return ResourceManager.GetString("ActivityNameMustHaveAlphaNumericCharacters", Culture); } }

        /// <summary>Looks up a localized string similar to Another activity is already named '{0}'..</summary>
        public static string ActivityNameNotUnique { get { return ResourceManager.GetString("ActivityNameNotUnique", Culture); } }

        /// <summary>Looks up a localized string similar to The name '{0}' is the name of the {1} activity type..</summary>
        public static string ActivityNameSameAsProxyType { get { return ResourceManager.GetString("ActivityNameSameAsProxyType", Culture); } }

        /// <summary>Looks up a localized string similar to An activity cannot have the name of the workflow..</summary>
        public static string ActivityNameSameAsWorkflowName { get { return ResourceManager.GetString("ActivityNameSameAsWorkflowName", Culture); } }

        /// <summary>Looks up a localized string similar to The activity name is {0} characters too long..</summary>
        public static string ActivityNameTooLong { get { return ResourceManager.GetString("ActivityNameTooLong", Culture); } }

        /// <summary>Looks up a localized string similar to The user is already a manager..</summary>
        public static string ManagerAdd_AlreadyAManager { get { return ResourceManager.GetString("ManagerAdd_AlreadyAManager", Culture); } }

        /// <summary>Looks up a localized string similar to {0} cannot be the manager of {1}, because {1} is the manager of {0}..</summary>
        public static string ManagerAdd_CircularOneStep { get { return ResourceManager.GetString("ManagerAdd_CircularOneStep", Culture); } }

        /// <summary>Looks up a localized string similar to Select a user to add as a manager..</summary>
        public static string ManagerAdd_NoUserValidation { get { return ResourceManager.GetString("ManagerAdd_NoUserValidation", Culture); } }

        /// <summary>Looks up a localized string similar to A user cannot be his or her own manager..</summary>
        public static string ManagerAdd_Self { get { return ResourceManager.GetString("ManagerAdd_Self", Culture); } }

        /// <summary>Looks up a localized string similar to The activity type '{0}' has no ProxyFor attribute..</summary>
        public static string MustHaveProxyForAttribute { get { return ResourceManager.GetString("MustHaveProxyForAttribute", Culture); } }

        /// <summary>Looks up a localized string similar to (none).</summary>
        public static string Null { get { return ResourceManager.GetString("Null", Culture); } }

        /// <summary>Looks up a localized string similar to The object was not found..</summary>
        public static string ObjectNotFound { get { return ResourceManager.GetString("ObjectNotFound", Culture); } }

        /// <summary>Looks up a localized string similar to Unexpected {0} while loading the activity '{1}' ({2})..</summary>
        public static string UnexpectedXMLWhileLoadingActivity { get { return ResourceManager.GetString("UnexpectedXMLWhileLoadingActivity", Culture); } }

        /// <summary>Looks up a localized string similar to The user '{0}' could not be loaded..</summary>
        public static string UsersLoadFailed { get { return ResourceManager.GetString("UsersLoadFailed", Culture); } }

        /// <summary>Looks up a localized string similar to The user's properties could not be updated: {0}.</summary>
        public static string UsersPropertyUpdateError { get { return ResourceManager.GetString("UsersPropertyUpdateError", Culture); } }

        /// <summary>Looks up a localized string similar to The search for users failed: {0}.</summary>
        public static string UsersSearchFailed { get { return ResourceManager.GetString("UsersSearchFailed", Culture); } }

        /// <summary>Looks up a localized string similar to Select a directory to search..</summary>
        public static string UsersSearchWithoutProvider { get { return ResourceManager.GetString("UsersSearchWithoutProvider", Culture); } }

        /// <summary>Looks up a localized string similar to Select a user to view..</summary>
        public static string UsersViewNoSelection { get { return ResourceManager.GetString("UsersViewNoSelection", Culture); } }

        /// <summary>Looks up a localized string similar to The workflow cannot have the name of the activity '{0}'..</summary>
        public static string WorkflowNameSameAsActivityName { get { return ResourceManager.GetString("WorkflowNameSameAsActivityName", Culture); } }
    }
}
