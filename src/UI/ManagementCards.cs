/*
 * Draws the surface of a launcher card in the management console: a white bordered panel with a
 * thin strip in the card's accent colour along its top edge. The caller places, styles and adds
 * the card's children and wires its clicks.
 */
namespace DalriZo.UI
{
    public static class ManagementCards
    {
        /// <summary>
        /// Styles the card panel and turns accentPanel into a strip across the card's top edge;
        /// it neither adds controls nor attaches handlers. The strip is placed by position, not
        /// docking, so the card's padding does not inset it.
        /// </summary>
        public static void ApplyCardRendering(
            Panel panel,
            Panel accentPanel,
            Color accentColor,
            PictureBox pictureBox,
            Label title,
            Label description,
            Button actionButton)
        {
            panel.BackColor = Color.White;
            panel.BorderStyle = BorderStyle.FixedSingle;

            accentPanel.BackColor = accentColor;
            accentPanel.Location = Point.Empty;
            accentPanel.Size = new Size(panel.Width, 5);
            accentPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        }
    }
}
