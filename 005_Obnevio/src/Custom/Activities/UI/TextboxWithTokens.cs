using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;

using Obnevio.ComponentModel;
using Obnevio.Workflow.ComponentModel;
using Obnevio.Workflow.UI;

using Obnevio.Workflow.Activities;
using Obnevio.UI;
using Obnevio.Custom.Activities.Design;

namespace Obnevio.Custom.Activities.UI
{
    /// <summary>
    /// Hosts a single TokenTextboxWithMenu and forwards value, read-only state, token setup and
    /// edit-menu commands to it. It exposes two ValueChanged events that report different senders:
    /// the public event reports this control, and the IValued event reports the inner control.
    /// </summary>
    public class TextboxWithTokens : RtlUserControl, ISupportEditMenu, IValued
    {
        /// <summary>
        /// Gets or sets the value of <see cref="TextBox"/>.
        /// </summary>
        [Localizable(true), Category("Appearance"), DefaultValue("")]
        public string Value
        {
            // Localizable(true) makes the designer write this value to resources. DefaultValue("")
            // only controls whether it is serialized.
            get { return TokenControl.Value; }
            set { TokenControl.Value = value; }
        }

        /// <summary>
        /// Gets or sets whether or not the control is in read-only mode.
        /// </summary>
        /// <remarks>
        /// If read-only the <see cref="TextBox"/> drop-down is hidden, the <see cref="TextBox"/> is not editable, and the tokens in the <see cref="TextBox"/> are not enabled.
        /// </remarks>
        [Category("Behavior"), DefaultValue(false)]
        public bool ReadOnly
        {
            get { return TokenControl.ReadOnly; }
            set { TokenControl.ReadOnly = value; }
        }

        /// <summary>
        /// Backing field for the public ValueChanged event. It is raised only from OnValueChanged,
        /// which substitutes this control as sender.
        /// </summary>
        private EventHandler<ChangedEventArgs<string>> uxValueChanged;

        /// <summary>
        /// Occurs whenever the value of the control changes.
        /// </summary>
        public event EventHandler<ChangedEventArgs<string>> ValueChanged
        {
            // DebuggerStepThrough makes the debugger step over these one-line accessors instead of
            // stopping in them.
            [System.Diagnostics.DebuggerStepThrough]
            add { this.uxValueChanged += value; }
            [System.Diagnostics.DebuggerStepThrough]
            remove { this.uxValueChanged -= value; }
        }

        /// <summary>
        /// Handlers attach straight to the inner control's IValued event rather than going through
        /// OnValueChanged. They therefore receive the inner control as sender, not this one.
        /// </summary>
        event EventHandler<ChangedEventArgs<object>> IValued.ValueChanged
        {
            [System.Diagnostics.DebuggerStepThrough]
            add { ((IValued)this.TokenControl).ValueChanged += value; }
            [System.Diagnostics.DebuggerStepThrough]
            remove { ((IValued)this.TokenControl).ValueChanged -= value; }
        }

        object IValued.Value
        {
            get { return this.Value; }
            // A value that is not a string becomes null here instead of throwing, so a wrongly
            // typed assignment sets the value to null.
            set { this.Value = value as string; }
        }

        Type IValued.ExpectedValueType
        {
            // This must stay in step with the "as string" cast in the IValued.Value setter.
            get { return typeof(string); }
        }

        private System.ComponentModel.IContainer components;
        private TokenTextboxWithMenu uxTokenTextboxWithMenu;

        /// <summary>
        /// Gets the underlying <see cref="LfTextBox"/> control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public LfTextBox TextBox
        {
            get
            {
                // This is read from the inner control on every access, so callers always get the
                // inner control's current text box.
                return uxTokenTextboxWithMenu.TextBox;
            }
        }

