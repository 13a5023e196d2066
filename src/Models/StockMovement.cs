/*
 * Records one change to a product's stock level, signed by QuantityChange, with the user and date,
 * optionally linked to the purchase, sale or unpaid sale behind it.
 */
namespace DalriZo.Models
{
    public class StockMovement
    {
        public int Id { get; set; }

        public int ProductId { get; set; }

        public int? PurchaseId { get; set; }   // if movement comes from purchase

        public int? SaleId { get; set; }       // if movement comes from sale

        public int? UnpaidSaleId { get; set; } // if movement comes from unpaid sale

        public int QuantityChange { get; set; }
        // + = increase stock
        // - = decrease stock

        public string MovementType { get; set; } = string.Empty;

        public string? ReferenceNumber { get; set; }

        public int UserId { get; set; }

        public DateTime MovementDate { get; set; }

        public string? Remarks { get; set; }
    }
}
