namespace DalriZo.Forms
{
 partial class SupplierPurchaseForm
 {
  private System.ComponentModel.IContainer components = null;

  protected override void Dispose(bool disposing)
  {
   if (disposing && (components != null))
   {
    components.Dispose();
   }
   base.Dispose(disposing);
  }

  private void InitializeComponent()
  {
   lblPurchaseNumber = new System.Windows.Forms.Label();
   txtPurchaseNumber = new System.Windows.Forms.TextBox();
   lblSupplier = new System.Windows.Forms.Label();
   cmbSupplier = new System.Windows.Forms.ComboBox();
   btnAddSupplier = new System.Windows.Forms.Button();
   lblInvoiceNumber = new System.Windows.Forms.Label();
   txtInvoiceNumber = new System.Windows.Forms.TextBox();
   lblPurchaseDate = new System.Windows.Forms.Label();
   dtPurchaseDate = new System.Windows.Forms.DateTimePicker();
   lblSearchProduct = new System.Windows.Forms.Label();
   txtSearchProduct = new System.Windows.Forms.TextBox();
   lblMatchingProducts = new System.Windows.Forms.Label();
   dgvProducts = new System.Windows.Forms.DataGridView();
   lblPurchaseItems = new System.Windows.Forms.Label();
   dgvPurchaseItems = new System.Windows.Forms.DataGridView();
   colProduct = new System.Windows.Forms.DataGridViewTextBoxColumn();
   colQty = new System.Windows.Forms.DataGridViewTextBoxColumn();
   colBuyingPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
   colSellingPrice = new System.Windows.Forms.DataGridViewTextBoxColumn();
   colSubtotal = new System.Windows.Forms.DataGridViewTextBoxColumn();
   colRemove = new System.Windows.Forms.DataGridViewButtonColumn();
   lblGrandTotal = new System.Windows.Forms.Label();
   btnSavePurchase = new System.Windows.Forms.Button();
   btnClose = new System.Windows.Forms.Button();
   ((System.ComponentModel.ISupportInitialize)dgvProducts).BeginInit();
   ((System.ComponentModel.ISupportInitialize)dgvPurchaseItems).BeginInit();
   SuspendLayout();
   // 
   // lblPurchaseNumber
   // 
   lblPurchaseNumber.AutoSize = true;
   lblPurchaseNumber.Location = new System.Drawing.Point(20, 21);
   lblPurchaseNumber.Name = "lblPurchaseNumber";
   lblPurchaseNumber.Size = new System.Drawing.Size(77, 15);
   lblPurchaseNumber.TabIndex = 0;
   lblPurchaseNumber.Text = "Purchase No.";
   // 
   // txtPurchaseNumber
   // 
   txtPurchaseNumber.Location = new System.Drawing.Point(20, 43);
   txtPurchaseNumber.Name = "txtPurchaseNumber";
   txtPurchaseNumber.ReadOnly = true;
   txtPurchaseNumber.Size = new System.Drawing.Size(110, 23);
   txtPurchaseNumber.TabIndex = 1;
   txtPurchaseNumber.TabStop = false;
   txtPurchaseNumber.Text = "AUTO GENERATED";
   // 
   // lblSupplier
   // 
   lblSupplier.AutoSize = true;
   lblSupplier.Location = new System.Drawing.Point(422, 25);
   lblSupplier.Name = "lblSupplier";
   lblSupplier.Size = new System.Drawing.Size(144, 15);
   lblSupplier.TabIndex = 0;
   lblSupplier.Text = "Choose Existing Supplier *";
   // 
   // cmbSupplier
   // 
   cmbSupplier.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
   cmbSupplier.FormattingEnabled = true;
   cmbSupplier.Location = new System.Drawing.Point(425, 43);
   cmbSupplier.Name = "cmbSupplier";
   cmbSupplier.Size = new System.Drawing.Size(161, 23);
   cmbSupplier.TabIndex = 1;
   // 
   // btnAddSupplier
   // 
   btnAddSupplier.BackColor = System.Drawing.Color.DarkGreen;
   btnAddSupplier.ForeColor = System.Drawing.Color.White;
   btnAddSupplier.Location = new System.Drawing.Point(592, 34);
   btnAddSupplier.Name = "btnAddSupplier";
   btnAddSupplier.Size = new System.Drawing.Size(90, 32);
   btnAddSupplier.TabIndex = 2;
   btnAddSupplier.Text = "Add Supplier";
   btnAddSupplier.UseVisualStyleBackColor = false;
   btnAddSupplier.Click += btnAddSupplier_Click;
   // 
   // lblInvoiceNumber
   // 
   lblInvoiceNumber.AutoSize = true;
   lblInvoiceNumber.Location = new System.Drawing.Point(147, 21);
   lblInvoiceNumber.Name = "lblInvoiceNumber";
   lblInvoiceNumber.Size = new System.Drawing.Size(148, 15);
   lblInvoiceNumber.TabIndex = 3;
   lblInvoiceNumber.Text = "Supplier Invoice (Optional)";
   // 
   // txtInvoiceNumber
   // 
   txtInvoiceNumber.Location = new System.Drawing.Point(147, 43);
   txtInvoiceNumber.Name = "txtInvoiceNumber";
   txtInvoiceNumber.PlaceholderText = "Enter delivery Number from your Supplier";
   txtInvoiceNumber.Size = new System.Drawing.Size(230, 23);
   txtInvoiceNumber.TabIndex = 4;
   // 
   // lblPurchaseDate
   // 
   lblPurchaseDate.AutoSize = true;
   lblPurchaseDate.Location = new System.Drawing.Point(425, 80);
   lblPurchaseDate.Name = "lblPurchaseDate";
   lblPurchaseDate.Size = new System.Drawing.Size(82, 15);
   lblPurchaseDate.TabIndex = 5;
   lblPurchaseDate.Text = "Purchase Date";
   // 
   // dtPurchaseDate
   // 
   dtPurchaseDate.Format = System.Windows.Forms.DateTimePickerFormat.Short;
   dtPurchaseDate.Location = new System.Drawing.Point(425, 99);
   dtPurchaseDate.Name = "dtPurchaseDate";
   dtPurchaseDate.Size = new System.Drawing.Size(161, 23);
   dtPurchaseDate.TabIndex = 6;
   // 
   // lblSearchProduct
   // 
   lblSearchProduct.AutoSize = true;
   lblSearchProduct.Location = new System.Drawing.Point(17, 80);
   lblSearchProduct.Name = "lblSearchProduct";
   lblSearchProduct.Size = new System.Drawing.Size(87, 15);
   lblSearchProduct.TabIndex = 7;
   lblSearchProduct.Text = "Search Product";
   // 
   // txtSearchProduct
   // 
   txtSearchProduct.Location = new System.Drawing.Point(20, 102);
   txtSearchProduct.Name = "txtSearchProduct";
   txtSearchProduct.PlaceholderText = "Search Products you want to Purchase or Restock";
   txtSearchProduct.Size = new System.Drawing.Size(352, 23);
   txtSearchProduct.TabIndex = 8;
   // 
   // lblMatchingProducts
   // 
   lblMatchingProducts.AutoSize = true;
   lblMatchingProducts.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
   lblMatchingProducts.Location = new System.Drawing.Point(20, 128);
   lblMatchingProducts.Name = "lblMatchingProducts";
   lblMatchingProducts.Size = new System.Drawing.Size(167, 15);
   lblMatchingProducts.TabIndex = 9;
   lblMatchingProducts.Text = "Double click to Add Products";
   // 
   // dgvProducts
   // 
   dgvProducts.AllowUserToAddRows = false;
   dgvProducts.AllowUserToDeleteRows = false;
   dgvProducts.AllowUserToResizeRows = false;
   dgvProducts.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
   dgvProducts.BackgroundColor = System.Drawing.Color.White;
   dgvProducts.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
   dgvProducts.Location = new System.Drawing.Point(20, 146);
   dgvProducts.MultiSelect = false;
   dgvProducts.Name = "dgvProducts";
   dgvProducts.ReadOnly = true;
   dgvProducts.RowHeadersVisible = false;
   dgvProducts.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
   dgvProducts.Size = new System.Drawing.Size(840, 232);
   dgvProducts.TabIndex = 10;
   // 
   // lblPurchaseItems
   // 
   lblPurchaseItems.AutoSize = true;
   lblPurchaseItems.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Bold);
   lblPurchaseItems.Location = new System.Drawing.Point(20, 399);
   lblPurchaseItems.Name = "lblPurchaseItems";
   lblPurchaseItems.Size = new System.Drawing.Size(84, 15);
   lblPurchaseItems.TabIndex = 11;
   lblPurchaseItems.Text = "Added to Cart";
   // 
   // dgvPurchaseItems
   // 
   dgvPurchaseItems.AllowUserToAddRows = false;
   dgvPurchaseItems.AllowUserToDeleteRows = false;
   dgvPurchaseItems.AllowUserToOrderColumns = true;
   dgvPurchaseItems.AllowUserToResizeRows = false;
   dgvPurchaseItems.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
   dgvPurchaseItems.BackgroundColor = System.Drawing.Color.White;
   dgvPurchaseItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
   dgvPurchaseItems.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { colProduct, colQty, colBuyingPrice, colSellingPrice, colSubtotal, colRemove });
   dgvPurchaseItems.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
   dgvPurchaseItems.Location = new System.Drawing.Point(20, 417);
   dgvPurchaseItems.MultiSelect = false;
   dgvPurchaseItems.Name = "dgvPurchaseItems";
   dgvPurchaseItems.ReadOnly = true;
   dgvPurchaseItems.RowHeadersVisible = false;
   dgvPurchaseItems.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
   dgvPurchaseItems.Size = new System.Drawing.Size(840, 236);
   dgvPurchaseItems.TabIndex = 12;
   // 
   // colProduct
   // 
   colProduct.HeaderText = "Product";
   colProduct.Name = "colProduct";
   colProduct.ReadOnly = true;
   // 
   // colQty
   // 
   colQty.HeaderText = "Qty";
   colQty.Name = "colQty";
   colQty.ReadOnly = true;
   // 
   // colBuyingPrice
   // 
   colBuyingPrice.HeaderText = "Buying Price";
   colBuyingPrice.Name = "colBuyingPrice";
   colBuyingPrice.ReadOnly = true;
   // 
   // colSellingPrice
   // 
   colSellingPrice.HeaderText = "Selling Price";
   colSellingPrice.Name = "colSellingPrice";
   colSellingPrice.ReadOnly = true;
   // 
   // colSubtotal
   // 
   colSubtotal.HeaderText = "Subtotal";
   colSubtotal.Name = "colSubtotal";
   colSubtotal.ReadOnly = true;
   // 
   // colRemove
   // 
   colRemove.HeaderText = "Remove";
   colRemove.Name = "colRemove";
   colRemove.ReadOnly = true;
   colRemove.Text = "Remove";
   colRemove.UseColumnTextForButtonValue = true;
   // 
   // lblGrandTotal
   // 
   lblGrandTotal.AutoSize = true;
   lblGrandTotal.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Bold);
   lblGrandTotal.Location = new System.Drawing.Point(20, 672);
   lblGrandTotal.Name = "lblGrandTotal";
   lblGrandTotal.Size = new System.Drawing.Size(123, 19);
   lblGrandTotal.TabIndex = 13;
   lblGrandTotal.Text = "Grand Total: 0.00";
   // 
   // btnSavePurchase
   // 
   btnSavePurchase.BackColor = System.Drawing.Color.Teal;
   btnSavePurchase.Location = new System.Drawing.Point(565, 660);
   btnSavePurchase.Name = "btnSavePurchase";
   btnSavePurchase.Size = new System.Drawing.Size(149, 42);
   btnSavePurchase.TabIndex = 14;
   btnSavePurchase.Text = "Save Purchase";
   btnSavePurchase.UseVisualStyleBackColor = false;
   btnSavePurchase.Click += btnSavePurchase_Click;
   // 
   // btnClose
   // 
   btnClose.BackColor = System.Drawing.Color.IndianRed;
   btnClose.Location = new System.Drawing.Point(745, 667);
   btnClose.Name = "btnClose";
   btnClose.Size = new System.Drawing.Size(115, 34);
   btnClose.TabIndex = 15;
   btnClose.Text = "Close";
   btnClose.UseVisualStyleBackColor = false;
   btnClose.Click += btnClose_Click;
   // 
   // SupplierPurchaseForm
   // 
   AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
   AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
   BackColor = System.Drawing.Color.Plum;
   ClientSize = new System.Drawing.Size(884, 711);
   Controls.Add(lblPurchaseNumber);
   Controls.Add(txtPurchaseNumber);
   Controls.Add(lblSupplier);
   Controls.Add(cmbSupplier);
   Controls.Add(btnAddSupplier);
   Controls.Add(lblInvoiceNumber);
   Controls.Add(txtInvoiceNumber);
   Controls.Add(lblPurchaseDate);
   Controls.Add(dtPurchaseDate);
   Controls.Add(lblSearchProduct);
   Controls.Add(txtSearchProduct);
   Controls.Add(lblMatchingProducts);
   Controls.Add(dgvProducts);
   Controls.Add(lblPurchaseItems);
   Controls.Add(dgvPurchaseItems);
   Controls.Add(lblGrandTotal);
   Controls.Add(btnSavePurchase);
   Controls.Add(btnClose);
   FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
   MaximizeBox = false;
   MinimizeBox = false;
   Name = "SupplierPurchaseForm";
   ShowIcon = false;
   ShowInTaskbar = false;
   StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
   Text = "Make New Purchase From Suppliers";
   ((System.ComponentModel.ISupportInitialize)dgvProducts).EndInit();
   ((System.ComponentModel.ISupportInitialize)dgvPurchaseItems).EndInit();
   ResumeLayout(false);
   PerformLayout();
  }

  private System.Windows.Forms.Label lblPurchaseNumber;
  private System.Windows.Forms.TextBox txtPurchaseNumber;
  private System.Windows.Forms.Label lblSupplier;
  private System.Windows.Forms.ComboBox cmbSupplier;
  private System.Windows.Forms.Button btnAddSupplier;
  private System.Windows.Forms.Label lblInvoiceNumber;
  private System.Windows.Forms.TextBox txtInvoiceNumber;
  private System.Windows.Forms.Label lblPurchaseDate;
  private System.Windows.Forms.DateTimePicker dtPurchaseDate;
  private System.Windows.Forms.Label lblSearchProduct;
  private System.Windows.Forms.TextBox txtSearchProduct;
  private System.Windows.Forms.Label lblMatchingProducts;
  private System.Windows.Forms.DataGridView dgvProducts;
  private System.Windows.Forms.Label lblPurchaseItems;
  private System.Windows.Forms.DataGridView dgvPurchaseItems;
  private System.Windows.Forms.Label lblGrandTotal;
  private System.Windows.Forms.Button btnSavePurchase;
  private System.Windows.Forms.Button btnClose;
  private System.Windows.Forms.DataGridViewTextBoxColumn colProduct;
  private System.Windows.Forms.DataGridViewTextBoxColumn colQty;
  private System.Windows.Forms.DataGridViewTextBoxColumn colBuyingPrice;
  private System.Windows.Forms.DataGridViewTextBoxColumn colSellingPrice;
  private System.Windows.Forms.DataGridViewTextBoxColumn colSubtotal;
  private System.Windows.Forms.DataGridViewButtonColumn colRemove;
 }
}
