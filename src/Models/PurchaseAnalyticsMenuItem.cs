/*
 * One entry of the purchase analytics navigation: the report, its icon glyph and its title.
 */
namespace DalriZo.Models
{
    public class PurchaseAnalyticsMenuItem
    {
        /// <summary>The report the entry opens.</summary>
        public PurchaseAnalyticsReportType ReportType { get; set; }

        /// <summary>The icon glyph.</summary>
        public string Icon { get; set; } = string.Empty;

        /// <summary>The entry's title.</summary>
        public string Title { get; set; } = string.Empty;
    }
}
