/*
 * Edits the shop details that the receipts read through SettingsService: ShopName, ShopPhone,
 * ReceiptFooter and ShopLogo (the path of an image file, picked with "Browse"). The fields open
 * with the stored values. The shop name is required; phone, footer and logo may stay blank, as the
 * receipts then leave them out. A logo path must point at an existing file.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DalriZo.Services;

namespace DalriZo.Forms
{
    public class ShopSettingsForm : Form
    {
        /// <summary>
        /// It stays null unless something adds components, and Dispose checks for that.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;

        private TextBox txtShopName = null!;
        private TextBox txtShopPhone = null!;
        private TextBox txtReceiptFooter = null!;
        private TextBox txtShopLogo = null!;
        private Button btnBrowse = null!;
        private Button btnSave = null!;
        private Button btnCancel = null!;

        /// <summary>
        /// Builds the form and fills it with the stored settings.
        /// </summary>
        public ShopSettingsForm()
        {
            // Controls must exist before the stored values are put into them.
            InitializeComponent();

            // The stored values are shown as they are, and trimming happens only on save.
            txtShopName.Text = SettingsService.Get("ShopName");
            txtShopPhone.Text = SettingsService.Get("ShopPhone");
            txtReceiptFooter.Text = SettingsService.Get("ReceiptFooter");
            txtShopLogo.Text = SettingsService.Get("ShopLogo");

            // Enter saves and Escape cancels.
            AcceptButton = btnSave;
            CancelButton = btnCancel;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            // The using declaration disposes the dialog when the method returns.
            using var dialog = new OpenFileDialog
            {
                Title = "Choose the shop logo",
                Filter = "Images|*.png;*.jpg;*.jpeg;*.bmp;*.gif"
            };

            // Cancelling the dialog leaves the current path in the box.
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                txtShopLogo.Text = dialog.FileName;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Both values are trimmed before checking, so a name made only of spaces counts as
            // blank.
            string shopName = txtShopName.Text.Trim();
            string logoPath = txtShopLogo.Text.Trim();

            if (shopName == "")
            {
                CustomMessageBox.ShowBox(
                    "Shop Name Required",
                    "Please enter the shop name printed on receipts.",
                    CustomMessageType.Warning);
                txtShopName.Focus();
                return;
            }

            // The file is checked only at save time; a blank path skips the check and saves no
            // logo.
            if (logoPath != "" && !File.Exists(logoPath))
            {
                CustomMessageBox.ShowBox(
                    "Logo Not Found",
                    "The logo file does not exist. Choose an image file or leave the logo blank.",
                    CustomMessageType.Warning);
                return;
            }

            // The four keys are written one after another; if a Set throws, the keys after it are
            // not written and the form stays open showing the error.
            try
            {
                SettingsService.Set("ShopName", shopName);
                SettingsService.Set("ShopPhone", txtShopPhone.Text.Trim());
                SettingsService.Set("ReceiptFooter", txtReceiptFooter.Text.Trim());
                SettingsService.Set("ShopLogo", logoPath);

                CustomMessageBox.ShowBox(
                    "Settings Saved",
                    "The shop settings have been saved.",
                    CustomMessageType.Success);

                // OK tells the caller that the settings changed.
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox(
                    "Unable to Save Settings",
                    ex.Message,
                    CustomMessageType.Error);
            }
        }

        /// <summary>
        /// The form's CancelButton is this button, so Escape also lands here.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Disposes the components container, when there is one, before the form's own disposal.
        /// </summary>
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
        private TextBox AddField(string name, string caption, int top, int width)
        {
            // The caption sits at top and its box 20 pixels lower; the fields are placed 50 apart,
            // so Shop Name's box is at 75 and Shop Phone's caption is at 105.
            Controls.Add(new Label
            {
                AutoSize = true,
                Location = new Point(20, top),
                Text = caption
            });

            // Name identifies the box within the form's Controls.
            var box = new TextBox
            {
                Location = new Point(20, top + 20),
                Name = name,
                Size = new Size(width, 23)
            };
            Controls.Add(box);
            // The box is returned so InitializeComponent can keep it in its field.
            return box;
        }

        private void InitializeComponent()
        {
            SuspendLayout();

            Controls.Add(new Label
            {
                Font = new Font("Segoe UI", 12F, FontStyle.Bold),
                Location = new Point(20, 15),
                Size = new Size(400, 30),
                Text = "Shop Settings",
                TextAlign = ContentAlignment.MiddleLeft
            });

            txtShopName = AddField("txtShopName", "Shop Name", 55, 400);
            txtShopPhone = AddField("txtShopPhone", "Shop Phone", 105, 400);
            txtReceiptFooter = AddField("txtReceiptFooter", "Receipt Footer", 155, 400);
            txtShopLogo = AddField("txtShopLogo", "Shop Logo (image file)", 205, 300);

            btnBrowse = new Button
            {
                Location = new Point(330, 224),
                Name = "btnBrowse",
                Size = new Size(90, 25),
                Text = "Browse..."
            };
            btnBrowse.Click += btnBrowse_Click;

            btnSave = new Button
            {
                BackColor = Color.ForestGreen,
                FlatStyle = FlatStyle.Flat,
                ForeColor = Color.White,
                Location = new Point(230, 270),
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
                Location = new Point(330, 270),
                Name = "btnCancel",
                Size = new Size(90, 34),
                Text = "Cancel",
                UseVisualStyleBackColor = false
            };
            btnCancel.Click += btnCancel_Click;

            Controls.Add(btnBrowse);
            Controls.Add(btnSave);
            Controls.Add(btnCancel);

            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(440, 320);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ShopSettingsForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Shop Settings";

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
