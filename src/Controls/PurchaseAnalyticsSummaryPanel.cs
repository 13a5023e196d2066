/*
 * Shows key-figure cards that wrap onto new lines and share one computed width. SetCards discards
 * the current cards, creates a SummaryCard for each data item and hands each one to
 * SummaryContainer, whose FlowLayoutPanel does the wrapping. PerformResponsiveLayout recomputes
 * the card width from the flow panel's client width whenever cards are added or when the outer
 * panel, its font or the flow panel changes. _cards tracks the same cards for theming, so
 * RefreshTheme restyles them without touching layout.
 */
using DalriZo.Helpers;
using DalriZo.Models;

namespace DalriZo.Controls
{
    public class PurchaseAnalyticsSummaryPanel : UserControl
    {
        private SummaryContainer _container;
        /// <summary>
        /// Holds the same cards as the flow panel, in the same order; it is emptied and refilled
        /// together with the container.
        /// </summary>
        private readonly List<SummaryCard> _cards = new();

        public PurchaseAnalyticsSummaryPanel()
        {
            SuspendLayout();
            InitializeControl();
            ResumeLayout(true);
        }

        private void InitializeControl()
        {
            BackColor = PurchaseAnalyticsTheme.WorkspaceBackground;
            DoubleBuffered = true;

            _container = new SummaryContainer();
            Controls.Add(_container);

            Dock = DockStyle.Top;
            MinimumSize = new Size(600, 110);

            SizeChanged += SummaryPanel_SizeChanged;
        }

        public void Clear()
        {
            // The cards are disposed, which also takes them out of the flow panel.
            _cards.ForEach(card => card.Dispose());
            _cards.Clear();
            _container.ClearCards();
            // With no cards left, this layout pass returns at once.
            _container.RefreshLayout();
        }

        public void RefreshTheme()
        {
            foreach (SummaryCard card in _cards)
            {
                card.ApplyTheme();
            }
        }

        public void SetCards(IEnumerable<PurchaseAnalyticsCard> cards)
        {
            // Existing cards are removed first, so the call replaces the cards rather than
            // appending.
            Clear();
            foreach (var cardData in cards)
            {
                SummaryCard card = new SummaryCard();
                card.UpdateCard(cardData);
                _cards.Add(card);
                _container.AddCard(card);
            }
            // A final width pass after all cards are in, in addition to the pass AddCard runs for
            // each card.
            _container.RefreshLayout();
        }

        private void SummaryPanel_SizeChanged(object? sender, EventArgs e)
        {
            // The null-conditional call tolerates an event raised before InitializeControl has
            // assigned _container.
            _container?.RefreshLayout();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            // A font change restyles every card through the theme and then recomputes the widths.
            RefreshTheme();
            _container?.RefreshLayout();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            _container?.RefreshLayout();
        }

        #region Summary Card

        private sealed class SummaryCard : UserControl
        {
            private readonly Label _lblTitle;
            private readonly Label _lblValue;
            private readonly Label _lblFooter;
            private readonly TableLayoutPanel _layout;

            public SummaryCard()
            {
                SuspendLayout();
                Margin = new Padding(6);
                Padding = new Padding(10);
                AutoSize = false;
                // The 100-pixel height lies within the 90 to 100 bounds. The 170 to 320 width
                // range covers every width PerformResponsiveLayout assigns, which is 180 to 240.
                Height = 100;

                MinimumSize = new Size(170, 90);
                MaximumSize = new Size(320, 100);

                _layout = BuildLayout();
                _lblTitle = BuildTitle();
                _lblValue = BuildValue();
                _lblFooter = BuildFooter();

                _layout.Controls.Add(_lblTitle, 0, 0);
                _layout.Controls.Add(_lblValue, 0, 1);
                _layout.Controls.Add(_lblFooter, 0, 2);

                Controls.Add(_layout);

                // Styles are applied here so a card already looks right before UpdateCard fills in
                // its text.
                ApplyTheme();
                ResumeLayout(true);
            }

            public void UpdateCard(PurchaseAnalyticsCard card)
            {
                _lblTitle.Text = card.Title;
                _lblValue.Text = card.Value;
                _lblFooter.Text = card.Description;
                // Tag keeps the source data item attached to the card.
                Tag = card;
            }

