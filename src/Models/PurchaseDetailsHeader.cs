/*
 * The header of one supplier purchase for its details view.
 */
namespace DalriZo.Models
{
    public class PurchaseDetailsHeader
    {
        /// <summary>SupplierPurchases.Id.</summary>
        public int PurchaseId { get; set; }

        /// <summary>The purchase number.</summary>
        public string PurchaseNumber { get; set; } = string.Empty;

        /// <summary>The supplier's name.</summary>
        public string SupplierName { get; set; } = string.Empty;

        /// <summary>The supplier's invoice number.</summary>
        public string? SupplierInvoice { get; set; }

        /// <summary>The purchase date.</summary>
        public DateTime PurchaseDate { get; set; }

        /// <summary>The user name of whoever recorded it.</summary>
        public string CreatedBy { get; set; } = string.Empty;

        /// <summary>The number of lines.</summary>
        public int ItemsCount { get; set; }

        /// <summary>The purchase total.</summary>
        public decimal GrandTotal { get; set; }
    }
}
