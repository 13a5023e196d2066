/*
 * Shared layout for the small dialogs of sign-in and the till: the fixed dialog frame, a coloured
 * header band, a caption with its input on one row, and a dialog button. Each dialog still creates
 * its own controls in its own InitializeComponent and only asks here where they go.
 */
using DalriZo.UI;

namespace DalriZo.Forms
{
    internal static class DialogLayout
    {
        /// <summary>Left edge of the captions and of lines that span the dialog.</summary>
        internal const int Left = 24;

        /// <summary>Left edge of the inputs beside their captions.</summary>
        internal const int InputLeft = 180;

        private static readonly Font DialogFont = new Font("Segoe UI", 9F);
        private static readonly Font HeaderFont = new Font("Segoe UI", 13F, FontStyle.Bold);

        /// <summary>Gives the form the fixed, centred dialog frame these dialogs share.</summary>
        internal static void Frame(Form form, string title, int width, int height)
        {
            form.AutoScaleDimensions = new SizeF(7F, 15F);
            form.AutoScaleMode = AutoScaleMode.Font;
            form.BackColor = Color.White;
            form.ClientSize = new Size(width, height);
            form.Font = DialogFont;
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.Text = title;
        }

        /// <summary>Adds a band across the top of the dialog with the text in white.</summary>
        internal static Label Header(Control parent, string text, int height = 52)
        {
            var header = new Label
            {
                Dock = DockStyle.Top,
                Height = height,
                BackColor = UiTheme.PrimaryDark,
                ForeColor = Color.White,
                Font = HeaderFont,
                Padding = new Padding(Left - 4, 0, 0, 0),
                Text = text,
                TextAlign = ContentAlignment.MiddleLeft
            };
            parent.Controls.Add(header);
            return header;
        }

        /// <summary>
        /// Places a caption at the given top and the input beside it, and returns the top of the
        /// next row.
        /// </summary>
        internal static int Field(Control parent, int top, string caption, Control input, int inputWidth = 240)
        {
            parent.Controls.Add(new Label
            {
                Text = caption,
                Location = new Point(Left, top + 3),
                Size = new Size(InputLeft - Left - 6, 20)
            });
            input.Location = new Point(InputLeft, top);
            input.Width = inputWidth;
            parent.Controls.Add(input);
            return top + Math.Max(input.Height, 24) + 12;
        }

        /// <summary>Adds a button at the given place; a primary one is filled with the brand blue.</summary>
        internal static Button Button(Control parent, string text, int x, int y, bool primary, EventHandler click, int width = 110)
        {
            var button = new Button
            {
                Text = text,
                Location = new Point(x, y),
                Size = new Size(width, 34),
                FlatStyle = FlatStyle.Flat,
                BackColor = primary ? UiTheme.Primary : Color.White,
                ForeColor = primary ? Color.White : Color.Black
            };
            button.Click += click;
            parent.Controls.Add(button);
            return button;
        }
    }
}
