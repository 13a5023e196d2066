/*
 * Builds a sidebar of clickable report entries and tracks which report is selected.
 * BuildNavigation turns each menu item into a NavigationItem, keeps it in _items and places it in
 * the scrolling NavigationContainer below a fixed NavigationHeader. A click anywhere on an entry
 * is raised as ItemClicked, which the outer control routes to SelectReport. SelectReport stores
 * _selectedReport, restyles every entry through SetSelected and then raises ReportChanged. _items
 * is the list used for lookup and restyling, while the container's child collection only drives
 * layout.
 */
using DalriZo.Helpers;
using DalriZo.Models;

namespace DalriZo.Controls
{
    public class PurchaseAnalyticsNavigation : UserControl
    {
        private NavigationHeader _header;
        private NavigationContainer _container;

        /// <summary>
        /// Mirrors the entries placed in the container, in insertion order; selection changes walk
        /// this list rather than the container's controls.
        /// </summary>
        private readonly List<NavigationItem> _items = new();

        /// <summary>
        /// Starts as Dashboard; BuildNavigation highlights its entry, and SelectReport restyles the
        /// entries when it is called with a different report.
        /// </summary>
        private PurchaseAnalyticsReportType _selectedReport = PurchaseAnalyticsReportType.Dashboard;

        public PurchaseAnalyticsReportType SelectedReport => _selectedReport;

        /// <summary>
        /// Raised only when the selection actually changes, after the entries have been restyled,
        /// and carries the newly chosen report.
        /// </summary>
        public event EventHandler<PurchaseAnalyticsReportType>? ReportChanged;

        public PurchaseAnalyticsNavigation()
        {
            // Layout is suspended while the children are created, so docking is worked out once
            // when ResumeLayout(true) runs.
            SuspendLayout();
            InitializeControl();
            ResumeLayout(true);
        }

        private void InitializeControl()
        {
            BackColor = PurchaseAnalyticsTheme.NavigationBackground;
            DoubleBuffered = true;

            _header = new NavigationHeader();
            _container = new NavigationContainer();

            // The Fill container is added before the Top header. Docking runs from the back of the
            // z-order, so the header, added last, takes its 92-pixel strip first and the container
            // fills what remains.
            Controls.Add(_container);
            Controls.Add(_header);

            Dock = DockStyle.Fill;

            MinimumSize = new Size(220, 320);
        }

        /// <summary>
        /// Builds the navigation sidebar.
        /// </summary>
        public void BuildNavigation(IEnumerable<PurchaseAnalyticsMenuItem> items)
        {
            // Null is rejected before anything is cleared, so a bad call leaves the existing
            // entries in place.
            if (items == null) throw new ArgumentNullException(nameof(items));

            SuspendLayout();
            // Both the lookup list and the visible controls are emptied, so a rebuild replaces the
            // entries rather than appending; the old entries are disposed. The stored selection is
            // kept, and its new entry is highlighted below.
            _items.ForEach(old => old.Dispose());
            _items.Clear();
            _container.ClearItems();

            foreach (var menuItem in items)
            {
                // Every entry is wired to the same handler, which tells the entries apart by
                // sender.
                NavigationItem item = new NavigationItem(menuItem);
                item.ItemClicked += NavigationItem_ItemClicked;
                _items.Add(item);
                _container.AddItem(item);
            }

            UpdateSelection(_selectedReport);
            ResumeLayout(true);
        }

        #region Event Handlers

        private void NavigationItem_ItemClicked(object? sender, EventArgs e)
        {
            // Ignores clicks from any other sender type; entries always raise ItemClicked with
            // themselves as sender.
            if (sender is not NavigationItem item)
                return;

            SelectReport(item.ReportType);
        }
        /// <summary>
        /// Linear search over _items that returns the first entry with the given report type, or
        /// null when none matches, for example when the list is empty.
        /// </summary>
        private NavigationItem? FindNavigationItem(PurchaseAnalyticsReportType reportType)
        {
            foreach (var item in _items)
            {
                if (item.ReportType == reportType)
                    return item;
            }

            return null;
        }

        private void UpdateSelection(PurchaseAnalyticsReportType reportType)
        {
            foreach (var item in _items)
            {
                // Every entry is set explicitly, so the previous highlight is cleared. If several
                // entries share the chosen report type, all of them are highlighted.
                item.SetSelected(item.ReportType == reportType);
            }
        }

        public void SelectReport(PurchaseAnalyticsReportType reportType)
        {
            // Makes a repeated click on the current entry a no-op, so ReportChanged is not raised
            // twice for the same report.
            if (_selectedReport == reportType)
                return;

            _selectedReport = reportType;
            // Restyling happens before the event, so handlers that inspect the sidebar already see
            // the new highlight.
            UpdateSelection(reportType);
            ReportChanged?.Invoke(this, reportType);
        }

