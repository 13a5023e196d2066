/*
 * Shows WhatsNewProvider: the title, version and release date, then the new features,
 * improvements and bug fixes, each entry's heading (before its '|') in bold above its body, and the
 * coming-soon items as they are written, one wrapped label each in a scrolling list.
 */
using DalriZo.Common;

namespace DalriZo.Forms
{
    public class WhatsNewForm : Form
    {
        private static readonly Font SectionFont = new Font("Segoe UI", 12F, FontStyle.Bold);
        private static readonly Font HeadingFont = new Font("Segoe UI", 10F, FontStyle.Bold);
        private static readonly Font BodyFont = new Font("Segoe UI", 9.5F);

        private FlowLayoutPanel flpContent;
        private Button btnClose;

        public WhatsNewForm()
        {
            InitializeComponent();
            ShowReleaseNotes();
        }

        private void ShowReleaseNotes()
        {
            Append($"Version {WhatsNewProvider.Version}, released {WhatsNewProvider.ReleaseDate}", HeadingFont);
            AppendSection("New Features", WhatsNewProvider.NewFeatures);
            AppendSection("Improvements", WhatsNewProvider.Improvements);
            AppendSection("Bug Fixes", WhatsNewProvider.BugFixes);
            Append("Coming Soon", SectionFont);

            foreach (string item in WhatsNewProvider.ComingSoon)
            {
                Append(item, BodyFont);
            }
        }

        /// <summary>Writes a section title and each heading|body entry under it.</summary>
        private void AppendSection(string title, List<string> entries)
        {
            Append(title, SectionFont);

            foreach (string entry in entries)
            {
                string[] parts = entry.Split(new[] { '|' }, 2);
                Append(parts[0], HeadingFont);
                Append(parts.Length > 1 ? parts[1] : string.Empty, BodyFont);
            }
        }

        /// <summary>Adds a wrapped line of text in the given font below the others.</summary>
        private void Append(string text, Font font)
        {
            flpContent.Controls.Add(new Label
            {
                AutoSize = true,
                MaximumSize = new Size(700, 0),
                UseMnemonic = false,
                Font = font,
                Text = text,
                Margin = new Padding(0, font == BodyFont ? 0 : 10, 0, 4)
            });
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, WhatsNewProvider.Title, 760, 560);

            flpContent = new FlowLayoutPanel
            {
                AutoSize = true,
                Location = new Point(20, 4),
                FlowDirection = FlowDirection.TopDown,
                WrapContents = false
            };
            var pnlBody = new Panel { Dock = DockStyle.Fill, AutoScroll = true };
            pnlBody.Controls.Add(flpContent);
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
