/*
 * Builds and lays out the preview control's four child controls (an error link label, a rule-name
 * label, a picture box and a read-only summary box) from the control's resources, and wires the
 * link's click handler. The nested class carries one rule and any load failure from a background
 * worker's DoWork handler to its completion handler.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using Obnevio.Project;
using Obnevio.Project.TaskScheduler;
using Obnevio.UI;
using Obnevio.Workflow.BusinessProcess.Security;
using Obnevio.Workflow.BusinessProcess;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.ComponentModel.Objects;
using Obnevio.Workflow.Objects;

namespace Obnevio.Workflow.UI
{
	public partial class StartingRulePreviewControl : RtlUserControl
	{
		private const int DEFAULT_IMAGE_WIDTH = 32;
		private const int DEFAULT_IMAGE_HEIGHT = 32;

		private StartingRule[] _startingRules;
		private Image _conditionImage;
		private Image _scheduleImage;
		private Image _clientImage;
		private EventHandler<EventArgs<Exception>> _connectionFailed;

		private IContainer _components = null;
		private LfLinkLabel uxMessage;
		private Label uxRuleName;
		private PictureBox uxPicture;
		private LfRichTextBox uxSummary;

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(StartingRulePreviewControl));
			this.uxMessage = new LfLinkLabel();
			this.uxRuleName = new Label();
			this.uxPicture = new PictureBox();
			this.uxSummary = new LfRichTextBox();
			((ISupportInitialize)(this.uxPicture)).BeginInit();
			this.SuspendLayout();
			// 
			// uxMessage
			// 
			resources.ApplyResources(this.uxMessage, "uxMessage");
			this.uxMessage.BackColor = Color.Transparent;
			this.uxMessage.DisabledLinkColor = SystemColors.GrayText;
			this.uxMessage.ForeColor = Color.FromArgb(200, 0, 30);
			this.uxMessage.LinkBehavior = LinkBehavior.HoverUnderline;
			this.uxMessage.LinkColor = Color.FromArgb(200, 0, 30);
			this.uxMessage.LookStupidLikeStandardLinkLabel = true;
			this.uxMessage.Name = "uxMessage";
			this.uxMessage.SpaceClicksLink = false;
			this.uxMessage.UseSystemPainting = true;
			this.uxMessage.LinkClicked += new LinkLabelLinkClickedEventHandler(this.uxMessage_LinkClicked);
			// 
			// uxRuleName
			// 
			resources.ApplyResources(this.uxRuleName, "uxRuleName");
			this.uxRuleName.Name = "uxRuleName";
			// 
			// uxPicture
			// 
			resources.ApplyResources(this.uxPicture, "uxPicture");
			this.uxPicture.Name = "uxPicture";
			this.uxPicture.TabStop = false;
			// 
			// uxSummary
			// 
			resources.ApplyResources(this.uxSummary, "uxSummary");
			this.uxSummary.BackColor = SystemColors.ControlLight;
			this.uxSummary.BorderStyle = BorderStyle.None;
			this.uxSummary.DetectUrls = false;
			this.uxSummary.Name = "uxSummary";
			this.uxSummary.ReadOnly = true;
			this.uxSummary.Text = string.Empty;
			this.uxSummary.UseInternalContextMenu = true;
			// 
			// StartingRulePreviewControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.ControlLight;
			this.Controls.Add(this.uxSummary);
			this.Controls.Add(this.uxPicture);
			this.Controls.Add(this.uxRuleName);
			this.Controls.Add(this.uxMessage);
			this.Name = "StartingRulePreviewControl";
			((ISupportInitialize)(this.uxPicture)).EndInit();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Passed as the worker argument and handed back as its Result; Error stays null unless
		/// prefetching the rule's data threw.
		/// </summary>
		private class LoadConditionXmlData
		{
			public LoadConditionXmlData(StartingRule rule)
			{
				_rule = rule;
			}

			public StartingRule RuleInfo { get { return _rule; } }

			public Exception Error
			{
				get { return _error; }
				set { _error = value; }
			}

			private readonly StartingRule _rule;
			private Exception _error;
		}
	}
}
