/// <summary>
/// Holds dashboard figures: total investment, the products with the highest and lowest invested
/// amounts, and the supplier with the most purchases.
/// </summary>
public class DashboardSummary
{
    public decimal TotalInvestment { get; set; }

    public string MostInvestedProduct { get; set; } = "";
    public decimal MostInvestedAmount { get; set; }

    public string LowestInvestedProduct { get; set; } = "";
    public decimal LowestInvestedAmount { get; set; }

    public string MostActiveSupplier { get; set; } = "";
    public int MostActiveSupplierPurchases { get; set; }
}
