/*
 * The business dashboard: for a chosen period it shows the sales total, the expenses and the net
 * income, the number of sales and how they were paid (cash or M-Pesa), and, whatever the period,
 * the open credit invoices and the products running low. Every figure comes from the existing
 * services; the form only adds them up for display. "Show" reloads the figures for the dates
 * picked, and a period that ends before it starts is refused.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    public class DashboardForm : Form
    {
        /// <summary>
        /// A product at or below this many units counts as low stock. No setting or column holds a
        /// threshold, so this is a plain constant, the same value StockForm uses.
        /// </summary>
        private const int LowStockThreshold = 5;

        private IContainer components;
        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;
        private Button btnShow;
        private FlowLayoutPanel flpCards;
        private Label lblSalesTotal;
        private Label lblExpenses;
        private Label lblNetIncome;
        private Label lblSalesCount;
        private Label lblCash;
        private Label lblMpesa;
        private Label lblOpenCredit;
        private Label lblLowStock;
        private DataGridView dgvLowStock;

        /// <summary>
        /// Opens on the current month up to today and loads its figures at once.
        /// </summary>
        public DashboardForm()
        {
            InitializeComponent();

            dtpFrom.Value = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            dtpTo.Value = DateTime.Today;

            LoadDashboard();
        }

        /// <summary>
        /// Fills every card and the low-stock grid for the period in the two date pickers.
        /// </summary>
        private void LoadDashboard()
        {
            DateTime from = dtpFrom.Value.Date;
            DateTime to = dtpTo.Value.Date;

            var sales = SalesService.GetSalesByRange(from, to);

            lblSalesTotal.Text = $"KES {SalesService.GetTotalSalesByRange(from, to):N2}";
            lblExpenses.Text = $"KES {ExpenseService.GetTotalExpensesByRange(from, to):N2}";
            lblNetIncome.Text = $"KES {ReportingService.GetNetIncome(from, to):N2}";
            lblSalesCount.Text = sales.Count.ToString();
            lblCash.Text = $"KES {sales.Sum(s => s.CashAmount):N2}";
            lblMpesa.Text = $"KES {sales.Sum(s => s.MpesaAmount):N2}";

            var unpaid = UnpaidSalesService.GetUnpaidSales();
            lblOpenCredit.Text = $"KES {unpaid.Sum(u => u.Total):N2} ({unpaid.Count})";

            var lowStock = ProductService.GetAllProducts()
                .Where(p => p.IsActive && p.Stock <= LowStockThreshold)
                .OrderBy(p => p.Stock)
                .Select(p => new { p.Name, p.Barcode, p.Stock })
                .ToList();

            lblLowStock.Text = lowStock.Count.ToString();
            dgvLowStock.DataSource = lowStock;
        }

        private void btnShow_Click(object sender, EventArgs e)
        {
            if (dtpFrom.Value.Date > dtpTo.Value.Date)
            {
                CustomMessageBox.ShowBox(
                    "Invalid Period",
                    "The start date must not be after the end date.",
                    CustomMessageType.Warning);

                return;
            }

            try
            {
                LoadDashboard();
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox(
                    "Dashboard Error",
                    "The dashboard could not be loaded.\n\n" + ex.Message,
                    CustomMessageType.Error);
            }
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
        /// Adds one card to the card panel: a coloured title over a large value, and returns the
        /// value label for LoadDashboard to fill.
        /// </summary>
        private Label AddCard(string name, string title, Color accent)
        {
            var card = new Panel
            {
                BackColor = Color.White,
                Margin = new Padding(8),
                Size = new Size(200, 80)
            };
            var lblTitle = new Label
            {
                BackColor = accent,
                Dock = DockStyle.Top,
                Font = new Font("Segoe UI", 9F, FontStyle.Bold),
                ForeColor = Color.White,
                Height = 26,
                Padding = new Padding(6, 0, 0, 0),
                Text = title,
                TextAlign = ContentAlignment.MiddleLeft
            };
            var lblValue = new Label
            {
                Dock = DockStyle.Fill,
                Font = new Font("Segoe UI", 13F, FontStyle.Bold),
                Name = name,
                TextAlign = ContentAlignment.MiddleCenter
            };
            card.Controls.Add(lblValue);
            card.Controls.Add(lblTitle);
            flpCards.Controls.Add(card);
            return lblValue;
        }

        private void InitializeComponent()
        {
            var lblFrom = new Label();
            var lblTo = new Label();
            var lblLowStockTitle = new Label();
            dtpFrom = new DateTimePicker();
            dtpTo = new DateTimePicker();
            btnShow = new Button();
            flpCards = new FlowLayoutPanel();
            dgvLowStock = new DataGridView();
            ((ISupportInitialize)dgvLowStock).BeginInit();
            SuspendLayout();

            // Period
            lblFrom.AutoSize = true;
            lblFrom.Location = new Point(20, 22);
            lblFrom.Text = "From";

            dtpFrom.Format = DateTimePickerFormat.Short;
            dtpFrom.Location = new Point(60, 18);
            dtpFrom.Name = "dtpFrom";
            dtpFrom.Size = new Size(130, 23);

            lblTo.AutoSize = true;
            lblTo.Location = new Point(205, 22);
            lblTo.Text = "To";

            dtpTo.Format = DateTimePickerFormat.Short;
            dtpTo.Location = new Point(230, 18);
            dtpTo.Name = "dtpTo";
            dtpTo.Size = new Size(130, 23);

            btnShow.BackColor = UiTheme.Primary;
            btnShow.FlatStyle = FlatStyle.Flat;
            btnShow.ForeColor = Color.White;
            btnShow.Location = new Point(375, 14);
            btnShow.Name = "btnShow";
            btnShow.Size = new Size(90, 30);
            btnShow.Text = "Show";
            btnShow.UseVisualStyleBackColor = false;
            btnShow.Click += btnShow_Click;

            // Cards
            flpCards.Location = new Point(12, 55);
            flpCards.Name = "flpCards";
            flpCards.Size = new Size(880, 200);

            lblSalesTotal = AddCard("lblSalesTotal", "Sales Total", UiTheme.Primary);
            lblExpenses = AddCard("lblExpenses", "Expenses", Color.Firebrick);
            lblNetIncome = AddCard("lblNetIncome", "Net Income", UiTheme.Secondary);
            lblSalesCount = AddCard("lblSalesCount", "Number of Sales", UiTheme.PrimaryDark);
            lblCash = AddCard("lblCash", "Paid in Cash", Color.DarkGoldenrod);
            lblMpesa = AddCard("lblMpesa", "Paid by M-Pesa", Color.SeaGreen);
            lblOpenCredit = AddCard("lblOpenCredit", "Open Credit (invoices)", Color.DarkOrange);
            lblLowStock = AddCard("lblLowStock", $"Low Stock (≤ {LowStockThreshold})", Color.Crimson);

            // Low stock
            lblLowStockTitle.AutoSize = true;
            lblLowStockTitle.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            lblLowStockTitle.Location = new Point(20, 265);
            lblLowStockTitle.Text = "Products running low";

            dgvLowStock.AllowUserToAddRows = false;
            dgvLowStock.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvLowStock.Location = new Point(20, 290);
            dgvLowStock.Name = "dgvLowStock";
            dgvLowStock.ReadOnly = true;
            dgvLowStock.Size = new Size(864, 250);
            DataGridViewTheme.Apply(dgvLowStock);

            // DashboardForm
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.WhiteSmoke;
            ClientSize = new Size(904, 560);
            Controls.Add(lblFrom);
            Controls.Add(dtpFrom);
            Controls.Add(lblTo);
            Controls.Add(dtpTo);
            Controls.Add(btnShow);
            Controls.Add(flpCards);
            Controls.Add(lblLowStockTitle);
            Controls.Add(dgvLowStock);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DashboardForm";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Dashboard";
            ((ISupportInitialize)dgvLowStock).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
