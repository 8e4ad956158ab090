using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obnevio.Connection;
using Obnevio.UI;

namespace Obnevio.Workflow.UI
{
    /// <summary>
    /// Edits where a repository is and how to sign in to it: the server, the repository, and
    /// either the user and password or the Windows account. Every change raises
    /// <see cref="ValueChanged"/>; <see cref="SetConnectionProfile"/> writes the values into a
    /// profile.
    /// </summary>
    public class RepositoryInfoControl : RtlUserControl
    {
        private readonly TableLayoutPanel uxLayout = new TableLayoutPanel();
        private readonly TextBox uxServer = new TextBox();
        private readonly TextBox uxRepository = new TextBox();
        private readonly CheckBox uxWindowsAuthentication = new CheckBox();
        private readonly TextBox uxUser = new TextBox();
        private readonly TextBox uxPassword = new TextBox();
        private bool allowWindowsAuthentication = true;
        private bool readOnly;
        private bool loading;

        public RepositoryInfoControl()
        {
            this.SuspendLayout();
            this.uxLayout.Dock = DockStyle.Top;
            this.uxLayout.AutoSize = true;
            this.uxLayout.ColumnCount = 2;
            this.uxLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            this.uxLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.AddRow("RepositoryInfo_Server", this.uxServer, "uxServer");
            this.AddRow("RepositoryInfo_Repository", this.uxRepository, "uxRepository");
            this.uxWindowsAuthentication.Name = "uxWindowsAuthentication";
            this.uxWindowsAuthentication.Text = DesignerStrings.GetString("RepositoryInfo_WindowsAuthentication");
            this.uxWindowsAuthentication.AutoSize = true;
            this.uxWindowsAuthentication.CheckedChanged += delegate
            {
                this.UpdateEnabled();
                this.OnValueChanged(EventArgs.Empty);
            };
            this.uxLayout.Controls.Add(new Label());
            this.uxLayout.Controls.Add(this.uxWindowsAuthentication);
            this.AddRow("RepositoryInfo_User", this.uxUser, "uxUser");
            this.uxPassword.UseSystemPasswordChar = true;
            this.AddRow("RepositoryInfo_Password", this.uxPassword, "uxPassword");
            this.Controls.Add(this.uxLayout);
            this.Name = "RepositoryInfoControl";
            this.Size = new Size(240, 141);
            this.ResumeLayout(false);
            this.UpdateEnabled();
        }

        /// <summary>
        /// Occurs when the user changed a value.
        /// </summary>
        public event EventHandler ValueChanged;

        /// <summary>
        /// Gets or sets whether signing in with the Windows account is offered.
        /// </summary>
        [DefaultValue(true)]
        public bool AllowWindowsAuthentication
        {
            get { return allowWindowsAuthentication; }
            set
            {
                allowWindowsAuthentication = value;
                if (!value)
                {
                    this.uxWindowsAuthentication.Checked = false;
                }
                this.uxWindowsAuthentication.Visible = value;
            }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;
                this.UpdateEnabled();
            }
        }

        /// <summary>
        /// Gets or sets the control messages are shown over (null: this control's form).
        /// </summary>
        [Browsable(false)]
        [DefaultValue(null)]
        public new Control Container { get; set; }

        public string Server
        {
            get { return this.uxServer.Text.Trim(); }
        }

        public string Repository
        {
            get { return this.uxRepository.Text.Trim(); }
        }

        public string User
        {
            get { return this.uxUser.Text.Trim(); }
        }

        public bool WindowsAuthentication
        {
            get { return this.uxWindowsAuthentication.Checked; }
        }

