/*
 * A category of the amount-only stock purchases.
 */
namespace DalriZo.Models
{
    public class StockPurchaseCategory
    {
        /// <summary>StockPurchaseCategories.Id.</summary>
        public int Id { get; set; }

        /// <summary>The category name.</summary>
        public string Name { get; set; } = string.Empty;

        /// <summary>False once deleted.</summary>
        public bool IsActive { get; set; } = true;

        /// <summary>When the category was added.</summary>
        public string? CreatedAt { get; set; }
    }
}
