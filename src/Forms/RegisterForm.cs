/*
 * Registers the first user, whom Program asks for while the Users table is empty: user name,
 * password typed twice, and the business name, phone and location of the profile. The user gets
 * the role "Admin", which every role check compares with, and the form closes itself once saved.
 */
using DalriZo.Common;
using DalriZo.Models;
using DalriZo.Services;

namespace DalriZo.Forms
{
    public class RegisterForm : Form
    {
        private TextBox txtUsername;
        private TextBox txtPassword;
        private TextBox txtConfirmPassword;
        private TextBox txtBusinessName;
        private TextBox txtPhone;
        private TextBox txtLocation;
        private Button btnRegister;

        public RegisterForm()
        {
            InitializeComponent();
        }

        private void btnRegister_Click(object? sender, EventArgs e)
        {
            // Boxes are checked in screen order, and the first one that is empty or
            // whitespace-only gets the focus.
            if (new[] { txtUsername, txtPassword, txtConfirmPassword, txtBusinessName, txtPhone, txtLocation }
                .FirstOrDefault(box => string.IsNullOrWhiteSpace(box.Text)) is TextBox empty)
            {
                CustomMessageBox.ShowBox("Details Required", "Please fill in every field.", CustomMessageType.Warning);
                empty.Focus();
                return;
            }

            // Both passwords are compared exactly as typed, without trimming, unlike the other
            // fields.
            if (txtPassword.Text != txtConfirmPassword.Text)
            {
                CustomMessageBox.ShowBox("Passwords Differ", "The two passwords do not match.", CustomMessageType.Warning);
                txtConfirmPassword.Focus();
                return;
            }

            try
            {
                // The password travels as a separate argument and is passed untrimmed; the User
                // object carries only the trimmed profile values.
                AuthService.Register(new User
                {
                    Username = txtUsername.Text.Trim(),
                    Role = "Admin",
                    BusinessName = txtBusinessName.Text.Trim(),
                    PhoneNumber = txtPhone.Text.Trim(),
                    BusinessLocation = txtLocation.Text.Trim(),
                    BusinessProfileCompleted = true
                }, txtPassword.Text);
            }
            catch (Exception ex)
            {
                // The form stays open after a failed registration, so the user can correct the
                // details and try again.
                CustomMessageBox.ShowBox("Registration Failed", ex.Message, CustomMessageType.Error);
                return;
            }

            CustomMessageBox.ShowBox("Registration Complete", "The administrator account has been created. Please sign in.", CustomMessageType.Success);
            // OK tells the caller of ShowDialog that the account was created; closing the window
            // any other way gives Cancel.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Each Field call returns the next free top position, so the six fields stack in this
        /// order with the Register button just below the last one.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, ApplicationInfo.ProductName + " - Register", 460, 370);
            StartPosition = FormStartPosition.CenterScreen;

            txtUsername = new TextBox();
            txtPassword = new TextBox { UseSystemPasswordChar = true };
            txtConfirmPassword = new TextBox { UseSystemPasswordChar = true };
            txtBusinessName = new TextBox();
            txtPhone = new TextBox();
            txtLocation = new TextBox();
            int top = DialogLayout.Field(this, 76, "User Name", txtUsername);
            top = DialogLayout.Field(this, top, "Password", txtPassword);
            top = DialogLayout.Field(this, top, "Confirm Password", txtConfirmPassword);
            top = DialogLayout.Field(this, top, "Business Name", txtBusinessName);
            top = DialogLayout.Field(this, top, "Phone Number", txtPhone);
            top = DialogLayout.Field(this, top, "Business Location", txtLocation);

            btnRegister = DialogLayout.Button(this, "Register", 310, top + 8, true, btnRegister_Click);
            DialogLayout.Header(this, "Create the administrator account");
            AcceptButton = btnRegister;
            ResumeLayout(false);
        }
    }
}
