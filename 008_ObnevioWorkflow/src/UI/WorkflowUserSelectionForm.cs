using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Workflow.Objects.DirectoryServices;

namespace Obnevio.Workflow.UI
{

	public partial class WorkflowUserSelectionForm : Obnevio.UI.AbstractDialogForm, IComparer<TrusteeSearchResult>
	{

		Obnevio.UI.LfListView uxUsers;
		ColumnHeader columnHeader1;
		ColumnHeader columnHeader2;
		ColumnHeader columnHeader3;
		Label label1;
		/* Global Variables */
		Dictionary<string, string> providerNameMappings = new Dictionary<string, string>();
		Button uxOK;
		Button uxCancel;
		PictureBox uxDlgPicture;
		ImageList uxImageList;
		Button uxHelp;

		/// <summary>
		/// Controls exist only after InitializeComponent, so the picture and list setup must come
		/// after it.
		/// </summary>
		public WorkflowUserSelectionForm()
		{
			InitializeComponent();
			uxDlgPicture.Image = Resources.UserField;

			uxUsers.SmallImageList = uxImageList;
			uxUsers.ConfigureSortingGlyphs(CommonWorkflowIcons.Sort_Ascending_Glyph, CommonWorkflowIcons.Sort_Descending_Glyph);
		}

		/// <summary>
		/// Null when no row is selected or the row's Tag is not a TrusteeSearchResult. The list
		/// allows one selection only, so the first selected item is the chosen user.
		/// </summary>
		public TrusteeSearchResult SelectedUser
		{
			get
			{
				if (uxUsers.SelectedItems.Count > 0)
				{
					TrusteeSearchResult selectedUser = uxUsers.SelectedItems[0].Tag as TrusteeSearchResult;
					return selectedUser;
				}
				return null;
			}
		}
		/// <summary>
		/// Initialize the ListView Control and the Dictionaries used for parsing the Selected User String.
		/// </summary>
		/// <param name="providers">The list of trustee directories.</param>
		/// <param name="results">The search results.</param>
		/// <exception cref="ArgumentNullException">An argument is null.</exception>
		public void SetFormInformation(IEnumerable<TrusteeDirectory> providers, List<TrusteeSearchResult> results)
		{
			if (providers == null)
			{
				throw WER.NewArgumentNullException("providers");
			}
			if (results == null)
			{
				throw WER.NewArgumentNullException("results");
			}

			// Create mapping of the provider display names
			this.providerNameMappings.Clear();
			foreach (var item in providers)
			{
				this.providerNameMappings[item.Name] = item.DisplayName;
			}

			// Add the users to the List View
			this.uxUsers.Items.Clear();
			bool isMultipleProviders = false;

			// Added due to case 129020. "Null" is stored the first time through. Ensures that it is different on the loop through
			string searchStringProviderName = null;
			foreach (TrusteeSearchResult item in results)
			{
				// Resolve the provider name through the mapping
				string displayProviderName = this.ResolveProviderName(item.ProviderName);
				// After the first result this ends true if any later result's resolved provider
				// differs from the one before it. For providers A, A, B it stays false through
				// both A rows and turns true at B.
				if (!string.Equals(displayProviderName, searchStringProviderName))
				{
					isMultipleProviders = (searchStringProviderName != null);
					searchStringProviderName = displayProviderName;
				}
				ListViewItem listItem = new ListViewItem(item.DisplayName);
				listItem.SubItems.Add(item.AccountName);
				listItem.SubItems.Add(displayProviderName);
				listItem.Tag = item;
				this.uxUsers.Items.Add(listItem);
			}

			if (uxUsers.Items.Count > 0)
			{
				// Preselecting the first row lets Enter accept the top user straight away.
				uxUsers.Items[0].Selected = true;
			}

			uxUsers.AutoResizeColumns(ColumnHeaderAutoResizeStyle.ColumnContent);

			// remove the provider column if the search did not span multiple providers
			if (!isMultipleProviders)
			{
				// Index 2 is the provider column, which holds the third sub-item filled above.
				uxUsers.Columns.RemoveAt(2);
			}

			// sort the list on the second column
			this.uxUsers.Sort(1, SortOrder.None);
		}

		private string ResolveProviderName(string name)
		{
			if (this.providerNameMappings.ContainsKey(name))
			{
				return this.providerNameMappings[name];
			}
			else
			{
				return name;
			}
		}

		void HandleSelectedIndexChanged(object sender, EventArgs e)
		{
			// OK closes the dialog with DialogResult.OK, so it stays enabled only while a row is
			// selected and SelectedUser has a value.
			this.uxOK.Enabled = this.uxUsers.SelectedItems.Count > 0;
		}

		void HandleUserItemActivated(object sender, EventArgs e)
		{
			// Activating a row goes through the OK button, so it closes the dialog the same way a
			// click does.
			this.uxOK.PerformClick();
		}

		#region IComparer<TrusteeSearchResult> Members

		/// <summary>
		/// Orders by ToString text, and by account name when those tie. Both use culture-sensitive
		/// String.Compare.
		/// </summary>
		int IComparer<TrusteeSearchResult>.Compare(TrusteeSearchResult x, TrusteeSearchResult y)
		{
			string xText = x.ToString();
			string yText = y.ToString();
			int result = String.Compare(xText, yText);
			if (result == 0)
			{
				result = String.Compare(x.AccountName, y.AccountName);
			}
			return result;
		}

		#endregion

		#region IDisposable Members

		protected override void Dispose(bool disposing)
		{
			if (disposing && null != components)
			{
				components.Dispose();
			}
			// The image set in the constructor is disposed and cleared before the picture box
			// itself.
			if (this.uxDlgPicture != null)
			{
				if (this.uxDlgPicture.Image != null)
				{
					this.uxDlgPicture.Image.Dispose();
					this.uxDlgPicture.Image = null;
				}
				this.uxDlgPicture.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

	}

}
