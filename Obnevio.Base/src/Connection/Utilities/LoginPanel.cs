namespace Obnevio.Connection.Utilities
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Asks for the login to a repository: user and password, or the Windows account. Closing
    /// is raised when the user presses OK or Cancel (Result tells which); ShowError when the
    /// user asks to see the error of the last attempt.
    /// </summary>
    public class LoginPanel : UserControl
    {
        private readonly Label uxRepository = new Label();
        private readonly TextBox uxUser = new TextBox();
        private readonly TextBox uxPassword = new TextBox();
        private readonly CheckBox uxWindowsAuthentication = new CheckBox();
        private readonly LinkLabel uxError = new LinkLabel();
        private Exception error;

        public LoginPanel()
        {
            Button ok = new Button { Text = "OK" };
            Button cancel = new Button { Text = "Cancel" };
            this.uxPassword.UseSystemPasswordChar = true;
            this.uxWindowsAuthentication.Text = "Use Windows authentication";
            this.uxWindowsAuthentication.AutoSize = true;
            this.uxWindowsAuthentication.CheckedChanged += (sender, e) =>
                this.uxUser.Enabled = this.uxPassword.Enabled = !this.uxWindowsAuthentication.Checked;
            this.uxError.Text = "The login failed. Show the error.";
            this.uxError.Visible = false;
            this.uxError.AutoSize = true;
            this.uxError.LinkClicked += (sender, e) => this.OnShowError(EventArgs.Empty);
            ok.Click += (sender, e) => this.Close(DialogResult.OK);
            cancel.Click += (sender, e) => this.Close(DialogResult.Cancel);

            this.uxRepository.SetBounds(8, 8, 264, 20);
            Label user = new Label { Text = "User name:", Bounds = new Rectangle(8, 36, 80, 20) };
            this.uxUser.SetBounds(92, 34, 180, 20);
            Label password = new Label { Text = "Password:", Bounds = new Rectangle(8, 62, 80, 20) };
            this.uxPassword.SetBounds(92, 60, 180, 20);
            this.uxWindowsAuthentication.Location = new Point(8, 88);
            this.uxError.Location = new Point(8, 112);
            cancel.SetBounds(197, 134, 75, 23);
            ok.SetBounds(116, 134, 75, 23);
            this.Controls.AddRange(new Control[] { this.uxRepository, user, this.uxUser, password, this.uxPassword, this.uxWindowsAuthentication, this.uxError, ok, cancel });
            this.Size = new Size(280, 165);
            this.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Raised when the user presses OK or Cancel.
        /// </summary>
        public event EventHandler Closing;

        /// <summary>
        /// Raised when the user asks to see the error.
        /// </summary>
        public event EventHandler ShowError;

        public string Repository
        {
            get { return this.uxRepository.Text; }
            set { this.uxRepository.Text = value; }
        }

        public string User
        {
            get { return this.uxUser.Text; }
            set { this.uxUser.Text = value; }
        }

        public string Password
        {
            get { return this.uxPassword.Text; }
            set { this.uxPassword.Text = value; }
        }

        public bool UseWindowsAuthentication
        {
            get { return this.uxWindowsAuthentication.Checked; }
            set { this.uxWindowsAuthentication.Checked = value; }
        }

        /// <summary>
        /// The error of the last attempt, offered to the user; null hides it.
        /// </summary>
        public Exception Error
        {
            get
            {
                return this.error;
            }
            set
            {
                this.error = value;
                this.uxError.Visible = value != null;
            }
        }

        public DialogResult Result { get; set; }

        /// <summary>
        /// What the owner of the panel keeps with the login it asks for.
        /// </summary>
        public object UserState { get; set; }

        public void SetDefaultFocus()
        {
            (this.uxUser.Enabled && this.uxUser.Text.Length == 0 ? this.uxUser : this.uxPassword).Select();
        }

        protected virtual void OnShowError(EventArgs e)
        {
            if (this.ShowError != null)
            {
                this.ShowError(this, e);
            }
        }

        private void Close(DialogResult result)
        {
            this.Result = result;
            if (this.Closing != null)
            {
                this.Closing(this, EventArgs.Empty);
            }
        }
    }
}
