/*
 * Tests of sign-in, the till's dialogs and the checkout: each screen is built as the program builds
 * it and driven through its own handlers, while a timer answers the message boxes it opens.
 */
using Dapper;
using DalriZo.Common;
using DalriZo.Data;
using DalriZo.Forms;
using DalriZo.Models;
using DalriZo.Services;
using static DalriZo.Tests.FormDriver;

namespace DalriZo.Tests
{
    /// <summary>Sign-in, the till's dialogs and the checkout, driven through their own handlers.</summary>
    public class TillTests : DatabaseTest
    {
        /// <summary>
        /// The null-forgiving operator means a missing sale shows up as a NullReferenceException in
        /// the test that uses it.
        /// </summary>
        private static Sale SaleRow(int id) => SalesService.GetSaleById(id)!;

        /// <summary>Starts the M-Pesa stand-in and saves STK settings that it accepts, as a set-up shop has them.</summary>
        private static StandIn Mpesa()
        {
            var gateway = new StandIn("mpesa_gateway.py", "--key k1 --secret s1 --shortcode 174379 --passkey pk1");
            ServerSettings.MpesaBaseUrl = gateway.Url;
            StkSettingsService.SaveSettings(new StkSettings { ConsumerKey = "k1", ConsumerSecret = "s1", ShortCode = "174379", PassKey = "pk1", StoreNumber = "174379", IsEnabled = true });
            return gateway;
        }

        [Fact]
        public void Welcome_proceed_lets_the_start_go_on()
        {
            using var form = new WelcomeForm();
            Assert.False(form.ProceedClicked);

            // ProceedClicked starts false, so only the handler can have set it.
            Invoke(form, "btnProceed_Click");

            Assert.True(form.ProceedClicked);
        }

        [Fact]
        public void Register_refuses_an_empty_field_then_creates_the_admin()
        {
            using var form = new RegisterForm();
            foreach (var (field, text) in new[] { ("txtUsername", "boss"), ("txtPassword", "pw1"), ("txtConfirmPassword", "pw1"), ("txtBusinessName", "Duka"), ("txtPhone", "0711000000") })
                Type(form, field, text);

            // Titles reduces the recorded message boxes to their titles; comparing with a
            // one-element array also checks that only one box appeared.
            Assert.Equal(new[] { "Details Required" }, Titles(Click(form, "btnRegister_Click")));
            // The refusal leaves no user registered, with only the location missing.
            Assert.False(AuthService.HasAnyUser());

            Type(form, "txtLocation", "Thika");
            Click(form, "btnRegister_Click");

            var user = AuthService.Login("boss", "pw1");
            // The first registered user is created with the Admin role.
            Assert.Equal("Admin", user!.Role);
            Assert.Equal("Thika", user.BusinessLocation);
            Assert.True(user.BusinessProfileCompleted);
        }

        [Fact]
        public void Login_keeps_the_user_only_for_the_right_password()
        {
            var admin = TestData.User();
            using var form = new LoginForm();
            Type(form, "txtUsername", "admin");
            Type(form, "txtPassword", "wrong");

            Assert.Equal(new[] { "Sign In Failed" }, Titles(Click(form, "btnLogin_Click")));
            // A wrong password shows one failure box and leaves no user on the form.
            Assert.Null(form.LoggedInUser);

            Type(form, "txtPassword", "secret");
            Invoke(form, "btnLogin_Click");
            Assert.Equal(admin.Id, form.LoggedInUser!.Id);
            // The user handed back carries the business name TestData registered.
            Assert.Equal("Test Shop", form.LoggedInUser.BusinessName);
        }

