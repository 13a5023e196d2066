/*
 * Records a sale under a chosen date. Staff build an in-memory cart of stocked products and freely
 * priced services, then either send it through the checkout dialog and record it as fully paid, or
 * store it as an unpaid sale tied to a customer. The list _cart is the shared state: the add
 * handlers and the Delete key change it, RefreshCart rebuilds the grid and total from it after
 * every change, and btnSave_Click reads it at the end. The Paid/Unpaid radio buttons choose which
 * save path runs and relabel the save button.
 */
using DalriZo.Models;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    /// <summary>
    /// The form closes itself only after a successful save, so a cancelled dialog or a failed check
    /// leaves the cart as it was for another try.
    /// </summary>
    public class AddPastSaleFom : Form
    {
        /// <summary>
        /// Its Id is passed as the recording user to both the checkout dialog and the save
        /// services.
        /// </summary>
        private readonly User _currentUser;
        /// <summary>
        /// Filled once in LoadProducts. The combo box and the stock check at save both read this
        /// same list, so the stock figures are those from when the form opened.
        /// </summary>
        private List<Product> _products = new();
        /// <summary>
        /// Holds at most one line per product, because btnAddProduct_Click merges repeats. Service
        /// lines have a null ProductId and are never merged.
        /// </summary>
        private List<SaleItem> _cart = new();
        /// <summary>
        /// Stays null until a customer is added here or chosen in checkout. The unpaid path refuses
        /// to save without one.
        /// </summary>
        private Customer? _selectedCustomer = null;

        private System.ComponentModel.IContainer? components = null;
        private ComboBox cmbProducts;
        private TextBox txtQty;
        private Button btnAddProduct;
        private Button btnAddService;
        private DataGridView dgvCart;
        private Button btnAddCustomer;
        private Label lblCustomer;
        private DateTimePicker dtSaleDate;
        private Label lblTotal;
        private Button btnSave;
        private Label label1;
        private Label label2;
        private Label lblServiceName;
        private TextBox txtServiceName;
        private Label lblServicePrice;
        private TextBox txtServicePrice;
        private Label lblServiceCategory;
        private ComboBox cmbServiceCategory;
        private Label label3;
        private Label label4;
        private Label label5;
        private RadioButton rbPaid;
        private RadioButton rbUnpaid;

        public AddPastSaleFom(User currentUser)
        {
            // Must run first, because the theming and loading steps below use the controls it
            // creates.
            InitializeComponent();
            DataGridViewTheme.Apply(dgvCart);

            _currentUser = currentUser;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Add Manual Sale";

            LoadProducts();
            // On an empty cart this still builds the column layout and shows a total of 0.00.
            RefreshCart();
            LoadServiceCategories();

            // Handlers are attached after the label is set from rbPaid, which the designer code
            // checks by default.
            UpdateSaveButtonText();
            rbPaid.CheckedChanged   += rbPaid_CheckedChanged;
            rbUnpaid.CheckedChanged += rbUnpaid_CheckedChanged;
            dgvCart.KeyDown         += dgvCart_KeyDown;
        }

        /// <summary>
        /// Removal works because the grid is bound to a copy of _cart that holds the same SaleItem
        /// references, so Remove finds the object the row shows.
        /// </summary>
        private void dgvCart_KeyDown(object? sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete) return;
            if (dgvCart.CurrentRow == null) return;
            if (dgvCart.CurrentRow.DataBoundItem is not SaleItem item) return;
            var result = CustomQuestionBox.ShowBox(
                "Remove Item",
                $"Are you sure you want to remove '{item.ProductName}' from the cart?");
            if (result != DialogResult.Yes) return;
            _cart.Remove(item);
            RefreshCart();
        }

        /// <summary>
        /// Autocomplete uses a custom list of product names. Clearing SelectedIndex and Text
        /// afterwards undoes the first-item selection that binding makes, so no product starts out
        /// chosen.
        /// </summary>
        private void LoadProducts()
        {
            _products = SalesService.GetAllProducts();
            cmbProducts.DataSource = _products;
            cmbProducts.DisplayMember = "Name";

            cmbProducts.AutoCompleteMode  = AutoCompleteMode.SuggestAppend;
            cmbProducts.AutoCompleteSource = AutoCompleteSource.CustomSource;
            var autoCompleteStrings = new AutoCompleteStringCollection();
            foreach (var p in _products)
                autoCompleteStrings.Add(p.Name);
            cmbProducts.AutoCompleteCustomSource = autoCompleteStrings;

            cmbProducts.SelectedIndex = -1;
            cmbProducts.Text = "";
        }

        private void LoadServiceCategories()
        {
            var categories = ServiceCategoryService.GetAllCategories();
            // Setting DataSource to null first makes the combo box rebind even when it is given a
            // new list.
            cmbServiceCategory.DataSource   = null;
            cmbServiceCategory.DataSource   = categories;
            cmbServiceCategory.SelectedIndex = -1;
            cmbServiceCategory.Text          = "";
        }

        private void UpdateSaveButtonText()
        {
            btnSave.Text = rbPaid.Checked ? "Go to Payment" : "Save Unpaid Sale";
        }

        private void rbPaid_CheckedChanged(object? sender, EventArgs e)
        {
            UpdateSaveButtonText();
        }

        private void rbUnpaid_CheckedChanged(object? sender, EventArgs e)
        {
            UpdateSaveButtonText();
        }

        /// <summary>
        /// A quantity that is not a number, or is zero or less, becomes 1. The stock check counts
        /// what is already in the cart. With stock 5 and 3 in the cart, adding 3 gives 6 and is
        /// rejected with the cart unchanged, while adding 2 raises the existing line to 5. Price
        /// and cost are copied from the product at the moment it is added.
        /// </summary>
        private void btnAddProduct_Click(object? sender, EventArgs e)
        {
            // Only an item picked from the list counts. Typed text that selects nothing makes the
            // click do nothing, with no message.
            var product = cmbProducts.SelectedItem as Product;
            if (product == null) return;

            if (!int.TryParse(txtQty.Text, out var qty)) qty = 1;
            if (qty <= 0) qty = 1;

            var existing = _cart.FirstOrDefault(x => x.ProductId == product.Id);
            int alreadyInCart = existing?.Quantity ?? 0;
            int totalRequested = alreadyInCart + qty;

            // ── Stock validation ──
            if (totalRequested > product.Stock)
            {
                CustomMessageBox.ShowBox(
                    "Stock Error",
                    $"Insufficient stock for '{product.Name}'.\n\n" +
                    $"Available: {product.Stock}\n" +
                    $"Already in cart: {alreadyInCart}\n" +
                    $"Requested: {qty}",
                    CustomMessageType.Warning);
                return;
            }

            if (existing != null)
                existing.Quantity = totalRequested;
            else
            {
                _cart.Add(new SaleItem
                {
                    ProductId   = product.Id,
                    ProductName = product.Name,
                    Quantity    = qty,
                    Price       = product.Price,
                    CostPrice   = product.BuyingPrice
                });
            }

            // Resets the inputs so the next product starts with nothing selected and a quantity of
            // 1.
            cmbProducts.SelectedIndex = -1;
            cmbProducts.Text = "";
            txtQty.Text = "1";

            RefreshCart();
        }

        /// <summary>
        /// Checks run in order: name, then a price that parses and is above zero, then category.
        /// The category is read from the combo box text, so a typed value that is not in the list
        /// is accepted. Each click adds a new line with cost 0, even if it matches an earlier
        /// service.
        /// </summary>
        private void btnAddService_Click(object? sender, EventArgs e)
        {
            var serviceName = txtServiceName.Text.Trim();
            if (string.IsNullOrWhiteSpace(serviceName))
            {
                CustomMessageBox.ShowBox("Service Name Required", "Enter service name.", CustomMessageType.Warning);
                return;
            }

            if (!decimal.TryParse(txtServicePrice.Text, out var servicePrice) || servicePrice <= 0)
            {
                CustomMessageBox.ShowBox("Invalid Price", "Enter valid price.", CustomMessageType.Warning);
                return;
            }

            var serviceCategory = cmbServiceCategory.Text;
            if (string.IsNullOrWhiteSpace(serviceCategory))
            {
                CustomMessageBox.ShowBox("Service Category Required", "Select service category.", CustomMessageType.Warning);
                return;
            }

            // Uses the same quantity box as products, with the same fallback to 1.
            if (!int.TryParse(txtQty.Text, out var qty)) qty = 1;
            if (qty <= 0) qty = 1;

            _cart.Add(new SaleItem
            {
                ProductId       = null,
                ProductName     = serviceName,
                Quantity        = qty,
                Price           = servicePrice,
                CostPrice       = 0m,
                IsService       = true,
                ServiceCategory = serviceCategory
            });

            // The quantity box is not reset here, unlike after adding a product.
            txtServiceName.Text         = "";
            txtServicePrice.Text        = "";
            cmbServiceCategory.SelectedIndex = -1;

            RefreshCart();
        }

        /// <summary>
        /// Rebinds to a fresh copy each time, because a plain List raises no change events and a
        /// changed quantity on an existing line would not show otherwise. All columns are hidden
        /// first, then only name, quantity and price are shown.
        /// </summary>
        private void RefreshCart()
        {
            dgvCart.DataSource = null;
            dgvCart.DataSource = _cart.ToList();
            dgvCart.ClearSelection();

            foreach (DataGridViewColumn c in dgvCart.Columns)
                c.Visible = false;

            if (dgvCart.Columns.Contains("ProductName"))
            {
                dgvCart.Columns["ProductName"].Visible     = true;
                dgvCart.Columns["ProductName"].HeaderText  = "Product";
            }

            if (dgvCart.Columns.Contains("Quantity"))
            {
                dgvCart.Columns["Quantity"].Visible    = true;
                dgvCart.Columns["Quantity"].HeaderText = "Quantity";
            }

            if (dgvCart.Columns.Contains("Price"))
            {
                dgvCart.Columns["Price"].Visible    = true;
                dgvCart.Columns["Price"].HeaderText = "Price";
            }

            // The Total column is unbound, so the Contains check keeps it from being added twice
            // and its cell values are filled in by hand below after each rebind.
            if (!dgvCart.Columns.Contains("LineTotal"))
            {
                var lineTotalCol = new DataGridViewTextBoxColumn
                {
                    Name       = "LineTotal",
                    HeaderText = "Total",
                    ReadOnly   = true
                };
                dgvCart.Columns.Add(lineTotalCol);
                dgvCart.Columns["LineTotal"].DisplayIndex = dgvCart.Columns.Count - 1;
            }
            dgvCart.Columns["LineTotal"].Visible = true;

            foreach (DataGridViewRow row in dgvCart.Rows)
            {
                if (row.DataBoundItem is SaleItem item)
                {
                    var cell = row.Cells["LineTotal"];
                    // For example, price 250 and quantity 3 show as "750.00".
                    var lineTotal = item.Price * item.Quantity;
                    cell.Value = lineTotal.ToString("N2");
                }
            }

            // Sets the display order again after the extra column is added, so it stays product,
            // quantity, price, total.
            if (dgvCart.Columns.Contains("ProductName"))
                dgvCart.Columns["ProductName"].DisplayIndex = 0;
            if (dgvCart.Columns.Contains("Quantity"))
                dgvCart.Columns["Quantity"].DisplayIndex = 1;
            if (dgvCart.Columns.Contains("Price"))
                dgvCart.Columns["Price"].DisplayIndex = 2;
            if (dgvCart.Columns.Contains("LineTotal"))
                dgvCart.Columns["LineTotal"].DisplayIndex = 3;

            // Uses the same price × quantity sum as the line totals, formatted to two decimals.
            lblTotal.Text = $"TOTAL: KES {_cart.Sum(x => x.Price * x.Quantity):N2}";
        }

        private void btnAddCustomer_Click(object? sender, EventArgs e)
        {
            using var form = new AddCustomerForm();
            // Cancelling the dialog keeps any earlier customer. On OK, the returned customer
            // replaces it.
            if (form.ShowDialog(this) != DialogResult.OK) return;

            _selectedCustomer = CustomerService.SaveOrGetCustomer(form.CustomerName, form.Phone);
            lblCustomer.Text  = $"Customer: {_selectedCustomer.Name}";
        }

        private void btnSave_Click(object? sender, EventArgs e)
        {
            // Stock is checked again here against the product list loaded at open. Services, and
            // products not found in that list, are skipped.
            if (_cart.Count == 0)
            {
                CustomMessageBox.ShowBox("Empty Cart", "Cart is empty.", CustomMessageType.Warning);
                return;
            }

            foreach (var item in _cart)
            {
                if (item.IsService) continue;

                var product = _products.FirstOrDefault(p => p.Id == item.ProductId);
                if (product != null && item.Quantity > product.Stock)
                {
                    CustomMessageBox.ShowBox(
                        "Stock Error",
                        $"Insufficient stock for '{product.Name}'.\n\n" +
                        $"Available: {product.Stock}\nRequested: {item.Quantity}",
                        CustomMessageType.Warning);
                    return;
                }
            }

            var subtotalBeforeDiscount = _cart.Sum(x => x.Price * x.Quantity); // gross subtotal
            // The discount is always zero here, so the total equals the gross subtotal.
            var discount = 0m;
            var total = subtotalBeforeDiscount;
            // The picked date becomes the sale's creation time on both paths.
            var createdAt = dtSaleDate.Value;

            if (rbPaid.Checked)
            {
                // The checkout dialog receives a copy of the cart and is pre-filled with any
                // chosen customer.
                using var payForm = new CheckoutPaymentForm(
                    _cart.ToList(),
                    subtotalBeforeDiscount,
                    discount,
                    total,
                    _currentUser.Id,
                    customerId: _selectedCustomer?.Id,
                    customerName: _selectedCustomer?.Name ?? string.Empty,
                    customerPhone: _selectedCustomer?.Phone ?? string.Empty,
                    requireFullPayment: true
                );

                if (payForm.ShowDialog(this) != DialogResult.OK)
                    return;

                // A customer picked during checkout takes precedence, but the save below uses
                // checkout.CustomerId.
                _selectedCustomer = payForm.SelectedCustomer ?? _selectedCustomer;

                var checkout = payForm.CheckoutData;
                if (checkout == null)
                {
                    CustomMessageBox.ShowBox(
                        "Payment Data Unavailable",
                        "The payment information could not be retrieved. The sale has not been saved.",
                        CustomMessageType.Error);
                    return;
                }

                // Only a full payment is saved. A part payment shows the outstanding balance and
                // returns without saving.
                if (checkout.Result != CheckoutPaymentForm.CheckoutResult.Paid)
                {
                    CustomMessageBox.ShowBox(
                        "Full Payment Required",
                        $"This manual sale is marked as Paid, but the payment is still short by KES {checkout.OutstandingBalance:N2}.\n\n" +
                        "Please complete the full payment or cancel the checkout.",
                        CustomMessageType.Warning);
                    return;
                }

                // Records the sale with the date, the cart and the payment split returned by
                // checkout.
                SalesService.ProcessSaleAtomicManual(
                    createdAt,
                    _cart,
                    subtotalBeforeDiscount,
                    discount,
                    total,
                    _currentUser.Id,
                    checkout.CustomerId,
                    checkout.PaymentMethod,
                    checkout.CashAmount,
                    checkout.MpesaAmount
                );

                CustomMessageBox.ShowBox("Sale Completed", "Sale saved successfully.", CustomMessageType.Success);
            }
            else
            {
                // An unpaid sale must belong to a customer, so this path stops if none is
                // selected.
                if (_selectedCustomer == null)
                {
                    CustomMessageBox.ShowBox(
                        "Customer Required",
                        "A customer must be selected before saving a sale as unpaid credit.",
                        CustomMessageType.Warning);
                    return;
                }

                // Creates the unpaid sale first, because every item line below needs its returned
                // id.
                var unpaidSaleId = UnpaidSalesService.CreateUnpaidSale(
                    createdAt,
                    subtotalBeforeDiscount,
                    discount,
                    total,
                    _currentUser.Id,
                    _selectedCustomer.Id
                );

                foreach (var item in _cart)
                {
                    // Service lines carry their name and category and no product id. Product lines
                    // carry only the product id.
                    if (item.IsService)
                        UnpaidSaleItemsService.AddItem(unpaidSaleId, null, item.Quantity, item.Price, true, item.ProductName, item.ServiceCategory);
                    else
                        UnpaidSaleItemsService.AddItem(unpaidSaleId, item.ProductId, item.Quantity, item.Price, false, null, null);
                }

                CustomMessageBox.ShowBox("Sale Saved", "Sale saved as unpaid.", CustomMessageType.Success);
            }

            // Reached only after one of the two save paths has finished.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out the form. rbPaid starts checked and btnSave starts as "Go to Payment", matching
        /// each other. Both radio buttons sit directly on the form, so selecting one clears the
        /// other.
        /// </summary>
        private void InitializeComponent()
        {
            var headerStyle = new DataGridViewCellStyle();
            cmbProducts = new ComboBox();
            txtQty = new TextBox();
            btnAddProduct = new Button();
            btnAddService = new Button();
            dgvCart = new DataGridView();
            btnAddCustomer = new Button();
            lblCustomer = new Label();
            dtSaleDate = new DateTimePicker();
            lblTotal = new Label();
            btnSave = new Button();
            label1 = new Label();
            label2 = new Label();
            lblServiceName = new Label();
            txtServiceName = new TextBox();
            lblServicePrice = new Label();
            txtServicePrice = new TextBox();
            lblServiceCategory = new Label();
            cmbServiceCategory = new ComboBox();
            label3 = new Label();
            label4 = new Label();
            label5 = new Label();
            rbPaid = new RadioButton();
            rbUnpaid = new RadioButton();
            ((System.ComponentModel.ISupportInitialize)dgvCart).BeginInit();
            SuspendLayout();

            // cmbProducts
            cmbProducts.Location = new Point(20, 26);
            cmbProducts.Name = "cmbProducts";
            cmbProducts.Size = new Size(300, 23);
            cmbProducts.TabIndex = 0;

            // txtQty
            txtQty.Location = new Point(337, 26);
            txtQty.Name = "txtQty";
            txtQty.Size = new Size(60, 23);
            txtQty.TabIndex = 1;
            txtQty.Text = "1";

            // btnAddProduct
            btnAddProduct.BackColor = Color.Cyan;
            btnAddProduct.Location = new Point(415, 22);
            btnAddProduct.Name = "btnAddProduct";
            btnAddProduct.Size = new Size(120, 29);
            btnAddProduct.TabIndex = 2;
            btnAddProduct.Text = "Add Product";
            btnAddProduct.UseVisualStyleBackColor = false;
            btnAddProduct.Click += btnAddProduct_Click;

            // btnAddService
            btnAddService.BackColor = Color.Teal;
            btnAddService.Location = new Point(213, 478);
            btnAddService.Name = "btnAddService";
            btnAddService.Size = new Size(158, 31);
            btnAddService.TabIndex = 13;
            btnAddService.Text = "Add Service";
            btnAddService.UseVisualStyleBackColor = false;
            btnAddService.Click += btnAddService_Click;

            // dgvCart
            dgvCart.AllowUserToAddRows = false;
            dgvCart.AllowUserToDeleteRows = false;
            dgvCart.AllowUserToResizeRows = false;
            dgvCart.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvCart.BackgroundColor = Color.White;
            dgvCart.BorderStyle = BorderStyle.None;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
            headerStyle.ForeColor = SystemColors.WindowText;
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            dgvCart.ColumnHeadersDefaultCellStyle = headerStyle;
            dgvCart.ColumnHeadersHeight = 35;
            dgvCart.EnableHeadersVisualStyles = false;
            dgvCart.Location = new Point(20, 60);
            dgvCart.MultiSelect = false;
            dgvCart.Name = "dgvCart";
            dgvCart.ReadOnly = true;
            dgvCart.RowHeadersVisible = false;
            dgvCart.RowTemplate.Height = 32;
            dgvCart.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvCart.Size = new Size(515, 200);
            dgvCart.TabIndex = 3;

            // btnAddCustomer
            btnAddCustomer.BackColor = Color.Cyan;
            btnAddCustomer.Location = new Point(416, 336);
            btnAddCustomer.Name = "btnAddCustomer";
            btnAddCustomer.Size = new Size(94, 30);
            btnAddCustomer.TabIndex = 5;
            btnAddCustomer.Text = "Add Customer";
            btnAddCustomer.UseVisualStyleBackColor = false;
            btnAddCustomer.Click += btnAddCustomer_Click;

            // lblCustomer
            lblCustomer.BackColor = Color.White;
            lblCustomer.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            lblCustomer.Location = new Point(19, 336);
            lblCustomer.Name = "lblCustomer";
            lblCustomer.Size = new Size(391, 30);
            lblCustomer.TabIndex = 6;
            lblCustomer.Text = "Customer: None";
            lblCustomer.TextAlign = ContentAlignment.MiddleLeft;

            // dtSaleDate
            dtSaleDate.Location = new Point(20, 280);
            dtSaleDate.Name = "dtSaleDate";
            dtSaleDate.Size = new Size(200, 23);
            dtSaleDate.TabIndex = 4;

            // lblTotal
            lblTotal.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            lblTotal.Location = new Point(235, 272);
            lblTotal.Name = "lblTotal";
            lblTotal.Size = new Size(200, 40);
            lblTotal.TabIndex = 9;
            lblTotal.Text = "TOTAL: KES 0";
            lblTotal.TextAlign = ContentAlignment.MiddleLeft;

            // btnSave
            btnSave.BackColor = Color.Cyan;
            btnSave.Location = new Point(107, 592);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(354, 48);
            btnSave.TabIndex = 10;
            btnSave.Text = "Go to Payment";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += btnSave_Click;

            // label1
            label1.AutoSize = true;
            label1.Location = new Point(342, 9);
            label1.Name = "label1";
            label1.Size = new Size(53, 15);
            label1.TabIndex = 11;
            label1.Text = "Quantity";

            // label2
            label2.AutoSize = true;
            label2.Location = new Point(22, 8);
            label2.Name = "label2";
            label2.Size = new Size(92, 15);
            label2.TabIndex = 12;
            label2.Text = "Search Products";

            // lblServiceName
            lblServiceName.AutoSize = true;
            lblServiceName.Location = new Point(21, 401);
            lblServiceName.Name = "lblServiceName";
            lblServiceName.Size = new Size(79, 15);
            lblServiceName.TabIndex = 14;
            lblServiceName.Text = "Service Name";

            // txtServiceName
            txtServiceName.Location = new Point(22, 420);
            txtServiceName.Name = "txtServiceName";
            txtServiceName.PlaceholderText = "Same name as Category";
            txtServiceName.Size = new Size(137, 23);
            txtServiceName.TabIndex = 15;

            // lblServicePrice
            lblServicePrice.AutoSize = true;
            lblServicePrice.Location = new Point(196, 424);
            lblServicePrice.Name = "lblServicePrice";
            lblServicePrice.Size = new Size(33, 15);
            lblServicePrice.TabIndex = 16;
            lblServicePrice.Text = "Price";

            // txtServicePrice
            txtServicePrice.Location = new Point(235, 421);
            txtServicePrice.Name = "txtServicePrice";
            txtServicePrice.Size = new Size(94, 23);
            txtServicePrice.TabIndex = 17;
            txtServicePrice.TextAlign = HorizontalAlignment.Right;

            // lblServiceCategory
            lblServiceCategory.AutoSize = true;
            lblServiceCategory.Location = new Point(353, 424);
            lblServiceCategory.Name = "lblServiceCategory";
            lblServiceCategory.Size = new Size(55, 15);
            lblServiceCategory.TabIndex = 18;
            lblServiceCategory.Text = "Category";

            // cmbServiceCategory
            cmbServiceCategory.FormattingEnabled = true;
            cmbServiceCategory.Location = new Point(414, 420);
            cmbServiceCategory.Name = "cmbServiceCategory";
            cmbServiceCategory.Size = new Size(121, 23);
            cmbServiceCategory.TabIndex = 19;

            // label3
            label3.AutoSize = true;
            label3.Location = new Point(43, 359);
            label3.Name = "label3";
            label3.Size = new Size(467, 15);
            label3.TabIndex = 20;
            label3.Text = "____________________________________________________________________________________________";

            // label4
            label4.AutoSize = true;
            label4.Font = new Font("Segoe UI", 9f, FontStyle.Bold | FontStyle.Underline);
            label4.Location = new Point(216, 375);
            label4.Name = "label4";
            label4.Size = new Size(89, 15);
            label4.TabIndex = 21;
            label4.Text = "ADD SERVICES";

            // label5
            label5.AutoSize = true;
            label5.Location = new Point(43, 525);
            label5.Name = "label5";
            label5.Size = new Size(467, 15);
            label5.TabIndex = 22;
            label5.Text = "____________________________________________________________________________________________";

            // rbPaid
            rbPaid.AutoSize = true;
            rbPaid.Checked = true;
            rbPaid.Location = new Point(196, 556);
            rbPaid.Name = "rbPaid";
            rbPaid.Size = new Size(48, 19);
            rbPaid.TabIndex = 23;
            rbPaid.TabStop = true;
            rbPaid.Text = "Paid";
            rbPaid.UseVisualStyleBackColor = true;

            // rbUnpaid
            rbUnpaid.AutoSize = true;
            rbUnpaid.Location = new Point(296, 556);
            rbUnpaid.Name = "rbUnpaid";
            rbUnpaid.Size = new Size(63, 19);
            rbUnpaid.TabIndex = 24;
            rbUnpaid.Text = "Unpaid";
            rbUnpaid.UseVisualStyleBackColor = true;

            // form
            BackColor = Color.Plum;
            ClientSize = new Size(560, 661);
            Controls.Add(btnAddCustomer);
            Controls.Add(lblCustomer);
            Controls.Add(label5);
            Controls.Add(label4);
            Controls.Add(label3);
            Controls.Add(cmbServiceCategory);
            Controls.Add(lblServiceCategory);
            Controls.Add(txtServicePrice);
            Controls.Add(lblServicePrice);
            Controls.Add(txtServiceName);
            Controls.Add(lblServiceName);
            Controls.Add(label2);
            Controls.Add(label1);
            Controls.Add(cmbProducts);
            Controls.Add(txtQty);
            Controls.Add(btnAddProduct);
            Controls.Add(btnAddService);
            Controls.Add(dgvCart);
            Controls.Add(dtSaleDate);
            Controls.Add(lblTotal);
            Controls.Add(rbPaid);
            Controls.Add(rbUnpaid);
            Controls.Add(btnSave);
            MaximizeBox = false;
            Name = "AddSaleForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            Text = "Add Manual Sale";
            ((System.ComponentModel.ISupportInitialize)dgvCart).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
