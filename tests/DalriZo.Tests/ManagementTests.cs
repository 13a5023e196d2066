/*
 * Tests of the management screens (products, stock, services, suppliers, purchases, analytics),
 * driven as a user drives them: text typed into their boxes and their button handlers called.
 * Modal message boxes and dialogs are answered from a timer that records what they said.
 */
using ClosedXML.Excel;
using DalriZo.Forms;
using DalriZo.Models;
using DalriZo.Services;
using static DalriZo.Tests.FormDriver;

namespace DalriZo.Tests
{
    /// <summary>
    /// Every test here runs on a newly created database, because DatabaseTest's constructor deletes
    /// and rebuilds it before this class's constructor registers the two users.
    /// </summary>
    public class ManagementTests : DatabaseTest
    {
        /// <summary>
        /// _admin has TestData's default Admin role and makes the product, supplier and purchase
        /// writes; _cashier is used where a screen must refuse a non-administrator.
        /// </summary>
        private readonly User _admin;
        private readonly User _cashier;

        /// <summary>Registers the users and activates the stock ledger, as the program does at every start.</summary>
        public ManagementTests()
        {
            _admin = TestData.User();
            _cashier = TestData.User("cashier", "Cashier");
            // Activation runs before any product exists, so the stock the tests add and buy is
            // written to the ledger that the movement report reconciles and that product deletion
            // checks.
            StockMovementService.EnsureActivated();
        }

        /// <summary>
        /// Clears the selection first so only the matched row is selected, since the screens act on
        /// their selected row; First throws when no row matches, so a missing row fails the test
        /// here rather than at a later assertion.
        /// </summary>
        private static void Select(DataGridView grid, Func<DataGridViewRow, bool> match)
        {
            grid.ClearSelection();
            grid.Rows.Cast<DataGridViewRow>().First(match).Selected = true;
        }

        /// <summary>
        /// Only the name is set; the id returned by SupplierService is what the purchase screen and
        /// the stock ledger refer to.
        /// </summary>
        private int AddSupplier(string name)
        {
            return SupplierService.AddSupplier(_admin, new Supplier { Name = name });
        }

        /// <summary>Buys products through the purchase screen: each line entered in PurchaseItemDialog.</summary>
        private void Purchase(int supplierId, params (string product, int qty, decimal cost)[] lines)
        {
            using var form = new SupplierPurchaseForm(_admin);
            // Selecting the supplier by id only works if the combo box's values are supplier ids;
            // the saved purchase is filed under it.
            Get<ComboBox>(form, "cmbSupplier").SelectedValue = supplierId;
            var products = Get<DataGridView>(form, "dgvProducts");
            foreach (var (product, qty, cost) in lines)
            {
                // The row is found by product name and its index is handed to the double-click
                // handler as if the user double-clicked that row's first cell.
                int row = products.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Name"].Value == product).Index;
                // The handler opens PurchaseItemDialog modally; the lambda fills in the quantity
                // and buying price and presses OK, which adds the line to the purchase being
                // built.
                Click(form, "dgvProducts_CellDoubleClick", d =>
                {
                    Type(d, "txtQuantity", qty.ToString());
                    Type(d, "txtBuyingPrice", cost.ToString());
                    Click(d, "btnOk_Click");
                }, null!, new DataGridViewCellEventArgs(0, row));
            }
            // Assert.Single requires exactly one message box on saving, so a refusal shown in
            // place of the confirmation, or as well as it, fails the test.
            Assert.Contains("Purchase Saved", Assert.Single(Click(form, "btnSavePurchase_Click")));
        }