        [Fact]
        public void WhatsNew_shows_every_heading_and_coming_soon_item()
        {
            using var form = new WhatsNewForm();
            string text = string.Join("\n", Get<FlowLayoutPanel>(form, "flpContent").Controls.Cast<Control>().Select(c => c.Text));

            foreach (string entry in WhatsNewProvider.NewFeatures.Concat(WhatsNewProvider.Improvements).Concat(WhatsNewProvider.BugFixes))
                Assert.Contains(entry.Split('|')[0], text);
            Assert.Contains(WhatsNewProvider.ComingSoon[1], text);
            // No bar is shown, so the form split every entry rather than printing it whole.
            Assert.DoesNotContain("|", text);
        }

        [Fact]
        public void About_shows_the_version_and_that_no_licence_is_active()
        {
            using var form = new AboutForm();

            Assert.Contains(ApplicationInfo.VersionDisplay, Get<Label>(form, "lblDetails").Text);
            Assert.Contains("not activated", Get<Label>(form, "lblLicense").Text);
        }

        [Fact]
        public void Quantity_prompt_refuses_more_than_the_stock()
        {
            using var form = new QuantityPromptForm("Sugar", 150m, 5, "Packet");
            Type(form, "txtQuantity", "6");

            // 6 with a stock of 5 is refused; 5 is then accepted, so a quantity equal to the stock
            // is allowed.
            Assert.Equal(new[] { "Insufficient Stock" }, Titles(Click(form, "btnOk_Click")));
            Type(form, "txtQuantity", "5");
            Invoke(form, "btnOk_Click");

            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal(5, form.SelectedQuantity);
        }

        [Fact]
        public void Discount_refuses_the_whole_subtotal_and_applies_a_percentage()
        {
            var current = new CartDiscount { Value = 50m };
            // The existing discount is worked out as 50 on the 1,000 subtotal before the form
            // receives it.
            current.Calculate(1000m);
            using var form = new DiscountForm(1000m, current);
            Type(form, "txtValue", "1000");

            // A discount of 1,000 equals the whole subtotal and is refused.
            Assert.Equal(new[] { "Invalid Discount" }, Titles(Click(form, "btnApply_Click")));
            Get<RadioButton>(form, "rbPercentage").Checked = true;
            Type(form, "txtValue", "12.5");
            Invoke(form, "btnApply_Click");

            // 12.5% of 1,000 is 125.
            Assert.Equal(125m, form.SelectedDiscount!.CalculatedAmount);
            // The discount passed in still holds 50, so applying built a new discount rather than
            // changing that one.
            Assert.Equal(50m, current.CalculatedAmount);
        }

        [Fact]
        public void Checkout_options_hand_back_the_choice()
        {
            using var form = new CheckoutOptionsForm();
            // Choose is the private method the option buttons lead to; it sets the choice and the
            // OK result.
            Invoke(form, "Choose", CheckoutOption.CreditSale);

            Assert.Equal(CheckoutOption.CreditSale, form.SelectedOption);
            Assert.Equal(DialogResult.OK, form.DialogResult);
        }

        [Fact]
        public void Credit_sale_needs_a_customer_and_records_an_unpaid_sale()
        {
            var admin = TestData.User();
            var product = TestData.Product(admin, stock: 10);
            var cart = TestData.Cart(product, 2);
            // Opened with no customer (null), so confirming is refused until one is picked.
            using var form = new CreditSaleCompleteForm(cart, 200m, 0m, 200m, null);

            Assert.Equal(new[] { "Customer Required" }, Titles(Click(form, "btnConfirm_Click")));
            // The customer picker is answered by adding a new customer; its saved record becomes
            // SelectedCustomer.
            Click(form, "btnSelectCustomer_Click", picker =>
            {
                Type(picker, "txtName", "Wanjiru");
                Type(picker, "txtPhone", "0722000111");
                Invoke(picker, "btnSave_Click");
            });
            Invoke(form, "btnConfirm_Click");
            Assert.Equal(DialogResult.OK, form.DialogResult);

            // The form only confirms; the unpaid sale is recorded with the customer it picked.
            int id = UnpaidSalesService.CreateUnpaidSaleAtomic(cart, DateTime.Now, 200m, 0m, 200m, admin.Id, form.SelectedCustomer!.Id);

            var unpaid = UnpaidSalesService.GetUnpaidSaleById(id)!;
            Assert.Equal("Wanjiru", unpaid.CustomerName);
            Assert.False(unpaid.IsPaid);
            // The unpaid sale takes stock as a paid one would: 10 − 2 = 8.
            Assert.Equal(8, SalesService.GetProductByBarcode(product.Barcode)!.Stock);
        }

