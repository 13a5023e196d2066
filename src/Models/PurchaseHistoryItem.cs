/*
 * One supplier purchase in the purchase history, with its supplier and item count.
 */
namespace DalriZo.Models
{
    public class PurchaseHistoryItem
    {
        /// <summary>SupplierPurchases.Id.</summary>
        public int PurchaseId { get; set; }

        /// <summary>The PUR-yyyyMMdd-NNNNNN number.</summary>
        public string PurchaseNumber { get; set; } = string.Empty;

        /// <summary>The supplier.</summary>
        public int SupplierId { get; set; }

        /// <summary>The supplier's name.</summary>
        public string SupplierName { get; set; } = string.Empty;

        /// <summary>The purchase date.</summary>
        public DateTime PurchaseDate { get; set; }

        /// <summary>The number of lines.</summary>
        public int Items { get; set; }

        /// <summary>The purchase total.</summary>
        public decimal GrandTotal { get; set; }

        /// <summary>The supplier's invoice number.</summary>
        public string? SupplierInvoice { get; set; }
    }
}
