/*
 * A product from the Products table: prices, stock on hand, category, unit of measure, whether
 * it can be sold, and the supplier it was last bought from.
 */
namespace DalriZo.Models
{
    public class Product
    {
        /// <summary>Products.Id.</summary>
        public int Id { get; set; }

        /// <summary>The product name.</summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>The unique barcode.</summary>
        public string Barcode { get; set; } = string.Empty;

        /// <summary>The cost of one unit.</summary>
        public decimal BuyingPrice { get; set; }

        /// <summary>The selling price of one unit.</summary>
        public decimal Price { get; set; }

        /// <summary>Units in stock.</summary>
        public int Stock { get; set; }

        /// <summary>The product category, if any.</summary>
        public int? CategoryId { get; set; }

        /// <summary>The unit the product is sold in.</summary>
        public string UnitOfMeasure { get; set; } = "Piece";

        /// <summary>False for a disabled product, which cannot be sold.</summary>
        public bool IsActive { get; set; } = true;

        /// <summary>The supplier of the last purchase, if any.</summary>
        public int? LastSupplierId { get; set; }
    }
}
