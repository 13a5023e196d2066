/*
 * Hosts the management console: eight sidebar buttons each swap a group of launcher cards into one
 * shared flow panel, and each card's button opens a modal screen. A sidebar click stores the
 * button as selected and repaints the old and new buttons so only the new one carries the accent
 * strip. It then dispatches on the button's Name to a Load method that sets the header labels and
 * rebuilds the cards. Cards tied to a DemoFeature get a lock indicator, and their click handlers
 * check DemoFeatureService again before opening anything. The constructor must run
 * InitializeComponent before it selects the dashboard button. The Load handler then keeps showing
 * the business profile dialog until the current user's profile is marked completed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalriZo.Models;
using DalriZo.Properties;
using DalriZo.Services;
using DalriZo.UI;
using DalriZo.Forms;
using DalriZo.Data;

namespace DalriZo.Forms
{
    public class ManagementForm : Form
    {
        /// <summary>
        /// The signed-in user. Load reads it to decide on the profile dialog, and it is passed to
        /// the child screens that take a user, such as UsersForm and SupplierPurchaseForm.
        /// </summary>
        private readonly User _currentUser;
        /// <summary>
        /// The sidebar button currently shown as selected. It is null only until the constructor's
        /// first NavigationButton_Click call, after which Paint, MouseEnter and MouseLeave all
        /// compare against it.
        /// </summary>
        private Button? _selectedNavigationButton;
        /// <summary>
        /// Width in pixels of the strip painted at the left edge of the selected sidebar button. On
        /// the 56-pixel-high buttons built in InitializeComponent it fills the rectangle 0,0,12,56.
        /// </summary>
        private const int NavigationAccentWidth = 12;
        /// <summary>
        /// Designer component container; Dispose releases it only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer? components;
        /// <summary>
        /// Resting background of sidebar buttons. It equals the BackColor InitializeComponent gives
        /// each button, and MouseLeave and a selection change restore it.
        /// </summary>
        private readonly Color _navNormalColor = Color.FromArgb(21, 97, 95);
        /// <summary>
        /// Darker background shown while the pointer is over any sidebar button other than the
        /// selected one.
        /// </summary>
        private readonly Color _navHoverColor = Color.FromArgb(15, 59, 57);
        /// <summary>
        /// Used only as the brush color of the accent strip on the selected button, never as a
        /// background.
        /// </summary>
        private readonly Color _navSelectedColor = Color.White;

        public ManagementForm(User currentUser)
        {
            // InitializeComponent must run first. It creates btnNavDashboard, flpWorkspace and the
            // header labels that the selection call below touches, and it wires the sidebar
            // handlers through RegisterNavigationButton.
            InitializeComponent();

            _currentUser = currentUser;

            StartPosition = FormStartPosition.CenterParent;

            Text = "Management Console";

            // A card cleared off the workspace for another module is disposed, with the fonts
            // ConfigureLauncherCard gave its title, description and button.
            flpWorkspace.ControlRemoved += (s, e) =>
            {
                foreach (Control child in e.Control.Controls)
                {
                    if (child is Label or Button)
                        child.Font.Dispose();
                }
                e.Control.Dispose();
            };

            // The profile check runs on Load, when the form is first shown, after the dashboard
            // cards below have already been built.
            Load += ManagementForm_Load;

            // Passes the Dashboard button as sender to the click handler. The field is set, the
            // button gets its accent strip and the dashboard cards fill the workspace before the
            // form is first shown.
            NavigationButton_Click(
                btnNavDashboard,
                EventArgs.Empty);
        }
        /// <summary>
        /// Wires hover colors, selection and accent painting for one sidebar button.
        /// InitializeComponent calls it once per button; calling it again on the same button would
        /// attach every handler twice.
        /// </summary>
        private void RegisterNavigationButton(Button button)
        {
            button.MouseEnter += NavigationButton_MouseEnter;
            button.MouseLeave += NavigationButton_MouseLeave;

            button.Click += NavigationButton_Click;

            button.Paint += NavigationButton_Paint;
        }

        /// <summary>
        /// Draws the accent strip over the button's normal rendering, but only for the selected
        /// button. Every other button returns without drawing, which is how the strip vanishes from
        /// a button once selection moves away and it repaints.
        /// </summary>
        private void NavigationButton_Paint(
            object? sender,
            PaintEventArgs e)
        {
            if (sender is not Button button)
                return;

            if (button != _selectedNavigationButton)
                return;

            // A new brush is made on every paint and disposed at the end of the method.
            using var accentBrush =
                new SolidBrush(_navSelectedColor);

            e.Graphics.FillRectangle(
                accentBrush,
                0,
                0,
                NavigationAccentWidth,
                button.Height);
        }

        /// <summary>
        /// Shows the hover color on unselected buttons only, so hovering the selected button leaves
        /// its look unchanged.
        /// </summary>
        private void NavigationButton_MouseEnter(
            object? sender,
            EventArgs e)
        {
            if (sender is not Button button)
                return;

            if (button == _selectedNavigationButton)
                return;

            button.BackColor = _navHoverColor;
        }

        /// <summary>
        /// Restores the resting color when the pointer leaves, again skipping the selected button.
        /// A button selected while hovered loses its hover color through the click handler instead,
        /// because this handler skips it from then on.
        /// </summary>
        private void NavigationButton_MouseLeave(
            object? sender,
            EventArgs e)
        {
            if (sender is not Button button)
                return;

            if (button == _selectedNavigationButton)
                return;

            button.BackColor = _navNormalColor;
        }

        /// <summary>
        /// Moves the selection in order. The old button gets the resting color back and is
        /// invalidated so its next Paint draws no strip. The new button is stored, set to the
        /// resting color and invalidated so its Paint draws the strip. Only then is its workspace
        /// loaded.
        /// </summary>
        private void NavigationButton_Click(
            object? sender,
            EventArgs e)
        {
            // Returns without changing the selection for any sender that is not a Button,
            // including null.
            if (sender is not Button selectedButton)
                return;

            if (_selectedNavigationButton != null)
            {
                _selectedNavigationButton.BackColor = _navNormalColor;
                _selectedNavigationButton.Invalidate();
            }

            _selectedNavigationButton = selectedButton;
            // The selected button also keeps the resting background; this line undoes the hover
            // color it had when clicked, so only the painted strip marks it as selected.
            _selectedNavigationButton.BackColor = _navNormalColor;
            _selectedNavigationButton.Invalidate();
            NavigateToModule(selectedButton);
        }

        /// <summary>
        /// Lays out one launcher card at fixed coordinates inside a 340 by 220 panel. The icon sits
        /// at 26,20 with size 48 and ends at y 68, the title starts at y 80, and the description
        /// spans y 112 to 160. The action button sits at 176,166 with size 130 by 38. The
        /// description's right edge (26 plus 280) and the button's right edge (176 plus 130) both
        /// fall at 306. The button's bottom at 204 leaves 16 pixels above the panel's bottom edge.
        /// </summary>
        private void ConfigureLauncherCard(
            Panel panel,
            Panel accentPanel,
            PictureBox pictureBox,
            Label title,
            Label description,
            Button actionButton,
            Color accentColor,
            Image icon,
            string titleText,
            string descriptionText,
            string buttonText,
            EventHandler clickHandler,
            DemoFeature? demoFeature)
        {
            panel.Width = 340;
            panel.Height = 220;
            // Right and bottom margins of 20 make the gaps between cards as the flow panel wraps
            // them. With no left or top margin, the first card sits directly against the flow
            // panel's own padding.
            panel.Margin = new Padding(0, 0, 20, 20);
            panel.Padding = new Padding(20);
            panel.Cursor = Cursors.Hand;

            // Runs before the child controls get their sizes, positions and colors below, so where
            // both touch the same property, the assignments below win.
            ManagementCards.ApplyCardRendering(
                panel,
                accentPanel,
                accentColor,
                pictureBox,
                title,
                description,
                actionButton);

            pictureBox.Size = new Size(48, 48);
            pictureBox.Location = new Point(26, 20);
            pictureBox.SizeMode =
                PictureBoxSizeMode.Zoom;
            pictureBox.Image = icon;

            title.AutoSize =
                true;
            title.Location =
                new Point(
                    26,
                    80);
            title.Font =
                new Font(
                    "Segoe UI",
                    13,
                    FontStyle.Bold);
            title.ForeColor =
                Color.FromArgb(
                    40,
                    40,
                    40);
            title.Text =
                titleText;

            description.AutoSize =
                false;
            description.Location =
                new Point(
                    26,
                    112);
            description.Size =
                new Size(
                    280,
                    48);
            description.Font =
                new Font(
                    "Segoe UI",
                    9);
            description.ForeColor =
                Color.DimGray;
            description.Text =
                descriptionText;

            actionButton.Size =
                new Size(
                    130,
                    38);
            actionButton.Location =
                new Point(
                    176,
                    166);
            actionButton.FlatStyle =
                FlatStyle.Flat;
            actionButton.FlatAppearance.BorderSize =
                0;
            actionButton.BackColor =
                accentColor;
            actionButton.ForeColor =
                Color.White;
            actionButton.Font =
                new Font(
                    "Segoe UI",
                    9,
                    FontStyle.Bold);
            actionButton.Cursor =
                Cursors.Hand;
            actionButton.Text =
                buttonText;
            actionButton.UseVisualStyleBackColor =
                false;

            // The lock indicator only changes the card's look. Each gated click handler repeats
            // the IsAllowed check itself, so a handler that skips the check opens its screen in
            // every edition.
            if (demoFeature.HasValue)
            {
                DemoFeatureService.ApplyLockIndicator(
                    actionButton,
                    demoFeature.Value);
            }

            // Attached to the action button only, so clicks elsewhere on the card open nothing.
            actionButton.Click +=
                clickHandler;

            // Hover darkens the accent by 0.1 through ControlPaint.Dark. The lambdas capture
            // accentColor, so MouseLeave restores the exact card color without storing it anywhere
            // else.
            actionButton.MouseEnter +=
                (_, _) =>
                    actionButton.BackColor =
                        ControlPaint.Dark(accentColor,
                        0.1f);

            actionButton.MouseLeave +=
                (_, _) =>
                    actionButton.BackColor =
                        accentColor;

            // The accent panel is added first, which puts it at the front of the z-order among the
            // card's children.
            panel.Controls.Add(accentPanel);
            panel.Controls.Add(pictureBox);
            panel.Controls.Add(title);
            panel.Controls.Add(description);
            panel.Controls.Add(actionButton);
        }

        /// <summary>
        /// Creates fresh controls for one card and hands them to ConfigureLauncherCard. Every
        /// workspace rebuild calls this again, so cards are never reused across navigations.
        /// demoFeature defaults to null, which yields a card with no lock indicator.
        /// </summary>
        private Panel CreateLauncherCard(
            Color accentColor,
            Image? icon,
            string titleText,
            string descriptionText,
            string buttonText,
            EventHandler clickHandler,
            DemoFeature? demoFeature = null)
        {
            var panel =
                new Panel();
            var accentPanel =
                new Panel();
            var pictureBox =
                new PictureBox();
            var title =
                new Label();
            var description =
                new Label();
            var actionButton =
                new Button();
            ConfigureLauncherCard(
                panel,
                accentPanel,
                pictureBox,
                title,
                description,
                actionButton,
                accentColor,
                icon!,
                titleText,
                descriptionText,
                buttonText,
                clickHandler,
                demoFeature);
            return panel;
        }
        /// <summary>
        /// Each Build method clears the shared flow panel and adds its cards between SuspendLayout
        /// and ResumeLayout, so the panel lays out once after all cards exist rather than after
        /// every Add. The Clear must come first, or the previous group's cards would stay ahead of
        /// the new ones.
        /// </summary>
        private void BuildDashboardWorkspace()
        {
            flpWorkspace.SuspendLayout();
            flpWorkspace.Controls.Clear();
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    UiTheme.Primary,
                    null,
                    "Dashboard",
                    "Open the business dashboard to monitor KPIs, sales performance and operational insights.",
                    "Open Dashboard",
                    DashboardLauncher_Click,
                    DemoFeature.Dashboard));
            flpWorkspace.ResumeLayout();
        }
        /// <summary>
        /// Products and Stock carry no DemoFeature: they show no lock indicator, and their handlers
        /// open without a check.
        /// </summary>
        private void BuildInventoryWorkspace()
        {
            flpWorkspace.SuspendLayout();
            flpWorkspace.Controls.Clear();
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    UiTheme.Secondary,
                    null,
                    "Products",
                    "Create, edit, delete and import products and categories.",
                    "Manage Products",
                    ProductsLauncher_Click));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(255,143,0),
                    null,
                    "Stock",
                    "View stock levels, inventory value and low stock items.",
                    "View Stock",
                    StockLauncher_Click));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(0,121,107),
                    null,
                    "Stock Movement Report",
                    "View stock movement history, stock changes and running stock balances.",
                    "View Movements",
                    StockMovementReportLauncher_Click,
                    DemoFeature.StockMovementReport));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(123,31,162),
                    null,
                    "Service Management",
                    "Create, edit and manage the services available to your business.",
                    "Manage Services",
                    ServiceManagementLauncher_Click,
                    DemoFeature.AddService));
            flpWorkspace.ResumeLayout();
        }
        /// <summary>
        /// All four purchasing cards share DemoFeature.SupplierPurchasing, so one permission locks
        /// or unlocks the whole group.
        /// </summary>
        private void BuildPurchasingWorkspace()
        {
            flpWorkspace.SuspendLayout();
            flpWorkspace.Controls.Clear();
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(0,121,107),
                    null,
                    "Suppliers",
                    "Manage suppliers and supplier information.",
                    "Manage Suppliers",
                    SuppliersLauncher_Click,
                    DemoFeature.SupplierPurchasing));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    UiTheme.Primary,
                    null,
                    "Supplier Purchases",
                    "Record new stock purchases from suppliers.",
                    "Buy New Stock",
                    SupplierPurchasesLauncher_Click,
                    DemoFeature.SupplierPurchasing));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(255,143,0),
                    null,
                    "Stock Purchase History",
                    "Review all stock purchase transactions.",
                    "Open History",
                    StockPurchaseHistoryLauncher_Click,
                    DemoFeature.SupplierPurchasing));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(123,31,162),
                    null,
                    "Stock Purchase Analysis",
                    "Analyze purchasing trends, suppliers and inventory investment.",
                    "Open Analysis",
                    StockPurchaseAnalysisLauncher_Click,
                    DemoFeature.SupplierPurchasing));
            flpWorkspace.ResumeLayout();
        }
        /// <summary>
        /// Neither report card is tied to a DemoFeature.
        /// </summary>
        private void BuildReportsWorkspace()
        {
            flpWorkspace.SuspendLayout();
            flpWorkspace.Controls.Clear();
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    UiTheme.Primary,
                    null,
                    "Sales Reports",
                    "View sales reports, analytics and business performance.",
                    "View Reports",
                    SalesReportsLauncher_Click));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(198,40,40),
                    null,
                    "Expenses Reports",
                    "Review business expenses and expense summaries.",
                    "View Expenses",
                    ExpensesReportsLauncher_Click));
            flpWorkspace.ResumeLayout();
        }
        private void BuildCustomersWorkspace()
        {
            flpWorkspace.SuspendLayout();
            flpWorkspace.Controls.Clear();
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(0,150,136),
                    null,
                    "Customers",
                    "Manage customer records and customer information.",
                    "Manage Customers",
                    CustomersLauncher_Click,
                    DemoFeature.CustomerManagement));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(230,81,0),
                    null,
                    "Unpaid Sales / Credit Management",
                    "Manage customer credit sales and unpaid invoices.",
                    "Manage Credits",
                    CreditManagementLauncher_Click,
                    DemoFeature.CreditManagement));
            flpWorkspace.ResumeLayout();
        }
        /// <summary>
        /// Every card in this group is gated, each by its own DemoFeature value.
        /// </summary>
        private void BuildSystemWorkspace()
        {
            flpWorkspace.SuspendLayout();
            flpWorkspace.Controls.Clear();
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    UiTheme.Primary,
                    null,
                    "Shop Settings",
                    "Configure business information, taxes and receipt settings.",
                    "Open Settings",
                    ShopSettingsLauncher_Click,
                    DemoFeature.ShopSettings));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(0,121,107),
                    null,
                    "SMS Integration",
                    "Configure SMS gateway and messaging settings.",
                    "Setup SMS",
                    SmsSettingsLauncher_Click,
                    DemoFeature.SmsIntegration));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(123,31,162),
                    null,
                    "STK Integration",
                    "Configure M-Pesa STK Push integration settings.",
                    "Setup STK",
                    StkSettingsLauncher_Click,
                    DemoFeature.StkIntegration));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(198,40,40),
                    null,
                    "Restore Database",
                    "Restore a previously backed up database.",
                    "Restore",
                    RestoreDatabaseLauncher_Click,
                    DemoFeature.DatabaseRestore));
            flpWorkspace.ResumeLayout();
        }
        /// <summary>
        /// Only the Users card is gated; Restart and Logout stay available in every edition.
        /// </summary>
        private void BuildSecurityWorkspace()
        {
            flpWorkspace.SuspendLayout();
            flpWorkspace.Controls.Clear();
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(198,40,40),
                    null,
                    "Users",
                    "Manage user accounts, roles and access permissions.",
                    "Manage Users",
                    UsersLauncher_Click,
                    DemoFeature.UserManagement));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(2,136,209),
                    null,
                    "Restart Application",
                    "Restart the application safely. Useful after configuration changes or maintenance.",
                    "Restart",
                    RestartApplicationLauncher_Click));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(97,97,97),
                    null,
                    "Logout",
                    "Sign out of the current session and return to the login screen.",
                    "Logout",
                    LogoutLauncher_Click));
            flpWorkspace.ResumeLayout();
        }
        /// <summary>
        /// Both cards open information dialogs and are never gated.
        /// </summary>
        private void BuildAboutSoftwareWorkspace()
        {
            flpWorkspace.SuspendLayout();
            flpWorkspace.Controls.Clear();
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    UiTheme.Primary,
                    null,
                    "About Software",
                    "View software information, version details and licensing.",
                    "Learn More",
                    AboutSoftwareLauncher_Click));
            flpWorkspace.Controls.Add(
                CreateLauncherCard(
                    Color.FromArgb(0,121,107),
                    null,
                    "What's New",
                    "View the latest features, improvements and release notes.",
                    "See Improvements",
                    WhatsNewLauncher_Click));
            flpWorkspace.ResumeLayout();
        }
        /// <summary>
        /// Each launcher opens its screen modally with this form as owner. ShowDialog blocks until
        /// the screen closes, then the using declaration disposes it, so every click makes a new
        /// instance.
        /// </summary>
        private void AboutSoftwareLauncher_Click(
            object? sender,
            EventArgs e)
        {
            using var form = new AboutForm();

            form.ShowDialog(this);
        }
        private void WhatsNewLauncher_Click(
            object? sender,
            EventArgs e)
        {
            using var form = new WhatsNewForm();

            form.ShowDialog(this);
        }
        /// <summary>
        /// Gated handlers share one pattern: when DemoFeatureService.IsAllowed returns false, the
        /// upgrade prompt is shown and the method returns before any form is created.
        /// </summary>
        private void UsersLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.UserManagement))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            using var form =
                new UsersForm(_currentUser);

            form.ShowDialog(this);
        }
        /// <summary>
        /// Only an explicit Yes proceeds; any other result from the question box leaves the
        /// application running.
        /// </summary>
        private void RestartApplicationLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (CustomQuestionBox.ShowBox(
                "Restart Application",
                "Are you sure you want to restart the application?\n\nAny unsaved work will be lost.") != DialogResult.Yes)
            {
                return;
            }

            try
            {
                // Application.Restart starts a new instance and asks this one to close.
                // Environment.Exit then ends the current process at once with code 0, so nothing
                // after it runs. An exception from either call lands in the catch, which reports
                // it and keeps the console open.
                Application.Restart();
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox(
                    "Application Restart Failed",
                    "The application could not be restarted.\n\n" + ex.Message,
                    CustomMessageType.Error);
            }
        }
        /// <summary>
        /// Logging out closes this console and then its owner, if it has one. When the console was
        /// shown without an owner, only the console closes.
        /// </summary>
        private void LogoutLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (CustomQuestionBox.ShowBox(
                "Logout",
                "Are you sure you want to log out of DalriZo?") != DialogResult.Yes)
            {
                return;
            }

            Close();

            // The owner closes when this console's handle goes, after its modal loop has ended:
            // under Mono a main form closed inside another form's loop leaves its Run waiting.
            var owner = Owner;
            HandleDestroyed += (_, _) => owner?.Close();
        }
        private void DashboardLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.Dashboard))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            using var form =
                new DashboardForm();

            form.ShowDialog(this);
        }
        /// <summary>
        /// Not gated: the product screen opens for the current user in every edition.
        /// </summary>
        private void ProductsLauncher_Click(
            object? sender,
            EventArgs e)
        {
            using var form =
                new InventoryForm(_currentUser);

            form.ShowDialog(this);
        }
        private void ServiceManagementLauncher_Click(
    object? sender,
    EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.AddService))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            using var form =
                new ServiceManagementForm(_currentUser);

            form.ShowDialog(this);
        }
        private void StockLauncher_Click(
            object? sender,
            EventArgs e)
        {
            using var form =
                new DalriZo.Forms.StockForm();

            form.ShowDialog(this);
        }
        private void StockMovementReportLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.StockMovementReport))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            using var form =
                new StockMovementReportForm();

            form.ShowDialog(this);
        }
        private void SuppliersLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.SupplierPurchasing))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            using var form =
                new SuppliersForm(_currentUser);

            form.ShowDialog(this);
        }
        private void SupplierPurchasesLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.SupplierPurchasing))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            using var form =
                new SupplierPurchaseForm(_currentUser);

            form.ShowDialog(this);
        }

        private void StockPurchaseHistoryLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.SupplierPurchasing))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            using var form =
                new StockPurchaseHistoryForm(_currentUser);

            form.ShowDialog(this);
        }

        private void StockPurchaseAnalysisLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.SupplierPurchasing))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            using var form =
                new PurchaseAnalyticsForm();

            form.ShowDialog(this);
        }

        private void SalesReportsLauncher_Click(
            object? sender,
            EventArgs e)
        {
            using var form = new ReportsForm(_currentUser);

            form.ShowDialog(this);
        }

        private void ExpensesReportsLauncher_Click(
            object? sender,
            EventArgs e)
        {
            using var form = new ExpensesReportForm(_currentUser);

            form.ShowDialog(this);
        }

        
        private void CustomersLauncher_Click(
    object? sender,
    EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.CustomerManagement))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            using var form =
                new CustomersForm();

            form.ShowDialog(this);
        }
        private void CreditManagementLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.CreditManagement))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            using var form =
                new UnpaidSalesForm(
                    _currentUser);

            form.ShowDialog(this);
        }
        private void ShopSettingsLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.ShopSettings))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            using var form =
                new ShopSettingsForm();

            form.ShowDialog(this);
        }

        private void SmsSettingsLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.SmsIntegration))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            using var form =
                new DalriZo.Forms.SmsSettingsForm();

            form.ShowDialog(this);
        }

        private void StkSettingsLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.StkIntegration))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            using var form =
                new StkSettingsForm();

            form.ShowDialog(this);
        }

        /// <summary>
        /// Needs both the DatabaseRestore permission and a Yes confirmation before the restore is
        /// attempted.
        /// </summary>
        private void RestoreDatabaseLauncher_Click(
            object? sender,
            EventArgs e)
        {
            if (!DemoFeatureService.IsAllowed(DemoFeature.DatabaseRestore))
            {
                DemoFeatureService.ShowUpgradePrompt();
                return;
            }
            if (CustomQuestionBox.ShowBox(
                "Restore Database",
                "Are you sure you want to restore the database?\n\nThe application will restart automatically after the restore is completed.") != DialogResult.Yes)
            {
                return;
            }

            try
            {
                // If Restore throws, the success message and the restart are skipped, and the
                // catch shows the error with the application still running. On success the message
                // is shown first, because the restart that follows ends this process.
                DatabaseBackupService.Restore();

                CustomMessageBox.ShowBox(
                    "Database Restored",
                    "The database has been restored successfully.\n\nThe application will now restart to apply the changes.",
                    CustomMessageType.Success);

                Application.Restart();
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox(
                    "Database Restore Failed",
                    "The database could not be restored.\n\n" + ex.Message,
                    CustomMessageType.Error);
            }
        }

        /// <summary>
        /// Each Load method sets the header labels, rebuilds its group's cards and then hands the
        /// flow panel to ShowWorkspace, so the header and the cards change together.
        /// </summary>
        private void LoadDashboardWorkspace()
        {
            lblWorkspaceTitle.Text = "Dashboard";
            lblWorkspaceDescription.Text =
                "Overview of business performance and quick management actions.";
            BuildDashboardWorkspace();
            ShowWorkspace(flpWorkspace);
        }

        private void LoadInventoryWorkspace()
        {
            lblWorkspaceTitle.Text = "Inventory";
            lblWorkspaceDescription.Text =
                "Manage products, categories and stock.";
            BuildInventoryWorkspace();
            ShowWorkspace(flpWorkspace);
        }

        private void LoadPurchasingWorkspace()
        {
            lblWorkspaceTitle.Text = "Purchasing";
            lblWorkspaceDescription.Text =
                "Manage suppliers, purchases and purchasing analytics.";
            BuildPurchasingWorkspace();
            ShowWorkspace(flpWorkspace);
        }

        private void LoadReportsWorkspace()
        {
            lblWorkspaceTitle.Text = "Reports";
            lblWorkspaceDescription.Text =
                "View sales reports, expense reports and business analytics.";
            BuildReportsWorkspace();
            ShowWorkspace(flpWorkspace);
        }

        private void LoadCustomersWorkspace()
        {
            lblWorkspaceTitle.Text = "Customers";
            lblWorkspaceDescription.Text =
                "Manage customers and customer credit.";
            BuildCustomersWorkspace();
            ShowWorkspace(flpWorkspace);
        }

        private void LoadSystemWorkspace()
        {
            lblWorkspaceTitle.Text = "System";
            lblWorkspaceDescription.Text =
                "Configure shop settings, integrations and database maintenance.";
            BuildSystemWorkspace();
            ShowWorkspace(flpWorkspace);
        }

        private void LoadSecurityWorkspace()
        {
            lblWorkspaceTitle.Text = "Security";
            lblWorkspaceDescription.Text =
                "Manage system users, roles and access permissions.";
            BuildSecurityWorkspace();
            ShowWorkspace(flpWorkspace);
        }

        private void LoadAboutSoftwareWorkspace()
        {
            lblWorkspaceTitle.Text = "About Software";
            lblWorkspaceDescription.Text =
                "Software information, version history and product updates.";
            BuildAboutSoftwareWorkspace();
            ShowWorkspace(flpWorkspace);
        }
        /// <summary>
        /// Every caller passes flpWorkspace, which InitializeComponent already placed in
        /// pnlContentHost. Clear briefly removes it, and Add puts it back as the host's only child
        /// filling the area. Any other control passed here would replace it.
        /// </summary>
        private void ShowWorkspace(Control workspace)
        {
            workspace.Dock = DockStyle.Fill;
            pnlContentHost.Controls.Clear();
            pnlContentHost.Controls.Add(workspace);
            workspace.BringToFront();
        }

        /// <summary>
        /// Dispatches on the button's Name, not the caption it shows. The names must match those
        /// assigned in InitializeComponent's loop. A button whose name matches no case still
        /// becomes the selected button but leaves the current workspace and header untouched.
        /// </summary>
        private void NavigateToModule(Button button)
        {
            switch (button.Name)
            {
                case "btnNavDashboard":
                    LoadDashboardWorkspace();
                    break;

                case "btnNavInventory":
                    LoadInventoryWorkspace();
                    break;

                case "btnNavPurchasing":
                    LoadPurchasingWorkspace();
                    break;

                case "btnNavReports":
                    LoadReportsWorkspace();
                    break;

                case "btnNavCustomers":
                    LoadCustomersWorkspace();
                    break;

                case "btnNavSystem":
                    LoadSystemWorkspace();
                    break;

                case "btnNavSecurity":
                    LoadSecurityWorkspace();
                    break;

                case "btnNavAboutSoftware":
                    LoadAboutSoftwareWorkspace();
                    break;
            }
        }
        /// <summary>
        /// Runs once when the form loads; a user whose profile is already completed goes straight
        /// to the console.
        /// </summary>
        private void ManagementForm_Load(
    object? sender,
    EventArgs e)
        {
            if (_currentUser.BusinessProfileCompleted)
                return;

            CompleteLegacyBusinessProfile();
        }

        /// <summary>
        /// Keeps showing the profile dialog until the user's BusinessProfileCompleted flag is true,
        /// so only a successful save ends the loop. Cancelling shows a warning and loops again. An
        /// OK result saves the values now held on _currentUser through UserService, then checks the
        /// flag again.
        /// </summary>
        private void CompleteLegacyBusinessProfile()
        {
            while (!_currentUser.BusinessProfileCompleted)
            {
                using var form =
                    new BusinessProfileUpdateForm(
                        _currentUser);

                if (form.ShowDialog(this) !=
                    DialogResult.OK)
                {
                    CustomMessageBox.ShowBox(
                        "Business Information Required",
                        "Your business profile must be completed before you can use the Management Console.",
                        CustomMessageType.Warning);

                    continue;
                }
                try
                {
                    // Null fields are sent as empty strings. UserService decides what counts as
                    // complete, and the flag check below decides whether the loop ends.
                    UserService.UpdateBusinessProfile(
                        _currentUser,
                        _currentUser.BusinessName ??
                        string.Empty,
                        _currentUser.PhoneNumber ??
                        string.Empty,
                        _currentUser.BusinessLocation ??
                        string.Empty);

                    // A save that returns without setting the flag is turned into an exception. It
                    // then reaches the same error message as a failed save, and the loop asks
                    // again.
                    if (!_currentUser
                        .BusinessProfileCompleted)
                    {
                        throw new InvalidOperationException(
                            "The business profile was not marked as completed.");
                    }

                    CustomMessageBox.ShowBox(
                       "Business Information Updated.",
                       "Your information has been updated successfully.\n\nThank you for complying with our terms of services",
                       CustomMessageType.Success);
                }
                catch (Exception ex)
                {
                    // The flag is still false after this message, so the while condition shows the
                    // dialog once more.
                    CustomMessageBox.ShowBox(
                        "Business Profile Update Failed",
                        "The business information could not be saved.\n\n" +
                        "Please try again.\n\n" +
                        ex.Message,
                        CustomMessageType.Error);
                }
            }
        }
        /// <summary>
        /// Scales a sidebar icon to 24 by 24 pixels for the navigation buttons and returns it as a
        /// new Bitmap, separate from the resource passed in. A null resource yields null, and the
        /// button then shows no image.
        /// </summary>
        private Image ResizeNavigationIcon(
            Image? image)
        {
            if (image == null)
                return null!;

            return new Bitmap(
                image,
                new Size(24, 24));
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only on an explicit dispose; the base call runs in
            // both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tblRoot = new TableLayoutPanel();
            tblContent = new TableLayoutPanel();
            pnlHeader = new Panel();
            pnlNavigation = new Panel();
            tblNavigation = new TableLayoutPanel();
            lblNavigationTitle = new Label();
            flpNavigation = new FlowLayoutPanel();
            btnNavDashboard = new Button();
            btnNavInventory = new Button();
            btnNavCustomers = new Button();
            btnNavPurchasing = new Button();
            btnNavReports = new Button();
            btnNavSystem = new Button();
            btnNavSecurity = new Button();
            btnNavAboutSoftware = new Button();
            pnlWorkspace = new Panel();
            pnlFooter = new Panel();
            tblHeader = new TableLayoutPanel();
            pnlHeaderLeft = new Panel();
            pnlHeaderCenter = new Panel();
            pnlHeaderRight = new Panel();
            picLogo = new PictureBox();
            lblHeaderTitle = new Label();
            lblHeaderSubtitle = new Label();
            tblWorkspace = new TableLayoutPanel();
            pnlWorkspaceHeader = new Panel();
            pnlWorkspaceBody = new Panel();
            pnlContentHost = new Panel();
            lblWorkspaceTitle = new Label();
            lblWorkspaceDescription = new Label();
            flpWorkspace = new FlowLayoutPanel();
            cardDashboard = new Panel();
            cardInventory = new Panel();
            cardReports = new Panel();
            lblCardDashboardTitle = new Label();
            lblCardDashboardDescription = new Label();
            lblCardInventoryTitle = new Label();
            lblCardInventoryDescription = new Label();
            lblCardReportsTitle = new Label();
            lblCardReportsDescription = new Label();
            SuspendLayout();
            // 
            // ManagementForm
            // 
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.FromArgb(230, 246, 246);
            ClientSize = new Size(1400, 800);
            Font = new Font("Segoe UI", 9F);
            MinimumSize = new Size(1200, 700);
            Name = "ManagementForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Management Console";
            WindowState = FormWindowState.Maximized;
            ShowIcon = false;
            ShowInTaskbar = false;
            tblRoot.Dock = DockStyle.Fill;
            tblRoot.Margin = Padding.Empty;
            tblRoot.Padding = Padding.Empty;
            tblRoot.ColumnCount = 1;
            tblRoot.RowCount = 3;
            tblRoot.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tblRoot.RowStyles.Add(new RowStyle(SizeType.Absolute, 80F));
            tblRoot.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tblRoot.RowStyles.Add(new RowStyle(SizeType.Absolute, 45F));
            pnlHeader.Dock = DockStyle.Fill;
            pnlHeader.Margin = Padding.Empty;
            pnlHeader.BackColor = Color.Plum;
            tblHeader.Dock = DockStyle.Fill;
            tblHeader.Margin = Padding.Empty;
            tblHeader.Padding = Padding.Empty;
            tblHeader.ColumnCount = 2;
            tblHeader.RowCount = 1;
            tblHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tblHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 250F));
            tblHeader.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            pnlHeaderCenter.Dock = DockStyle.Fill;
            pnlHeaderCenter.Margin = Padding.Empty;
            pnlHeaderCenter.Padding = new Padding(30, 0, 0, 0);
            // 
            // lblHeaderTitle
            // 
            lblHeaderTitle.AutoSize = true;
            lblHeaderTitle.Font = new Font("Segoe UI", 20F, FontStyle.Bold);
            lblHeaderTitle.ForeColor = Color.Black;
            lblHeaderTitle.Location = new Point(0, 12);
            lblHeaderTitle.Text = "MANAGEMENT PANEL";
            // 
            // lblHeaderSubtitle
            // 
            lblHeaderSubtitle.AutoSize = true;
            lblHeaderSubtitle.Font = new Font("Segoe UI", 10F);
            lblHeaderSubtitle.ForeColor = Color.DimGray;
            lblHeaderSubtitle.Location = new Point(3, 50);
            lblHeaderSubtitle.Text = "Administration & Business Management";
            pnlHeaderCenter.Controls.Add(lblHeaderTitle);
            pnlHeaderCenter.Controls.Add(lblHeaderSubtitle);
            pnlHeaderRight.Dock = DockStyle.Fill;
            pnlHeaderRight.Margin = Padding.Empty;
            tblHeader.Controls.Add(pnlHeaderCenter, 0, 0);
            tblHeader.Controls.Add(pnlHeaderRight, 1, 0);
            pnlHeader.Controls.Add(tblHeader);
            tblContent.Dock = DockStyle.Fill;
            tblContent.Margin = Padding.Empty;
            tblContent.Padding = Padding.Empty;
            tblContent.ColumnCount = 2;
            tblContent.RowCount = 1;
            tblContent.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 230F));
            tblContent.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tblContent.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            pnlNavigation.Dock = DockStyle.Fill;
            pnlNavigation.Margin = Padding.Empty;
            pnlNavigation.BackColor = Color.FromArgb(37, 199, 194);
            tblNavigation.Dock = DockStyle.Fill;
            tblNavigation.Margin = Padding.Empty;
            tblNavigation.Padding = Padding.Empty;
            tblNavigation.ColumnCount = 1;
            tblNavigation.RowCount = 2;
            tblNavigation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tblNavigation.RowStyles.Add(new RowStyle(SizeType.Absolute, 60F));
            tblNavigation.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            lblNavigationTitle.Dock = DockStyle.Fill;
            lblNavigationTitle.Text = "MODULES";
            lblNavigationTitle.TextAlign = ContentAlignment.MiddleCenter;
            lblNavigationTitle.Font = new Font("Segoe UI", 10F, FontStyle.Bold);
            lblNavigationTitle.ForeColor = Color.Black;
            flpNavigation.Dock = DockStyle.Fill;
            flpNavigation.FlowDirection = FlowDirection.TopDown;
            flpNavigation.WrapContents = false;
            flpNavigation.AutoScroll = true;
            flpNavigation.Padding = new Padding(8);
            flpNavigation.Margin = Padding.Empty;
            var navigationIcons = new[]
            {
    DalriZo.Properties.Resources.dashboard,
    DalriZo.Properties.Resources.inventory,
    DalriZo.Properties.Resources.purchasing,
    DalriZo.Properties.Resources.reports,
    DalriZo.Properties.Resources.customers,
    DalriZo.Properties.Resources.system,
    DalriZo.Properties.Resources.security,
    DalriZo.Properties.Resources.about
};
            Button[] navigationButtons =
{
    btnNavDashboard,
    btnNavInventory,
    btnNavPurchasing,
    btnNavReports,
    btnNavCustomers,
    btnNavSystem,
    btnNavSecurity,
    btnNavAboutSoftware
};

            string[] navigationCaptions =
            {
    "Dashboard",
    "Inventory",
    "Purchasing",
    "Reports",
    "Customers",
    "System",
    "Security",
    "About"
};

            for (int i = 0; i < navigationButtons.Length; i++)
            {
                var button = navigationButtons[i];

                button.Name = i switch
                {
                    0 => "btnNavDashboard",
                    1 => "btnNavInventory",
                    2 => "btnNavPurchasing",
                    3 => "btnNavReports",
                    4 => "btnNavCustomers",
                    5 => "btnNavSystem",
                    6 => "btnNavSecurity",
                    7 => "btnNavAboutSoftware",
                    _ => "btnNavDashboard"
                };

                button.Width = 198;
                button.Height = 56;
                button.Margin = new Padding(0, 0, 0, 8);

                button.FlatStyle = FlatStyle.Flat;
                button.FlatAppearance.BorderSize = 0;

                button.BackColor = _navNormalColor;
                button.ForeColor = Color.White;

                button.Font = new Font(
                    "Segoe UI",
                    10,
                    FontStyle.Bold);

                button.Image = ResizeNavigationIcon(
                    navigationIcons[i]);

                button.ImageAlign = ContentAlignment.MiddleLeft;
                button.TextAlign = ContentAlignment.MiddleLeft;
                button.TextImageRelation =
                    TextImageRelation.ImageBeforeText;

                button.Padding =
                    new Padding(14, 0, 0, 0);

                button.Cursor = Cursors.Hand;
                button.Text = navigationCaptions[i];

                flpNavigation.Controls.Add(button);

                RegisterNavigationButton(button);
            }

            tblNavigation.Controls.Add(lblNavigationTitle, 0, 0);
            tblNavigation.Controls.Add(flpNavigation, 0, 1);
            pnlNavigation.Controls.Add(tblNavigation);
            pnlWorkspace.Dock = DockStyle.Fill;
            pnlWorkspace.Margin = Padding.Empty;
            pnlWorkspace.BackColor = Color.FromArgb(230, 246, 246);
            tblWorkspace.Dock = DockStyle.Fill;
            tblWorkspace.Margin = Padding.Empty;
            tblWorkspace.Padding = Padding.Empty;
            tblWorkspace.ColumnCount = 1;
            tblWorkspace.RowCount = 2;
            tblWorkspace.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tblWorkspace.RowStyles.Add(new RowStyle(SizeType.Absolute, 90F));
            tblWorkspace.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            pnlWorkspaceHeader.Dock = DockStyle.Fill;
            pnlWorkspaceHeader.BackColor = Color.FromArgb(230, 246, 246);
            pnlWorkspaceHeader.Padding = new Padding(30, 18, 30, 10);
            lblWorkspaceTitle.AutoSize = true;
            lblWorkspaceTitle.Font = new Font("Segoe UI", 18F, FontStyle.Bold);
            lblWorkspaceTitle.ForeColor = Color.FromArgb(40, 40, 40);
            lblWorkspaceTitle.Location = new Point(0, 0);
            lblWorkspaceTitle.Text = "Dashboard";
            lblWorkspaceDescription.AutoSize = true;
            lblWorkspaceDescription.Font = new Font("Segoe UI", 10F);
            lblWorkspaceDescription.ForeColor = Color.DimGray;
            lblWorkspaceDescription.Location = new Point(2, 40);
            lblWorkspaceDescription.Text = "Overview of business performance and quick management actions.";
            pnlWorkspaceHeader.Controls.Add(lblWorkspaceTitle);
            pnlWorkspaceHeader.Controls.Add(lblWorkspaceDescription);
            pnlWorkspaceBody.Dock = DockStyle.Fill;
            pnlWorkspaceBody.BackColor = Color.FromArgb(230, 246, 246);
            flpWorkspace.FlowDirection = FlowDirection.LeftToRight;
            flpWorkspace.WrapContents = true;
            flpWorkspace.AutoScroll = true;
            flpWorkspace.Dock = DockStyle.Fill;
            flpWorkspace.Margin = Padding.Empty;
            flpWorkspace.Padding = new Padding(30, 10, 30, 30);
            pnlContentHost.Dock = DockStyle.Fill;
            pnlContentHost.BackColor = Color.FromArgb(230, 246, 246);
            pnlContentHost.Controls.Add(flpWorkspace);
            pnlWorkspaceBody.Controls.Add(pnlContentHost);
            tblWorkspace.Controls.Add(pnlWorkspaceHeader, 0, 0);
            tblWorkspace.Controls.Add(pnlWorkspaceBody, 0, 1);
            pnlWorkspace.Controls.Add(tblWorkspace);
            pnlFooter.Dock = DockStyle.Fill;
            pnlFooter.Margin = Padding.Empty;
            pnlFooter.BackColor = Color.Plum;
            tblContent.Controls.Add(pnlNavigation, 0, 0);
            tblContent.Controls.Add(pnlWorkspace, 1, 0);
            tblRoot.Controls.Add(pnlHeader, 0, 0);
            tblRoot.Controls.Add(tblContent, 0, 1);
            tblRoot.Controls.Add(pnlFooter, 0, 2);
            Controls.Add(tblRoot);
            ResumeLayout(false);
        }

        #endregion

        private TableLayoutPanel tblRoot;

        private TableLayoutPanel tblContent;

        private Panel pnlHeader;

        private Panel pnlNavigation;

        private TableLayoutPanel tblNavigation;

        private Label lblNavigationTitle;

        private FlowLayoutPanel flpNavigation;

        /// <summary>
        /// NavigateToModule matches the Name this button receives in InitializeComponent. The
        /// constructor selects this button so the dashboard shows first.
        /// </summary>
        private Button btnNavDashboard;

        private Button btnNavInventory;

        private Button btnNavCustomers;

        private Button btnNavPurchasing;

        private Button btnNavReports;

        private Button btnNavSystem;

        private Button btnNavSecurity;

        private Button btnNavAboutSoftware;

        private Panel pnlWorkspace;

        private Panel pnlFooter;

        private TableLayoutPanel tblHeader;

        private Panel pnlHeaderLeft;

        private Panel pnlHeaderCenter;

        private Panel pnlHeaderRight;

        private PictureBox picLogo;

        private Label lblHeaderTitle;

        private Label lblHeaderSubtitle;

        private TableLayoutPanel tblWorkspace;

        private Panel pnlWorkspaceHeader;

        private Panel pnlWorkspaceBody;

        /// <summary>
        /// Holds the active workspace; ShowWorkspace replaces its children.
        /// </summary>
        private Panel pnlContentHost;

        /// <summary>
        /// Every Load method updates this label together with lblWorkspaceDescription. The initial
        /// text set in InitializeComponent matches the dashboard.
        /// </summary>
        private Label lblWorkspaceTitle;

        private Label lblWorkspaceDescription;

        /// <summary>
        /// Shared host for every group's launcher cards; each Build method clears and refills it.
        /// </summary>
        private FlowLayoutPanel flpWorkspace;

        private Panel cardDashboard;

        private Panel cardInventory;

        private Panel cardReports;

        private Label lblCardDashboardTitle;

        private Label lblCardDashboardDescription;

        private Label lblCardInventoryTitle;

        private Label lblCardInventoryDescription;

        private Label lblCardReportsTitle;

        private Label lblCardReportsDescription;
    }
}
