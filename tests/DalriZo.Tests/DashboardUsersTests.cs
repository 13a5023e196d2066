/*
 * Tests of the dashboard, users, shop settings and business profile screens, driven through their
 * own handlers while FormDriver closes every message box and records its title.
 */
using DalriZo.Forms;
using DalriZo.Models;
using DalriZo.Services;
using static DalriZo.Tests.FormDriver;

namespace DalriZo.Tests
{
    /// <summary>DashboardForm, UsersForm, ShopSettingsForm and BusinessProfileUpdateForm, driven through their handlers.</summary>
    public class DashboardUsersTests : DatabaseTest
    {
        /// <summary>Selects the grid row of the named user.</summary>
        private static void Select(UsersForm form, string username)
        {
            var grid = Get<DataGridView>(form, "dgvUsers");
            // This makes a cell of the row whose Username matches the current cell, so the
            // handlers that act on the selected user see that row. First throws when no row has
            // that name.
            grid.CurrentCell = grid.Rows.Cast<DataGridViewRow>().First(r => (string)r.Cells["Username"].Value == username).Cells[0];
        }

        [Fact]
        public void Dashboard_shows_sales_expenses_net_income_payment_mix_credit_and_low_stock()
        {
            var admin = TestData.User();
            var product = TestData.Product(admin, "2001", stock: 8);
            TestData.Product(admin, "2002", stock: 50);
            // Three units sold make KES 300 of sales, all counted as cash. With 120 of expenses,
            // net income is 300 - 120 = 180.
            TestData.Sale(admin, product, 3);
            ExpenseService.AddExpense(DateTime.Today, 120m, "Fuel", "Transport", admin.Id);
            // The unpaid sale of 450, with nothing paid, shows as open credit with its count, KES
            // 450.00 (1), and is not added to the sales total.
            UnpaidSalesService.CreateUnpaidSale(DateTime.Today, 450m, 0m, 450m, admin.Id, null);

            using var form = new DashboardForm();

            Assert.Equal("KES 300.00", Text(form, "lblSalesTotal"));
            Assert.Equal("KES 120.00", Text(form, "lblExpenses"));
            Assert.Equal("KES 180.00", Text(form, "lblNetIncome"));
            Assert.Equal("1", Text(form, "lblSalesCount"));
            Assert.Equal("KES 300.00", Text(form, "lblCash"));
            Assert.Equal("KES 0.00", Text(form, "lblMpesa"));
            Assert.Equal("KES 450.00 (1)", Text(form, "lblOpenCredit"));
            // Only one product counts as low stock: the one that starts at 8 and is sold down by
            // 3, not the one at 50.
            Assert.Equal("1", Text(form, "lblLowStock"));

            // A start date after today makes the period invalid, so Show is refused with a
            // message.
            Get<DateTimePicker>(form, "dtpFrom").Value = DateTime.Today.AddDays(1);
            Assert.Equal(new[] { "Invalid Period" }, Titles(Click(form, "btnShow_Click")));
        }

        [Fact]
        public void A_user_added_in_UsersForm_signs_in_and_once_disabled_cannot()
        {
            var admin = TestData.User();
            using var form = new UsersForm(admin);
            // Answer closes each message box with its accept button while the steps run. The first
            // add, with empty fields, is refused and the second adds jane.
            var boxes = Answer(() =>
            {
                form.Show();
                Invoke(form, "btnAdd_Click");
                Type(form, "txtUsername", "jane");
                Type(form, "txtPassword", "pw1");
                Invoke(form, "btnAdd_Click");
            });

            Assert.Equal(new[] { "User Details Required", "User Added" }, Titles(boxes));
            // No role was chosen, so the new user signs in as a Cashier.
            Assert.Equal("Cashier", AuthService.Login("jane", "pw1")?.Role);

            Select(form, "jane");
            // Disabling the selected user stops the sign-in that worked just before.
            Click(form, "btnToggleActive_Click");
            Assert.Null(AuthService.Login("jane", "pw1"));
        }

