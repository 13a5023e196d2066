/*
 * Runs a supplier purchase screen that builds an in-memory cart of purchase items and hands it to
 * SupplierPurchaseService when saved. Products are loaded once into _allProducts, and the search
 * box filters that copy in memory rather than querying again. Double-clicking a product either
 * adds a new cart line or edits the existing line for that product. Every change to the cart is
 * followed by RefreshPurchaseGrid and then UpdateGrandTotal, so the grid and the total always
 * reflect _purchaseItems. After a successful save the cart and header fields are reset and
 * products are reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DalriZo.Models;
using DalriZo.Services;
using DalriZo.UI;

namespace DalriZo.Forms
{
 public partial class SupplierPurchaseForm : Form
 {
  private List<ProductGridItem> _allProducts = new List<ProductGridItem>();
  /// <summary>
  /// The cart. Row i of dgvPurchaseItems is item i of this list, because RefreshPurchaseGrid
  /// rebuilds the rows in list order, and the remove and edit handlers rely on that.
  /// </summary>
  private readonly List<DalriZo.Models.PurchaseItem> _purchaseItems = new List<DalriZo.Models.PurchaseItem>();
  private readonly User _currentUser;

  public SupplierPurchaseForm(User currentUser)
  {
   InitializeComponent();
   DataGridViewTheme.Apply(dgvProducts);
   DataGridViewTheme.Apply(dgvPurchaseItems);
   _currentUser = currentUser;

   LoadSuppliers();
   LoadProducts();

   txtSearchProduct.TextChanged += TxtSearchProduct_TextChanged;
   dgvProducts.CellDoubleClick += dgvProducts_CellDoubleClick;
   dgvPurchaseItems.CellContentClick += dgvPurchaseItems_CellContentClick;
   dgvPurchaseItems.CellDoubleClick += dgvPurchaseItems_CellDoubleClick;

   this.Shown += SupplierPurchaseForm_Shown;
  }

  private void LoadSuppliers()
  {
   var suppliers = SupplierService.GetActiveSuppliers();

   cmbSupplier.DataSource = suppliers;
   cmbSupplier.DisplayMember = "Name";
   cmbSupplier.ValueMember = "Id";
   // An index of -1 leaves nothing selected, so SelectedValue is null until the user picks a
   // supplier, and saving is blocked until then.
   cmbSupplier.SelectedIndex = -1;
  }

  private void LoadProducts()
  {
   var products = ProductService.GetAllProductsWithCategory();

   _allProducts = new List<ProductGridItem>();

   foreach (dynamic p in products)
   {
    _allProducts.Add(new ProductGridItem
    {
     Id = Convert.ToInt32(p.Id),
     Name = p.Name?.ToString() ?? "",
     Barcode = p.Barcode?.ToString(),
     BuyingPrice = Convert.ToDecimal(p.BuyingPrice),
     Price = Convert.ToDecimal(p.Price),
     Stock = Convert.ToInt32(p.Stock),
     Category = p.Category?.ToString()
    });
   }

   BindProductsToGrid(_allProducts);
  }

  private void BindProductsToGrid(List<ProductGridItem> list)
  {
   // Detaching the source and clearing the columns makes the grid generate fresh columns from
   // ProductGridItem on each bind, so the theme and header setup are applied again afterwards.
   dgvProducts.DataSource = null;
   dgvProducts.Columns.Clear();
   dgvProducts.AutoGenerateColumns = true;

   dgvProducts.DataSource = list;

   DataGridViewTheme.Apply(dgvProducts);
   dgvProducts.ClearSelection();

   ConfigureProductGrid();
  }

  private void ConfigureProductGrid()
  {
   if (dgvProducts.Columns["Id"] != null)
    dgvProducts.Columns["Id"].Visible = false;

   if (dgvProducts.Columns["Name"] != null)
    dgvProducts.Columns["Name"].HeaderText = "Product";

   if (dgvProducts.Columns["Barcode"] != null)
    dgvProducts.Columns["Barcode"].HeaderText = "Barcode";

   if (dgvProducts.Columns["BuyingPrice"] != null)
    dgvProducts.Columns["BuyingPrice"].HeaderText = "Buying Price";

   if (dgvProducts.Columns["Price"] != null)
    dgvProducts.Columns["Price"].HeaderText = "Selling Price";

   if (dgvProducts.Columns["Stock"] != null)
    dgvProducts.Columns["Stock"].HeaderText = "Stock";

   if (dgvProducts.Columns["Category"] != null)
    dgvProducts.Columns["Category"].HeaderText = "Category";

   dgvProducts.ReadOnly = true;
   dgvProducts.AllowUserToAddRows = false;
   dgvProducts.AllowUserToDeleteRows = false;
   dgvProducts.MultiSelect = false;
   dgvProducts.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
   dgvProducts.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
  }

  private void TxtSearchProduct_TextChanged(object sender, EventArgs e)
  {
   // Matching is a case-insensitive substring test on name, barcode or category. For example,
   // "cola" matches a product named "Coca Cola" or one in a "Cola Drinks" category.
   var search = txtSearchProduct.Text.Trim().ToLower();

   if (string.IsNullOrWhiteSpace(search))
   {
    BindProductsToGrid(_allProducts);
    return;
   }

   var filtered = _allProducts.Where(p =>
    (!string.IsNullOrWhiteSpace(p.Name) && p.Name.ToLower().Contains(search)) ||
    (!string.IsNullOrWhiteSpace(p.Barcode) && p.Barcode.ToLower().Contains(search)) ||
    (!string.IsNullOrWhiteSpace(p.Category) && p.Category.ToLower().Contains(search))
   ).ToList();

   BindProductsToGrid(filtered);
  }

  private void btnAddSupplier_Click(object sender, EventArgs e)
  {
   using (var frm = new SupplierDetailsForm(_currentUser))
   {
    if (frm.ShowDialog() == DialogResult.OK)
    {
     LoadSuppliers();

     // Selects the last entry of the reloaded list.
     if (cmbSupplier.Items.Count > 0)
      cmbSupplier.SelectedIndex = cmbSupplier.Items.Count - 1;
    }
   }
  }

  private void btnSavePurchase_Click(object sender, EventArgs e)
  {
   if (cmbSupplier.SelectedValue == null)
   {
    CustomMessageBox.ShowBox("Supplier Required", "Please select a supplier before saving the purchase.", CustomMessageType.Warning);
    cmbSupplier.Focus();
    return;
   }
   // A blank invoice number is passed as null rather than as an empty string.
   PurchaseSaveResult result = SupplierPurchaseService.SavePurchase(
    Convert.ToInt32(cmbSupplier.SelectedValue),
    dtPurchaseDate.Value.Date,
    string.IsNullOrWhiteSpace(txtInvoiceNumber.Text) ? null : txtInvoiceNumber.Text.Trim(),
    null,
    _purchaseItems,
    _currentUser);


   if (!result.Success)
   {
    CustomMessageBox.ShowBox("Unable to Save Purchase", result.Message, CustomMessageType.Warning);
    return;
   }

   txtPurchaseNumber.Text = result.PurchaseNumber;

   CustomMessageBox.ShowBox("Purchase Saved", "The supplier purchase has been saved successfully.\n\nPurchase Number: " + result.PurchaseNumber, CustomMessageType.Success);

   _purchaseItems.Clear();
   RefreshPurchaseGrid();
   UpdateGrandTotal();

   // Reloads products from ProductService. Clearing the search box below also raises TextChanged,
   // which rebinds the full list.
   LoadProducts();

   cmbSupplier.SelectedIndex = -1;
   txtInvoiceNumber.Clear();
   dtPurchaseDate.Value = DateTime.Today;
   txtSearchProduct.Clear();
   txtSearchProduct.Focus();
   txtPurchaseNumber.Text = "AUTO";


  }
  private void btnClose_Click(object sender, EventArgs e)
  {
   this.Close();
  }

  private void dgvProducts_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
  {
   if (e.RowIndex < 0)
    return;

   ProductGridItem product = (ProductGridItem)dgvProducts.Rows[e.RowIndex].DataBoundItem;

   DalriZo.Models.PurchaseItem existingItem =
    _purchaseItems.FirstOrDefault(x => x.ProductId == product.Id);

   // Keeps one cart line per ProductId by editing the existing line instead of adding a second
   // one. Nothing is copied back after OK, so the grid only changes if the dialog altered
   // existingItem itself.
   if (existingItem != null)
   {
    using (PurchaseItemDialog dialogExisting = new PurchaseItemDialog(existingItem))
    {
     if (dialogExisting.ShowDialog(this) != DialogResult.OK)
      return;

     RefreshPurchaseGrid();
     UpdateGrandTotal();
    }

    return;
   }

   using (PurchaseItemDialog dialog = new PurchaseItemDialog(product))
   {
    if (dialog.ShowDialog(this) != DialogResult.OK)
     return;

    _purchaseItems.Add(dialog.PurchaseItem);
   }

   RefreshPurchaseGrid();
   UpdateGrandTotal();
  }
  private void RefreshPurchaseGrid()
  {
   dgvPurchaseItems.Rows.Clear();

   foreach (var item in _purchaseItems)
   {
    dgvPurchaseItems.Rows.Add(
     item.ProductName,
     item.Quantity,
     item.BuyingPrice,
     item.SellingPrice,
     item.Subtotal,
     "Remove"
    );
   }

   dgvPurchaseItems.ClearSelection();
  }
  private void UpdateGrandTotal()
  {
   // On an empty cart the sum is 0, which is shown as "Grand Total: 0.00". Subtotals of 150.00 and
   // 49.50 give 199.50, formatted with N2 in the current culture.
   decimal grandTotal = _purchaseItems.Sum(x => x.Subtotal);
   lblGrandTotal.Text = $"Grand Total: {grandTotal:N2}";
  }
  private void dgvPurchaseItems_CellContentClick(object sender, DataGridViewCellEventArgs e)
  {
   if (e.RowIndex < 0)
    return;

   // Only the button column removes a line; clicks on any other cell are ignored.
   if (dgvPurchaseItems.Columns[e.ColumnIndex].Name != "colRemove")
    return;

   // The row index is used directly as the list index, following the row-order rule on
   // _purchaseItems.
   var item = _purchaseItems[e.RowIndex];

   var confirm = CustomQuestionBox.ShowBox("Remove Item",
     $"Are you sure you want to remove '{item.ProductName}' from this purchase?");

   if (confirm != DialogResult.Yes)
    return;

   _purchaseItems.RemoveAt(e.RowIndex);
   RefreshPurchaseGrid();
   UpdateGrandTotal();
  }

  private void dgvPurchaseItems_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
  {
   if (e.RowIndex < 0)
    return;

   var selectedItem = _purchaseItems[e.RowIndex];

   using (PurchaseItemDialog dialog = new PurchaseItemDialog(selectedItem))
   {
    if (dialog.ShowDialog(this) != DialogResult.OK)
     return;

    RefreshPurchaseGrid();
    UpdateGrandTotal();
   }
  }
  /// <summary>
  /// Focus is set once the form is visible, because a control cannot take focus while the form is
  /// still being constructed.
  /// </summary>
  private void SupplierPurchaseForm_Shown(object sender, EventArgs e)
  {
   cmbSupplier.Focus();
  }
 }
}