        /// <summary>
        /// One product is added on the inventory screen and a second is imported from an edited
        /// export; both are then bought, and the stock screen, movement report, purchase history
        /// and analytics all have to agree on the result.
        /// </summary>
        [Fact]
        public void Added_and_imported_products_purchased_show_in_stock_movements_history_and_analytics()
        {
            using (var inventory = new InventoryForm(_admin))
            {
                // The categories dialog is answered inside the lambda; closing it ends the modal
                // call so Click can return.
                Click(inventory, "btnCategories_Click", f =>
                {
                    Type(f, "txtCategoryName", "Groceries");
                    Click(f, "btnAddCategory_Click");
                    f.Close();
                });
                // The category id is read straight from the database because Groceries was created
                // through the dialog, not by this test.
                Get<ComboBox>(inventory, "cmbCategory").SelectedValue = Scalar("SELECT Id FROM Categories WHERE Name = 'Groceries'");
                Type(inventory, "txtName", "Sugar 1kg");
                // No barcode is typed; the generated one is what gets saved.
                Click(inventory, "btnGenerateBarcode_Click");
                Type(inventory, "txtBuyingPrice", "100");
                Type(inventory, "txtPrice", "130");
                Assert.Contains("Product Saved", Assert.Single(Click(inventory, "btnSave_Click")));

                // ExportWorkbook is called with a path directly, so no save dialog opens; the file
                // it writes is then edited and read back in.
                string path = Path.Combine(Path.GetTempPath(), "products-test.xlsx");
                Click(inventory, "ExportWorkbook", null, path);
                using (var wb = new XLWorkbook(path))
                {
                    var ws = wb.Worksheet("Products");
                    // Row 3 describes a new product, column by column: name, barcode, buying
                    // price, selling price, stock, then the unit and category text.
                    ws.Cell(3, 1).Value = "Rice 2kg";
                    // SetValue with a string keeps the barcode a text cell, not a number.
                    ws.Cell(3, 2).SetValue("5550001");
                    ws.Cell(3, 3).Value = 200;
                    ws.Cell(3, 4).Value = 260;
                    ws.Cell(3, 5).Value = 7;
                    ws.Cell(3, 6).Value = "Packet";
                    ws.Cell(3, 7).Value = "Grains";
                    wb.Save();
                }
                // Under a locale that writes a decimal comma the sheet's prices read the same.
                var culture = Thread.CurrentThread.CurrentCulture;
                Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                try
                {
                    // Exactly one message, reporting a single imported row: Rice 2kg.
                    Assert.Contains("Imported: 1", Assert.Single(Click(inventory, "ImportWorkbook", null, path)));
                }
                finally
                {
                    // The culture goes back in finally so that a failed assertion doesn't leave
                    // de-DE parsing and formatting on this thread.
                    Thread.CurrentThread.CurrentCulture = culture;
                }
                // Two rows show that the grid was reloaded after the import.
                Assert.Equal(2, Get<DataGridView>(inventory, "dgvProducts").Rows.Count);
            }

            // Sugar is bought 10 at 95 and Rice 3 at 210, so the purchase total is 950 + 630 =
            // 1,580 and Rice's stock goes from the imported 7 to 10.
            Purchase(AddSupplier("Acme Wholesale"), ("Sugar 1kg", 10, 95m), ("Rice 2kg", 3, 210m));

            using (var stock = new StockForm())
            {
                // ToDictionary throws on a repeated product name, so this also checks that each
                // product appears once.
                var rows = Get<DataGridView>(stock, "dgvStock").Rows.Cast<DataGridViewRow>()
                    .ToDictionary(r => (string)r.Cells["Product"].Value, r => (int)r.Cells["Stock"].Value);
                Assert.Equal(10, rows["Sugar 1kg"]);
                Assert.Equal(10, rows["Rice 2kg"]);
                // 10 x 95 + 10 x 210 at cost, 10 x 130 + 10 x 260 at selling price.
                Assert.Contains("Value at cost: KES 3,050.00", Get<Label>(stock, "lblSummary").Text);
                // The cost figure is built from 95 and 210, not the entered 100 and 200 (which
                // would give 3,000), so saving the purchase updated each product's buying price.
                Assert.Contains("Value at selling price: KES 3,900.00", Get<Label>(stock, "lblSummary").Text);
            }

            using (var movements = new StockMovementReportForm())
            {
                // Reconciliation holds only if each product's stock matches the movements recorded
                // for it.
                Assert.Contains("All Stock Reconciled", Get<Label>(movements, "lblReconciliation").Text);
                // A lookup, not a dictionary, because one product can have several movements; the
                // grid holds StockAfter as text, so it is parsed.
                var stockAfter = Get<DataGridView>(movements, "dgvMovements").Rows.Cast<DataGridViewRow>()
                    .ToLookup(r => (string)r.Cells["Product"].Value, r => int.Parse((string)r.Cells["StockAfter"].Value));
                // Sugar was saved without stock, so its only movement is the purchase, which ends
                // at 10.
                Assert.Equal(new[] { 10 }, stockAfter["Sugar 1kg"]);
                // Rice has the import ending at 7 and the purchase ending at 10; sorting makes the
                // check independent of the grid's row order.
                Assert.Equal(new[] { 7, 10 }, stockAfter["Rice 2kg"].OrderBy(x => x));
            }

            using (var history = new StockPurchaseHistoryForm(_admin))
            {
                var grid = Get<DataGridView>(history, "dgvPurchases");
                // The two-line purchase is one history row.
                Assert.Equal(1, grid.Rows.Count);
                // Selecting the only row is what fills lblDetails and dgvItems.
                Select(grid, r => true);
                Assert.Contains("Total: KES 1,580.00", Get<Label>(history, "lblDetails").Text);
                Assert.Equal(2, Get<DataGridView>(history, "dgvItems").Rows.Count);
            }

            using (var analytics = new PurchaseAnalyticsForm())
            {
                var cards = Get<DalriZo.Controls.PurchaseAnalyticsSummaryPanel>(analytics, "summaryPanel");
                // The texts of every nested card control are joined with bars, so each assertion
                // can search all the cards at once.
                string text = string.Join("|", AllText(cards));
                Assert.Contains("KES 1,580.00", text);
                Assert.Contains("Acme Wholesale", text);
            }
        }

