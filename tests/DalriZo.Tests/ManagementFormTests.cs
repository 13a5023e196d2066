/*
 * Tests of the management console: every card opens its screen or, while there is no licence, the
 * upgrade prompt, and a module's cards are released when another is shown; Restart and Logout ask
 * first, and Logout closes the console and its owner; an incomplete business profile is asked for
 * on Load; two screens behind cards (and the admin panel) open under Mono, and a customer search
 * that shortens the list, or an export that fails, leaves the customer screen open.
 */
using DalriZo.Forms;
using DalriZo.Services;
using static DalriZo.Tests.FormDriver;

namespace DalriZo.Tests
{
    public class ManagementFormTests : DatabaseTest
    {
        /// <summary>
        /// Title of the upgrade prompt that a card needing the full licence shows.
        /// </summary>
        private const string Locked = "Full License Required";

        [Fact]
        public void Every_card_opens_its_screen_and_the_gated_ones_prompt_without_a_licence()
        {
            using var console = new ManagementForm(TestData.User());
            console.Show();
            var results = new List<string>();
            var previous = new List<Control>();

            // The navigation buttons are copied into a list before any click is made.
            foreach (var nav in Get<FlowLayoutPanel>(console, "flpNavigation").Controls.Cast<Button>().ToList())
            {
                nav.PerformClick();
                // The cards of the module left behind are released.
                Assert.All(previous, c => Assert.True(c.IsDisposed));
                previous = Get<FlowLayoutPanel>(console, "flpWorkspace").Controls.Cast<Control>().ToList();
                foreach (var card in previous)
                {
                    // Each card's third child holds its title, and its single Button opens it.
                    string title = card.Controls[2].Text;
                    // These two ask for confirmation and can close the console, so they are tested
                    // separately below.
                    if (title is "Restart Application" or "Logout")
                        continue;
                    string? opened = null;
                    // Answer returns the message boxes shown during the click. The callback
                    // records the type of any form that opens and closes it.
                    var boxes = Answer(card.Controls.OfType<Button>().Single().PerformClick, f =>
                    {
                        opened = f.GetType().Name;
                        f.Close();
                    });
                    // A card that opens no form is reported by its message box titles, so a gated
                    // card reads as the licence prompt.
                    results.Add(title + ": " + (opened ?? string.Join(", ", Titles(boxes))));
                }
            }

            // The expected results follow navigation order and then card order within each module.
            Assert.Equal(new[]
            {
                $"Dashboard: {Locked}",
                "Products: InventoryForm", "Stock: StockForm", $"Stock Movement Report: {Locked}", $"Service Management: {Locked}",
                $"Suppliers: {Locked}", $"Supplier Purchases: {Locked}", $"Stock Purchase History: {Locked}", $"Stock Purchase Analysis: {Locked}",
                "Sales Reports: ReportsForm", "Expenses Reports: ExpensesReportForm",
                $"Customers: {Locked}", $"Unpaid Sales / Credit Management: {Locked}",
                $"Shop Settings: {Locked}", $"SMS Integration: {Locked}", $"STK Integration: {Locked}", $"Restore Database: {Locked}",
                $"Users: {Locked}",
                "About Software: AboutForm", "What's New: WhatsNewForm"
            }, results);
        }

        [Fact]
        public void Restart_and_logout_ask_first_and_logout_closes_the_console_and_ends_its_owners_run()
        {
            var admin = TestData.User();
            var declined = new List<string>();
            bool stayedOpen = false, ownerClosed = false;
            // The owner runs its own loop, as MainForm does, on a thread of its own: under Mono an
            // owner closed inside the console's modal loop left that Run waiting for ever.
            var run = new Thread(() =>
            {
                using var owner = new Form();
                owner.Shown += (s, e) =>
                {
                    using var console = new ManagementForm(admin);
                    console.Shown += (s2, e2) =>
                    {
                        // accept: false declines each confirmation. Their titles show that both
                        // actions asked first, and the console must still be visible afterwards.
                        declined.AddRange(Answer(() => Invoke(console, "RestartApplicationLauncher_Click"), accept: false));
                        declined.AddRange(Answer(() => Invoke(console, "LogoutLauncher_Click"), accept: false));
                        stayedOpen = console.Visible;
                        // Without accept: false the confirmation is accepted, so Logout goes
                        // ahead.
                        Click(console, "LogoutLauncher_Click");
                    };
                    console.ShowDialog(owner);
                };
                // Application.Run returns when the owner closes, and IsDisposed then shows that
                // Logout closed it.
                Application.Run(owner);
                ownerClosed = owner.IsDisposed;
            }) { IsBackground = true };
            // A Windows Forms UI thread needs a single-threaded apartment.
            run.SetApartmentState(ApartmentState.STA);
            run.Start();

            // Waits up to 20 seconds, so a hang in the owner's loop fails the test instead of
            // blocking the run.
            Assert.True(run.Join(20000));
            Assert.Equal(new[] { "Restart Application", "Logout" }, Titles(declined));
            Assert.True(stayedOpen);
            Assert.True(ownerClosed);
        }

