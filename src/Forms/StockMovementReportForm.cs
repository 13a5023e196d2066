/*
 * Builds a stock movement report from the StockMovements table and shows it in a grid with four
 * summary cards and a reconciliation status line. Any change to the filters calls LoadReport,
 * which refreshes the reconciliation label, rebuilds the rows, binds the grid and recomputes the
 * cards, in that order. GetMovementRows reads every movement since the stored activation date in
 * chronological order and keeps a running stock total per product. It only then applies the date,
 * product and type filters, so each row's Stock After reflects the full history. The product list
 * is loaded once in the constructor and shared by every later search.
 */
using Dapper;
using Microsoft.Data.Sqlite;
using System.Drawing.Drawing2D;
using DalriZo.Data;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    public partial class StockMovementReportForm : Form
    {
        /// <summary>
        /// Row shape for the in-memory product list that the search box matches against; filled by
        /// Dapper from the Products query.
        /// </summary>
        private sealed class ProductSearchItem
        {
            public int Id { get; set; }

            public string Name { get; set; } = "";

            public string? Barcode { get; set; }
        }

        /// <summary>
        /// Combo box entry pairing the stored movement code with its label; ToString supplies the
        /// text the combo box shows.
        /// </summary>
        private sealed class MovementTypeItem
        {
            public string Value { get; }

            public string DisplayName { get; }

            public MovementTypeItem(
                string value,
                string displayName)
            {
                Value = value;
                DisplayName = displayName;
            }

            public override string ToString()
            {
                return DisplayName;
            }
        }

        /// <summary>
        /// One StockMovements row joined with its product name and username, with MovementDate kept
        /// as the stored text and parsed later.
        /// </summary>
        private sealed class MovementDatabaseRow
        {
            public int Id { get; set; }

            public int ProductId { get; set; }

            public string ProductName { get; set; } = "";

            public int QuantityChange { get; set; }

            public string MovementType { get; set; } = "";

            public int? PurchaseId { get; set; }

            public int? SaleId { get; set; }

            public int? UnpaidSaleId { get; set; }

            public string? ReferenceNumber { get; set; }

            public int UserId { get; set; }

            public string Username { get; set; } = "";

            public string MovementDate { get; set; } = "";

            public string? Remarks { get; set; }
        }

        /// <summary>
        /// Display-ready row: MovementType holds the friendly label, not the stored code, which
        /// UpdateKpis depends on.
        /// </summary>
        private sealed class MovementReportRow
        {
            public DateTime MovementDate { get; set; }

            public string ProductName { get; set; } = "";

            public string MovementType { get; set; } = "";

            public int Quantity { get; set; }

            public int StockAfter { get; set; }

            public string Reference { get; set; } = "";

            public string Username { get; set; } = "";

            public string Remarks { get; set; } = "";
        }

        /// <summary>
        /// Maps stored movement codes to labels for the grid. Lookups are case-sensitive, so a code
        /// stored in a different case is shown raw. The keys must stay in step with the items added
        /// in ConfigureMovementTypes.
        /// </summary>
        private readonly Dictionary<string, string> _movementTypeNames =
            new Dictionary<string, string>
            {
                { "ALL", "All Movement Types" },
                { "OPENING_BALANCE", "Opening Balance" },
                { "PURCHASE", "Purchase" },
                { "SALE", "Sale" },
                { "SALE_REVERSAL", "Sale Reversal" },
                { "IMPORT", "Import" },
                { "PURCHASE_REVERSAL", "Purchase Reversal" },
                { "PURCHASE_ADJUSTMENT", "Purchase Adjustment" },
                { "ADJUSTMENT_IN", "Adjustment In" },
                { "ADJUSTMENT_OUT", "Adjustment Out" }
            };

        /// <summary>
        /// Loaded once by LoadProducts; products added after the form opens are not found by the
        /// search box until it is reopened.
        /// </summary>
        private List<ProductSearchItem> _products =
            new List<ProductSearchItem>();

        public StockMovementReportForm()
        {
            InitializeComponent();

            // ConfigureMovementTypes sets SelectedIndex before the handlers below are attached, so
            // it does not trigger a premature LoadReport.
            ApplyKpiCardLayout();
            ConfigureMovementTypes();
            ConfigureGrid();
            // Must run before any LoadReport, because the product search in GetMovementRows reads
            // this list.
            LoadProducts();

            txtSearchProduct.TextChanged += txtSearchProduct_TextChanged;
            cboMovementType.SelectedIndexChanged += cboMovementType_SelectedIndexChanged;
            dtpFromDate.ValueChanged += Filter_ValueChanged;
            dtpToDate.ValueChanged += Filter_ValueChanged;
            btnApply.Click += btnApply_Click;
            btnClear.Click += btnClear_Click;
            btnClose.Click += btnClose_Click;

            // Runs after the handlers are attached, so changing a date picker value here can
            // already trigger a reload before the explicit LoadReport below.
            LoadInitialDates();
            LoadReport();
        }

        /// <summary>
        /// Resizes the four cards and centres them horizontally, keeping each card's designer Y
        /// position. With a client width of 1165, the row is 4×210 + 3×16 = 888 wide, so startX =
        /// (1165 − 888) / 2 = 138 (integer division). The cards then sit at x 138, 364, 590 and
        /// 816.
        /// </summary>
        private void ApplyKpiCardLayout()
        {
            var cards = new[]
            {
                pnlTotalMovements,
                pnlStockIn,
                pnlStockOut,
                pnlAverageMovement
            };

            const int cardWidth = 210;
            const int cardSpacing = 16;
            const int cardHeight = 82;

            var totalCardsWidth =
                cards.Length * cardWidth +
                (cards.Length - 1) * cardSpacing;

            var startX = (ClientSize.Width - totalCardsWidth) / 2;

            for (var index = 0; index < cards.Length; index++)
            {
                var card = cards[index];

                card.Size = new Size(cardWidth, cardHeight);
                card.Location = new Point(
                    startX + index * (cardWidth + cardSpacing),
                    card.Location.Y);

                // Clips each card to a rounded rectangle with corner radius 12. The region is
                // built from the card's new size, so it must follow the Size assignment.
                card.Region = CreateRoundedRegion(card.Size, 12);
            }

            ConfigureKpiLabel(
                pnlTotalMovements,
                lblTotalMovementsTitle,
                lblTotalMovementsValue);

            ConfigureKpiLabel(
                pnlStockIn,
                lblStockInTitle,
                lblStockInValue);

            ConfigureKpiLabel(
                pnlStockOut,
                lblStockOutTitle,
                lblStockOutValue);

            ConfigureKpiLabel(
                pnlAverageMovement,
                lblAverageMovementTitle,
                lblAverageMovementValue);
        }

        /// <summary>
        /// Turns off AutoSize and stretches both labels to the card's full width so centred text
        /// stays centred. The title occupies y 9–31 and the value y 34–72, which fits inside the
        /// 82-pixel card height.
        /// </summary>
        private static void ConfigureKpiLabel(
            Panel card,
            Label title,
            Label value)
        {
            title.AutoSize = false;
            title.Dock = DockStyle.None;
            title.Location = new Point(0, 9);
            title.Size = new Size(card.Width, 22);
            title.TextAlign = ContentAlignment.MiddleCenter;
            title.Margin = new Padding(0);

            value.AutoSize = false;
            value.Dock = DockStyle.None;
            value.Location = new Point(0, 34);
            value.Size = new Size(card.Width, 38);
            value.TextAlign = ContentAlignment.MiddleCenter;
            value.Margin = new Padding(0);
        }

        /// <summary>
        /// Traces the corners clockwise from the top-left, each as a quarter arc of diameter
        /// 2×radius. GraphicsPath joins consecutive arcs with straight edges, and CloseFigure adds
        /// the final left edge. Radius 12 gives 24-pixel arcs, and the size must be at least that
        /// large in both directions.
        /// </summary>
        private static Region CreateRoundedRegion(
            Size size,
            int radius)
        {
            using var path = new GraphicsPath();
            var diameter = radius * 2;

            path.AddArc(0, 0, diameter, diameter, 180, 90);
            path.AddArc(
                size.Width - diameter,
                0,
                diameter,
                diameter,
                270,
                90);

            path.AddArc(
                size.Width - diameter,
                size.Height - diameter,
                diameter,
                diameter,
                0,
                90);

            path.AddArc(
                0,
                size.Height - diameter,
                diameter,
                diameter,
                90,
                90);

            path.CloseFigure();

            return new Region(path);
        }

        /// <summary>
        /// Sets From to the activation date from Settings and To to today. A missing or unparsable
        /// setting, and any error reading the database, both fall back to today for both pickers.
        /// </summary>
        private void LoadInitialDates()
        {
            try
            {
                using var connection = Database.GetConnection();
                if (DateTime.TryParse(
                        connection.ExecuteScalar<string>(@"
                        SELECT Value
                        FROM Settings
                        WHERE Key = @Key;
                        ",
                        new
                        {
                            Key = "StockMovement.ActivationDate"
                        }),
                        out var activationDate))
                {
                    // Uses only the date part, so movements earlier on the activation day still
                    // fall in the default range.
                    dtpFromDate.Value = activationDate.Date;
                }
                else
                {
                    dtpFromDate.Value = DateTime.Today;
                }

                dtpToDate.Value = DateTime.Today;
            }
            catch
            {
                dtpFromDate.Value = DateTime.Today;
                dtpToDate.Value = DateTime.Today;
            }
        }

        /// <summary>
        /// No error handling here, so a database failure while loading products propagates out of
        /// the constructor.
        /// </summary>
        private void LoadProducts()
        {
            using var connection = Database.GetConnection();

            _products = connection.Query<ProductSearchItem>(@"
                    SELECT
                        Id,
                        Name,
                        Barcode
                    FROM Products
                    ORDER BY Name;
                    ")
                .ToList();
        }

        /// <summary>
        /// The values must match the codes stored in StockMovements.MovementType and the keys of
        /// _movementTypeNames. Index 0 must stay "ALL", because btnClear_Click and the default
        /// selection rely on it.
        /// </summary>
        private void ConfigureMovementTypes()
        {
            cboMovementType.Items.Clear();
            cboMovementType.Items.Add(new MovementTypeItem("ALL", "All Movement Types"));
            cboMovementType.Items.Add(new MovementTypeItem("OPENING_BALANCE", "Opening Balance"));
            cboMovementType.Items.Add(new MovementTypeItem("PURCHASE", "Purchase"));
            cboMovementType.Items.Add(new MovementTypeItem("SALE", "Sale"));
            cboMovementType.Items.Add(new MovementTypeItem("SALE_REVERSAL", "Sale Reversal"));
            cboMovementType.Items.Add(new MovementTypeItem("IMPORT", "Import"));
            cboMovementType.Items.Add(new MovementTypeItem("PURCHASE_REVERSAL", "Purchase Reversal"));
            cboMovementType.Items.Add(new MovementTypeItem("PURCHASE_ADJUSTMENT", "Purchase Adjustment"));
            cboMovementType.Items.Add(new MovementTypeItem("ADJUSTMENT_IN", "Adjustment In"));
            cboMovementType.Items.Add(new MovementTypeItem("ADJUSTMENT_OUT", "Adjustment Out"));

            cboMovementType.SelectedIndex = 0;
        }

        /// <summary>
        /// Runs after the theme call, so these assignments are the values that take effect.
        /// </summary>
        private void ConfigureGrid()
        {
            DataGridViewTheme.Apply(dgvMovements);

            dgvMovements.ReadOnly = true;
            dgvMovements.AllowUserToAddRows = false;
            dgvMovements.AllowUserToDeleteRows = false;
            dgvMovements.AllowUserToResizeRows = false;
            dgvMovements.AutoSizeColumnsMode =
                DataGridViewAutoSizeColumnsMode.Fill;
            dgvMovements.ColumnHeadersHeightSizeMode =
                DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        }

        /// <summary>
        /// Reloads on every keystroke, which also re-runs the reconciliation check each time.
        /// </summary>
        private void txtSearchProduct_TextChanged(
            object? sender,
            EventArgs e)
        {
            LoadReport();
        }

        private void cboMovementType_SelectedIndexChanged(
            object? sender,
            EventArgs e)
        {
            LoadReport();
        }

        /// <summary>
        /// Shared by both date pickers. An inverted range is skipped silently here; only the Apply
        /// button warns the user.
        /// </summary>
        private void Filter_ValueChanged(
            object? sender,
            EventArgs e)
        {
            if (dtpFromDate.Value.Date > dtpToDate.Value.Date)
            {
                return;
            }

            LoadReport();
        }

        private void btnApply_Click(
            object? sender,
            EventArgs e)
        {
            if (!ValidateDates())
            {
                return;
            }

            LoadReport();
        }

        /// <summary>
        /// Each reset step can fire its own change handler (TextChanged, SelectedIndexChanged,
        /// ValueChanged). The report may therefore reload several times before the final explicit
        /// LoadReport.
        /// </summary>
        private void btnClear_Click(
            object? sender,
            EventArgs e)
        {
            txtSearchProduct.Clear();
            cboMovementType.SelectedIndex = 0;

            // Setting From before To can leave a brief inverted range; Filter_ValueChanged skips
            // that state instead of loading.
            LoadInitialDates();

            LoadReport();
        }

        private bool ValidateDates()
        {
            if (dtpFromDate.Value.Date > dtpToDate.Value.Date)
            {
                MessageBox.Show(
                    "The From Date cannot be later than the To Date.",
                    "Stock Movement Report",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);

                dtpFromDate.Focus();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Guards again against an inverted range, because the change handlers call this directly.
        /// Any exception, including a missing activation date, becomes an error message box and
        /// leaves the previous grid and cards unchanged.
        /// </summary>
        private void LoadReport()
        {
            if (dtpFromDate.Value.Date > dtpToDate.Value.Date)
            {
                return;
            }

            try
            {
                // Runs first and handles its own errors, so a reconciliation failure never blocks
                // the grid from loading.
                UpdateReconciliationStatus();

                var rows = GetMovementRows();

                BindMovementGrid(rows);
                UpdateKpis(rows);
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    ex.Message,
                    "Stock Movement Report",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Counts products whose reported Difference converts to a non-zero integer. An empty
        /// result shows as fully reconciled. Any exception, including a result item without a
        /// Difference member, shows the orange "Not Available" state.
        /// </summary>
        private void UpdateReconciliationStatus()
        {
            try
            {
                IEnumerable<dynamic> reconciliationRows =
                    StockMovementService.ReconcileStock();

                var mismatchCount = reconciliationRows.Count(x => Convert.ToInt32(x.Difference) != 0);

                if (mismatchCount == 0)
                {
                    lblReconciliation.Text =
                        "Stock Reconciliation: ✓ All Stock Reconciled";

                    lblReconciliation.ForeColor =
                        Color.DarkGreen;
                }
                else
                {
                    lblReconciliation.Text =
                        $"Stock Reconciliation: ⚠ {mismatchCount} Products Have Discrepancies";

                    lblReconciliation.ForeColor =
                        Color.DarkRed;
                }
            }
            catch
            {
                lblReconciliation.Text =
                    "Stock Reconciliation: Not Available";

                lblReconciliation.ForeColor =
                    Color.DarkOrange;
            }
        }

        /// <summary>
        /// Returns filtered rows, newest first. It throws InvalidOperationException when no
        /// parsable activation date is stored; LoadReport reports that to the user.
        /// </summary>
        private List<MovementReportRow> GetMovementRows()
        {
            using var connection = Database.GetConnection();

            if (!DateTime.TryParse(
                    connection.ExecuteScalar<string>(@"
                    SELECT Value
                    FROM Settings
                    WHERE Key = @Key;
                    ",
                    new
                    {
                        Key = "StockMovement.ActivationDate"
                    }),
                    out var activationDate))
            {
                throw new InvalidOperationException(
                    "Stock Movement Engine has not been activated.");
            }
            var searchText = txtSearchProduct.Text.Trim();

            List<int>? matchingProductIds = null;

            // Case-insensitive substring match on name or barcode; for example "123" matches
            // barcode "5901234". A blank box leaves matchingProductIds null, meaning no product
            // filter.
            if (!string.IsNullOrWhiteSpace(searchText))
            {
                matchingProductIds = _products
                    .Where(p =>
                        (!string.IsNullOrWhiteSpace(p.Name) &&
                         p.Name.Contains(
                             searchText,
                             StringComparison.OrdinalIgnoreCase))
                        ||
                        (!string.IsNullOrWhiteSpace(p.Barcode) &&
                         p.Barcode.Contains(
                             searchText,
                             StringComparison.OrdinalIgnoreCase)))
                    .Select(p => p.Id)
                    .ToList();

                // No product matches, so the movement query is skipped entirely and the grid and
                // cards show zero.
                if (matchingProductIds.Count == 0)
                {
                    return new List<MovementReportRow>();
                }
            }

            var selectedMovementType = "ALL";

            if (cboMovementType.SelectedItem is MovementTypeItem movementTypeItem)
            {
                selectedMovementType = movementTypeItem.Value;
            }

            var fromDate = dtpFromDate.Value.Date;
            // Adds one day so the range is inclusive of the whole To day. From 1 Mar to 3 Mar
            // keeps a movement at 3 Mar 23:59 and drops one at 4 Mar 00:00.
            var toDateExclusive = dtpToDate.Value.Date.AddDays(1);

            // Loads every movement since activation, not just the selected range, because running
            // totals need the earlier rows. The >= comparison is textual, which orders correctly
            // only if MovementDate is stored in the same "yyyy-MM-dd HH:mm:ss" form. Ordering by
            // date then Id keeps the accumulation chronological.
            var databaseRows = connection.Query<MovementDatabaseRow>(@"
                    SELECT
                        sm.Id,
                        sm.ProductId,
                        p.Name AS ProductName,
                        sm.QuantityChange,
                        sm.MovementType,
                        sm.PurchaseId,
                        sm.SaleId,
                        sm.UnpaidSaleId,
                        sm.ReferenceNumber,
                        sm.UserId,
                        COALESCE(u.Username, '') AS Username,
                        sm.MovementDate,
                        sm.Remarks
                    FROM StockMovements sm

                    INNER JOIN Products p
                        ON p.Id = sm.ProductId

                    LEFT JOIN Users u
                        ON u.Id = sm.UserId

                    WHERE
                        sm.MovementDate >= @ActivationDate

                    ORDER BY
                        sm.MovementDate,
                        sm.Id;
                    ",
                new
                {
                    ActivationDate = activationDate.ToString("yyyy-MM-dd HH:mm:ss")
                })
                .ToList();
            var runningStockByProduct =
                new Dictionary<int, int>();

            var reportRows = new List<MovementReportRow>();

            // The running total is updated before any filter continues, so rows hidden by date,
            // product or type still count toward later Stock After values. For example, an opening
            // balance of +10 before the range followed by a −3 sale inside it shows the sale with
            // Stock After 7. Rows whose date cannot be parsed also count here, although they are
            // never displayed.
            foreach (var movement in databaseRows)
            {
                if (!runningStockByProduct.ContainsKey(movement.ProductId))
                {
                    runningStockByProduct[movement.ProductId] = 0;
                }

                runningStockByProduct[movement.ProductId] +=
                    movement.QuantityChange;

                if (!DateTime.TryParse(
                        movement.MovementDate,
                        out var movementDate))
                {
                    continue;
                }

                if (movementDate < fromDate ||
                    movementDate >= toDateExclusive)
                {
                    continue;
                }

                if (matchingProductIds != null &&
                    !matchingProductIds.Contains(movement.ProductId))
                {
                    continue;
                }

                // With "ALL", opening balances are hidden from the grid but still feed the running
                // totals. They appear only when Opening Balance is chosen explicitly.
                if (selectedMovementType == "ALL" &&
                    string.Equals(
                        movement.MovementType,
                        "OPENING_BALANCE",
                        StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                // Type matching ignores case, unlike the display-name lookup and FormatReference,
                // which compare codes exactly.
                if (selectedMovementType != "ALL" &&
                    !string.Equals(
                        movement.MovementType,
                        selectedMovementType,
                        StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }

                reportRows.Add(
                    new MovementReportRow
                    {
                        MovementDate = movementDate,
                        ProductName = movement.ProductName,
                        MovementType = GetMovementTypeDisplayName(
                            movement.MovementType),
                        Quantity = movement.QuantityChange,
                        StockAfter =
                            runningStockByProduct[movement.ProductId],
                        Reference = FormatReference(movement),
                        Username = movement.Username,
                        Remarks = movement.Remarks ?? ""
                    });
            }

            // Reverses the chronological build order for display. LINQ's sort is stable, so rows
            // with identical timestamps keep ascending Id order.
            return reportRows
                .OrderByDescending(x => x.MovementDate)
                .ToList();
        }

        /// <summary>
        /// Falls back to the raw stored code when it has no entry in _movementTypeNames, so new
        /// codes still display.
        /// </summary>
        private string GetMovementTypeDisplayName(
            string movementType)
        {
            if (_movementTypeNames.TryGetValue(
                    movementType,
                    out var displayName))
            {
                return displayName;
            }

            return movementType;
        }

        /// <summary>
        /// A stored reference number takes priority and gets a prefix unless it already has one.
        /// For a sale, "1042" becomes "Order #1042", while "Order #1042" is kept as is. For
        /// purchase types any text starting with "Purchase" is kept unchanged. Without a reference,
        /// the sale or purchase id is used, and otherwise the result is empty. Code comparisons
        /// here are exact and case-sensitive.
        /// </summary>
        private string FormatReference(
            MovementDatabaseRow movement)
        {
            if (!string.IsNullOrWhiteSpace(movement.ReferenceNumber))
            {
                var reference = movement.ReferenceNumber.Trim();

                if (movement.MovementType == "SALE" ||
                    movement.MovementType == "SALE_REVERSAL")
                {
                    return reference.StartsWith(
                        "Order #",
                        StringComparison.OrdinalIgnoreCase)
                        ? reference
                        : "Order #" + reference;
                }

                if (movement.MovementType == "PURCHASE" ||
                    movement.MovementType == "PURCHASE_REVERSAL" ||
                    movement.MovementType == "PURCHASE_ADJUSTMENT")
                {
                    return reference.StartsWith(
                        "Purchase",
                        StringComparison.OrdinalIgnoreCase)
                        ? reference
                        : "Purchase #" + reference;
                }

                return reference;
            }

            if (movement.MovementType == "SALE" &&
                movement.SaleId.HasValue)
            {
                return $"Order #{movement.SaleId.Value}";
            }

            if (movement.MovementType == "SALE_REVERSAL" &&
                movement.SaleId.HasValue)
            {
                return $"Order #{movement.SaleId.Value}";
            }

            if (movement.MovementType == "PURCHASE" &&
                movement.PurchaseId.HasValue)
            {
                return $"Purchase #{movement.PurchaseId.Value}";
            }

            if (movement.MovementType == "PURCHASE_REVERSAL" &&
                movement.PurchaseId.HasValue)
            {
                return $"Purchase #{movement.PurchaseId.Value}";
            }

            if (movement.MovementType == "PURCHASE_ADJUSTMENT" &&
                movement.PurchaseId.HasValue)
            {
                return $"Purchase #{movement.PurchaseId.Value}";
            }

            return "";
        }

        private void BindMovementGrid(
            List<MovementReportRow> rows)
        {
            dgvMovements.DataSource = null;

            // The anonymous property names become the column names that ConfigureGridColumns looks
            // up. All values are preformatted text, so the grid shows them exactly as formatted
            // here. Quantity gets an explicit sign: 5 shows "+5", −3 shows "-3" and 0 shows "+0".
            dgvMovements.DataSource = rows
                .Select(r => new
                {
                    Date = r.MovementDate.ToString("dd/MM/yyyy HH:mm"),
                    Product = r.ProductName,
                    Movement = r.MovementType,
                    Quantity = r.Quantity >= 0
                        ? $"+{r.Quantity:N0}"
                        : r.Quantity.ToString("N0"),
                    StockAfter = r.StockAfter.ToString("N0"),
                    Reference = r.Reference,
                    User = r.Username,
                    Remarks = r.Remarks
                })
                .ToList();

            ConfigureGridColumns();
            dgvMovements.ClearSelection();
        }

        /// <summary>
        /// Each column lookup is null-guarded, so renaming a property in BindMovementGrid silently
        /// skips its settings rather than throwing.
        /// </summary>
        private void ConfigureGridColumns()
        {
            if (dgvMovements.Columns["Date"] != null)
            {
                dgvMovements.Columns["Date"].HeaderText = "Date";
            }

            if (dgvMovements.Columns["Product"] != null)
            {
                dgvMovements.Columns["Product"].HeaderText = "Product";
            }

            if (dgvMovements.Columns["Movement"] != null)
            {
                dgvMovements.Columns["Movement"].HeaderText = "Movement";
            }

            if (dgvMovements.Columns["Quantity"] != null)
            {
                dgvMovements.Columns["Quantity"].HeaderText = "Quantity";
            }

            if (dgvMovements.Columns["StockAfter"] != null)
            {
                dgvMovements.Columns["StockAfter"].HeaderText = "Stock After";
            }

            if (dgvMovements.Columns["Reference"] != null)
            {
                dgvMovements.Columns["Reference"].HeaderText = "Reference";
            }

            if (dgvMovements.Columns["User"] != null)
            {
                dgvMovements.Columns["User"].HeaderText = "User";
            }

            if (dgvMovements.Columns["Remarks"] != null)
            {
                dgvMovements.Columns["Remarks"].HeaderText = "Remarks";
            }

            if (dgvMovements.Columns["Date"] != null)
            {
                dgvMovements.Columns["Date"].DefaultCellStyle.Alignment =
                    DataGridViewContentAlignment.MiddleLeft;
            }

            if (dgvMovements.Columns["Quantity"] != null)
            {
                dgvMovements.Columns["Quantity"].DefaultCellStyle.Alignment =
                    DataGridViewContentAlignment.MiddleRight;
            }

            if (dgvMovements.Columns["StockAfter"] != null)
            {
                dgvMovements.Columns["StockAfter"].DefaultCellStyle.Alignment =
                    DataGridViewContentAlignment.MiddleRight;
            }

            // Fill weights are relative shares of the grid width; they total 1000, so Remarks gets
            // 24.5% and Quantity 7%.
            if (dgvMovements.Columns["Date"] != null)
            {
                dgvMovements.Columns["Date"].FillWeight = 110;
            }

            if (dgvMovements.Columns["Product"] != null)
            {
                dgvMovements.Columns["Product"].FillWeight = 180;
            }

            if (dgvMovements.Columns["Movement"] != null)
            {
                dgvMovements.Columns["Movement"].FillWeight = 125;
            }

            if (dgvMovements.Columns["Quantity"] != null)
            {
                dgvMovements.Columns["Quantity"].FillWeight = 70;
            }

            if (dgvMovements.Columns["StockAfter"] != null)
            {
                dgvMovements.Columns["StockAfter"].FillWeight = 80;
            }

            if (dgvMovements.Columns["Reference"] != null)
            {
                dgvMovements.Columns["Reference"].FillWeight = 115;
            }

            if (dgvMovements.Columns["User"] != null)
            {
                dgvMovements.Columns["User"].FillWeight = 75;
            }

            if (dgvMovements.Columns["Remarks"] != null)
            {
                dgvMovements.Columns["Remarks"].FillWeight = 245;
            }
        }

        /// <summary>
        /// Works on display rows, so opening balances are excluded by matching the label "Opening
        /// Balance", not the code. As a result, when Opening Balance is the selected type, the grid
        /// lists rows while every card shows zero. For +10, −3 and −2 the cards show 3 movements,
        /// in +10, out 5, and average (10 + 3 + 2) / 3 = 5.00.
        /// </summary>
        private void UpdateKpis(
            List<MovementReportRow> rows)
        {
            var visibleMovements = rows
                .Where(x => !string.Equals(
                    x.MovementType,
                    "Opening Balance",
                    StringComparison.OrdinalIgnoreCase))
                .ToList();

            var totalMovements = visibleMovements.Count;

            var stockIn = visibleMovements
                .Where(x => x.Quantity > 0)
                .Sum(x => x.Quantity);

            var stockOut = visibleMovements
                .Where(x => x.Quantity < 0)
                .Sum(x => Math.Abs(x.Quantity));

            // Decimal arithmetic avoids integer division, and the zero-count guard avoids division
            // by zero on an empty result.
            var averageMovement = totalMovements == 0
                ? 0
                : visibleMovements.Sum(x => Math.Abs((decimal)x.Quantity)) /
                    (decimal)totalMovements;

            lblTotalMovementsValue.Text =
                totalMovements.ToString("N0");

            // Format sections for positive, negative and zero values: 1200 shows "+1,200" and 0
            // shows "0" with no sign.
            lblStockInValue.Text =
                stockIn.ToString("+#,##0;-#,##0;0");

            lblStockOutValue.Text =
                stockOut.ToString("N0");

            lblAverageMovementValue.Text =
                averageMovement.ToString("N2");
        }

        private void btnClose_Click(
            object? sender,
            EventArgs e)
        {
            Close();
        }
    }
}