        [Fact]
        public void Inventory_edits_disables_deletes_and_shows_refusals()
        {
            var bought = TestData.Product(_admin, "2001", stock: 0);
            var spare = TestData.Product(_admin, "2002", stock: 0);
            // This purchase gives bought a stock movement whose source is not Import, which is
            // what later blocks its deletion; spare has no such movement.
            SupplierPurchaseService.SavePurchase(AddSupplier("Acme"), DateTime.Today, null!, null!,
                new List<PurchaseItem> { new() { ProductId = bought.Id, ProductName = bought.Name, Quantity = 2 } }, _admin);

            // The screen is opened as the cashier, who is refused only when adding: the later
            // price edit, disable and delete of spare all take effect.
            using var inventory = new InventoryForm(_cashier);
            var grid = Get<DataGridView>(inventory, "dgvProducts");
            // Searching by barcode narrows the grid to the single matching product.
            Type(inventory, "txtSearch", "2002");
            Assert.Equal(spare.Id, (int)Assert.Single(grid.Rows.Cast<DataGridViewRow>()).Cells["Id"].Value);
            Type(inventory, "txtSearch", "");
            // The cashier sees the missing-name refusal here and the administrator refusal only
            // once the fields are filled, so the name is checked before the role.
            Assert.Contains("Product Name Required", Assert.Single(Click(inventory, "btnSave_Click")));
            Type(inventory, "txtName", "Tea");
            Type(inventory, "txtBarcode", "2003");
            Type(inventory, "txtBuyingPrice", "1");
            Type(inventory, "txtPrice", "2");
            Assert.Contains("Only administrators can add products.", Assert.Single(Click(inventory, "btnSave_Click")));

            // Selecting the row loads bought into the fields, which makes the save below an edit
            // of it instead of an add.
            Select(grid, r => (int)r.Cells["Id"].Value == bought.Id);
            Type(inventory, "txtPrice", "175");
            Click(inventory, "btnSave_Click");
            // The row is selected again before every action, so each handler acts on bought
            // whatever selection the previous one left.
            Select(grid, r => (int)r.Cells["Id"].Value == bought.Id);
            Click(inventory, "btnToggleActive_Click");
            Select(grid, r => (int)r.Cells["Id"].Value == bought.Id);
            // Last() takes the final message shown, which must be the refusal naming the
            // non-Import movement history.
            Assert.Contains("stock movement history other than Import", Click(inventory, "btnDelete_Click").Last());
            Select(grid, r => (int)r.Cells["Id"].Value == spare.Id);
            Click(inventory, "btnDelete_Click");

            Assert.Equal(175, Scalar($"SELECT Price FROM Products WHERE Id = {bought.Id}"));
            Assert.Equal(0, Scalar($"SELECT IsActive FROM Products WHERE Id = {bought.Id}"));
            // Only bought is left, because spare had no history and was deleted.
            Assert.Equal(1, Scalar("SELECT COUNT(*) FROM Products"));
        }

