/*
 * Explicit, non-contiguous values; zero is not a member, so the default matches no report.
 */
namespace DalriZo.Models
{
    public enum PurchaseAnalyticsReportType
    {
        Dashboard = 1,
        InvestmentSummary = 2,
        PurchaseTrends = 3,
        MonthlyComparison = 9,
        SupplierPriceHistory = 11
    }
}
