/*
 * Asks how the cart is to be settled: full payment, partial payment or a credit sale. A choice
 * sets SelectedOption and closes with OK; Cancel closes with Cancel and SelectedOption Cancel.
 */
using DalriZo.Models;

namespace DalriZo.Forms
{
    public class CheckoutOptionsForm : Form
    {
        private Button btnFullPayment;
        private Button btnPartialPayment;
        private Button btnCreditSale;
        private Button btnCancel;

        /// <summary>The option chosen; None until one is.</summary>
        public CheckoutOption SelectedOption { get; private set; }

        public CheckoutOptionsForm()
        {
            InitializeComponent();
        }

        private void Choose(CheckoutOption option)
        {
            SelectedOption = option;
            DialogResult = option == CheckoutOption.Cancel ? DialogResult.Cancel : DialogResult.OK;
            Close();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            DialogLayout.Frame(this, "Checkout", 420, 330);

            btnFullPayment = DialogLayout.Button(this, "Full Payment\nThe customer pays the whole total now", DialogLayout.Left, 70, true, (_, _) => Choose(CheckoutOption.FullPayment), 372);
            btnPartialPayment = DialogLayout.Button(this, "Partial Payment\nThe customer pays part now, the rest later", DialogLayout.Left, 130, true, (_, _) => Choose(CheckoutOption.PartialPayment), 372);
            btnCreditSale = DialogLayout.Button(this, "Credit Sale\nNothing paid now; an unpaid invoice is raised", DialogLayout.Left, 190, true, (_, _) => Choose(CheckoutOption.CreditSale), 372);
            btnCancel = DialogLayout.Button(this, "Cancel", 286, 276, false, (_, _) => Choose(CheckoutOption.Cancel));
            foreach (var button in new[] { btnFullPayment, btnPartialPayment, btnCreditSale })
            {
                button.Height = 50;
            }
            btnCreditSale.BackColor = Color.FromArgb(239, 108, 0);
            DialogLayout.Header(this, "How will the customer pay?", 46);
            CancelButton = btnCancel;
            ResumeLayout(false);
        }
    }
}