        [Fact]
        public void Stock_lists_active_products_at_or_below_the_threshold_as_low()
        {
            TestData.Product(_admin, "3001", stock: 5);
            TestData.Product(_admin, "3002", stock: 6);
            ProductService.SetProductActiveState(TestData.Product(_admin, "3003", stock: 0).Id, false);

            using var stock = new StockForm();
            var low = Get<DataGridView>(stock, "dgvLowStock").Rows.Cast<DataGridViewRow>();
            // Stock of 5 is listed as low while 6 is not, so the threshold is 5; the inactive
            // product at 0 stays off the list.
            Assert.Equal(new[] { "Item 3001" }, low.Select(r => (string)r.Cells["Product"].Value));
            // The full grid still counts the inactive product: all three rows.
            Assert.Equal(3, Get<DataGridView>(stock, "dgvStock").Rows.Count);
        }

        [Fact]
        public void Services_and_their_categories_are_managed_with_refusals_shown()
        {
            using var form = new ServiceManagementForm(_admin);
            Type(form, "txtCategory", "Hair");
            Click(form, "btnAddCategory_Click");
            Type(form, "txtName", "Cut");
            Type(form, "txtPrice", "200");
            // A successful save shows no message box at all.
            Assert.Empty(Click(form, "btnSave_Click"));
            Type(form, "txtName", "Cut");
            Type(form, "txtPrice", "250");
            // A second service with the same name is refused, even at a different price.
            Assert.Contains("Service Not Saved", Assert.Single(Click(form, "btnSave_Click")));

            Select(Get<DataGridView>(form, "dgvServices"), r => true);
            // Selecting the service shows 200.00, so the refused 250 changed nothing.
            Assert.Equal("200.00", Get<TextBox>(form, "txtPrice").Text);
            Click(form, "btnToggleActive_Click");
            // Index 0 is Hair, the only category, which the rename turns into Hair Care.
            Get<ListBox>(form, "lstCategories").SelectedIndex = 0;
            Type(form, "txtCategory", "Hair Care");
            Click(form, "btnRenameCategory_Click");
            Get<ListBox>(form, "lstCategories").SelectedIndex = 0;
            // The service was just disabled yet still counts as current, so a category with any
            // service left in it can't be deleted.
            Assert.Contains("still has 1 current service", Click(form, "btnDeleteCategory_Click").Last());

            var service = ServiceService.GetAllServices().Single();
            Assert.Equal(("Cut", 200m, false, "Hair Care"), (service.Name, service.Price, service.IsActive, service.CategoryName));
        }

        [Fact]
        public void Suppliers_screen_adds_through_the_details_dialog_which_stays_open_on_a_refusal_and_names_stay_unique()
        {
            using var suppliers = new SuppliersForm(_admin);
            DialogResult result = DialogResult.None;
            var refusals = new List<string>();
            // The details dialog is answered in the lambda: first a phone it must refuse, then a
            // valid one.
            Click(suppliers, "btnAdd_Click", dialog =>
            {
                Type(dialog, "txtName", "Bidco");
                Type(dialog, "txtPhone", "12345");
                refusals.AddRange(Click(dialog, "btnSave_Click"));
                // The result is read after the refusal; None means the dialog stayed open for the
                // second try.
                result = dialog.DialogResult;
                Type(dialog, "txtPhone", "0712345678");
                Click(dialog, "btnSave_Click");
            });

            Assert.Contains("Invalid Kenyan phone number", refusals.Single());
            Assert.Equal(DialogResult.None, result);
            var saved = SupplierService.GetAllSuppliers().Single();
            // The phone typed as 0712345678 is stored as 254712345678.
            Assert.Equal(("Bidco", "254712345678"), (saved.Name, saved.Phone));

            // The same details form, given an existing supplier, edits that supplier and closes
            // with OK.
            using var edit = new SupplierDetailsForm(_admin, saved);
            Type(edit, "txtName", "Bidco Ltd");
            Click(edit, "btnSave_Click");
            Assert.Equal(DialogResult.OK, edit.DialogResult);
            Assert.Equal("Bidco Ltd", SupplierService.GetSupplierById(saved.Id).Name);

            // A disabled supplier's name taken by a new one: enabling the old one is refused.
            SupplierService.DisableSupplier(_admin, saved.Id);
            // The new name differs only in case from the disabled supplier's name; the add goes
            // through, but enabling the old supplier is then refused, so names are compared
            // without regard to case and a disabled supplier does not keep its name from new ones.
            AddSupplier("BIDCO LTD");
            Assert.Throws<InvalidOperationException>(() => SupplierService.EnableSupplier(_admin, saved.Id));
            // The refused enable leaves the supplier disabled.
            Assert.False(SupplierService.GetSupplierById(saved.Id).IsActive);
        }

