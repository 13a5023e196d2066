/*
 * Read-only stock overview: every product's stock with its value at cost (stock x buying price)
 * and at selling price (stock x price), the totals of both, and a second list of the active
 * products whose stock is at or below LowStockThreshold. The figures are computed from
 * ProductService.GetAllProductsWithCategory each time the form opens.
 */
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    public class StockForm : Form
    {
        /// <summary>
        /// Stock at or below this many units counts as low. Nothing in the program defines a
        /// threshold, so this is a plain fixed number.
        /// </summary>
        private const int LowStockThreshold = 5;

        /// <summary>One product's stock and its value at cost and at selling price.</summary>
        private sealed class StockRow
        {
            public string Product { get; set; } = "";
            public string? Category { get; set; }
            public int Stock { get; set; }
            public string? Unit { get; set; }
            public decimal BuyingPrice { get; set; }
            public decimal SellingPrice { get; set; }
            public decimal ValueAtCost => Stock * BuyingPrice;
            public decimal ValueAtPrice => Stock * SellingPrice;
            public bool Active { get; set; }
        }

        private Label lblSummary = null!;
        private DataGridView dgvStock = null!;
        private DataGridView dgvLowStock = null!;
        private Label lblLowStock = null!;

        public StockForm()
        {
            InitializeComponent();
            DataGridViewTheme.Apply(dgvStock);
            DataGridViewTheme.Apply(dgvLowStock);
            dgvStock.DataBindingComplete += (s, e) => ConfigureColumns(dgvStock);
            dgvLowStock.DataBindingComplete += (s, e) => ConfigureColumns(dgvLowStock);
            LoadStock();
        }

        private void LoadStock()
        {
            var rows = new List<StockRow>();

            foreach (dynamic p in ProductService.GetAllProductsWithCategory())
            {
                rows.Add(new StockRow
                {
                    Product = p.Name?.ToString() ?? "",
                    Category = p.Category?.ToString(),
                    Stock = Convert.ToInt32(p.Stock),
                    Unit = p.UnitOfMeasure?.ToString(),
                    BuyingPrice = Convert.ToDecimal(p.BuyingPrice),
                    SellingPrice = Convert.ToDecimal(p.Price),
                    Active = Convert.ToInt32(p.IsActive) == 1
                });
            }

            var lowStock = rows.Where(r => r.Active && r.Stock <= LowStockThreshold).ToList();

            dgvStock.DataSource = rows;
            dgvLowStock.DataSource = lowStock;

            lblSummary.Text =
                $"Products: {rows.Count}     Units in stock: {rows.Sum(r => r.Stock):N0}     " +
                $"Value at cost: KES {rows.Sum(r => r.ValueAtCost):N2}     " +
                $"Value at selling price: KES {rows.Sum(r => r.ValueAtPrice):N2}";
            lblLowStock.Text = $"Low stock (active products with {LowStockThreshold} or fewer units): {lowStock.Count}";
        }

        /// <summary>Formats the amounts and names the columns after each binding.</summary>
        private static void ConfigureColumns(DataGridView grid)
        {
            foreach (DataGridViewColumn column in grid.Columns)
            {
                if (column.ValueType == typeof(decimal))
                {
                    column.DefaultCellStyle.Format = "N2";
                }
            }

            grid.Columns["BuyingPrice"].HeaderText = "Buying Price";
            grid.Columns["SellingPrice"].HeaderText = "Selling Price";
            grid.Columns["ValueAtCost"].HeaderText = "Value at Cost";
            grid.Columns["ValueAtPrice"].HeaderText = "Value at Price";
        }

        /// <summary>
        /// Builds the summary line on top, the low-stock list docked at the bottom under its
        /// caption, and the full stock list filling the rest.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            DataGridView NewGrid(DockStyle dock) => new DataGridView
            {
                Dock = dock,
                Height = 180,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };

            lblSummary = new Label { Dock = DockStyle.Top, Height = 40, Padding = new Padding(8, 0, 0, 0), TextAlign = ContentAlignment.MiddleLeft, Font = new Font("Segoe UI", 10F, FontStyle.Bold) };
            dgvStock = NewGrid(DockStyle.Fill);
            lblLowStock = new Label { Dock = DockStyle.Bottom, Height = 32, Padding = new Padding(8, 0, 0, 0), TextAlign = ContentAlignment.MiddleLeft, Font = new Font("Segoe UI", 10F, FontStyle.Bold), ForeColor = Color.Firebrick };
            dgvLowStock = NewGrid(DockStyle.Bottom);

            Controls.Add(dgvStock);
            Controls.Add(lblLowStock);
            Controls.Add(dgvLowStock);
            Controls.Add(lblSummary);

            BackColor = Color.White;
            ClientSize = new Size(1100, 640);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Stock";

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
