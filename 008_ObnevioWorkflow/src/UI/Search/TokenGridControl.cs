/*
 * Shows the tracked messages of one workflow instance as a two-column name/value grid, with a list
 * beside it that groups the messages by activity. RefreshView reads the messages of the current
 * MessageType from the host's current context. When that type is Custom, it also reads cookie
 * messages. It builds one list entry per activity id behind a leading "All" entry. SetItemsToGrid
 * then filters the selected entries' messages into currentMessages. The grid runs in virtual mode,
 * so cell values, tooltips, double-clicks and copy actions all read currentMessages by row index.
 * Column widths round-trip through the project layout manager via ReadXml and WriteXml.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Security;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Workflow.ComponentModel;
using System.Xml;
using Microsoft.VisualBasic.CompilerServices;
using Obnevio.Project;
using Obnevio.ComponentModel;
using Obnevio.Serialization;
using Obnevio.UI;
using Obnevio.Workflow;
using Obnevio.Workflow.Conditions;
using Obnevio.Workflow.Objects.Instances;

namespace Obnevio.Workflow.UI.Search
{
	public class TokenGridControl : RtlUserControl, ISearchInstanceView, ILfSerializable
	{
		#region Nested Classes
		/// <summary>
		/// Empty marker object that RefreshView always places at list index 0. Selecting it means
		/// "every message", and the draw handler paints it as the localized "All" text.
		/// </summary>
		private class AllListItem
		{}

		/// <summary>
		/// One list entry per activity id. Messages holds every message of that id in the order
		/// GetAllMessages returned them. TimeStamp comes from the first of those messages,
		/// converted to local time.
		/// </summary>
		private class ListItem
		{
			public string ActivityName { get; set; }
			public DateTime TimeStamp { get; set; }
			public List<WorkflowInstanceMessage> Messages { get; set; }
			public long ActivityId { get; set; }
			public string DisplayName
			{
				get
				{
					return String.Format("{0} - {1}", this.ActivityName, this.TimeStamp.GetShortDateTimeStringWithSeconds(null));
				}
			}
			public override string ToString()
			{
				if (String.IsNullOrEmpty(this.DisplayName))
					return Guid.NewGuid().ToString();
				else
					return this.DisplayName;
			}
			/// <summary>
			/// The raw activity name as carried on the message; the draw handler uses it to look up
			/// the activity's small image. ActivityName holds the name translated by the context
			/// instead.
			/// </summary>
			public string ActivitySafeName { get; set; }
		}
		#endregion

		private const string XmlElement = "TokenGridControl";

		private ISearchInstanceHost host;

		private bool hasLayoutBeenLoaded = false;
		private string layoutKey;

		/// <summary>
		/// Chooses which message kind RefreshView and SetItemsToGrid request, and which branch the
		/// cell, tooltip, sort and dialog code takes. Defaults to Token.
		/// </summary>
		private WorkflowInstanceMessageType messageType = WorkflowInstanceMessageType.Token;

		/// <summary>
		/// Row-index map for the virtual grid: row n shows currentMessages[n]. SetItemsToGrid
		/// clears and refills it, and grid RowCount is set to its count right after.
		/// </summary>
		private List<WorkflowInstanceMessage> currentMessages = new List<WorkflowInstanceMessage>();

		HashSet<string> autoCompleteSource = new HashSet<string>();

		/// <summary>
		/// Index of the last single list selection that rebuilt the grid. It is -1 initially and
		/// after a multi-selection, so the next single selection always rebuilds.
		/// </summary>
		private int lastSelectedIndex = -1;

		private System.ComponentModel.IContainer components = null;
		private DataGridViewEx uxGrid;
		private CheckBox uxFilterByName;
		private CheckBox uxFilterByValue;
		private FlowLayoutPanel flowLayoutPanel1;
		private SplitContainer uxSplitContainerAlpha;
		private ListBox uxActivityListBox;
		private Label uxInstructions;
		private DataGridViewTextBoxColumn dataColumn1;
		private DataGridViewTextBoxColumn dataColumn2;
		private SearchTextBox uxFilter;
		private DataGridViewTextBoxColumn uxTokenName;
		private DataGridViewTextBoxColumn uxTokenValue;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private LfLinkLabel uxResetSortOrderLink;

		public TokenGridControl()
			: base()
		{
			this.InitializeComponent();
			// DrawItem reads this padding to place the 16-pixel image and the text, so changing it
			// shifts the owner-drawn layout.
			this.uxActivityListBox.Padding = new Padding(3, 0, 3, 0);
			this.uxActivityListBox.SelectionMode = SelectionMode.MultiExtended;

			this.uxGrid.UseCustomSorting = true;
			// Sorting by a column header goes back through RefreshView. That rebuilds the list
			// and, in SetItemsToGrid, sorts currentMessages with the grid's comparer, while
			// GetSortValue supplies the compared value per column.
			this.uxGrid.CustomSortCallback = RefreshView;
			this.uxGrid.CustomSortValueCallback = this.GetSortValue;

			// Name was set to "TokenGridControl" in InitializeComponent, so this key is fixed
			// before any later rename. LoadLayout runs after the columns exist so stored widths
			// can be applied to them.
			this.layoutKey = this.Name;
			this.LoadLayout();
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Instructions
		{
			get 
			{
				return this.uxInstructions.Text;
			}
			set
			{
				this.uxInstructions.Text = value;
			}
		}

		public ISearchInstanceHost Host
		{
			get { return this.host; }
			set { this.host = value; }
		}

		public int ItemsCount
		{
			// Excludes the "All" entry at index 0. When RefreshView found no instance the list is
			// empty and this yields -1.
			get { return uxActivityListBox.Items.Count - 1; }
		}

		public WorkflowInstanceMessageType MessageType
		{
			get { return this.messageType; }
			set { this.messageType = value; }
		}

		public void RefreshView()
		{
			// Setting SelectedIndex below fires the selection handler, which may already call
			// SetItemsToGrid; the explicit call afterwards still runs so filters and sort are
			// reapplied. With no instance, only the list is cleared here.
			this.uxActivityListBox.Items.Clear();
			WorkflowInstance instance = null;
			if (this.host != null && this.host.CurrentContext != null)
				instance = this.host.CurrentContext.WorkflowInstance;
			if (instance != null)
			{
				this.uxActivityListBox.Items.Add(new AllListItem());
				Dictionary<long, ListItem> activityItems = new Dictionary<long, ListItem>();
				ListItem item;
				foreach (WorkflowInstanceMessage message in this.host.CurrentContext.GetAllMessages(this.MessageType))
				{
					item = null;
					// Groups by ActivityId, so entries appear in the order each activity id is
					// first seen. Example: messages with ids 5, 9, 5 produce entries for 5 then 9,
					// and entry 5 holds two messages.
					if (!activityItems.TryGetValue(message.ActivityId, out item))
					{
						item = new ListItem();
						item.ActivitySafeName = message.ActivityName;
						item.ActivityName = this.host.CurrentContext.GetActivityName(message.ActivityName);
						item.TimeStamp = message.Timestamp.ToLocalTime();
						item.Messages = new List<WorkflowInstanceMessage>();
						item.ActivityId = message.ActivityId;
						this.uxActivityListBox.Items.Add(item);
						activityItems[item.ActivityId] = item;
					}
					item.Messages.Add(message);
				}
				// Cookies are listed together with custom messages
				if (this.messageType == WorkflowInstanceMessageType.Custom)
				{
					foreach (WorkflowInstanceMessage cookieMessage in this.host.CurrentContext.GetAllMessages(WorkflowInstanceMessageType.Cookie))
					{
						ListItem cookieItem = null;
						// Shares the dictionary with the first loop, so a cookie from an activity
						// that already has custom messages joins that entry instead of creating a
						// second one.
						if (!activityItems.TryGetValue(cookieMessage.ActivityId, out cookieItem))
						{
							cookieItem = new ListItem();
							cookieItem.ActivitySafeName = cookieMessage.ActivityName;
							cookieItem.ActivityName = this.host.CurrentContext.GetActivityName(cookieMessage.ActivityName);
							cookieItem.TimeStamp = cookieMessage.Timestamp.ToLocalTime();
							cookieItem.Messages = new List<WorkflowInstanceMessage>();
							cookieItem.ActivityId = cookieMessage.ActivityId;
							this.uxActivityListBox.Items.Add(cookieItem);
							activityItems[cookieItem.ActivityId] = cookieItem;
						}
						cookieItem.Messages.Add(cookieMessage);
					}
				}
				this.uxActivityListBox.SelectedIndex = 0;

				this.SetItemsToGrid();
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			this.ResizeDataGrid();
			base.OnVisibleChanged(e);
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Space opens the full value dialog for the first selected row, but only while the
			// grid has focus; elsewhere the key is passed on.
			if (keyData == Keys.Space)
			{
				if (this.uxGrid.ContainsFocus)
				{
					this.ShowMessageData();
					return true;
				}
			}
			else if (keyData == (Keys.Alt | Keys.Control | Keys.X))
			{
				if (!this.uxGrid.ContainsFocus && !this.uxActivityListBox.ContainsFocus)
					return base.ProcessDialogKey(keyData);

				// Only the "All" entry selected uses the plain copy of the selected grid rows. Any
				// other selection uses the per-activity copy, which also records the activity name
				// and iteration.
				if (this.uxActivityListBox.SelectedItems != null && this.uxActivityListBox.SelectedItems.Count == 1 && this.uxActivityListBox.SelectedIndex == 0)
				{
					this.SpecialCopy();
					return true;
				}
				else
				{
					this.SpecialCopySpecific();
					return true;
				}
			}
			return base.ProcessDialogKey(keyData);
		}

		private void RefreshFilter()
		{
			Cursor.Current = Cursors.WaitCursor;
			// Exactly one box checked shows that field's hint. Both or neither checked shows the
			// combined hint, which matches IsMessageVisible testing both fields when neither box
			// is checked.
			if (this.uxFilterByName.Checked && !this.uxFilterByValue.Checked)
				uxFilter.Instructions = Resources.TokenTracking_SearchInstructions_Name;
			else if (!this.uxFilterByName.Checked && this.uxFilterByValue.Checked)
				uxFilter.Instructions = Resources.TokenTracking_SearchInstructions_Value;
			else
				uxFilter.Instructions = Resources.TokenTracking_SearchInstructions_Both;
			this.SetItemsToGrid();
			Cursor.Current = Cursors.Default;
		}

		private bool IsMessageVisible(WorkflowInstanceMessage message)
		{
			if (message == null)
				return false;
			
			// An empty filter shows every non-null message. A non-empty filter shows only Custom,
			// Token and Cookie messages that match on an allowed field; any other type returns
			// false.
			bool isSearchLimiting = !String.IsNullOrEmpty(uxFilter.Text);
			if (!isSearchLimiting)
				return true;
			
			StarFilter filter = new StarFilter(uxFilter.Text);
			filter.EvaluateEqualAsContains = true;

			// Example: name unchecked and value checked tests only the value field. Both unchecked
			// is treated like both checked.
			bool shouldCheckAllFields = !this.uxFilterByName.Checked && !this.uxFilterByValue.Checked;

			// Custom Tracking
			if (message.MessageType == WorkflowInstanceMessageType.Custom)
			{
				WorkflowInstanceCustomMessage customMessage = (WorkflowInstanceCustomMessage)message;

				if (shouldCheckAllFields || this.uxFilterByName.Checked)
				{

					if (filter.MatchesFilter(customMessage.RawMessageKey))
					{
						return true;
					}
				}
					
				// Raw data may be any object, so it is turned into a string before matching.
				string customMessageData = Convert.ToString(customMessage.RawMessageData);

				if ((shouldCheckAllFields || this.uxFilterByValue.Checked) && filter.MatchesFilter(customMessageData))
				{
					return true;
				}
			}
			else if (message.MessageType == WorkflowInstanceMessageType.Token)
			{
				WorkflowInstanceTokenMessage tokenMessage = (WorkflowInstanceTokenMessage)message;
				if (shouldCheckAllFields || this.uxFilterByName.Checked)
				{
					if (filter.MatchesFilter(tokenMessage.TokenName))
					{
						return true;
					}
				}
				if (shouldCheckAllFields || this.uxFilterByValue.Checked)
				{
					if (filter.MatchesFilter(tokenMessage.TokenValue))
					{
						return true;
					}
				}
			}
			else if (message.MessageType == WorkflowInstanceMessageType.Cookie)
			{
				WorkflowInstanceCookieMessage cookieMessage = (WorkflowInstanceCookieMessage)message;
				if (shouldCheckAllFields || this.uxFilterByName.Checked)
				{
					// For cookie messages, the source URL plays the role of the name and the
					// cookie text the role of the value.
					if (filter.MatchesFilter(cookieMessage.SourceURL))
					{
						return true;
					}
				}
				if (shouldCheckAllFields || this.uxFilterByValue.Checked)
				{
					if (filter.MatchesFilter(cookieMessage.Cookies))
					{
						return true;
					}
				}
			}

			return false;
		}

		private void HandleVisibleTypeSelectionChanged(object sender, EventArgs e)
		{
			this.RefreshFilter();
		}

		private void HandleFilterTextChanged(object sender, EventArgs e)
		{
			this.RefreshFilter();
		}

		private void HandleFilterByValueChecked(object sender, EventArgs e)
		{
			this.RefreshFilter();
		}

		private void HandleFilterByNameChecked(object sender, EventArgs e)
		{
			this.RefreshFilter();
		}

		private void HandleFilterByActivityChecked(object sender, EventArgs e)
		{
			this.RefreshFilter();
		}

		private void HandleResetSortOrderLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			this.uxGrid.CustomSortColumn = null;
			this.uxTokenName.HeaderCell.SortGlyphDirection = SortOrder.None;
			this.uxTokenValue.HeaderCell.SortGlyphDirection = SortOrder.None;
			this.SetItemsToGrid();
			this.uxResetSortOrderLink.Enabled = false;
		}

		private void HandleGridColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			this.uxResetSortOrderLink.Enabled = true;
		}

		private void HandleActivityListBoxSelectedItemChanged(object sender, EventArgs e)
		{
			// Skips the rebuild when the same single index is reported again or nothing is
			// selected. Any multi-selection always rebuilds.
			if (this.uxActivityListBox.SelectedItems.Count > 1 || (this.uxActivityListBox.SelectedItems.Count == 1 && this.uxActivityListBox.SelectedIndex != this.lastSelectedIndex))
			{
				this.SetItemsToGrid();
				this.lastSelectedIndex = this.uxActivityListBox.SelectedItems.Count > 1 ? -1 : this.uxActivityListBox.SelectedIndex;
			}
		}

		private void SetItemsToGrid()
		{
			// The grid has to be emptied before currentMessages changes, because the virtual grid
			// reads currentMessages by index on every repaint.
			this.uxFilter.AutoCompleteCustomSource.Clear();
			this.uxGrid.RowCount = 0;
			this.uxGrid.Rows.Clear();
			this.currentMessages.Clear();
			if (this.uxActivityListBox.SelectedItem != null)
			{
				// If "All" is among the selected entries, the other selected entries are ignored
				// and every message is re-read from the context, not from the grouped lists.
				if (this.uxActivityListBox.SelectedIndices.Contains(0))
				{
					foreach (WorkflowInstanceMessage message in this.host.CurrentContext.GetAllMessages(MessageType))
					{
						if (IsMessageVisible(message))
							this.currentMessages.Add(message);
					}
					// Add cookies if they become visible
					if (this.MessageType == WorkflowInstanceMessageType.Custom)
					{
						foreach (WorkflowInstanceMessage cookieMessage in this.host.CurrentContext.GetAllMessages(WorkflowInstanceMessageType.Cookie))
						{
							if (IsMessageVisible(cookieMessage))
								this.currentMessages.Add(cookieMessage);
						}
					}
				}
				else
				{
					// Messages from several selected activities are concatenated in list order;
					// without a sort column that order is kept in the grid.
					foreach (ListItem item in this.uxActivityListBox.SelectedItems)
					{
						foreach (WorkflowInstanceMessage message in item.Messages)
						{
							if (IsMessageVisible(message))
								this.currentMessages.Add(message);
						}
					}
				}
			}
			if (uxGrid.CustomSortColumn != null)
			{
				currentMessages.Sort(uxGrid.CreateComparer<WorkflowInstanceMessage>());
			}

			// Setting RowCount is what makes the virtual grid ask for cell values through
			// HandleGridCellValueNeeded.
			this.uxGrid.Enabled = false;
			this.uxGrid.RowCount = currentMessages.Count;
			this.uxGrid.Enabled = true;
			this.uxGrid.PerformLayout();
		}

		private void AddItemToCustomSource(WorkflowInstanceMessage message)
		{
			if (message != null)
			{
				if (this.MessageType == WorkflowInstanceMessageType.Token)
				{
					WorkflowInstanceTokenMessage tokenMessage = (WorkflowInstanceTokenMessage)message;
					if (tokenMessage != null)
					{
						if (!String.IsNullOrWhiteSpace(tokenMessage.TokenName) && !String.IsNullOrWhiteSpace(tokenMessage.TokenValue))
						{
							autoCompleteSource.Add(tokenMessage.TokenName);
							autoCompleteSource.Add(tokenMessage.TokenValue);
						}
					}
				}
				else if (message.MessageType == WorkflowInstanceMessageType.Cookie)
				{
					WorkflowInstanceCookieMessage cookieMessage = (WorkflowInstanceCookieMessage)message;
					if (cookieMessage != null)
					{
						if (!String.IsNullOrWhiteSpace(cookieMessage.SourceURL) && !String.IsNullOrWhiteSpace(cookieMessage.Cookies))
						{
							autoCompleteSource.Add(cookieMessage.SourceURL);
							autoCompleteSource.Add(cookieMessage.Cookies);
						}
					}
				}
				else
				{
					string messageData = Convert.ToString(message.RawMessageData);
					if (!String.IsNullOrWhiteSpace(messageData) && !String.IsNullOrWhiteSpace(message.RawMessageKey))
					{
						autoCompleteSource.Add(message.RawMessageKey);
						autoCompleteSource.Add(messageData);
					}
				}
			}
		}

		private void ResizeDataGrid()
		{
			int totalColumnsWidth = 0;
			foreach (DataGridViewColumn column in this.uxGrid.Columns)
			{
				totalColumnsWidth += column.Width;
			}
			// Toggling the value column to Fill and straight back to None lets it absorb the spare
			// width once. It then keeps that width as a normal resizable column. Nothing happens
			// when the columns already fill or exceed the grid.
			if (totalColumnsWidth < this.uxGrid.Width && this.uxGrid.Columns.Count > 0)
			{
				this.uxGrid.Columns[this.uxTokenValue.Index].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
				this.uxGrid.Columns[this.uxTokenValue.Index].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
			}
		}

		private void HandleGridTooltipNeeded(object sender, DataGridViewCellToolTipTextNeededEventArgs e)
		{
			if (e.RowIndex >= 0 && e.RowIndex < this.currentMessages.Count)
			{
				WorkflowInstanceMessage message = this.currentMessages[e.RowIndex];
				// Only the name column gets a tooltip: local time plus token name in Token mode,
				// otherwise the local time alone.
				if (e.ColumnIndex == this.uxTokenName.Index)
				{
					string timestampString = message.Timestamp.ToLocalTime().GetShortDateTimeStringWithSeconds(null);
					if (this.MessageType == WorkflowInstanceMessageType.Token)
					{
						WorkflowInstanceTokenMessage tokenMessage = (WorkflowInstanceTokenMessage)message;
						e.ToolTipText = String.Format("{0}: {1}", timestampString, tokenMessage.TokenName);
					}
					else
					{
						e.ToolTipText = timestampString;
					}
				}
			}
		}

		/// <summary>
		/// Called by the grid's custom sort with one message. Returns the string compared for the
		/// name or value column. An unknown column yields an empty string.
		/// </summary>
		private object GetSortValue(object value, DataGridViewColumn column)
		{
			WorkflowInstanceMessage message = (WorkflowInstanceMessage)value;

			if (this.MessageType == WorkflowInstanceMessageType.Token)
			{
				WorkflowInstanceTokenMessage tokenMessage = message as WorkflowInstanceTokenMessage;

				if (column == this.uxTokenName)
				{
					return tokenMessage.TokenName;
				}
				else if (column == this.uxTokenValue)
				{
					return tokenMessage.TokenValue;
				}
			}
			else if (this.MessageType == WorkflowInstanceMessageType.Cookie)
			{
				WorkflowInstanceCookieMessage cookieMessage = message as WorkflowInstanceCookieMessage;

				if (column == this.uxTokenName)
				{
					return cookieMessage.SourceURL;
				}
				else if (column == this.uxTokenValue)
				{
					return cookieMessage.Cookies;
				}
			}
			else
			{
				if (column == this.uxTokenName)
				{
					return message.RawMessageKey;
				}
				else if (column == this.uxTokenValue)
				{
					return Convert.ToString(message.RawMessageData);
				}
			}

			return string.Empty;
		}

		private void HandleGridCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
		{
			if (e.RowIndex >= 0 && e.RowIndex < this.currentMessages.Count)
			{
				WorkflowInstanceMessage message = this.currentMessages[e.RowIndex];
				if (this.MessageType == WorkflowInstanceMessageType.Token)
				{
					// In Token mode a row holding a non-token message leaves the cell without a
					// value.
					WorkflowInstanceTokenMessage tokenMessage = message as WorkflowInstanceTokenMessage;
					if (tokenMessage != null)
					{
						if (e.ColumnIndex == this.uxTokenName.Index)
						{
							e.Value = tokenMessage.TokenName;
							return;
						}
						else if (e.ColumnIndex == this.uxTokenValue.Index)
						{
							string value = tokenMessage.TokenValue;
							if (!String.IsNullOrEmpty(value) && value.Contains("\n"))
							{
								string[] parts = value.Split(new string[] { Environment.NewLine, "\n", "\r" }, StringSplitOptions.None);
								if (parts.Length > 5)
								{
									StringBuilder result = new StringBuilder();
									result.AppendLine(parts[0]);
									result.AppendLine(parts[1]);
									result.AppendLine(parts[2]);
									result.AppendLine(parts[3]);
									result.AppendLine(parts[4]);
									result.AppendLine(String.Format(Resources.TokenOverflowText, parts.Length - 5));
									value = result.ToString();
								}
							}
							e.Value = value;
							return;
						}
					}
				}
				else if (message != null)
				{
					if (message.MessageType == WorkflowInstanceMessageType.Cookie)
					{
						WorkflowInstanceCookieMessage cookieMessage = message as WorkflowInstanceCookieMessage;
						if (cookieMessage != null)
						{
							if (e.ColumnIndex == this.uxTokenName.Index)
							{
								e.Value = cookieMessage.SourceURL;
								return;
							}
							else if (e.ColumnIndex == this.uxTokenValue.Index)
							{
								string value = cookieMessage.Cookies;
								if (!String.IsNullOrEmpty(value) && value.Contains("\n"))
								{
									string[] parts = value.Split(new string[] { Environment.NewLine, "\n", "\r" }, StringSplitOptions.None);
									if (parts.Length > 5)
									{
										StringBuilder result = new StringBuilder();
										result.AppendLine(parts[0]);
										result.AppendLine(parts[1]);
										result.AppendLine(parts[2]);
										result.AppendLine(parts[3]);
										result.AppendLine(parts[4]);
										result.AppendLine(String.Format(Resources.TokenOverflowText, parts.Length - 5));
										value = result.ToString();
									}
								}
								e.Value = value;
								return;
							}
						}
					}
					else
					{
						if (e.ColumnIndex == this.uxTokenName.Index)
						{
							e.Value = message.RawMessageKey;
							return;
						}
						else if (e.ColumnIndex == this.uxTokenValue.Index)
						{
							e.Value = Convert.ToString(message.RawMessageData);
							return;
						}
					}
				}
			}
		}

		private void HandleCellDoubleClicked(object sender, DataGridViewCellMouseEventArgs e)
		{
			try
			{
				// RowIndex is -1 for a header double-click, which is ignored. Any error from the
				// lookup or the dialog is shown to the user instead of being thrown.
				if (e.RowIndex >= 0)
				{
					WorkflowInstanceMessage message = this.currentMessages[e.RowIndex];
					this.ShowMessageData(message);
				}
			}
			catch (Exception ex)
			{
				ShortErrorDialog.ShowDialog(ex, this);
			}
		}

		private void ShowMessageData()
		{
			try
			{
				if (this.uxGrid.SelectedRows.Count > 0)
				{
					// Only the first entry of SelectedRows is shown, even when several rows are
					// selected.
					WorkflowInstanceMessage message = this.currentMessages[this.uxGrid.SelectedRows[0].Index];
					this.ShowMessageData(message);
				}
			}
			catch (Exception ex)
			{
				ShortErrorDialog.ShowDialog(ex, this);
			}
		}

		/// <summary>
		/// Returns the 1-based position of an activity id among all list entries whose translated
		/// name matches, with ids sorted ascending. Example: ids 12, 7, 30 share a name, so sorted
		/// [7, 12, 30] gives 2 for id 12. An id not in the list gives 0.
		/// </summary>
		private int GetSelectedTrackTokenOrder(long trackTokenActivityId, string trackTokenActivityName)
		{
			List<long> activityIds = new List<long>();
			ListItem listItem;
			foreach (Object item in this.uxActivityListBox.Items)
			{
				if (item is ListItem)
				{
					listItem = (ListItem)item;
					if (listItem.ActivityName == trackTokenActivityName)
					{
						activityIds.Add(listItem.ActivityId);
					}
				}
			}

			activityIds.Sort();

			return activityIds.IndexOf(trackTokenActivityId) + 1;
		}

		private void SpecialCopySpecific()
		{
			try
			{
				string message = "<AssertInstanceTokenOrdered TokenName=\"{0}\" TokenValue=\"{1}\" TrackTokenName=\"{2}\" TrackTokenIteration=\"{3}\" />";

				// This copy only runs when the user's Windows domain name equals this literal,
				// compared case-insensitively; otherwise nothing is copied.
				bool isObnevioDomain = String.Equals(Environment.UserDomainName, "Obnevio", StringComparison.OrdinalIgnoreCase);
				if (isObnevioDomain)
				{
					StringBuilder sb = new StringBuilder();
					// Walks SelectedRows from last to first. For each row, every selected activity
					// entry contributes one line; the "All" marker is skipped by the type check.
					for (int selectedIndex = this.uxGrid.SelectedRows.Count - 1; selectedIndex >= 0; selectedIndex--)
					{
						DataGridViewRow selectedRow = this.uxGrid.SelectedRows[selectedIndex];
						List<WorkflowInstanceMessage> tokenMessages = null;

						foreach (object item in this.uxActivityListBox.SelectedItems)
						{
							if (item is ListItem)
							{
								ListItem listItem = (ListItem)item;
								// With filter text present, the entry's token messages are kept
								// only if some message currently in the grid has the same token
								// name. Without filter text, every message of the entry is used.
								if (!String.IsNullOrWhiteSpace(this.uxFilter.Text))
								{
									tokenMessages = new List<WorkflowInstanceMessage>();
									foreach (WorkflowInstanceMessage messageToBeChecked in listItem.Messages)
									{
										if (messageToBeChecked is WorkflowInstanceTokenMessage)
										{
											WorkflowInstanceTokenMessage messageAsToken = (WorkflowInstanceTokenMessage)messageToBeChecked;
											foreach (WorkflowInstanceMessage currentMessage in this.currentMessages)
											{
												if (currentMessage is WorkflowInstanceTokenMessage && ((WorkflowInstanceTokenMessage)currentMessage).TokenName == messageAsToken.TokenName)
												{
													tokenMessages.Add((WorkflowInstanceMessage)messageAsToken);
													break;
												}
											}
										}
									}
								}
								else
								{
									tokenMessages = listItem.Messages;
								}

								int currentIndex = selectedRow.Index;
								// A grid row index past this activity's message count wraps
								// around. Example: row 7 with 3 messages uses index 7 % 3 = 1.
								if (currentIndex >= tokenMessages.Count)
								{
									currentIndex = currentIndex % tokenMessages.Count;
								}
								if (currentIndex < tokenMessages.Count)
								{
									WorkflowInstanceMessage tokenMessage = tokenMessages[currentIndex];
									if (tokenMessage.MessageType == WorkflowInstanceMessageType.Token)
									{
										WorkflowInstanceTokenMessage message2 = (WorkflowInstanceTokenMessage)tokenMessage;
										// The token value is XML-escaped so quotes and angle
										// brackets fit inside the attribute. The escaped value
										// fills the TokenValue slot and the activity name fills
										// TrackTokenName.
										string tokenName = SecurityElement.Escape(message2.TokenValue);
										string value = String.Format(message, message2.TokenName, tokenName, message2.ActivityName, GetSelectedTrackTokenOrder(listItem.ActivityId, listItem.ActivityName));
										sb.AppendLine(value);
									}
									else if (tokenMessage.MessageType == WorkflowInstanceMessageType.Cookie)
									{
										WorkflowInstanceCookieMessage cookieMessage = (WorkflowInstanceCookieMessage)tokenMessage;
										sb.AppendLine(WorkflowTrackingUtil.FormatCookies(cookieMessage));
									}
								}
							}
						}
					}
					string result = sb.ToString();

					if (!String.IsNullOrEmpty(result))
					{
						Clipboard.SetText(result);
					}
				}
			}
			catch (Exception exc)
			{
				// Failures are reported as diagnostics rather than shown to the user, and the
				// clipboard is left unchanged.
				ExceptionHandler.DiagnosticException(exc);
			}
		}

		private void SpecialCopy()
		{
			try
			{
				// Gated by WorkflowTrackingUtil.AllowSpecialCopy. Only token rows produce lines.
				if (WorkflowTrackingUtil.AllowSpecialCopy())
				{
					System.Text.StringBuilder sb = new System.Text.StringBuilder();
					// Keyed by grid row index, so the copied lines come out in grid order whatever
					// order the rows were selected in. Each row index occurs once in SelectedRows,
					// so the keys do not collide.
					SortedList<int, string> tokenList = new SortedList<int, string>();

					string message = "<AssertInstanceToken TokenName=\"{0}\" TokenValue=\"{1}\" />";

					foreach (DataGridViewRow selectedRow in this.uxGrid.SelectedRows)
					{
						WorkflowInstanceMessage tokenMessage = this.currentMessages[selectedRow.Index];
						if (tokenMessage.MessageType == WorkflowInstanceMessageType.Token)
						{
							WorkflowInstanceTokenMessage message2 = (WorkflowInstanceTokenMessage)tokenMessage;
							// The value passes through TranslateForTestXml with "|" before it
							// fills the TokenValue slot.
							string tokenName = CommonWorkflowSR.Convert.TranslateForTestXml(message2.TokenValue, "|");
							tokenList.Add(selectedRow.Index, string.Format(message, message2.TokenName, tokenName));
						}
					}

					foreach (string token in tokenList.Values)
					{
						sb.AppendLine(token);
					}

					if (!String.IsNullOrEmpty(sb.ToString()))
					{
						Clipboard.SetText(sb.ToString());
					}
				}
			}
			catch (Exception exc)
			{
				ExceptionHandler.DiagnosticException(exc);
			}
		}

		private void ShowMessageData(WorkflowInstanceMessage message)
		{
			using (ScrollableMessageBox box = new ScrollableMessageBox())
			{
				box.ScrollToCaret = false; //So it will scroll to top instead
				// Token mode shows the token name and value. Cookie messages show their source URL
				// over the raw data. Everything else shows the raw key and raw data.
				if (this.MessageType == WorkflowInstanceMessageType.Token)
				{
					WorkflowInstanceTokenMessage tokenMessage = message as WorkflowInstanceTokenMessage;
					box.Title = tokenMessage.TokenName;
					box.Message = tokenMessage.TokenValue;
				}
				else if (message.MessageType == WorkflowInstanceMessageType.Cookie)
				{
					WorkflowInstanceCookieMessage cookieMessage = message as WorkflowInstanceCookieMessage;
					box.Title = cookieMessage.SourceURL;
					box.Message = Convert.ToString(message.RawMessageData);
				}
				else
				{
					box.Title = message.RawMessageKey;
					box.Message = Convert.ToString(message.RawMessageData);
				}
				// Line endings are normalized after every branch so the dialog gets one consistent
				// line-break style.
				box.Message = RegExUtility.NormalizeLineEndings(box.Message);
				box.HelpTopic = "Tokens Tab (instance details)";
				box.ShowDialogRtl(this);
			}
		}

		private void HandleActivityListBoxDrawItem(object sender, DrawItemEventArgs e)
		{
			e.DrawBackground();
			e.DrawFocusRectangle();
			TextFormatFlags flags = TextFormatFlags.WordEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;

			if (this.RightToLeft == RightToLeft.Yes)
			{
				flags |= TextFormatFlags.RightToLeft;
			}

			// With the constructor's padding of 3 left and 3 right, the image sits at x = 3 and
			// text starts at 3*2 + 3 + 16 = 25. Text width is bounds width − 25 − 3, for example
			// 172 for a 200-pixel row. Both image and text are centered vertically in the row.
			int imageDimension = 16;
			int imagePositionX = this.uxActivityListBox.Padding.Left;
			int textPositionX = this.uxActivityListBox.Padding.Left * 2 + this.uxActivityListBox.Padding.Right + imageDimension;
			int textWidth = e.Bounds.Width - textPositionX - this.uxActivityListBox.Padding.Right;
			int textHeight = e.Font.Height;
			int textPositionY = (e.Bounds.Height - textHeight) / 2 + e.Bounds.Top;
			int imagePositionY = (e.Bounds.Height - imageDimension) / 2 + e.Bounds.Top;
			Rectangle imageBounds = new Rectangle(imagePositionX, imagePositionY, imageDimension, imageDimension);
			Rectangle textBounds = new Rectangle(textPositionX, textPositionY, textWidth, textHeight);
			// Index -1, reported for an empty list, paints only the background and focus
			// rectangle.
			if (e.Index >= 0)
			{
				if (e.Index == 0)
				{
					// The 'All' will not have an embedded image to draw
					TextRenderer.DrawText(e.Graphics, Resources.All, e.Font, textBounds, e.ForeColor, e.BackColor, flags);
					return;
				}
				else
				{
					// Draws the embedded images into the listbox items, which will represent all the activities that have tokens to show
					ListItem item = this.uxActivityListBox.Items[e.Index] as ListItem;

					// If the context has no image for the activity, only the text is drawn, at the
					// same text position, leaving the image slot blank.
					Image itemImage = this.host.CurrentContext.GetSmallActivityImage(item.ActivitySafeName);

					if (itemImage != null)
					{
						e.Graphics.DrawImage(itemImage, imageBounds);
						TextRenderer.DrawText(e.Graphics, item.ToString(), e.Font, textBounds, e.ForeColor, e.BackColor, flags);
						return;
					}
					TextRenderer.DrawText(e.Graphics, item.ToString(), e.Font, textBounds, e.ForeColor, e.BackColor, flags);
				}
			}
		}

		#region ISearchInstanceView Implementation

		/// <summary>
		/// Failures are swallowed so that a layout problem never stops the control; the next save
		/// or load simply tries again.
		/// </summary>
		public void SaveLayout() 
		{
			try
			{
				BaseProject.LayoutManager.SaveLayout(this.layoutKey, this);
			}
			catch
			{
				// Errors cause layout bugs which should be recovered in future load attempts
			}
		}

		public void LoadLayout()
		{
			try
			{
				BaseProject.LayoutManager.LoadLayout(this.layoutKey, this, LayoutCultureRequirement.None);
				// Set only after a successful load. Width changes caused while the layout is being
				// applied therefore do not trigger a save that would overwrite the stored widths.
				this.hasLayoutBeenLoaded = true;
			}
			catch
			{
				// Errors cause layout bugs which should be recovered in future load attempts
			}

		}

		#endregion 

		#region ILfSerializable Members

		public void ReadXml(XmlReader reader, Version version, IServiceProvider provider)
		{
			// Advances one node and applies widths only if that node is this control's element.
			// Missing attributes keep the current widths as defaults.
			reader.Read();

			if (reader.Name == XmlElement)
			{
				this.uxTokenName.Width = XmlUtility.GetAttributeAsInt32(reader, "NameColumnWidth", this.uxTokenName.Width);
				this.uxTokenValue.Width = XmlUtility.GetAttributeAsInt32(reader, "ValueColumnWidth", this.uxTokenValue.Width);
			}
		}

		public void WriteXml(XmlWriter writer, IServiceProvider provider)
		{
			// Writes the same element and attribute names that ReadXml expects.
			writer.WriteStartElement(XmlElement);
			XmlUtility.WriteAttributeString(writer, "NameColumnWidth", this.uxTokenName.Width);
			XmlUtility.WriteAttributeString(writer, "ValueColumnWidth", this.uxTokenValue.Width);
			writer.WriteEndElement();
		}

		#endregion

		private void uxGrid_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
		{
			// Every column width change saves the whole layout, but only after the first
			// successful load.
			if (this.hasLayoutBeenLoaded)
			{
				this.SaveLayout();
			}
		}

		#region Component Designer generated code

		/// <summary>
		/// Releases the designer container when disposing; the child controls are released through
		/// the base class.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer setup. The grid is read-only and in virtual mode with only the name and value
		/// columns, full-row selection and descending default custom sort. Both filter boxes start
		/// checked, and the activity list is owner-drawn with fixed-height items.
		/// </summary>
		private void InitializeComponent()
		{
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenGridControl));
			this.uxGrid = new DataGridViewEx();
			this.uxFilterByName = new CheckBox();
			this.uxFilterByValue = new CheckBox();
			this.flowLayoutPanel1 = new FlowLayoutPanel();
			this.uxSplitContainerAlpha = new SplitContainer();
			this.uxResetSortOrderLink = new LfLinkLabel();
			this.uxFilter = new SearchTextBox();
			this.uxActivityListBox = new ListBox();
			this.uxInstructions = new Label();
			this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
			this.uxTokenName = new DataGridViewTextBoxColumn();
			this.uxTokenValue = new DataGridViewTextBoxColumn();
			this.dataColumn1 = new DataGridViewTextBoxColumn();
			this.dataColumn2 = new DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.uxGrid)).BeginInit();
			this.flowLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.uxSplitContainerAlpha)).BeginInit();
			this.uxSplitContainerAlpha.Panel1.SuspendLayout();
			this.uxSplitContainerAlpha.Panel2.SuspendLayout();
			this.uxSplitContainerAlpha.SuspendLayout();
			this.SuspendLayout();
			// 
			// uxGrid
			// 
			this.uxGrid.AllowUserToAddRows = false;
			this.uxGrid.AllowUserToDeleteRows = false;
			this.uxGrid.AllowUserToResizeRows = false;
			this.uxGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
			this.uxGrid.BackgroundColor = SystemColors.ControlLightLight;
			this.uxGrid.BorderStyle = BorderStyle.None;
			this.uxGrid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.uxGrid.Columns.AddRange(new DataGridViewColumn[] {
				this.uxTokenName,
				this.uxTokenValue});
			this.uxGrid.CustomSecondarySortColumn = null;
			this.uxGrid.CustomSecondarySortDescending = true;
			this.uxGrid.CustomSortColumn = null;
			this.uxGrid.CustomSortDescending = true;
			this.uxGrid.DefaultCustomSortOrder = SortOrder.Descending;
			resources.ApplyResources(this.uxGrid, "uxGrid");
			this.uxGrid.Name = "uxGrid";
			this.uxGrid.ReadOnly = true;
			this.uxGrid.RowHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
			this.uxGrid.RowHeadersVisible = false;
			this.uxGrid.RowTemplate.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			this.uxGrid.RowTemplate.ReadOnly = true;
			this.uxGrid.RowTemplate.Resizable = DataGridViewTriState.True;
			this.uxGrid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.uxGrid.StandardTab = true;
			this.uxGrid.VirtualMode = true;
			this.uxGrid.CellMouseDoubleClick += new DataGridViewCellMouseEventHandler(this.HandleCellDoubleClicked);
			this.uxGrid.CellToolTipTextNeeded += new DataGridViewCellToolTipTextNeededEventHandler(this.HandleGridTooltipNeeded);
			this.uxGrid.CellValueNeeded += new DataGridViewCellValueEventHandler(this.HandleGridCellValueNeeded);
			this.uxGrid.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(this.HandleGridColumnHeaderMouseClick);
			this.uxGrid.ColumnWidthChanged += new DataGridViewColumnEventHandler(this.uxGrid_ColumnWidthChanged);
			// 
			// uxFilterByName
			// 
			resources.ApplyResources(this.uxFilterByName, "uxFilterByName");
			this.uxFilterByName.Checked = true;
			this.uxFilterByName.CheckState = CheckState.Checked;
			this.uxFilterByName.Name = "uxFilterByName";
			this.uxFilterByName.UseVisualStyleBackColor = true;
			this.uxFilterByName.CheckedChanged += new EventHandler(this.HandleFilterByNameChecked);
			// 
			// uxFilterByValue
			// 
			resources.ApplyResources(this.uxFilterByValue, "uxFilterByValue");
			this.uxFilterByValue.Checked = true;
			this.uxFilterByValue.CheckState = CheckState.Checked;
			this.uxFilterByValue.Name = "uxFilterByValue";
			this.uxFilterByValue.UseVisualStyleBackColor = true;
			this.uxFilterByValue.CheckedChanged += new EventHandler(this.HandleFilterByValueChecked);
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Controls.Add(this.uxFilterByName);
			this.flowLayoutPanel1.Controls.Add(this.uxFilterByValue);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// uxSplitContainerAlpha
			// 
			resources.ApplyResources(this.uxSplitContainerAlpha, "uxSplitContainerAlpha");
			this.uxSplitContainerAlpha.FixedPanel = FixedPanel.Panel1;
			this.uxSplitContainerAlpha.Name = "uxSplitContainerAlpha";
			this.uxSplitContainerAlpha.Panel1.Controls.Add(this.uxResetSortOrderLink);
			this.uxSplitContainerAlpha.Panel1.Controls.Add(this.uxFilter);
			this.uxSplitContainerAlpha.Panel1.Controls.Add(this.uxActivityListBox);
			this.uxSplitContainerAlpha.Panel1.Controls.Add(this.flowLayoutPanel1);
			this.uxSplitContainerAlpha.Panel2.Controls.Add(this.uxGrid);
			// 
			// uxResetSortOrderLink
			// 
			resources.ApplyResources(this.uxResetSortOrderLink, "uxResetSortOrderLink");
			this.uxResetSortOrderLink.Cursor = Cursors.Hand;
			this.uxResetSortOrderLink.LookStupidLikeStandardLinkLabel = true;
			this.uxResetSortOrderLink.Name = "uxResetSortOrderLink";
			this.uxResetSortOrderLink.UseSystemPainting = true;
			this.uxResetSortOrderLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.HandleResetSortOrderLinkClicked);
			// 
			// uxFilter
			// 
			resources.ApplyResources(this.uxFilter, "uxFilter");
			this.uxFilter.AutoCompleteMode = AutoCompleteMode.None;
			this.uxFilter.AutoCompleteSource = AutoCompleteSource.None;
			this.uxFilter.BackColor = SystemColors.Window;
			this.uxFilter.InstructionsColor = SystemColors.GrayText;
			this.uxFilter.Name = "uxFilter";
			this.uxFilter.OnlySearchWhenCompleted = false;
			this.uxFilter.RightToLeftLayout = false;
			this.uxFilter.SearchTextChanged += new EventHandler(this.HandleFilterTextChanged);
			// 
			// uxActivityListBox
			// 
			resources.ApplyResources(this.uxActivityListBox, "uxActivityListBox");
			this.uxActivityListBox.BorderStyle = BorderStyle.FixedSingle;
			this.uxActivityListBox.DrawMode = DrawMode.OwnerDrawFixed;
			this.uxActivityListBox.FormattingEnabled = true;
			this.uxActivityListBox.Name = "uxActivityListBox";
			this.uxActivityListBox.DrawItem += new DrawItemEventHandler(this.HandleActivityListBoxDrawItem);
			this.uxActivityListBox.SelectedIndexChanged += new EventHandler(this.HandleActivityListBoxSelectedItemChanged);
			// 
			// uxInstructions
			// 
			resources.ApplyResources(this.uxInstructions, "uxInstructions");
			this.uxInstructions.AutoEllipsis = true;
			this.uxInstructions.Name = "uxInstructions";
			// 
			// dataGridViewTextBoxColumn1
			// 
			dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.TopLeft;
			dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
			this.dataGridViewTextBoxColumn1.DefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridViewTextBoxColumn1.FillWeight = 25F;
			resources.ApplyResources(this.dataGridViewTextBoxColumn1, "dataGridViewTextBoxColumn1");
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.dataGridViewTextBoxColumn2, "dataGridViewTextBoxColumn2");
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.ReadOnly = true;
			// 
			// uxTokenName
			// 
			dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.TopLeft;
			this.uxTokenName.DefaultCellStyle = dataGridViewCellStyle2;
			this.uxTokenName.FillWeight = 25F;
			resources.ApplyResources(this.uxTokenName, "uxTokenName");
			this.uxTokenName.Name = "uxTokenName";
			this.uxTokenName.ReadOnly = true;
			// 
			// uxTokenValue
			// 
			this.uxTokenValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			resources.ApplyResources(this.uxTokenValue, "uxTokenValue");
			this.uxTokenValue.Name = "uxTokenValue";
			this.uxTokenValue.ReadOnly = true;
			// 
			// dataColumn1
			// 
			this.dataColumn1.FillWeight = 25F;
			resources.ApplyResources(this.dataColumn1, "dataColumn1");
			this.dataColumn1.Name = "dataColumn1";
			this.dataColumn1.ReadOnly = true;
			// 
			// dataColumn2
			// 
			resources.ApplyResources(this.dataColumn2, "dataColumn2");
			this.dataColumn2.Name = "dataColumn2";
			this.dataColumn2.ReadOnly = true;
			// 
			// TokenGridControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this.uxInstructions);
			this.Controls.Add(this.uxSplitContainerAlpha);
			this.Name = "TokenGridControl";
			((System.ComponentModel.ISupportInitialize)(this.uxGrid)).EndInit();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.uxSplitContainerAlpha.Panel1.ResumeLayout(false);
			this.uxSplitContainerAlpha.Panel1.PerformLayout();
			this.uxSplitContainerAlpha.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.uxSplitContainerAlpha)).EndInit();
			this.uxSplitContainerAlpha.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		#endregion

	}
}