        [Fact]
        public void Purchase_item_dialog_refuses_a_zero_quantity_and_edits_the_line_in_place()
        {
            using var dialog = new PurchaseItemDialog(new ProductGridItem { Id = 7, Name = "Salt", BuyingPrice = 20, Price = 30 });
            Type(dialog, "txtQuantity", "0");
            Assert.Contains("Invalid Quantity", Assert.Single(Click(dialog, "btnOk_Click")));
            // The dialog's item starts at quantity 1, and the refused 0 is not written into it.
            Assert.Equal(1, dialog.PurchaseItem.Quantity);

            // The second dialog is built from the first dialog's item; the assertion reads that
            // same object, so the edit changes it in place.
            using var edit = new PurchaseItemDialog(dialog.PurchaseItem);
            Type(edit, "txtQuantity", "4");
            Type(edit, "txtBuyingPrice", "22.5");
            Click(edit, "btnOk_Click");
            // 4 at 22.5 gives a subtotal of 90, and the selling price 30 is carried over from the
            // product.
            Assert.Equal((7, 4, 22.5m, 30m, 90m), (dialog.PurchaseItem.ProductId, dialog.PurchaseItem.Quantity,
                dialog.PurchaseItem.BuyingPrice, dialog.PurchaseItem.SellingPrice, dialog.PurchaseItem.Subtotal));
        }

        [Fact]
        public void History_filters_by_supplier_shows_the_found_purchase_and_only_an_admin_deletes_it()
        {
            TestData.Product(_admin, "4001", stock: 0);
            // Stock goes 0 → 5 → 7 across the two purchases.
            Purchase(AddSupplier("Acme"), ("Item 4001", 5, 10m));
            Purchase(AddSupplier("Bidco"), ("Item 4001", 2, 12m));

            using (var history = new StockPurchaseHistoryForm(_cashier))
            {
                history.Show();
                // Index 2 has to be Bidco for the assertions below, which depends on the order of
                // the supplier list.
                Get<ComboBox>(history, "cmbSupplier").SelectedIndex = 2;
                // The history is reloaded explicitly after the filter is changed.
                Click(history, "LoadHistory");
                var grid = Get<DataGridView>(history, "dgvPurchases");
                Assert.Equal("Bidco", ((PurchaseHistoryItem)grid.Rows.Cast<DataGridViewRow>().Single().DataBoundItem).SupplierName);
                // The details show Bidco without a row being selected, so the first filtered
                // purchase is selected once the grid loads.
                Assert.Contains("Supplier: Bidco", Get<Label>(history, "lblDetails").Text);
                Assert.Equal(2, Get<DataGridView>(history, "dgvItems").Rows.Cast<DataGridViewRow>().Single().Cells["Quantity"].Value);
                // The cashier can filter and view but is refused deletion.
                Assert.Contains("Only administrators", Click(history, "btnDelete_Click").Last());
            }

            using (var history = new StockPurchaseHistoryForm(_admin))
            {
                Select(Get<DataGridView>(history, "dgvPurchases"), r => ((PurchaseHistoryItem)r.DataBoundItem).SupplierName == "Acme");
                // The administrator deletes Acme's purchase; Last() is the confirmation that it
                // was deleted.
                Assert.Contains("was deleted", Click(history, "btnDelete_Click").Last());
                Assert.Equal(1, Get<DataGridView>(history, "dgvPurchases").Rows.Count);
            }

            // Deleting Acme's purchase takes its 5 off again: 7 − 5 = 2; with one product the
            // query needs no WHERE clause.
            Assert.Equal(2, Scalar("SELECT Stock FROM Products"));
        }

