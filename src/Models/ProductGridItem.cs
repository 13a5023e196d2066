/*
 * A product row for the purchase screen's product grid, with its category name. Every public
 * property becomes a grid column.
 */
namespace DalriZo.Models
{
    public class ProductGridItem
    {
        /// <summary>Products.Id.</summary>
        public int Id { get; set; }

        /// <summary>The product name.</summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>The barcode.</summary>
        public string? Barcode { get; set; }

        /// <summary>The cost of one unit.</summary>
        public decimal BuyingPrice { get; set; }

        /// <summary>The selling price of one unit.</summary>
        public decimal Price { get; set; }

        /// <summary>Units in stock.</summary>
        public int Stock { get; set; }

        /// <summary>The category name.</summary>
        public string? Category { get; set; }
    }
}
