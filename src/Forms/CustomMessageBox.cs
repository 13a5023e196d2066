/*
 * Shows a modal message with an OK button, coloured and marked by its CustomMessageType. The
 * dialog form in this file is shared with CustomQuestionBox. ShowDialog runs its own message loop,
 * so both boxes also work before Application.Run and after a fatal error.
 */
using DalriZo.UI;

namespace DalriZo.Forms
{
    public static class CustomMessageBox
    {
        /// <summary>
        /// Shows the message and waits until the user closes it.
        /// </summary>
        public static void ShowBox(string title, string message, CustomMessageType type)
        {
            var (accentColor, glyph) = type switch
            {
                CustomMessageType.Warning => (Color.FromArgb(239, 108, 0), "!"),
                CustomMessageType.Error => (Color.FromArgb(198, 40, 40), "✖"),
                CustomMessageType.Success => (UiTheme.Secondary, "✔"),
                _ => (UiTheme.Primary, "i")
            };

            using var dialog = new CustomDialogForm(title, message, accentColor, glyph, false);
            dialog.ShowDialog();
        }
    }

    /// <summary>
    /// The dialog behind CustomMessageBox and CustomQuestionBox: a coloured header with a mark and
    /// the title, the message below it, and either an OK button or Yes and No buttons.
    /// </summary>
    internal sealed class CustomDialogForm : Form
    {
        /// <summary>
        /// Width the message wraps at; the dialog grows in height to fit the text.
        /// </summary>
        private const int MessageWidth = 400;

        private Panel pnlHeader;
        private Label lblGlyph;
        private Label lblTitle;
        private Label lblMessage;
        private FlowLayoutPanel pnlButtons;

        /// <summary>
        /// Builds the dialog; askYesNo gives Yes and No buttons instead of OK.
        /// </summary>
        public CustomDialogForm(string title, string message, Color accentColor, string glyph, bool askYesNo)
        {
            InitializeComponent();

            Text = title;
            pnlHeader.BackColor = accentColor;
            lblGlyph.Text = glyph;
            lblGlyph.ForeColor = accentColor;
            lblTitle.Text = title;
            lblMessage.Text = message;

            if (askYesNo)
            {
                Button btnNo = CreateButton("No", DialogResult.No, Color.Gray);
                Button btnYes = CreateButton("Yes", DialogResult.Yes, accentColor);
                AcceptButton = btnYes;
                CancelButton = btnNo;
            }
            else
            {
                Button btnOk = CreateButton("OK", DialogResult.OK, accentColor);
                AcceptButton = btnOk;
                CancelButton = btnOk;
            }

            Size textSize = TextRenderer.MeasureText(
                message,
                lblMessage.Font,
                new Size(MessageWidth, 0),
                TextFormatFlags.WordBreak);
            lblMessage.Size = new Size(MessageWidth, textSize.Height + 10);
            ClientSize = new Size(MessageWidth + 40, pnlHeader.Height + lblMessage.Height + 40 + pnlButtons.Height);
        }

        /// <summary>
        /// Adds a flat button that closes the dialog with the given result. The button panel flows
        /// right to left, so the first button added sits at the far right.
        /// </summary>
        private Button CreateButton(string text, DialogResult result, Color backColor)
        {
            var button = new Button
            {
                Text = text,
                DialogResult = result,
                Size = new Size(96, 34),
                FlatStyle = FlatStyle.Flat,
                BackColor = backColor,
                ForeColor = Color.White,
                Font = new Font("Segoe UI", 9.5F, FontStyle.Bold),
                UseVisualStyleBackColor = false
            };
            button.FlatAppearance.BorderSize = 0;
            pnlButtons.Controls.Add(button);
            return button;
        }

        private void InitializeComponent()
        {
            pnlHeader = new Panel();
            lblGlyph = new Label();
            lblTitle = new Label();
            lblMessage = new Label();
            pnlButtons = new FlowLayoutPanel();
            pnlHeader.SuspendLayout();
            SuspendLayout();

            // lblGlyph: a white disc-like badge holding the type's mark
            lblGlyph.BackColor = Color.White;
            lblGlyph.Font = new Font("Segoe UI", 14F, FontStyle.Bold);
            lblGlyph.Location = new Point(16, 12);
            lblGlyph.Name = "lblGlyph";
            lblGlyph.Size = new Size(32, 32);
            lblGlyph.TextAlign = ContentAlignment.MiddleCenter;

            // lblTitle
            lblTitle.AutoEllipsis = true;
            lblTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            lblTitle.ForeColor = Color.White;
            lblTitle.Location = new Point(58, 12);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(MessageWidth - 30, 32);
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;

            // pnlHeader
            pnlHeader.Controls.Add(lblGlyph);
            pnlHeader.Controls.Add(lblTitle);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Height = 56;
            pnlHeader.Name = "pnlHeader";

            // lblMessage
            lblMessage.Font = new Font("Segoe UI", 10F);
            lblMessage.ForeColor = Color.FromArgb(33, 33, 33);
            lblMessage.Location = new Point(20, 76);
            lblMessage.Name = "lblMessage";

            // pnlButtons
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            pnlButtons.Height = 56;
            pnlButtons.Name = "pnlButtons";
            pnlButtons.Padding = new Padding(12, 10, 12, 10);

            // CustomDialogForm
            BackColor = Color.White;
            Controls.Add(lblMessage);
            Controls.Add(pnlButtons);
            Controls.Add(pnlHeader);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CustomDialogForm";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            pnlHeader.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