        /// <summary>
        /// Restores the default dashboard selection.
        /// </summary>
        private void SelectDefaultReport()
        {
            // Does nothing while the sidebar has no entries.
            if (_items.Count == 0)
                return;

            SelectReport(PurchaseAnalyticsReportType.Dashboard);
        }

        #endregion Event Handlers

        #region Navigation Header

        /// <summary>
        /// Fixed 92-pixel top band holding the title and subtitle, stacked in a one-column table,
        /// with a one-pixel separator docked at the bottom.
        /// </summary>
        private sealed class NavigationHeader : UserControl
        {
            private readonly TableLayoutPanel _layout;
            private readonly Label _lblTitle;
            private readonly Label _lblSubtitle;
            private readonly Panel _divider;

            public NavigationHeader()
            {
                SuspendLayout();
                Dock = DockStyle.Top;
                Height = 92;
                BackColor = PurchaseAnalyticsTheme.NavigationBackground;
                Padding = new Padding(18, 18, 18, 10);

                _layout = BuildLayout();
                _lblTitle = BuildTitle();
                _lblSubtitle = BuildSubtitle();
                _divider = BuildDivider();

                _layout.Controls.Add(_lblTitle, 0, 0);
                _layout.Controls.Add(_lblSubtitle, 0, 1);

                Controls.Add(_divider);
                Controls.Add(_layout);

                ResumeLayout(true);
            }

            private TableLayoutPanel BuildLayout()
            {
                TableLayoutPanel layout = new TableLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    BackColor = PurchaseAnalyticsTheme.NavigationBackground,
                    ColumnCount = 1,
                    RowCount = 2
                };

                layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
                // Both rows auto-size to their labels, so the subtitle sits directly under the
                // title, offset by its 6-pixel top margin.
                layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));