        [Fact]
        public void Service_selection_lists_active_services_and_returns_the_chosen_one()
        {
            ServiceCategoryService.AddCategory("Printing");
            int category = ServiceCategoryService.GetAllCategoryRecords().Single().Id;
            foreach (var name in new[] { "Binding", "Lamination", "Scanning" })
                ServiceService.AddService(name, category, 50m);
            ServiceService.SetActiveStatus(ServiceService.GetAllServices().Single(s => s.Name == "Binding").Id, false);
            using var form = new ServiceSelectionForm();
            var grid = Get<DataGridView>(form, "dgvServices");

            // Disabling Binding leaves two rows.
            Assert.Equal(2, grid.Rows.Count);
            // Making the second row current is what the select handler reads.
            grid.CurrentCell = grid.Rows[1].Cells[0];
            Invoke(form, "btnSelect_Click");

            // The grid shows the active services in the order GetActiveServices returns them.
            Assert.Equal(ServiceService.GetActiveServices()[1].Name, form.SelectedService!.Name);
            Assert.Equal("Printing", form.SelectedService.CategoryName);
        }

        [Theory]
        [InlineData("pnlCashMethod_Click", "500", "", "", 365, 0)]
        [InlineData("pnlMpesaMethod_Click", "", "365", "QK7H2LMN0P", 0, 365)]
        [InlineData("pnlMixedMethod_Click", "200", "200", "", 165, 200)]
        public void Checkout_records_a_paid_sale_keeping_only_what_stays_in_the_till(string method, string cash, string mpesa, string code, int cashKept, int mpesaKept)
        {
            var admin = TestData.User();
            var product = TestData.Product(admin, price: 365m);
            using var form = new CheckoutPaymentForm(TestData.Cart(product, 1), 365m, 0m, 365m, admin.Id, null, "", "");
            Invoke(form, method);
            Type(form, "txtCashAmount", cash);
            Type(form, "txtMpesaAmount", mpesa);
            Type(form, "txtmpesaCode", code);
            Invoke(form, "btnCompleteSale_Click");

            Assert.Equal(CheckoutPaymentForm.CheckoutResult.Paid, form.Result);
            var sale = SaleRow(SalesService.ProcessSaleAtomic(form.CheckoutData!));
            Assert.Equal((365m, 0m, "Paid"), (sale.AmountPaid, sale.Balance, sale.Status));
            Assert.Equal((cashKept, mpesaKept), ((int)sale.CashAmount, (int)sale.MpesaAmount));
            // Each paid sale has one payment row, and its code is null when none was typed.
            Assert.Equal(code == "" ? null : code, SalesService.GetSalePayments(sale.Id).Single().MpesaCode);
        }