        [Fact]
        public void Analytics_reports_follow_the_highlighted_navigation_lay_out_their_cards_and_summarise_price_changes()
        {
            TestData.Product(_admin, "5001", stock: 0);
            int acme = AddSupplier("Acme");
            // Three purchases at 10, 14 and 12 make the price changes +4 then −2.
            Purchase(acme, ("Item 5001", 1, 10m));
            Purchase(acme, ("Item 5001", 1, 14m));
            Purchase(acme, ("Item 5001", 1, 12m));

            using var analytics = new PurchaseAnalyticsForm();
            var navigation = Get<DalriZo.Controls.PurchaseAnalyticsNavigation>(analytics, "navigation");
            // 840 pixels for the cards, beside the navigation and within the workspace's padding.
            analytics.ClientSize = new System.Drawing.Size(240 + 32 + 840, 700);
            // The form is shown so that the cards are laid out and get their positions.
            analytics.Show();
            // The private card list is read by reflection before the switch, so these same
            // controls can be checked for disposal afterwards.
            var dashboardCards = Get<System.Collections.IList>(Get<Control>(analytics, "summaryPanel"), "_cards").Cast<Control>().ToList();
            Assert.Equal(new object[] { PurchaseAnalyticsReportType.Dashboard }, Highlighted(navigation));
            Assert.Equal(4, dashboardCards.Count);
            // All four cards share one Top, so 840 pixels holds them on one row.
            Assert.Single(dashboardCards.Select(c => c.Top).Distinct());

            navigation.SelectReport(PurchaseAnalyticsReportType.SupplierPriceHistory);

            Assert.Equal(new object[] { PurchaseAnalyticsReportType.SupplierPriceHistory }, Highlighted(navigation));
            // Switching reports disposes the dashboard's cards instead of hiding them.
            Assert.All(dashboardCards, c => Assert.True(c.IsDisposed));
            Assert.Equal("Supplier Price History", Get<Label>(analytics, "lblTitle").Text);
            // One row per purchase of the item: three.
            Assert.Equal(3, Get<DataGridView>(analytics, "dgvReport").Rows.Count);
            string cards = string.Join("|", AllText(Get<Control>(analytics, "summaryPanel")));
            // +4.00 is 14 − 10 and −2.00 is 12 − 14.
            Assert.Contains("+KES 4.00", cards);
            Assert.Contains("-KES 2.00", cards);
        }

        [Fact]
        public void Stock_purchase_is_recorded_with_a_new_category_and_a_zero_amount_refused()
        {
            using var form = new AddStockPurchaseForm(_admin);
            Type(form, "txtAmount", "0");
            Type(form, "txtDescription", "Cartons");
            // A zero amount is refused with exactly one message, even though a description is
            // filled in.
            Assert.Contains("Invalid Amount", Assert.Single(Click(form, "btnSave_Click")));
            Type(form, "txtAmount", "1500");
            // A category name that isn't in the list is typed as the combo box text; saving
            // creates it.
            Get<ComboBox>(form, "cmbCategory").Text = "Packaging";
            Assert.Contains("Stock Purchase Recorded", Assert.Single(Click(form, "btnSave_Click")));

            var row = StockPurchaseService.GetStockPurchaseReport(DateTime.Today, DateTime.Today, null).Single();
            Assert.Equal((1500.0, "Cartons", "Packaging"), ((double)row.Amount, (string)row.Description, (string)row.Category));
            // The category created on save is the only active one.
            Assert.Equal("Packaging", StockPurchaseCategoryService.GetActiveCategories().Single().Name);
        }

        /// <summary>The report types of the navigation's highlighted entries.</summary>
        private static IEnumerable<object> Highlighted(Control navigation) =>
            Get<System.Collections.IList>(navigation, "_items").Cast<Control>()
                .Where(i => (bool)i.GetType().GetProperty("IsSelected")!.GetValue(i)!)
                .Select(i => i.GetType().GetProperty("ReportType")!.GetValue(i)!);

        /// <summary>
        /// Walks the tree depth-first, listing each child's own text before its descendants' texts.
        /// </summary>
        private static IEnumerable<string> AllText(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => AllText(c).Prepend(c.Text));
    }
}
