/*
 * Builds a sales and expense report for the dates in the two pickers and can write it to PDF.
 * Loading fetches sale lines and keeps only the current user's own lines unless the role is Admin.
 * It then folds them into one grid row per sale and stores the sales, expense and net totals in
 * fields. Export reads back whatever the grid currently shows, plus those stored totals, so it
 * reflects the last load, not the current picker dates. Export is gated by a demo feature check
 * and guarded against running twice at once.
 */
using System;
using DalriZo.UI;
using System.Windows.Forms;
using DalriZo.Services;
using System.Linq;

namespace DalriZo.Forms
{
    public partial class ReportsForm : Form
    {
        private readonly Models.User _currentUser;

        /// <summary>
        /// Set only by btnLoadReport_Click and read by btnExport_Click, so they stay zero until a
        /// report has been loaded.
        /// </summary>
        private decimal _totalSales;
        private decimal _totalExpenses;
        private decimal _netIncome;

        public ReportsForm(Models.User currentUser)
        {
            InitializeComponent();
            // Runs after InitializeComponent because btnExport exists only once the designer code
            // has created it.
            DemoFeatureService.ApplyLockIndicator(btnExport, DemoFeature.PdfExport);
            _currentUser = currentUser;
            ApplyTheme();

            // Both pickers start on today, so the first load covers a single day.
            dtFrom.Value = DateTime.Today;
            dtTo.Value = DateTime.Today;
        }

        private void ApplyTheme()
        {
            DataGridViewTheme.Apply(dgvReport);
            lblTotalSales.Font = UiTheme.FontBigTotal;
            lblTotalExpenses.Font = UiTheme.FontBigTotal;
            lblNetIncome.Font = UiTheme.FontBigTotal;
            lblTotalSales.ForeColor = UiTheme.Primary;
            lblTotalExpenses.ForeColor = UiTheme.PrimaryDark;
            lblNetIncome.ForeColor = UiTheme.Secondary;
        }

