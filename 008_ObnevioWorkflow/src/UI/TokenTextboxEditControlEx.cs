using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Obnevio.ComponentModel;
using Obnevio.UI;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
	/// <summary>
	/// A full featured Text Box Edit control.
	/// </summary>
	public class TokenTextboxEditControlEx : EditPanelControlBase, ISupportEditMenu
	{
		#region Instance Data

		private System.ComponentModel.IContainer components = null;
		private TokenTextboxWithMenu uxTokenTextboxWithMenu;
		private TokenMetaTypes includeTypes;
		/// <summary>
		/// Tokens of these meta types are hidden unless also named in includeTypes; the constructor
		/// overwrites this default with its own argument.
		/// </summary>
		private TokenMetaTypes excludedMetaTypes = TokenMetaTypes.PKData | TokenMetaTypes.Multivalued;
		#endregion

		#region Constructors

		/// <summary>
		/// Constructs an instance of this class using the system default appearance
		/// for a one line edit field.
		///</summary>
		public TokenTextboxEditControlEx() : this(1)
		{ }

		/// <summary>
		/// Constructs an instance of this class using the system default appearance for edit boxes.
		/// </summary>
		/// <param name="lines">
		/// The number of lines of the edit field.
		/// </param>
		public TokenTextboxEditControlEx(int lines) : this(lines, TokenMetaTypes.PKData | TokenMetaTypes.Multivalued, 0) { }

		/// <summary>
		/// Passes the same default exclusions as the one-argument overload, so acceptsReturn is the
		/// only difference.
		/// </summary>
		public TokenTextboxEditControlEx(int lines, bool acceptsReturn) : this(lines, TokenMetaTypes.PKData | TokenMetaTypes.Multivalued, 0, acceptsReturn) { }

		/// <summary>
		/// Constructs an instance of this class using the system default appearance for edit boxes.
		/// </summary>
		/// <param name="excludeTypes">
		/// What types should excluded.
		/// This action can be overriden by the alwaysInclue flag.
		/// </param>
		/// <param name="alwaysIncludeTypes">
		/// Always include these flags.
		/// These types override the excludeTypes.
		/// For example, if you pass in all of them, then every token will show up.
		/// </param>
		public TokenTextboxEditControlEx(TokenMetaTypes excludeTypes, TokenMetaTypes alwaysIncludeTypes) : this(1, excludeTypes, alwaysIncludeTypes) { }

		/// <summary>
		/// Constructs an instance of this class using the system default appearance for edit boxes.
		/// </summary>
		/// <param name="lines">
		/// The number of lines of the edit field.
		/// </param>
		/// <param name="excludeTypes">
		/// What types should excluded.
		/// This action can be overriden by the alwaysInclude flag.
		/// </param>
		/// <param name="alwaysIncludeTypes">
		/// Always include these flags.
		/// These types override the excludeTypes.
		/// For example, if you pass in all of them, then every token will show up.
		/// </param>
		public TokenTextboxEditControlEx(int lines, TokenMetaTypes excludeTypes, TokenMetaTypes alwaysIncludeTypes) : this(lines, excludeTypes, alwaysIncludeTypes, false) { }

		public TokenTextboxEditControlEx(int lines, TokenMetaTypes excludeTypes, TokenMetaTypes alwaysIncludeTypes, bool acceptsReturn)
		{
			InitializeComponent();

			// A one-line editor keeps the designer layout; acceptsReturn is applied only when
			// lines is greater than 1, so it is ignored for single-line fields.
			if (lines > 1)
			{
				this.uxTokenTextboxWithMenu.MultilineCount = lines;
				// The control's height follows the inner box after MultilineCount resizes it, so
				// this must come after that assignment.
				this.Height = this.uxTokenTextboxWithMenu.Height;
				this.uxTokenTextboxWithMenu.SupportsAcceptsReturn = acceptsReturn;
			}

			this.excludedMetaTypes = excludeTypes;
			this.includeTypes = alwaysIncludeTypes;

			// Wire up our token text control
			this.uxTokenTextboxWithMenu.ValueChanged += new EventHandler<ChangedEventArgs<string>>(this.TokenTextboxWithMenu_ValueChanged);
		}
		#endregion

		#region Overrides

		#region Properties

		public override Type ExpectedValueType
		{
			get { return typeof(String); }
		}

		/// <summary>
		/// Null when there is no context or its instance is not an IActivityProxyEx; callers pass
		/// that null on to SetProxyTokens.
		/// </summary>
		protected IActivityProxyEx ContextActivity
		{
			get
			{
				if (Context != null)
				{
					if ((Context.Instance as IActivityProxyEx) != null)
					{
						return Context.Instance as IActivityProxyEx;
					}
				}
				return null;
			}
		}
		#endregion

		#region Methods

		public override void EditProperty()
		{
			uxTokenTextboxWithMenu.SelectAll();
			uxTokenTextboxWithMenu.SetSelectionFocus(false);
		}

		public override void EditValue()
		{
			// A second edit request while the text box already has focus moves on to the next
			// property instead of reselecting the text.
			if (uxTokenTextboxWithMenu.ContainsFocus)
			{
				SelectNextProperty();
				return;
			}

			uxTokenTextboxWithMenu.SelectAll();
			uxTokenTextboxWithMenu.SetSelectionFocus(false);
		}

		public override void Load()
		{
			// The cast fails if Value holds anything but a string or null, matching
			// ExpectedValueType.
			uxTokenTextboxWithMenu.Value = (string)this.Value;
		}

		public override void Save()
		{
			this.Value = uxTokenTextboxWithMenu.Value;
		}

		/// <summary>
		/// Cause our tag token textbox to refresh itself.
		/// </summary>
		public override void RefreshContext()
		{
			base.RefreshContext();

			// Tokens depend on the activity in context, so they are rebuilt on every context
			// refresh before the text is reparsed.
			uxTokenTextboxWithMenu.SetProxyTokens(ContextActivity, excludedMetaTypes, includeTypes);
			uxTokenTextboxWithMenu.TextBox.ReparseTokens();// must do this to enable the underline effect.
		}

		#endregion

		#region Events

		protected override void OnContextChanged()
		{
			base.OnContextChanged();

			// A new context can mean a different activity and so a different token set.
			this.RefreshContext();
		}

		protected override void OnReadOnlyChanged()
		{
			base.OnReadOnlyChanged();

			this.uxTokenTextboxWithMenu.ReadOnly = this.ReadOnly;
		}

		protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
		{
			base.OnValueChanged(e);
			// Reloads the box from the new value. Save writes the box back into Value from the
			// box's ValueChanged event, so the two handlers can call each other if either one
			// raises its event without a real change.
			this.Load();
		}
		#endregion

		#endregion

		#region Event Handlers


		private void TokenTextboxWithMenu_ValueChanged(object sender, ChangedEventArgs<String> e)
		{
			// Every edit in the box is pushed to Value at once; there is no separate commit step.
			this.Save();
		}
		#endregion


		#region ISupportEditMenu Members

		public bool CanUndo()
		{
			return this.uxTokenTextboxWithMenu.CanUndo();
		}

		public bool CanRedo()
		{
			return this.uxTokenTextboxWithMenu.CanRedo();
		}

		public bool CanCut()
		{
			return this.uxTokenTextboxWithMenu.CanCut();
		}

		public bool CanCopy()
		{
			return this.uxTokenTextboxWithMenu.CanCopy();
		}

		public bool CanPaste()
		{
			return this.uxTokenTextboxWithMenu.CanPaste();
		}

		public bool CanDelete()
		{
			return this.uxTokenTextboxWithMenu.CanDelete();
		}

		public bool CanSelectAll()
		{
			return this.uxTokenTextboxWithMenu.CanSelectAll();
		}

		public void Undo()
		{
			this.uxTokenTextboxWithMenu.Undo();
		}

		public void Redo()
		{
			this.uxTokenTextboxWithMenu.Redo();
		}

		public void Cut()
		{
			this.uxTokenTextboxWithMenu.Cut();
		}

		public void Copy()
		{
			this.uxTokenTextboxWithMenu.Copy();
		}

		public void Paste()
		{
			this.uxTokenTextboxWithMenu.Paste();
		}

		public void Delete()
		{
			this.uxTokenTextboxWithMenu.Delete();
		}

		public void SelectAll()
		{
			this.uxTokenTextboxWithMenu.SelectAll();
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenTextboxEditControlEx));
			this.uxTokenTextboxWithMenu = new TokenTextboxWithMenu();
			this.SuspendLayout();
			// 
			// uxTokenTextboxWithMenu
			// 
			resources.ApplyResources(this.uxTokenTextboxWithMenu, "uxTokenTextboxWithMenu");
			this.uxTokenTextboxWithMenu.BackColor = System.Drawing.Color.Transparent;
			this.uxTokenTextboxWithMenu.CacheTokens = false;
			this.uxTokenTextboxWithMenu.MaxTokenCount = 40;
			this.uxTokenTextboxWithMenu.Name = "uxTokenTextboxWithMenu";
			this.uxTokenTextboxWithMenu.ReadOnly = false;
			this.uxTokenTextboxWithMenu.RightToLeftLayout = false;
			this.uxTokenTextboxWithMenu.ShowSpecialTokensAtTop = true;
			this.uxTokenTextboxWithMenu.ShowTokenDialogItem = true;
			// 
			// TokenTextboxEditControlEx
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.uxTokenTextboxWithMenu);
			this.Name = "TokenTextboxEditControlEx";
			this.ResumeLayout(false);
		}

		#endregion
	}
}
