/*
 * Lets the cashier attach a customer to a sale, either by picking a stored customer or by saving
 * the typed name and phone. Stored customers are loaded once when the dialog opens, and every
 * keystroke in either field filters that list into at most eight suggestions. Picking a suggestion
 * fills and locks both fields. The save button then either confirms the pick or saves the typed
 * values through CustomerService, closing with OK only on success.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TextBox = System.Windows.Forms.TextBox;
using Label = System.Windows.Forms.Label;
using DalriZo;
using DalriZo.Services;
using DalriZo.Models;

namespace DalriZo.Forms
{
    public class AddCustomerForm : Form
    {
        private Label lblTitle;
        private Label lblName;
        private Label lblPhone;
        private TextBox txtName;
        private TextBox txtPhone;
        private ListBox lstSuggestions;
        private Button btnSave;

        // Expose the selected or newly saved customer
        public Customer SelectedCustomer { get; private set; }
        public string CustomerName => txtName.Text.Trim();
        public string Phone => txtPhone.Text.Trim();

        /// <summary>
        /// Loaded once in the constructor; suggestions only ever filter this snapshot.
        /// </summary>
        private List<Customer> _customers = new List<Customer>();

        public AddCustomerForm()
        {
            InitializeComponent();
            LoadCustomers();

            // Wire events
            txtName.TextChanged += TxtInput_TextChanged;
            txtPhone.TextChanged += TxtInput_TextChanged;
            lstSuggestions.Click += LstSuggestions_Click;
            lstSuggestions.KeyDown += LstSuggestions_KeyDown;
        }

        private void LoadCustomers()
        {
            CustomerService.NormalizeStoredPhoneNumbers();
            _customers = CustomerService.GetAllCustomers();
        }

        /// <summary>
        /// Keeps digits only and gives them the "254" prefix, e.g. "0712 345" becomes "254712345",
        /// "712" becomes "254712" and "+254712" stays "254712". Input with no digits gives an empty
        /// string.
        /// </summary>
        private static string NormalizeSearchPhone(string phone)
        {
            if (string.IsNullOrWhiteSpace(phone))
            {
                return string.Empty;
            }

            var normalized = new string(phone.Where(char.IsDigit).ToArray());
            if (normalized.StartsWith("254"))
            {
                return normalized;
            }

            if (normalized.StartsWith("0"))
            {
                return "254" + normalized.Substring(1);
            }

            return normalized.Length > 0 ? "254" + normalized.TrimStart('0') : string.Empty;
        }

        private void TxtInput_TextChanged(object sender, EventArgs e)
        {
            // Once a customer is picked the fields are locked, so filtering stops. The Text
            // assignments in SelectCustomer run before ReadOnly is set, so they still reach the
            // filter below.
            if (txtName.ReadOnly || txtPhone.ReadOnly)
            {
                return;
            }

            string name = txtName.Text.Trim();
            string phone = txtPhone.Text.Trim();
            var normalizedPhone = NormalizeSearchPhone(phone);

            // Clear suggestions if both fields are empty
            if (string.IsNullOrWhiteSpace(name) && string.IsNullOrWhiteSpace(phone))
            {
                lstSuggestions.Visible = false;
                return;
            }

            // Filter for customers matching the entered text
            var suggestions = _customers
                .Where(c =>
                    (!string.IsNullOrWhiteSpace(name) && !string.IsNullOrWhiteSpace(c.Name) &&
                     c.Name.Contains(name, StringComparison.OrdinalIgnoreCase)) ||
                    (!string.IsNullOrWhiteSpace(phone) && !string.IsNullOrWhiteSpace(c.Phone) &&
                     (c.Phone.StartsWith(phone) || (!string.IsNullOrWhiteSpace(normalizedPhone) && c.Phone.StartsWith(normalizedPhone))))
                )
                .Take(8)
                .ToList();

            if (suggestions.Count == 0)
            {
                lstSuggestions.Visible = false;
                return;
            }

            // Binding Customer objects makes SelectedItem a Customer in the click and key
            // handlers, while DisplayMember shows only the name.
            lstSuggestions.DataSource = suggestions;
            lstSuggestions.DisplayMember = "Name";
            lstSuggestions.Visible = true;
        }

        private void SelectCustomer(Customer customer)
        {
            SelectedCustomer = customer;
            txtName.Text = customer.Name;
            txtPhone.Text = customer.Phone;

            // Make fields read-only once a customer is selected
            txtName.ReadOnly = true;
            txtPhone.ReadOnly = true;

            // Hidden last, because filling the fields above may have reopened the list.
            lstSuggestions.Visible = false;
        }

        private void LstSuggestions_Click(object sender, EventArgs e)
        {
            if (lstSuggestions.SelectedItem is Customer selected)
                SelectCustomer(selected);
        }

        private void LstSuggestions_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && lstSuggestions.SelectedItem is Customer selected)
            {
                SelectCustomer(selected);
                // Marks Enter as handled so the key goes no further once a pick is made.
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                lstSuggestions.Visible = false;
            }
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // A picked customer is returned as is; its fields are locked, so there are no edits to
            // save.
            if (SelectedCustomer != null)
            {
                // Already selected existing customer — no save needed
                DialogResult = DialogResult.OK;
                return;
            }
            try
            {
                // On an exception this assignment never happens, so SelectedCustomer stays null,
                // DialogResult stays unset and the dialog remains open for another try.
                SelectedCustomer = CustomerService.SaveOrGetCustomer(CustomerName, Phone);
                DialogResult = DialogResult.OK;
            }
            catch (Exception)
            {
                CustomMessageBox.ShowBox("Could not be saved", "An error occurred and customer could not be saved.", CustomMessageType.Warning);
            }
        }

        /// <summary>
        /// The tab order starts at the save button and then runs through the suggestions, phone and
        /// name fields. The title and save button are docked to the top and bottom of a fixed
        /// dialog centered on its parent.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label();
            lblName = new Label();
            lblPhone = new Label();
            txtName = new TextBox();
            txtPhone = new TextBox();
            lstSuggestions = new ListBox();
            btnSave = new Button();

            SuspendLayout();

            // Title
            lblTitle.Text = "Add Customer";
            lblTitle.Name = "lblTitle";
            lblTitle.Dock = DockStyle.Top;
            lblTitle.Location = new Point(0, 0);
            lblTitle.Size = new Size(400, 50);
            lblTitle.TabIndex = 6;
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;
            lblTitle.Font = new Font("Segoe UI", 14, FontStyle.Bold);

            // Labels
            lblName.Text = "Customer Name";
            lblName.Name = "lblName";
            lblName.Location = new Point(20, 60);
            lblName.Size = new Size(100, 23);
            lblName.TabIndex = 5;

            lblPhone.Text = "Phone Number";
            lblPhone.Name = "lblPhone";
            lblPhone.Location = new Point(20, 120);
            lblPhone.Size = new Size(100, 23);
            lblPhone.TabIndex = 3;

            // TextBoxes
            txtName.Name = "txtName";
            txtName.Location = new Point(20, 80);
            txtName.Size = new Size(340, 23);
            txtName.TabIndex = 4;

            txtPhone.Name = "txtPhone";
            txtPhone.Location = new Point(20, 140);
            txtPhone.Size = new Size(340, 23);
            txtPhone.TabIndex = 2;

            // Suggestions
            lstSuggestions.Name = "lstSuggestions";
            lstSuggestions.Location = new Point(20, 170);
            lstSuggestions.Size = new Size(340, 89);
            lstSuggestions.Font = new Font("Segoe UI", 10);
            lstSuggestions.TabIndex = 1;
            lstSuggestions.Visible = false;

            // Save Button
            btnSave.Text = "Save Customer";
            btnSave.Name = "btnSave";
            btnSave.Dock = DockStyle.Bottom;
            btnSave.Location = new Point(0, 275);
            btnSave.Size = new Size(400, 45);
            btnSave.TabIndex = 0;
            btnSave.BackColor = Color.Cyan;
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += btnSave_Click;

            // Form
            BackColor = Color.Plum;
            ClientSize = new Size(400, 320);
            Controls.Add(btnSave);
            Controls.Add(lstSuggestions);
            Controls.Add(txtPhone);
            Controls.Add(lblPhone);
            Controls.Add(txtName);
            Controls.Add(lblName);
            Controls.Add(lblTitle);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AddCustomerForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
