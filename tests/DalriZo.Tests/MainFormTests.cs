/*
 * Tests of the till window (MainForm), opened for a registered user as the program opens it behind
 * the licence, and driven through its own handlers and keys while a timer answers the dialogs it opens.
 * The dialogs themselves are tested in TillTests; these check MainForm's wiring of them.
 */
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using DalriZo.Forms;
using DalriZo.Models;
using DalriZo.Services;
using static DalriZo.Tests.FormDriver;

namespace DalriZo.Tests
{
    /// <summary>
    /// Private handlers are driven by name through FormDriver. Click and Answer take a callback
    /// that handles each form opened meanwhile. They return the message boxes shown, each as text
    /// that starts with its title.
    /// </summary>
    public class MainFormTests : DatabaseTest
    {
        private readonly User _user;

        /// <summary>Registers the user and a product (barcode 1001, stock 10, KES 100), as at a shop's start.</summary>
        public MainFormTests()
        {
            _user = TestData.User();
            TestData.Product(_user);
            StockMovementService.EnsureActivated();
        }

        /// <summary>Opens the till for the user, closing What's New if it comes up.</summary>
        private MainForm Open()
        {
            var main = new MainForm(_user);
            // Show may open What's New. The callback closes any form that comes up, so opening
            // never waits on a dialog.
            Answer(main.Show, f => f.Close());
            return main;
        }

        /// <summary>
        /// Reads the private _cart list by reflection, so assertions check the cart itself rather
        /// than the grid's rows.
        /// </summary>
        private static List<SaleItem> Cart(MainForm main) => Get<List<SaleItem>>(main, "_cart");

        /// <summary>Types a barcode into the box and presses Enter.</summary>
        private static List<string> Scan(MainForm main, string barcode)
        {
            Type(main, "txtBarcode", barcode);
            // Sends Enter to the box's KeyDown handler with a null sender, as if the key had been
            // pressed in the box.
            return Click(main, "txtBarcode_KeyDown", null, null!, new KeyEventArgs(Keys.Enter));
        }

        /// <summary>
        /// Sends a key to the cart grid's KeyDown handler. The tests set the grid's current cell
        /// first to choose the row.
        /// </summary>
        private static List<string> Key(MainForm main, Keys key) => Click(main, "dgvCart_KeyDown", null, null!, new KeyEventArgs(key));

        /// <summary>Puts a fixed discount on the cart as the discount dialog hands it back, and redraws the totals.</summary>
        private static void Discount(MainForm main, decimal amount)
        {
            // Calculate is given the fixed amount itself as its base.
            var discount = new CartDiscount { Value = amount };
            discount.Calculate(amount);
            // The field is set by reflection because the discount dialog is never opened, and
            // UpdateTotal then redraws the labels from it.
            main.GetType().GetField("_cartDiscount", BindingFlags.NonPublic | BindingFlags.Instance)!.SetValue(main, discount);
            Click(main, "UpdateTotal");
        }

        /// <summary>Waits for a PDF printed by the cups-pdf queue since the given time that contains marker;
        /// returns its text as pdftotext gives it with the option (its words' boxes with -bbox).</summary>
        private static string PrintedPdf(DateTime since, string marker, string option = "-layout")
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            // Polls every 200 ms for up to 30 seconds, because a printed file can appear some time
            // after the print call returns.
            for (var end = DateTime.Now.AddSeconds(30); DateTime.Now < end; Thread.Sleep(200))
            {
                foreach (var pdf in Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf") : new string[0])
                {
                    // Files written before since are skipped without running pdftotext, so
                    // receipts from earlier tests cannot match.
                    string text = File.GetLastWriteTime(pdf) >= since ? StandIn.Run("pdftotext", $"{option} \"{pdf}\" -") : "";
                    if (text.Contains(marker))
                        return text;
                }
            }
            // Returns empty when nothing matches in time, and the caller's assertion then fails.
            return "";
        }

