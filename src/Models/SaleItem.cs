/*
 * One line of a sale or of the till's cart: a product (ProductId set) or a service (IsService,
 * named by ProductName), with its quantity, unit price and unit cost. The till binds its cart grid
 * to these objects, so every public property is a column there, in declaration order.
 */
namespace DalriZo.Models
{
    public class SaleItem
    {
        /// <summary>
        /// The product's name, or the service's name for a service line. It is the first property,
        /// so the till grid's first column is visible and can hold the current cell.
        /// </summary>
        public string ProductName { get; set; } = string.Empty;

        /// <summary>SaleItems.Id.</summary>
        public int Id { get; set; }

        /// <summary>The sale the line belongs to.</summary>
        public int SaleId { get; set; }

        /// <summary>The product sold; null for a service.</summary>
        public int? ProductId { get; set; }

        /// <summary>Units sold.</summary>
        public int Quantity { get; set; }

        /// <summary>The selling price of one unit.</summary>
        public decimal Price { get; set; }

        /// <summary>The cost of one unit.</summary>
        public decimal CostPrice { get; set; }

        /// <summary>True for a service line.</summary>
        public bool IsService { get; set; }

        /// <summary>The service's category name.</summary>
        public string? ServiceCategory { get; set; }

        /// <summary>The name printed for the line.</summary>
        public string DisplayName => ProductName;

        /// <summary>
        /// Throws InvalidOperationException when the line cannot be saved: a quantity below one, a
        /// negative price or cost, a product line without a product, or a service without a name.
        /// </summary>
        public void Validate()
        {
            if (Quantity <= 0)
                throw new InvalidOperationException($"Invalid quantity for {DisplayName}.");

            if (Price < 0 || CostPrice < 0)
                throw new InvalidOperationException($"Invalid price for {DisplayName}.");

            if (IsService ? string.IsNullOrWhiteSpace(ProductName) : (ProductId ?? 0) <= 0)
                throw new InvalidOperationException("A sale line has no product or service name.");
        }
    }
}
