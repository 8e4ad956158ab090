using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using System.Workflow.ComponentModel;
using System.Windows.Forms.DataVisualization.Charting;
using Obnevio.Project;
using Obnevio.Project.Feedback;
using Obnevio.Workflow;
using Obnevio.Workflow.Objects;
using Obnevio.Workflow.Objects.Instances;
using Obnevio.Workflow.UI;
using Obnevio.UI;
using Obnevio.Workflow.ComponentModel.Search;

namespace Obnevio.Workflow.UI.Search
  {
  /// <summary>
  /// A grid that displays error information
  /// </summary>
  public partial class ErrorGridControl : RtlUserControl, ISearchInstanceView
    {
    private ISearchInstanceHost host;
    private List<WorkflowInstanceMessage> messages;
    private bool resizedOnce = false;

    /// <summary>
    /// Initializes a new instance of the ErrorGridControl class.
    /// </summary>
    public ErrorGridControl()
      {
      messages = new List<WorkflowInstanceMessage>();
      InitializeComponent();
      uxGrid.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
      uxGrid.RowTemplate.DefaultCellStyle.Padding = new Padding(0, 3, 0, 3);
      uxImageList.Images.Add("Error", TrackingResources.Error);
      uxImageList.Images.Add("Warning", TrackingResources.Warning);
      uxImageList.Images.Add("Information", TrackingResources.Information);
      uxImageList.Images.Add("Exception", TrackingResources.Error);
      ////set the callbacks to use for sorting the grid
      uxGrid.UseCustomSorting = true;
      // Sorting reloads the whole list rather than reordering rows, because in virtual mode the
      // grid holds no row data of its own and the order lives only in the messages list.
      uxGrid.CustomSortCallback = new Action(this.RefreshView);
      // Sort keys come from GetSortValue, which mirrors what HandleCellValueNeeded shows, so the
      // type column sorts by the type name rather than by its icon.
      uxGrid.CustomSortValueCallback = new Func<object, DataGridViewColumn, object>(this.GetSortValue);
      }

    #region ISearchInstanceView Members

    ///<Summary>
    /// Gets or sets the <c>host</c> that will be used to navigate to other views.
    /// </summary>
    /// <value>The <c>host</c> that will be used to navigate to other views.</value>
    public ISearchInstanceHost Host
      {
      get
        {
        return host;
        }
      set
        {
        host = value;
        }
      }

    ///<summary>
    /// Gets the number of messages displayed in the control.
    ///</summary>
    public int ItemsCount
      {
      get
        {
        return uxGrid.RowCount;
        }
      }
    #endregion

    #region public methods
    ///<summary>
    ///Refresh data displayed on the view
    ///</summary>
    public void RefreshView()
      {
      //Clear the existing data from the data grid
      uxGrid.RowCount = 0;
      messages.Clear();

      //Query the instance to get the exceptions
      WorkflowInstance instance = null;
      if (host != null && host.CurrentContext != null)
        {
        instance = host.CurrentContext.WorkflowInstance;
        }

      if (instance != null)
        {
        foreach (WorkflowInstanceMessage message in instance.GetAllTrackingMessages())
          {          
          // Information messages are left out, so only the Exception, Error and Warning images in
          // uxImageList are looked up for rows.
          if (message.MessageType == WorkflowInstanceMessageType.Exception ||
            message.MessageType == WorkflowInstanceMessageType.Error ||
              message.MessageType == WorkflowInstanceMessageType.Warning)
            {
            messages.Add(message);
            }
          }
        }
      if (uxGrid.CustomSortColumn != null)
        {
        // The sort runs only after a user has picked a column. Without one, messages stay in the
        // order GetAllTrackingMessages returned them.
        messages.Sort(uxGrid.CreateComparer<WorkflowInstanceMessage>());
        }
      uxGrid.Enabled = false;
      // Setting RowCount makes the grid ask HandleCellValueNeeded for each shown cell, so messages
      // must be filled and sorted before this line. The grid is disabled while rows are created
      // and enabled again afterwards.
      uxGrid.RowCount = messages.Count;
      uxGrid.Enabled = true;
      uxGrid.PerformLayout();

      // With no qualifying messages, an empty grid would look the same as one still loading, so
      // the label is shown and raised above the grid.
      uxErrorWarningLabel.Visible = (uxGrid.Rows.Count == 0);
      if (uxErrorWarningLabel.Visible)
        {
        uxErrorWarningLabel.BringToFront();
        }
      }

    private void ResizeDataGrid()
      {
      int columnWidths = 0;
      foreach (DataGridViewColumn column in uxGrid.Columns)
        {
        columnWidths += column.Width;
        }
      if (columnWidths < uxGrid.Width && uxGrid.Columns.Count > 0)
        {
        // Switching to Fill and straight back to None stretches the message column over the spare
        // width once, then leaves it fixed so later resizes and user drags keep its width.
        uxGrid.Columns[uxExceptionMessageColumn.Index].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
        uxGrid.Columns[uxExceptionMessageColumn.Index].AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
        }
      }


    #endregion

    #region Event Handlers
    /// <summary>
    /// Resize event handler of the surrounding panel to fit the columns properly.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnResize(EventArgs e)
      {
      int columnWidths = 0;
      // resizedOnce starts false and is only set inside this branch, so the stretching below runs
      // only once the flag has been set.
      if (resizedOnce)
        {
        foreach (DataGridViewColumn column in uxGrid.Columns)
        {
          columnWidths += column.Width;
        }
        if (columnWidths <= this.Width)
          {
          int difference = this.Width - columnWidths;
          //horizontal scrollbar fix
          if (difference >= 5)
            difference -= 5;
          // The index 3 is the message column only while the designer adds the columns in the
          // order type, time, activity, message.
          uxGrid.Columns[3].Width += difference; // message text goes at the end  so fill this one to the end
          }
        resizedOnce = true;
        }
      base.OnResize(e);
      }
    #endregion

    /// <summary>
    /// Allows user to copy the text of selected row.
    /// </summary>
    /// <param name="keyData"></param>
    /// <returns></returns>
    protected override bool ProcessDialogKey(Keys keyData)
      {
      //Allow copying with Control + Alt + X
      if (keyData == (Keys.Control | Keys.Alt | Keys.X) && uxGrid.ContainsFocus)
        {
        SpecialCopy();
        return true;
        }
      return base.ProcessDialogKey(keyData);
      }

    private void SpecialCopy()
      {
      try
        {
        if (WorkflowTrackingUtil.AllowSpecialCopy())
          {
          StringBuilder sb = new StringBuilder();

          // Rows are keyed by their grid index, so the XML comes out in display order whatever
          // order the user selected them in. A row index cannot appear twice, so Add never meets a
          // duplicate key.
          SortedList<int, string> results = new SortedList<int, string>();
          foreach (DataGridViewRow row in uxGrid.SelectedRows)
            {
            /*
            <AssertInstanceMessage ActivityName="Test Activity" MessageType="Error" Message="hello world"/>
            */
            WorkflowInstanceMessage message = messages[row.Index];
            string format = @"<AssertInstanceMessage ActivityName=""{0}"" MessageType=""{1}"" Message=""{2}""/>";
            string messageDataAsString = string.Format("{0}", message.RawMessageData);

            // The raw message text is passed through TranslateForTestXml before it goes into the
            // quoted Message attribute, using "|" as the second argument.
            messageDataAsString = CommonWorkflowSR.Convert.TranslateForTestXml(messageDataAsString, "|");

            results.Add(row.Index,
              string.Format(format, message.ActivityName, message.MessageType, messageDataAsString));
            }

          foreach (string result in results.Values)
            {
            sb.AppendLine(result);
            }

          Clipboard.SetText(sb.ToString());
          }
        }
      catch (Exception ex)
        {
        // A failure to build the XML or to reach the clipboard is only reported as a diagnostic,
        // so the keystroke never shows an error dialog.
        ExceptionHandler.DiagnosticException(ex);
        }
      }

    private void HandleGridCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
      {
      if (e.ColumnIndex == uxExceptionTimeColumn.Index && e.Value != null)
        {
        //show more precise time than just HH:mm
        e.Value = StringConvert.GetShortDateTimeStringWithSeconds((DateTime)e.Value, null);
        e.FormattingApplied = true;
        }
      }

    private void HandleCellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
      {
      // In virtual mode the grid can ask for rows that are outside messages while RowCount and the
      // list are being changed, so such requests leave the cell empty.
      if (e.RowIndex >= 0 && e.RowIndex < messages.Count)
        {
        WorkflowInstanceMessage message = messages[e.RowIndex];

        if (e.ColumnIndex == uxExceptionTypeColumn.Index)
          {
          e.Value = uxImageList.Images[message.MessageType.ToString()];
          }
        else if (e.ColumnIndex == uxExceptionTimeColumn.Index)
          {
          // Timestamps are stored as UTC and shown in local time. HandleGridCellFormatting then
          // turns this DateTime into text that includes seconds.
          e.Value = message.Timestamp.ToLocalTime();
          }
        else if (e.ColumnIndex == uxExceptionActivityColumn.Index)
          {
          string activityName = message.ActivityName;
          // Activity names found in the context's ActivityNameMap are shown by their mapped name.
          // Any other name is shown exactly as stored.
          if (host.CurrentContext.ActivityNameMap.ContainsKey(activityName))
            {
            activityName = host.CurrentContext.ActivityNameMap[activityName];
            }
          e.Value = activityName;
          }
        else if (e.ColumnIndex == uxExceptionMessageColumn.Index)
          {
          e.Value = message.RawMessageData;
          }
        }
      }

    private object GetSortValue(object value, DataGridViewColumn column)
      {
      WorkflowInstanceMessage message = value as WorkflowInstanceMessage;
      if (column == uxExceptionTypeColumn)
        {
        return message.MessageType.ToString();
        }
      else if (column == uxExceptionTimeColumn)
        {
        return message.Timestamp;
        }
      else if (column == uxExceptionActivityColumn)
        {
        string activityName = message.ActivityName;
        if (host.CurrentContext.ActivityNameMap.ContainsKey(activityName))
          {
          activityName = host.CurrentContext.ActivityNameMap[activityName];
          }
        return activityName;
        }
      // The message column and any column not matched above sort by the message text.
      // Convert.ToString gives an empty string when RawMessageData is null.
      return Convert.ToString(message.RawMessageData);
      }

    private void AddMessage(string activityName, WorkflowInstanceMessage message)
      {
      DataGridViewRow row = uxGrid.Rows[uxGrid.Rows.Add()];

      // get default icon size for the app
      Size iconSize = new Size(32, 32);

      ////If the type of the message is an exception, set the image column 
      ////to the error icon, for an error to the warning icon,
      ////otherwise to the information icon.
      switch (message.MessageType)
        {
        case WorkflowInstanceMessageType.Exception:
          using (Icon icon = new Icon(TrackingResources.Error, iconSize))
            {
            row.Cells[uxExceptionTypeColumn.Name].Value = icon.ToBitmap();
            }
          break;
        case WorkflowInstanceMessageType.Error:
          using (Icon icon = new Icon(TrackingResources.Warning, iconSize))
            {
            row.Cells[uxExceptionTypeColumn.Name].Value = icon.ToBitmap();
            }
          break;
        default:
        using (Icon icon = new Icon(TrackingResources.Information, iconSize))
            {
            row.Cells[uxExceptionTypeColumn.Name].Value = icon.ToBitmap();
            }
          break;
        }

      row.Cells[uxExceptionTimeColumn.Name].Value = StringConvert.GetShortDateTimeStringWithSeconds(message.Timestamp.ToLocalTime(), null);
      row.Cells[uxExceptionActivityColumn.Name].Value = activityName;

      row.Cells[uxExceptionMessageColumn.Name].Value = message.RawMessageData;
      }

    private void ErrorGridContextMenuStrip_Opening(object sender, CancelEventArgs e)
      {
      uxCopyError.Enabled = (uxGrid.SelectedRows.Count > 0);
      uxHelpToolStripItem.Enabled = false;
      if (messages != null && uxGrid.SelectedRows.Count > 0)
        {
        DataGridViewRow row = uxGrid.SelectedRows[0];
        WorkflowInstanceMessage message = messages[row.Index];
        // Help is offered only when the first selected message holds a bracketed code such as
        // "[123-WF2]": one to five digits, "-WF", then up to two digits.
        uxHelpToolStripItem.Enabled = RegExUtility.IsMatch(Convert.ToString(message.RawMessageData), @".*\[\d{1,5}\-WF\d{0,2}\].*", false);
        }
      }

    private void HandleCopyError(object sender, EventArgs e)
      {
      CommandTracker.RecordCommand("InstanceDetails.ErrorGridControl.Copy", "ContextMenu", null);

      // GetClipboardContent follows ClipboardCopyMode, so the selected rows are copied without the
      // header text.
      DataObject content = uxGrid.GetClipboardContent();
      try
        {
        if (content != null)
          {
          //copy the text to the clipboard
          Clipboard.SetDataObject(content);
          }
        }
      catch (Exception ex)
        {
        BaseProject.ShowErrorMessage(ex);
        }
      }

    private void HandleCurrrentCellChanged(object sender, EventArgs e)
      {
      uxGrid.Refresh();
      }

    private void uxHelpToolStripItem_Click(object sender, EventArgs e)
      {
      if (uxGrid.SelectedRows.Count > 0)
        {
        DataGridViewRow row = uxGrid.SelectedRows[0];
        WorkflowInstanceMessage message = messages[row.Index];
        if (message.MessageType == WorkflowInstanceMessageType.Exception
            || message.MessageType == WorkflowInstanceMessageType.Error
            || message.MessageType == WorkflowInstanceMessageType.Warning)
          {
          // Only the numeric group is taken, so "[00123-WF]" gives "00123", which becomes "123"
          // once the zeroes are trimmed.
          string errorCode = RegExUtility.Extract(message.RawMessageData.ToString(), @"\[(\d{1,5})\-WF\d{0,2}\]", false);
          if (!string.IsNullOrWhiteSpace(errorCode))
            {
            // remove leading zeroes if present
            errorCode = errorCode.TrimStart('0');
            string topicPath = LfHelpProvider.GetHelpRedirect("Error Code");

            // Explicit call to the help browser as HelpNavigatorError requires admin access but web help search only works with TopicId HelpNavigator.
            LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, string.Format("{0} {1}", topicPath, errorCode), true, HelpEventSource.ContextMenu, null);
            }
          }
        }
      }
    }
  }
