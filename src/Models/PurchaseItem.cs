/*
 * One line of a supplier purchase being entered: the product, the quantity bought, the buying price
 * and the new selling price. Subtotal is quantity times buying price.
 */
namespace DalriZo.Models
{
    public class PurchaseItem
    {
        /// <summary>The product bought.</summary>
        public int ProductId { get; set; }

        /// <summary>The product's name.</summary>
        public string ProductName { get; set; } = string.Empty;

        /// <summary>Units bought.</summary>
        public int Quantity { get; set; }

        /// <summary>The cost of one unit.</summary>
        public decimal BuyingPrice { get; set; }

        /// <summary>The selling price the product takes.</summary>
        public decimal SellingPrice { get; set; }

        /// <summary>Quantity times buying price.</summary>
        public decimal Subtotal => Quantity * BuyingPrice;
    }
}
