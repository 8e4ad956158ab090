/*
 * Shows a context menu of the tokens available to an activity and reports the one the user picks.
 * Setting Activity fetches that activity's token service and rebuilds the items. Tokens without an
 * activity name go at the top level; the others go into one submenu per activity name. Clicking a
 * leaf asks the service for the tokens again and rebuilds the token's full name from the item's
 * text and its parent's text. The matching token is then assigned to TokenSelected, which raises
 * TokenSelectedChanged.
 */
using System;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
	/// <summary>
	/// Contains a list of Tokens one may select from based on the Activity.
	/// </summary>
	public class TokenContextMenu : RtlContextMenu
	{
		#region Private Fields

		/// <summary>
		/// Set only through TokenSelected; changing Activity does not clear it.
		/// </summary>
		private Token tokenSelected;
		private IActivityProxyEx activity;
		/// <summary>
		/// Token service of the current activity; it is null whenever activity is null, and
		/// LoadMenuItems then leaves the menu empty.
		/// </summary>
		private IProxyTokenService tokenDesigner;

		#endregion

		#region Events

		/// <summary>
		/// Event raised when the user selects a token
		/// </summary>
		public event EventHandler TokenSelectedChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Default Constructor
        /// </summary>
        public TokenContextMenu()
        {
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets or sets the owner activity
        /// </summary>
        public IActivityProxyEx Activity
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.activity;
			}
			set
			{
				// Reassigning the same activity skips the service lookup and the menu rebuild.
				if (this.activity != value)
				{
					this.activity = value;
                    this.tokenDesigner = (this.activity != null) ? this.activity.GetTokenService() : null;
                    this.LoadMenuItems();
				}
			}
		}

		/// <summary>
		/// Gets or sets the selected token.
		/// </summary>
		public Token TokenSelected
		{
			[System.Diagnostics.DebuggerStepThrough]
			get
			{
				return this.tokenSelected;
			}
			set
			{
				// Raises the event on every assignment, even when the value is unchanged.
				this.tokenSelected = value;
				this.OnTokenSelectedChanged();
			}
		}
		#endregion

		#region Private Methods

        /// <summary>
        /// Build a menu item based on the activity and tokens it produces.
        /// </summary>
        private void LoadMenuItems()
        {
            if (this.Activity == null || this.tokenDesigner == null)
            {
                this.Items.Clear();
                return;
            }
            this.Items.Clear();

            // Tokens are fetched fresh from the service each time the menu is rebuilt.
            foreach (Token curToken in
                this.tokenDesigner.RetrieveTokenDataFromContextActivity(this.Activity).GetAllTokens(typeof(object)))
            {
                if (String.IsNullOrEmpty(curToken.ActivityName))
                    this.Items.Add(curToken.Name, null, TokenContextMenu_ItemClicked);
                else
                {
                    ToolStripMenuItem curItem = null;
                    // Looks for an existing top-level submenu whose text equals the activity name,
                    // so tokens of one activity share it; for example, tokens x and y of activity
                    // A both land under "A".
                    foreach (ToolStripItem item in this.Items)
                    {
                        if (item is ToolStripMenuItem && item.Text == curToken.ActivityName)
                            curItem = (ToolStripMenuItem)item;
                    }
                    if (curItem == null)
                    {
                        curItem = new ToolStripMenuItem(curToken.ActivityName);
                        this.Items.Add(curItem);
                    }
                    curItem.DropDownItems.Add(curToken.Name, null, TokenContextMenu_ItemClicked);
                }
            }
        }

		/// <summary>
        /// CLick event handler for menu item
		/// </summary>
		/// <param name="sender">Object</param>
		/// <param name="e">EventArgs</param>
		private void TokenContextMenu_ItemClicked(object sender, EventArgs e)
		{
            if (sender is ToolStripMenuItem)
            {
                ToolStripMenuItem curItem = (ToolStripMenuItem)sender;
                // Submenu headers have drop-down children and are ignored; only leaf items select
                // a token.
                if (curItem.DropDownItems.Count == 0)
                {
                    foreach (Token curToken in
                        this.tokenDesigner.RetrieveTokenDataFromContextActivity(this.Activity).GetAllTokens(typeof(object)))
                    {
                        // A top-level item has no parent, so its own text is compared. A submenu
                        // item joins its parent's text and its own through Resources.TokenFormat,
                        // and the result must equal the token's FullName.
                        string ownerText = (curItem.Owner == this) ? null : curItem.OwnerItem.Text;
                        string text = (ownerText != null) ? String.Format(Resources.TokenFormat, ownerText, curItem.Text) : curItem.Text;
                        // If several tokens match, each match raises TokenSelectedChanged and the
                        // last one stays selected.
                        if (curToken.FullName == text)
                            this.TokenSelected = curToken;
                    }
                }
            }
		}

		/// <summary>
		/// OnTokenSelectedChanged.
		/// </summary>
		protected void OnTokenSelectedChanged()
		{
			// Listeners read TokenSelected to get the chosen token, since the event carries
			// EventArgs.Empty.
			if (TokenSelectedChanged != null)
			{
				TokenSelectedChanged(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