        /// <summary>
        /// True while an export is in progress; the finally block resets it on every exit,
        /// including the early returns.
        /// </summary>
        private bool _isExporting;
        private void btnLoadReport_Click(object sender, EventArgs e)
        {
            // 1. Load sales lines for the selected period.
            var rows = SalesService.GetSalesReport(dtFrom.Value, dtTo.Value);

            // 2. Role filter: admin sees everything, cashier sees only own sales.
            if (_currentUser.Role != "Admin")
            {
                // The role comparison is exact and case-sensitive, so any role other than "Admin",
                // including a null one, sees only lines whose UserId matches.
                rows = rows.Where(r => r.UserId == _currentUser.Id).ToList();
            }

            // 3. Group by sale: one row per sale with all items shown inside.
            var grouped = rows
                .GroupBy(r => r.SaleId)
                .Select(g => new
                {
                    SaleId = g.Key,
                    SaleDate = g.First().SaleDate,
                    Items = string.Join(Environment.NewLine,
                        g.Select(x => $"• {x.ProductName}  x{x.Quantity}")),
                    Price = string.Join(Environment.NewLine,
                        g.Select(x => $"{x.Price:N2}")),
                    SubTotal = g.Sum(i => i.Quantity * i.Price),
                    g.First().Discount,
                    Total = g.First().SaleTotal
                })
                .OrderByDescending(x => x.SaleDate)
                .ToList();

            // 4. Bind to grid and configure columns.
            dgvReport.DataSource = null;
            // Clearing DataSource first makes the grid regenerate its columns from the anonymous
            // type's property names: SaleId, SaleDate, Items, Price, SubTotal, Discount and Total.
            dgvReport.DataSource = grouped;

            // Columns[name] returns null for a name the bound type lacks, so each lookup is
            // checked before use.
            if (dgvReport.Columns["SaleDate"] != null)
            {
                dgvReport.Columns["SaleDate"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
                dgvReport.Columns["SaleDate"].DefaultCellStyle.Format = "yyyy-MM-dd HH:mm:ss";
            }
            if (dgvReport.Columns["Items"] != null)
            {
                dgvReport.Columns["Items"].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                dgvReport.Columns["Items"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
                dgvReport.Columns["Items"].MinimumWidth = 250;
            }
            if (dgvReport.Columns["Price"] != null)
            {
              dgvReport.Columns["Price"].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
              dgvReport.Columns["Price"].AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            }
            // Rows grow to fit the multi-line Items and Price cells, one line per sale item.
            dgvReport.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            if (dgvReport.Columns["UserId"] != null)
            {
                dgvReport.Columns["UserId"].Visible = false;
            }
            if (dgvReport.Columns["LineTotal"] != null)
            {
                dgvReport.Columns["LineTotal"].HeaderText = "Total";
            }
            if (dgvReport.Columns["SubTotal"] != null)
            {
                dgvReport.Columns["SubTotal"].HeaderText = "SubTotal";
            }
            if (dgvReport.Columns["Discount"] != null)
            {
                dgvReport.Columns["Discount"].HeaderText = "Discount";
            }
            if (dgvReport.Columns["SaleTotal"] != null)
            {
                dgvReport.Columns["SaleTotal"].Visible = false;
            }

            // 5. Sales total = sum over one SaleTotal per sale (no double counting).
            _totalSales = rows.GroupBy(x => x.SaleId).Sum(g => g.First().SaleTotal);

            // 6. Expenses for the same period.
            _totalExpenses = ExpenseService.GetTotalExpenses(dtFrom.Value, dtTo.Value);

            // 7. Net income.
            _netIncome = _totalSales - _totalExpenses;

            // Net income can be negative when expenses exceed sales in the period, for example
            // 1,200.00 - 2,000.00 = -800.00.
            lblTotalSales.Text = $"Total Sales: KES {_totalSales:N2}";
            lblTotalExpenses.Text = $"Total Expenses: KES {_totalExpenses:N2}";
            lblNetIncome.Text = $"Net Income: KES {_netIncome:N2}";
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // The feature check comes before the reentrancy flag is set, so a blocked attempt
            // never changes _isExporting.
            if (!DemoFeatureService.IsAllowed(DemoFeature.PdfExport))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }

            if (_isExporting)
            {
                return;
            }

            _isExporting = true;
            try
            {
                // AllowUserToAddRows is false, so there is no placeholder row, and a count of zero
                // means nothing was loaded or the period had no sales.
                if (dgvReport.Rows.Count == 0)
                {
                    CustomMessageBox.ShowBox(
                        "Nothing to Export",
                        "There is no report data available to export. Please load a report before exporting.",
                        CustomMessageType.Information);
                    return;
                }

                // ---------------------------------------------------
                // 1. Collect visible column headers
                // ---------------------------------------------------
                var headers = dgvReport.Columns
                    .Cast<DataGridViewColumn>()
                    .Where(c => c.Visible)
                    .Select(c => c.HeaderText)
                    .ToList();

                // ---------------------------------------------------
                // 2. Collect all row data (visible columns only)
                // ---------------------------------------------------
                var rows = dgvReport.Rows
                    .Cast<DataGridViewRow>()
                    .Select(r => dgvReport.Columns
                        .Cast<DataGridViewColumn>()
                        .Where(c => c.Visible)
                        .Select(c => r.Cells[c.Index].Value?.ToString() ?? "")
                        .ToList())
                    .ToList();

                // ---------------------------------------------------
                // 3. Ask user where to save
                // ---------------------------------------------------
                using SaveFileDialog dialog = new();
                // AddExtension with DefaultExt appends .pdf when the user types a name without an
                // extension.
                dialog.Filter       = "PDF Files (*.pdf)|*.pdf";
                dialog.DefaultExt   = "pdf";
                dialog.AddExtension = true;
                dialog.FileName     = $"SalesReport_{DateTime.Now:yyyyMMdd_HHmmss}.pdf";

                // Cancelling returns through the finally block, which clears _isExporting.
                if (dialog.ShowDialog() != DialogResult.OK) return;

                // ---------------------------------------------------
                // 4. Generate the PDF
                // ---------------------------------------------------
                PdfExportService.ExportTable(
                    filePath:        dialog.FileName,
                    title:           "Sales & Expense Report",
                    headers:         headers,
                    rows:            rows,
                    amountColIndex:  headers.IndexOf("Total"),
                    totalLabel:      "TOTAL SALES",
                    totalAmount:     _totalSales,
                    cashReceived:    0,
                    change:          0,
                    totalExpenses:   _totalExpenses,
                    netIncome:       _netIncome,
                    totalCost:       0m
                );

                CustomMessageBox.ShowBox(
                    "Export Completed",
                    "The sales and expense report has been exported successfully.",
                    CustomMessageType.Success);
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox(
                    "Export Failed",
                    "The report could not be exported.\n\n" + ex.Message,
                    CustomMessageType.Error);
            }
            finally
            {
                _isExporting = false;
            }
        }
    }
}