        [Fact]
        public void Opens_with_the_cart_columns_and_shows_Whats_New_until_it_is_seen()
        {
            var opened = new List<Form>();
            using var main = new MainForm(_user);
            Answer(main.Show, f => { opened.Add(f); f.Close(); });

            // Exactly one form, What's New, opens with the first till.
            Assert.IsType<WhatsNewForm>(Assert.Single(opened));
            var grid = Get<DataGridView>(main, "dgvCart");
            var columns = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).OrderBy(c => c.DisplayIndex).ToList();
            Assert.Equal(new[] { "Product", "Qty", "Price", "Charge as Service", "Total", "Action" }, columns.Select(c => c.HeaderText));
            // The visible columns must fill the grid width to within 20 pixels short or 10 pixels
            // over.
            Assert.InRange(columns.Sum(c => c.Width), grid.Width - 20, grid.Width + 10);
            // A second till for the same user opens nothing, because What's New has now been seen,
            // so the list keeps its single entry.
            using var again = new MainForm(_user);
            Answer(again.Show, f => { opened.Add(f); f.Close(); });
            Assert.Single(opened);
        }

        [Fact]
        public void Scans_add_one_unit_each_and_a_name_search_adds_the_prompted_quantity_within_stock()
        {
            using var main = Open();
            // Each scan adds one unit to the same line, so two scans give quantity 2.
            Scan(main, "1001");
            Scan(main, "1001");
            Assert.StartsWith("Product Not Found", Assert.Single(Scan(main, "999")));

            var list = Get<ListBox>(main, "lstSuggestions");
            Type(main, "txtBarcode", "ITEM");
            // Typing a name fragment fills the suggestion list and selects the match, shown with
            // its stock.
            Assert.Equal("Item 1001 (Stock: 10)", list.GetItemText(list.SelectedItem));
            // Enter on the list opens the quantity prompt. Adding 5 to the 2 already scanned makes
            // 7.
            Click(main, "lstSuggestions_KeyDown", q => { Type(q, "txtQuantity", "5"); Click(q, "btnOk_Click"); }, null!, new KeyEventArgs(Keys.Enter));
            Assert.Equal(7, Assert.Single(Cart(main)).Quantity);

            Type(main, "txtBarcode", "item");
            // Four more would make 11 against a stock of 10, so the request is refused. The cart
            // stays at 7 and the total at 7 × 100 = 700.
            var refused = Click(main, "lstSuggestions_Click", q => { Type(q, "txtQuantity", "4"); Click(q, "btnOk_Click"); });
            Assert.StartsWith("Insufficient Stock", Assert.Single(refused));
            Assert.Equal(("TOTAL: KES 700.00", 7), (Text(main, "lblTotal"), Cart(main)[0].Quantity));
        }

        [Fact]
        public void Plus_minus_and_Delete_keys_and_the_Remove_column_edit_the_cart()
        {
            // A second product with only 2 in stock, so the second plus key reaches the limit.
            TestData.Product(_user, "2001", stock: 2, price: 50m);
            using var main = Open();
            Scan(main, "2001");
            Scan(main, "1001");
            var grid = Get<DataGridView>(main, "dgvCart");
            // Row 0 is the 2001 line, scanned first, so the keys act on that product.
            grid.CurrentCell = grid.Rows[0].Cells["ProductName"];

            // Add takes 2001 to 2. Oemplus would make 3 against a stock of 2 and is refused. The
            // total is 2 × 50 + 100 = 200.
            Key(main, Keys.Add);
            Assert.StartsWith("Insufficient Stock", Assert.Single(Key(main, Keys.Oemplus)));
            Assert.Equal("TOTAL: KES 200.00", Text(main, "lblTotal"));
            Key(main, Keys.Subtract);
            Key(main, Keys.OemMinus);
            // After the two minus keys the 2001 line is left at 1, still in the cart.
            Assert.Equal(1, Cart(main)[0].Quantity);

            // Delete shows a Remove Item message, and the 2001 line is removed, leaving 1001.
            Assert.StartsWith("Remove Item", Assert.Single(Key(main, Keys.Delete)));
            Assert.Equal("Item 1001", Assert.Single(Cart(main)).ProductName);
            // Clicking the RemoveAction cell of the one remaining row empties the cart.
            Click(main, "dgvCart_CellContentClick", null, null!, new DataGridViewCellEventArgs(grid.Columns["RemoveAction"].Index, 0));
            Assert.Empty(Cart(main));
        }