            /// <summary>
            /// Sets every styled property again, so it can be called repeatedly to restyle a card
            /// after the theme values change.
            /// </summary>
            public void ApplyTheme()
            {
                BackColor = PurchaseAnalyticsTheme.CardBackground;
                BorderStyle = BorderStyle.FixedSingle;

                PurchaseAnalyticsTheme.ApplySectionTitle(_lblTitle);

                _lblValue.Font = PurchaseAnalyticsTheme.SummaryValueFont;
                _lblValue.ForeColor = PurchaseAnalyticsTheme.BrandPrimary;

                _lblFooter.Font = PurchaseAnalyticsTheme.ToolbarFont;
                _lblFooter.ForeColor = PurchaseAnalyticsTheme.SecondaryText;
            }

            private TableLayoutPanel BuildLayout()
            {
                var layout = new TableLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    RowCount = 3,
                    ColumnCount = 1
                };

                // The title and footer rows are fixed at 24 and 18 pixels. The value row gets what
                // remains of the client height after the 10-pixel padding on each side.
                layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
                layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
                layout.RowStyles.Add(new RowStyle(SizeType.Absolute, 18F));

                return layout;
            }

            private Label BuildTitle() => new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
            private Label BuildValue() => new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
            private Label BuildFooter() => new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleLeft };
        }

        #endregion Summary Card

        #region Summary Container

        private sealed class SummaryContainer : UserControl
        {
            private readonly FlowLayoutPanel _flowPanel;

            public SummaryContainer()
            {
                SuspendLayout();
                Dock = DockStyle.Fill;
                BackColor = PurchaseAnalyticsTheme.WorkspaceBackground;
                Padding = new Padding(10);

                _flowPanel = BuildFlowPanel();
                Controls.Add(_flowPanel);

                ResumeLayout(true);
            }

            public void ClearCards()
            {
                _flowPanel.Controls.Clear();
            }

            public void AddCard(SummaryCard card)
            {
                _flowPanel.Controls.Add(card);
                PerformResponsiveLayout();
            }

            public void RefreshLayout()
            {
                PerformResponsiveLayout();
            }

            private void PerformResponsiveLayout()
            {
                // With no cards there is nothing to size. A width of zero or less, for example
                // before the container has been laid out, also skips the pass.
                if (_flowPanel.Controls.Count == 0) return;

                int availableWidth = _flowPanel.ClientSize.Width - _flowPanel.Padding.Horizontal;
                if (availableWidth <= 0) return;

                const int minCardWidth = 180;
                // Each card's 6-pixel margins on both sides.
                const int spacing = 12;
                const int maxCardWidth = 240;

                // Columns is how many 192-pixel slots (a card and its margins) fit inside the flow
                // panel's padding, with at least one. The width then splits the space left after
                // the margins, and is clamped to 180..240. For example, 800 available gives
                // 800/192 = 4 columns and (800-48)/4 = 188. 280 gives 1 column, and 268 is clamped
                // to 240. 80 gives 1 column, and 68 is raised to 180.
                int columns = Math.Max(1, availableWidth / (minCardWidth + spacing));
                int cardWidth = (availableWidth - columns * spacing) / columns;
                cardWidth = Math.Max(minCardWidth, Math.Min(maxCardWidth, cardWidth));

                foreach (Control card in _flowPanel.Controls)
                {
                    card.Width = cardWidth;
                }
            }

            private FlowLayoutPanel BuildFlowPanel()
            {
                FlowLayoutPanel panel = new FlowLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    WrapContents = true,
                    FlowDirection = FlowDirection.LeftToRight,
                    AutoScroll = true,
                    Padding = new Padding(10),
                    BackColor = PurchaseAnalyticsTheme.WorkspaceBackground
                };

                // Size changes of the flow panel itself also trigger the width pass.
                panel.SizeChanged += FlowPanel_SizeChanged;
                return panel;
            }

            private void FlowPanel_SizeChanged(object? sender, EventArgs e)
            {
                PerformResponsiveLayout();
            }
        }

        #endregion Summary Container
    }
}
