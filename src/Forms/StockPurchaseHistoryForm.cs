/*
 * Lists saved supplier purchases, newest first, filtered by supplier, product name and an optional
 * date range (SupplierPurchaseService.GetPurchaseHistory). Hovering a purchase shows its lines as
 * a tooltip (GetPurchaseItemsDisplay); selecting it shows its header (GetPurchaseDetails) and its
 * lines (GetPurchaseItems) below. Delete reverses the purchase's stock and removes it through
 * DeletePurchase, which allows administrators only and reports every outcome as a message.
 */
using DalriZo.Models;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    public class StockPurchaseHistoryForm : Form
    {
        /// <summary>
        /// It is handed to DeletePurchase, which makes the administrator check.
        /// </summary>
        private readonly User _currentUser;

        private ComboBox cmbSupplier = null!;
        private TextBox txtProduct = null!;
        private DateTimePicker dtFrom = null!;
        private DateTimePicker dtTo = null!;
        private Button btnSearch = null!;
        private Button btnDelete = null!;
        private DataGridView dgvPurchases = null!;
        private Label lblDetails = null!;
        private DataGridView dgvItems = null!;

        public StockPurchaseHistoryForm(User currentUser)
        {
            // Controls must exist before the themes, bindings and handlers below.
            InitializeComponent();
            DataGridViewTheme.Apply(dgvPurchases);
            DataGridViewTheme.Apply(dgvItems);
            _currentUser = currentUser;

            var suppliers = SupplierService.GetAllSuppliers();
            // A placeholder with Id 0 heads the list, and LoadHistory turns Id 0 into no supplier
            // filter. Binding after the insert makes it the first, selected item.
            suppliers.Insert(0, new Supplier { Id = 0, Name = "All Suppliers" });
            cmbSupplier.DataSource = suppliers;
            cmbSupplier.DisplayMember = "Name";
            cmbSupplier.ValueMember = "Id";

            dgvPurchases.DataBindingComplete += (s, e) => ConfigurePurchaseColumns();
            // The lines grid hides the product Id after every binding, including the empty list
            // shown when nothing is selected.
            dgvItems.DataBindingComplete += (s, e) => dgvItems.Columns["ProductId"].Visible = false;
            dgvPurchases.SelectionChanged += (s, e) => ShowDetails(SelectedPurchase());
            // Tooltip text is requested on hover, so each request makes a service call for that
            // purchase's lines.
            dgvPurchases.CellToolTipTextNeeded += (s, e) =>
            {
                // RowIndex is -1 for the header row, which has no purchase.
                if (e.RowIndex >= 0 && dgvPurchases.Rows[e.RowIndex].DataBoundItem is PurchaseHistoryItem purchase)
                {
                    e.ToolTipText = SupplierPurchaseService.GetPurchaseItemsDisplay(purchase.PurchaseId);
                }
            };

            // This runs last because it reads cmbSupplier.SelectedValue, which exists only after
            // the supplier list is bound.
            LoadHistory();
        }

        /// <summary>
        /// Applies the filters; a supplier of "All", a blank product and an unticked date leave
        /// their filter out.
        /// </summary>
        private void LoadHistory()
        {
            // With ValueMember Id, the selected value is the supplier's int Id, or 0 for All
            // Suppliers.
            int supplierId = (int)cmbSupplier.SelectedValue;

            // Date drops the time of day, so a From picked at 14:30 is passed as midnight of that
            // day; an unticked picker passes null.
            dgvPurchases.DataSource = SupplierPurchaseService.GetPurchaseHistory(
                supplierId == 0 ? null : supplierId,
                txtProduct.Text,
                dtFrom.Checked ? dtFrom.Value.Date : null,
                dtTo.Checked ? dtTo.Value.Date : null);
            // Rebinding may change or drop the selection, so the details, lines and Delete button
            // are brought in line with it.
            ShowDetails(SelectedPurchase());
        }

        /// <summary>Hides the ids and formats dates and amounts after each binding.</summary>
        private void ConfigurePurchaseColumns()
        {
            dgvPurchases.Columns["PurchaseId"].Visible = false;
            dgvPurchases.Columns["SupplierId"].Visible = false;
            dgvPurchases.Columns["PurchaseNumber"].HeaderText = "Purchase No";
            dgvPurchases.Columns["SupplierName"].HeaderText = "Supplier";
            dgvPurchases.Columns["PurchaseDate"].HeaderText = "Date";
            // Dates show as year, month and day with no time.
            dgvPurchases.Columns["PurchaseDate"].DefaultCellStyle.Format = "yyyy-MM-dd";
            dgvPurchases.Columns["GrandTotal"].HeaderText = "Grand Total";
            dgvPurchases.Columns["SupplierInvoice"].HeaderText = "Supplier Invoice";
            dgvPurchases.Columns["GrandTotal"].DefaultCellStyle.Format = "N2";
        }

        private PurchaseHistoryItem? SelectedPurchase()
        {
            // MultiSelect is off, so any selection is exactly one row; no selection gives null.
            return dgvPurchases.SelectedRows.Count == 1
                ? dgvPurchases.SelectedRows[0].DataBoundItem as PurchaseHistoryItem
                : null;
        }

        private void ShowDetails(PurchaseHistoryItem? purchase)
        {
            // No details are fetched without a purchase, and a null header shows the prompt text.
            var header = purchase == null ? null : SupplierPurchaseService.GetPurchaseDetails(purchase.PurchaseId);

            lblDetails.Text = header == null
                ? "Select a purchase to see its details."
                : $"Purchase: {header.PurchaseNumber}\nSupplier: {header.SupplierName}\n" +
                  $"Invoice: {header.SupplierInvoice ?? "-"}\nDate: {header.PurchaseDate:yyyy-MM-dd}\n" +
                  $"Recorded by: {header.CreatedBy}\nLines: {header.ItemsCount}\nTotal: KES {header.GrandTotal:N2}";

            // An empty typed list keeps the lines grid's columns, including ProductId, which the
            // DataBindingComplete handler hides.
            dgvItems.DataSource = purchase == null
                ? new List<PurchaseDetailsItem>()
                : SupplierPurchaseService.GetPurchaseItems(purchase.PurchaseId);
            // Delete is usable only while a purchase is shown.
            btnDelete.Enabled = purchase != null;
        }

        private void btnDelete_Click(object? sender, EventArgs e)
        {
            // The selection is read again at click time.
            var purchase = SelectedPurchase();

            if (purchase == null
                || CustomQuestionBox.ShowBox("Delete Purchase",
                    $"Delete purchase {purchase.PurchaseNumber} and remove its stock again?") != DialogResult.Yes)
            {
                return;
            }

            // The result carries Success and a Message; a refusal, including one for a user who is
            // not an administrator, comes back as a message and not as an exception.
            var result = SupplierPurchaseService.DeletePurchase(purchase.PurchaseId, _currentUser);

            CustomMessageBox.ShowBox(
                result.Success ? "Purchase Deleted" : "Unable to Delete Purchase",
                result.Message,
                result.Success ? CustomMessageType.Success : CustomMessageType.Warning);

            // On failure the list is left as it is.
            if (result.Success)
            {
                LoadHistory();
            }
        }

        /// <summary>
        /// Builds the filter bar on top, the details (header text and lines grid) docked at the
        /// bottom, and the purchase list filling the middle.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            var filters = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 46, Padding = new Padding(8, 8, 8, 0) };

            T Add<T>(string? caption, T control) where T : Control
            {
                if (caption != null)
                {
                    filters.Controls.Add(new Label { Text = caption, AutoSize = true, Margin = new Padding(6, 8, 2, 0) });
                }

                filters.Controls.Add(control);
                return control;
            }

            cmbSupplier = Add("Supplier:", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 });
            txtProduct = Add("Product:", new TextBox { Width = 160, Margin = new Padding(0, 4, 0, 0) });
            dtFrom = Add("From:", new DateTimePicker { Format = DateTimePickerFormat.Short, ShowCheckBox = true, Checked = false, Width = 130 });
            dtTo = Add("To:", new DateTimePicker { Format = DateTimePickerFormat.Short, ShowCheckBox = true, Checked = false, Width = 130 });
            btnSearch = Add(null, new Button { Text = "Search", AutoSize = true, Height = 30 });
            btnSearch.Click += (s, e) => LoadHistory();
            btnDelete = Add(null, new Button { Text = "Delete Purchase", AutoSize = true, Height = 30 });
            btnDelete.Click += btnDelete_Click;

            DataGridView NewGrid() => new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };

            var details = new Panel { Dock = DockStyle.Bottom, Height = 220 };
            lblDetails = new Label { Dock = DockStyle.Left, Width = 300, Padding = new Padding(10), Font = new Font("Segoe UI", 9.5F) };
            dgvItems = NewGrid();
            details.Controls.Add(dgvItems);
            details.Controls.Add(lblDetails);

            dgvPurchases = NewGrid();

            Controls.Add(dgvPurchases);
            Controls.Add(details);
            Controls.Add(filters);

            BackColor = Color.White;
            ClientSize = new Size(1100, 640);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Stock Purchase History";

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