        [Fact]
        public void An_M_Pesa_sale_through_the_stand_in_records_the_pushed_payment()
        {
            using var gateway = Mpesa();
            var admin = TestData.User();
            var product = TestData.Product(admin, price: 365m);
            var customer = CustomerService.SaveOrGetCustomer("Kamau", "0722000111");
            using var form = new CheckoutPaymentForm(TestData.Cart(product, 1), 365m, 0m, 365m, admin.Id, customer.Id, customer.Name, customer.Phone);
            // Picking the M-Pesa method is what enables the push.
            Invoke(form, "pnlMpesaMethod_Click");

            // The push handler is async: its continuations are run on this thread.
            TestThreadContext.Use(context =>
            {
                // The handler is async void; RunUntil runs its continuations and window messages
                // until the gateway has returned a checkout request id.
                Invoke(form, "btnSendPush_Click");
                context.RunUntil(() => Get<string?>(form, "_checkoutRequestId") != null);
                // Answering as the handset, by that id, marks the push paid; the form then locks
                // the checkout.
                gateway.Post($"/handset/confirm?id={Get<string>(form, "_checkoutRequestId")}");
                context.RunUntil(() => Get<bool>(form, "_checkoutLocked"));
            });
            // Completing after the lock records the pushed 365 as an M-Pesa sale.
            Invoke(form, "btnCompleteSale_Click");

            var sale = SaleRow(SalesService.ProcessSaleAtomic(form.CheckoutData!));
            Assert.Equal(("Mpesa", 365m, "Paid"), (sale.PaymentMethod, sale.MpesaAmount, sale.Status));
        }

        [Fact]
        public void The_payment_dialog_records_the_amount_pushed_once_the_push_is_paid()
        {
            using var gateway = Mpesa();
            using var form = new PaymentForm(1000m);
            Type(form, "txtCash", "400");
            Type(form, "txtPhone", "0722000111");

            TestThreadContext.Use(context =>
            {
                // The push asks for the 1,000 total minus the 400 cash: 600.
                Invoke(form, "btnStkPush_Click");
                context.RunUntil(() => Get<string?>(form, "_checkoutRequestId") != null);
                // The cashier edits the cash while the customer approves the push of 600.
                Type(form, "txtCash", "300");
                gateway.Post($"/handset/confirm?id={Get<string>(form, "_checkoutRequestId")}");
                // The poll is run by calling the timer's handler directly instead of waiting for
                // the timer to fire.
                Invoke(form, "StkTimer_Tick");
                // The request id is cleared once the poll finds the push paid.
                context.RunUntil(() => Get<string?>(form, "_checkoutRequestId") == null);
            });

            // 600 is recorded, not 1,000 − 300 = 700, because the amount is the one that was
            // pushed.
            Assert.Equal("600", Text(form, "txtMpesa"));
        }

        [Fact]
        public void A_partial_sale_leaves_a_balance_that_My_Sales_then_takes()
        {
            var admin = TestData.User();
            var product = TestData.Product(admin, price: 300m);
            var customer = CustomerService.SaveOrGetCustomer("Otieno", "0733000222");
            using var checkout = new CheckoutPaymentForm(TestData.Cart(product, 1), 300m, 0m, 300m, admin.Id, customer.Id, customer.Name, customer.Phone);
            // Completing with nothing entered is refused.
            Assert.Equal(new[] { "Payment Required" }, Titles(Click(checkout, "btnCompleteSale_Click")));
            Type(checkout, "txtCashAmount", "100");
            Invoke(checkout, "btnCompleteSale_Click");
            int saleId = SalesService.ProcessSaleAtomic(checkout.CheckoutData!);
            // 100 paid against 300 leaves 200 owing, with the status Partial.
            Assert.Equal((200m, "Partial"), (SaleRow(saleId).Balance, SaleRow(saleId).Status));

            using var mySales = new MySalesForm(admin);
            // My Sales opens the payment dialog for the sale's balance; paying 500 for the 200
            // owing keeps only 200.
            var titles = Titles(Click(mySales, "btnPayBalance_Click", pay =>
            {
                Type(pay, "txtCashAmount", "500");
                Invoke(pay, "btnCompleteSale_Click");
            }));

            Assert.Contains("Payment Recorded", titles);
            var sale = SaleRow(saleId);
            // Cash totals 100 + 200 = 300, the sale is fully paid, and the second payment adds a
            // second row.
            Assert.Equal((0m, 300m, 300m, "Paid"), (sale.Balance, sale.AmountPaid, sale.CashAmount, sale.Status));
            Assert.Equal(2, SalesService.GetSalePayments(saleId).Count);
            // With nothing owing, a second attempt is refused before any dialog opens.
            Assert.Contains("Payment Not Recorded", Titles(Click(mySales, "btnPayBalance_Click")));
        }

