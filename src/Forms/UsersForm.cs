/*
 * Manages the user accounts: lists every user, adds one (a unique user name, a password and the
 * role Admin or Cashier, saved through AuthService.Register), and for the user selected in the grid
 * changes the role, resets the password, or disables and enables the account through UserService.
 * Only an Admin may use it: for anyone else it says so and closes on load. An admin cannot disable
 * their own account or take away their own Admin role.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DalriZo.Models;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    public class UsersForm : Form
    {
        /// <summary>
        /// The roles a user can have; every role check in the program compares with "Admin".
        /// </summary>
        private static readonly string[] Roles = { "Admin", "Cashier" };

        private IContainer components;

        /// <summary>The signed-in user, who must be an Admin.</summary>
        private readonly User _currentUser;

        /// <summary>The users shown in the grid, looked up by the selected row's Id.</summary>
        private List<User> _users = new();

        private DataGridView dgvUsers;
        private TextBox txtUsername;
        private TextBox txtPassword;
        private ComboBox cmbRole;
        private Button btnAdd;
        private ComboBox cmbSelectedRole;
        private Button btnChangeRole;
        private TextBox txtNewPassword;
        private Button btnResetPassword;
        private Button btnToggleActive;

        /// <summary>
        /// Builds the form for the signed-in user and lists the users.
        /// </summary>
        public UsersForm(User currentUser)
        {
            // The grid and combo boxes exist only after this runs, and LoadUsers below fills them,
            // so the order must stay; the role check in the Load handler runs later, when the form
            // is shown.
            InitializeComponent();
            _currentUser = currentUser;

            LoadUsers();
        }

        /// <summary>
        /// Refuses anyone but an Admin; closing here, once the form exists, ends ShowDialog cleanly.
        /// </summary>
        private void UsersForm_Load(object sender, EventArgs e)
        {
            if (_currentUser.Role != "Admin")
            {
                CustomMessageBox.ShowBox(
                    "Access Denied",
                    "Only an administrator can manage users.",
                    CustomMessageType.Error);

                Close();
            }
        }

        private void LoadUsers()
        {
            // Replaces the whole list, so SelectedUser only finds users from the latest load; the
            // grid and this list must always be refreshed together.
            _users = UserService.GetAllUsers();

            // The anonymous type's property names become the grid's column names, which is why
            // SelectedUser can read the cell named "Id"; a never-set CreatedAt shows as an empty
            // cell instead of the default date.
            dgvUsers.DataSource = _users
                .Select(u => new
                {
                    u.Id,
                    u.Username,
                    u.Role,
                    Status = u.IsActive ? "Active" : "Disabled",
                    Created = u.CreatedAt == default ? "" : u.CreatedAt.ToString("yyyy-MM-dd HH:mm")
                })
                .ToList();

            // Rebinding can change the current row, so the role box and the toggle label are
            // brought back in line with whichever user is now current.
            UpdateSelection();
        }

        /// <summary>The user of the selected grid row, or null when no row is selected.</summary>
        private User? SelectedUser()
        {
            if (dgvUsers.CurrentRow == null)
                return null;

            // The cell holds the int Id from the projection; the full User, including IsActive, is
            // then taken from _users rather than from the row's display values.
            int id = (int)dgvUsers.CurrentRow.Cells["Id"].Value;
            // Returns null if the Id is no longer in the list.
            return _users.FirstOrDefault(u => u.Id == id);
        }

        /// <summary>
        /// Shows the selected user's role and labels the toggle button Disable or Enable.
        /// </summary>
        private void UpdateSelection()
        {
            var user = SelectedUser();

            // With no selection this sets null and clears the box, which btnChangeRole_Click then
            // refuses as no role chosen.
            cmbSelectedRole.SelectedItem = user?.Role;
            // Only a disabled user shows Enable; an active user and no selection (null, which is
            // not equal to false) both show Disable.
            btnToggleActive.Text = user?.IsActive == false ? "Enable" : "Disable";
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            string username = txtUsername.Text.Trim();
            // The password is kept exactly as typed, spaces included; only an all-blank one is
            // refused.
            string password = txtPassword.Text;

            if (username == "" || password.Trim() == "")
            {
                CustomMessageBox.ShowBox(
                    "User Details Required",
                    "Please enter a user name and a password.",
                    CustomMessageType.Warning);
                return;
            }

            try
            {
                // cmbRole is a drop-down list preset to Cashier, so the role is always one of
                // Roles; any exception from Register is shown by the catch, and the typed values
                // stay for a correction.
                AuthService.Register(new User { Username = username, Role = (string)cmbRole.SelectedItem }, password);

                // Clearing and reloading happen only after Register returns, so a refused add
                // leaves the inputs in place.
                txtUsername.Clear();
                txtPassword.Clear();
                LoadUsers();

                CustomMessageBox.ShowBox(
                    "User Added",
                    $"The user \"{username}\" has been added.",
                    CustomMessageType.Success);
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox("Unable to Add User", ex.Message, CustomMessageType.Error);
            }
        }

        private void btnChangeRole_Click(object sender, EventArgs e)
        {
            var user = SelectedUser();
            string role = (string)cmbSelectedRole.SelectedItem;

            if (user == null || role == null)
            {
                CustomMessageBox.ShowBox("No User Selected", "Please select a user and a role.", CustomMessageType.Warning);
                return;
            }

            // Only a change to the signed-in user is limited, and only away from Admin; another
            // admin can still be demoted, and setting yourself to Admin again passes.
            if (user.Id == _currentUser.Id && role != "Admin")
            {
                CustomMessageBox.ShowBox(
                    "Not Allowed",
                    "You cannot remove your own Admin role.",
                    CustomMessageType.Warning);
                return;
            }

            UserService.SetRole(user.Id, role);
            // Reloading refreshes both the Role column and the User objects that SelectedUser
            // returns.
            LoadUsers();
        }

        private void btnResetPassword_Click(object sender, EventArgs e)
        {
            var user = SelectedUser();
            string password = txtNewPassword.Text;

            if (user == null || password.Trim() == "")
            {
                CustomMessageBox.ShowBox(
                    "Password Required",
                    "Please select a user and enter the new password.",
                    CustomMessageType.Warning);
                return;
            }

            // The grid shows nothing about passwords, so no reload follows a reset.
            UserService.ResetPassword(user.Id, password);
            txtNewPassword.Clear();

            CustomMessageBox.ShowBox(
                "Password Reset",
                $"The password of \"{user.Username}\" has been reset.",
                CustomMessageType.Success);
        }

        private void btnToggleActive_Click(object sender, EventArgs e)
        {
            var user = SelectedUser();

            if (user == null)
            {
                CustomMessageBox.ShowBox("No User Selected", "Please select a user.", CustomMessageType.Warning);
                return;
            }

            // Only disabling yourself is blocked; for any other user the button flips the state
            // either way.
            if (user.Id == _currentUser.Id && user.IsActive)
            {
                CustomMessageBox.ShowBox(
                    "Not Allowed",
                    "You cannot disable your own account.",
                    CustomMessageType.Warning);
                return;
            }

            // The reload re-runs UpdateSelection, so the button label switches between Disable and
            // Enable to match the new state.
            UserService.SetActive(user.Id, !user.IsActive);
            LoadUsers();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates a flat coloured button wired to the given handler.
        /// </summary>
        private Button CreateButton(string name, string text, Point location, Color backColor, EventHandler click)
        {
            // Every button gets the same 130 by 30 size and white text; only the colour and the
            // position differ.
            var button = new Button
            {
                BackColor = backColor,
                FlatStyle = FlatStyle.Flat,
                ForeColor = Color.White,
                Location = location,
                Name = name,
                Size = new Size(130, 30),
                Text = text,
                UseVisualStyleBackColor = false
            };
            button.Click += click;
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// Adds a caption and the control under it.
        /// </summary>
        private T AddField<T>(T control, string name, string caption, Point location) where T : Control
        {
            // The caption sits at the given point and the control 20 pixels below it, so (580, 50)
            // puts the box at (580, 70).
            Controls.Add(new Label { AutoSize = true, Location = location, Text = caption });
            control.Location = new Point(location.X, location.Y + 20);
            control.Name = name;
            control.Size = new Size(200, 23);
            Controls.Add(control);
            return control;
        }

        /// <summary>
        /// BeginInit and EndInit bracket the grid's setup, and the Load handler is wired here so
        /// the Admin check runs each time the form is shown.
        /// </summary>
        private void InitializeComponent()
        {
            dgvUsers = new DataGridView();
            ((ISupportInitialize)dgvUsers).BeginInit();
            SuspendLayout();

            // dgvUsers
            dgvUsers.AllowUserToAddRows = false;
            dgvUsers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvUsers.Location = new Point(20, 20);
            dgvUsers.MultiSelect = false;
            dgvUsers.Name = "dgvUsers";
            dgvUsers.ReadOnly = true;
            dgvUsers.Size = new Size(540, 300);
            dgvUsers.SelectionChanged += (s, e) => UpdateSelection();
            DataGridViewTheme.Apply(dgvUsers);
            Controls.Add(dgvUsers);

            // New user
            Controls.Add(new Label
            {
                AutoSize = true,
                Font = new Font("Segoe UI", 10F, FontStyle.Bold),
                Location = new Point(580, 20),
                Text = "New User"
            });
            txtUsername = AddField(new TextBox(), "txtUsername", "User Name", new Point(580, 50));
            txtPassword = AddField(new TextBox { UseSystemPasswordChar = true }, "txtPassword", "Password", new Point(580, 100));
            cmbRole = AddField(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, "cmbRole", "Role", new Point(580, 150));
            cmbRole.Items.AddRange(Roles);
            cmbRole.SelectedItem = "Cashier";
            btnAdd = CreateButton("btnAdd", "Add User", new Point(580, 210), Color.ForestGreen, btnAdd_Click);

            // Selected user
            Controls.Add(new Label
            {
                AutoSize = true,
                Font = new Font("Segoe UI", 10F, FontStyle.Bold),
                Location = new Point(20, 335),
                Text = "Selected User"
            });
            cmbSelectedRole = AddField(new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList }, "cmbSelectedRole", "Role", new Point(20, 360));
            cmbSelectedRole.Items.AddRange(Roles);
            btnChangeRole = CreateButton("btnChangeRole", "Change Role", new Point(20, 410), UiTheme.Primary, btnChangeRole_Click);
            txtNewPassword = AddField(new TextBox { UseSystemPasswordChar = true }, "txtNewPassword", "New Password", new Point(240, 360));
            btnResetPassword = CreateButton("btnResetPassword", "Reset Password", new Point(240, 410), UiTheme.PrimaryDark, btnResetPassword_Click);
            btnToggleActive = CreateButton("btnToggleActive", "Disable", new Point(460, 380), Color.Firebrick, btnToggleActive_Click);

            // UsersForm
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(800, 460);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "UsersForm";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Users";
            Load += UsersForm_Load;
            ((ISupportInitialize)dgvUsers).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
