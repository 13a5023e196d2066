/*
 * Shows WhatsNewProvider: the title, version and release date, then the new features,
 * improvements and bug fixes, each entry's heading (before its '|') in bold above its body, and the
 * coming-soon items as they are written.
 */
using DalriZo.Common;

namespace DalriZo.Forms
{
    public class WhatsNewForm : Form
    {
        private static readonly Font SectionFont = new Font("Segoe UI", 12F, FontStyle.Bold);
        private static readonly Font HeadingFont = new Font("Segoe UI", 10F, FontStyle.Bold);
        private static readonly Font BodyFont = new Font("Segoe UI", 9.5F);

        private RichTextBox rtbContent;
        private Button btnClose;

        public WhatsNewForm()
        {
            InitializeComponent();
            ShowReleaseNotes();
        }

        private void ShowReleaseNotes()
        {
            Append($"Version {WhatsNewProvider.Version}, released {WhatsNewProvider.ReleaseDate}\n", HeadingFont);
            AppendSection("New Features", WhatsNewProvider.NewFeatures);
            AppendSection("Improvements", WhatsNewProvider.Improvements);
            AppendSection("Bug Fixes", WhatsNewProvider.BugFixes);
            Append("\nComing Soon\n", SectionFont);

            foreach (string item in WhatsNewProvider.ComingSoon)
            {
                Append(item + "\n", BodyFont);
            }

            rtbContent.SelectionStart = 0;
        }

        /// <summary>Writes a section title and each heading|body entry under it.</summary>
        private void AppendSection(string title, List<string> entries)
        {
            Append("\n" + title + "\n", SectionFont);

            foreach (string entry in entries)
            {
                string[] parts = entry.Split(new[] { '|' }, 2);
                Append(parts[0] + "\n", HeadingFont);
                Append((parts.Length > 1 ? parts[1] : string.Empty) + "\n\n", BodyFont);
            }
        }

        private void Append(string text, Font font)
        {
            rtbContent.SelectionStart = rtbContent.TextLength;
            rtbContent.SelectionFont = font;
            rtbContent.AppendText(text);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, WhatsNewProvider.Title, 760, 560);

            rtbContent = new RichTextBox
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                BorderStyle = BorderStyle.None,
                BackColor = Color.White
            };
            var pnlBody = new Panel { Dock = DockStyle.Fill, Padding = new Padding(20, 12, 12, 8) };
            pnlBody.Controls.Add(rtbContent);
            var pnlFooter = new Panel { Dock = DockStyle.Bottom, Height = 54 };
            btnClose = DialogLayout.Button(pnlFooter, "Close", 630, 10, true, (_, _) => Close());

            Controls.Add(pnlBody);
            Controls.Add(pnlFooter);
            DialogLayout.Header(this, WhatsNewProvider.Title);
            AcceptButton = btnClose;
            CancelButton = btnClose;
            ResumeLayout(false);
        }
    }
}
