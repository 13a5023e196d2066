/*
 * The product screen: a searchable grid of every product beside an editor for adding or editing
 * one, with buttons to enable or disable, delete, import and export the Products workbook, and
 * open CategoriesForm. All work goes through ProductService and ProductImportService, and every
 * refusal they raise (a non-admin adding, a product with history being deleted, a bad workbook row)
 * is shown to the user. Stock is not typed here: a new product starts at zero, and stock arrives
 * through supplier purchases or the workbook import, which both post stock movements.
 */
using DalriZo.Models;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
    public class InventoryForm : Form
    {
        /// <summary>A product as listed by SearchProducts, with its category's name.</summary>
        private sealed class ProductRow : Product
        {
            /// <summary>The category's name, or null when the product has none.</summary>
            public string? Category { get; set; }
        }

        private readonly User _currentUser;

        /// <summary>The product loaded in the editor, or null while it holds a new product.</summary>
        private ProductRow? _editing;

        private TextBox txtSearch = null!;
        private Button btnNew = null!;
        private Button btnToggleActive = null!;
        private Button btnDelete = null!;
        private Button btnImport = null!;
        private Button btnExport = null!;
        private Button btnCategories = null!;
        private DataGridView dgvProducts = null!;
        private Label lblEditor = null!;
        private TextBox txtName = null!;
        private TextBox txtBarcode = null!;
        private Button btnGenerateBarcode = null!;
        private TextBox txtBuyingPrice = null!;
        private TextBox txtPrice = null!;
        private ComboBox cmbCategory = null!;
        private TextBox txtUnit = null!;
        private Button btnSave = null!;

        public InventoryForm(User currentUser)
        {
            InitializeComponent();
            DataGridViewTheme.Apply(dgvProducts);
            _currentUser = currentUser;

            LoadCategories();
            LoadProducts();

            txtSearch.TextChanged += (s, e) => LoadProducts();
            dgvProducts.DataBindingComplete += (s, e) => ConfigureGrid();
            dgvProducts.SelectionChanged += (s, e) => ShowInEditor(SelectedProduct());

            // Showing the form selects the first row; the editor starts on a new product instead.
            Shown += (s, e) => dgvProducts.ClearSelection();
        }

        /// <summary>
        /// Fills the editor's category list, with "(none)" first for a product without a category.
        /// </summary>
        private void LoadCategories()
        {
            var items = new List<KeyValuePair<int, string>> { new(0, "(none)") };

            foreach (var category in CategoryService.GetAllCategories())
            {
                items.Add(new(category.Id, category.Name));
            }

            cmbCategory.DataSource = items;
            cmbCategory.DisplayMember = "Value";
            cmbCategory.ValueMember = "Key";
        }

        /// <summary>
        /// Lists the products matching the search box (all when it is blank) with no row selected, and
        /// empties the editor. The editor follows the grid's selection: a selected row is edited, no
        /// selection adds.
        /// </summary>
        private void LoadProducts()
        {
            var rows = new List<ProductRow>();

            foreach (dynamic p in ProductService.SearchProducts(txtSearch.Text))
            {
                rows.Add(new ProductRow
                {
                    Id = Convert.ToInt32(p.Id),
                    Name = p.Name?.ToString() ?? "",
                    Barcode = p.Barcode?.ToString() ?? "",
                    BuyingPrice = Convert.ToDecimal(p.BuyingPrice),
                    Price = Convert.ToDecimal(p.Price),
                    Stock = Convert.ToInt32(p.Stock),
                    IsActive = Convert.ToInt32(p.IsActive) == 1,
                    CategoryId = p.CategoryId == null ? null : Convert.ToInt32(p.CategoryId),
                    UnitOfMeasure = p.UnitOfMeasure?.ToString() ?? "",
                    LastSupplierId = p.LastSupplierId == null ? null : Convert.ToInt32(p.LastSupplierId),
                    Category = p.Category?.ToString()
                });
            }

            dgvProducts.DataSource = rows;
            dgvProducts.ClearSelection();
            ShowInEditor(null);
        }

        /// <summary>
        /// Runs after every binding (the grid binds again when it is first shown): hides the ids and
        /// names the columns.
        /// </summary>
        private void ConfigureGrid()
        {
            foreach (var hidden in new[] { "Id", "CategoryId", "LastSupplierId" })
            {
                dgvProducts.Columns[hidden].Visible = false;
            }

            dgvProducts.Columns["Category"].DisplayIndex = dgvProducts.Columns.Count - 1;
            dgvProducts.Columns["BuyingPrice"].HeaderText = "Buying Price";
            dgvProducts.Columns["Price"].HeaderText = "Selling Price";
            dgvProducts.Columns["UnitOfMeasure"].HeaderText = "Unit";
            dgvProducts.Columns["IsActive"].HeaderText = "Active";
        }

        /// <summary>The selected row's product, or null when no row is selected.</summary>
        private ProductRow? SelectedProduct()
        {
            return dgvProducts.SelectedRows.Count == 1
                ? dgvProducts.SelectedRows[0].DataBoundItem as ProductRow
                : null;
        }

        /// <summary>
        /// Loads a product into the editor for editing, or clears it for a new product; the
        /// buttons that need a selected product follow.
        /// </summary>
        private void ShowInEditor(ProductRow? row)
        {
            _editing = row;

            lblEditor.Text = row == null ? "New Product" : "Edit Product";
            txtName.Text = row?.Name ?? "";
            txtBarcode.Text = row?.Barcode ?? "";
            txtBuyingPrice.Text = row?.BuyingPrice.ToString("0.00") ?? "";
            txtPrice.Text = row?.Price.ToString("0.00") ?? "";
            cmbCategory.SelectedValue = row?.CategoryId ?? 0;
            txtUnit.Text = row?.UnitOfMeasure ?? "Piece";

            btnToggleActive.Enabled = row != null;
            btnToggleActive.Text = row?.IsActive == false ? "Enable" : "Disable";
            btnDelete.Enabled = row != null;
        }

        private void btnNew_Click(object? sender, EventArgs e)
        {
            dgvProducts.ClearSelection();
            ShowInEditor(null);
            txtName.Focus();
        }

        private void btnGenerateBarcode_Click(object? sender, EventArgs e)
        {
            txtBarcode.Text = ProductService.GenerateUniqueBarcode();
        }

        /// <summary>
        /// Adds the editor's product (the service allows administrators only) or updates the one
        /// being edited. Stock, the active flag and the last supplier are not changed here.
        /// </summary>
        private void btnSave_Click(object? sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(txtName.Text))
            {
                CustomMessageBox.ShowBox("Product Name Required", "Please enter the product's name.", CustomMessageType.Warning);
                return;
            }

            if (string.IsNullOrWhiteSpace(txtBarcode.Text))
            {
                CustomMessageBox.ShowBox("Barcode Required", "Please enter a barcode or click Generate.", CustomMessageType.Warning);
                return;
            }

            if (!decimal.TryParse(txtBuyingPrice.Text.Trim(), out decimal buyingPrice) || buyingPrice < 0
                || !decimal.TryParse(txtPrice.Text.Trim(), out decimal price) || price < 0)
            {
                CustomMessageBox.ShowBox("Invalid Price", "Please enter buying and selling prices of zero or more.", CustomMessageType.Warning);
                return;
            }

            int categoryId = (int)cmbCategory.SelectedValue;
            var product = new Product
            {
                Id = _editing?.Id ?? 0,
                Name = txtName.Text.Trim(),
                Barcode = txtBarcode.Text.Trim(),
                BuyingPrice = buyingPrice,
                Price = price,
                CategoryId = categoryId == 0 ? null : categoryId,
                UnitOfMeasure = string.IsNullOrWhiteSpace(txtUnit.Text) ? "Piece" : txtUnit.Text.Trim()
            };

            try
            {
                if (_editing != null)
                {
                    ProductService.UpdateProduct(product);
                }
                else if (!ProductService.AddProduct(_currentUser, product))
                {
                    CustomMessageBox.ShowBox("Product Not Added", "Another product already uses this barcode.", CustomMessageType.Warning);
                    return;
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox("Unable to Save Product", ex.Message, CustomMessageType.Error);
                return;
            }

            CustomMessageBox.ShowBox("Product Saved", $"'{product.Name}' has been saved.", CustomMessageType.Success);
            LoadProducts();
        }

        private void btnToggleActive_Click(object? sender, EventArgs e)
        {
            if (_editing == null)
            {
                return;
            }

            ProductService.SetProductActiveState(_editing.Id, !_editing.IsActive);
            LoadProducts();
        }

        /// <summary>
        /// Deletes the selected product after a confirmation; the service refuses a product with
        /// sales or stock history other than imports, and that reason is shown.
        /// </summary>
        private void btnDelete_Click(object? sender, EventArgs e)
        {
            if (_editing == null
                || CustomQuestionBox.ShowBox("Delete Product", $"Delete '{_editing.Name}'?") != DialogResult.Yes)
            {
                return;
            }

            try
            {
                ProductService.DeleteProduct(_editing.Id, _currentUser.Id);
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox("Unable to Delete Product", ex.Message + "\n\nYou can disable it instead.", CustomMessageType.Warning);
                return;
            }

            LoadProducts();
        }

        private void btnImport_Click(object? sender, EventArgs e)
        {
            using var dialog = new OpenFileDialog { Filter = "Excel Workbook (*.xlsx)|*.xlsx" };

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                ImportWorkbook(dialog.FileName);
            }
        }

        /// <summary>
        /// Imports the workbook as one unit and shows the counts, or the first failing row's error
        /// (in which case nothing was imported).
        /// </summary>
        private void ImportWorkbook(string path)
        {
            ImportResult result;

            try
            {
                result = ProductImportService.ImportFromXlsx(path, _currentUser.Id);
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox("Import Failed", ex.Message, CustomMessageType.Error);
                return;
            }

            LoadCategories();
            LoadProducts();

            CustomMessageBox.ShowBox(
                "Import Complete",
                $"Imported: {result.ImportedCount}\nUpdated: {result.UpdatedCount}\nSkipped: {result.SkippedDuplicates}",
                CustomMessageType.Success);
        }

        /// <summary>
        /// Writes every product to a Products workbook, which also serves as the import template.
        /// </summary>
        private void btnExport_Click(object? sender, EventArgs e)
        {
            using var dialog = new SaveFileDialog { Filter = "Excel Workbook (*.xlsx)|*.xlsx", FileName = "Products.xlsx" };

            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                ExportWorkbook(dialog.FileName);
            }
        }

        private static void ExportWorkbook(string path)
        {
            ProductImportService.ExportToXlsx(path);
            CustomMessageBox.ShowBox("Export Complete", "Products exported to " + path, CustomMessageType.Success);
        }

        private void btnCategories_Click(object? sender, EventArgs e)
        {
            using var form = new CategoriesForm();
            form.ShowDialog(this);
            LoadCategories();
        }

        /// <summary>
        /// Builds a toolbar across the top, the product editor docked right and the grid filling
        /// the rest.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            var toolbar = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 46, Padding = new Padding(8, 8, 8, 0) };
            toolbar.Controls.Add(new Label { Text = "Search:", AutoSize = true, Margin = new Padding(0, 8, 4, 0) });
            txtSearch = new TextBox { Width = 220, Margin = new Padding(0, 4, 12, 0) };
            toolbar.Controls.Add(txtSearch);

            Button AddButton(string text, EventHandler onClick)
            {
                var button = new Button { Text = text, AutoSize = true, Height = 30 };
                button.Click += onClick;
                toolbar.Controls.Add(button);
                return button;
            }

            btnNew = AddButton("New Product", btnNew_Click);
            btnToggleActive = AddButton("Disable", btnToggleActive_Click);
            btnDelete = AddButton("Delete", btnDelete_Click);
            btnImport = AddButton("Import Excel", btnImport_Click);
            btnExport = AddButton("Export Excel", btnExport_Click);
            btnCategories = AddButton("Categories", btnCategories_Click);

            var editor = new Panel { Dock = DockStyle.Right, Width = 300, Padding = new Padding(12) };
            lblEditor = new Label { Font = new Font("Segoe UI", 12F, FontStyle.Bold), Location = new Point(12, 8), Size = new Size(270, 28) };
            editor.Controls.Add(lblEditor);

            int y = 42;
            Control AddField(string caption, Control input, int width = 270)
            {
                editor.Controls.Add(new Label { Text = caption, AutoSize = true, Location = new Point(12, y) });
                input.Location = new Point(12, y + 18);
                input.Width = width;
                editor.Controls.Add(input);
                y += 50;
                return input;
            }

            txtName = (TextBox)AddField("Name *", new TextBox());
            txtBarcode = (TextBox)AddField("Barcode *", new TextBox(), 180);
            btnGenerateBarcode = new Button { Text = "Generate", Location = new Point(198, y - 33), Size = new Size(84, 25) };
            btnGenerateBarcode.Click += btnGenerateBarcode_Click;
            editor.Controls.Add(btnGenerateBarcode);
            txtBuyingPrice = (TextBox)AddField("Buying Price", new TextBox());
            txtPrice = (TextBox)AddField("Selling Price", new TextBox());
            cmbCategory = (ComboBox)AddField("Category", new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList });
            txtUnit = (TextBox)AddField("Unit of Measure", new TextBox());

            btnSave = new Button { Text = "Save", Location = new Point(12, y + 4), Size = new Size(270, 36), BackColor = Color.ForestGreen, ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            btnSave.Click += btnSave_Click;
            editor.Controls.Add(btnSave);

            dgvProducts = new DataGridView
            {
                Dock = DockStyle.Fill,
                ReadOnly = true,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };

            Controls.Add(dgvProducts);
            Controls.Add(editor);
            Controls.Add(toolbar);

            BackColor = Color.White;
            ClientSize = new Size(1150, 620);
            StartPosition = FormStartPosition.CenterParent;
            Text = "Products";

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
