/*
 * Modal dialog for one line of a supplier purchase: the quantity bought, the buying price and the
 * new selling price. Given a product it builds a new PurchaseItem pre-filled with the product's
 * prices; given an existing PurchaseItem it edits that object in place, which is how
 * SupplierPurchaseForm sees the change. The values are checked as SupplierPurchaseService's
 * ValidatePurchase checks them (quantity above zero, prices not negative) and are written to the
 * item only when all pass, so Cancel leaves the item untouched.
 */
using System.Globalization;
using DalriZo.Models;

namespace DalriZo.Forms
{
    public class PurchaseItemDialog : Form
    {
        /// <summary>The line this dialog fills: new for a product, the caller's own when editing.</summary>
        public PurchaseItem PurchaseItem { get; }

        private Label lblProduct = null!;
        private TextBox txtQuantity = null!;
        private TextBox txtBuyingPrice = null!;
        private TextBox txtSellingPrice = null!;
        private Button btnOk = null!;
        private Button btnCancel = null!;

        /// <summary>Starts a new line of one unit of the product at its current prices.</summary>
        public PurchaseItemDialog(ProductGridItem product)
            : this(new PurchaseItem
            {
                ProductId = product.Id,
                ProductName = product.Name,
                Quantity = 1,
                BuyingPrice = product.BuyingPrice,
                SellingPrice = product.Price
            })
        {
            lblProduct.Text = $"{product.Name} (in stock: {product.Stock})";
        }

        /// <summary>Edits an existing line in place.</summary>
        public PurchaseItemDialog(PurchaseItem item)
        {
            InitializeComponent();
            PurchaseItem = item;

            lblProduct.Text = item.ProductName;
            txtQuantity.Text = item.Quantity.ToString(CultureInfo.CurrentCulture);
            txtBuyingPrice.Text = item.BuyingPrice.ToString("0.00", CultureInfo.CurrentCulture);
            txtSellingPrice.Text = item.SellingPrice.ToString("0.00", CultureInfo.CurrentCulture);
        }

        private void btnOk_Click(object? sender, EventArgs e)
        {
            if (!int.TryParse(txtQuantity.Text.Trim(), out int quantity) || quantity <= 0)
            {
                Refuse("Invalid Quantity", "Please enter a quantity greater than zero.", txtQuantity);
                return;
            }

            if (!decimal.TryParse(txtBuyingPrice.Text.Trim(), out decimal buyingPrice) || buyingPrice < 0)
            {
                Refuse("Invalid Buying Price", "Please enter a buying price of zero or more.", txtBuyingPrice);
                return;
            }

            if (!decimal.TryParse(txtSellingPrice.Text.Trim(), out decimal sellingPrice) || sellingPrice < 0)
            {
                Refuse("Invalid Selling Price", "Please enter a selling price of zero or more.", txtSellingPrice);
                return;
            }

            PurchaseItem.Quantity = quantity;
            PurchaseItem.BuyingPrice = buyingPrice;
            PurchaseItem.SellingPrice = sellingPrice;

            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>Shows why the value was refused and puts the cursor back in its box.</summary>
        private static void Refuse(string title, string message, TextBox box)
        {
            CustomMessageBox.ShowBox(title, message, CustomMessageType.Warning);
            box.Focus();
            box.SelectAll();
        }

        /// <summary>
        /// Builds the product caption, three captioned boxes in one column, and OK and Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            lblProduct = new Label
            {
                Font = new Font("Segoe UI", 11F, FontStyle.Bold),
                Location = new Point(20, 12),
                Size = new Size(300, 40)
            };
            Controls.Add(lblProduct);

            int y = 56;
            TextBox AddField(string caption)
            {
                Controls.Add(new Label { Text = caption, AutoSize = true, Location = new Point(20, y) });
                var box = new TextBox { Location = new Point(20, y + 18), Size = new Size(300, 23), TextAlign = HorizontalAlignment.Right };
                Controls.Add(box);
                y += 50;
                return box;
            }

            txtQuantity = AddField("Quantity");
            txtBuyingPrice = AddField("Buying Price");
            txtSellingPrice = AddField("Selling Price");

            btnOk = new Button { Text = "OK", Location = new Point(130, y + 6), Size = new Size(90, 34), BackColor = Color.ForestGreen, ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            btnOk.Click += btnOk_Click;
            btnCancel = new Button { Text = "Cancel", Location = new Point(230, y + 6), Size = new Size(90, 34), DialogResult = DialogResult.Cancel };
            Controls.Add(btnOk);
            Controls.Add(btnCancel);

            AcceptButton = btnOk;
            CancelButton = btnCancel;
            BackColor = Color.White;
            ClientSize = new Size(340, y + 56);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Purchase Item";

            ResumeLayout(false);
            PerformLayout();
        }
    }
}
