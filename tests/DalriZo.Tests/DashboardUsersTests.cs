/*
 * Tests of the dashboard, users, shop settings and business profile screens, driven through their
 * own handlers, with every message box closed at once and its title recorded.
 */
using System.Reflection;
using DalriZo.Forms;
using DalriZo.Models;
using DalriZo.Services;

namespace DalriZo.Tests
{
    /// <summary>DashboardForm, UsersForm, ShopSettingsForm and BusinessProfileUpdateForm, driven through their handlers.</summary>
    public class DashboardUsersTests : DatabaseTest, IDisposable
    {
        /// <summary>Titles of the message boxes the forms showed; a timer closes each box at once.</summary>
        private readonly List<string> _boxes = new();
        private readonly System.Windows.Forms.Timer _closer = new() { Interval = 30 };

        public DashboardUsersTests()
        {
            var closer = _closer;
            closer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.OfType<CustomDialogForm>().ToList())
                {
                    _boxes.Add(box.Text);
                    box.Close();
                }
            };
            closer.Start();
        }

        public void Dispose() => _closer.Dispose();

        private static void Set(Form form, string name, object value)
        {
            var control = form.Controls.Find(name, true)[0];
            if (control is ComboBox combo) combo.SelectedItem = value;
            else control.Text = (string)value;
        }

        private static string Text(Form form, string name) => form.Controls.Find(name, true)[0].Text;

        private static void Click(Form form, string handler) =>
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, EventArgs.Empty });

        /// <summary>Selects the grid row of the named user.</summary>
        private static void Select(UsersForm form, string username)
        {
            var grid = (DataGridView)form.Controls.Find("dgvUsers", true)[0];
            grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Username"].Value == username).Cells[0];
        }

        [Fact]
        public void Dashboard_shows_sales_expenses_net_income_payment_mix_credit_and_low_stock()
        {
            var admin = TestData.User();
            var product = TestData.Product(admin, "2001", stock: 8);
            TestData.Product(admin, "2002", stock: 50);
            SalesService.ProcessSaleAtomic(new CheckoutResultData
            {
                Result = CheckoutPaymentForm.CheckoutResult.Paid, PaymentMethod = "Cash", CashAmount = 300m, AmountPaid = 300m, UserId = admin.Id,
                Cart = new() { new() { ProductId = product.Id, ProductName = product.Name, Quantity = 3, Price = 100m } }, SubTotal = 300m, GrandTotal = 300m
            });
            ExpenseService.AddExpense(DateTime.Today, 120m, "Fuel", "Transport", admin.Id);
            UnpaidSalesService.CreateUnpaidSale(DateTime.Today, 450m, 0m, 450m, admin.Id, null);

            using var form = new DashboardForm();

            Assert.Equal("KES 300.00", Text(form, "lblSalesTotal"));
            Assert.Equal("KES 120.00", Text(form, "lblExpenses"));
            Assert.Equal("KES 180.00", Text(form, "lblNetIncome"));
            Assert.Equal("1", Text(form, "lblSalesCount"));
            Assert.Equal("KES 300.00", Text(form, "lblCash"));
            Assert.Equal("KES 0.00", Text(form, "lblMpesa"));
            Assert.Equal("KES 450.00 (1)", Text(form, "lblOpenCredit"));
            Assert.Equal("1", Text(form, "lblLowStock"));

            ((DateTimePicker)form.Controls.Find("dtpFrom", true)[0]).Value = DateTime.Today.AddDays(1);
            Click(form, "btnShow_Click");
            Assert.Equal(new[] { "Invalid Period" }, _boxes);
        }

        [Fact]
        public void A_user_added_in_UsersForm_signs_in_and_once_disabled_cannot()
        {
            var admin = TestData.User();
            using var form = new UsersForm(admin);
            form.Show();

            Click(form, "btnAdd_Click");
            Set(form, "txtUsername", "jane");
            Set(form, "txtPassword", "pw1");
            Click(form, "btnAdd_Click");

            Assert.Equal(new[] { "User Details Required", "User Added" }, _boxes);
            Assert.Equal("Cashier", AuthService.Login("jane", "pw1")?.Role);

            Select(form, "jane");
            Click(form, "btnToggleActive_Click");
            Assert.Null(AuthService.Login("jane", "pw1"));
        }

        [Fact]
        public void UsersForm_changes_a_role_and_resets_a_password()
        {
            var admin = TestData.User();
            TestData.User("jane", "Cashier");
            using var form = new UsersForm(admin);
            form.Show();

            Select(form, "jane");
            Set(form, "cmbSelectedRole", "Admin");
            Click(form, "btnChangeRole_Click");
            Select(form, "jane");
            Set(form, "txtNewPassword", "fresh");
            Click(form, "btnResetPassword_Click");

            Assert.Null(AuthService.Login("jane", "secret"));
            Assert.Equal("Admin", AuthService.Login("jane", "fresh")?.Role);
        }

        [Fact]
        public void An_admin_cannot_disable_or_demote_themself_and_a_cashier_is_refused()
        {
            var admin = TestData.User();
            using var form = new UsersForm(admin);
            form.Show();

            Select(form, "admin");
            Click(form, "btnToggleActive_Click");
            Set(form, "cmbSelectedRole", "Cashier");
            Click(form, "btnChangeRole_Click");

            Assert.Equal("Admin", AuthService.Login("admin", "secret")?.Role);

            using var refused = new UsersForm(TestData.User("cash", "Cashier"));
            refused.Show();
            Application.DoEvents();

            Assert.Equal(new[] { "Not Allowed", "Not Allowed", "Access Denied" }, _boxes);
            Assert.False(refused.Visible);
        }

        [Fact]
        public void ShopSettingsForm_saves_the_receipt_settings_and_refuses_an_empty_name()
        {
            using var form = new ShopSettingsForm();
            Click(form, "btnSave_Click");

            Set(form, "txtShopName", " Mama Duka ");
            Set(form, "txtShopPhone", "0711000111");
            Set(form, "txtReceiptFooter", "Karibu tena");
            Click(form, "btnSave_Click");

            Assert.Equal(new[] { "Shop Name Required", "Settings Saved" }, _boxes);
            Assert.Equal("Mama Duka", SettingsService.Get("ShopName"));
            Assert.Equal("0711000111", SettingsService.Get("ShopPhone"));
            Assert.Equal("Karibu tena", SettingsService.Get("ReceiptFooter"));
        }

        [Fact]
        public void BusinessProfileUpdateForm_writes_the_profile_onto_the_user_and_refuses_a_blank()
        {
            var user = new User { BusinessName = "Old Name" };
            using var form = new BusinessProfileUpdateForm(user);

            Set(form, "txtPhoneNumber", "0700000001");
            Click(form, "btnSave_Click");
            Assert.Null(user.PhoneNumber);

            Set(form, "txtBusinessLocation", "Thika");
            Click(form, "btnSave_Click");

            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal(("Old Name", "0700000001", "Thika"), (user.BusinessName, user.PhoneNumber, user.BusinessLocation));
            Assert.Equal(new[] { "Business Information Required" }, _boxes);
        }
    }
}
