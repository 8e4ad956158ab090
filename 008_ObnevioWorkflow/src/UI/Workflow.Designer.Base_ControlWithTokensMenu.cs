using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using Obnevio.UI;
using Obnevio.Workflow.Activities;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Provides an UI interface for creating token strings.
    /// </summary>
    public partial class ControlWithTokensMenu : ControlWithTokens
    {
        /// <summary>
        /// Tokens whose meta types fall in this mask are left out unless a caller asks otherwise.
        /// Every SetProxyTokens overload that takes extra exclusions ORs this mask in, so callers
        /// can add exclusions but not drop these ones (only the always-include mask can).
        /// </summary>
        private const TokenMetaTypes DefaultExcludeFilter = (TokenMetaTypes)105553116266752L;

        private IActivityProxyEx proxy;
        private bool alsoLoadActivityTokens;
        private TokenResolver tokenResolver;
        private TokenMetaTypes alwaysIncludeFilter;
        private Func<Token, object, bool> shouldIncludeToken;
        private object tokenFilterState;
        private SuggestBox suggestbox;
        private SuggestBox populatingSuggestBox;
        private bool loadChildrenActivityTokens;
        private TokenMetaTypes excludeFilter = DefaultExcludeFilter;

        // Allows the developer to shut off the token filter for the dialog.
        private bool tokenFilterAppliesToTokenDialog = true;

        /// <summary>
        /// Represents an input control that supplies its own value to the token dialog.
        /// </summary>
        public interface ITokenDialogValueHandler
        {
            string Value { get; set; }
        }

        /// <summary>
        /// Instantiates a new control with token.
        /// </summary>
        public ControlWithTokensMenu()
        {
        }

        /// <summary>
        /// Occurs when the control needs to customize the data for their TokenControl dialog box.
        /// </summary>
        public event EventHandler<RequestEventArgs<TokenCollection>> CustomizeTokens;

        /// <summary>
        /// Occurs when a token has been selected.
        /// </summary>
        public event EventHandler<TokenSelectedEventArgs> TokenSelected;

        /// <summary>
        /// Occurs when the dialog should be shown.
        /// </summary>
        public new event HandledEventHandler ShowTokenDialogEvent
        {
            add
            {
                base.ShowTokenDialog += value;
            }
            remove
            {
                base.ShowTokenDialog -= value;
            }
        }

        /// <summary>
        /// Gets or sets an expression to override the TokenList after it has been generated.
        /// </summary>
        [Browsable(false)]
        public Action<TokenMenuBuilder> TokenMenuModifier { get; set; }

        /// <summary>
        /// Gets the activity proxy for this control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IActivityProxyEx Proxy
        {
            get { return proxy; }
            set
            {
                this.proxy = value;
                // Clearing the list makes the suggestion list rebuild itself for the new proxy the
                // next time it is populated.
                if (this.suggestbox != null)
                    this.suggestbox.Items.Clear();
                // Tokens are only loaded when the proxy supplies a token service. With a null
                // proxy or no service, the existing menu tokens stay unchanged.
                if (this.TokenDesignerService != null)
                    this.LoadTokens();
            }
        }

        /// <summary>
        /// Gets or sets a custom filter that will be applied to all tokens.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Func<Token, object, bool> TokenFilter
        {
            get { return shouldIncludeToken; }
            set { shouldIncludeToken = value; }
        }

        /// <summary>
        /// Gets or sets a value that determines whether the provides TokenFilter
        /// should be applied to all dialogs or just to the tokens.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool TokenFilterAppliesToTokenDialog
        {
            get { return tokenFilterAppliesToTokenDialog; }
            set { tokenFilterAppliesToTokenDialog = value; }
        }

        /// <summary>
        /// Gets or sets the user state that will passed to the TokenFilter.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object TokenFilterUserState
        {
            get { return tokenFilterState; }
            set { tokenFilterState = value; }
        }

        /// <summary>
        /// Gets or sets whether or not to load tokens from child activities as well.
        /// </summary>
        public bool LoadChildrentActivityTokens
        {
            get { return loadChildrenActivityTokens; }
            set { loadChildrenActivityTokens = value; }
        }

        /// <summary>
        /// Gets or sets the TokenResolver to use with this instance.
        /// </summary>
        protected virtual TokenResolver TokenResolver
        {
            get
            {
                if (tokenResolver == null)
                    tokenResolver = new TokenResolver();
                return tokenResolver;
            }
        }

        /// <summary>
        /// Gets the token service associated with the current proxy, if any.
        /// </summary>
        protected IProxyTokenService TokenDesignerService
        {
            get
            {
                if (proxy != null)
                    return proxy.GetTokenService();
                else
                    return null;
            }
        }

        /// <summary>
		/// Gets a value indicating whether tokens from the ActivityTokens dialog box should be loaded.
		/// </summary>
		protected bool AlsoLoadActivityTokens
		{
			get { return this.alsoLoadActivityTokens;	}
		}

        private SuggestBox TokenSuggestBox
        {
            get
            {
                if (suggestbox == null)
                    suggestbox = SuggestBox.FindSuggestBox(this);
                return suggestbox;
            }
        }

        /// <summary>
        /// Inserts token text into the specified TextBox based on the given arguments.
        /// </summary>
        /// <param name="textbox"></param>
        /// <param name="args"></param>
        public static void InsertTokenIntoTextBox(LfTextBox textbox, TokenSelectedEventArgs args)
        {
            InsertTokenIntoTextBox(textbox, args.TokenText);
        }

        /// <summary>
        /// Inserts token text into the specified ComboBox based on the given arguments.
        /// </summary>
        /// <param name="comboBox"></param>
        /// <param name="args"></param>
        public static void InsertTokenIntoComboBox(ComboBox comboBox, TokenSelectedEventArgs args)
        {
            InsertTokenIntoComboBox(comboBox, args.TokenText);
        }

        /// <summary>
        /// Shows the Token dialog to allow the user to select a new token string.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="proxy"></param>
        /// <param name="tokens"></param>
        /// <param name="customTokens"></param>
        /// <param name="customTokenCallback"></param>
        /// <param name="tokenResolver"></param>
        /// <param name="tokenFilter"></param>
        /// <param name="tokenFilterState"></param>
        public static void ShowTokenDialog(
            ControlWithTokens control, 
            IActivityProxyEx proxy, 
            TokenCollection tokens, 
            List<Token> customTokens = null, 
            EventHandler<RequestEventArgs<Token, TokenParserMatch>> customTokenCallback = null, 
            TokenResolver tokenResolver = null,
            Func<Token, object, bool> tokenFilter = null,
            object tokenFilterState = null)
        {
            string initialValue = string.Empty;
            if (control.InputControl != null)
            {
                // A control that implements ITokenDialogValueHandler supplies its own value, which
                // takes priority over its Text.
                if (control.InputControl is ITokenDialogValueHandler)
                    initialValue = (control.InputControl as ITokenDialogValueHandler).Value;
                else if (control.InputControl is LfMaskedField && (control.InputControl as LfMaskedField).MaskAsString == control.InputControl.Text)
                    initialValue = string.Empty;
                else
                    initialValue = control.InputControl.Text;                
            }
            string result = ShowTokenDialog(control, proxy, initialValue, tokens, customTokens, customTokenCallback, tokenResolver, tokenFilter, tokenFilterState);
            // The input is only written back when the dialog changed the value, so a cancelled or
            // unchanged dialog leaves the field as it was.
            if (result != initialValue && control.InputControl != null)
            {
                // Focus goes to the input before the value is assigned and then moves back to the
                // token button. Changing this order could affect whichever focus-dependent
                // handlers the input control has.
                control.InputControl.Focus();
                if (control.InputControl is ITokenDialogValueHandler)
                    (control.InputControl as ITokenDialogValueHandler).Value = result;
                else
                    control.InputControl.Text = result;
                control.TokenButton.Focus();
            }
        }

        /// <summary>
        /// Shows the Token dialog to allow the user to select a new token string.
        /// </summary>
        public static string ShowTokenDialog(ControlWithTokens control, IActivityProxyEx proxy, string initialValue, TokenCollection tokens, List<Token> customTokens = null, EventHandler<RequestEventArgs<Token, TokenParserMatch>> customTokenCallback = null, TokenResolver tokenResolver = null,
            Func<Token, object, bool> tokenFilter = null, object tokenFilterState = null)
        {
            // proxy must not be null here, because its RootActivity is read before anything else.
            using (TokenBindingDialog dialog = new TokenBindingDialog(proxy.RootActivity, tokens, customTokens, null, tokenResolver, tokenFilter, tokenFilterState))
            {
                if (customTokenCallback != null)
                {
                    dialog.UnknownToken += customTokenCallback;
                }
                dialog.TokenValue = initialValue;
                dialog.EnsureVisible(proxy);
                // The handlers are removed in finally so the dialog holds no references to them,
                // even if ShowDialogRtl throws.
                try
                {
                    dialog.Shown += HandleDialogShown;
                    dialog.Activated += HandleDialogActivated;
                    dialog.Deactivate += HandleDialogDeactivate;

                    if (dialog.ShowDialogRtl(control.InputControl) == DialogResult.OK)
                        return dialog.TokenValue;
                }
                finally
                {
                    dialog.Shown -= HandleDialogShown;
                    dialog.Activated -= HandleDialogActivated;
                    dialog.Deactivate -= HandleDialogDeactivate;
                }
            }
            // The initial value is returned both on cancel and when the dialog closes with any
            // result other than OK.
            return initialValue;
        }

        /// <summary>
        /// Together with Deactivate, this keeps the dialog on top only while it is the active
        /// window, so it does not cover other applications after the user switches away.
        /// </summary>
        static void HandleDialogActivated(object sender, EventArgs e)
        {
            ((Form)sender).TopMost = true;
        }

        static void HandleDialogDeactivate(object sender, EventArgs e)
        {
            ((Form)sender).TopMost = false;
        }

        static void HandleDialogShown(object sender, EventArgs e)
        {
            ((Form)sender).TopMost = true;
            // This resets a wait cursor that may have been set while the dialog was being
            // prepared.
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Removes all token definitions that were associated with the proxy.
        /// </summary>
        public void ClearProxyTokens()
        {
            // The cast picks the delegate overload. A plain null would match more than one
            // overload and not compile.
            this.SetProxyTokens(null, (Func<Token, object, bool>)null, null);
            base.Tokens = new ReadOnlyCollection<TokenListMenuItem>(new List<TokenListMenuItem>());
            base.AllTokens = new ReadOnlyCollection<TokenListMenuItem>(new List<TokenListMenuItem>());
        }

        /// <summary>
        /// Sets all token definitions that are associated with the proxy.
        /// </summary>
        public void SetProxyTokens(IActivityProxyEx activityProxy)
        {
            this.SetProxyTokens(activityProxy, (Func<Token, object, bool>)null, null);
        }

        /// <summary>
        /// Sets all token definitions that are associated with the proxy.
        /// </summary>
        /// <param name="activityProxy"></param>
        /// <param name="tokenType"></param>
        /// <param name="metaTypes"></param>
        [Obsolete("Use any of the other SetProxyTokens methods")]
        public void SetProxyTokens(IActivityProxyEx activityProxy, Type tokenType, TokenMetaTypes metaTypes = TokenMetaTypes.None)
        {
            // tokenType is ignored. Only the meta types, combined with the defaults, have any
            // effect.
            metaTypes |= DefaultExcludeFilter;
            this.SetProxyTokens(activityProxy, false, metaTypes, TokenMetaTypes.None, null, null);
        }

        /// <summary>
        /// Sets all token definitions that are associated with the proxy.
        /// </summary>
        /// <param name="activityProxy"></param>
        /// <param name="additionalExcludeFilters"></param>
        public void SetProxyTokens(IActivityProxyEx activityProxy, TokenMetaTypes additionalExcludeFilters)
        {
            additionalExcludeFilters |= DefaultExcludeFilter;
            this.SetProxyTokens(activityProxy, false, additionalExcludeFilters, TokenMetaTypes.None, null, null);
        }

        /// <summary>
        /// Sets all token definitions that are associated with the proxy.
        /// </summary>
        /// <param name="activityProxy"></param>
        /// <param name="additionalExcludeFilters"></param>
        /// <param name="alwaysIncludeFilter"></param>
        public void SetProxyTokens(IActivityProxyEx activityProxy, TokenMetaTypes additionalExcludeFilters, TokenMetaTypes alwaysIncludeFilter)
        {
            additionalExcludeFilters |= DefaultExcludeFilter;
            // Clearing the always-include bits after adding the defaults means a type named in
            // both masks ends up included. Doing these two steps in the other order would let the
            // default mask exclude it again.
            additionalExcludeFilters &= ~alwaysIncludeFilter;
            this.SetProxyTokens(activityProxy, false, additionalExcludeFilters, alwaysIncludeFilter, null, null);
        }

        /// <summary>
        /// Sets all token definitions that are associated with the proxy.
        /// </summary>
        /// <param name="activityProxy"></param>
        /// <param name="loadActivityTokens"></param>
        public void SetProxyTokens2(IActivityProxyEx activityProxy, bool loadActivityTokens)
        {
            // This overload exists so callers can enable activity tokens with only the default
            // exclusions applied.
            this.SetProxyTokens(activityProxy, loadActivityTokens, DefaultExcludeFilter, TokenMetaTypes.None, null, null);
        }

        /// <summary>
        /// Sets all token definitions that are associated with the proxy.
        /// </summary>
        /// <param name="activityProxy"></param>
        /// <param name="filter"></param>
        /// <param name="filterState"></param>
        public void SetProxyTokens(IActivityProxyEx activityProxy, Func<Token, object, bool> filter, object filterState)
        {
            this.SetProxyTokens(activityProxy, false, DefaultExcludeFilter, TokenMetaTypes.None, filter, filterState);
        }

        /// <summary>
        /// Sets all token definitions that are associated with the proxy.
        /// </summary>
        /// <param name="activityProxy"></param>
        /// <param name="alwaysLoadActivityTokens"></param>
        /// <param name="excludeFilter"></param>
        /// <param name="alwaysIncludeFilter"></param>
        /// <param name="tokenFilter"></param>
        /// <param name="tokenFilterState"></param>
        public void SetProxyTokens(IActivityProxyEx activityProxy, bool alwaysLoadActivityTokens, TokenMetaTypes excludeFilter, TokenMetaTypes alwaysIncludeFilter, Func<Token, object, bool> tokenFilter = null, object tokenFilterState = null)
        {
            // Clear is only called when the list is already empty, so it has no effect here.
            // Clearing the list for real happens when Proxy is set below.
            if (TokenSuggestBox != null && TokenSuggestBox.Items.Count == 0)
            {
                TokenSuggestBox.Items.Clear();
            }
            this.excludeFilter = excludeFilter;
            this.alwaysIncludeFilter = alwaysIncludeFilter;
            this.alsoLoadActivityTokens = alwaysLoadActivityTokens;
            // A null filter leaves any earlier filter and its state in place. The only way to
            // remove a filter is through the TokenFilter property.
            if (tokenFilter != null)
            {
                this.shouldIncludeToken = tokenFilter;
                this.tokenFilterState = tokenFilterState;
            }
            // Proxy is set last because its setter reloads the tokens using the filters assigned
            // just above.
            this.Proxy = activityProxy;
        }

        /// <summary>
        /// Will display the token dialog after allowing the event to be handled.
        /// </summary>
        public void HandleShowTokenDialog()
        {
            HandleShowTokenDialog(null, null);
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The resolver is disposed only if the lazy getter created it. Setting the field to
            // null afterwards means a later read would create a new one.
            base.Dispose(disposing);
            if (tokenResolver != null)
            {
                tokenResolver.Dispose();
                tokenResolver = null;
            }
        }

        /// <summary>
        /// Processes a dialog box key.
        /// </summary>
        /// <param name="keyData">Specifies the actual <see cref="T:System.Windows.Forms.Keys"/> present in the key.</param>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // The suggest box gets the key first, so while its list is open it can take navigation
            // keys before the normal dialog-key handling.
            if (SuggestBox.ProcessDialogKey(this.InputControl as TextBoxBase, this.TokenSuggestBox, keyData))
                return true;
            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Overrides the OnTokenClicked to notify anyone listening to the TokenSelected event.
        /// </summary>
        /// <param name="args"></param>
        protected override void OnTokenClicked(HandledEventArgs<TokenListMenuItem> args)
        {
            base.OnTokenClicked(args);
            // A subscriber can mark the click as handled through tokenArgs, and that result is
            // passed back to the base click processing.
            if (TokenSelected != null)
            {
                TokenSelectedEventArgs tokenArgs = new TokenSelectedEventArgs(args.Value.Value as string, false);
                TokenSelected(this, tokenArgs);
                args.Handled = tokenArgs.Handled;
            }
        }

        /// <summary>
        /// Raises the ShowTokenDialog event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnShowTokenDialog(HandledEventArgs e)
        {
            base.OnShowTokenDialog(e);
            // The built-in dialog is shown only when no ShowTokenDialog subscriber has already
            // handled the request.
            if (!e.Handled)
            {
                HandleShowTokenDialog();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Overrides the On Load method to perform additional initialization.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The suggest box is looked up again at load time, because the parent chain may not
            // exist until the control is sited.
            suggestbox = SuggestBox.FindSuggestBox(this);

            // Important, after the OnLoad event of the child controls is complete, otherwise we don't get the proper Input Control if they change.
            if (this.InputControl != null)
                this.InputControl.KeyDown += InputControl_KeyDown;
        }

        protected virtual TokenCollection OnCustomizeTokens(TokenCollection collection)
        {
            if (CustomizeTokens != null)
            {
                RequestEventArgs<TokenCollection> args = new RequestEventArgs<TokenCollection>(collection);
                CustomizeTokens(this, args);
                // A handler may replace the collection outright; whatever it leaves in args.Value
                // is returned.
                return args.Value;
            }
            else
                return collection;
        }

        void InputControl_KeyDown(object sender, KeyEventArgs e)
        {
            SuggestBox suggestbox = this.TokenSuggestBox;
            if (suggestbox != null && this.InputControl is TextBoxBase)
            {
                // The PopulateList handler is attached once per suggest box. The token service is
                // read each time the list is populated, so it follows the current proxy.
                if (suggestbox != this.populatingSuggestBox)
                {
                this.populatingSuggestBox = suggestbox;
                suggestbox.PopulateList += (source, cancelArgs) =>
                {
                    IProxyTokenService tokenService = TokenDesignerService;
                    // The list is only built when it is empty. Setting Proxy clears it, so a new
                    // proxy causes the list to be rebuilt on the next populate request.
                    if (suggestbox != null && tokenService != null && proxy != null && suggestbox.Items.Count == 0)
                    {
                        TokenCollection tokens = tokenService.RetrieveTokenDataFromContextActivity(proxy);
                        if (this.alsoLoadActivityTokens)
                        {
                            tokens.Add(tokenService.RetrieveActivityTokens(proxy, this.loadChildrenActivityTokens));
                        }
                        if (CustomizeTokens != null)
                        {
                            var args = new RequestEventArgs<TokenCollection>(tokens);
                                CustomizeTokens(this, args);
                                tokens = args.Value;
                        }
                        suggestbox.Items.Clear();
                        var keys = new Dictionary<string, string>();
                        foreach (Token t in tokens.GetAllTokens())
                        {
                            // Custom tokens are left out of the type-ahead list. They can still
                            // come from the menu or the dialog.
                            if (!(t is CustomToken))
                            {
                                SuggestBoxItem item = new SuggestBoxItem(t.FullName);
                                // The item shows the plain full name, while the inserted text is
                                // the full name wrapped in token syntax.
                                item.InsertionText = Obnevio.TokenParser.CreateToken(t.FullName);
                                string activityName = t.ActivityName;
                                string activityType = null;
                                if (!string.IsNullOrEmpty(activityName))
                                {
                                    // The activity image is looked up again when this name has no
                                    // cached type yet, or when the image list no longer holds that
                                    // type's key. Images are keyed by activity type, so two
                                    // activities of the same type share one image entry.
                                    if (!keys.TryGetValue(activityName, out activityType) || !suggestbox.ImageList.Images.ContainsKey(activityType))
                                    {
                                        // If no activity matches the name, activityType stays null
                                        // and the item is shown without an icon.
                                        IActivityProxyEx instance = proxy.RootActivity.GetActivityBySafeName(activityName);
                                        if (instance != null)
                                        {
                                            activityType = instance.GetType().FullName;
                                            suggestbox.ImageList.Images.Add(activityType, ActivityUIFactory.GetActivityImage(instance, 1.0m, false));
                                            keys[activityName] = activityType;
                                        }
                                    }
                                }
                                // When the name is known but the image was cached, activityType
                                // was set by TryGetValue above, so the cached key is used.
                                item.ImageKey = activityType;
                                suggestbox.Items.Add(item);
                            }
                        }
                    }
                };
                }
                SuggestBox.ProcessKeyEvent(this.InputControl as TextBoxBase, suggestbox, e);
            }
        }

        private void LoadTokens()
        {
            IProxyTokenService tokenService = TokenDesignerService;
            if (tokenService != null)
            {
                TokenCollection tokens = tokenService.RetrieveTokenDataFromContextActivity(proxy);
                if (this.alsoLoadActivityTokens)
                {
                    tokens.Add(tokenService.RetrieveActivityTokens(proxy, this.loadChildrenActivityTokens));
                }
                if (CustomizeTokens != null)
                {
                    var args = new RequestEventArgs<TokenCollection>(tokens);
                    CustomizeTokens(this, args);
                    tokens = args.Value;
                }
                TokenMenuBuilder builder = new TokenMenuBuilder();
                // When true, the custom filter also applies to the full token list used by the
                // dialog, not only to the menu.
                builder.FilterAppliesToAllTokens = this.tokenFilterAppliesToTokenDialog; 
                builder.ShouldIncludeToken = this.ShouldIncludeToken;
                builder.AlwaysIncludeFilter = this.alwaysIncludeFilter;
                builder.ExcludeFilter = this.excludeFilter;
                builder.BuildList(tokens);

                // The modifier runs after BuildList, so it sees and can change the finished lists
                // before they are published.
                if (TokenMenuModifier != null)
                    TokenMenuModifier(builder);
                base.Tokens = new ReadOnlyCollection<TokenListMenuItem>(builder.MenuList);

                base.AllTokens = new ReadOnlyCollection<TokenListMenuItem>(builder.AllTokens);
            }
        }

        /// <summary>
        /// This wraps the two-argument filter in the signature the builder expects. The proxy
        /// argument is not used, and when no filter is set every token passes.
        /// </summary>
        private bool ShouldIncludeToken(IActivityProxyEx proxy, Token token)
        {
            if (shouldIncludeToken != null && !shouldIncludeToken(token, tokenFilterState))
                return false;
            return true;
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ControlWithTokensMenu));

            this.SuspendLayout();
            resources.ApplyResources(this, "$this");

            this.Name = "ControlWithTokensMenu";
            this.ResumeLayout(false);
        }
    }
}
