/*
 * Runs the cashier's checkout window. Products are found either by scanning a barcode or by typing
 * a name against a cached product list. Each one is checked against fresh stock and then placed in
 * an in-memory cart shown in a grid. The cart, the attached customer and the cart discount are the
 * shared state; RefreshCart rebinds the grid and the customer label from them and calls
 * UpdateTotal to redraw the totals, and a discount change calls UpdateTotal alone. Checkout sends
 * the cart into either a credit flow or a payment dialog, records the sale through a service, and
 * only then clears all three. Two timers run backup and installation tracking in the background.
 */
using DalriZo.Models;
using DalriZo.Services;
using DalriZo.UI;
using DalriZo.Common;
using UpdateService = DalriZo.Services.UpdateService;

namespace DalriZo.Forms
{
    public partial class MainForm : Form
    {
        /// <summary>
        /// The signed-in user: its Id is stamped on every sale, and the user is passed to each
        /// screen opened here and to installation tracking.
        /// </summary>
        private readonly User _currentUser;
        /// <summary>
        /// Holds one entry per product, because adding a product that is already in the cart raises
        /// that line's quantity instead. Services are always added as new entries with no
        /// ProductId.
        /// </summary>
        private readonly List<SaleItem> _cart = new();
        /// <summary>
        /// Snapshot of all products, reloaded whenever the window is activated. It feeds name
        /// suggestions and supplies a cart line's barcode when its quantity is raised. Its stock
        /// can be stale, so every stock check re-reads the product first.
        /// </summary>
        private List<Product> _products = new();
        /// <summary>
        /// Customer attached to the current sale; null means none. It is reset after each completed
        /// sale and on Clear Cart.
        /// </summary>
        private Customer? _selectedCustomer;
        private System.Windows.Forms.Timer? _autoBackupTimer;
        private System.Windows.Forms.Timer? _installationTrackingTimer;
        /// <summary>
        /// Set while a sync is running so that a timer tick cannot start a second one. A plain bool
        /// is enough because Windows Forms timer ticks and the await continuations here run on the
        /// UI thread.
        /// </summary>
        private bool _installationTrackingInProgress;

        // Discount state
        private CartDiscount _cartDiscount = new();
        public MainForm(User currentUser)
        {
            // Creates the controls; everything below touches them, so this must come first.
            InitializeComponent();
            FormClosed += MainForm_FormClosed;
            ProEditionIcon.Visible = true;

            // Marks the buttons of gated features. Their click handlers still check IsAllowed
            // themselves before doing anything.
            DemoFeatureService.ApplyLockIndicator(btnAddManualSale, DemoFeature.AddPastSale);
            DemoFeatureService.ApplyLockIndicator(btnApplyDiscount, DemoFeature.ApplyDiscount);
            DemoFeatureService.ApplyLockIndicator(btnAddService, DemoFeature.AddService);

            Text = ApplicationInfo.MainWindowTitle;

            DataGridViewTheme.Apply(dgvCart);

            // Must be assigned before SyncInstallationTrackingAsync runs below, because that
            // method passes the user on.
            _currentUser = currentUser;

            // Hooked before the first RefreshCart so that the very first binding already gets the
            // column-order handling.
            dgvCart.DataBindingComplete += dgvCart_DataBindingComplete;
            LoadProductsCache();

            txtBarcode.KeyDown += txtBarcode_KeyDown;
            txtBarcode.TextChanged += txtBarcode_TextChanged;
            lstSuggestions.KeyDown += lstSuggestions_KeyDown;
            lstSuggestions.Click += lstSuggestions_Click;
            dgvCart.KeyDown += dgvCart_KeyDown;
            dgvCart.CellContentClick += dgvCart_CellContentClick;
            Activated += MainForm_Activated;
            _autoBackupTimer = new System.Windows.Forms.Timer();
            _autoBackupTimer.Interval = 600000; // 10 minutes
            // A Windows Forms timer raises Tick on the UI thread, so the backup call runs there
            // alongside the form's own event handlers.
            _autoBackupTimer.Tick += (s, e) =>
            {
                BackupService.RunAutoBackup();
            };
            _autoBackupTimer.Start();

            // Starts one sync right away without awaiting it. The method catches every exception
            // itself, so nothing escapes from the discarded task.
            SyncInstallationTrackingAsync();
            _installationTrackingTimer = new System.Windows.Forms.Timer();
            _installationTrackingTimer.Interval = 900000; // 15 minutes
            // When a tick arrives while an earlier sync is still running, the in-progress flag
            // makes this call return at once.
            _installationTrackingTimer.Tick += async (s, e) => await SyncInstallationTrackingAsync();
            _installationTrackingTimer.Start();

            // The first call shows the empty-cart label and zero totals before any product is
            // added.
            RefreshCart();
        }

