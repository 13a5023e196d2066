/*
 * Checks the data services against the database that DatabaseTest provides. It covers customer
 * lookup by normalised phone, duplicate phones, password and active-flag login, expense totals and
 * filters, business profile updates, PDF export and the stock movement a sale posts. Each test
 * creates its own rows through TestData or the services. It then reads the results back through
 * the services, or directly with SQL through Dapper.
 */
using Dapper;
using DalriZo.Data;
using DalriZo.Services;

namespace DalriZo.Tests
{
    public class FoundationTests : DatabaseTest
    {
        [Fact]
        public void SaveOrGetCustomer_normalises_the_phone_and_returns_the_stored_customer()
        {
            // The local form 0712 345 678 and the international form 254712345678 should resolve
            // to the same stored number, so the second call returns the first customer and keeps
            // its name.
            var first = CustomerService.SaveOrGetCustomer("Jane", "0712 345 678");
            var again = CustomerService.SaveOrGetCustomer("Someone Else", "254712345678");

            Assert.Equal("254712345678", first.Phone);
            Assert.Equal(first.Id, again.Id);
            Assert.Equal("Jane", again.Name);
            // A five-digit number should be refused rather than stored.
            Assert.Throws<InvalidOperationException>(() => CustomerService.SaveOrGetCustomer("X", "12345"));
        }

        [Fact]
        public void AddCustomer_refuses_a_phone_another_customer_has()
        {
            CustomerService.AddCustomer("Jane", "0712345678");

            // 712345678 without its leading zero should normalise to the same number as
            // 0712345678, so this second add counts as a duplicate.
            var ex = Assert.Throws<InvalidOperationException>(() => CustomerService.AddCustomer("John", "712345678"));
            Assert.Contains("already", ex.Message);
        }

        [Fact]
        public void Login_checks_the_password_and_refuses_a_disabled_user()
        {
            var user = TestData.User("mary", "Cashier");

            Assert.Equal(user.Id, AuthService.Login("mary", "secret")?.Id);
            Assert.Null(AuthService.Login("mary", "wrong"));

            // Sets the user inactive directly in SQL, outside the services, so the next login
            // reads IsActive = 0 from the row.
            using (var c = Database.GetConnection())
                c.Execute("UPDATE Users SET IsActive = 0 WHERE Id = @Id", new { user.Id });

            Assert.Null(AuthService.Login("mary", "secret"));
            // TestData.User for the disabled name is expected to throw as well.
            Assert.Throws<InvalidOperationException>(() => TestData.User("mary"));
        }

        [Fact]
        public void Expense_totals_and_report_filter_by_day_and_user()
        {
            var admin = TestData.User();
            var cashier = TestData.User("cash", "Cashier");
            var day = new DateTime(2026, 3, 10);
            ExpenseService.AddExpense(day, 150m, "Fuel", "Transport", admin.Id);
            ExpenseService.AddExpense(day, 49.5m, "Tea", "Food", cashier.Id);
            ExpenseService.AddExpense(day.AddDays(1), 1000m, "Rent", "Rent", admin.Id);

            // Only that day's two expenses count: 150 + 49.5 = 199.5. The rent a day later falls
            // outside the range.
            Assert.Equal(199.5m, ExpenseService.GetTotalExpenses(day, day));
            // With no sales recorded, net income over both days is minus all three expenses: -(150
            // + 49.5 + 1000) = -1199.5.
            Assert.Equal(-1199.5m, ReportingService.GetNetIncome(day, day.AddDays(1)));
            Assert.Equal(3, ExpenseService.GetExpensesReport(day, day.AddDays(1), null).Count);
            // Filtering by the cashier's id leaves only the cashier's single expense.
            var own = ExpenseService.GetExpensesReport(day, day.AddDays(1), cashier.Id);
            Assert.Equal("Tea", (string)Assert.Single(own).Description);
        }

        [Fact]
        public void UpdateBusinessProfile_rejects_a_blank_and_completes_the_profile()
        {
            var user = TestData.User();
            // Set incomplete in memory, so only the update can make the stored flag true.
            user.BusinessProfileCompleted = false;

            // A phone made only of whitespace should be rejected.
            Assert.Throws<InvalidOperationException>(() => UserService.UpdateBusinessProfile(user, "Shop", " ", "Town"));
            UserService.UpdateBusinessProfile(user, "Duka", "0700000000", "Thika");

            // Login reloads the user, so these checks read the stored row and not the in-memory
            // object.
            Assert.True(AuthService.Login("admin", "secret").BusinessProfileCompleted);
            Assert.Equal("Duka", AuthService.Login("admin", "secret").BusinessName);
        }

        [Fact]
        public void ExportTable_writes_a_pdf_that_reads_back()
        {
            string path = Path.Combine(Path.GetTempPath(), "dalrizo-report-test.pdf");

            PdfExportService.ExportTable(path, "Stock Purchase Report", new List<string> { "Item", "Amount" },
                new List<List<string>> { new() { "Sugar", "1,250.00" } }, 1, "TOTAL PURCHASES", 1250m, 0m, 0m, 0m, 0m);

            // Reads the PDF back as text. The total line should show 1250 with a thousands
            // separator, as 1,250.00.
            var text = StandIn.Run("pdftotext", $"{path} -");
            Assert.Contains("Sugar", text);
            Assert.Contains("TOTAL PURCHASES: KES 1,250.00", text);
        }

        [Fact]
        public void A_sale_posts_its_stock_movement_with_its_sale_id()
        {
            var admin = TestData.User();
            var product = TestData.Product(admin, stock: 10);

            int saleId = TestData.Sale(admin, product, 3);

            using var c = Database.GetConnection();
            // Dynamic Dapper rows hold these integer columns as long, hence the cast through long.
            var movement = c.QuerySingle("SELECT SaleId, QuantityChange FROM StockMovements WHERE MovementType = 'SALE'");
            Assert.Equal(saleId, (int)(long)movement.SaleId);
            Assert.Equal(-3, (int)(long)movement.QuantityChange);
            // Stock goes from 10 to 10 - 3 = 7 after the sale.
            Assert.Equal(7, c.ExecuteScalar<int>("SELECT Stock FROM Products WHERE Id = @Id", new { product.Id }));
        }
    }
}