        [Fact]
        public void Discount_service_and_past_sale_buttons_prompt_for_the_licence()
        {
            using var main = Open();
            Scan(main, "1001");

            // Without a full licence, each handler should show only the licence prompt. The
            // callback closes any form that opens.
            foreach (var handler in new[] { "btnApplyDiscount_Click", "btnAddService_Click", "btnAddManualSale_Click" })
                Assert.StartsWith("Full License Required", Assert.Single(Click(main, handler, f => f.Close())));
        }

        [Fact]
        public void Add_Customer_attaches_the_customer_and_Clear_Cart_drops_it_with_the_cart_and_discount()
        {
            using var main = Open();
            Scan(main, "1001");
            Click(main, "btnAddCustomer_Click", f => { Type(f, "txtName", "Wanjiru"); Type(f, "txtPhone", "0722000111"); Click(f, "btnSave_Click"); });
            // The phone is shown normalised to its 254 form.
            Assert.Equal("Customer: Wanjiru | 254722000111", Text(main, "lblCustomer"));

            Discount(main, 30m);
            // The fixed discount brings 100 down to 100 - 30 = 70.
            Assert.Equal(("-KES 30.00", "TOTAL: KES 70.00"), (Text(main, "lblDiscountValue"), Text(main, "lblTotal")));
            // Removing the discount restores the full 100.
            Click(main, "lnkRemoveDiscount_LinkClicked", null, null!, null!);
            Assert.Equal("TOTAL: KES 100.00", Text(main, "lblTotal"));

            Discount(main, 30m);
            // Clear Cart resets the customer and the discount along with the items.
            Click(main, "btnClearSale_Click");
            Assert.Empty(Cart(main));
            Assert.Equal(("Customer: None", "KES 0.00", "TOTAL: KES 0.00"), (Text(main, "lblCustomer"), Text(main, "lblDiscountValue"), Text(main, "lblTotal")));
        }

        /// <summary>Starts the receipt printer's stand-in unless its queue is there.</summary>
        private static void Printer()
        {
            // lpstat prints nothing when the POS-Thermal queue is absent. The script is then run
            // to set the queue up.
            if (StandIn.Run("lpstat", "-p POS-Thermal") == "")
                StandIn.Run("sh", $"\"{StandIn.Stub("receipt_printer.sh")}\"");
        }

        [Fact]
        public void A_cash_sale_with_change_is_recorded_with_its_discount_prints_its_receipt_on_the_thermal_printer_and_resets_the_cart()
        {
            Printer();
            // A document writer listed ahead of the thermal printer, as on a standard Windows machine.
            StandIn.Run("lpadmin", "-p Microsoft_XPS_Document_Writer -v file:/dev/null");
            using var main = Open();
            Scan(main, "1001");
            Scan(main, "1001");
            Discount(main, 50m);
            // Set one second back, so a PDF written within the same second still counts as new.
            var since = DateTime.Now.AddSeconds(-1);
            decimal change = 0;
            var printed = new List<string>();

            // The callback is called for each form the payment opens in turn: the options, then
            // the payment form, then the receipt form.
            Click(main, "btnPayment_Click", f =>
            {
                if (f is CheckoutOptionsForm)
                    Click(f, "Choose", null, CheckoutOption.FullPayment);
                else if (f is CheckoutPaymentForm pay)
                {
                    // Two units at 100, less the 50 discount, is 150. Paying 200 in cash leaves 50
                    // change.
                    Type(pay, "txtCashAmount", "200");
                    Click(pay, "btnCompleteSale_Click");
                    change = pay.CheckoutData!.ChangeGiven;
                }
                else
                {
                    printed = Click(f, "btnPrintReceipt_Click");
                    Click(f, "btnClose_Click");
                }
            });

            // Removes the extra queue again, so later tests see only the queues they set up.
            StandIn.Run("lpadmin", "-x Microsoft_XPS_Document_Writer");

            var sale = SalesService.GetSalesByRange(DateTime.Today, DateTime.Today).Single();
            // CashAmount is recorded as 150, the sale total, not the 200 tendered. The change is
            // kept separately.
            Assert.Equal((150m, 50m, 150m, "Paid", 50m), (sale.Total, sale.Discount, sale.CashAmount, sale.Status, change));
            // Stock goes from 10 to 10 - 2 = 8.
            Assert.Equal(8, SalesService.GetProductByBarcode("1001")!.Stock);
            Assert.StartsWith("Receipt Sent", Assert.Single(printed));
            // Finding the receipt in the PDF output shows it did not go to the document writer
            // listed first, whose output is sent to /dev/null.
            Assert.Contains($"Order No. #: {sale.Id}", PrintedPdf(since, "TOTAL PAID: KES 150.00"));
            Assert.Empty(Cart(main));
        }

