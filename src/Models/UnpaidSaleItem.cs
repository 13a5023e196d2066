/*
 * One line of a credit sale, from the UnpaidSaleItems table: a product, or a service named by
 * ServiceName.
 */
namespace DalriZo.Models
{
    public class UnpaidSaleItem
    {
        /// <summary>UnpaidSaleItems.Id.</summary>
        public int Id { get; set; }

        /// <summary>The credit sale.</summary>
        public int UnpaidSaleId { get; set; }

        /// <summary>The product; null for a service.</summary>
        public int? ProductId { get; set; }

        /// <summary>The product's name, where the query joins it.</summary>
        public string? ProductName { get; set; }

        /// <summary>Units sold.</summary>
        public int Quantity { get; set; }

        /// <summary>The unit price.</summary>
        public decimal Price { get; set; }

        /// <summary>True for a service line.</summary>
        public bool IsService { get; set; }

        /// <summary>The service's name.</summary>
        public string? ServiceName { get; set; }

        /// <summary>The service's category name.</summary>
        public string? ServiceCategory { get; set; }

        /// <summary>The name shown for the line: the service's or the product's.</summary>
        public string DisplayName => (IsService ? ServiceName : ProductName) ?? ServiceName ?? ProductName ?? string.Empty;
    }
}
