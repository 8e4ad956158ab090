using System.Workflow.ComponentModel;
using System.Workflow.Activities;
using System.ComponentModel.Design;
using Obnevio.Workflow.Activities;
using System.Windows.Forms;
using Obnevio.Serialization;
using System.Drawing.Printing;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Represents the token information that has been replaced on an activity, and the old 
    /// token information.
    /// </summary>
    public class RenamedToken
    {
        /// <summary>
        /// This is an immutable record pairing a token's old and new names and meta types, set only
        /// by the constructor.
        /// </summary>
        string oldName;
        string newName;
        TokenMetaTypes oldTypes;
        TokenMetaTypes newTypes;

        /// <summary>
        /// Initializes a new instance of the <see cref="RenamedToken"/> class.
        /// </summary>
        /// <param name="oldName">Old token name.</param>
        /// <param name="newName">New token name.</param>
        /// <param name="oldTypes">Old token type.</param>
        /// <param name="newTypes">New token type.</param>
        public RenamedToken(string oldName, string newName, TokenMetaTypes oldTypes, TokenMetaTypes newTypes)
        {
            this.oldName = oldName;
            this.newName = newName;
            this.oldTypes = oldTypes;
            this.newTypes = newTypes;
        }

        /// <summary>
        /// Gets a string representing the old token name.
        /// </summary>
        public string OldName
        {
            get { return oldName; }
        }

        /// <summary>
        /// Gets a string representing the Old Token metatypes.
        /// </summary>
        public TokenMetaTypes OldTypes
        {
            get { return oldTypes; }
        }

        /// <summary>
        /// Gets the string representation of the new token name.
        /// </summary>
        public string NewName
        {
            get { return newName; }
        }

        /// <summary>
        /// Gets a string representaion of the new token metatype.
        /// </summary>
        public TokenMetaTypes NewTypes
        {
            get { return newTypes; }
        }
    }
}