        [Fact]
        public void My_Sales_shows_a_cashier_only_their_own_and_lets_an_admin_delete_a_sale()
        {
            var admin = TestData.User();
            var cashier = TestData.User("cash", "Cashier");
            var product = TestData.Product(admin, stock: 10, price: 100m);
            int saleId = TestData.Sale(admin, product, 3);

            // The admin's sale is not listed for the cashier.
            Assert.Equal(0, Get<DataGridView>(new MySalesForm(cashier), "dgvSales").Rows.Count);
            using var form = new MySalesForm(admin);
            // The admin's only sale is selected on opening, so its single line appears and the
            // delete acts on it.
            Assert.Single(Get<DataGridView>(form, "dgvItems").Rows.Cast<DataGridViewRow>());
            Click(form, "btnDeleteSale_Click");

            Assert.Null(SalesService.GetSaleById(saleId));
            // Deleting the sale returns its 3 units: 7 back to 10.
            Assert.Equal(10, SalesService.GetProductByBarcode(product.Barcode)!.Stock);
            Assert.Equal(0, Get<DataGridView>(form, "dgvSales").Rows.Count);
        }

        [Fact]
        public void Converting_an_unpaid_invoice_paid_with_change_succeeds()
        {
            var admin = TestData.User();
            var product = TestData.Product(admin, price: 850m);
            var customer = CustomerService.SaveOrGetCustomer("Achieng", "0744000333");
            int invoice = UnpaidSalesService.CreateUnpaidSaleAtomic(TestData.Cart(product, 1), DateTime.Now, 850m, 0m, 850m, admin.Id, customer.Id);
            using var form = new CheckoutPaymentForm(TestData.Cart(product, 1), 850m, 0m, 850m, admin.Id, customer.Id, customer.Name, customer.Phone, true, false);
            Type(form, "txtCashAmount", "1000");
            // The extra flags mark this checkout as settling an existing invoice; 1,000 cash is
            // entered for the 850 owed.
            Invoke(form, "btnCompleteSale_Click");

            var payment = form.CheckoutData!;
            int saleId = UnpaidSalesService.ConvertUnpaidToPaidAtomic(invoice, admin.Id, payment.PaymentMethod, payment.CashAmount, payment.MpesaAmount);

            // 1,000 − 850 = 150 change; the conversion is given only the payment amounts from the
            // form.
            Assert.Equal(150m, payment.ChangeGiven);
            Assert.Equal((850m, "Paid"), (SaleRow(saleId).AmountPaid, SaleRow(saleId).Status));
        }

        [Fact]
        public void A_past_paid_sale_goes_through_checkout_and_is_recorded_on_its_date()
        {
            var admin = TestData.User();
            TestData.Product(admin, price: 250m);
            using var form = new AddPastSaleFom(admin);
            Get<ComboBox>(form, "cmbProducts").SelectedIndex = 0;
            Invoke(form, "btnAddProduct_Click");
            // A past date is picked, so the sale must be filed under it rather than under today.
            Get<DateTimePicker>(form, "dtSaleDate").Value = new DateTime(2026, 1, 5, 10, 0, 0);

            Click(form, "btnSave_Click", pay =>
            {
                // 300 cash for 250 keeps 250, as the assertion below checks.
                Type(pay, "txtCashAmount", "300");
                Invoke(pay, "btnCompleteSale_Click");
            });

            var sale = SalesService.GetSalesByRange(new DateTime(2026, 1, 5), new DateTime(2026, 1, 5)).Single();
            Assert.Equal((250m, 250m, "Paid"), (sale.Total, sale.CashAmount, sale.Status));
        }

