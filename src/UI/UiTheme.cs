/*
 * Holds the fonts and colours that the program's screens share. The values are created once and
 * shared by many controls, so they are never disposed.
 */
namespace DalriZo.UI
{
    public static class UiTheme
    {
        /// <summary>
        /// Bold font for the totals shown under a report, small enough that a total in the
        /// millions ("Total Expenses: KES 1,234,567.89") fits the report's 300-pixel labels on one
        /// line, also where a wider font stands in for Segoe UI.
        /// </summary>
        public static Font FontBigTotal { get; } = new Font("Segoe UI", 11F, FontStyle.Bold);

        /// <summary>
        /// Main brand blue, also used for grid selection.
        /// </summary>
        public static Color Primary { get; } = Color.FromArgb(25, 118, 210);

        /// <summary>
        /// Darker brand blue, also used for grid headers.
        /// </summary>
        public static Color PrimaryDark { get; } = Color.FromArgb(13, 71, 161);

        /// <summary>
        /// Green accent used for positive results such as net income.
        /// </summary>
        public static Color Secondary { get; } = Color.FromArgb(46, 125, 50);
    }
}
