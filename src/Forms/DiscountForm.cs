/*
 * Sets the discount on the cart: a fixed amount or a percentage of the subtotal, shown as a
 * preview of the new total. It starts from the current discount and never changes it; Apply hands
 * back a new CartDiscount in SelectedDiscount, or null for a value of 0 (no discount). A negative
 * value and a discount that would take the whole subtotal are refused.
 */
using DalriZo.Models;

namespace DalriZo.Forms
{
    public class DiscountForm : Form
    {
        private readonly decimal _subtotal;

        private RadioButton rbFixed;
        private RadioButton rbPercentage;
        private TextBox txtValue;
        private Label lblPreview;
        private Button btnApply;
        private Button btnCancel;

        /// <summary>The discount chosen by Apply; null means no discount.</summary>
        public CartDiscount? SelectedDiscount { get; private set; }

        public DiscountForm(decimal subtotal, CartDiscount current)
        {
            _subtotal = subtotal;
            InitializeComponent();

            rbPercentage.Checked = current.Type == DiscountType.Percentage;
            rbFixed.Checked = !rbPercentage.Checked;
            txtValue.Text = current.Value > 0 ? current.Value.ToString("0.##") : string.Empty;
            UpdatePreview();
        }

        /// <summary>
        /// The discount for the typed value, or null with the reason when the value is refused.
        /// </summary>
        private CartDiscount? ReadDiscount(out string? error)
        {
            error = null;

            if (!decimal.TryParse(txtValue.Text.Trim(), out decimal value))
            {
                error = "Please enter the discount as a number (0 for no discount).";
                return null;
            }

            var discount = new CartDiscount
            {
                Type = rbPercentage.Checked ? DiscountType.Percentage : DiscountType.FixedAmount,
                Value = value
            };
            discount.Calculate(_subtotal);

            if (value < 0)
                error = "A discount cannot be negative.";
            else if (discount.CalculatedAmount >= _subtotal)
                error = $"The discount must be less than the subtotal of KES {_subtotal:N2}.";

            return error == null ? discount : null;
        }

        private void UpdatePreview()
        {
            var discount = ReadDiscount(out string? error);

            lblPreview.Text = discount == null
                ? $"Subtotal: KES {_subtotal:N2}"
                : $"Subtotal: KES {_subtotal:N2}\nDiscount: -KES {discount.CalculatedAmount:N2}\nNew total: KES {_subtotal - discount.CalculatedAmount:N2}";
        }

        private void btnApply_Click(object? sender, EventArgs e)
        {
            var discount = ReadDiscount(out string? error);

            if (discount == null)
            {
                CustomMessageBox.ShowBox("Invalid Discount", error!, CustomMessageType.Warning);
                txtValue.Focus();
                return;
            }

            SelectedDiscount = discount.Value == 0 ? null : discount;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, "Apply Discount", 440, 300);

            rbFixed = new RadioButton { Text = "Fixed amount (KES)", Location = new Point(DialogLayout.Left, 66), AutoSize = true };
            rbPercentage = new RadioButton { Text = "Percentage (%)", Location = new Point(220, 66), AutoSize = true };
            rbFixed.CheckedChanged += (_, _) => UpdatePreview();
            Controls.Add(rbFixed);
            Controls.Add(rbPercentage);
            txtValue = new TextBox { Font = new Font("Segoe UI", 12F) };
            txtValue.TextChanged += (_, _) => UpdatePreview();
            int top = DialogLayout.Field(this, 100, "Discount", txtValue, 140);
            lblPreview = new Label { Location = new Point(DialogLayout.Left, top), Size = new Size(392, 60) };
            Controls.Add(lblPreview);

            btnApply = DialogLayout.Button(this, "Apply", 306, 246, true, btnApply_Click);
            btnCancel = DialogLayout.Button(this, "Cancel", 186, 246, false, (_, _) => Close());
            btnCancel.DialogResult = DialogResult.Cancel;
            DialogLayout.Header(this, "Discount on the cart", 46);
            AcceptButton = btnApply;
            CancelButton = btnCancel;
            ResumeLayout(false);
        }
    }
}