        [Fact]
        public void A_partial_split_payment_needs_a_customer_then_records_the_balance_and_sends_the_SMS()
        {
            // SMS settings point at a local gateway whose outbox.jsonl is read back below.
            using var gateway = new StandIn("sms_gateway.py");
            SmsSettingsService.SaveSettings(new SmsSettings { ApiUrl = gateway.Url + "/send", UserId = "shop", Password = "pw", SenderId = "DUKA", IsEnabled = true });
            using var main = Open();
            Scan(main, "1001");
            Scan(main, "1001");
            var sent = new List<string>();
            // The same callback serves both payment attempts.
            Action<Form> pay = f =>
            {
                if (f is CheckoutOptionsForm)
                    Click(f, "Choose", null, CheckoutOption.PartialPayment);
                else if (f is CheckoutPaymentForm)
                {
                    // Chooses the mixed method: 50 cash plus 50 by code pays 100 of the 200 owed.
                    Click(f, "pnlMixedMethod_Click");
                    Type(f, "txtCashAmount", "50");
                    Type(f, "txtMpesaAmount", "50");
                    Type(f, "txtmpesaCode", "QK7H2LMN0P");
                    Click(f, "btnCompleteSale_Click");
                }
                else
                {
                    sent = ClickAsync(f, "btnSendSms_Click");
                    Click(f, "btnClose_Click");
                }
            };

            // With no customer attached, the partial payment is refused and the cart keeps both
            // units for the second attempt.
            Assert.StartsWith("Sale Could Not Be Completed", Assert.Single(Click(main, "btnPayment_Click", pay)));
            Assert.Equal(2, Assert.Single(Cart(main)).Quantity);
            Click(main, "btnAddCustomer_Click", f => { Type(f, "txtName", "Otieno"); Type(f, "txtPhone", "0733000222"); Click(f, "btnSave_Click"); });
            Click(main, "btnPayment_Click", pay);

            var sale = SalesService.GetSalesByRange(DateTime.Today, DateTime.Today).Single();
            // Of the 200 owed, 100 is paid, leaving a balance of 100.
            Assert.Equal(("Split", 100m, 100m, "Partial", "Otieno"), (sale.PaymentMethod, sale.AmountPaid, sale.Balance, sale.Status, sale.CustomerName));
            Assert.StartsWith("SMS Sent", Assert.Single(sent));
            string sms = File.ReadAllText(Path.Combine(gateway.DataDir, "outbox.jsonl"));
            // The SMS goes to the customer's number in its 254 form and states the balance.
            Assert.Contains("\"mobile\": \"254733000222\"", sms);
            Assert.Contains("Balance: KES 100.00", sms);
        }

