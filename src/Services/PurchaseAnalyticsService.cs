/*
 * The queries behind PurchaseAnalyticsForm, read from SupplierPurchases, SupplierPurchaseItems,
 * Suppliers and Products over all recorded purchases. The dashboard figures come back as a
 * DashboardSummary; each report's rows come back as a DataTable whose column names are the
 * headings the form shows. Purchase dates are stored as yyyy-MM-dd text, so they group and sort as
 * text. The queries take no user input, so they carry no parameters.
 */
using System.Data;
using Dapper;
using DalriZo.Data;
using DalriZo.Models;

namespace DalriZo.Services
{
    public static class PurchaseAnalyticsService
    {
        /// <summary>
        /// Total spent on purchases, the products with the most and least money put into them, and
        /// the supplier bought from most often. Names are empty and amounts zero with no purchases.
        /// </summary>
        public static DashboardSummary GetDashboardSummary()
        {
            using var conn = Database.GetConnection();

            return conn.QuerySingle<DashboardSummary>(@"
WITH ProductInvestment AS (
    SELECT p.Name AS Name, SUM(spi.LineTotal) AS Amount
    FROM SupplierPurchaseItems spi
    INNER JOIN Products p ON p.Id = spi.ProductId
    GROUP BY spi.ProductId
),
SupplierActivity AS (
    SELECT s.Name AS Name, COUNT(*) AS Purchases
    FROM SupplierPurchases sp
    INNER JOIN Suppliers s ON s.Id = sp.SupplierId
    GROUP BY sp.SupplierId
)
SELECT
    (SELECT IFNULL(SUM(GrandTotal), 0.0) FROM SupplierPurchases) AS TotalInvestment,
    IFNULL((SELECT Name FROM ProductInvestment ORDER BY Amount DESC, Name LIMIT 1), '') AS MostInvestedProduct,
    IFNULL((SELECT Amount FROM ProductInvestment ORDER BY Amount DESC, Name LIMIT 1), 0.0) AS MostInvestedAmount,
    IFNULL((SELECT Name FROM ProductInvestment ORDER BY Amount, Name LIMIT 1), '') AS LowestInvestedProduct,
    IFNULL((SELECT Amount FROM ProductInvestment ORDER BY Amount, Name LIMIT 1), 0.0) AS LowestInvestedAmount,
    IFNULL((SELECT Name FROM SupplierActivity ORDER BY Purchases DESC, Name LIMIT 1), '') AS MostActiveSupplier,
    IFNULL((SELECT Purchases FROM SupplierActivity ORDER BY Purchases DESC, Name LIMIT 1), 0) AS MostActiveSupplierPurchases;");
        }

        /// <summary>Purchases and money spent per supplier, largest first.</summary>
        public static DataTable GetSupplierInvestment()
        {
            return Query(@"
SELECT s.Name AS Supplier, COUNT(*) AS Purchases, SUM(sp.GrandTotal) AS Invested
FROM SupplierPurchases sp
INNER JOIN Suppliers s ON s.Id = sp.SupplierId
GROUP BY sp.SupplierId
ORDER BY Invested DESC, s.Name;");
        }

        /// <summary>Units bought and money spent per product, with its share of all spending.</summary>
        public static DataTable GetInvestmentSummary()
        {
            return Query(@"
SELECT
    p.Name AS Product,
    IFNULL(c.Name, '') AS Category,
    SUM(spi.Quantity) AS Units,
    SUM(spi.LineTotal) AS Invested,
    ROUND(100.0 * SUM(spi.LineTotal) / (SELECT SUM(LineTotal) FROM SupplierPurchaseItems), 1) AS [Share %]
FROM SupplierPurchaseItems spi
INNER JOIN Products p ON p.Id = spi.ProductId
LEFT JOIN Categories c ON c.Id = p.CategoryId
GROUP BY spi.ProductId
ORDER BY Invested DESC, p.Name;");
        }

        /// <summary>Purchases, units and money spent per purchase day, oldest first.</summary>
        public static DataTable GetPurchaseTrends()
        {
            return Query(@"
SELECT
    sp.PurchaseDate AS Date,
    COUNT(DISTINCT sp.Id) AS Purchases,
    SUM(spi.Quantity) AS Units,
    SUM(spi.LineTotal) AS Total
FROM SupplierPurchases sp
INNER JOIN SupplierPurchaseItems spi ON spi.PurchaseId = sp.Id
GROUP BY sp.PurchaseDate
ORDER BY sp.PurchaseDate;");
        }

        /// <summary>
        /// Purchases and money spent per month (yyyy-MM), with the change from the month before
        /// (zero for the first month).
        /// </summary>
        public static DataTable GetMonthlyComparison()
        {
            return Query(@"
WITH Months AS (
    SELECT SUBSTR(PurchaseDate, 1, 7) AS Month, COUNT(*) AS Purchases, SUM(GrandTotal) AS Total
    FROM SupplierPurchases
    GROUP BY SUBSTR(PurchaseDate, 1, 7)
)
SELECT Month, Purchases, Total, IFNULL(Total - LAG(Total) OVER (ORDER BY Month), 0.0) AS Change
FROM Months
ORDER BY Month;");
        }

        /// <summary>
        /// Every buying price paid, by product and supplier in date order, with the change from
        /// that supplier's previous price for the product (zero for a first price).
        /// </summary>
        public static DataTable GetSupplierPriceHistory()
        {
            return Query(@"
SELECT
    sp.PurchaseDate AS Date,
    p.Name AS Product,
    s.Name AS Supplier,
    spi.BuyingPrice AS [Buying Price],
    IFNULL(spi.BuyingPrice - LAG(spi.BuyingPrice) OVER (
        PARTITION BY spi.ProductId, sp.SupplierId ORDER BY sp.PurchaseDate, sp.Id), 0.0) AS Change
FROM SupplierPurchaseItems spi
INNER JOIN SupplierPurchases sp ON sp.Id = spi.PurchaseId
INNER JOIN Products p ON p.Id = spi.ProductId
INNER JOIN Suppliers s ON s.Id = sp.SupplierId
ORDER BY p.Name, s.Name, sp.PurchaseDate, sp.Id;");
        }

        /// <summary>
        /// Reads a GetSupplierPriceHistory table: the largest single rise and fall, and among the
        /// supplier-product pairs bought more than once, the narrowest and widest price range.
        /// The reduction amount is positive; names stay empty when nothing qualifies.
        /// </summary>
        public static SupplierPriceHistorySummary SummarizePriceHistory(DataTable history)
        {
            var summary = new SupplierPriceHistorySummary();
            var rows = history.Rows.Cast<DataRow>().ToList();

            foreach (var row in rows)
            {
                decimal change = Convert.ToDecimal(row["Change"]);

                if (change > summary.BiggestPriceIncreaseAmount)
                {
                    summary.BiggestPriceIncreaseAmount = change;
                    summary.BiggestPriceIncreaseProduct = (string)row["Product"];
                }

                if (-change > summary.BiggestPriceReductionAmount)
                {
                    summary.BiggestPriceReductionAmount = -change;
                    summary.BiggestPriceReductionProduct = (string)row["Product"];
                }
            }

            var ranges = rows
                .GroupBy(r => (Supplier: (string)r["Supplier"], Product: (string)r["Product"]))
                .Where(g => g.Count() > 1)
                .Select(g => (g.Key, Range: g.Max(r => Convert.ToDecimal(r["Buying Price"])) - g.Min(r => Convert.ToDecimal(r["Buying Price"]))))
                .OrderBy(x => x.Range)
                .ToList();

            if (ranges.Count > 0)
            {
                (summary.MostPriceStableSupplier, summary.MostPriceStableProduct) = ranges[0].Key;
                (summary.MostPriceVolatileSupplier, summary.MostPriceVolatileProduct) = ranges[ranges.Count - 1].Key;
            }

            return summary;
        }

        /// <summary>
        /// Runs a query and loads its rows into a table whose columns are named by the aliases.
        /// The table sits in a DataSet that enforces no constraints, because the reader describes
        /// the source columns' keys, which grouped rows do not keep.
        /// </summary>
        private static DataTable Query(string sql)
        {
            using var conn = Database.GetConnection();
            using var reader = conn.ExecuteReader(sql);

            var table = new DataSet { EnforceConstraints = false }.Tables.Add();
            table.Load(reader);
            return table;
        }
    }
}
