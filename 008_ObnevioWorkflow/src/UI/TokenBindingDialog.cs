/*
 * Implements a modal dialog for editing text that contains tokens. The constructor gathers tokens
 * from a collection, adds any custom tokens and drops those the filter rejects, then gives that
 * one list to both the token tree and the rich text box. Clicking a tree node inserts a token into
 * the text. Selecting exactly one token in the text loads it into the token editor, and edits from
 * the editor are written back into the text. An optional test panel resolves the selected token
 * against sample values through the shared TokenResolver. Callers read TokenValue after the dialog
 * closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.UI;
using static Obnevio.UI.ControlWithTokens;
using Obnevio.Project;
using Obnevio.Workflow.ComponentModel;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// OK and Cancel close the dialog through their DialogResult values. CancelButton is set to
    /// Cancel, so Esc also closes it.
    /// </summary>
    public class TokenBindingDialog : Form
    {
        #region Member Variables

        private IContainer components;
        private Button uxOK;
        private Button uxCancel;
        private Button uxHelp;
        private ImageList treeImageList;
        private RtlGroupBox uxTokenTreeContainer;
        private RtlGroupBox uxTokenEditorContainer;
        private CheckBox uxShowAllText;
        private TokenRichTextBox uxText;
        private RtlSplitContainer uxEditorSplitContainer;
        private FilteredTokenTreeView uxTokenTree;
        private RtlSplitContainer uxTextSplitContainer;
        private TokenEditorControl uxTokenEditor;
        private LfLinkLabel uxShowTesting;
        private Label uxShowTestingFake;
        private Label uxTokenEditorHeader;

        private MultivaluedTestControlDuo uxTestControl;

        private string helpTopic = "Tokens";
        /// <summary>
        /// Set only by the parameterized constructor. GetNameFromSafeName reads RootActivity from
        /// it.
        /// </summary>
        private Obnevio.Workflow.ComponentModel.IActivityProxyEx proxy;
        private bool selectAllTextInitially;
        /// <summary>
        /// Starts true so that the constructor's final assignment of false actually changes the
        /// value. That runs the collapse branch and removes the test area's height.
        /// </summary>
        private bool showTokenTesting = true;
        /// <summary>
        /// Shared by every test run. Sample values are added to it under the editor's token name
        /// before each resolve.
        /// </summary>
        private TokenResolver tokenResolver;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the controls and forwards the text box's unknown-token requests. All token data
        /// and other wiring come from the parameterized constructor.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public TokenBindingDialog()
        {
            InitializeComponent();
            uxText.UnknownToken += Text_UnknownToken;
        }

        /// <summary>
        /// Takes the root activity from the proxy, asks the service for the token data of that
        /// context activity, and passes both to the main constructor.
        /// </summary>
        public TokenBindingDialog(IActivityProxyEx proxy, IProxyTokenService tokenDesigner, List<Token> customTokens = null, Type tokenType = null, TokenResolver resolver = null, Func<Token, object, bool> tokenFilter = null, object tokenFilterState = null)
            : this(proxy.RootActivity, tokenDesigner.RetrieveTokenDataFromContextActivity(proxy), customTokens, tokenType, resolver, tokenFilter, tokenFilterState)
        {
        }

        public TokenBindingDialog(Obnevio.Workflow.ComponentModel.IActivityProxyEx proxy, TokenCollection tokens, List<Token> customTokens = null, Type tokenType = null, TokenResolver resolver = null, Func<Token, object, bool> tokenFilter = null, object tokenFilterState = null)
            : this()
        {
            uxText.Text = String.Empty;

            // A resolver is always present after this, so test runs never need a null check.
            if (resolver == null)
            {
                resolver = new TokenResolver();
            }
            this.tokenResolver = resolver;

            List<Token> allTokens = new List<Token>(tokens.GetAllTokens(tokenType));
            if (customTokens != null)
            {
                allTokens.AddRange(customTokens);
            }
            // Walks backwards so RemoveAt does not shift items not yet visited. With 5 tokens,
            // removing index 3 leaves indices 0 to 2 untouched, and the loop continues at 2.
            if (tokenFilter != null)
            {
                for (int i = allTokens.Count - 1; i >= 0; i--)
                {
                    if (!tokenFilter(allTokens[i], tokenFilterState))
                    {
                        allTokens.RemoveAt(i);
                    }
                }
            }

            this.proxy = proxy;
            // The text box and the tree receive the same filtered list. Tokens typed into the text
            // are then recognized against the same set the tree offers.
            uxText.Initialize(allTokens);
            uxTokenTree.SetContext(proxy, allTokens);
            uxTokenTree.PostClickFocusTarget = uxText;
            uxTokenTree.TokenClicked += Tokens_TokenClicked;
            uxTokenTree.TokenDelayLoaded += Tokens_TokenDelayLoaded;
            uxTokenEditor.TokenValue = String.Empty;
            uxTokenEditorHeader.Text = Resources.TokenBinding_NoTokens;

            // The editor menu is built from the full collection, so tokenType and tokenFilter do
            // not apply to it.
            TokenMenuBuilder builder = new TokenMenuBuilder();
            builder.BuildList(tokens);

            TokenListMenuItem[] specialTokens = null;
            // Custom tokens get their own category, with one submenu entry each carrying its name,
            // full name, multivalued flag and type flags.
            if (customTokens != null && customTokens.Count > 0)
            {
                TokenListMenuItem customToken = new TokenListMenuItem(Resources.CustomTokensCategoryName, null, false);
                customToken.SubMenu = new List<TokenListMenuItem>();
                foreach (Token customTokenItem in customTokens)
                {
                    customToken.SubMenu.Add(new TokenListMenuItem(customTokenItem.Name, customTokenItem.FullName, customTokenItem.HasMetaFlag(TokenMetaFlags.Multivalued), customTokenItem.TypeFlags));
                }
                specialTokens = new[] { customToken };
            }
            uxTokenEditor.SetTokens(builder.AllTokens, specialTokens);

            // Aligns the header flush right for right-to-left layouts. For example, a 400-wide
            // container with a 120-wide header and a right margin of 6 gives Left = 274.
            if (this.RightToLeft == RightToLeft.Yes)
            {
                uxTokenEditorHeader.Left = uxTokenEditorContainer.Width - uxTokenEditorHeader.Width - uxTokenEditorHeader.Margin.Right;
            }

            uxTestControl.PerformTest += uxTestControl_PerformTest;

            this.ShowTokenTesting = false;
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised when the text box meets a token it cannot match. The sender passed on is the text
        /// box, not the dialog.
        /// </summary>
        public event EventHandler<RequestEventArgs<Token, Obnevio.TokenParserMatch>> UnknownToken;

        #endregion

        #region Properties

        [Browsable(false)]
        public string TokenValue
        {
            get { return uxText.TokenValue; }
            // Selects all text or places the caret at the end, depending on
            // SelectAllTextInitially. It then focuses the box, so set that flag before assigning
            // this value.
            set
            {
                uxText.TokenValue = value;
                if (this.SelectAllTextInitially)
                {
                    uxText.SelectAll();
                }
                else
                {
                    uxText.Select(uxText.Text.Length, 0);
                }
                uxText.Focus();
            }
        }

        /// <summary>
        /// Acts only on a real change, so the 180 delta is added or removed once per toggle. When
        /// hiding, MinimumSize is lowered before Height, because a form's height cannot go below
        /// its minimum size.
        /// </summary>
        public bool ShowTokenTesting
        {
            get { return this.showTokenTesting; }
            set
            {
                if (this.showTokenTesting != value)
                {
                    this.showTokenTesting = value;

                    const int testControlDelta = 180;
                    if (this.showTokenTesting)
                    {
                        this.Height += testControlDelta;
                        this.MinimumSize = new Size(this.MinimumSize.Width, this.MinimumSize.Height + testControlDelta);
                        uxTestControl.Visible = true;
                    }
                    else
                    {
                        uxTestControl.Visible = false;
                        this.MinimumSize = new Size(this.MinimumSize.Width, this.MinimumSize.Height - testControlDelta);
                        this.Height -= testControlDelta;
                    }

                    uxShowTesting.Text = this.showTokenTesting ? Resources.TokenBinding_HideTest : Resources.TokenBinding_ShowTest;
                    // The plain label stands in for the link while no single token is selected, so
                    // it carries the same text.
                    uxShowTestingFake.Text = uxShowTesting.Text;
                    if (this.RightToLeft == RightToLeft.Yes)
                    {
                        // Keeps the link inside the container's right padding and margin. The
                        // label is moved to the same spot so the swap between them does not shift
                        // anything.
                        uxShowTesting.Left = uxTokenEditorContainer.Width - uxTokenEditorContainer.Padding.Right - uxShowTesting.Margin.Right - uxShowTesting.Width;
                        uxShowTestingFake.Left = uxShowTesting.Left;
                    }

                }
            }
        }

        public bool SelectAllTextInitially
        {
            get { return this.selectAllTextInitially; }
            set { this.selectAllTextInitially = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Passes the request to the token tree, which brings the given activity's node into view.
        /// </summary>
        public void EnsureVisible(IActivityProxyEx proxy)
        {
            uxTokenTree.EnsureVisible(proxy);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }

                // Removes this form from the help provider's registration when it is disposed.
                LfHelpProvider.UnregisterControl(this);
            }

            base.Dispose(disposing);
        }

        protected virtual void OnUnknownToken(object sender, RequestEventArgs<Token, Obnevio.TokenParserMatch> e)
        {
            if (this.UnknownToken != null)
            {
                this.UnknownToken(sender, e);
            }
        }



        private void Text_UnknownToken(object sender, RequestEventArgs<Token, Obnevio.TokenParserMatch> e)
        {
            this.OnUnknownToken(sender, e);
        }

        /// <summary>
        /// Returns the unrecognized-token placeholder unchanged. Otherwise it returns the display
        /// name of the activity with that safe name, or an empty string when none matches. The
        /// caller then shows the token name on its own.
        /// </summary>
        private string GetNameFromSafeName(string safename)
        {
            if (safename == Resources.TokenDialog_UnrecognizedToken)
            {
                return safename;
            }

            ICompositeActivityProxyEx rootActivity = this.proxy.RootActivity;
            IActivityProxyEx activity = rootActivity.GetActivityBySafeName(safename);
            if (activity != null)
            {
                return activity.DisplayName;
            }
            return String.Empty;
        }

        /// <summary>
        /// Checking the box turns off link mode, disables the editor area and collapses its panel,
        /// leaving only the plain text.
        /// </summary>
        private void ShowAllText_CheckedChanged(object sender, EventArgs e)
        {
            // Yes, we check for checked.
            uxTokenEditorContainer.Enabled = !uxShowAllText.Checked;
            uxTokenEditorHeader.Enabled = !uxShowAllText.Checked;
            uxText.LinkMode = !uxShowAllText.Checked;
            uxEditorSplitContainer.Panel2Collapsed = !uxText.LinkMode;
        }

        /// <summary>
        /// Handles three cases: no tokens, exactly one token, or several tokens selected. The
        /// editor and the test control are enabled only for exactly one.
        /// </summary>
        private void Text_SelectedTokensChanged(object sender, EventArgs e)
        {
            if (uxText.SelectedTokens.Length == 0)
            {
                uxTokenEditor.Enabled = false;
                uxTokenEditor.TokenValue = String.Empty;
                uxShowTesting.Visible = false;
                uxShowTestingFake.Visible = true;
                uxTestControl.Enabled = false;

                uxTokenEditorHeader.Text = Resources.TokenBinding_NoTokens;
            }
            else if (uxText.SelectedTokens.Length == 1)
            {
                var token = uxText.SelectedTokens[0];

                uxTokenEditor.Enabled = true;
                // Defaults to true when the selected text has no resolved Token.
                bool tokenStartedAsMultivalued = true;
                if (token.Token != null)
                {
                    tokenStartedAsMultivalued = token.Token.MetaFlags.HasFlag(TokenMetaFlags.Multivalued);
                }
                uxTokenEditor.TokenStartedAsMultivalued = tokenStartedAsMultivalued;
                uxTokenEditor.TokenValue = token.FullText;
                uxShowTesting.Visible = true;
                uxShowTestingFake.Visible = false;
                uxTestControl.Enabled = true;

                string currentActivity = GetNameFromSafeName(token.Activity);
                if (!String.IsNullOrEmpty(currentActivity))
                {
                    // Produces "Activity: name", with the activity's display name first.
                    uxTokenEditorHeader.Text = String.Format("{1}: {0}", token.DelimitedName, currentActivity);
                }
                else
                {
                    uxTokenEditorHeader.Text = token.DelimitedName;
                }
            }
            else
            {
                uxTokenEditor.Enabled = false;
                uxTokenEditor.TokenValue = String.Empty;
                uxShowTesting.Visible = false;
                uxShowTestingFake.Visible = true;
                uxTestControl.Enabled = false;
                // Multiple tokens are selected.
                uxTokenEditorHeader.Text = Resources.TokenBinding_MultipleTokens;
            }

            // Reruns the test after every selection change, including when the test control has
            // just been disabled.
            this.uxTestControl.PerformTestWithCurrentValues();

            if (this.RightToLeft == RightToLeft.Yes)
            {
                uxTokenEditorHeader.Left = uxTokenEditorContainer.Width - uxTokenEditorHeader.Width - uxTokenEditorHeader.Margin.Right;
            }
        }

        private void Help_Click(object sender, EventArgs e)
        {
            this.ShowHelp(true);
        }

        /// <summary>
        /// Marks the request as handled before calling base, so the default help lookup does not
        /// run alongside the dialog's own topic.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs hevent)
        {
            hevent.Handled = true;
            this.ShowHelp(false);
            base.OnHelpRequested(hevent);
        }

        private void ShowHelp(bool fromButton)
        {
            LfHelpProvider.ShowHelp(this, HelpNavigator.Topic, helpTopic, true, fromButton ? HelpEventSource.Button : HelpEventSource.Focus );
        }

        /// <summary>
        /// Writes editor changes back into the text only when exactly one token is selected, then
        /// retests with the updated text.
        /// </summary>
        private void TokenEditor_TokenUpdated(object sender, EventArgs e)
        {
            if (uxText.SelectedTokens.Length == 1)
            {
                String replacementText = uxTokenEditor.TokenValue;
                uxText.UpdateTokenValue(uxText.SelectedTokens[0], replacementText);
                this.uxTestControl.PerformTestWithCurrentValues();
            }
        }

        private void ShowTesting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            this.ShowTokenTesting = !this.ShowTokenTesting;
        }

        private void Tokens_TokenClicked(object sender, EventArgs<Token> e)
        {
            uxText.InsertToken(e.Value);
        }

        /// <summary>
        /// Swaps the tree's placeholder custom token for the tokens it has just loaded in the text
        /// box's list. The text can then recognize the loaded tokens.
        /// </summary>
        private void Tokens_TokenDelayLoaded(object sender, FilteredTokenTreeView.TokenDelayLoadedEventArgs e)
        {
            uxText.AvailableTokens.Remove(e.CustomToken);
            uxText.AvailableTokens.AddRange(e.TokensBeingLoaded);
        }

        private void uxTokenEditorContainer_Resize(object sender, EventArgs e)
        {
            // Caps the header at the container width minus its horizontal margins and at one line
            // of text. With AutoEllipsis, longer text is truncated. For example, a width of 300
            // with margins of 6 gives 294.
            this.uxTokenEditorHeader.MaximumSize = new Size(this.uxTokenEditorContainer.Width - this.uxTokenEditorHeader.Margin.Horizontal, this.uxTokenEditorHeader.Font.Height);
        }
        /// <summary>
        /// Registers the user's sample values under the editor's token name, then resolves the
        /// selected token's full text to an array. Any exception's message becomes the result. When
        /// UserData is null, Value is left unset.
        /// </summary>
        private void uxTestControl_PerformTest(object sender, RequestEventArgs<string[], string[]> e)
        {
            if (uxText.SelectedTokens.Length == 1)
            {
                var token = uxText.SelectedTokens[0];

                string[] preTestValue = e.UserData;
                if (preTestValue != null)
                {
                    try
                    {
                        this.tokenResolver.AddToken(uxTokenEditor.TokenName, preTestValue);
                        e.Value = this.tokenResolver.ResolveTokensToArray(token.FullText);
                    }
                    catch (Exception exception)
                    {
                        e.Value = new string[] { exception.Message };
                    }
                }
            }
            else
            {
                // With no tokens or several tokens selected, the result is a single empty string.
                e.Value = new string[] { String.Empty };
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TokenBindingDialog));
            this.uxEditorSplitContainer = new Obnevio.UI.RtlSplitContainer();
            this.uxTokenTreeContainer = new Obnevio.UI.RtlGroupBox();
            this.uxTokenTree = new FilteredTokenTreeView();
            this.uxTokenEditorContainer = new Obnevio.UI.RtlGroupBox();
            this.uxTokenEditorHeader = new System.Windows.Forms.Label();
            this.uxTokenEditor = new Obnevio.UI.TokenEditorControl();
            this.uxShowTesting = new Obnevio.UI.LfLinkLabel();
            this.uxShowTestingFake = new System.Windows.Forms.Label();
            this.uxTextSplitContainer = new Obnevio.UI.RtlSplitContainer();
            this.uxText = new Obnevio.Workflow.UI.TokenRichTextBox();
            this.uxShowAllText = new System.Windows.Forms.CheckBox();
            this.treeImageList = new System.Windows.Forms.ImageList(this.components);
            this.uxOK = new System.Windows.Forms.Button();
            this.uxCancel = new System.Windows.Forms.Button();
            this.uxHelp = new System.Windows.Forms.Button();
            this.uxTestControl = new Obnevio.UI.MultivaluedTestControlDuo();
            ((System.ComponentModel.ISupportInitialize)(this.uxEditorSplitContainer)).BeginInit();
            this.uxEditorSplitContainer.Panel1.SuspendLayout();
            this.uxEditorSplitContainer.Panel2.SuspendLayout();
            this.uxEditorSplitContainer.SuspendLayout();
            this.uxTokenTreeContainer.SuspendLayout();
            this.uxTokenEditorContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.uxTextSplitContainer)).BeginInit();
            this.uxTextSplitContainer.Panel1.SuspendLayout();
            this.uxTextSplitContainer.Panel2.SuspendLayout();
            this.uxTextSplitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // uxEditorSplitContainer
            // 
            resources.ApplyResources(this.uxEditorSplitContainer, "uxEditorSplitContainer");
            this.uxEditorSplitContainer.Name = "uxEditorSplitContainer";
            // 
            // uxEditorSplitContainer.Panel1
            // 
            this.uxEditorSplitContainer.Panel1.Controls.Add(this.uxTokenTreeContainer);
            resources.ApplyResources(this.uxEditorSplitContainer.Panel1, "uxEditorSplitContainer.Panel1");
            // 
            // uxEditorSplitContainer.Panel2
            // 
            this.uxEditorSplitContainer.Panel2.Controls.Add(this.uxTokenEditorContainer);
            resources.ApplyResources(this.uxEditorSplitContainer.Panel2, "uxEditorSplitContainer.Panel2");
            this.uxEditorSplitContainer.RightToLeftLayout = false;
            this.uxEditorSplitContainer.SplitterColor = System.Drawing.Color.Transparent;
            // 
            // uxTokenTreeContainer
            // 
            this.uxTokenTreeContainer.Controls.Add(this.uxTokenTree);
            resources.ApplyResources(this.uxTokenTreeContainer, "uxTokenTreeContainer");
            this.uxTokenTreeContainer.Name = "uxTokenTreeContainer";
            this.uxTokenTreeContainer.RightToLeftLayout = false;
            this.uxTokenTreeContainer.TabStop = false;
            // 
            // uxTokenTree
            // 
            resources.ApplyResources(this.uxTokenTree, "uxTokenTree");
            this.uxTokenTree.Name = "uxTokenTree";
            this.uxTokenTree.PostClickFocusTarget = null;
            this.uxTokenTree.RightToLeftLayout = false;
            // 
            // uxTokenEditorContainer
            // 
            this.uxTokenEditorContainer.Controls.Add(this.uxTestControl);
            this.uxTokenEditorContainer.Controls.Add(this.uxTokenEditorHeader);
            this.uxTokenEditorContainer.Controls.Add(this.uxTokenEditor);
            this.uxTokenEditorContainer.Controls.Add(this.uxShowTesting);
            this.uxTokenEditorContainer.Controls.Add(this.uxShowTestingFake);
            resources.ApplyResources(this.uxTokenEditorContainer, "uxTokenEditorContainer");
            this.uxTokenEditorContainer.Name = "uxTokenEditorContainer";
            this.uxTokenEditorContainer.RightToLeftLayout = false;
            this.uxTokenEditorContainer.TabStop = false;
            this.uxTokenEditorContainer.Resize += new System.EventHandler(this.uxTokenEditorContainer_Resize);
            // 
            // uxTokenEditorHeader
            // 
            this.uxTokenEditorHeader.AutoEllipsis = true;
            resources.ApplyResources(this.uxTokenEditorHeader, "uxTokenEditorHeader");
            this.uxTokenEditorHeader.Name = "uxTokenEditorHeader";
            // 
            // uxTokenEditor
            // 
            resources.ApplyResources(this.uxTokenEditor, "uxTokenEditor");
            this.uxTokenEditor.Name = "uxTokenEditor";
            this.uxTokenEditor.ReadOnly = false;
            this.uxTokenEditor.RegularExpressionLicensed = true;
            this.uxTokenEditor.RightToLeftLayout = false;
            this.uxTokenEditor.TokenIsMultivalued = false;
            this.uxTokenEditor.TokenStartedAsMultivalued = null;
            this.uxTokenEditor.TokenUpdated += new System.EventHandler(this.TokenEditor_TokenUpdated);
            // 
            // uxShowTesting
            // 
            resources.ApplyResources(this.uxShowTesting, "uxShowTesting");
            this.uxShowTesting.Cursor = System.Windows.Forms.Cursors.Hand;
            this.uxShowTesting.LookStupidLikeStandardLinkLabel = true;
            this.uxShowTesting.Name = "uxShowTesting";
            this.uxShowTesting.TabStop = true;
            this.uxShowTesting.UseSystemPainting = true;
            this.uxShowTesting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ShowTesting_LinkClicked);
            // 
            // uxShowTestingFake
            // 
            resources.ApplyResources(this.uxShowTestingFake, "uxShowTestingFake");
            this.uxShowTestingFake.Name = "uxShowTestingFake";
            // 
            // uxTextSplitContainer
            // 
            resources.ApplyResources(this.uxTextSplitContainer, "uxTextSplitContainer");
            this.uxTextSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.uxTextSplitContainer.Name = "uxTextSplitContainer";
            // 
            // uxTextSplitContainer.Panel1
            // 
            this.uxTextSplitContainer.Panel1.Controls.Add(this.uxText);
            this.uxTextSplitContainer.Panel1.Controls.Add(this.uxShowAllText);
            resources.ApplyResources(this.uxTextSplitContainer.Panel1, "uxTextSplitContainer.Panel1");
            // 
            // uxTextSplitContainer.Panel2
            // 
            this.uxTextSplitContainer.Panel2.Controls.Add(this.uxEditorSplitContainer);
            resources.ApplyResources(this.uxTextSplitContainer.Panel2, "uxTextSplitContainer.Panel2");
            this.uxTextSplitContainer.RightToLeftLayout = false;
            this.uxTextSplitContainer.SplitterColor = System.Drawing.Color.Transparent;
            // 
            // uxText
            // 
            resources.ApplyResources(this.uxText, "uxText");
            this.uxText.Cursor = System.Windows.Forms.Cursors.IBeam;
            this.uxText.DetectUrls = false;
            this.uxText.HideSelection = false;
            this.uxText.LinkMode = true;
            this.uxText.Name = "uxText";
            this.uxText.SelectedTokensChanged += new System.EventHandler(this.Text_SelectedTokensChanged);
            // 
            // uxShowAllText
            // 
            resources.ApplyResources(this.uxShowAllText, "uxShowAllText");
            this.uxShowAllText.Name = "uxShowAllText";
            this.uxShowAllText.UseVisualStyleBackColor = true;
            this.uxShowAllText.CheckedChanged += new System.EventHandler(this.ShowAllText_CheckedChanged);
            // 
            // treeImageList
            // 
            this.treeImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            resources.ApplyResources(this.treeImageList, "treeImageList");
            this.treeImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // uxOK
            // 
            resources.ApplyResources(this.uxOK, "uxOK");
            this.uxOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.uxOK.Name = "uxOK";
            this.uxOK.UseVisualStyleBackColor = true;
            // 
            // uxCancel
            // 
            resources.ApplyResources(this.uxCancel, "uxCancel");
            this.uxCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.uxCancel.Name = "uxCancel";
            this.uxCancel.UseVisualStyleBackColor = true;
            // 
            // uxHelp
            // 
            resources.ApplyResources(this.uxHelp, "uxHelp");
            this.uxHelp.Name = "uxHelp";
            this.uxHelp.UseVisualStyleBackColor = true;
            this.uxHelp.Click += new System.EventHandler(this.Help_Click);
            // 
            // uxTestControl
            // 
            resources.ApplyResources(this.uxTestControl, "uxTestControl");
            this.uxTestControl.Name = "uxTestControl";
            // 
            // TokenBindingDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.uxCancel;
            this.Controls.Add(this.uxTextSplitContainer);
            this.Controls.Add(this.uxHelp);
            this.Controls.Add(this.uxCancel);
            this.Controls.Add(this.uxOK);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TokenBindingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.uxEditorSplitContainer.Panel1.ResumeLayout(false);
            this.uxEditorSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uxEditorSplitContainer)).EndInit();
            this.uxEditorSplitContainer.ResumeLayout(false);
            this.uxTokenTreeContainer.ResumeLayout(false);
            this.uxTokenEditorContainer.ResumeLayout(false);
            this.uxTokenEditorContainer.PerformLayout();
            this.uxTextSplitContainer.Panel1.ResumeLayout(false);
            this.uxTextSplitContainer.Panel1.PerformLayout();
            this.uxTextSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.uxTextSplitContainer)).EndInit();
            this.uxTextSplitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
