/*
 * Asks how many units of a product to add to the cart. It shows the product, its price per unit
 * and the stock, starts at 1, and accepts a whole number from 1 to the stock as SelectedQuantity.
 */
namespace DalriZo.Forms
{
    public class QuantityPromptForm : Form
    {
        /// <summary>
        /// Both fields are set before InitializeComponent, because the TextChanged handler reads
        /// _price.
        /// </summary>
        private readonly decimal _price;
        private readonly int _stock;

        private Label lblProduct;
        private TextBox txtQuantity;
        private Label lblLineTotal;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>The quantity accepted by OK.</summary>
        public int SelectedQuantity { get; private set; } = 1;

        public QuantityPromptForm(string productName, decimal price, int stock, string unitOfMeasure)
        {
            _price = price;
            _stock = stock;
            InitializeComponent();

            string unit = string.IsNullOrWhiteSpace(unitOfMeasure) ? "Piece" : unitOfMeasure;
            lblProduct.Text = $"{productName}\nKES {price:N2} per {unit}   |   In stock: {stock}";
            // Setting Text raises TextChanged, which is already wired, so the line total shows as
            // soon as the form opens.
            txtQuantity.Text = "1";
            txtQuantity.SelectAll();
        }

        private void txtQuantity_TextChanged(object? sender, EventArgs e)
        {
            // For example, 3 units at 250 give "Line total: KES 750.00"; text that is not a
            // positive whole number, such as "1.5" or "0", shows "-".
            lblLineTotal.Text = int.TryParse(txtQuantity.Text.Trim(), out int quantity) && quantity > 0
                ? $"Line total: KES {_price * quantity:N2}"
                : "Line total: -";
        }

        private void btnOk_Click(object? sender, EventArgs e)
        {
            // A value that does not parse as an int is refused here, before the stock check.
            if (!int.TryParse(txtQuantity.Text.Trim(), out int quantity) || quantity < 1)
            {
                CustomMessageBox.ShowBox("Invalid Quantity", "Please enter a whole number of at least 1.", CustomMessageType.Warning);
                txtQuantity.Focus();
                return;
            }

            // With a stock of zero, every quantity is refused.
            if (quantity > _stock)
            {
                CustomMessageBox.ShowBox("Insufficient Stock", $"Only {_stock} unit(s) are in stock.", CustomMessageType.Warning);
                txtQuantity.Focus();
                txtQuantity.SelectAll();
                return;
            }

            // SelectedQuantity changes only on a valid OK, so after Cancel it keeps its starting
            // value of 1.
            SelectedQuantity = quantity;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, "Quantity", 440, 250);

            lblProduct = new Label { Location = new Point(DialogLayout.Left, 66), Size = new Size(392, 40) };
            Controls.Add(lblProduct);
            txtQuantity = new TextBox { Font = new Font("Segoe UI", 12F) };
            txtQuantity.TextChanged += txtQuantity_TextChanged;
            int top = DialogLayout.Field(this, 116, "Quantity", txtQuantity, 120);
            lblLineTotal = new Label { Location = new Point(DialogLayout.InputLeft, top - 6), Size = new Size(240, 20) };
            Controls.Add(lblLineTotal);

            btnOk = DialogLayout.Button(this, "Add", 306, 196, true, btnOk_Click);
            btnCancel = DialogLayout.Button(this, "Cancel", 186, 196, false, (_, _) => Close());
            btnCancel.DialogResult = DialogResult.Cancel;
            DialogLayout.Header(this, "How many?", 46);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ResumeLayout(false);
        }
    }
}
