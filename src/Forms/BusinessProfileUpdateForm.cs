/*
 * Asks for the business name, phone number and location of a user whose business profile is
 * incomplete. The fields open with the user's current values. Save refuses a blank field, writes
 * the trimmed values onto the User object it was given and closes with OK; it saves nothing
 * itself, since ManagementForm then stores the values through UserService.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalriZo.Models;

namespace DalriZo.Forms
{
    public class BusinessProfileUpdateForm : Form
    {
        private System.ComponentModel.IContainer? components = null;

        /// <summary>
        /// The caller's own user object, which receives the entered values on Save.
        /// </summary>
        private readonly User _user;

        private TextBox txtBusinessName = null!;
        private TextBox txtPhoneNumber = null!;
        private TextBox txtBusinessLocation = null!;
        private Button btnSave = null!;
        private Button btnCancel = null!;

        /// <summary>
        /// Builds the form and pre-fills it from the user's business profile.
        /// </summary>
        public BusinessProfileUpdateForm(User user)
        {
            InitializeComponent();
            _user = user;

            txtBusinessName.Text = user.BusinessName;
            txtPhoneNumber.Text = user.PhoneNumber;
            txtBusinessLocation.Text = user.BusinessLocation;

            AcceptButton = btnSave;
            CancelButton = btnCancel;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            string businessName = txtBusinessName.Text.Trim();
            string phoneNumber = txtPhoneNumber.Text.Trim();
            string businessLocation = txtBusinessLocation.Text.Trim();

            if (businessName == "" || phoneNumber == "" || businessLocation == "")
            {
                CustomMessageBox.ShowBox(
                    "Business Information Required",
                    "Please enter the business name, phone number and location.",
                    CustomMessageType.Warning);
                return;
            }

            _user.BusinessName = businessName;
            _user.PhoneNumber = phoneNumber;
            _user.BusinessLocation = businessLocation;

            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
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
        /// Adds a caption at the given height and the text box under it.
        /// </summary>
        private TextBox AddField(string name, string caption, int top)
        {
            Controls.Add(new Label
            {
                AutoSize = true,
                Location = new Point(20, top),
                Text = caption
            });

            var box = new TextBox
            {
                Location = new Point(20, top + 20),
                Name = name,
                Size = new Size(360, 23)
            };
            Controls.Add(box);
            return box;
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            Controls.Add(new Label
            {
                Font = new Font("Segoe UI", 12F, FontStyle.Bold),
                Location = new Point(20, 15),
                Size = new Size(360, 30),
                Text = "Business Profile",
                TextAlign = ContentAlignment.MiddleLeft
            });

            txtBusinessName = AddField("txtBusinessName", "Business Name", 55);
            txtPhoneNumber = AddField("txtPhoneNumber", "Phone Number", 105);
            txtBusinessLocation = AddField("txtBusinessLocation", "Business Location", 155);

            btnSave = new Button
            {
                BackColor = Color.ForestGreen,
                FlatStyle = FlatStyle.Flat,
                ForeColor = Color.White,
                Location = new Point(190, 220),
                Name = "btnSave",
                Size = new Size(90, 34),
                Text = "Save",
                UseVisualStyleBackColor = false
            };
            btnSave.Click += btnSave_Click;

            btnCancel = new Button
            {
                BackColor = Color.Firebrick,
                FlatStyle = FlatStyle.Flat,
                ForeColor = Color.White,
                Location = new Point(290, 220),
                Name = "btnCancel",
                Size = new Size(90, 34),
                Text = "Cancel",
                UseVisualStyleBackColor = false
            };
            btnCancel.Click += btnCancel_Click;

            Controls.Add(btnSave);
            Controls.Add(btnCancel);

            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(400, 270);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BusinessProfileUpdateForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Business Profile";

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
