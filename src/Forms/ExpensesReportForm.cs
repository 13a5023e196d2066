/*
 * Lists expenses for a chosen date range and category in a read-only grid, totals them in
 * shillings, exports the visible grid to PDF and deletes a selected entry. The constructor builds
 * the controls and fills the category list, but nothing is listed until Load is clicked.
 * btnLoad_Click is the only place that binds the grid and sets the total. Export and delete both
 * read back the columns it generates, looking them up by the names "Amount" and "Id".
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using DalriZo.Services;
using DalriZo.Models;
using DalriZo.UI;

namespace DalriZo.Forms
{
    public class ExpensesReportForm : Form
    {
        private readonly User _currentUser;
        /// <summary>
        /// Recalculated from scratch on every load; export does not read it and sums the grid cells
        /// itself.
        /// </summary>
        private decimal _totalExpenses;

        // Controls
        private DataGridView dgvExpenses;
        private DateTimePicker dtFrom;
        private DateTimePicker dtTo;
        private Button btnLoad;
        private Button btnExport;
        private Label lblTotal;
        private Label lblCategory;
        private ComboBox cmbCategoryFilter;
        private Button btnDelete;

        public ExpensesReportForm(User currentUser)
        {
            InitializeComponent();
            DataGridViewTheme.Apply(dgvExpenses);

            _currentUser = currentUser;
            DemoFeatureService.ApplyLockIndicator(btnExport, DemoFeature.PdfExport);
            dgvExpenses.AutoGenerateColumns = true;
            // Both pickers start on today, so the first load covers a single day.
            dtFrom.Value = DateTime.Today;
            dtTo.Value = DateTime.Today;

            LoadCategoryFilter();
        }

        private void LoadCategoryFilter()
        {
            // An entry with Id 0 named "All Categories" is put first; btnLoad_Click and the export
            // title treat Id 0 as no category filter.
            var categories = ExpenseCategoryService.GetActiveCategories();
            
            // Add "All Categories" option
            categories.Insert(0, new ExpenseCategory { Id = 0, Name = "All Categories" });
            
            cmbCategoryFilter.DataSource = null;
            cmbCategoryFilter.DataSource = categories;
            cmbCategoryFilter.DisplayMember = "Name";
            cmbCategoryFilter.ValueMember = "Id";
            cmbCategoryFilter.SelectedIndex = 0;
        }

        private void btnLoad_Click(object? sender, EventArgs e)
        {
            // Admin sees all expenses, others see only their own
            int? filterUserId = (_currentUser.Role == "Admin") ? null : _currentUser.Id;

            // A null user id is passed for the Admin role and the caller's own Id for any other
            // role.
            var data = ExpenseService.GetExpensesReport(
                dtFrom.Value,
                dtTo.Value,
                filterUserId);

            // Filter by category if selected
            var selectedCategory = cmbCategoryFilter.SelectedItem as ExpenseCategory;
            if (selectedCategory != null && selectedCategory.Id != 0)
            {
                // The category filter runs in memory after the query and compares names exactly,
                // so choosing "Fuel" keeps only rows whose Category text is "Fuel".
                data = data.Where(x => x.Category == selectedCategory.Name).ToList();
            }

            // Project new objects including Id
            var list = data.Select(x => new
            {
                x.Id,
                ExpenseDate = x.ExpenseDate,
                Amount = Convert.ToDecimal(x.Amount),
                Description = x.Description,
                Category = x.Category,
                CreatedBy = x.CreatedBy,
                CreatedAt = x.CreatedAt
            }).ToList();

            // Unbinding first makes AutoGenerateColumns rebuild columns from the projected
            // properties, so headers become "Id", "Amount" and so on, which export and delete look
            // up by name.
            dgvExpenses.DataSource = null;
            dgvExpenses.DataSource = list;

            // compute total from projected list (it has .Amount)
            _totalExpenses = 0;
            foreach (var r in list)
            {
                _totalExpenses += (decimal)r.Amount;
            }

            // For example, amounts 150.00 and 49.50 give "Total Expenses: KES 199.50"; N2 always
            // shows two decimals and group separators.
            lblTotal.Text = $"Total Expenses: KES {_totalExpenses:N2}";
        }

        private void btnExport_Click(object? sender, EventArgs e)
        {
            // The licence check comes first, so a locked export prompts even when the grid is
            // empty.
            if (!DemoFeatureService.IsAllowed(DemoFeature.PdfExport))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }

            // AllowUserToAddRows is false, so there is no blank new row and this count is exactly
            // the loaded rows.
            if (dgvExpenses.Rows.Count == 0)
            {
                MessageBox.Show("No data to export.");
                return;
            }

            // The header texts of the visible columns, in column order.
            var headers = dgvExpenses.Columns.Cast<DataGridViewColumn>()
                .Where(c => c.Visible)
                .Select(c => c.HeaderText)
                .ToList();

            // Each row keeps only visible cells in column order, with null values written as empty
            // strings, so it lines up one-to-one with headers.
            var rows = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();
            foreach (DataGridViewRow dgvRow in dgvExpenses.Rows)
            {
                var cells = new System.Collections.Generic.List<string>();
                foreach (DataGridViewColumn col in dgvExpenses.Columns)
                {
                    if (col.Visible)
                        cells.Add(dgvRow.Cells[col.Index].Value?.ToString() ?? "");
                }
                rows.Add(cells);
            }

            using var sfd = new SaveFileDialog
            {
                Filter = "PDF Files (*.pdf)|*.pdf",
                DefaultExt = "pdf",
                AddExtension = true,
                FileName = $"ExpensesReport_{DateTime.Now:yyyyMMdd_HHmmss}.pdf"
            };

            // Cancelling the dialog returns before anything is written.
            if (sfd.ShowDialog() != DialogResult.OK) return;

            // Calculate total amount
            var total = 0m;
            // The total is summed again from the grid's Amount cells and skips null values.
            foreach (DataGridViewRow row in dgvExpenses.Rows)
            {
                if (row.Cells["Amount"].Value != null)
                {
                    total += Convert.ToDecimal(row.Cells["Amount"].Value);
                }
            }

            string title = "Expenses Report";
            var selectedCategory = cmbCategoryFilter.SelectedItem as ExpenseCategory;
            if (selectedCategory != null)
            {
                // The title gains a suffix such as " - Fuel" or " - All Categories".
                title += selectedCategory.Id == 0 ? " - All Categories" : $" - {selectedCategory.Name}";
            }

            // The Amount column's position among the visible headers is passed along with the
            // total.
            PdfExportService.ExportTable(
                sfd.FileName,
                title,
                headers,
                rows,
                headers.IndexOf("Amount"),
                "TOTAL EXPENSES",
                total,
                0m,
                0m,
                total,
                0m,
                0m);
        }

        private void btnDelete_Click(object? sender, EventArgs e)
        {
            // The button is visible to every role, so the Admin check is made here on every click.
            if (_currentUser.Role != "Admin")
            {
                MessageBox.Show("Only administrators can delete expenses.", 
                    "Access Denied", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (dgvExpenses.CurrentRow == null)
            {
                MessageBox.Show("Please select an expense first.");
                return;
            }

            // Id comes from the projected column; MultiSelect is false, so CurrentRow is the one
            // selected expense.
            var idCell = dgvExpenses.CurrentRow.Cells["Id"].Value;
            if (idCell == null)
            {
                MessageBox.Show("Invalid expense selection.");
                return;
            }

            int id = Convert.ToInt32(idCell);

            var result = MessageBox.Show(
                "Are you sure you want to permanently delete this expense?",
                "Confirm Delete",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning);

            if (result == DialogResult.Yes)
            {
                ExpenseService.DeleteExpense(id);
                MessageBox.Show("Expense deleted successfully.");
                // Reloading reuses the current dates and category, so the grid and total refresh
                // under the same filters; the handler ignores its null arguments.
                btnLoad_Click(null, null); // reload table
            }
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExpensesReportForm));
            this.dgvExpenses = new DataGridView();
            this.dtFrom = new DateTimePicker();
            this.dtTo = new DateTimePicker();
            this.btnLoad = new Button();
            this.btnExport = new Button();
            this.lblTotal = new Label();
            this.lblCategory = new Label();
            this.cmbCategoryFilter = new ComboBox();
            this.btnDelete = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.dgvExpenses)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvExpenses
            // 
            this.dgvExpenses.AllowUserToAddRows = false;
            this.dgvExpenses.AllowUserToResizeRows = false;
            this.dgvExpenses.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvExpenses.BackgroundColor = System.Drawing.Color.White;
            this.dgvExpenses.BorderStyle = BorderStyle.None;
            this.dgvExpenses.Location = new Point(20, 60);
            this.dgvExpenses.MultiSelect = false;
            this.dgvExpenses.Name = "dgvExpenses";
            this.dgvExpenses.ReadOnly = true;
            this.dgvExpenses.RowHeadersVisible = false;
            this.dgvExpenses.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvExpenses.Size = new Size(860, 350);
            this.dgvExpenses.TabIndex = 4;
            // 
            // dtFrom
            // 
            this.dtFrom.Format = DateTimePickerFormat.Short;
            this.dtFrom.Location = new Point(20, 20);
            this.dtFrom.Name = "dtFrom";
            this.dtFrom.Size = new Size(120, 23);
            this.dtFrom.TabIndex = 0;
            // 
            // dtTo
            // 
            this.dtTo.Format = DateTimePickerFormat.Short;
            this.dtTo.Location = new Point(150, 20);
            this.dtTo.Name = "dtTo";
            this.dtTo.Size = new Size(120, 23);
            this.dtTo.TabIndex = 1;
            // 
            // btnLoad
            // 
            this.btnLoad.BackColor = System.Drawing.Color.Cyan;
            this.btnLoad.Location = new Point(280, 20);
            this.btnLoad.Name = "btnLoad";
            this.btnLoad.Size = new Size(90, 27);
            this.btnLoad.TabIndex = 2;
            this.btnLoad.Text = "Load";
            this.btnLoad.UseVisualStyleBackColor = false;
            this.btnLoad.Click += new System.EventHandler(this.btnLoad_Click);
            // 
            // btnExport
            // 
            this.btnExport.BackColor = System.Drawing.Color.SeaGreen;
            this.btnExport.Location = new Point(760, 20);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(120, 27);
            this.btnExport.TabIndex = 3;
            this.btnExport.Text = "Export PDF";
            this.btnExport.UseVisualStyleBackColor = false;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // lblTotal
            // 
            this.lblTotal.Font = new Font("Segoe UI", 11F, FontStyle.Bold);
            this.lblTotal.Location = new Point(20, 420);
            this.lblTotal.Name = "lblTotal";
            this.lblTotal.Size = new Size(400, 30);
            this.lblTotal.TabIndex = 5;
            this.lblTotal.Text = "Total Expenses: KES 0.00";

            // lblCategory
            // 
            this.lblCategory.AutoSize = true;
            this.lblCategory.Location = new Point(380, 24);
            this.lblCategory.Name = "lblCategory";
            this.lblCategory.Size = new Size(58, 15);
            this.lblCategory.TabIndex = 6;
            this.lblCategory.Text = "Category:";

            // 
            // cmbCategoryFilter
            // 
            this.cmbCategoryFilter.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbCategoryFilter.Location = new Point(445, 20);
            this.cmbCategoryFilter.Name = "cmbCategoryFilter";
            this.cmbCategoryFilter.Size = new Size(180, 23);
            this.cmbCategoryFilter.TabIndex = 7;

            // 
            // btnDelete
            // 
            this.btnDelete.BackColor = System.Drawing.Color.Crimson;
            this.btnDelete.Location = new Point(653, 20);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new Size(75, 27);
            this.btnDelete.TabIndex = 8;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = false;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // ExpensesReportForm
            // 
            this.BackColor = System.Drawing.Color.Plum;
            this.ClientSize = new Size(899, 461);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.dtFrom);
            this.Controls.Add(this.dtTo);
            this.Controls.Add(this.btnLoad);
            this.Controls.Add(this.lblCategory);
            this.Controls.Add(this.cmbCategoryFilter);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.dgvExpenses);
            this.Controls.Add(this.lblTotal);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ExpensesReportForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Expenses Report";
            ((System.ComponentModel.ISupportInitialize)(this.dgvExpenses)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
