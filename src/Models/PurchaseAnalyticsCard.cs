/*
 * One summary card of a purchase analytics report: a title, the formatted value and a footer.
 */
namespace DalriZo.Models
{
    public class PurchaseAnalyticsCard
    {
        /// <summary>The card's title.</summary>
        public string Title { get; set; } = string.Empty;

        /// <summary>The value, already formatted.</summary>
        public string Value { get; set; } = string.Empty;

        /// <summary>The footer text.</summary>
        public string Description { get; set; } = string.Empty;
    }
}
