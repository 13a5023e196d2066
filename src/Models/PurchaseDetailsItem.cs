/*
 * One line of a saved supplier purchase.
 */
namespace DalriZo.Models
{
    public class PurchaseDetailsItem
    {
        /// <summary>The product.</summary>
        public int ProductId { get; set; }

        /// <summary>The product's name.</summary>
        public string ProductName { get; set; } = string.Empty;

        /// <summary>Units bought.</summary>
        public int Quantity { get; set; }

        /// <summary>The cost of one unit.</summary>
        public decimal BuyingPrice { get; set; }

        /// <summary>The selling price set by the purchase.</summary>
        public decimal? SellingPrice { get; set; }

        /// <summary>The line total stored at save time.</summary>
        public decimal Subtotal { get; set; }
    }
}
