/*
 * Lists the user's sales in a date range (every user's for an Admin) with the selected sale's
 * items and payments. Pay Balance takes a payment on a sale's outstanding balance through
 * CheckoutPaymentForm, records it with SalesService.ProcessSalePayment and prints the partial
 * receipt; an Admin can also delete a sale, which puts its stock back.
 */
using DalriZo.Models;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    public class MySalesForm : Form
    {
        private readonly User _user;
        /// <summary>
        /// The rows of dgvSales are projected from this list in the same order, so a grid row index
        /// is also an index into it; LoadSales replaces it wholesale.
        /// </summary>
        private List<Sale> _sales = new();

        private DateTimePicker dtpFrom;
        private DateTimePicker dtpTo;
        private Button btnLoad;
        private Label lblSummary;
        private DataGridView dgvSales;
        private DataGridView dgvItems;
        private DataGridView dgvPayments;
        private Button btnPayBalance;
        private Button btnDeleteSale;
        private Button btnClose;

        public MySalesForm(User user)
        {
            _user = user;
            InitializeComponent();

            // The grids only exist once InitializeComponent has built them, so the theme is
            // applied after that call.
            foreach (var grid in new[] { dgvSales, dgvItems, dgvPayments })
            {
                DataGridViewTheme.Apply(grid);
            }

            // Only an Admin sees the delete button.
            btnDeleteSale.Visible = IsAdmin;
            LoadSales();
        }

        /// <summary>
        /// The role is compared as an exact, case-sensitive string.
        /// </summary>
        private bool IsAdmin => _user.Role == "Admin";

        /// <summary>The sale of the current row, or null when there is none.</summary>
        private Sale? SelectedSale =>
            dgvSales.CurrentRow != null && dgvSales.CurrentRow.Index < _sales.Count ? _sales[dgvSales.CurrentRow.Index] : null;

        /// <summary>
        /// Fetches the sales in the picked range and keeps every sale for an Admin, or only the
        /// user's own otherwise. It then rebinds the grid, refreshes the totals line and refreshes
        /// the detail grids.
        /// </summary>
        private void LoadSales()
        {
            _sales = SalesService.GetSalesByRange(dtpFrom.Value, dtpTo.Value)
                .Where(s => IsAdmin || s.UserId == _user.Id)
                .ToList();

            // The anonymous rows carry preformatted text, so the grid shows amounts as "1,234.50"
            // and does not sort them numerically; ToList gives the DataGridView the IList it binds
            // to.
            dgvSales.DataSource = _sales.Select(s => new
            {
                Sale = s.Id,
                Date = s.SaleDate.ToString("yyyy-MM-dd HH:mm"),
                Customer = s.CustomerName ?? "Walk-in",
                Cashier = s.CashierName,
                Method = s.PaymentMethod,
                Total = s.Total.ToString("N2"),
                Paid = s.AmountPaid.ToString("N2"),
                Balance = s.Balance.ToString("N2"),
                s.Status
            }).ToList();

            // Each figure sums the stored field of the listed sales. For example, Totals of 1,000
            // and 500, AmountPaid of 1,000 and 200, and Balances of 0 and 300 give "2 sale(s)
            // Total: KES 1,500.00  Paid: KES 1,200.00  Outstanding: KES 300.00".
            lblSummary.Text = $"{_sales.Count} sale(s)    Total: KES {_sales.Sum(s => s.Total):N2}    " +
                              $"Paid: KES {_sales.Sum(s => s.AmountPaid):N2}    Outstanding: KES {_sales.Sum(s => s.Balance):N2}";
            // Called explicitly so the item and payment grids match the new list, including
            // clearing them when the list is empty.
            ShowSelectedSale();
        }

        /// <summary>
        /// Each change of the current sales row queries the service again for that sale's items and
        /// payments; with no current row, both detail grids are cleared.
        /// </summary>
        private void ShowSelectedSale()
        {
            var sale = SelectedSale;

            // Amount is worked out here rather than read back, e.g. 3 units at 120.50 give 361.50.
            dgvItems.DataSource = sale == null ? null : SalesService.GetSaleItems(sale.Id).Select(i => new
            {
                Item = i.DisplayName,
                Qty = i.Quantity,
                Price = i.Price.ToString("N2"),
                Amount = (i.Price * i.Quantity).ToString("N2")
            }).ToList();

            dgvPayments.DataSource = sale == null ? null : SalesService.GetSalePayments(sale.Id).Select(p => new
            {
                Date = p.PaymentDate.ToString("yyyy-MM-dd HH:mm"),
                Method = p.PaymentMethod,
                Cash = p.CashAmount.ToString("N2"),
                MPesa = p.MpesaAmount.ToString("N2"),
                Code = p.MpesaCode,
                Paid = p.AmountPaid.ToString("N2"),
                Cashier = p.CashierName
            }).ToList();
        }

        private void btnPayBalance_Click(object? sender, EventArgs e)
        {
            var sale = SelectedSale;

            if (sale == null)
            {
                CustomMessageBox.ShowBox("No Sale Selected", "Please select a sale first.", CustomMessageType.Warning);
                return;
            }

            // Declared outside the try so the confirmation and the receipt after it can use them.
            CheckoutResultData? payment;
            Sale updated;

            try
            {
                // The constructor refuses a sale that has nothing left to pay.
                using (var form = new CheckoutPaymentForm(sale.Id, _user.Id))
                {
                    // Cancelling, or closing without checkout data, returns before anything is
                    // recorded.
                    if (form.ShowDialog(this) != DialogResult.OK || form.CheckoutData == null)
                        return;

                    payment = form.CheckoutData;
                }

                // The returned sale supplies the new AmountPaid and Balance; `sale` still holds
                // the values from before this payment.
                updated = SalesService.ProcessSalePayment(sale.Id, _user.Id, payment.PaymentMethod,
                    payment.CashAmount, payment.MpesaAmount, payment.AmountPaid, payment.MpesaCode, payment.Notes);
            }
            catch (Exception ex)
            {
                // Any exception from opening the payment form or from recording the payment ends
                // the handler here, before the reload and the receipt.
                CustomMessageBox.ShowBox("Payment Not Recorded", ex.Message, CustomMessageType.Warning);
                return;
            }

            // Reloading replaces _sales, but `sale` remains the object read before the payment and
            // is still used for the receipt below.
            LoadSales();
            CustomMessageBox.ShowBox("Payment Recorded",
                $"KES {payment.AmountPaid:N2} received for sale #{sale.Id}.\n\nBalance now: KES {updated.Balance:N2}",
                CustomMessageType.Success);

            // Printing has its own try so that a printer failure is reported separately and does
            // not look like a failed payment.
            try
            {
                // The receipt gets this payment's amount alongside the updated cumulative paid
                // amount and balance.
                ReceiptPrinter.PrintPartialReceipt(sale.Id, SalesService.GetSaleItems(sale.Id), sale.SubTotal, sale.Discount, sale.Total,
                    payment.AmountPaid, updated.AmountPaid, updated.Balance, _user.Username,
                    new Customer { Name = sale.CustomerName, Phone = sale.CustomerPhone });
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox("Receipt Not Printed", "The payment was recorded, but the receipt could not be printed.\n\n" + ex.Message, CustomMessageType.Warning);
            }
        }

        private void btnDeleteSale_Click(object? sender, EventArgs e)
        {
            var sale = SelectedSale;

            if (sale == null)
            {
                CustomMessageBox.ShowBox("No Sale Selected", "Please select a sale first.", CustomMessageType.Warning);
                return;
            }

            // Any answer but Yes leaves the sale as it is.
            if (CustomQuestionBox.ShowBox("Delete Sale",
                    $"Delete sale #{sale.Id} of KES {sale.Total:N2}?\n\n• Its products go back to stock\n• Its payments are removed") != DialogResult.Yes)
            {
                return;
            }

            try
            {
                SalesService.DeleteSaleAtomic(sale.Id, _user.Id);
            }
            catch (Exception ex)
            {
                // On failure the list is not reloaded, so the grid keeps showing the sale.
                CustomMessageBox.ShowBox("Sale Not Deleted", ex.Message, CustomMessageType.Error);
                return;
            }

            // Reloads so the deleted sale leaves the grid and the totals line.
            LoadSales();
        }

        /// <summary>A read-only grid that fills its cell.</summary>
        private static DataGridView NewGrid()
        {
            return new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                ReadOnly = true,
                MultiSelect = false,
                ScrollBars = ScrollBars.Vertical,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
        }

        /// <summary>
        /// WinForms docks controls from the last added to the first. pnlFilter therefore takes the
        /// top, pnlFooter the bottom, and pnlBody fills the rest. Inside pnlBody, tblDetails takes
        /// the bottom 200 pixels and dgvSales fills what is left.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, "My Sales", 1000, 620);
            FormBorderStyle = FormBorderStyle.Sizable;
            MaximizeBox = true;

            var pnlFilter = new Panel { Dock = DockStyle.Top, Height = 48 };
            pnlFilter.Controls.Add(new Label { Text = "From", Location = new Point(DialogLayout.Left, 16), AutoSize = true });
            dtpFrom = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(70, 12), Width = 120 };
            pnlFilter.Controls.Add(new Label { Text = "To", Location = new Point(204, 16), AutoSize = true });
            dtpTo = new DateTimePicker { Format = DateTimePickerFormat.Short, Location = new Point(234, 12), Width = 120 };
            pnlFilter.Controls.Add(dtpFrom);
            pnlFilter.Controls.Add(dtpTo);
            btnLoad = DialogLayout.Button(pnlFilter, "Load", 370, 8, true, (_, _) => LoadSales(), 90);
            lblSummary = new Label { Location = new Point(476, 16), Size = new Size(510, 20) };
            pnlFilter.Controls.Add(lblSummary);

            dgvSales = NewGrid();
            dgvSales.SelectionChanged += (_, _) => ShowSelectedSale();
            dgvItems = NewGrid();
            dgvPayments = NewGrid();

            var tblDetails = new TableLayoutPanel { Dock = DockStyle.Bottom, Height = 200, ColumnCount = 2, RowCount = 2 };
            tblDetails.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45F));
            tblDetails.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55F));
            tblDetails.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
            tblDetails.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tblDetails.Controls.Add(new Label { Text = "Items of the selected sale", Dock = DockStyle.Fill, TextAlign = ContentAlignment.BottomLeft }, 0, 0);
            tblDetails.Controls.Add(new Label { Text = "Payments of the selected sale", Dock = DockStyle.Fill, TextAlign = ContentAlignment.BottomLeft }, 1, 0);
            tblDetails.Controls.Add(dgvItems, 0, 1);
            tblDetails.Controls.Add(dgvPayments, 1, 1);

            var pnlBody = new Panel { Dock = DockStyle.Fill, Padding = new Padding(DialogLayout.Left, 0, 16, 0) };
            pnlBody.Controls.Add(dgvSales);
            pnlBody.Controls.Add(tblDetails);

            var pnlFooter = new Panel { Dock = DockStyle.Bottom, Height = 56 };
            btnPayBalance = DialogLayout.Button(pnlFooter, "Pay Balance", DialogLayout.Left, 11, true, btnPayBalance_Click, 130);
            btnDeleteSale = DialogLayout.Button(pnlFooter, "Delete Sale", 170, 11, false, btnDeleteSale_Click, 120);
            btnDeleteSale.ForeColor = Color.Firebrick;
            btnClose = DialogLayout.Button(pnlFooter, "Close", 0, 0, false, (_, _) => Close());
            btnClose.Dock = DockStyle.Right;
            pnlFooter.Padding = new Padding(0, 11, 16, 11);

            Controls.Add(pnlBody);
            Controls.Add(pnlFooter);
            Controls.Add(pnlFilter);
            DialogLayout.Header(this, "Sales", 46);
            CancelButton = btnClose;
            ResumeLayout(false);
        }
    }
}