        /// <summary>
        /// Gets or sets the number of lines to use if the text box is displayed in multiline mode.
        /// </summary>
        /// <remarks>
        /// If text does not fit within this many lines, scroll bars will be added.
        /// </remarks>
        [DisplayName("Multiline Count"),
        Category("Appearance")]
        public int MultilineCount
        {
            // This goes through the field directly, but it is the same object TokenControl
            // returns.
            get { return uxTokenTextboxWithMenu.MultilineCount; }
            set { uxTokenTextboxWithMenu.MultilineCount = value; }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="TextboxWithTokens"/>.
        /// </summary>
        public TextboxWithTokens()
        {
            InitializeComponent();
            // This must run after InitializeComponent, because uxTokenTextboxWithMenu is created
            // there and is null before then.
            this.TokenControl.ValueChanged += new EventHandler<ChangedEventArgs<string>>(this.OnValueChanged);
        }

       
        /// <summary>
        /// Every public member of this class forwards through this accessor or the field behind it,
        /// so both refer to the same inner control.
        /// </summary>
        internal TokenTextboxWithMenu TokenControl
        {
            get { return uxTokenTextboxWithMenu; }
        }

        /// <summary>
        /// Gets or sets whether the control should cache tokens for the <see cref="TextBox"/>.
        /// </summary>
        /// <remarks>
        /// If <c>true</c> the control will cache tokens for <see cref="TextBox"/> -- if any of those tokens cannot be evaluated 
        /// the first time into a session the control will not attempt to evaluate it again and simply display the token's original value as it was entered into the control. 
        /// If <c>false</c>, the control will attempt to evaluate tokens into the token's value each time the control loses focus.
        /// </remarks>
        [Category("Behavior"),
        DefaultValue(false)]
        internal bool CacheTokens
        {
            get { return TokenControl.CacheTokens; }
            set { TokenControl.CacheTokens = value; }
        }

        /// <summary>
        /// Gets or sets the maximum number of tokens allowed.
        /// </summary>
        [Category("Behavior"),
        DefaultValue(40)]
        internal int MaxTokenCount
        {
            // DefaultValue(40) only tells the designer when to skip serializing. The starting
            // count itself comes from TokenControl.
            get { return TokenControl.MaxTokenCount; }
            set { TokenControl.MaxTokenCount = value; }
        }

        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it has been assigned, so Dispose does not throw
            // when it is null.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Utility

        /// <summary>
        /// Selects all the text in the <see cref="TextBox"/>.
        /// </summary>
        public void SelectAll()
        {
            TokenControl.SelectAll();
        }

        /// <summary>
        /// Sets the focus to be at the beginning or end of the <see cref="TextBox"/>.
        /// </summary>
        /// <param name="fromBack">If <c>true</c>, the cursor will be placed at the end of the <see cref="TextBox"/>; otherwise, it will be placed at the beginning.</param>
        public void SetSelectionFocus(bool fromBack)
        {
            TokenControl.SetSelectionFocus(fromBack);
        }

        /// <summary>
        /// Clears all the tokens from the <see cref="TextBox"/>, removing them entirely such that their text becomes <see cref="TextBox"/>'s text.
        /// </summary>
        /// <remarks>
        /// For example, if <see cref="TextBox"/>'s text is "Hi, <$token$> tokens <$token2$>" clearing the tokens changes the text to simply be "Hi, token tokens token2".
        /// </remarks>
        public void ClearTokens()
        {
            TokenControl.ClearProxyTokens();
        }

        /// <summary>
        /// Sets the tokens for this control via an <see cref="ICustomActivityProxy"/> from a custom activity.
        /// </summary>
        /// <param name="activityProxy">The <see cref="ICustomActivityProxy"/> of the parent custom activity designate this control with.</param>
        /// <param name="excludedTypes">The <see cref="CustomTokenType"/> undesired <see cref="CustomTokenType.DefaultExcludedFromMenus"/>.</param>
        /// <param name="alwaysIncludedTypes">The <see cref="CustomTokenType"/> typesalways wanted.</param>
        /// <exception cref="ArgumentException">Thrown when <paramref name="activityProxy"/> does not implement <see cref="IActivityProxyEx"/>.</exception>
        public void SetTokens(ICustomActivityProxy activityProxy, CustomTokenType excludedTypes = CustomTokenType.DefaultExcludedFromMenus, CustomTokenType alwaysIncludedTypes = CustomTokenType.None)
        {
            // The order of checks gives three outcomes. A proxy that implements IActivityProxyEx
            // sets the tokens. A null proxy returns quietly and leaves the current tokens
            // unchanged. Any other proxy throws.
            var proxy = activityProxy as IActivityProxyEx;
            if (proxy != null)
            {
                TokenControl.SetProxyTokens(proxy, (TokenMetaTypes)excludedTypes, (TokenMetaTypes)alwaysIncludedTypes);
                return;
            }
            if (activityProxy != null)
            {
                throw new System.ArgumentException("Argument 'activityProxy' was not a real activity proxy.");
            }
        }

        /// <summary>
        /// Sets the tokens for this control via an <see cref="ICustomActivityProxy"/> from a custom activity.
        /// </summary>
        /// <param name="activityProxy">The <see cref="ICustomActivityProxy"/> of the parent custom activity designate this control with.</param>
        /// <param name="excludedTypes">The <see cref="CustomTokenType"/> undesired <see cref="CustomTokenType.DefaultExcludedFromMenus"/>.</param>
        /// <param name="alwaysIncludedTypes">The <see cref="CustomTokenType"/> typesalways wanted.</param>
        /// <exception cref="ArgumentException">Thrown when <paramref name="activityProxy"/> does not implement <see cref="IActivityProxyEx"/>.</exception>
        [Obsolete("Use SetTokens(ICustomActivityProxy activityProxy, CustomTokenType metaTypes = CustomTokenType.DefaultExcludedFromMenus, CustomTokenType alwaysIncludedTypes = CustomTokenType.None)")]
        public void SetTokens(ICustomActivityProxy activityProxy, TokenMetaTypes excludedTypes = TokenMetaTypes.DefaultExcludedFromMenus, TokenMetaTypes alwaysIncludedTypes = TokenMetaTypes.None)
        {
            // The casts keep the underlying numeric value, so each TokenMetaTypes flag becomes the
            // CustomTokenType flag with the same number. This overload relies on the two enums
            // sharing values.
            SetTokens(activityProxy, (CustomTokenType)excludedTypes, (CustomTokenType)alwaysIncludedTypes);
        }

        /// <summary>
        /// Reparses the tokens in the control's text box.
        /// </summary>
        /// <remarks>
        /// This function may be useful if a custom control has a list box of tokens that a user may enter into a text box -- reparsing the tokens would then ensure that the newly added tokens would recognized as tokens.
        /// </remarks>
        public void ReparseTokens()
        {
            // This calls the text box itself, because reparsing is not forwarded by TokenControl
            // like the other operations.
            this.TokenControl.TextBox.ReparseTokens();
        }
        #endregion

        #region Activity Edit Menu Support

        /// <summary>
        /// Returns true if the <see cref="TokenTextboxWithMenu.TextBox"/> has been modified since the beginning of their most recent <see cref="ChangeMonitor"/>, and false if <see cref="TokenTextboxWithMenu.TextBox"/> has its beginning <see cref="ChangeMonitor"/> unclosed.
        /// </summary>
        public virtual bool CanUndo()
        {
            // The edit-menu members are virtual so a derived control can change one command while
            // the rest keep forwarding to the inner control.
            return this.TokenControl.CanUndo();
        }

        /// <summary>
        /// Returns true if the <see cref="TokenTextboxWithMenu.TextBox"/> has been undone before and hasn't been edited since that undo, and false if <see cref="TokenTextboxWithMenu.TextBox"/> has never been undone or been edited since its last undo.
        /// </summary>
        public virtual bool CanRedo()
        {
            return this.TokenControl.CanRedo();
        }

        /// <summary>
        /// Returns true if text is highlighted in the <see cref="TextBox"/>.
        /// </summary>
        public virtual bool CanCut()
        {
            return this.TokenControl.CanCut();
        }

        /// <summary>
        /// Returns true if text is highlighted in the <see cref="TextBox"/>.
        /// </summary>
        public virtual bool CanCopy()
        {
            return this.TokenControl.CanCopy();
        }

        /// <summary>
        /// Returns true if the text copied by <see cref="Copy()"/> can be pasted into <see cref="TextBox"/>, or by default <see cref="TextBox"/> is not read-only.
        /// </summary>
        public virtual bool CanPaste()
        {
            return this.TokenControl.CanPaste();
        }

        /// <summary>
        /// Returns true if the highlighted text in the <see cref="TextBox"/> can be deleted normally (this typically means pressing the delete key while the text is highlighted), or by default <see cref="TextBox"/> is not read-only.
        /// </summary>
        public virtual bool CanDelete()
        {
            return this.TokenControl.CanDelete();
        }

        /// <summary>
        /// Returns true if the <see cref="TextBox"/> is not empty.
        /// </summary>
        public virtual bool CanSelectAll()
        {
            return this.TokenControl.CanSelectAll();
        }

        /// <summary>
        /// Undoes the last user action in the <see cref="TextBox"/>.
        /// </summary>
        public virtual void Undo()
        {
            this.TokenControl.Undo();
        }

        /// <summary>
        /// Redoes the last user undo in the <see cref="TextBox"/>.
        /// </summary>
        public virtual void Redo()
        {
            this.TokenControl.Redo();
        }

        /// <summary>
        /// Copies the highlighted text in the <see cref="TextBox"/> and then deletes it.
        /// </summary>
        public virtual void Cut()
        {
            this.TokenControl.Cut();
        }

        /// <summary>
        /// Copies the highlighted text in the <see cref="TextBox"/>.
        /// </summary>
        public virtual void Copy()
        {
            this.TokenControl.Copy();
        }

        /// <summary>
        /// Pastes whatever is in the clipboard into the <see cref="TextBox"/> at the current position of the cursor.
        /// </summary>
        public virtual void Paste()
        {
            this.TokenControl.Paste();
        }

        /// <summary>
        /// Deletes the currently highlighted text in the <see cref="TextBox"/>.
        /// </summary>
        public virtual void Delete()
        {
            this.TokenControl.Delete();
        }
        #endregion

        #region Events

        /// <summary>
        /// Re-raises the inner control's change with this control as sender and passes the same
        /// event args through. Nothing is raised when no handler is attached.
        /// </summary>
        protected virtual void OnValueChanged(object sender, ChangedEventArgs<string> e)
        {
            if (this.uxValueChanged != null)
            {
                this.uxValueChanged(this, e);
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.uxTokenTextboxWithMenu = new Workflow.UI.TokenTextboxWithMenu();
            this.SuspendLayout();
            // 
            // uxTokenTextboxWithMenu
            // 
            this.uxTokenTextboxWithMenu.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.uxTokenTextboxWithMenu.BackColor = System.Drawing.Color.Transparent;
            this.uxTokenTextboxWithMenu.CacheTokensForTextBox = false;
            this.uxTokenTextboxWithMenu.Location = new System.Drawing.Point(0, 0);
            this.uxTokenTextboxWithMenu.Name = "uxTokenTextboxWithMenu";
            this.uxTokenTextboxWithMenu.RightToLeftLayout = false;
            this.uxTokenTextboxWithMenu.ShowTokenDialogItem = true;
            this.uxTokenTextboxWithMenu.ShowTokenEditorText = null;
            this.uxTokenTextboxWithMenu.Size = new System.Drawing.Size(250, 20);
            this.uxTokenTextboxWithMenu.SupportsGoToDefinition = false;
            this.uxTokenTextboxWithMenu.SupportsTokenEditor = true;
            this.uxTokenTextboxWithMenu.TabIndex = 1;
            // 
            // TextboxWithTokens
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.uxTokenTextboxWithMenu);
            this.Name = "TextboxWithTokens";
            this.Size = new System.Drawing.Size(250, 20);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
