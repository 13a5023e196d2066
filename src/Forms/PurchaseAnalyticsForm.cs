/*
 * The purchase analytics screen: PurchaseAnalyticsNavigation on the left lists the five reports,
 * and the workspace shows the chosen report's title, its summary cards
 * (PurchaseAnalyticsSummaryPanel) and its rows in a grid, all computed by PurchaseAnalyticsService
 * over every recorded supplier purchase. The navigation starts on Dashboard without raising
 * ReportChanged, so the form shows the Dashboard itself when it is built.
 */
using System.Data;
using DalriZo.Controls;
using DalriZo.Helpers;
using DalriZo.Models;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    /// <summary>
    /// ShowReport is the single entry point for every report: each navigation change rebuilds the
    /// title, the cards and the grid data from scratch.
    /// </summary>
    public class PurchaseAnalyticsForm : Form
    {
        /// <summary>The reports in navigation order: type, Segoe Fluent Icons glyph and title.</summary>
        private static readonly PurchaseAnalyticsMenuItem[] Reports =
        {
            new() { ReportType = PurchaseAnalyticsReportType.Dashboard, Icon = "\uE80F", Title = "Dashboard" },
            new() { ReportType = PurchaseAnalyticsReportType.InvestmentSummary, Icon = "\uE8C7", Title = "Investment Summary" },
            new() { ReportType = PurchaseAnalyticsReportType.PurchaseTrends, Icon = "\uE9D2", Title = "Purchase Trends" },
            new() { ReportType = PurchaseAnalyticsReportType.MonthlyComparison, Icon = "\uE787", Title = "Monthly Comparison" },
            new() { ReportType = PurchaseAnalyticsReportType.SupplierPriceHistory, Icon = "\uE8EC", Title = "Supplier Price History" }
        };

        /// <summary>
        /// These are assigned in InitializeComponent, which the constructor runs before touching
        /// any of them.
        /// </summary>
        private PurchaseAnalyticsNavigation navigation = null!;
        private Label lblTitle = null!;
        private PurchaseAnalyticsSummaryPanel summaryPanel = null!;
        private DataGridView dgvReport = null!;

        public PurchaseAnalyticsForm()
        {
            InitializeComponent();
            DataGridViewTheme.Apply(dgvReport);
            // Hooked before the first ShowReport so that the very first binding is formatted too.
            dgvReport.DataBindingComplete += (s, e) => FormatAmounts();

            navigation.BuildNavigation(Reports);
            // BuildNavigation runs before this subscription, and the first report is then shown by
            // the explicit call below.
            navigation.ReportChanged += (s, report) => ShowReport(report);
            ShowReport(navigation.SelectedReport);
        }

        /// <summary>Fills the title, the cards and the grid for one report.</summary>
        private void ShowReport(PurchaseAnalyticsReportType report)
        {
            // First throws if a report type has no entry in Reports, so every enum value that can
            // be selected needs a menu item.
            lblTitle.Text = Reports.First(r => r.ReportType == report).Title;
            // Every branch of the switch assigns table, which satisfies definite assignment before
            // it is bound.
            DataTable table;
            var cards = new List<PurchaseAnalyticsCard>();

            // Cards appear in the order they are added here.
            void Card(string title, string value, string description) =>
                cards.Add(new PurchaseAnalyticsCard { Title = title, Value = value, Description = description });

            switch (report)
            {
                case PurchaseAnalyticsReportType.Dashboard:
                    var dashboard = PurchaseAnalyticsService.GetDashboardSummary();
                    // The Dashboard grid shows the supplier investment table, while the cards come
                    // from the separate dashboard summary.
                    table = PurchaseAnalyticsService.GetSupplierInvestment();
                    Card("Total Investment", Kes(dashboard.TotalInvestment), "All supplier purchases");
                    Card("Most Invested Product", NameOrDash(dashboard.MostInvestedProduct), Kes(dashboard.MostInvestedAmount));
                    Card("Lowest Invested Product", NameOrDash(dashboard.LowestInvestedProduct), Kes(dashboard.LowestInvestedAmount));
                    Card("Most Active Supplier", NameOrDash(dashboard.MostActiveSupplier), $"{dashboard.MostActiveSupplierPurchases} purchases");
                    break;

                case PurchaseAnalyticsReportType.InvestmentSummary:
                    table = PurchaseAnalyticsService.GetInvestmentSummary();
                    Card("Total Invested", Kes(Sum(table, "Invested")), "Across all products");
                    // This is the table's row count.
                    Card("Products Bought", table.Rows.Count.ToString(), "Distinct products");
                    Card("Units Bought", Sum(table, "Units").ToString("N0"), "All purchase lines");
                    break;

                case PurchaseAnalyticsReportType.PurchaseTrends:
                    table = PurchaseAnalyticsService.GetPurchaseTrends();
                    // Summed once and reused both for the count card and as the divisor of the
                    // average.
                    decimal purchases = Sum(table, "Purchases");
                    Card("Purchases", purchases.ToString("N0"), $"Over {table.Rows.Count} purchase days");
                    Card("Total Spent", Kes(Sum(table, "Total")), "All purchase days");
                    // The zero guard keeps an empty table from dividing by zero. For example,
                    // 45,000 spent over 12 purchases shows KES 3,750.00.
                    Card("Average Purchase", Kes(purchases == 0 ? 0 : Sum(table, "Total") / purchases), "Total / purchases");
                    break;

                case PurchaseAnalyticsReportType.MonthlyComparison:
                    table = PurchaseAnalyticsService.GetMonthlyComparison();
                    // AddMonths(-1) clamps to the last day of the previous month, so from a 31st
                    // it still lands in that month; a month with no row counts as zero.
                    decimal thisMonth = MonthTotal(table, DateTime.Today);
                    decimal lastMonth = MonthTotal(table, DateTime.Today.AddMonths(-1));
                    Card("This Month", Kes(thisMonth), DateTime.Today.ToString("MMMM yyyy"));
                    Card("Last Month", Kes(lastMonth), DateTime.Today.AddMonths(-1).ToString("MMMM yyyy"));
                    // A drop shows as negative, e.g. 12,000 this month against 15,000 last month
                    // gives "KES -3,000.00".
                    Card("Change", Kes(thisMonth - lastMonth), "This month against last");
                    break;

                // Covers SupplierPriceHistory and any other report value.
                default:
                    table = PurchaseAnalyticsService.GetSupplierPriceHistory();
                    var prices = PurchaseAnalyticsService.SummarizePriceHistory(table);
                    // The sign is added as text in front of the formatted amount, e.g. "+KES
                    // 250.00".
                    Card("Biggest Increase", NameOrDash(prices.BiggestPriceIncreaseProduct), "+" + Kes(prices.BiggestPriceIncreaseAmount));
                    Card("Biggest Reduction", NameOrDash(prices.BiggestPriceReductionProduct), "-" + Kes(prices.BiggestPriceReductionAmount));
                    Card("Most Stable Price", NameOrDash(prices.MostPriceStableProduct), prices.MostPriceStableSupplier);
                    Card("Most Volatile Price", NameOrDash(prices.MostPriceVolatileProduct), prices.MostPriceVolatileSupplier);
                    break;
            }

            summaryPanel.SetCards(cards);
            // Binding raises DataBindingComplete, which runs FormatAmounts on the new columns.
            dgvReport.DataSource = table;
        }

        /// <summary>Shows amounts with two decimals and the share with one, after each binding.</summary>
        private void FormatAmounts()
        {
            // Only columns typed double get a format; columns of any other type keep the grid's
            // default display.
            foreach (DataGridViewColumn column in dgvReport.Columns)
            {
                if (column.ValueType == typeof(double))
                {
                    // The column name must match "Share %" exactly to get one decimal.
                    column.DefaultCellStyle.Format = column.Name == "Share %" ? "N1" : "N2";
                }
            }
        }

        /// <summary>
        /// For example, 1234.5 becomes "KES 1,234.50", with separators from the current culture.
        /// </summary>
        private static string Kes(decimal amount) => $"KES {amount:N2}";

        /// <summary>
        /// Only the empty string becomes "-"; null is returned unchanged.
        /// </summary>
        private static string NameOrDash(string name) => name == "" ? "-" : name;

        /// <summary>Sum of a numeric column, zero for an empty table.</summary>
        private static decimal Sum(DataTable table, string column)
        {
            // DBNull cells count as zero, and Convert.ToDecimal accepts the column's numeric type
            // whatever it is, e.g. double or int.
            return table.Rows.Cast<DataRow>().Sum(r => r[column] == DBNull.Value ? 0 : Convert.ToDecimal(r[column]));
        }

        /// <summary>The monthly comparison's total for the month of the given date, or zero.</summary>
        private static decimal MonthTotal(DataTable months, DateTime date)
        {
            // The month key is compared as text in yyyy-MM form, and the first matching row wins.
            var row = months.Rows.Cast<DataRow>().FirstOrDefault(r => (string)r["Month"] == date.ToString("yyyy-MM"));
            return row == null ? 0 : Convert.ToDecimal(row["Total"]);
        }

        /// <summary>
        /// Builds the navigation in a fixed-width panel on the left, and the workspace with the
        /// title and the summary cards above the report grid.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            var navigationHost = new Panel { Dock = DockStyle.Left, Width = 240 };
            navigation = new PurchaseAnalyticsNavigation();
            navigationHost.Controls.Add(navigation);

            var workspace = new Panel { Dock = DockStyle.Fill, Padding = new Padding(16), BackColor = PurchaseAnalyticsTheme.WorkspaceBackground };
            lblTitle = new Label { Dock = DockStyle.Top, Padding = new Padding(0, 0, 0, 8) };
            PurchaseAnalyticsTheme.ApplyPageTitle(lblTitle);
            summaryPanel = new PurchaseAnalyticsSummaryPanel();
            dgvReport = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            workspace.Controls.Add(dgvReport);
            workspace.Controls.Add(summaryPanel);
            workspace.Controls.Add(lblTitle);

            Controls.Add(workspace);
            Controls.Add(navigationHost);

            ClientSize = new Size(1320, 700);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Purchase Analytics";

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
