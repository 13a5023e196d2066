/*
 * Tests of the management screens (products, stock, services, suppliers, purchases, analytics),
 * driven as a user drives them: text typed into their boxes and their button handlers called.
 * Modal message boxes and dialogs are answered from a timer that records what they said.
 */
using System.Reflection;
using ClosedXML.Excel;
using DalriZo.Data;
using DalriZo.Forms;
using DalriZo.Models;
using DalriZo.Services;
using Dapper;

namespace DalriZo.Tests
{
    public class ManagementTests : DatabaseTest
    {
        private readonly User _admin = new() { Id = 1, Username = "admin", Role = "Admin" };
        private readonly User _cashier = new() { Id = 2, Username = "cashier", Role = "Cashier" };

        public ManagementTests()
        {
            using var c = Database.GetConnection();
            c.Execute("INSERT INTO Users (Username, Password, Role) VALUES ('admin', 'x', 'Admin'), ('cashier', 'x', 'Cashier')");
            StockMovementService.EnsureActivated();
        }

        private static T Get<T>(object form, string field) =>
            (T)form.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance)!.GetValue(form)!;

        private static void Type(object form, string field, string text) => Get<Control>(form, field).Text = text;

        /// <summary>Calls a private handler or method of a form, answering every modal window it opens
        /// with <paramref name="answer"/> (default: its accept button); returns the messages shown.</summary>
        private static List<string> Click(object form, string method, Action<Form>? answer = null, params object[] args)
        {
            var shown = new List<string>();
            var seen = new HashSet<Form>();
            using var timer = new System.Windows.Forms.Timer { Interval = 30 };
            timer.Tick += (s, e) =>
            {
                foreach (var f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && seen.Add(f)).ToList())
                {
                    if (f is CustomDialogForm)
                    {
                        shown.Add(f.Text + ": " + Get<Label>(f, "lblMessage").Text);
                        ((IButtonControl)f.AcceptButton).PerformClick();
                    }
                    else
                    {
                        answer!(f);
                    }
                }
            };
            timer.Start();
            var m = form.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static) ?? throw new MissingMethodException(method);
            m.Invoke(form, args.Length > 0 ? args : m.GetParameters().Length == 0 ? null : new object?[] { null, EventArgs.Empty });
            return shown;
        }

        private static int Scalar(string sql)
        {
            using var c = Database.GetConnection();
            return c.ExecuteScalar<int>(sql);
        }

        private static void Select(DataGridView grid, Func<DataGridViewRow, bool> match)
        {
            grid.ClearSelection();
            grid.Rows.Cast<DataGridViewRow>().First(match).Selected = true;
        }

        private int AddSupplier(string name)
        {
            return SupplierService.AddSupplier(_admin, new Supplier { Name = name });
        }

        /// <summary>Buys products through the purchase screen: each line entered in PurchaseItemDialog.</summary>
        private void Purchase(int supplierId, params (string product, int qty, decimal cost)[] lines)
        {
            using var form = new SupplierPurchaseForm(_admin);
            Get<ComboBox>(form, "cmbSupplier").SelectedValue = supplierId;
            var products = Get<DataGridView>(form, "dgvProducts");
            foreach (var (product, qty, cost) in lines)
            {
                int row = products.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Name"].Value == product).Index;
                Click(form, "dgvProducts_CellDoubleClick", d =>
                {
                    Type(d, "txtQuantity", qty.ToString());
                    Type(d, "txtBuyingPrice", cost.ToString());
                    Click(d, "btnOk_Click");
                }, null!, new DataGridViewCellEventArgs(0, row));
            }
            var saved = Click(form, "btnSavePurchase_Click").Single(); Assert.True(saved.Contains("Purchase Saved"), saved);
        }

        [Fact]
        public void Added_and_imported_products_purchased_show_in_stock_movements_history_and_analytics()
        {
            using (var inventory = new InventoryForm(_admin))
            {
                Click(inventory, "btnCategories_Click", f =>
                {
                    Type(f, "txtCategoryName", "Groceries");
                    Click(f, "btnAddCategory_Click");
                    f.Close();
                });
                Get<ComboBox>(inventory, "cmbCategory").SelectedValue = Scalar("SELECT Id FROM Categories WHERE Name = 'Groceries'");
                Type(inventory, "txtName", "Sugar 1kg");
                Click(inventory, "btnGenerateBarcode_Click");
                Type(inventory, "txtBuyingPrice", "100");
                Type(inventory, "txtPrice", "130");
                Assert.Contains("Product Saved", Click(inventory, "btnSave_Click").Single());

                string path = Path.Combine(Path.GetTempPath(), "products-test.xlsx");
                Click(inventory, "ExportWorkbook", null, path);
                using (var wb = new XLWorkbook(path))
                {
                    var ws = wb.Worksheet("Products");
                    ws.Cell(3, 1).Value = "Rice 2kg";
                    ws.Cell(3, 2).SetValue("5550001");
                    ws.Cell(3, 3).Value = 200;
                    ws.Cell(3, 4).Value = 260;
                    ws.Cell(3, 5).Value = 7;
                    ws.Cell(3, 6).Value = "Packet";
                    ws.Cell(3, 7).Value = "Grains";
                    wb.Save();
                }
                Assert.Contains("Imported: 1", Click(inventory, "ImportWorkbook", null, path).Single());
                Assert.Equal(2, Get<DataGridView>(inventory, "dgvProducts").Rows.Count);
            }

            Purchase(AddSupplier("Acme Wholesale"), ("Sugar 1kg", 10, 95m), ("Rice 2kg", 3, 210m));

            using (var stock = new StockForm())
            {
                var rows = Get<DataGridView>(stock, "dgvStock").Rows.Cast<DataGridViewRow>()
                    .ToDictionary(r => (string)r.Cells["Product"].Value, r => (int)r.Cells["Stock"].Value);
                Assert.Equal(10, rows["Sugar 1kg"]);
                Assert.Equal(10, rows["Rice 2kg"]);
                // 10 x 95 + 10 x 210 at cost, 10 x 130 + 10 x 260 at selling price.
                Assert.Contains("Value at cost: KES 3,050.00", Get<Label>(stock, "lblSummary").Text);
                Assert.Contains("Value at selling price: KES 3,900.00", Get<Label>(stock, "lblSummary").Text);
            }

            using (var movements = new StockMovementReportForm())
            {
                Assert.Contains("All Stock Reconciled", Get<Label>(movements, "lblReconciliation").Text);
                var stockAfter = Get<DataGridView>(movements, "dgvMovements").Rows.Cast<DataGridViewRow>()
                    .ToLookup(r => (string)r.Cells["Product"].Value, r => int.Parse((string)r.Cells["StockAfter"].Value));
                Assert.Equal(new[] { 10 }, stockAfter["Sugar 1kg"]);
                Assert.Equal(new[] { 7, 10 }, stockAfter["Rice 2kg"].OrderBy(x => x));
            }

            using (var history = new StockPurchaseHistoryForm(_admin))
            {
                var grid = Get<DataGridView>(history, "dgvPurchases");
                Assert.Equal(1, grid.Rows.Count);
                Select(grid, r => true);
                Assert.Contains("Total: KES 1,580.00", Get<Label>(history, "lblDetails").Text);
                Assert.Equal(2, Get<DataGridView>(history, "dgvItems").Rows.Count);
            }

            using (var analytics = new PurchaseAnalyticsForm())
            {
                var cards = Get<DalriZo.Controls.PurchaseAnalyticsSummaryPanel>(analytics, "summaryPanel");
                string text = string.Join("|", AllText(cards));
                Assert.Contains("KES 1,580.00", text);
                Assert.Contains("Acme Wholesale", text);
            }
        }

        private static IEnumerable<string> AllText(Control control) =>
            control.Controls.Cast<Control>().SelectMany(c => AllText(c).Prepend(c.Text));
    }
}
