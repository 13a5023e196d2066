/*
 * Holds supplier price-history results: the products with the largest price increase and reduction
 * with their amounts, and the suppliers and products named most price-stable and most
 * price-volatile.
 */
namespace DalriZo.Models
{
    public class SupplierPriceHistorySummary
    {
        public string BiggestPriceIncreaseProduct { get; set; } = string.Empty;
        public decimal BiggestPriceIncreaseAmount { get; set; }

        public string BiggestPriceReductionProduct { get; set; } = string.Empty;
        public decimal BiggestPriceReductionAmount { get; set; }

        public string MostPriceStableSupplier { get; set; } = string.Empty;
        public string MostPriceStableProduct { get; set; } = string.Empty;

        public string MostPriceVolatileSupplier { get; set; } = string.Empty;
        public string MostPriceVolatileProduct { get; set; } = string.Empty;
    }
}