                return layout;
            }

            private Label BuildTitle()
            {
                Label label = new Label
                {
                    Text = "Purchase Analytics"
                };

                PurchaseAnalyticsTheme.ApplyPageTitle(label);

                // The margin is cleared after the theme is applied, so the title sits flush
                // whatever the theme sets.
                label.Margin = Padding.Empty;
                return label;
            }

            private Label BuildSubtitle()
            {
                return new Label
                {
                    Text = "Business Intelligence Reports",
                    Font = PurchaseAnalyticsTheme.ToolbarFont,
                    ForeColor = PurchaseAnalyticsTheme.SecondaryText,
                    AutoSize = true,
                    Margin = new Padding(0, 6, 0, 0)
                };
            }

            private Panel BuildDivider()
            {
                Panel panel = new Panel
                {
                    Dock = DockStyle.Bottom,
                    Height = 1
                };

                PurchaseAnalyticsTheme.ApplySeparator(panel);

                return panel;
            }
        }

        #endregion Navigation Header

        #region Navigation Container

        /// <summary>
        /// Hosts the entries in an auto-scrolling panel, so a long menu scrolls instead of being
        /// clipped.
        /// </summary>
        private sealed class NavigationContainer : UserControl
        {
            private readonly Panel _scrollPanel;

            public NavigationContainer()
            {
                SuspendLayout();
                Dock = DockStyle.Fill;
                BackColor = PurchaseAnalyticsTheme.NavigationBackground;

                _scrollPanel = BuildScrollPanel();

                Controls.Add(_scrollPanel);

                ResumeLayout(true);
            }

            public void ClearItems()
            {
                _scrollPanel.Controls.Clear();
            }

            public void AddItem(NavigationItem item)
            {
                item.Dock = DockStyle.Top;

                _scrollPanel.Controls.Add(item);
                // Front-most docked controls are laid out last, so each new Top-docked entry lands
                // below the earlier ones. The menu therefore reads top to bottom in insertion
                // order.
                item.BringToFront();
            }

            /// <summary>
            /// Enumerates the panel's children lazily and skips anything that is not a
            /// NavigationItem.
            /// </summary>
            public IEnumerable<NavigationItem> Items
            {
                get
                {
                    foreach (Control control in _scrollPanel.Controls)
                    {
                        if (control is NavigationItem item)
                            yield return item;
                    }
                }
            }

            private Panel BuildScrollPanel()
            {
                return new Panel
                {
                    Dock = DockStyle.Fill,
                    AutoScroll = true,
                    BackColor = PurchaseAnalyticsTheme.NavigationBackground,
                    Padding = new Padding(10)
                };
            }
        }

        #endregion Navigation Container

        #region Navigation Item

        /// <summary>
        /// A single 46-pixel entry made of a hidden 4-pixel accent strip on the left and a
        /// two-column table. The table has a 42-pixel icon cell and a text cell that takes the
        /// rest.
        /// </summary>
        private sealed class NavigationItem : UserControl
        {
            private readonly Panel _accentPanel;
            private readonly TableLayoutPanel _layout;
            private readonly Label _lblIcon;
            private readonly Label _lblText;

            /// <summary>
            /// Set once from the menu item; it is what clicks and selection are matched on.
            /// </summary>
            public PurchaseAnalyticsReportType ReportType { get; }

            public bool IsSelected { get; private set; }

            public event EventHandler? ItemClicked;

            public NavigationItem(PurchaseAnalyticsMenuItem menuItem)
            {
                ReportType = menuItem.ReportType;

                SuspendLayout();

                Height = 46;
                Margin = new Padding(0, 0, 0, 6);

                Cursor = Cursors.Hand;
                BackColor = PurchaseAnalyticsTheme.NavigationBackground;

                _accentPanel = BuildAccentPanel();
                _layout = BuildLayout();
                _lblIcon = BuildIconLabel(menuItem.Icon);
                _lblText = BuildTextLabel(menuItem.Title);

                _layout.Controls.Add(_lblIcon, 0, 0);
                _layout.Controls.Add(_lblText, 1, 0);

                Controls.Add(_layout);
                // The accent strip is added after the Fill table, so it is docked first and the
                // table fills the space to its right.
                Controls.Add(_accentPanel);

                // Runs after all children are added, so the recursive walk reaches the table and
                // both labels.
                RegisterEvents(this);

                ResumeLayout(true);
            }

            /// <summary>
            /// Bold copy of the theme's navigation font, shared by every highlighted entry.
            /// </summary>
            private static readonly Font SelectedFont = new Font(PurchaseAnalyticsTheme.NavigationFont, FontStyle.Bold);

            /// <summary>
            /// Switches between the highlighted look and the default look. The highlighted look has
            /// a brand background, white text and icon, bold text and a visible accent. Calling it
            /// again with the same value reapplies the same styling.
            /// </summary>
            public void SetSelected(bool selected)
            {
                IsSelected = selected;
                _accentPanel.Visible = selected;

                if (selected)
                {
                    BackColor = PurchaseAnalyticsTheme.BrandPrimary;
                    _lblText.ForeColor = Color.White;
                    _lblIcon.ForeColor = Color.White;
                    _lblText.Font = SelectedFont;
                }
                else
                {
                    BackColor = PurchaseAnalyticsTheme.NavigationBackground;
                    _lblText.ForeColor = PurchaseAnalyticsTheme.BrandText;
                    _lblIcon.ForeColor = PurchaseAnalyticsTheme.BrandPrimary;
                    _lblText.Font = PurchaseAnalyticsTheme.NavigationFont;
                }
            }

            private Panel BuildAccentPanel()
            {
                return new Panel
                {
                    Dock = DockStyle.Left,
                    Width = 4,
                    Visible = false,
                    BackColor = PurchaseAnalyticsTheme.BrandAction
                };
            }

            private TableLayoutPanel BuildLayout()
            {
                TableLayoutPanel layout = new TableLayoutPanel
                {
                    Dock = DockStyle.Fill,
                    ColumnCount = 2,
                    RowCount = 1
                };

                layout.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 42F));
                layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
                layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

                layout.Padding = new Padding(12, 0, 12, 0);
                layout.BackColor = Color.Transparent;

                return layout;
            }

            private Label BuildIconLabel(string icon)
            {
                return new Label
                {
                    Text = icon,
                    Dock = DockStyle.Fill,
                    TextAlign = ContentAlignment.MiddleCenter,
                    Font = new Font("Segoe Fluent Icons", 12F, FontStyle.Regular),
                    ForeColor = PurchaseAnalyticsTheme.BrandPrimary
                };
            }

            private Label BuildTextLabel(string text)
            {
                return new Label
                {
                    Text = text,
                    Dock = DockStyle.Fill,
                    TextAlign = ContentAlignment.MiddleLeft,
                    Font = PurchaseAnalyticsTheme.NavigationFont,
                    ForeColor = PurchaseAnalyticsTheme.BrandText
                };
            }

            private void RegisterEvents(Control control)
            {
                // In Windows Forms, clicks on a label or table do not raise the parent's Click.
                // Click is therefore hooked on this control and on every descendant.
                control.Click += OnControlClicked;

                foreach (Control child in control.Controls)
                {
                    RegisterEvents(child);
                }
            }

            private void OnControlClicked(object? sender, EventArgs e)
            {
                // Always reports this entry as sender, whichever child was clicked; the outer
                // handler relies on this to identify the entry.
                ItemClicked?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion Navigation Item
    }
}
