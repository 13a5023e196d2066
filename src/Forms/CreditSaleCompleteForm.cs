/*
 * Confirms a credit sale before it is recorded: the items, the totals and the balance due (the
 * whole total, since nothing is paid now). A credit sale must belong to a customer: the one passed
 * in, or one picked or added through AddCustomerForm. OK hands the customer back in
 * SelectedCustomer; the form saves nothing itself.
 */
using DalriZo.Models;
using DalriZo.UI;

namespace DalriZo.Forms
{
    /// <summary>
    /// Shows a read-only summary of a credit sale and lets the user confirm it only once a customer
    /// is attached. The constructor fills the item grid and the totals label once, then sets
    /// SelectedCustomer and shows it. The select button can replace that customer through
    /// AddCustomerForm, and ShowCustomer refreshes the label after each change. Confirm closes with
    /// DialogResult.OK only when SelectedCustomer is set, and the caller reads it afterwards.
    /// </summary>
    public class CreditSaleCompleteForm : Form
    {
        private Label lblCustomer;
        private Button btnSelectCustomer;
        private DataGridView dgvItems;
        private Label lblTotals;
        private Button btnConfirm;
        private Button btnCancel;

        /// <summary>The customer the sale is on credit to; starts as the one passed in.</summary>
        public Customer? SelectedCustomer { get; private set; }

        public CreditSaleCompleteForm(List<SaleItem> cart, decimal subTotal, decimal discount, decimal total, Customer? customer)
        {
            // InitializeComponent must run first because it creates dgvItems and the labels that
            // the following lines fill.
            InitializeComponent();
            DataGridViewTheme.Apply(dgvItems);

            foreach (var item in cart)
            {
                // Amount is price times quantity for each row; for example, 2 at 150.00 shows
                // 300.00. The totals passed in are shown as given, not summed from these rows.
                dgvItems.Rows.Add(item.DisplayName, item.Quantity, item.Price.ToString("N2"), (item.Price * item.Quantity).ToString("N2"));
            }

            lblTotals.Text = $"Subtotal: KES {subTotal:N2}    Discount: -KES {discount:N2}    Total: KES {total:N2}\n" +
                             $"Paid now: KES 0.00    Balance due: KES {total:N2}";
            // This must be set before ShowCustomer, which reads it to build the label.
            SelectedCustomer = customer;
            ShowCustomer();
        }

        private void ShowCustomer()
        {
            lblCustomer.Text = SelectedCustomer == null
                ? "Customer: none selected (required for a credit sale)"
                : $"Customer: {SelectedCustomer.Name ?? "N/A"} | {SelectedCustomer.Phone}";
        }

        private void btnSelectCustomer_Click(object? sender, EventArgs e)
        {
            using var form = new AddCustomerForm();

            // A cancelled dialog, or one that returns no customer, keeps the current customer
            // unchanged.
            if (form.ShowDialog(this) == DialogResult.OK && form.SelectedCustomer != null)
            {
                SelectedCustomer = form.SelectedCustomer;
                ShowCustomer();
            }
        }

        private void btnConfirm_Click(object? sender, EventArgs e)
        {
            // SelectedCustomer is only ever assigned the constructor argument or a non-null pick,
            // so this check alone keeps OK from returning with no customer.
            if (SelectedCustomer == null)
            {
                CustomMessageBox.ShowBox("Customer Required", "A credit sale must belong to a customer. Please select or add one.", CustomMessageType.Warning);
                return;
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, "Credit Sale", 640, 480);

            var pnlCustomer = new Panel { Dock = DockStyle.Top, Height = 50, Padding = new Padding(DialogLayout.Left, 8, 16, 8) };
            lblCustomer = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft, Font = new Font("Segoe UI", 9.5F, FontStyle.Bold) };
            btnSelectCustomer = DialogLayout.Button(pnlCustomer, "Select Customer", 0, 0, false, btnSelectCustomer_Click, 140);
            btnSelectCustomer.Dock = DockStyle.Right;
            pnlCustomer.Controls.Add(lblCustomer);

            dgvItems = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                ReadOnly = true,
                ScrollBars = ScrollBars.Vertical,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            dgvItems.Columns.Add("Item", "Item");
            dgvItems.Columns.Add("Qty", "Qty");
            dgvItems.Columns.Add("Price", "Price");
            dgvItems.Columns.Add("Amount", "Amount");
            dgvItems.Columns[0].FillWeight = 250;
            var pnlItems = new Panel { Dock = DockStyle.Fill, Padding = new Padding(DialogLayout.Left, 0, 16, 0) };
            pnlItems.Controls.Add(dgvItems);

            var pnlFooter = new Panel { Dock = DockStyle.Bottom, Height = 110 };
            lblTotals = new Label { Location = new Point(DialogLayout.Left, 10), Size = new Size(600, 44), Font = new Font("Segoe UI", 9.5F, FontStyle.Bold) };
            pnlFooter.Controls.Add(lblTotals);
            btnConfirm = DialogLayout.Button(pnlFooter, "Confirm Credit Sale", 444, 62, true, btnConfirm_Click, 170);
            btnCancel = DialogLayout.Button(pnlFooter, "Cancel", 324, 62, false, (_, _) => Close());
            btnCancel.DialogResult = DialogResult.Cancel;

            Controls.Add(pnlItems);
            Controls.Add(pnlFooter);
            Controls.Add(pnlCustomer);
            DialogLayout.Header(this, "Credit sale: nothing is paid now", 46);
            CancelButton = btnCancel;
            ResumeLayout(false);
        }
    }
}
