/*
 * Shows a fixed, centred dialog that tells the user how many days remain on the licence, with one
 * button that opens SubscriptionForm and one that simply closes.
 */
using System;
using System.Windows.Forms;

namespace DalriZo.Forms
{
    public partial class RenewalWarningForm : Form
    {
        public RenewalWarningForm(int daysLeft)
        {
            InitializeComponent();

            this.Text = "License Expiry Warning";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            // With ControlBox off there is no title-bar close button, so Renew and Continue are
            // the only ways out.
            this.ControlBox = false;
            this.MaximizeBox = false;
            this.MinimizeBox = false;

            lblMessage.Text =
                $"Your license will expire in {daysLeft} day(s).\n\n" +
                "Please renew to avoid interruption.";
        }

        private void btnRenew_Click(object sender, EventArgs e)
        {
            using (var renewForm = new SubscriptionForm())
            {
                // The warning closes only when the subscription dialog returns OK; a cancelled
                // renewal leaves it open.
                if (renewForm.ShowDialog() == DialogResult.OK)
                {
                    Close();
                }
            }
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
