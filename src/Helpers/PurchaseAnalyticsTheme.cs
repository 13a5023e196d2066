/*
 * Holds the colours and fonts of the purchase analytics screen and styles its page titles,
 * section titles and separators. The fonts are shared by many labels and are never disposed.
 */
using DalriZo.UI;

namespace DalriZo.Helpers
{
    public static class PurchaseAnalyticsTheme
    {
        /// <summary>
        /// Background of the report sidebar and its header.
        /// </summary>
        public static Color NavigationBackground { get; } = Color.White;

        /// <summary>
        /// Background behind the summary cards.
        /// </summary>
        public static Color WorkspaceBackground { get; } = Color.FromArgb(244, 246, 250);

        /// <summary>
        /// Background of a summary card.
        /// </summary>
        public static Color CardBackground { get; } = Color.White;

        /// <summary>
        /// Brand blue for the selected entry, icons and card values.
        /// </summary>
        public static Color BrandPrimary { get; } = UiTheme.Primary;

        /// <summary>
        /// Dark text of unselected sidebar entries and titles.
        /// </summary>
        public static Color BrandText { get; } = Color.FromArgb(33, 43, 54);

        /// <summary>
        /// Orange accent strip beside the selected sidebar entry.
        /// </summary>
        public static Color BrandAction { get; } = Color.FromArgb(255, 152, 0);

        /// <summary>
        /// Muted grey for subtitles and card footers.
        /// </summary>
        public static Color SecondaryText { get; } = Color.FromArgb(110, 118, 129);

        /// <summary>
        /// Small font for subtitles and card footers.
        /// </summary>
        public static Font ToolbarFont { get; } = new Font("Segoe UI", 8.5F);

        /// <summary>
        /// Font of the sidebar entries; the selected entry uses a bold copy of it.
        /// </summary>
        public static Font NavigationFont { get; } = new Font("Segoe UI", 10F);

        /// <summary>
        /// Large bold font for the value on a summary card.
        /// </summary>
        public static Font SummaryValueFont { get; } = new Font("Segoe UI", 16F, FontStyle.Bold);

        /// <summary>
        /// Fonts used only by the Apply methods below.
        /// </summary>
        private static readonly Font PageTitleFont = new Font("Segoe UI", 14F, FontStyle.Bold);
        private static readonly Font SectionTitleFont = new Font("Segoe UI", 9.5F, FontStyle.Bold);

        /// <summary>
        /// Styles a page title: large bold dark text, sized to its content.
        /// </summary>
        public static void ApplyPageTitle(Label label)
        {
            label.AutoSize = true;
            label.Font = PageTitleFont;
            label.ForeColor = BrandText;
        }

        /// <summary>
        /// Styles a section title, such as the title of a summary card.
        /// </summary>
        public static void ApplySectionTitle(Label label)
        {
            label.Font = SectionTitleFont;
            label.ForeColor = BrandText;
        }

        /// <summary>
        /// Colours a thin panel as a light grey dividing line.
        /// </summary>
        public static void ApplySeparator(Panel panel)
        {
            panel.BackColor = Color.FromArgb(225, 229, 235);
        }
    }
}