        /// <summary>
        /// Shows the values of the profile (empty fields for null); no change is raised.
        /// </summary>
        public void LoadFromProfile(ConnectionProfile profile, bool raiseValueChanged)
        {
            this.loading = true;
            try
            {
                this.uxServer.Text = profile != null ? profile.Server ?? string.Empty : string.Empty;
                this.uxRepository.Text = profile != null ? profile.Repository ?? string.Empty : string.Empty;
                this.uxUser.Text = profile != null ? profile.User ?? string.Empty : string.Empty;
                this.uxPassword.Text = profile != null ? profile.Password ?? string.Empty : string.Empty;
                this.uxWindowsAuthentication.Checked = profile != null && profile.WindowsAuthentication && allowWindowsAuthentication;
            }
            finally
            {
                this.loading = false;
            }
            this.UpdateEnabled();
            if (raiseValueChanged)
            {
                this.OnValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes the values shown into the profile (the user and password are cleared when the
        /// Windows account is used).
        /// </summary>
        public virtual void SetConnectionProfile(ConnectionProfile profile)
        {
            if (profile == null)
            {
                throw new ArgumentNullException("profile");
            }
            profile.Server = this.Server;
            profile.Repository = this.Repository;
            profile.WindowsAuthentication = this.WindowsAuthentication;
            profile.User = this.WindowsAuthentication ? string.Empty : this.User;
            profile.Password = this.WindowsAuthentication ? string.Empty : this.uxPassword.Text;
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            if (!this.loading && ValueChanged != null)
            {
                ValueChanged(this, e);
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            this.UpdateEnabled();
        }

        private void AddRow(string labelName, TextBox box, string name)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Anchor = AnchorStyles.Left;
            label.Text = DesignerStrings.GetString(labelName);
            box.Name = name;
            box.Dock = DockStyle.Fill;
            box.TextChanged += delegate { this.OnValueChanged(EventArgs.Empty); };
            this.uxLayout.Controls.Add(label);
            this.uxLayout.Controls.Add(box);
        }

        private void UpdateEnabled()
        {
            bool editable = !readOnly;
            this.uxServer.ReadOnly = !editable;
            this.uxRepository.ReadOnly = !editable;
            this.uxWindowsAuthentication.Enabled = editable && this.Enabled;
            bool signIn = !this.uxWindowsAuthentication.Checked;
            this.uxUser.ReadOnly = !editable || !signIn;
            this.uxPassword.ReadOnly = !editable || !signIn;
        }
    }

    /// <summary>
    /// The repository sign-in values of a dialog that must be complete before it closes:
    /// <see cref="ValidateInfo"/> checks them and tells the user what is missing.
    /// </summary>
    public class RepositoryInfo : RepositoryInfoControl
    {
        public RepositoryInfo()
        {
            this.Name = "RepositoryInfo";
            this.ValueChanged += delegate
            {
                this.HasBeenValidated = false;
                this.HasNecessaryInfo = this.ComputeHasNecessaryInfo();
            };
        }

        /// <summary>
        /// Gets or sets whether the values passed <see cref="ValidateInfo"/> since they last
        /// changed.
        /// </summary>
        [DefaultValue(false)]
        public bool HasBeenValidated { get; set; }

        /// <summary>
        /// Gets or sets whether every value needed to sign in is given.
        /// </summary>
        [DefaultValue(false)]
        public bool HasNecessaryInfo { get; set; }

        /// <summary>
        /// Gets or sets whether values are being loaded (no validation meanwhile).
        /// </summary>
        [DefaultValue(false)]
        public bool Loading { get; set; }

        /// <summary>
        /// Gets or sets whether Enter in a field validates the values.
        /// </summary>
        [DefaultValue(false)]
        public bool ValidateOnPressingEnter { get; set; }

        /// <summary>
        /// Checks that the server, the repository and (without the Windows account) the user
        /// are given; tells the user what is missing when not.
        /// </summary>
        public void ValidateInfo()
        {
            if (this.Loading)
            {
                return;
            }
            this.HasNecessaryInfo = this.ComputeHasNecessaryInfo();
            this.HasBeenValidated = this.HasNecessaryInfo;
            if (!this.HasNecessaryInfo)
            {
                IWin32Window owner = (IWin32Window)this.Container ?? this.FindForm();
                MessageBox.Show(owner, DesignerStrings.GetString("RepositoryInfo_Missing"), DesignerStrings.GetString("RepositoryInfo_MissingTitle"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Enter && this.ValidateOnPressingEnter)
            {
                this.ValidateInfo();
            }
            return base.ProcessDialogKey(keyData);
        }

        private bool ComputeHasNecessaryInfo()
        {
            return this.Server.Length > 0 && this.Repository.Length > 0 && (this.WindowsAuthentication || this.User.Length > 0);
        }
    }
}
