/*
 * Lists unpaid invoices within a date range, optionally narrowed by customer name or phone, and
 * acts on the selected grid row. LoadData is the only refresh path: it filters the service's
 * invoices, builds a text summary of each invoice's items, binds the result as anonymous rows and
 * fixes the column order. The action handlers read cells of the current row by column name and
 * call the unpaid-sales, PDF or checkout code. After a change they reload the grid. The property
 * names in LoadData's projection are therefore the column names every handler depends on.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DalriZo.Models;
using DalriZo.Services;

namespace DalriZo.Forms
{
    public partial class UnpaidSalesForm : Form
    {
        private readonly User _currentUser;

        public UnpaidSalesForm(User user)
        {
            InitializeComponent();
            UI.DataGridViewTheme.Apply(dgvUnpaidSales);

            _currentUser = user;

            // The role check is an exact, case-sensitive string match. A non-admin gets the
            // warning and Close, and the return skips wiring the handlers and loading data.
            if (_currentUser.Role != "Admin")
            {
                CustomMessageBox.ShowBox(
                    "Access Denied",
                    "Only administrators are allowed to access unpaid sales.",
                    CustomMessageType.Warning);

                // Closed on Load: before the handle exists Close disposes the form, and the
                // caller's ShowDialog would throw.
                Load += (s, e) => Close();
                return;
            }

            // Both pickers start at today, so the first load shows only invoices dated today.
            dtFrom.Value = DateTime.Today;
            dtTo.Value = DateTime.Today;

            dgvUnpaidSales.SelectionChanged += dgvUnpaidSales_SelectionChanged;

            // The designer attaches Click handlers for Mark as Paid, Generate Invoice and Load,
            // but not for Delete, so Delete is attached here.
            btnDelete.Click += btnDelete_Click;
            // Every keystroke in the search box runs a full LoadData, which includes one item
            // lookup per matching invoice.
            txtCustomer.TextChanged += (s, e) => LoadData();

            LoadData();
        }

        private void LoadData()
        {
            // The range is half-open, from the start of the From day to the start of the day after
            // the To day. With both set to one day, an invoice at 23:59 that day is kept and one
            // at 00:00 the next day is not. If From is later than To, no rows match.
            var from = dtFrom.Value.Date;
            var to = dtTo.Value.Date.AddDays(1);

            // The search is a case-insensitive substring match on name or phone, so "071" matches
            // the phone "0712345678". Empty or whitespace-only text keeps every invoice, and a
            // null name or phone is treated as empty.
            var data = UnpaidSalesService.GetUnpaidSales()
                .Where(u => u.InvoiceDate >= from && u.InvoiceDate < to)
                .Where(u =>
                    string.IsNullOrEmpty(txtCustomer.Text.Trim()) ||
                    (u.CustomerName ?? "").ToLower().Contains(txtCustomer.Text.Trim().ToLower()) ||
                    (u.CustomerPhone ?? "").ToLower().Contains(txtCustomer.Text.Trim().ToLower()))
                .ToList()
                .Select(sale =>
                {
                    // This runs once per filtered invoice, after the ToList above.
                    var items = UnpaidSaleItemsService.GetItemsByUnpaidSaleId(sale.Id);

                    // Each item becomes one line, for example "• Cable  x2". An invoice with no
                    // items gets an empty summary.
                    string itemSummary = string.Join(
                        Environment.NewLine,
                        items.Select(i =>
                            $"• {i.DisplayName}  x{i.Quantity}"));

                    // InvoiceNumber carries the unpaid sale's Id. Renaming any of these properties
                    // breaks the column lookups below and the Cells[...] reads in the click
                    // handlers.
                    return new
                    {
                        InvoiceNumber = sale.Id,
                        Customer = sale.CustomerName ?? "N/A",
                        Phone = sale.CustomerPhone ?? "",
                        Items = itemSummary,
                        Date = sale.InvoiceDate,
                        SubTotal = sale.SubTotal,
                        Discount = sale.Discount,
                        TotalAmount = sale.Total
                    };
                })
                .ToList();

            dgvUnpaidSales.DataSource = data;
            // This replaces the designer's Fill mode, so columns size to their content.
            dgvUnpaidSales.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            // The Items column wraps and takes the leftover width. With row auto-size, an invoice
            // with three items gets a row three lines tall.
            if (dgvUnpaidSales.Columns["Items"] != null)
            {
                dgvUnpaidSales.Columns["Items"].DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                dgvUnpaidSales.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
                dgvUnpaidSales.Columns["Items"].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }

            // DisplayIndex sets the on-screen order explicitly. The null checks skip any column
            // that is not present.
            if (dgvUnpaidSales.Columns["InvoiceNumber"] != null)
            {
                dgvUnpaidSales.Columns["InvoiceNumber"].DisplayIndex = 0;
            }

            if (dgvUnpaidSales.Columns["Customer"] != null)
            {
                dgvUnpaidSales.Columns["Customer"].DisplayIndex = 1;
            }

            if (dgvUnpaidSales.Columns["Phone"] != null)
            {
                dgvUnpaidSales.Columns["Phone"].DisplayIndex = 2;
            }

            if (dgvUnpaidSales.Columns["Items"] != null)
            {
                dgvUnpaidSales.Columns["Items"].DisplayIndex = 3;
            }

            if (dgvUnpaidSales.Columns["Date"] != null)
            {
                dgvUnpaidSales.Columns["Date"].DisplayIndex = 4;
            }

            if (dgvUnpaidSales.Columns["SubTotal"] != null)
            {
                dgvUnpaidSales.Columns["SubTotal"].DisplayIndex = 5;
            }

            if (dgvUnpaidSales.Columns["Discount"] != null)
            {
                dgvUnpaidSales.Columns["Discount"].DisplayIndex = 6;
            }

            if (dgvUnpaidSales.Columns["TotalAmount"] != null)
            {
                dgvUnpaidSales.Columns["TotalAmount"].DisplayIndex = 7;
            }

            // Clearing the selection keeps a reload from leaving an invoice picked, and Mark as
            // Paid stays off until a row is chosen again.
            dgvUnpaidSales.ClearSelection();
            btnMarkPaid.Enabled = false;
        }

        private void btnLoad_Click(object sender, EventArgs e)
        {
            LoadData();
        }

        private void dgvUnpaidSales_SelectionChanged(object sender, EventArgs e)
        {
            // All three actions become available whenever there is a current row.
            bool enabled = dgvUnpaidSales.CurrentRow != null;
            btnMarkPaid.Enabled = enabled;
            btnDelete.Enabled = enabled;
            btnGenerateInvoice.Enabled = enabled;
        }

        /// <summary>
        /// Nothing is written until ConvertUnpaidToPaidAtomic. Every earlier check returns without
        /// changing the invoice, and the confirmation comes after the payment dialog, so answering
        /// No there discards the collected payment.
        /// </summary>
        private void btnMarkPaid_Click(object sender, EventArgs e)
        {
            if (dgvUnpaidSales.CurrentRow == null)
            {
                return;
            }

            // The unboxing cast throws InvalidCastException unless the cell holds a boxed int, and
            // the catch below does not cover it.
            int unpaidSaleId =
                (int)dgvUnpaidSales.CurrentRow.Cells["InvoiceNumber"].Value;

            try
            {
                // The invoice is read again by id because the grid may be stale. If it is gone,
                // the grid is reloaded to drop the row.
                var sale = UnpaidSalesService.GetUnpaidSaleById(unpaidSaleId);

                if (sale == null)
                {
                    CustomMessageBox.ShowBox(
                        "Invoice Not Found",
                        "The selected unpaid invoice could not be found or may already have been paid.",
                        CustomMessageType.Warning);

                    LoadData();
                    return;
                }

                var items = UnpaidSaleItemsService.GetItemsByUnpaidSaleId(unpaidSaleId);

                if (items == null || items.Count == 0)
                {
                    CustomMessageBox.ShowBox(
                        "Invoice Has No Items",
                        "The selected unpaid invoice does not contain any items and cannot be converted to a paid sale.",
                        CustomMessageType.Warning);

                    return;
                }

                // Each unpaid line is mapped to a checkout SaleItem, with CostPrice set to 0 for
                // every line.
                var saleItems = items
                    .Select(item => new SaleItem
                    {
                        ProductId = item.ProductId,
                        ProductName = item.DisplayName,
                        Quantity = item.Quantity,
                        Price = item.Price,
                        CostPrice = 0,
                        IsService = item.IsService,
                        ServiceCategory = item.ServiceCategory
                    })
                    .ToList();

                // Subtotal, discount and total are taken from the stored invoice, not recomputed
                // from the items.
                using var paymentForm = new CheckoutPaymentForm(
                    saleItems,
                    sale.SubTotal,
                    sale.Discount,
                    sale.Total,
                    _currentUser.Id,
                    sale.CustomerId,
                    sale.CustomerName ?? string.Empty,
                    sale.CustomerPhone ?? string.Empty,
                    true,
                    false);

                if (paymentForm.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }

                var payment = paymentForm.CheckoutData;

                if (payment == null)
                {
                    CustomMessageBox.ShowBox(
                        "Payment Data Unavailable",
                        "The payment information could not be prepared. The unpaid invoice has not been converted.",
                        CustomMessageType.Error);

                    return;
                }

                // Only a full payment passes. For example, with a total of 1,000 and 600 received,
                // the outstanding 400 stops the conversion and nothing is saved.
                if (payment.OutstandingBalance > 0)
                {
                    CustomMessageBox.ShowBox(
                        "Full Payment Required",
                        $"This invoice still has an outstanding balance of KES {payment.OutstandingBalance:N2}.\n\n" +
                        $"Please receive the full invoice amount before marking it as paid.",
                        CustomMessageType.Warning);

                    return;
                }

                var confirmResult =
                    CustomQuestionBox.ShowBox(
                        "Convert Invoice",
                        "Are you sure you want to convert this unpaid invoice to a paid sale?\n\n" +
                        "• This action is irreversible\n" +
                        "• Stock will NOT be changed");

                if (confirmResult != DialogResult.Yes)
                {
                    return;
                }

                // This returns the id of the new paid sale, which the completion dialog displays.
                int newSaleId = UnpaidSalesService.ConvertUnpaidToPaidAtomic(
                    unpaidSaleId,
                    _currentUser.Id,
                    payment.PaymentMethod,
                    payment.CashAmount,
                    payment.MpesaAmount);

                // The conversion has gone through: the grid is reloaded after the completion
                // dialog closes, or after a failure of the lookup or the dialog is reported.
                try
                {
                    // A customer is resolved only when the invoice has a CustomerId, and the
                    // lookup uses the invoice's name and phone, not the id. Otherwise null is
                    // passed on.
                    var customer = sale.CustomerId.HasValue
                        ? CustomerService.SaveOrGetCustomer(sale.CustomerName, sale.CustomerPhone)
                        : null;

                    using var completeForm = new CheckoutCompleteForm(
                        newSaleId,
                        payment,
                        _currentUser.Username,
                        customer);

                    completeForm.ShowDialog(this);
                }
                catch (Exception ex)
                {
                    CustomMessageBox.ShowBox(
                        "Invoice Paid",
                        $"The invoice was converted to paid sale #{newSaleId}.\n\n" + ex.Message,
                        CustomMessageType.Warning);
                }

                LoadData();
            }
            catch (Exception ex)
            {
                // This reports failures from the checks and the conversion. The grid is not
                // reloaded on this path.
                CustomMessageBox.ShowBox(
                    "Payment Conversion Failed",
                    "The unpaid invoice could not be converted to a paid sale.\n\n" + ex.Message,
                    CustomMessageType.Error);
            }
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (dgvUnpaidSales.CurrentRow == null)
            {
                return;
            }

            int unpaidSaleId =
                (int)dgvUnpaidSales.CurrentRow.Cells["InvoiceNumber"].Value;

            // The confirmation comes before the try, so a No answer leaves everything untouched.
            var confirmResult =
                CustomQuestionBox.ShowBox(
                    "Delete Invoice",
                    "Are you sure you want to delete this invoice?\n\n" +
                    "• Stock will be restored\n" +
                    "• Reports will be updated\n" +
                    "• This action cannot be undone.");

            if (confirmResult != DialogResult.Yes)
            {
                return;
            }

            try
            {
                // The current user's id is passed to the delete call together with the invoice id.
                UnpaidSalesService.DeleteUnpaidSaleAtomic(unpaidSaleId, _currentUser.Id);

                CustomMessageBox.ShowBox(
                    "Invoice Deleted",
                    "The unpaid invoice has been deleted successfully.",
                    CustomMessageType.Success);

                // The grid is reloaded only when the delete succeeds.
                LoadData();
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox(
                    "Unable to Delete Invoice",
                    "The unpaid invoice could not be deleted.\n\n" + ex.Message,
                    CustomMessageType.Error);
            }
        }

        private void btnGenerateInvoice_Click(object sender, EventArgs e)
        {
            if (dgvUnpaidSales.CurrentRow == null)
            {
                return;
            }

            try
            {
                using SaveFileDialog dialog = new()
                {
                    Filter = "PDF Files (*.pdf)|*.pdf",
                    FileName = $"Invoice_{DateTime.Now:yyyyMMdd_HHmmss}.pdf"
                };

                // Cancelling the save dialog returns before anything is written.
                if (dialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // The PDF values come from the grid row as loaded, not from a fresh read, and only
                // the total amount is passed, not the items. A nameless invoice already shows
                // "N/A" in the row, so that text is what reaches the PDF.
                var row = dgvUnpaidSales.CurrentRow;

                PdfExportService.GenerateUnpaidInvoice(
                    dialog.FileName,
                    (int)row.Cells["InvoiceNumber"].Value,
                    row.Cells["Customer"].Value?.ToString() ?? "Walk-in",
                    row.Cells["Phone"].Value?.ToString() ?? "",
                    Convert.ToDateTime(row.Cells["Date"].Value),
                    Convert.ToDecimal(row.Cells["TotalAmount"].Value));

                CustomMessageBox.ShowBox(
                    "Invoice Generated",
                    "The invoice PDF has been generated successfully.",
                    CustomMessageType.Success);
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox(
                    "Invoice Generation Failed",
                    "The invoice PDF could not be generated.\n\n" + ex.Message,
                    CustomMessageType.Error);
            }
        }
    }
}