        [Fact]
        public void Expense_form_refuses_a_missing_description_and_records_the_expense()
        {
            var admin = TestData.User();
            using var form = new ExpenseForm(admin);
            Type(form, "txtAmount", "450");
            Type(form, "cmbCategory", "Transport");

            // The amount and category alone are refused.
            Assert.Equal(new[] { "Details Required" }, Titles(Click(form, "btnSave_Click")));
            Type(form, "txtDescription", "Boda to the market");
            Click(form, "btnSave_Click");

            Assert.Equal(450m, ExpenseService.GetTotalExpenses(DateTime.Today, DateTime.Today));
            // Typing a new category name creates it when the expense is saved.
            Assert.Equal("Transport", ExpenseCategoryService.GetActiveCategories().Single().Name);
        }

        [Fact]
        public void Sms_settings_are_saved_only_as_last_tested_and_SMS_reach_a_phone_written_with_a_plus()
        {
            using var gateway = new StandIn("sms_gateway.py");
            using var form = new SmsSettingsForm();
            foreach (var (field, text) in new[] { ("txtApiUrl", gateway.Url + "/send"), ("txtUserId", "shop"), ("txtPassword", "pw"), ("txtSenderId", "DUKA"), ("txtTestPhone", "+254733000222"), ("txtTestMessage", "Test") })
                Type(form, field, text);
            // ClickAsync is used for the async test handler; the first test, against /send,
            // succeeds.
            Assert.Equal(new[] { "Test SMS Sent" }, Titles(ClickAsync(form, "btnTest_Click")));

            Type(form, "txtApiUrl", gateway.Url + "/sms");
            // Changing the URL after the test makes saving refuse until the new settings are
            // tested.
            Assert.Equal(new[] { "SMS Test Required" }, Titles(Click(form, "btnSave_Click")));
            // The second test passes against /sms, which is what allows the save.
            ClickAsync(form, "btnTest_Click");
            Click(form, "btnSave_Click");
            Assert.Equal(gateway.Url + "/sms", SmsSettingsService.GetSettings().ApiUrl);

            var customer = new Customer { Name = "Otieno", Phone = "+254733000222" };
            using var complete = new SaleCompleteForm(7, new List<SaleItem>(), 100m, 0m, 100m, "admin", customer);
            // The handler sends the thank-you SMS to the customer's phone; the lambda closes the
            // dialog it opens.
            ClickAsync(complete, "btnSendSms_Click", f => f.Close());
            string outbox = File.ReadAllText(Path.Combine(gateway.DataDir, "outbox.jsonl"));
            // Both messages reach the number without its plus sign, as the gateway records it in
            // its outbox file.
            Assert.Contains("\"mobile\": \"254733000222\", \"msg\": \"Test\"", outbox);
            Assert.Contains("\"mobile\": \"254733000222\", \"msg\": \"Thank you", outbox);
        }

        [Fact]
        public void Stk_settings_form_refuses_missing_credentials_and_saves_what_it_loads_again()
        {
            using var form = new StkSettingsForm();
            Get<CheckBox>(form, "chkEnabled").Checked = true;

            // Enabling with every credential blank is refused.
            Assert.Equal(new[] { "Settings Incomplete" }, Titles(Click(form, "btnSave_Click")));
            foreach (var field in new[] { "txtConsumerKey", "txtConsumerSecret", "txtShortCode", "txtPassKey", "txtStoreNumber" })
                Type(form, field, field.Substring(3) + "-1");
            Click(form, "btnSave_Click");

            Assert.True(StkSettingsService.IsConfigured());
            using var again = new StkSettingsForm();
            Assert.Equal("ShortCode-1", Get<TextBox>(again, "txtShortCode").Text);
            // No field set Mode here, yet the saved settings carry TILL.
            Assert.Equal("TILL", StkSettingsService.GetSettings().Mode);
        }
    }
}
