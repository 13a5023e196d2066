/*
 * Customer list window that loads every customer into a read-only grid through a BindingSource,
 * filters that list as the user types, and opens CustomerEditorForm to add or edit a customer.
 * Add, edit and delete all end by calling LoadCustomers, which re-reads the whole list from
 * CustomerService, so the grid shows stored data rather than local changes. A search containing
 * any digit matches phone numbers after the text is converted to the 254-prefixed form; any other
 * search matches names. Export writes whatever rows the grid currently shows to a CSV file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DalriZo.Models;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    public class CustomersForm : Form
    {
        private DataGridView dgvCustomers = null!;
        private TextBox txtSearch = null!;
        private Label lblSearch = null!;
        private Button btnAdd = null!;
        private Button btnEdit = null!;
        private Button btnDelete = null!;
        private Button btnExport = null!;
        private Button btnClose = null!;

        /// <summary>
        /// Full unfiltered list from the last load; searches always filter from this list, never
        /// from the grid's current contents.
        /// </summary>
        private List<Customer> _allCustomers = new List<Customer>();
        /// <summary>
        /// Sits between the list and the grid, so a search can swap its DataSource without
        /// rebinding the grid.
        /// </summary>
        private BindingSource _bindingSource = new BindingSource();

        public CustomersForm()
        {
            InitializeComponent();
            DataGridViewTheme.Apply(dgvCustomers);
            // Wired before the first load; the handler reads _allCustomers, which LoadCustomers
            // fills.
            txtSearch.TextChanged += TxtSearch_TextChanged;
            LoadCustomers();
        }

        private void LoadCustomers()
        {
            // Called before every read, so GetAllCustomers returns the list as it stands
            // afterwards.
            CustomerService.NormalizeStoredPhoneNumbers();
            _allCustomers = CustomerService.GetAllCustomers();
            // The search still in the box picks the rows of the new list (all of them when it is
            // empty). Mono throws when a swap leaves the grid's current row past the new list's
            // end, so every swap of the list, made there, first moves to the first row.
            TxtSearch_TextChanged(txtSearch, EventArgs.Empty);
            dgvCustomers.DataSource = _bindingSource;

            // Grid columns are generated from the bound objects' properties, and each header is
            // renamed only if that column exists, so a missing one is skipped instead of throwing.
            if (dgvCustomers.Columns["Name"] is DataGridViewColumn nameColumn)
            {
                nameColumn.HeaderText = "Customer Name";
            }

            if (dgvCustomers.Columns["Phone"] is DataGridViewColumn phoneColumn)
            {
                phoneColumn.HeaderText = "Phone Number";
            }

            if (dgvCustomers.Columns["CreatedAt"] is DataGridViewColumn createdColumn)
            {
                createdColumn.HeaderText = "Saved On";
            }

            // Newest first by the CreatedAt column: GetAllCustomers returns them in that order. A
            // plain list cannot be sorted by the binding source (Mono throws when Sort is set).
        }

        /// <summary>
        /// Reduces the text to its digits and puts them in 254-prefixed form for matching against
        /// stored phones. For example, "0712-345" becomes "254712345" because the leading 0 is
        /// replaced, and "712" becomes "254712". A 12-digit "254712345678" is returned as it is,
        /// and "2547" is also returned unchanged through the last branch. Blank input gives an
        /// empty string.
        /// </summary>
        private static string NormalizeSearchPhone(string phone)
        {
            if (string.IsNullOrWhiteSpace(phone))
            {
                return string.Empty;
            }

            var digits = new string(phone.Where(char.IsDigit).ToArray());

            if (digits.StartsWith("254") && digits.Length == 12)
            {
                return digits;
            }

            if (digits.StartsWith("0"))
            {
                return "254" + digits.Substring(1);
            }

            if (!digits.StartsWith("254"))
            {
                return "254" + digits.TrimStart('0');
            }

            return digits;
        }

        private void TxtSearch_TextChanged(object? sender, EventArgs e)
        {
            var query = txtSearch.Text.Trim();
            // Any digit at all makes this a phone search, so "Ann 2" searches phones for "2542"
            // and ignores names.
            bool isPhoneSearch = query.Any(char.IsDigit);
            string normalizedPhone = string.Empty;

            if (isPhoneSearch)
            {
                normalizedPhone = NormalizeSearchPhone(query);
            }

            query = query.ToLower();

            // Empty text after trimming restores the full list.
            if (string.IsNullOrWhiteSpace(query))
            {
                _bindingSource.Position = 0;
                _bindingSource.DataSource = _allCustomers;
                return;
            }

            // Name matches are case-insensitive substrings. Phone matches are plain substrings of
            // the stored phone, so typing "0712" finds any phone containing "254712". A customer
            // with a blank name or phone never matches that kind of search.
            var filtered = _allCustomers
                .Where(c => !isPhoneSearch
                    ? (!string.IsNullOrWhiteSpace(c.Name) && c.Name.Contains(query, StringComparison.OrdinalIgnoreCase))
                    : (!string.IsNullOrWhiteSpace(c.Phone) && c.Phone.Contains(normalizedPhone)))
                .ToList();

            _bindingSource.Position = 0;
            _bindingSource.DataSource = filtered;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            using var form = new CustomerEditorForm();

            if (form.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            try
            {
                LoadCustomers();
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox("Unable to Refresh Customers", ex.Message, CustomMessageType.Error);
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            if (dgvCustomers.CurrentRow is null)
            {
                CustomMessageBox.ShowBox("No Customer Selected",
                    "Please select a customer to edit.",
                    CustomMessageType.Warning);
                return;
            }

            // DataBoundItem is the Customer object itself, which the editor receives and updates
            // in place.
            if (dgvCustomers.CurrentRow.DataBoundItem is not Customer customer)
            {
                CustomMessageBox.ShowBox("Unable to Edit Customer",
                    "The selected customer could not be loaded.",
                    CustomMessageType.Error);
                return;
            }

            using var form = new CustomerEditorForm(customer);

            if (form.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            LoadCustomers();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (dgvCustomers.CurrentRow is null)
            {
                CustomMessageBox.ShowBox("No Customer Selected",
                    "Please select a customer to delete.",
                    CustomMessageType.Warning);
                return;
            }

            if (dgvCustomers.CurrentRow.DataBoundItem is not Customer customer)
            {
                CustomMessageBox.ShowBox("Unable to Delete Customer",
                    "The selected customer could not be loaded.",
                    CustomMessageType.Error);
                return;
            }

            // Only an explicit Yes continues; any other answer leaves the customer untouched.
            var confirm = CustomQuestionBox.ShowBox(
                "Delete Customer",
                $"Are you sure you want to permanently delete '{customer.Name}'?"
            );

            if (confirm != DialogResult.Yes)
            {
                return;
            }

            try
            {
                CustomerService.DeleteCustomer(customer.Id);
                // The reload and the success message run only if DeleteCustomer did not throw.
                LoadCustomers();
                CustomMessageBox.ShowBox(
                    "Customer Deleted",
                    "The customer has been deleted successfully.",
                    CustomMessageType.Success
                );
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox(
                    "Unable to Delete Customer",
                    ex.Message,
                    CustomMessageType.Error
                );
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Checked before the save dialog opens, so an empty grid never prompts for a file.
            if (dgvCustomers.Rows.Count == 0)
            {
                CustomMessageBox.ShowBox("No Customers", "No customers to export.", CustomMessageType.Warning);
                return;
            }

            // The suggested name carries a yyyyMMdd_HHmmss timestamp of the local time, so
            // repeated exports get distinct default names.
            using var saveDialog = new SaveFileDialog
            {
                Filter = "CSV Files (*.csv)|*.csv",
                DefaultExt = "csv",
                AddExtension = true,
                FileName = $"Customers_{DateTime.Now:yyyyMMdd_HHmmss}.csv"
            };

            if (saveDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }

            var csv = new StringBuilder();
            csv.AppendLine("Name,Phone,CreatedAt");

            // Rows come from the grid, so the export holds only the customers the current search
            // shows, in the order shown.
            foreach (DataGridViewRow row in dgvCustomers.Rows)
            {
                var name = row.Cells["Name"].Value?.ToString() ?? "";
                var phone = row.Cells["Phone"].Value?.ToString() ?? "";
                var created = row.Cells["CreatedAt"].Value?.ToString() ?? "";
                csv.AppendLine($"{Escape(name)},{Escape(phone)},{Escape(created)}");
            }

            // Overwrites any existing file at the chosen path; a file that cannot be written is
            // reported.
            try
            {
                File.WriteAllText(saveDialog.FileName, csv.ToString(), Encoding.UTF8);
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox("Export Failed", ex.Message, CustomMessageType.Error);
                return;
            }

            CustomMessageBox.ShowBox("Export Completed", "Customers exported successfully.", CustomMessageType.Success);
        }

        /// <summary>
        /// Wraps a field in quotes when it contains a comma or a double quote, and doubles any
        /// quotes inside it. For example, Smith, "Jo" becomes "Smith, ""Jo""". All other values
        /// pass through unchanged.
        /// </summary>
        private static string Escape(string value)
        {
            if (value.Contains(",") || value.Contains("\""))
            {
                return "\"" + value.Replace("\"", "\"\"") + "\"";
            }

            return value;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Lays out the fixed 800x440 window and wires each button's Click handler. The grid is
        /// read-only with full-row selection, so CurrentRow denotes one whole customer.
        /// </summary>
        private void InitializeComponent()
        {
            lblSearch = new Label();
            txtSearch = new TextBox();
            dgvCustomers = new DataGridView();
            btnAdd = new Button();
            btnEdit = new Button();
            btnDelete = new Button();
            btnExport = new Button();
            btnClose = new Button();

            ((System.ComponentModel.ISupportInitialize)dgvCustomers).BeginInit();
            SuspendLayout();

            // lblSearch
            lblSearch.Location = new Point(20, 20);
            lblSearch.Name = "lblSearch";
            lblSearch.Size = new Size(60, 23);
            lblSearch.TabIndex = 0;
            lblSearch.Text = "Search:";

            // txtSearch
            txtSearch.Location = new Point(85, 18);
            txtSearch.Name = "txtSearch";
            txtSearch.Size = new Size(250, 23);
            txtSearch.TabIndex = 1;

            // dgvCustomers
            dgvCustomers.AllowUserToAddRows = false;
            dgvCustomers.AllowUserToDeleteRows = false;
            dgvCustomers.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvCustomers.BackgroundColor = Color.White;
            dgvCustomers.Location = new Point(20, 55);
            dgvCustomers.Name = "dgvCustomers";
            dgvCustomers.ReadOnly = true;
            dgvCustomers.RowHeadersVisible = false;
            dgvCustomers.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvCustomers.Size = new Size(760, 329);
            dgvCustomers.TabIndex = 2;

            // btnAdd
            btnAdd.BackColor = Color.RoyalBlue;
            btnAdd.ForeColor = Color.White;
            btnAdd.Location = new Point(20, 390);
            btnAdd.Name = "btnAdd";
            btnAdd.Size = new Size(120, 32);
            btnAdd.TabIndex = 3;
            btnAdd.Text = "Add";
            btnAdd.UseVisualStyleBackColor = false;
            btnAdd.Click += btnAdd_Click;

            // btnEdit
            btnEdit.BackColor = Color.DarkOrange;
            btnEdit.ForeColor = Color.White;
            btnEdit.Location = new Point(150, 390);
            btnEdit.Name = "btnEdit";
            btnEdit.Size = new Size(120, 32);
            btnEdit.TabIndex = 4;
            btnEdit.Text = "Edit";
            btnEdit.UseVisualStyleBackColor = false;
            btnEdit.Click += btnEdit_Click;

            // btnDelete
            btnDelete.BackColor = Color.Firebrick;
            btnDelete.ForeColor = Color.White;
            btnDelete.Location = new Point(280, 390);
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new Size(120, 32);
            btnDelete.TabIndex = 5;
            btnDelete.Text = "Delete";
            btnDelete.UseVisualStyleBackColor = false;
            btnDelete.Click += btnDelete_Click;

            // btnExport
            btnExport.BackColor = Color.Green;
            btnExport.Location = new Point(410, 390);
            btnExport.Name = "btnExport";
            btnExport.Size = new Size(140, 32);
            btnExport.TabIndex = 3;
            btnExport.Text = "Export CSV";
            btnExport.UseVisualStyleBackColor = false;
            btnExport.Click += btnExport_Click;

            // btnClose
            btnClose.BackColor = Color.IndianRed;
            btnClose.Location = new Point(640, 390);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(140, 32);
            btnClose.TabIndex = 4;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = false;
            btnClose.Click += btnClose_Click;

            // CustomersForm
            BackColor = Color.Plum;
            ClientSize = new Size(800, 440);
            Controls.Add(lblSearch);
            Controls.Add(txtSearch);
            Controls.Add(dgvCustomers);
            Controls.Add(btnAdd);
            Controls.Add(btnEdit);
            Controls.Add(btnDelete);
            Controls.Add(btnExport);
            Controls.Add(btnClose);

            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            Name = "CustomersForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Customers";

            ((System.ComponentModel.ISupportInitialize)dgvCustomers).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
