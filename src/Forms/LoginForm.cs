/*
 * Signs a user in through AuthService. A good user name and password put the whole user in
 * LoggedInUser and close the form; closing it without signing in leaves LoggedInUser null, which
 * ends the program.
 */
using DalriZo.Common;
using DalriZo.Models;
using DalriZo.Services;

namespace DalriZo.Forms
{
    public class LoginForm : Form
    {
        private TextBox txtUsername;
        private TextBox txtPassword;
        private Button btnLogin;

        /// <summary>The signed-in user; null until a sign-in succeeds.</summary>
        public User? LoggedInUser { get; private set; }

        public LoginForm()
        {
            InitializeComponent();
        }

        private void btnLogin_Click(object? sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtUsername.Text) || txtPassword.Text.Length == 0)
            {
                CustomMessageBox.ShowBox("Sign In", "Please enter your user name and password.", CustomMessageType.Warning);
                return;
            }

            var user = AuthService.Login(txtUsername.Text, txtPassword.Text);

            if (user == null)
            {
                CustomMessageBox.ShowBox("Sign In Failed", "The user name or password is incorrect, or the account is disabled.", CustomMessageType.Error);
                txtPassword.Clear();
                txtPassword.Focus();
                return;
            }

            LoggedInUser = user;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, ApplicationInfo.ProductName + " - Sign In", 460, 230);
            StartPosition = FormStartPosition.CenterScreen;

            txtUsername = new TextBox();
            txtPassword = new TextBox { UseSystemPasswordChar = true };
            int top = DialogLayout.Field(this, 76, "User Name", txtUsername);
            top = DialogLayout.Field(this, top, "Password", txtPassword);

            btnLogin = DialogLayout.Button(this, "Sign In", 310, top + 8, true, btnLogin_Click);
            DialogLayout.Header(this, "Sign in to " + ApplicationInfo.ProductName);
            AcceptButton = btnLogin;
            ResumeLayout(false);
        }
    }
}