        [Fact]
        public void UsersForm_changes_a_role_and_resets_a_password()
        {
            var admin = TestData.User();
            TestData.User("jane", "Cashier");
            using var form = new UsersForm(admin);
            Answer(() =>
            {
                form.Show();
                Select(form, "jane");
                Get<ComboBox>(form, "cmbSelectedRole").SelectedItem = "Admin";
                Invoke(form, "btnChangeRole_Click");
                Select(form, "jane");
                Type(form, "txtNewPassword", "fresh");
                Invoke(form, "btnResetPassword_Click");
            });

            // After the reset the old password, secret, no longer works, and the role change has
            // been kept.
            Assert.Null(AuthService.Login("jane", "secret"));
            Assert.Equal("Admin", AuthService.Login("jane", "fresh")?.Role);
        }

        [Fact]
        public void An_admin_cannot_disable_or_demote_themself_and_a_cashier_is_refused()
        {
            // TestData.User defaults to admin with the password secret. Here the admin selects
            // their own row for both actions.
            var admin = TestData.User();
            using var form = new UsersForm(admin);
            var boxes = Answer(() =>
            {
                form.Show();
                Select(form, "admin");
                Invoke(form, "btnToggleActive_Click");
                Get<ComboBox>(form, "cmbSelectedRole").SelectedItem = "Cashier";
                Invoke(form, "btnChangeRole_Click");
            });

            // Both refusals leave the admin active and still an Admin, as this sign-in shows.
            Assert.Equal("Admin", AuthService.Login("admin", "secret")?.Role);

            using var refused = new UsersForm(TestData.User("cash", "Cashier"));
            boxes.AddRange(Answer(() =>
            {
                refused.Show();
                // DoEvents lets the form's showing code run, and for a cashier that code shows
                // Access Denied and closes the form, so it is no longer visible.
                Application.DoEvents();
            }));

            Assert.Equal(new[] { "Not Allowed", "Not Allowed", "Access Denied" }, Titles(boxes));
            Assert.False(refused.Visible);
        }

        [Fact]
        public void ShopSettingsForm_saves_the_receipt_settings_and_refuses_an_empty_name()
        {
            using var form = new ShopSettingsForm();
            var boxes = Answer(() =>
            {
                // Saving before a name is typed is refused. The padded name typed below is stored
                // trimmed.
                Invoke(form, "btnSave_Click");
                Type(form, "txtShopName", " Mama Duka ");
                Type(form, "txtShopPhone", "0711000111");
                Type(form, "txtReceiptFooter", "Karibu tena");
                Invoke(form, "btnSave_Click");
            });

            Assert.Equal(new[] { "Shop Name Required", "Settings Saved" }, Titles(boxes));
            Assert.Equal("Mama Duka", SettingsService.Get("ShopName"));
            Assert.Equal("0711000111", SettingsService.Get("ShopPhone"));
            Assert.Equal("Karibu tena", SettingsService.Get("ReceiptFooter"));
        }

        [Fact]
        public void BusinessProfileUpdateForm_writes_the_profile_onto_the_user_and_refuses_a_blank()
        {
            // This user exists only in memory. The form starts from its business name, and that
            // name must come out unchanged.
            var user = new User { BusinessName = "Old Name" };
            using var form = new BusinessProfileUpdateForm(user);

            Type(form, "txtPhoneNumber", "0700000001");
            // Without a location the save is refused and nothing is written to the user, which
            // still has no phone number.
            var boxes = Click(form, "btnSave_Click");
            Assert.Null(user.PhoneNumber);

            Type(form, "txtBusinessLocation", "Thika");
            boxes.AddRange(Click(form, "btnSave_Click"));

            // Only the refusal showed a message box. The successful save just closes the form with
            // OK.
            Assert.Equal(DialogResult.OK, form.DialogResult);
            Assert.Equal(("Old Name", "0700000001", "Thika"), (user.BusinessName, user.PhoneNumber, user.BusinessLocation));
            Assert.Equal(new[] { "Business Information Required" }, Titles(boxes));
        }
    }
}
