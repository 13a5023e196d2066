/*
 * One sale line of the sales report, with the totals of its sale repeated on each line.
 */
namespace DalriZo.Models
{
    public class SalesReportRow
    {
        /// <summary>The sale.</summary>
        public int SaleId { get; set; }

        /// <summary>When the sale was made.</summary>
        public DateTime SaleDate { get; set; }

        /// <summary>The product or service name.</summary>
        public string? ProductName { get; set; }

        /// <summary>Units sold.</summary>
        public int Quantity { get; set; }

        /// <summary>The unit price.</summary>
        public decimal Price { get; set; }

        /// <summary>The sale's subtotal.</summary>
        public decimal SubTotal { get; set; }

        /// <summary>The sale's discount.</summary>
        public decimal Discount { get; set; }

        /// <summary>The sale's total.</summary>
        public decimal SaleTotal { get; set; }

        /// <summary>The cashier.</summary>
        public int UserId { get; set; }
    }
}