        /// <summary>
        /// Replaces the whole cache with a new list. Cart lines are not touched, so they keep the
        /// prices they had when they were added.
        /// </summary>
        private void LoadProductsCache()
        {
            _products = SalesService.GetAllProducts();
        }


        /// <summary>
        /// Activated fires on every return to this window, including after each modal dialog
        /// closes. That way suggestions pick up stock and product changes made elsewhere.
        /// </summary>
        private void MainForm_Activated(object? sender, EventArgs e)
        {
            LoadProductsCache();
        }

        private void txtBarcode_TextChanged(object sender, EventArgs e)
        {
            // Input made only of digits, such as 6001234, is treated as a barcode still being
            // typed and gets no suggestions. Input such as 12a is searched as a name.
            var input = txtBarcode.Text.Trim();

            // Barcodes never show suggestions
            if (string.IsNullOrWhiteSpace(input) ||
                input.All(char.IsDigit))
            {
                lstSuggestions.Visible = false;
                return;
            }

            // Only active products whose names contain the input are kept. Names that start with
            // the input come first, then the rest by how early the match occurs, up to ten in all.
            // Example for "mil": Milk (starts with it), then Camilla (index 2), then Soy Milk
            // (index 4).
            var filtered = _products
                .Where(p => p.IsActive)
                .Where(p => p.Name.Contains(input, StringComparison.OrdinalIgnoreCase))
                .OrderBy(p => p.Name.StartsWith(input, StringComparison.OrdinalIgnoreCase) ? 0 : 1)
                .ThenBy(p => p.Name.IndexOf(input, StringComparison.OrdinalIgnoreCase))
                .Take(10)
                .ToList();

            if (filtered.Count == 0)
            {
                lstSuggestions.Visible = false;
                return;
            }

            // Anonymous items keep the Product next to its display text. The list handlers read
            // that Product back through dynamic.
            var suggestionSource = filtered
                .Select(p => new
                {
                    Product = p,
                    Display = p.Name + $" (Stock: {p.Stock})"
                })
                .ToList();

            // The list is rebound with a new source on every keystroke that has matches.
            lstSuggestions.DataSource = suggestionSource;
            lstSuggestions.DisplayMember = "Display";
            lstSuggestions.ValueMember = "Product";

            lstSuggestions.Visible = true;
        }

        /// <summary>
        /// Down arrow moves focus into a visible suggestion list and selects its first entry. Only
        /// Enter goes on to the barcode lookup below.
        /// </summary>
        private void txtBarcode_KeyDown(object? sender, KeyEventArgs e)
        {
            // 🔽 Move to suggestions
            if (e.KeyCode == Keys.Down && lstSuggestions.Visible)
            {
                lstSuggestions.Focus();
                lstSuggestions.SelectedIndex = 0;
                return;
            }

            if (e.KeyCode != Keys.Enter)
                return;

            // The text is read and cleared before the lookup, so the box is already empty for the
            // next scan even when the lookup fails.
            var input = txtBarcode.Text.Trim();
            txtBarcode.Clear();
            lstSuggestions.Visible = false;
            if (string.IsNullOrWhiteSpace(input))
                return;

            // Enter always looks up the text as a barcode. A product typed by name can only be
            // added by picking it from the suggestion list.
            var product = SalesService.GetProductByBarcode(input);

            if (product == null)
            {
                CustomMessageBox.ShowBox(
                    "Product Not Found",
                    "No product matches the barcode or search value you entered.",
                    CustomMessageType.Warning);
                return;
            }

            if (!product.IsActive)
            {
                CustomMessageBox.ShowBox(
                    "Product Disabled",
                    $"'{product.Name}' is currently disabled and cannot be added to the cart.",
                    CustomMessageType.Warning);
                return;
            }

            // true adds one unit with no quantity prompt.
            AddProductToCart(product, true); // 👈 barcode scan - no quantity prompt
        }