        [Fact]
        public void A_credit_sale_records_an_unpaid_invoice_for_the_chosen_customer_deducts_stock_and_prints_what_is_owed()
        {
            Printer();
            using var main = Open();
            Scan(main, "1001");
            var since = DateTime.Now.AddSeconds(-1);

            Click(main, "btnPayment_Click", f =>
            {
                if (f is CheckoutOptionsForm)
                    Click(f, "Choose", null, CheckoutOption.CreditSale);
                else if (f is CreditSaleCompleteForm)
                {
                    Click(f, "btnSelectCustomer_Click", c => { Type(c, "txtName", "Achieng"); Type(c, "txtPhone", "0744000333"); Click(c, "btnSave_Click"); });
                    Click(f, "btnConfirm_Click");
                }
                else
                {
                    Click(f, "btnPrintReceipt_Click");
                    Click(f, "btnClose_Click");
                }
            });

            // The credit sale made here is expected to be unpaid invoice id 1.
            var invoice = UnpaidSalesService.GetUnpaidSaleById(1)!;
            Assert.Equal(("Achieng", 100m, false), (invoice.CustomerName, invoice.Total, invoice.IsPaid));
            // Stock goes from 10 to 10 - 1 = 9: a credit sale deducts stock even though nothing is
            // paid.
            Assert.Equal(9, SalesService.GetProductByBarcode("1001")!.Stock);
            Assert.Empty(Cart(main));
            // Lines are trimmed, so the layout's padding does not affect the comparison.
            var receipt = PrintedPdf(since, "UNPAID CREDIT SALE").Split('\n').Select(l => l.Trim()).ToList();
            // Only lines carrying a KES amount, other than the subtotal, are compared, and in
            // order.
            Assert.Equal(new[] { "TOTAL: KES 100.00", "AMOUNT PAID: KES 0.00", "BALANCE DUE: KES 100.00" }, receipt.Where(l => l.Contains(" KES ") && !l.Contains("SUBTOTAL")));
            // The separator below the customer's phone starts under the phone's line.
            var words = Regex.Matches(PrintedPdf(since, "UNPAID", "-bbox"), "yMin=\"([\\d.]+)\" xMax=\"[\\d.]+\" yMax=\"([\\d.]+)\">([^<]*)<").Cast<Match>().ToList();
            int phone = words.FindIndex(w => w.Groups[3].Value == "254744000333");
            // The top of the word after the phone must be at or past the phone's bottom. The
            // numbers are parsed with the invariant culture because the boxes use a dot as the
            // decimal point.
            Assert.True(double.Parse(words[phone + 1].Groups[1].Value, CultureInfo.InvariantCulture) >= double.Parse(words[phone].Groups[2].Value, CultureInfo.InvariantCulture));
        }

        [Fact]
        public void My_Sales_Record_Expenses_About_and_Management_open_their_screens()
        {
            using var main = Open();
            var opened = new List<string>();

            foreach (var handler in new[] { "btnMySales_Click", "btnRecordExpenses_Click", "Mypos_logo_Click", "btnManagementPreview_Click" })
                Click(main, handler, f => { opened.Add(f.GetType().Name); f.Close(); });

            // The screens must open in the same order as the handlers.
            Assert.Equal(new[] { "MySalesForm", "ExpenseForm", "AboutForm", "ManagementForm" }, opened);
        }

        [Fact]
        public void The_check_at_opening_marks_a_newer_version_and_Check_For_Updates_reports_the_latest()
        {
            using var main = Open();
            using var updates = new StandIn("update_server.py", dataOption: "--dir");
            ServerSettings.UpdateManifestUrl = updates.Url + "/manifest.json";
            File.WriteAllText(Path.Combine(updates.DataDir, "manifest.json"), "{\"version\":\"15.7.0\",\"url\":\"DalriZoSetup.exe\"}");
            var button = Get<Button>(main, "btnCheckUpdates");

            // Mono posts a shown form's continuations to the thread of its first control: Load runs again here.
            TestThreadContext.Use(context =>
            {
                // Load is invoked inside the context, so the update check it starts can complete
                // there. The button text is then polled until it changes.
                Click(main, "MainForm_Load");
                context.RunUntil(() => button.Text == "Update Available");
            });
            Assert.Equal("Update Available", button.Text);

            File.WriteAllText(Path.Combine(updates.DataDir, "manifest.json"), "{\"version\":\"15.6.0\",\"url\":\"DalriZoSetup.exe\"}");
            // With the manifest now older than this build, the manual check answers No Updates.
            Assert.StartsWith("No Updates", Assert.Single(ClickAsync(main, "btnCheckUpdates_Click")));
        }
    }
}
