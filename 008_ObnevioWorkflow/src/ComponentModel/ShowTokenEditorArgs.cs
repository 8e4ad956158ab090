using System;

namespace Obnevio.Workflow.ComponentModel
{
    /// <summary>
    /// Asks the host of a token control to show the token editor for a token.
    /// </summary>
    public class ShowTokenEditorArgs : EventArgs
    {
        public ShowTokenEditorArgs(string tokenName, bool isMultivalued)
        {
            this.TokenName = tokenName;
            this.IsMultivalued = isMultivalued;
        }

        /// <summary>
        /// Gets the name of the token to edit.
        /// </summary>
        public string TokenName { get; private set; }

        /// <summary>
        /// Gets or sets whether the token holds several values; the editor may change it.
        /// </summary>
        public bool IsMultivalued { get; set; }

        /// <summary>
        /// Gets or sets whether the host showed the editor.
        /// </summary>
        public bool Handled { get; set; }
    }
}
