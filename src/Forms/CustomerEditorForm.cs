/*
 * Modal dialog that collects a customer's name and phone, checks that neither is blank, and saves
 * through CustomerService. A customer whose Id is 0 is added, and any other customer is updated.
 * The parameterless constructor starts a blank customer, while the other pre-fills the fields from
 * an existing customer and retitles the dialog. On success it sets DialogResult to OK and closes,
 * which is what the caller checks before reloading its list.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalriZo.Models;
using DalriZo.Services;

namespace DalriZo.Forms
{
    public class CustomerEditorForm : Form
    {
        private System.ComponentModel.IContainer? components = null;

        /// <summary>
        /// In edit mode this is the caller's own object, so the new values copied onto it are
        /// visible wherever that object is held.
        /// </summary>
        public Customer Customer { get; private set; }

        private Label lblTitle = null!;
        private Label lblName = null!;
        private Label lblPhone = null!;

        private TextBox txtName = null!;
        private TextBox txtPhone = null!;

        private Button btnSave = null!;
        private Button btnCancel = null!;

        public CustomerEditorForm()
        {
            InitializeComponent();
            Customer = new Customer();

            // Enter triggers Save and Esc triggers Cancel.
            AcceptButton = btnSave;
            CancelButton = btnCancel;
        }

        public CustomerEditorForm(Customer customer)
        {
            InitializeComponent();
            Customer = customer;

            lblTitle.Text = "Edit Customer";
            txtName.Text = customer.Name;
            txtPhone.Text = customer.Phone;

            AcceptButton = btnSave;
            CancelButton = btnCancel;
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                // Values are trimmed before they are checked and saved, so "  Ann " is stored as
                // "Ann" and an entry of only spaces counts as empty.
                string name = txtName.Text.Trim();
                string phone = txtPhone.Text.Trim();

                if (string.IsNullOrWhiteSpace(name))
                {
                    CustomMessageBox.ShowBox("Customer Name Required",
                        "Please enter the customer's name.",
                        CustomMessageType.Warning);
                    txtName.Focus();
                    return;
                }

                if (string.IsNullOrWhiteSpace(phone))
                {
                    CustomMessageBox.ShowBox("Phone Number Required",
                        "Please enter the customer's phone number.",
                        CustomMessageType.Warning);
                    txtPhone.Focus();
                    return;
                }

                // Id 0 marks a customer not yet saved, and only the update path copies the trimmed
                // values back onto Customer.
                if (Customer.Id == 0)
                {
                    CustomerService.AddCustomer(name, phone);

                    CustomMessageBox.ShowBox("Customer Added",
                        "The customer has been added successfully.",
                        CustomMessageType.Success);
                }
                else
                {
                    CustomerService.UpdateCustomer(Customer.Id, name, phone);

                    Customer.Name = name;
                    Customer.Phone = phone;

                    CustomMessageBox.ShowBox("Customer Updated",
                        "The customer details have been updated successfully.",
                        CustomMessageType.Success);
                }

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                // A failure leaves DialogResult unset and the dialog open, so the user can correct
                // the input and retry, or cancel.
                CustomMessageBox.ShowBox(
                    "Unable to Save Customer",
                    ex.Message,
                    CustomMessageType.Error
                );
            }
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
        /// Builds the fixed 400x240 layout and wires both Click handlers; the constructors depend
        /// on these controls existing before they set any text.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblName = new Label();
            lblPhone = new Label();

            txtName = new TextBox();
            txtPhone = new TextBox();

            btnSave = new Button();
            btnCancel = new Button();

            SuspendLayout();

            // Title
            lblTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold, GraphicsUnit.Point);
            lblTitle.Location = new Point(20, 15);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(360, 30);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "Customer Details";
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;

            // Name
            lblName.AutoSize = true;
            lblName.Location = new Point(20, 60);
            lblName.Name = "lblName";
            lblName.Size = new Size(98, 15);
            lblName.TabIndex = 1;
            lblName.Text = "Customer Name";

            txtName.Location = new Point(20, 80);
            txtName.Name = "txtName";
            txtName.Size = new Size(360, 23);
            txtName.TabIndex = 2;

            // Phone
            lblPhone.AutoSize = true;
            lblPhone.Location = new Point(20, 120);
            lblPhone.Name = "lblPhone";
            lblPhone.Size = new Size(87, 15);
            lblPhone.TabIndex = 3;
            lblPhone.Text = "Phone Number";

            txtPhone.Location = new Point(20, 140);
            txtPhone.Name = "txtPhone";
            txtPhone.Size = new Size(360, 23);
            txtPhone.TabIndex = 4;

            // Buttons
            btnSave.BackColor = Color.ForestGreen;
            btnSave.FlatStyle = FlatStyle.Flat;
            btnSave.ForeColor = Color.White;
            btnSave.Location = new Point(190, 185);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(90, 34);
            btnSave.TabIndex = 5;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += btnSave_Click;

            btnCancel.BackColor = Color.Firebrick;
            btnCancel.FlatStyle = FlatStyle.Flat;
            btnCancel.ForeColor = Color.White;
            btnCancel.Location = new Point(290, 185);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(90, 34);
            btnCancel.TabIndex = 6;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = false;
            btnCancel.Click += btnCancel_Click;

            // Form
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(400, 240);

            Controls.Add(lblTitle);
            Controls.Add(lblName);
            Controls.Add(txtName);
            Controls.Add(lblPhone);
            Controls.Add(txtPhone);
            Controls.Add(btnSave);
            Controls.Add(btnCancel);

            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CustomerEditorForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Customer";

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
