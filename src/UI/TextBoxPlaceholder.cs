/*
 * Gives TextBox the PlaceholderText property that .NET Framework 4.8 lacks. The hint is a grey
 * Label placed inside the TextBox and shown only while the box is empty; a TextBox's Paint event
 * never fires under Mono, so drawing the hint is not an option. The namespace is DalriZo so every
 * form under it sees the property without a using directive.
 */
namespace DalriZo
{
    public static class TextBoxPlaceholder
    {
        /// <summary>
        /// Name of the hint label, used to find it again among the TextBox's children.
        /// </summary>
        private const string HintName = "PlaceholderHint";

        extension(TextBox box)
        {
            /// <summary>
            /// The grey hint shown while the box is empty; empty when none was set.
            /// </summary>
            public string PlaceholderText
            {
                get
                {
                    return box.Controls[HintName]?.Text ?? string.Empty;
                }
                set
                {
                    Control hint = box.Controls[HintName];

                    if (hint == null)
                    {
                        hint = new Label
                        {
                            Name = HintName,
                            AutoSize = true,
                            ForeColor = Color.Gray,
                            Location = new Point(1, 1),
                            Cursor = Cursors.IBeam
                        };

                        // A click on the hint would otherwise stop at the label.
                        hint.Click += (_, _) => box.Focus();
                        box.TextChanged += (_, _) => hint.Visible = box.TextLength == 0;
                        hint.Visible = box.TextLength == 0;
                        box.Controls.Add(hint);
                    }

                    hint.Text = value;
                }
            }
        }
    }
}
