using System;
using System.Web.SessionState;

namespace Obnevio.WebAccessHandlers
{
    /// <summary>
    /// Business process model class for client side.
    /// </summary>
    [Serializable]
    public class BusinessProcess
    {
        /// <summary>
        /// Business process name
        /// </summary>
        public string Name
        {
            // Name shown to the user for this business process.
            get;
            set;
        }

        /// <summary>
        /// Business process instructions
        /// </summary>
        public string Instructions
        {
            get;
            set;
        }

        /// <summary>
        /// Business process ID
        /// </summary>
        public int Id
        {
            // Identifier of the business process within the repository.
            get;
            set;
        }

        /// <summary>
        /// Required access rights
        /// </summary>
        public int RequiredAccessRights
        {
            // Access rights value the user needs, kept as the raw integer.
            get;
            set;
        }

        /// <summary>
        /// Whether the Business process is in user's favorites
        /// </summary>
        public bool IsFavorite
        {
            get;
            set;
        }

        /// <summary>
        /// Whether the Business process node is retired
        /// </summary>
        public bool IsRetired
        {
            get;
            set;
        }

        /// <summary>
        /// Whether the Business process node is disabled
        /// </summary>
        public bool IsDisabled
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the business process icon index
        /// </summary>
        public int IconIndex
        {
            // Index of the icon the client shows for this process.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the enabling function
        /// </summary>
        public string enableFunc
        {
            // Name of the client-side function that decides whether the process can be started.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether the current user can start this business process
        /// </summary>
        public bool CanStart
        {
            // Start permission for the current user, kept separate from IsDisabled and IsRetired.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets whether the current user can view the log for the selected business process
        /// </summary>
        public bool CanView
        {
            get;
            set;
        }
    }
}