        private void lstSuggestions_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter && lstSuggestions.SelectedItem != null)
            {
                // dynamic is used to read the anonymous item's Product property. If that item
                // shape is renamed, this throws at run time rather than failing to compile.
                Product product = ((dynamic)lstSuggestions.SelectedItem).Product;
                AddProductToCart(product, false);

                // After the add, focus goes back to the barcode box so that the next scan lands
                // there.
                txtBarcode.Clear();
                txtBarcode.Focus();
                lstSuggestions.Visible = false;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Escape closes the list without adding anything and returns focus to the barcode
                // box.
                lstSuggestions.Visible = false;
                txtBarcode.Focus();
            }
        }

        /// <summary>
        /// Mouse counterpart of pressing Enter in the list: it adds the clicked product through the
        /// quantity prompt.
        /// </summary>
        private void lstSuggestions_Click(object? sender, EventArgs e)
        {
            if (lstSuggestions.SelectedItem != null)
            {
                Product product = ((dynamic)lstSuggestions.SelectedItem).Product;
                AddProductToCart(product, false);

                txtBarcode.Clear();
                txtBarcode.Focus();
                lstSuggestions.Visible = false;
            }
        }

        /// <summary>
        /// Every product add ends here. The steps are: active check, fresh stock read, quantity (1
        /// for a scan, otherwise prompted), a check of the combined cart quantity against stock,
        /// then merge or append and refresh. Any failed step shows a warning and leaves the cart
        /// unchanged.
        /// </summary>
        private void AddProductToCart(Product product, bool isScan)
        {
            if (!product.IsActive)
            {
                CustomMessageBox.ShowBox(
                    "Product Disabled",
                    $"'{product.Name}' is currently disabled and cannot be added to the cart.",
                    CustomMessageType.Warning);
                return;
            }

            // ✅ STOCK VALIDATION
            var freshProduct = SalesService.GetProductByBarcode(product.Barcode);

            // The product is re-read by barcode because the passed instance may be a stale cache
            // entry. A null result means the barcode no longer resolves.
            if (freshProduct == null)
            {
                CustomMessageBox.ShowBox(
                    "Product Unavailable",
                    "The selected product is no longer available. Please refresh the product list and try again.",
                    CustomMessageType.Warning);
                return;
            }

            // Copies the fresh stock onto the passed instance. When that instance came from
            // suggestions it is the cached object, so the cache shows the new stock too.
            product.Stock = freshProduct.Stock;
            if (product.Stock <= 0)
            {
                CustomMessageBox.ShowBox(
                    "Out of Stock",
                    $"'{product.Name}' is currently out of stock and cannot be added to the cart.",
                    CustomMessageType.Warning);
                return;
            }

            int quantityToAdd;

            if (isScan)
            {
                quantityToAdd = 1; // 👈 Barcode scan always adds 1
            }
            else
            {
                // 👈 Manual add - show quantity prompt
                using var prompt = new QuantityPromptForm(product.Name, product.Price, product.Stock, product.UnitOfMeasure);
                // Cancelling the prompt adds nothing.
                if (prompt.ShowDialog(this) != DialogResult.OK)
                    return;

                quantityToAdd = prompt.SelectedQuantity;
            }

            var existing = _cart.FirstOrDefault(x => x.ProductId == product.Id);

            // The existing line quantity and the new amount are checked against stock together.
            // Example: stock 5, cart already holds 3, prompt asks for 3, so 6 > 5 shows the
            // warning and the cart stays at 3.
            int requestedQuantity = (existing?.Quantity ?? 0) + quantityToAdd;

            if (requestedQuantity > product.Stock)
            {
                var existingQuantity = existing?.Quantity ?? 0;

                CustomMessageBox.ShowBox(
                    "Insufficient Stock",
                    $"Only {product.Stock} item(s) are available.\n\n" +
                    $"You already have {existingQuantity} item(s) in the cart.",
                                    CustomMessageType.Warning
                );
                return;
            }

            if (existing != null)
            {
                // Merges into the existing line instead of creating a duplicate line for the same
                // product.
                existing.Quantity = requestedQuantity;
            }
            else
            {
                // Price and cost are copied at add time, so later changes to the cached product do
                // not alter this line.
                _cart.Add(new SaleItem
                {
                    ProductId = product.Id,
                    ProductName = product.Name,
                    Quantity = quantityToAdd,
                    Price = product.Price,
                    CostPrice = product.BuyingPrice
                });
            }

            RefreshCart();
        }

        /// <summary>
        /// Rebuilds the grid from the cart, hides internal columns, adds the computed total and
        /// Remove columns, updates the empty and customer labels, and recalculates the totals.
        /// </summary>
        private void RefreshCart()
        {
            // Clearing the source and binding a new copy makes the grid rebuild its rows from the
            // current cart. The copy holds the same SaleItem objects, so edits made through
            // DataBoundItem change the cart itself.
            dgvCart.DataSource = null;
            dgvCart.DataSource = _cart.ToList();

            // Hide unnecessary columns
            if (dgvCart.Columns.Contains("Id"))
                dgvCart.Columns["Id"].Visible = false;
            if (dgvCart.Columns.Contains("SaleId"))
                dgvCart.Columns["SaleId"].Visible = false;
            if (dgvCart.Columns.Contains("ServiceCategory"))
                dgvCart.Columns["ServiceCategory"].Visible = false;
            if (dgvCart.Columns.Contains("DisplayName"))
                dgvCart.Columns["DisplayName"].Visible = false;
            if (dgvCart.Columns.Contains("ProductId"))
                dgvCart.Columns["ProductId"].Visible = false;
            if (dgvCart.Columns.Contains("CostPrice"))
                dgvCart.Columns["CostPrice"].Visible = false;

            // Set column headers
            if (dgvCart.Columns.Contains("ProductName"))
                dgvCart.Columns["ProductName"].HeaderText = "Product";
            if (dgvCart.Columns.Contains("Quantity"))
                dgvCart.Columns["Quantity"].HeaderText = "Qty";
            if (dgvCart.Columns.Contains("Price"))
                dgvCart.Columns["Price"].HeaderText = "Price";
            if (dgvCart.Columns.Contains("IsService"))
                dgvCart.Columns["IsService"].HeaderText = "Charge as Service";

            // Add LineTotal column (calculated Price * Quantity)
            if (!dgvCart.Columns.Contains("LineTotal"))
            {
                // LineTotal is not bound, so it is created only once and kept across rebinds. Its
                // cells come back empty after each rebind, which is why the loop below fills them
                // every time.
                var lineTotalColumn = new DataGridViewTextBoxColumn
                {
                    Name = "LineTotal",
                    HeaderText = "Total",
                    ReadOnly = true
                };
                dgvCart.Columns.Add(lineTotalColumn);
                lineTotalColumn.DisplayIndex = dgvCart.Columns.Count - 1;
            }

            // Populate LineTotal for all rows
            foreach (DataGridViewRow row in dgvCart.Rows)
            {
                if (row.DataBoundItem is SaleItem item)
                {
                    // Example: price 120 and quantity 3 give 360, shown as 360.00 with the current
                    // culture's grouping.
                    decimal lineTotal = item.Price * item.Quantity;
                    row.Cells["LineTotal"].Value = lineTotal.ToString("N2");
                }
            }

            // Add Remove action column
            if (!dgvCart.Columns.Contains("RemoveAction"))
            {
                var removeColumn = new DataGridViewButtonColumn
                {
                    Name = "RemoveAction",
                    HeaderText = "Action",
                    Text = "Remove",
                    UseColumnTextForButtonValue = true,
                    ReadOnly = true
                };
                dgvCart.Columns.Add(removeColumn);
            }
            // The display index is reassigned on every refresh, not only when the column is
            // created, so the Remove button always ends up as the last column.
            dgvCart.Columns["RemoveAction"].DisplayIndex = dgvCart.Columns.Count - 1;
            // Mono shares the width among the visible columns only when the grid lays out.
            dgvCart.PerformLayout();

            lblEmpty.Visible = _cart.Count == 0;
            // A customer with no name is shown as N/A, followed by the phone number.
            lblCustomer.Text = _selectedCustomer == null
                ? "Customer: None"
                : $"Customer: {_selectedCustomer.Name ?? "N/A"} | {_selectedCustomer.Phone}";
            // Totals come from _cart directly, not from the grid cells.
            UpdateTotal();
        }

        /// <summary>
        /// Rebinding drops the selection. This finds the row by ProductId and makes it current, so
        /// repeated +/- keys keep acting on the same line. An id of 0 matches no row.
        /// </summary>
        private void RestoreCartSelection(int productId)
        {
            foreach (DataGridViewRow row in dgvCart.Rows)
            {
                if (row.DataBoundItem is SaleItem item && item.ProductId == productId)
                {
                    row.Selected = true;
                    dgvCart.CurrentCell = row.Cells[0];
                    break;
                }
            }
        }

        private void UpdateTotal()
        {
            decimal subtotal = _cart.Sum(x => x.Price * x.Quantity);
            decimal discountAmount = _cartDiscount.CalculatedAmount;
            // The total is never negative. Example: subtotal 500 with a 600 discount gives 0.
            decimal total = Math.Max(0, subtotal - discountAmount);

            // Update the labels
            lblSubtotalValue.Text = $"KES {subtotal:N2}";
            // With no discount the value shows 0.00 without the minus sign, and the remove link is
            // hidden.
            lblDiscountValue.Text = discountAmount > 0 ? $"-KES {discountAmount:N2}" : "KES 0.00";
            lnkRemoveDiscount.Visible = discountAmount > 0;
            lblTotal.Text = $"TOTAL: KES {total:N2}";
        }

        private void dgvCart_CellContentClick(object? sender, DataGridViewCellEventArgs e)
        {
            // Index -1 is a header row or header column.
            if (e.RowIndex < 0 || e.ColumnIndex <0)
                return;

            // Only clicks on the Remove button column act; clicks on other cells do nothing here.
            if (dgvCart.Columns[e.ColumnIndex].Name != "RemoveAction")
                return;

            if (dgvCart.Rows[e.RowIndex].DataBoundItem is not SaleItem item)
                return;

            DialogResult result = CustomQuestionBox.ShowBox("Remove Item", $"Are you sure you want to remove '{item.ProductName}' from the cart?");
            if (result != DialogResult.Yes)
                return;

            // Removes this exact entry by reference, not every line with the same name.
            _cart.Remove(item);
            RefreshCart();
        }

        /// <summary>
        /// Plus and minus keys change the current line's quantity, and Delete removes the line
        /// after confirmation. The product id is captured first because RefreshCart rebinds the
        /// rows.
        /// </summary>
        private void dgvCart_KeyDown(object sender, KeyEventArgs e)
        {
            if (dgvCart.CurrentRow == null)
                return;

            var item = dgvCart.CurrentRow.DataBoundItem as SaleItem;
            if (item == null) return;

            // 🔥 SAVE ORIGINAL PRODUCT ID **BEFORE RefreshCart()**
            int originalProductId = item.ProductId ?? 0;

            // ✅ INCREASE QUANTITY (+ KEY)
            if (e.KeyCode == Keys.Add || e.KeyCode == Keys.Oemplus)
            {
                // Services keep a fixed quantity
                if (item.IsService)
                {
                    // Services stay at the quantity they were added with.
                    return;
                }

                // For products: Check if we have stock available
                var cachedProduct = _products.FirstOrDefault(p => p.Id == item.ProductId!.Value);

                // ProductId has a value here because services returned above. The cache is used
                // only to find the barcode.
                if (cachedProduct == null)
                    return;

                // Get fresh stock value
                var freshProduct = SalesService.GetProductByBarcode(cachedProduct.Barcode);

                // Stock is re-read so that sales recorded since the cache was loaded are counted.
                // A product that no longer resolves is ignored without a message.
                if (freshProduct == null)
                    return;

                // Example: stock 4 with quantity already 4 gives 5 > 4, so the warning shows and
                // the quantity stays at 4.
                if (item.Quantity + 1 > freshProduct.Stock)
                {
                    CustomMessageBox.ShowBox(
                        "Insufficient Stock",
                        $"Only {freshProduct.Stock} item(s) are currently available in stock.",
                        CustomMessageType.Warning
                    );
                    return;
                }

                item.Quantity++;
                RefreshCart();

                // 🔥 Restore selection BEFORE next event triggers
                RestoreCartSelection(originalProductId);
            }

            // ✅ DECREASE QUANTITY (- KEY)
            else if (e.KeyCode == Keys.Subtract || e.KeyCode == Keys.OemMinus)
            {
                // Quantity never goes below 1; Delete is the way to remove a line.
                if (item.Quantity > 1)
                {
                    item.Quantity--;
                    RefreshCart();

                    // 🔥 Restore selection BEFORE next event triggers
                    RestoreCartSelection(originalProductId);
                }
            }

            // ✅ REMOVE ITEM (DELETE KEY)
            else if (e.KeyCode == Keys.Delete)
            {
                var result = CustomQuestionBox.ShowBox(
                    "Remove Item",
                    $"Are you sure you want to remove '{item.ProductName}' from the cart?"
                );

                if (result != DialogResult.Yes)
                    return;

                _cart.Remove(item);
                RefreshCart();
            }
        }

        private void dgvCart_DataBindingComplete(object? sender, DataGridViewBindingCompleteEventArgs e)
        {
            // Ensure LineTotal column is at the end
            if (dgvCart.Columns.Contains("LineTotal"))
            {
                // Runs after each rebind. RefreshCart then moves the Remove column to the very
                // end.
                dgvCart.Columns["LineTotal"].DisplayIndex = dgvCart.Columns.Count - 1;
            }
        }

        /// <summary>
        /// Totals are computed once, then the options dialog chooses the credit flow or the payment
        /// dialog. Cart, customer and discount are cleared only after the sale is recorded and the
        /// completion screen closes. Cancelling any dialog leaves everything as it was.
        /// </summary>
        private void btnPayment_Click(object sender, EventArgs e)
        {
            if (_cart.Count == 0)
            {
                CustomMessageBox.ShowBox(
                    "Cart Is Empty",
                    "Add one or more items to the cart before proceeding to payment.",
                    CustomMessageType.Warning);
                return;
            }

            // Same formula as UpdateTotal. Example: subtotal 1000 with a 100 discount gives a
            // total of 900.
            decimal subTotal = _cart.Sum(x => x.Price * x.Quantity);
            decimal total = Math.Max(0, subTotal - _cartDiscount.CalculatedAmount);

            using (CheckoutOptionsForm optionsForm = new CheckoutOptionsForm())
            {
                if (optionsForm.ShowDialog(this) != DialogResult.OK)
                    return;

                if (optionsForm.SelectedOption == CheckoutOption.CreditSale)
                {
                    using (CreditSaleCompleteForm creditForm = new CreditSaleCompleteForm(_cart.ToList(), subTotal, _cartDiscount.CalculatedAmount, total, _selectedCustomer))
                    {
                        if (creditForm.ShowDialog(this) != DialogResult.OK)
                            return;

                        // Must run before ProcessCreditSale, which reads _selectedCustomer for the
                        // customer id.
                        _selectedCustomer = creditForm.SelectedCustomer;
                        int saleId = ProcessCreditSale(subTotal, total);
                        // Built here because the credit flow has no payment dialog to produce
                        // checkout data. Nothing is paid, and the whole total is recorded as the
                        // outstanding balance.
                        CheckoutResultData creditCheckoutData = new CheckoutResultData
                        {
                            Result = CheckoutPaymentForm.CheckoutResult.Unpaid,
                            PaymentMethod = "Credit",
                            CashAmount = 0m,
                            MpesaAmount = 0m,
                            AmountPaid = 0m,
                            OutstandingBalance = total,
                            ChangeGiven = 0m,
                            MpesaCode = null,
                            DueDate = null,
                            Notes = null,
                            UserId = _currentUser.Id,
                            CustomerId = _selectedCustomer?.Id,
                            Cart = _cart.ToList(),
                            SubTotal = subTotal,
                            Discount = _cartDiscount.CalculatedAmount,
                            GrandTotal = total
                        };

                        using (CheckoutCompleteForm completionForm = new CheckoutCompleteForm(saleId, creditCheckoutData, _currentUser.Username, _selectedCustomer, isUnpaidSale: true))
                        {
                            completionForm.ShowDialog(this);
                            // Clearing happens after the completion screen closes, so that screen
                            // still works with the sold cart.
                            _cart.Clear();
                            _selectedCustomer = null;
                            _cartDiscount.Clear();
                            RefreshCart();
                            txtBarcode.Focus();
                        }

                        return;
                    }
                }

                using (CheckoutPaymentForm paymentForm = new CheckoutPaymentForm(
                    _cart.ToList(),
                    subTotal,
                    _cartDiscount.CalculatedAmount,
                    total,
                    _currentUser.Id,
                    _selectedCustomer?.Id,
                    _selectedCustomer?.Name ?? string.Empty,
                    _selectedCustomer?.Phone ?? string.Empty,
                    requireFullPayment: optionsForm.SelectedOption == CheckoutOption.FullPayment))
                {
                    if (paymentForm.ShowDialog(this) != DialogResult.OK)
                        return;

                    // The payment dialog may choose a customer; when it returns none, the one
                    // already attached is kept.
                    _selectedCustomer = paymentForm.SelectedCustomer ?? _selectedCustomer;

                    var checkoutData = paymentForm.CheckoutData;

                    try
                    {
                        // A Cancelled result records nothing and leaves the cart intact.
                        if (checkoutData.Result != CheckoutPaymentForm.CheckoutResult.Cancelled)
                        {
                            // The sale is recorded before the completion screen opens. If
                            // recording throws, the catch below shows the message and the cart is
                            // kept so the sale can be tried again.
                            int saleId = SalesService.ProcessSaleAtomic(checkoutData);
                            using (CheckoutCompleteForm completionForm = new CheckoutCompleteForm(saleId, checkoutData, _currentUser.Username, _selectedCustomer))
                            {
                                completionForm.ShowDialog(this);
                                _cart.Clear();
                                _selectedCustomer = null;
                                _cartDiscount.Clear();
                                RefreshCart();
                                txtBarcode.Focus();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        CustomMessageBox.ShowBox(
                            "Sale Could Not Be Completed",
                            $"An error occurred while processing the sale.\n\n{ex.Message}",
                            CustomMessageType.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Records the current cart as an unpaid sale stamped with local time and returns the new
        /// sale's id.
        /// </summary>
        private int ProcessCreditSale(decimal subTotal, decimal total)
        {
            return UnpaidSalesService.CreateUnpaidSaleAtomic(
                _cart.ToList(),
                DateTime.Now,
                subTotal,
                _cartDiscount.CalculatedAmount,
                total,
                _currentUser.Id,
                _selectedCustomer?.Id);
        }

        private void btnMySales_Click(object sender, EventArgs e)
        {
            // Each of these screens opens modally and receives the current user.
            using var form = new MySalesForm(_currentUser);
            form.ShowDialog(this);
        }

        private void btnAddExpense_Click(object sender, EventArgs e)
        {
            using var form = new ExpenseForm(_currentUser);
            form.ShowDialog(this);
        }

        private void btnExpensesReport_Click(object sender, EventArgs e)
        {
            using var form = new ExpensesReportForm(_currentUser);
            form.ShowDialog(this);
        }

        private void btnAddCustomer_Click(object sender, EventArgs e)
        {
            using var form = new AddCustomerForm();
            if (form.ShowDialog(this) == DialogResult.OK)
            {
                // The returned customer becomes the customer of the current sale.
                _selectedCustomer = CustomerService.SaveOrGetCustomer(
                    form.CustomerName,
                    form.Phone
                );

                // The refresh updates the customer label.
                RefreshCart(); // 👈 update label immediately
            }
        }

        private void btnClearSale_Click(object sender, EventArgs e)
        {
            // Discards the sale in progress: cart, customer and discount together.
            _cart.Clear();
            _selectedCustomer = null;
            _cartDiscount.Clear();              // Reset discount on clear
            RefreshCart();
            txtBarcode.Focus();
        }
        private async void btnCheckUpdates_Click(object? sender, EventArgs e)
        {
            try
            {
                // Any exception from the check is shown to the cashier.
                await UpdateService.CheckForUpdates(
                    silent: false);
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox(
                    "Update Check Failed",
                    $"The application could not check for updates at this time.\n\n{ex.Message}",
                    CustomMessageType.Error);
            }
        }
        private void btnAddManualSale_Click(object? sender, EventArgs e)
        {
            // When the feature is gated, an upgrade prompt is shown instead of the form.
            if (!DemoFeatureService.IsAllowed(DemoFeature.AddPastSale))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }

            using (var form = new AddPastSaleFom(_currentUser))
            {
                form.ShowDialog(this);
            }
        }

        private void btnAddService_Click(object sender, EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.AddService))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }

            using var form = new ServiceSelectionForm();
            if (form.ShowDialog(this) != DialogResult.OK) return;

            var service = form.SelectedService;
            if (service == null) return;

            // Add service to cart as a SaleItem with IsService = true
            var serviceItem = new SaleItem
            {
                ProductId = null,
                ProductName = service.Name,
                Quantity = 1,                            // Fixed quantity for services
                Price = service.Price,
                CostPrice = 0m,                          // Services have no cost price
                IsService = true,
                ServiceCategory = service.CategoryName
            };

            // Appended every time, so choosing the same service twice gives two separate lines.
            _cart.Add(serviceItem);
            RefreshCart();
        }

        private void Mypos_logo_Click(object? sender, EventArgs e)
        {
            using var aboutForm = new AboutForm();
            aboutForm.ShowDialog(this);
        }
        /// <summary>
        /// Started from Load without being awaited. It only changes the button's look when an
        /// update is found, and every failure is swallowed.
        /// </summary>
        private async Task CheckForUpdateSilentlyAsync()
        {
            try
            {
                var updateAvailable = await UpdateService.CheckForUpdates(silent: true);
                if (updateAvailable)
                {
                    btnCheckUpdates.Text = "Update Available";
                    btnCheckUpdates.BackColor = Color.MediumSeaGreen;
                    btnCheckUpdates.ForeColor = Color.White;
                }
            }
            catch
            {
                // Silent failure - don't disturb user
            }
        }
        private void MainForm_Load(object? sender, EventArgs e)
        {
            // Mono binds the grid again when its handle is created, which resets its columns.
            RefreshCart();
            ShowWhatsNewIfNeeded();
            _ = CheckForUpdateSilentlyAsync();
        }
        /// <summary>
        /// Shows the what's-new dialog until the stored marker matches the version string in the
        /// code. The marker is written only after the dialog closes, so a session that ends while
        /// it is open shows it again.
        /// </summary>
        private void ShowWhatsNewIfNeeded()
        {
            string lastSeenVersion = SettingsService.Get("LastSeenVersion");

            if (string.Equals(lastSeenVersion, ApplicationInfo.Version, StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            using var form = new WhatsNewForm();
            form.ShowDialog(this);

            SettingsService.Set("LastSeenVersion", ApplicationInfo.Version);
        }
        private void btnManagementPreview_Click(object? sender, EventArgs e)
        {
            using var form = new ManagementForm(_currentUser);
            form.ShowDialog(this);
        }

        private void btnRecordExpenses_Click(object? sender, EventArgs e)
        {
            using var form = new ExpenseForm(_currentUser);
            form.ShowDialog(this);
        }

        private void btnApplyDiscount_Click(object? sender, EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.ApplyDiscount))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }

            // Calculate current subtotal
            decimal subtotal = _cart.Sum(x => x.Price * x.Quantity);

            // Blocks the discount when the cart is empty or holds only zero-priced lines.
            if (subtotal <= 0)
            {
                CustomMessageBox.ShowBox(
                    "Cannot Apply Discount",
                    "Add at least one item to the cart before applying a discount.",
                    CustomMessageType.Information);
                return;
            }

            using (var discountForm = new DiscountForm(subtotal, _cartDiscount))
            {
                if (discountForm.ShowDialog(this) == DialogResult.OK)
                {
                    // The current discount is handed to the dialog for editing. A null result
                    // means no discount. Only the totals change; the grid is not rebuilt.
                    _cartDiscount = discountForm.SelectedDiscount ?? new CartDiscount();
                    UpdateTotal();
                }
            }
        }

        private void lnkRemoveDiscount_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            DialogResult result = CustomQuestionBox.ShowBox(
                "Remove Discount",
                "Are you sure you want to remove the current discount?");

            if (result != DialogResult.Yes)
                return;

            _cartDiscount.Clear();
            // The totals are recalculated after the discount is cleared.
            UpdateTotal();
        }
        /// <summary>
        /// Reports installation status through the tracking service. It runs at most one sync at a
        /// time, and it never lets a failure reach the sales screen.
        /// </summary>
        private async Task SyncInstallationTrackingAsync()
        {
            if (_installationTrackingInProgress)
            {
                return;
            }

            _installationTrackingInProgress = true;
            try
            {
                await InstallationTrackingService.SyncAsync(_currentUser);
            }
            catch
            {
                // Installation tracking should never interrupt sales.
            }
            finally
            {
                // Reset in finally so that a failed sync does not block later ticks.
                _installationTrackingInProgress = false;
            }
        }
        private void MainForm_FormClosed(object? sender, FormClosedEventArgs e)
        {
            // Stops and disposes the tracking timer so that no tick runs after the window has
            // closed.
            if (_installationTrackingTimer != null)
            {
                _installationTrackingTimer.Stop();
                _installationTrackingTimer.Dispose();
                _installationTrackingTimer = null;
            }
        }
    }
}
