/*
 * A service the shop sells, with its category and price.
 */
namespace DalriZo.Models
{
    public class Service
    {
        /// <summary>Services.Id.</summary>
        public int Id { get; set; }

        /// <summary>The service name.</summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>The service category.</summary>
        public int CategoryId { get; set; }

        /// <summary>The category's name.</summary>
        public string? CategoryName { get; set; }

        /// <summary>The price.</summary>
        public decimal Price { get; set; }

        /// <summary>False for a service that can't be sold.</summary>
        public bool IsActive { get; set; } = true;
    }
}