        [Fact]
        public void An_incomplete_business_profile_is_asked_for_on_load_until_it_is_saved()
        {
            var user = TestData.User();
            // A missing location makes the profile incomplete, so Load asks for it.
            user.BusinessLocation = null;
            user.BusinessProfileCompleted = false;
            using var console = new ManagementForm(user);
            int asked = 0;

            var boxes = Answer(console.Show, f =>
            {
                // The first prompt is closed unsaved, and Load is expected to ask again. The
                // second prompt is filled in and saved.
                if (asked++ == 0)
                {
                    f.Close();
                    return;
                }
                Type(f, "txtBusinessLocation", "Thika");
                Click(f, "btnSave_Click");
            });

            Assert.Equal(new[] { "Business Information Required", "Business Information Updated." }, Titles(boxes));
            var saved = AuthService.Login("admin", "secret")!;
            // Only the location was typed, so the name and phone keep the values TestData gave the
            // user.
            Assert.Equal(("Test Shop", "0712345678", "Thika", true),
                (saved.BusinessName, saved.PhoneNumber, saved.BusinessLocation, saved.BusinessProfileCompleted));
        }

        [Fact]
        public void Unpaid_sales_and_the_admin_panel_refuse_a_cashier_without_breaking_the_dialog_and_customers_open()
        {
            var cashier = TestData.User("cash", "Cashier");
            // No callback is given, so the Access Denied refusal alone has to end the unpaid sales
            // dialog.
            var boxes = Answer(() =>
            {
                using var unpaid = new UnpaidSalesForm(cashier);
                unpaid.ShowDialog();
            });
            Assert.Equal(new[] { "Access Denied" }, Titles(boxes));
            // The admin panel opened for a cashier must return once the form it shows is closed.
            Answer(() =>
            {
                using var admin = new AdminForm(cashier);
                admin.ShowDialog();
            }, f => f.Close());

            CustomerService.SaveOrGetCustomer("Jane", "0711000111");
            using var customers = new CustomersForm();
            // The grid is already filled at construction, before the form is shown.
            Assert.Equal(1, Get<DataGridView>(customers, "dgvCustomers").Rows.Count);
        }

        [Fact]
        public void A_customer_search_with_the_last_customer_selected_shows_the_matches_and_a_failed_export_leaves_the_screen_open()
        {
            foreach (var (name, phone) in new[] { ("Otieno", "0711000001"), ("Ann", "0711000002"), ("Bob", "0711000003"), ("Mary", "0711000004") })
            {
                CustomerService.SaveOrGetCustomer(name, phone);
            }
            using var customers = new CustomersForm();
            customers.Show();
            var grid = Get<DataGridView>(customers, "dgvCustomers");
            // The last row is selected, so the search has to remove the current row.
            grid.CurrentCell = grid.Rows[3].Cells[0];

            // 'o' matches Bob and Otieno but not Ann or Mary, and the capital O in Otieno shows
            // the match ignores case.
            Type(customers, "txtSearch", "o");

            Assert.Equal(new[] { "Bob", "Otieno" }, grid.Rows.Cast<DataGridViewRow>().Select(r => ((Models.Customer)r.DataBoundItem).Name).OrderBy(n => n));
            // A file that cannot be written is reported, and the screen stays open.
            Assert.Equal(new[] { "Export Failed" }, Titles(Click(customers, "btnExport_Click", f => SaveAs(f, "/proc/customers.csv"))));
            Assert.True(customers.Visible);
        }
    }
}
