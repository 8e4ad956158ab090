/*
 * Shows a read-only preview of a single starting rule: a condition, a schedule or a client rule,
 * each with its own picture and text summary. Assigning StartingRules picks either a plain message
 * or ShowStartingRule. A rule whose value is not loaded is refreshed on the UI thread, then its
 * data is prefetched on a BackgroundWorker, and the completion handler renders it only if it is
 * still the one selected rule. ShowLoadedStartingRule parses the rule's value by type and passes
 * it to ShowCondition, ShowSchedule or ShowClientStartingRule. ShowMessage hides those views and
 * shows only the message label. Errors that mean the server or the object is gone are raised
 * through the Error event instead of being displayed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Obnevio.Collections;
using Obnevio.Project;
using Obnevio.Project.TaskScheduler;
using Obnevio.UI;
using Obnevio.Workflow.BusinessProcess;
using Obnevio.Workflow.BusinessProcess.Security;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.Objects;
using Obnevio.Workflow.Objects;

namespace Obnevio.Workflow.UI
{
	public partial class StartingRulePreviewControl : RtlUserControl
	{
		#region Events

		/// <summary>
		/// Raised when the connection to the server is lost or the object can no longer be found.
		/// </summary>
		public event EventHandler<EventArgs<Exception>> Error
		{
			// The event is backed by the _connectionFailed field so that HandleException can
			// invoke the handlers directly; they run only for server-not-found or object-not-found
			// errors.
			add { _connectionFailed += value; }
			remove { _connectionFailed -= value; }
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the <see cref="StartingRule"/>s to displays the preview for.
		/// </summary>
		public StartingRule[] StartingRules
		{
			get { return _startingRules; }
			set
			{
				// This is a reference comparison, so assigning the same array instance again does
				// nothing, even if its elements were changed in place.
				if (_startingRules == value)
					return;

				_startingRules = value;

				// Null or empty shows the no-rule message, exactly one element is previewed, and
				// two or more show a message without previewing any of them.
				if (_startingRules == null || _startingRules.Length == 0)
				{
					ShowMessage(Resources.StartingRulePreview_NoStartingRuleSpecified);
				}
				else if (_startingRules.Length == 1)
				{
					ShowStartingRule(_startingRules[0]);
				}
				else
				{
					ShowMessage(Resources.StartingRulePreview_MultipleStartingRulesSpecified);
				}
			}
		}

		#endregion Properties

		#region Generate Preview Summary

		/// <summary>
		/// Appends two line breaks and a "Security Policy: " label, then one line per policy item
		/// in the form "DisplayValue - start text, view text", with "; entry-rights text" added
		/// when an entry access note applies; an empty item list just appends None after the label.
		/// </summary>
		private void AppendSecurityPolicySummary(StringBuilder summary, 
			SecurityPolicyDocument securityInstructions)
		{
			summary.AppendLine();
			summary.AppendLine();
			summary.AppendFormat("{0}: ", Summaries.ClientStartingRule_SecurityPolicy);

			// Security Policy

			if (!securityInstructions.Items.IsEmpty())
			{
				foreach (SecurityPolicyItem item in securityInstructions.Items)
				{
					summary.AppendLine();

					// Both rights start at Inherit, so an item with no entry for an access type
					// reports it as inherited; if an item lists the same access type twice, the
					// later entry wins.
					var startRight = SecurityPolicyAuthorization.Inherit;
					var viewRight = SecurityPolicyAuthorization.Inherit;
					foreach (SecurityPolicyAccessRight right in item.Rights)
					{
						if (right.AccessType == SecurityPolicyAccessType.StartWorkflow)
							startRight = right.Authorization;
						else if (right.AccessType == SecurityPolicyAccessType.ViewAssociatedTask)
							viewRight = right.Authorization;
					}

					String startRightMsg;
					if (startRight == SecurityPolicyAuthorization.Allow)
						startRightMsg = Summaries.ClientStartingRule_StartRight_Allowed;
					else if (startRight == SecurityPolicyAuthorization.Deny)
						startRightMsg = Summaries.ClientStartingRule_StartRight_Denied;
					else
						startRightMsg = Summaries.ClientStartingRule_StartRight_Inherited;

					String viewRightMsg;
					if (viewRight == SecurityPolicyAuthorization.Allow)
						viewRightMsg = Summaries.ClientStartingRule_ViewRight_Allowed;
					else if (viewRight == SecurityPolicyAuthorization.Deny)
						viewRightMsg = Summaries.ClientStartingRule_ViewRight_Denied;
					else
						viewRightMsg = Summaries.ClientStartingRule_ViewRight_Inherited;

					// The entry-access note needs required entry access rights and at least one
					// right that is not Deny. Start Deny with view Allow gives the viewing text,
					// start Allow with view Deny gives the starting text, any other pair without
					// Deny (Inherit included) gives the both text, and both Deny gives no note.
					String entryAccessRightMsg = null;
					if (!item.RequiredEntryAccessRights.IsEmpty())
					{
						if (startRight != SecurityPolicyAuthorization.Deny
						    || viewRight != SecurityPolicyAuthorization.Deny)
						{
							if (startRight == SecurityPolicyAuthorization.Deny)
							{
								entryAccessRightMsg = Summaries.ClientStartingRule_ApplyEARsToViewing;
							}
							else if (viewRight == SecurityPolicyAuthorization.Deny)
							{
								entryAccessRightMsg = Summaries.ClientStartingRule_ApplyEARsToStarting;
							}
							else
							{
								entryAccessRightMsg = Summaries.ClientStartingRule_ApplyEARsToBoth;
							}
						}
					}

					if (!String.IsNullOrEmpty(entryAccessRightMsg))
					{
						summary.AppendFormat("{0} - {1}, {2}; {3}", 
							item.DisplayValue,
							startRightMsg,
							viewRightMsg,
							entryAccessRightMsg.ToString());
					}
					else
					{
						summary.AppendFormat("{0} - {1}, {2}", 
							item.DisplayValue,
							startRightMsg,
							viewRightMsg);
					}
				}
			}
			else
				summary.Append(CommonWorkflowStrings.None);
		}

		#endregion

		#region Worker methods/classes/properties/fields

		/// <summary>
		/// Runs on the worker thread: it sets the thread culture, then prefetches the rule's data.
		/// An exception does not escape; it is wrapped with the rule name and a message number
		/// chosen by whether the rule is a condition, and stored in data.Error. e.Result is always
		/// set to the same data object.
		/// </summary>
		void LoadConditionXml_DoWork(object sender, DoWorkEventArgs e)
		{
			var data = (LoadConditionXmlData)e.Argument;

			try
			{
				BaseProject.SetThreadCulture();
				data.RuleInfo.PreFetchData();
			}
			catch (Exception exception)
			{
				int message = data.RuleInfo.RuleType == StartingRuleType.Condition
					? 358
					: 359;

				data.Error = WER.NewInvalidOperationException(
					message,
					exception,
					data.RuleInfo.Name);
			}

			e.Result = data;
		}

		/// <summary>
		/// The result is dropped unless StartingRules still holds exactly one rule with the same
		/// RuleId. A load that finishes after the selection has changed therefore cannot overwrite
		/// what is shown now.
		/// </summary>
		void LoadConditionXml_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			var data = (LoadConditionXmlData)e.Result;

			var startingRule = StartingRules != null && StartingRules.Length == 1 ? StartingRules[0] : null;

			if (startingRule != null && data.RuleInfo.RuleId == startingRule.RuleId)
			{
				if (data.Error != null)
				{
					HandleException(data.Error);
				}
				else
				{
					try
					{
						// Parsing RuleValue can throw here. Such errors are shown as a clickable
						// message and do not go through HandleException.
						ShowLoadedStartingRule(data.RuleInfo);
					}
					catch (Exception exception)
					{
						ShowMessage(exception);
					}
				}
			}
		}

		#endregion

		#region Private members



		/// <summary>
		/// The first call converts the resource icon to a 32x32 bitmap and caches it. The Icon is
		/// disposed at once and only the bitmap is kept; the next two properties work the same way.
		/// </summary>
		private Image ConditionImage
		{
			get
			{
				if (_conditionImage == null)
				{
					using (Icon pageIcon = new Icon(Resources.Rule, DEFAULT_IMAGE_WIDTH, DEFAULT_IMAGE_HEIGHT))
					{
						_conditionImage = pageIcon.ToBitmap();
					}
				}
				return _conditionImage;
			}
		}

		private Image ScheduleImage
		{
			get
			{
				if (_scheduleImage == null)
				{
					using (Icon pageIcon = new Icon(Resources.Schedule, DEFAULT_IMAGE_WIDTH, DEFAULT_IMAGE_HEIGHT))
					{
						_scheduleImage = pageIcon.ToBitmap();
					}
				}
				return _scheduleImage;
			}
		}

		private Image DefaultClientImage
		{
			get
			{
				if (_clientImage == null)
				{
					using (Icon pageIcon = new Icon(CommonWorkflowIcons.BusinessProcessIcon, DEFAULT_IMAGE_WIDTH, DEFAULT_IMAGE_HEIGHT))
					{
						_clientImage = pageIcon.ToBitmap();
					}
				}
				return _clientImage;
			}
		}


		#endregion Private Properties

		#region Instance Methods

		/// <summary>
		/// The link starts disabled and does nothing until ShowMessage(Exception) attaches an
		/// error. Outside design mode, passing null shows the no-rule message so the control does
		/// not start empty.
		/// </summary>
		public StartingRulePreviewControl()
		{
			InitializeComponent();

			uxMessage.Enabled = false;

			if (!DesignMode)
			{
				ShowLoadedStartingRule(null);
			}
		}

		#endregion Instance Methods

		#region Private Methods

		/// <summary>
		/// Server-not-found, either directly or as the inner exception, and object-not-found are
		/// raised through the Error event and nothing is displayed for them here. With no
		/// subscriber, nothing further happens. Any other exception becomes a clickable error
		/// message.
		/// </summary>
		private void HandleException(Exception exception)
		{
			if (exception is WorkflowServerNotFoundException ||
				exception.InnerException is WorkflowServerNotFoundException ||
				exception is WfsoObjectNotFoundException)
			{
				//We lost the connection to the server, or the server isn't accepting this user.
				//So bubble the event outwards.
				if (_connectionFailed != null)
					_connectionFailed(this, new EventArgs<Exception>(exception));
			}
			else
			{
				ShowMessage(exception);
			}
		}

		/// <summary>
		/// A null rule, or one whose value is already loaded, renders at once. Otherwise Refresh
		/// runs on the calling thread; if it fails, the error is shown and handled and no worker
		/// starts.
		/// </summary>
		private void ShowStartingRule(StartingRule info)
		{
			try
			{
				if (info != null && !info.IsValueLoaded)
				{
					try
					{
						info.Refresh();
					}
					catch (Exception e)
					{
						ShowMessage(e);

						HandleException(e);
						return;
					}

					// This loading text stays until the worker's completion handler replaces it.
					ShowMessage(GetStartingRulePreviewMessage(info.RuleType));
					var backgroundWorker = new BackgroundWorker
					{
						WorkerSupportsCancellation = false,
						WorkerReportsProgress = false,
					};
					backgroundWorker.DoWork += LoadConditionXml_DoWork;
					backgroundWorker.RunWorkerCompleted += LoadConditionXml_RunWorkerCompleted;
					backgroundWorker.RunWorkerAsync(new LoadConditionXmlData(info));
				}
				else
					ShowLoadedStartingRule(info);
			}
			catch (Exception e)
			{
				// Catches failures from rendering a loaded rule or from starting the worker, and
				// shows only the message text, so the link stays disabled.
				ShowMessage(e.Message);
			}

		}

		/// <summary>
		/// Client and any type not listed fall through to the generic loading text.
		/// </summary>
		String GetStartingRulePreviewMessage(StartingRuleType ruleType)
		{
			switch (ruleType)
			{
				case StartingRuleType.Condition:
					return Resources.StartingRulePreview_LoadingCondition;
				case StartingRuleType.Schedule:
					return Resources.StartingRulePreview_LoadingSchedule;
				case StartingRuleType.Client:
				default:
					return Resources.StartingRulePreview_LoadingRule;
			}
		}

		/// <summary>
		/// RuleValue holds the serialized rule and is parsed according to RuleType. A non-empty
		/// value whose type is none of the three known types leaves the display unchanged. An empty
		/// value shows a missing-data message for the type, and client and unknown types share the
		/// same text.
		/// </summary>
		private void ShowLoadedStartingRule(StartingRule info)
		{
			if (info != null)
			{
				if (!String.IsNullOrEmpty(info.RuleValue))
				{
					if (info.RuleType == StartingRuleType.Condition)
					{
						// The cast relies on every condition-type rule being a
						// ConditionStartingRule; if it is not, the exception reaches the caller's
						// catch.
						var match = (ConditionStartingRule)info;
						var condition =
							ConditionSerializer.CreateCondition(info.RuleValue);

						ShowCondition(condition, match.Trigger, match.WorkflowInvokeTarget, info.Name);
					}
					else if (info.RuleType == StartingRuleType.Schedule)
					{
						Trigger trigger = Trigger.Create(info.RuleValue);
						ShowSchedule(trigger, info.Name);
					}
					else if (info.RuleType == StartingRuleType.Client)
					{
						var document = new ClientStartingRuleDocument();
						document.LoadXml(info.RuleValue);

						ShowClientStartingRule(document, info.Name);
					}
				}
				else
				{
					if (info.RuleType == StartingRuleType.Condition)
					{
						ShowMessage(Resources.StartingRulePreview_ConditionXmlIsMissing);
					}
					else if (info.RuleType == StartingRuleType.Schedule)
					{
						ShowMessage(Resources.StartingRulePreview_ScheduleXmlIsMissing);
					}
					else if (info.RuleType == StartingRuleType.Client)
					{
						ShowMessage(Resources.StartingRulePreview_RuleXmlIsMissing);
					}
					else
					{
						ShowMessage(Resources.StartingRulePreview_RuleXmlIsMissing);
					}
				}
			}
			else
			{
				ShowMessage(Resources.StartingRulePreview_NoStartingRuleSpecified);
			}
		}

	    /// <summary>
	    /// The summary is built in sections: description from the starting instructions, security
	    /// policy, requirements, then metadata requirements. Any exception replaces the whole text
	    /// with the exception's message, which is still shown in the summary box. Because the
	    /// requirements heading is always appended when no exception occurs, the null-client-rule
	    /// message appears only when the caught exception has an empty message.
	    /// </summary>
	    private void ShowClientStartingRule(ClientStartingRuleDocument document, String ruleName)
	    {
	        var summary = new StringBuilder();
	        // -1 marks that no icon index was read, so the picture falls back to
	        // DefaultClientImage.
	        int iconIndex = -1;
	        try
	        {
	            var startingInstructions = (StartingInstructionsDocument)null;
	            if (document != null && document.StartingInstructionsDocument != null)
	            {
	                startingInstructions = new StartingInstructionsDocument();
	                startingInstructions.LoadXml(document.StartingInstructionsDocument);
	                iconIndex = startingInstructions.IconIndex;
	                summary.AppendFormat("{0}: ", Summaries.ClientStartingRule_Description);
	                if (!string.IsNullOrEmpty(startingInstructions.Instructions))
	                {
	                    summary.AppendLine();
	                    summary.Append(startingInstructions.Instructions);
	                }
	                else
	                {
	                    summary.Append(CommonWorkflowStrings.None);
	                }
	            }

	            if (document != null && document.SecurityPolicyDocument != null)
	            {
	                var securityInstructions = (SecurityPolicyDocument)null;
	                securityInstructions = new SecurityPolicyDocument();
	                securityInstructions.LoadXml(document.SecurityPolicyDocument);

	                AppendSecurityPolicySummary(summary, securityInstructions);
	            }

	            summary.AppendLine();
	            summary.AppendLine();
	            summary.AppendFormat("{0}: ", Summaries.ClientStartingRule_Requirements);

	            // Without starting instructions, the requirements section gets None and the
	            // metadata section is left out entirely.
	            if(startingInstructions != null)
	            {
	                var entryConditions = BusinessProcessConditionConverter.CompositeEntryConditionToConditionEx(
	                    startingInstructions.EntryFilters,
	                    null);

	                if (entryConditions != null)
	                {
	                    summary.AppendLine();
	                    summary.Append(ActivityConditionUtil.GetSummary(null, entryConditions, null));
	                }
                    else
                        summary.Append(CommonWorkflowStrings.None);

                    summary.AppendLine();
                    summary.AppendLine();
                    summary.AppendFormat("{0}: ", Summaries.ClientStartingRule_MetadataRequirements);
                    summary.AppendLine();

                    var metadataConditions = BusinessProcessConditionConverter.CompositeEntryConditionToConditionEx(
                        startingInstructions.MetadataFilters,
                        null);
                    if (metadataConditions != null)
                    {
                        summary.Append(ActivityConditionUtil.GetSummary(null, metadataConditions, null));
                    }
                    else
                        summary.Append(CommonWorkflowStrings.None);
	            }
                else
                    summary.Append(CommonWorkflowStrings.None);
	        }
	        catch (Exception e)
	        {
	            // Discards any partial sections so that only the error text is shown.
	            summary.Clear();
	            summary.Append(e.Message);
	        }

	        if (summary.Length > 0)
	        {
	            uxMessage.Visible = false;
	            uxPicture.Image = iconIndex != -1
	                                  ? BusinessProcessUtil.GetImage(iconIndex, true)
	                                  : DefaultClientImage;
	            uxPicture.Visible = true;
	            uxRuleName.Text = ruleName;
	            uxRuleName.Visible = true;
	            // Client summaries wrap, while schedule and condition summaries turn wrapping off.
	            uxSummary.WordWrap = true;
	            uxSummary.Text = summary.ToString();
	            uxSummary.Visible = true;
	        }
	        else
	        {
	            ShowMessage(Resources.StartingRulePreview_NullClientRule);
	        }
	    }

		/// <summary>
		/// This is the only overload that stores the exception and enables the link, so a click
		/// opens the error dialog. The string overload runs first because it disables the link.
		/// </summary>
		private void ShowMessage(Exception error)
		{
			ShowMessage(error.Message);
			uxMessage.Tag = error;
			uxMessage.Enabled = true;
		}

		/// <summary>
		/// Hides the summary, picture and rule name and clears the old summary text, then shows the
		/// message with the link disabled.
		/// </summary>
		private void ShowMessage(String message)
		{
			uxSummary.Visible = false;
			// clear previous text
			uxSummary.Text = string.Empty;
			uxPicture.Visible = false;
			uxRuleName.Visible = false;

			uxMessage.Text = message;
			uxMessage.Visible = true;
			uxMessage.Enabled = false;
		}

		private void ShowSchedule(Trigger trigger, string ruleName)
		{
			if (trigger != null)
			{
				uxMessage.Visible = false;
				uxPicture.Image = ScheduleImage;
				uxPicture.Visible = true;
				uxRuleName.Text = ruleName;
				uxRuleName.Visible = true;
				uxSummary.WordWrap = false;

				// The as cast passes null to the summary generator when the trigger is not a
				// StartableTrigger.
				uxSummary.Text = StartingRuleUtil.GenerateScheduleSummary(trigger as StartableTrigger);
				uxSummary.Visible = true;
			}
			else
			{
				ShowMessage(Resources.StartingRulePreview_NullSchedule);
			}
		}

		private void ShowCondition(
			CompositeConditionEx condition,
			ConditionStartingRuleTrigger triggers,
			ConditionStartingRuleTarget target,
			string ruleName)
		{
			if (condition != null)
			{
				uxMessage.Visible = false;
				uxPicture.Image = ConditionImage;
				uxPicture.Visible = true;
				uxRuleName.Text = ruleName;
				uxRuleName.Visible = true;

				// The summary is laid out as the starting-event line, the workflow-target line, a
				// blank line, then the condition summary; each of the first two lines is a
				// resource label, a space, and the generated text.
				string startingEvent = string.Format(
					"{0} {1}",
					Resources.StartingRulePreview_StartingEvent,
					StartingRuleUtil.GenerateStartingEventSummary(triggers));

				string workflowTarget = string.Format(
					"{0} {1}",
					Resources.StartingRule_UseOtherEntry,
					StartingRuleUtil.GenerateWorkflowTargetSummary(triggers, target));

				string conditionSummary = ActivityConditionUtil.GetSummary(null, condition, null);

				uxSummary.WordWrap = false;
				uxSummary.Text = startingEvent + Environment.NewLine + workflowTarget + Environment.NewLine + Environment.NewLine + conditionSummary;
				uxSummary.Visible = true;
			}
			else
			{
				ShowMessage(Resources.StartingRulePreview_NullCondition);
			}
		}

		/// <summary>
		/// Tag holds the exception stored by ShowMessage(Exception); if Tag holds anything else,
		/// the as cast yields null.
		/// </summary>
		private void uxMessage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			ShortErrorDialog.ShowDialog(uxMessage.Tag as Exception, this);
		}

		/// <summary>
		/// Disposes the designer components, then the picture's current image (cleared from the
		/// box) and the picture box itself, before the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (_components != null))
			{
				_components.Dispose();
			}

			if (uxPicture != null)
			{
				if (uxPicture.Image != null)
				{
					uxPicture.Image.Dispose();
					uxPicture.Image = null;
				}

				uxPicture.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion Private Methods
	}
}
