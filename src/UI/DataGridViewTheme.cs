/*
 * Gives every data grid the same look: white background, flat dark-blue headers, alternating row
 * shading and full-row selection. It only sets style properties, so calling it again after the
 * grid has been bound changes nothing.
 */
namespace DalriZo.UI
{
    public static class DataGridViewTheme
    {
        /// <summary>
        /// Fonts shared by every themed grid, created once and never disposed.
        /// </summary>
        private static readonly Font HeaderFont = new Font("Segoe UI", 9.5F, FontStyle.Bold);
        private static readonly Font CellFont = new Font("Segoe UI", 9.5F);

        /// <summary>
        /// Applies the shared grid style; it adds no columns and attaches no event handlers.
        /// </summary>
        public static void Apply(DataGridView grid)
        {
            grid.BackgroundColor = Color.White;
            grid.BorderStyle = BorderStyle.None;
            grid.GridColor = Color.FromArgb(224, 224, 224);
            grid.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

            // Header colours only take effect once the visual-style header is switched off.
            grid.EnableHeadersVisualStyles = false;
            grid.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
            grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            grid.ColumnHeadersHeight = 36;
            grid.ColumnHeadersDefaultCellStyle.BackColor = UiTheme.PrimaryDark;
            grid.ColumnHeadersDefaultCellStyle.ForeColor = Color.White;
            grid.ColumnHeadersDefaultCellStyle.SelectionBackColor = UiTheme.PrimaryDark;
            grid.ColumnHeadersDefaultCellStyle.Font = HeaderFont;

            grid.DefaultCellStyle.Font = CellFont;
            grid.DefaultCellStyle.ForeColor = Color.FromArgb(33, 33, 33);
            grid.DefaultCellStyle.SelectionBackColor = UiTheme.Primary;
            grid.DefaultCellStyle.SelectionForeColor = Color.White;
            grid.AlternatingRowsDefaultCellStyle.BackColor = Color.FromArgb(245, 248, 252);
            grid.RowTemplate.Height = 30;
        }
    }
}
