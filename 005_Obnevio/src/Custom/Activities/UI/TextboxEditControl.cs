extern alias extern_Obnevio_Base;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.ComponentModel;
using Obnevio.Custom.Activities.Design;
using Obnevio.UI.EditPanel;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.UI;

namespace Obnevio.Custom.Activities.UI
{
	/// <summary>
	/// A single-line textbox capable of becoming a multi-line textbox through its required property CustomTokenEditorAttribute. 
	/// </summary>
	public class TextboxEditControl : EditPanelControlBase, ISupportEditMenu
	{
		/// <summary>
		/// Starts as the default menu exclusion; every constructor overwrites it with its own
		/// argument.
		/// </summary>
		private TokenMetaTypes tokenExclusionFilter = (TokenMetaTypes)CustomTokenType.DefaultExcludedFromMenus;
		private TokenMetaTypes tokenInclusionFilter;
		/// <summary>
		/// Stays null when no editor type is given, when the type does not implement
		/// ITextboxEditor, or when creating it throws. Null hides the editor button and turns off
		/// all editor handling.
		/// </summary>
		private ITextboxEditor textboxEditor;

		#region Designer fields
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private TokenTextboxWithMenu uxTokenTextboxWithMenu;
		private Button uxEditorButton;
		private Obnevio.UI.ValidationButton uxError;
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="TextboxEditControl"/> class.
		/// </summary>
		public TextboxEditControl()
			: this(1, 0x7fff, false, CustomTokenType.DefaultExcludedFromMenus, CustomTokenType.None, null)
		{
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxEditControl"/> class.
        /// </summary>
        /// <param name="lines">
        /// The number of lines of pixel height the textbox should occupy.
        /// If more than 1 the textbox becomes multi-line.
        /// </param>
        /// <param name="maxLength">Limit the number of characters the control may contain at one time.</param>
        /// <param name="supportTokens">Whether the textbox should support hyper tokens.</param>
        /// <param name="tokenExclusionFilter">A kind of token to exclude from the display context menus.</param>
        /// <param name="tokenInclusionFilter">A kind of token to include in the display context menus.</param>
        /// <param name="textboxEditor">The type of editor object that the textbox can edit via. Must implement IEditor.</param>
        [Obsolete("Use " + nameof(TextboxEditControl) + "(int lines, int maxLength, bool supportTokens, CustomTokenType tokenExclusionFilter, CustomTokenType tokenInclusionFilter, Type textboxEditor)")]
        public TextboxEditControl(int lines, int maxLength, bool supportTokens, TokenMetaTypes tokenExclusionFilter, TokenMetaTypes tokenInclusionFilter, Type textboxEditor) : this(lines, maxLength, supportTokens, (CustomTokenType)tokenExclusionFilter, (CustomTokenType)tokenInclusionFilter, textboxEditor)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextboxEditControl"/> class.
        /// </summary>
        /// <param name="lines">
        /// The number of lines of pixel height the textbox should occupy.
        /// If more than 1 the textbox becomes multi-line.
        /// </param>
        /// <param name="maxLength">Limit the number of characters the control may contain at one time.</param>
        /// <param name="supportTokens">Whether the textbox should support hyper tokens.</param>
        /// <param name="tokenExclusionFilter">A kind of token to exclude from the display context menus.</param>
        /// <param name="tokenInclusionFilter">A kind of token to include in the display context menus.</param>
        /// <param name="textboxEditor">The type of editor object that the textbox can edit via. Must implement IEditor.</param>
        public TextboxEditControl(int lines, int maxLength, bool supportTokens, CustomTokenType tokenExclusionFilter, CustomTokenType tokenInclusionFilter, Type textboxEditor)
		{
            // Must run first because it creates the child controls that every following line
            // touches.
            InitializeComponent();
            uxTokenTextboxWithMenu.TextBox.DisableFeatures = !supportTokens;
            uxTokenTextboxWithMenu.ShowTokenButton = supportTokens;
            this.tokenExclusionFilter = (TokenMetaTypes)tokenExclusionFilter;
            this.tokenInclusionFilter = (TokenMetaTypes)tokenInclusionFilter;
            // Leaving the type null is the normal way to ask for no editor button.
            if (textboxEditor != null)
            {
                try
                {
                    // The type needs a public parameterless constructor. Because of "as", a type
                    // that does not implement ITextboxEditor yields null instead of throwing.
                    this.textboxEditor = Activator.CreateInstance(textboxEditor) as ITextboxEditor;
                }
                catch (Exception ex)
                {
                    // A failure here is reported but not rethrown, so the control still builds and
                    // simply works without an editor.
                    ExceptionHandler.ReportSilentUIError(ex);
                }
            }

			// The textbox fills whatever the error button and the optional editor button leave.
			// For example, a width of 259 with a 20-wide error button and a left margin of 3
			// leaves 236. An editor button 25 wide with horizontal margins of 6 brings that down
			// to 205.
			uxTokenTextboxWithMenu.Width = this.Width - uxError.Width - uxError.Margin.Left - (this.textboxEditor == null ? 0 : (uxEditorButton.Width + uxEditorButton.Margin.Horizontal));
            uxEditorButton.Visible = this.textboxEditor != null;

            // The parameterless constructor passes 0x7fff, which allows up to 32767 characters.
            this.MaxLength = maxLength;

            // A value of 1 or less keeps the single-line layout from the designer.
            if (lines > 1)
			{
				uxTokenTextboxWithMenu.MultilineCount = lines;
				// Allow the textbox to grow down when the user is typing multiple lines.
				uxTokenTextboxWithMenu.Anchor &= ~AnchorStyles.Bottom;
				// The bottom anchor is cleared first so that resizing the control to the textbox's
				// new height does not stretch the textbox again. It is set back afterwards so
				// later resizes do carry the textbox along.
				this.Height = uxTokenTextboxWithMenu.Height;
				uxTokenTextboxWithMenu.Anchor |= AnchorStyles.Bottom;
			}

			// ValueChanged update should only be called when the underlying text itself is updated.
			// TextChanged update should be called whenever value changes so the validation updates.

			// Validation needs to be updated as the user types text in the textbox.
			uxTokenTextboxWithMenu.TextBox.TextChanged += new System.EventHandler(TokenTextboxWithMenu_TextChanged);

			// Save needs to happen when the underlying text change, which is not as often as
			// the validation needs to be updated.
			uxTokenTextboxWithMenu.ValueChanged += new EventHandler<ChangedEventArgs<string>>(TokenTextboxWithMenu_ValueChanged);

            // Sets the initial error state for the empty text. Validate is virtual, so a derived
            // override runs here before the derived constructor body has set its own fields.
            RefreshValidation();
		}

		/// <summary>
		/// Gets the expected type of the property value.
		/// </summary>
		/// <value>The type of the expected value.</value>
		public override Type ExpectedValueType
		{
			// The edit panel uses this type for the value that Load casts and Save stores.
			get { return typeof(string); }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the textbox shows its token button.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if the token button is shown; otherwise, <c>false</c>.
		/// </value>
		[Category("Appearance")]
		[DefaultValue(true)]
		public new bool ShowTokenButton
		{
			get
			{
				return uxTokenTextboxWithMenu.ShowTokenButton;
			}
			set
			{
				uxTokenTextboxWithMenu.ShowTokenButton = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="TokenTextboxWithMenu"/> has a Token Dialog item in its context menu.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if token dialog context item should be displayed; otherwise, <c>false</c>.
		/// </value>
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool ShowTokenDialogContextItem
		{
			get
			{
				return uxTokenTextboxWithMenu.ShowTokenDialogItem;
			}
			set
			{
				uxTokenTextboxWithMenu.ShowTokenDialogItem = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="TokenTextboxWithMenu"/> has a Token Editor Dialog item in its context menu.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if token editor dialog context item should be displayed; otherwise, <c>false</c>.
		/// </value>
		[Category("Appearance")]
		[DefaultValue(true)]
		public bool ShowTokenEditorContextItem
		{
			get
			{
				return uxTokenTextboxWithMenu.SupportsTokenEditor;
			}
			set
			{
				uxTokenTextboxWithMenu.SupportsTokenEditor = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the textbox supports the go to definition option for tokens.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [supports go to definition]; otherwise, <c>false</c>.
		/// </value>
		[Category("Appearance")]
		[DefaultValue(false)]
		public bool SupportsGoToDefinition
		{
			get
			{
				return uxTokenTextboxWithMenu.SupportsGoToDefinition;
			}
			set
			{
				uxTokenTextboxWithMenu.SupportsGoToDefinition = value;
			}
		}

		/// <summary>
		/// Limit the number of characters the control may contain at one time
		/// </summary>
		[Category("Behavior")]
		[DefaultValue(7000)]
		public int MaxLength
		{
			get { return uxTokenTextboxWithMenu.TextBox.MaxLength; }
			set { uxTokenTextboxWithMenu.TextBox.MaxLength = value; }
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		/// <value>The text.</value>
		public string Text
		{
			get
			{
				return uxTokenTextboxWithMenu.Value;
			}

			set
			{
				uxTokenTextboxWithMenu.Value = value;
			}
		}

		/// <summary>
		/// Handler for EditPanel EditProperty events
		/// </summary>
		public override void EditProperty()
		{
			// Selecting the whole text first means typing replaces the value instead of inserting
			// into it.
			uxTokenTextboxWithMenu.SelectAll();
			uxTokenTextboxWithMenu.SetSelectionFocus(false);
		}

		/// <summary>
		/// Handler for EditPanel EditValue events
		/// </summary>
		public override void EditValue()
		{
			// A second EditValue while the textbox already has focus acts as "move on" and passes
			// to the next property.
			if (uxTokenTextboxWithMenu.ContainsFocus)
			{
				SelectNextProperty();
			}
			else
			{
				uxTokenTextboxWithMenu.SelectAll();
				uxTokenTextboxWithMenu.SetSelectionFocus(false);
			}
		}

		/// <summary>
		/// Loads the Value into the designer
		/// </summary>
		public override void Load()
		{
			// Value must be a string or null; any other type makes this cast throw.
			uxTokenTextboxWithMenu.Value = (string)Value;
			UpdateEditButtonEnabled();
		}

		/// <summary>
		/// Saves the designer to the Value.
		/// </summary>
		public override void Save()
		{
			// Saves the token-aware value, not the raw TextBox text.
			Value = uxTokenTextboxWithMenu.Value;
		}

		/// <summary>
		/// refreshes the context
		/// </summary>
		public override void RefreshContext()
		{
			base.RefreshContext();

			// When token features are disabled the proxy tokens are never set, so there is nothing
			// to clear or reparse.
			if (uxTokenTextboxWithMenu.DisableFeatures == false)
			{
				// Clear first so tokens from a previous context do not survive a switch to a
				// context that supplies none.
				uxTokenTextboxWithMenu.ClearProxyTokens();

				// Only instances that implement IActivityProxyEx supply tokens; any other context
				// leaves the token list empty.
				if ((Context != null) && (Context.Instance is Obnevio.Workflow.ComponentModel.IActivityProxyEx))
				{
					uxTokenTextboxWithMenu.SetProxyTokens((Obnevio.Workflow.ComponentModel.IActivityProxyEx)Context.Instance, this.tokenExclusionFilter, this.tokenInclusionFilter);
				}
				// Reparse so text that is already there is re-read against the new token set.
				uxTokenTextboxWithMenu.TextBox.ReparseTokens();
			}
			// Whether the editor is enabled depends on Context, so it is checked again after every
			// context change.
			UpdateEditButtonEnabled();
		}

		/// <summary>
		/// Determines whether this instance can undo.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can undo; otherwise, <c>false</c>.
		/// </returns>
		public bool CanUndo()
		{
			return uxTokenTextboxWithMenu.CanUndo();
		}

		/// <summary>
		/// Determines whether this instance can redo.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can redo; otherwise, <c>false</c>.
		/// </returns>
		public bool CanRedo()
		{
			return uxTokenTextboxWithMenu.CanRedo();
		}

		/// <summary>
		/// Determines whether this instance can cut.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can cut; otherwise, <c>false</c>.
		/// </returns>
		public bool CanCut()
		{
			return uxTokenTextboxWithMenu.CanCut();
		}

		/// <summary>
		/// Determines whether this instance can copy.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can copy; otherwise, <c>false</c>.
		/// </returns>
		public bool CanCopy()
		{
			return uxTokenTextboxWithMenu.CanCopy();
		}

		/// <summary>
		/// Determines whether this instance can paste.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can paste; otherwise, <c>false</c>.
		/// </returns>
		public bool CanPaste()
		{
			return uxTokenTextboxWithMenu.CanPaste();
		}

		/// <summary>
		/// Determines whether this instance can delete.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can delete; otherwise, <c>false</c>.
		/// </returns>
		public bool CanDelete()
		{
			return uxTokenTextboxWithMenu.CanDelete();
		}

		/// <summary>
		/// Determines whether this instance can select all.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if this instance can select all; otherwise, <c>false</c>.
		/// </returns>
		public bool CanSelectAll()
		{
			return uxTokenTextboxWithMenu.CanSelectAll();
		}

		/// <summary>
		/// Undoes this instance.
		/// </summary>
		public void Undo()
		{
			uxTokenTextboxWithMenu.Undo();
		}

		/// <summary>
		/// Redoes this instance.
		/// </summary>
		public void Redo()
		{
			uxTokenTextboxWithMenu.Redo();
		}

		/// <summary>
		/// Cuts this instance.
		/// </summary>
		public void Cut()
		{
			uxTokenTextboxWithMenu.Cut();
		}

		/// <summary>
		/// Copies this instance.
		/// </summary>
		public void Copy()
		{
			uxTokenTextboxWithMenu.Copy();
		}

		/// <summary>
		/// Pastes this instance.
		/// </summary>
		public void Paste()
		{
			uxTokenTextboxWithMenu.Paste();
		}

		/// <summary>
		/// Deletes this instance.
		/// </summary>
		public void Delete()
		{
			uxTokenTextboxWithMenu.Delete();
		}

		/// <summary>
		/// Selects all.
		/// </summary>
		public void SelectAll()
		{
			uxTokenTextboxWithMenu.SelectAll();
		}

		/// <summary>
		/// Raises the <see cref="E:System.Windows.Forms.Control.ContextChanged"/> event.
		/// </summary>
		protected override void OnContextChanged()
		{
			base.OnContextChanged();

			// Each context change rebuilds the tokens and the editor button state through
			// RefreshContext.
			RefreshContext();
		}

		/// <summary>
		/// Fires when the ReadOnly property value changes.
		/// </summary>
		protected override void OnReadOnlyChanged()
		{
			base.OnReadOnlyChanged();

			// Pushes the read-only state to the textbox before the layout changes below.
			uxTokenTextboxWithMenu.ReadOnly = ReadOnly;

			if (ReadOnly)
			{
				// In read-only mode the textbox stretches to the right edge of the hidden editor
				// button and takes over its space.
				uxTokenTextboxWithMenu.Width = uxEditorButton.Right - uxTokenTextboxWithMenu.Left;
				this.uxEditorButton.Visible = false;
			}
			else
			{
				// Without an editor the width set in read-only mode is kept, because there is no
				// button to make room for.
				if (this.textboxEditor != null)
				{
					uxTokenTextboxWithMenu.Width = uxEditorButton.Left - uxTokenTextboxWithMenu.Left - uxTokenTextboxWithMenu.Margin.Right - uxEditorButton.Margin.Right;
					this.uxEditorButton.Visible = true;
					// This is needed because the button's enabled state also depends on ReadOnly.
					UpdateEditButtonEnabled();
				}
			}
		}

		/// <summary>
		/// Fires when the value changes.
		/// </summary>
		/// <param name="e">Event args.</param>
		protected override void OnValueChanged(Obnevio.ComponentModel.PropertyValueChangedEventArgs e)
		{
			base.OnValueChanged(e);

			// Reloads so that changes to Value from outside, such as the editor dialog, show up in
			// the textbox.
			this.Load();
		}

		/// <summary>
		/// Validates the inputs to the control.
		/// </summary>
		/// <returns></returns>
		protected virtual string Validate()
		{
			// An empty string means "no error". Derived controls override this to report input
			// problems.
			return string.Empty;
		}

		/// <summary>
		/// Refreshes the validation.
		/// </summary>
		protected void RefreshValidation()
		{
			// The error button shows whatever Validate returns; an empty string clears it.
			this.uxError.ErrorMessage = this.Validate();
		}

		/// <summary>
		/// This fires only when the underlying value changes, which is less often than TextChanged,
		/// so saving stays tied to real edits.
		/// </summary>
		private void TokenTextboxWithMenu_ValueChanged(object sender, ChangedEventArgs<string> e)
		{
			this.Save();
		}

		/// <summary>
		/// This runs on every keystroke, so Validate should stay cheap.
		/// </summary>
		private void TokenTextboxWithMenu_TextChanged(object sender, EventArgs e)
		{
			RefreshValidation();
		}

		private void UpdateEditButtonEnabled()
		{
			if (textboxEditor != null)
			{
				// The button is disabled when the editor reports it is not available in this
				// context, or when the control is read-only.
				uxEditorButton.Enabled = textboxEditor.IsEnabled(Context) && !ReadOnly;
			}
		}

		private void HandleEditorClicked(object sender, EventArgs e)
		{
			if (textboxEditor != null)
			{
				// Compares with the value the textbox currently holds, which may include unsaved
				// typing.
				string oldValue = uxTokenTextboxWithMenu.Value;
				string updatedValue = textboxEditor.EditValue(this, Context, oldValue);
				// Only a real change is assigned. That avoids a needless value change, and with it
				// a reload, when the dialog returns the same text or is cancelled.
				if (!string.Equals(oldValue, updatedValue))
				{
					// Going through Value raises OnValueChanged, which loads the result back into
					// the textbox.
					Value = updatedValue;
				}
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if disposing</param>
		protected override void Dispose(bool disposing)
		{
			// Only managed components are released when disposing; the base class handles the
			// child controls.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Designer support
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TextboxEditControl));
		            	this.uxTokenTextboxWithMenu = new Obnevio.Workflow.UI.TokenTextboxWithMenu();
		            	this.uxEditorButton = new System.Windows.Forms.Button();
		            	this.uxError = new Obnevio.UI.ValidationButton();
		            	this.SuspendLayout();
		            	// 
		            	// uxTokenTextboxWithMenu
		            	// 
		            	resources.ApplyResources(this.uxTokenTextboxWithMenu, "uxTokenTextboxWithMenu");
		            	this.uxTokenTextboxWithMenu.BackColor = System.Drawing.Color.Transparent;
		            	this.uxTokenTextboxWithMenu.CacheTokensForTextBox = false;
		            	this.uxTokenTextboxWithMenu.Name = "uxTokenTextboxWithMenu";
		            	this.uxTokenTextboxWithMenu.RightToLeftLayout = false;
		            	this.uxTokenTextboxWithMenu.ShowTokenDialogItem = true;
		            	this.uxTokenTextboxWithMenu.SupportsGoToDefinition = false;
		            	this.uxTokenTextboxWithMenu.SupportsTokenEditor = true;
		            	// 
		            	// uxEditorButton
		            	// 
		            	resources.ApplyResources(this.uxEditorButton, "uxEditorButton");
		            	this.uxEditorButton.Name = "uxEditorButton";
		            	this.uxEditorButton.UseVisualStyleBackColor = true;
		            this.uxEditorButton.Click += new System.EventHandler(this.HandleEditorClicked);
		            	// 
		            	// uxError
		            	// 
		            	resources.ApplyResources(this.uxError, "uxError");
		            	this.uxError.BorderColor = System.Drawing.Color.Black;
		            	this.uxError.DisabledAlpha = ((byte)(200));
		            	this.uxError.DisabledImage = null;
		            	this.uxError.DisabledStyle = Obnevio.UI.FlatButton.DisabledDrawStyle.Translucent;
		            	this.uxError.DrawBorder = true;
		            	this.uxError.HotColor = System.Drawing.SystemColors.ControlDark;
		            	this.uxError.Image = ((System.Drawing.Image)(resources.GetObject("uxError.Image")));
		            	this.uxError.Name = "uxError";
		            	this.uxError.PressedColor = System.Drawing.SystemColors.ControlDarkDark;
		            	this.uxError.RightToLeftLayout = false;
		            	this.uxError.StretchImage = false;
		            	// 
		            	// TextboxEditControl
		            	// 
		            	resources.ApplyResources(this, "$this");
		            	this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		            	this.BackColor = System.Drawing.Color.Transparent;
		            	this.Controls.Add(this.uxError);
		            	this.Controls.Add(this.uxEditorButton);
		            	this.Controls.Add(this.uxTokenTextboxWithMenu);
		            	this.Name = "TextboxEditControl";
		            	this.ResumeLayout(false);
		            }

		#endregion
	}
}
