/*
 * Runs the checkout dialog against a fixed sale total. Each edit to the cash or mobile-money box
 * recalculates the balance. An STK push requests the remaining balance from the customer's phone.
 * A Windows Forms timer then polls the request's status every three seconds until it succeeds,
 * fails or reaches the 60-second limit, and success fills in the mobile-money amount. Confirm
 * closes the dialog only when the two amounts add up exactly to the total, after which the caller
 * reads Result, CashAmount and MpesaAmount.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using DalriZo.Services;

namespace DalriZo.Forms
{
    public partial class PaymentForm : Form
    {
        private readonly decimal _total;
        private readonly bool _isFromUnpaid;
        /// <summary>
        /// Holds a value only while a push is pending; every ending (success, failure, timeout)
        /// sets it back to null so that later ticks return at once.
        /// </summary>
        private string _checkoutRequestId;
        private System.Windows.Forms.Timer _stkTimer;
        /// <summary>
        /// Counts ticks in 3-second steps rather than measuring time, so it must stay in step with
        /// the timer's Interval.
        /// </summary>
        private int _stkElapsedSeconds;
        /// <summary>
        /// What the mobile-money box holds once the pending push is paid: its value when the push
        /// was sent plus the amount pushed.
        /// </summary>
        private decimal _stkMpesaAmount;

        public enum CheckoutResult
        {
            Cancelled,
            Paid,
            Unpaid
        }

        /// <summary>
        /// Defaults to Cancelled, the enum's zero value, so closing the dialog any other way than
        /// Confirm or Pay Later reports Cancelled.
        /// </summary>
        public CheckoutResult Result { get; private set; }
        public decimal CashAmount { get; private set; }
        public decimal MpesaAmount { get; private set; }

        public PaymentForm(decimal total, bool isFromUnpaid = false)
        {
            InitializeComponent();
            _total = total;
            _isFromUnpaid = isFromUnpaid;

            lblTotal.Text = $"TOTAL: KES {_total:N2}";
            // Setting these fires txtAmount_TextChanged, because InitializeComponent has already
            // wired that handler.
            txtCash.Text = "0";
            txtMpesa.Text = "0";
            
            // If this is for payment of an unpaid bill, don't show the "Pay Later" option.
            if (_isFromUnpaid)
            {
                btnPayLater.Enabled = false;
                btnPayLater.Visible = false;
            }
            
            UpdateBalance();

            // Initialize STK timer
            _stkTimer = new System.Windows.Forms.Timer();
            // Must match the += 3 in StkTimer_Tick, or the 60-second timeout will not be 60
            // seconds.
            _stkTimer.Interval = 3000; // poll every 3 seconds
            _stkTimer.Tick += StkTimer_Tick;
            // A closed dialog stops polling.
            FormClosed += (s, e) => _stkTimer.Dispose();
        }

        private async void btnStkPush_Click(object sender, EventArgs e)
        {
            try
            {
                decimal.TryParse(txtCash.Text, out decimal cash);
                decimal.TryParse(txtMpesa.Text, out decimal mpesa);
                
                // TryParse leaves 0 on bad input, so unreadable text counts as nothing paid; for
                // example, total 1000, cash 400 and mobile money "abc" give a push for 600.
                decimal balance = _total - (cash + mpesa);
                if (balance <= 0)
                {
                    MessageBox.Show("No balance remaining.");
                    return;
                }
                
                string phone = txtPhone.Text.Trim().TrimStart('+');
                if (string.IsNullOrWhiteSpace(phone))
                {
                    MessageBox.Show("Enter phone number.");
                    return;
                }
                
                // format phone to 2547XXXXXXXX
                if (phone.StartsWith("0"))
                {
                    // A local number, "0" followed by nine digits, becomes "254" followed by the
                    // same nine digits.
                    phone = "254" + phone.Substring(1);
                }
                else if (!phone.StartsWith("254"))
                {
                    // A number with no leading 0 or 254 gets 254 in front; a number that already
                    // starts with 254 (or +254) is kept, and no other format is checked.
                    phone = "254" + phone;
                }
                
                // Check STK settings
                if (!StkSettingsService.IsConfigured())
                {
                    MessageBox.Show("Setup STK integration first.");
                    return;
                }
                
                var settings = StkSettingsService.GetSettings();
                if (settings == null)
                {
                    MessageBox.Show("STK settings missing.");
                    return;
                }
                
                // Disabling the button stops a second push from being sent during the await; the
                // finally block restores it whatever the outcome.
                btnStkPush.Enabled = false;
                btnStkPush.Text = "Sending STK...";
                
                // Send real STK
                string checkoutId;
                // The amount requested is the balance at the moment of the click, so later edits
                // to the boxes do not change it.
                checkoutId = await StkService.SendStkPush(phone, balance, settings);
                
                if (!string.IsNullOrEmpty(checkoutId))
                {
                    _checkoutRequestId = checkoutId;
                    _stkMpesaAmount = mpesa + balance;
                    _stkElapsedSeconds = 0;
                    // Stopping before starting resets the interval, so a new push gets a full
                    // first 3 seconds and the counter restarts from zero.
                    _stkTimer.Stop();
                    _stkTimer.Start();
                    lblStatus.Text = "STK sent. Waiting for customer to enter PIN...";
                }
                else
                {
                    lblStatus.Text = "STK request failed. Try again.";
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("STK Error:\n" + ex.Message);
            }
            finally
            {
                btnStkPush.Enabled = true;
                btnStkPush.Text = "📲 SEND STK PUSH";
            }
        }

        private void txtAmount_TextChanged(object sender, EventArgs e)
        {
            lblStatus.Text = ""; // Clear status on typing
            UpdateBalance();
        }

        private void UpdateBalance()
        {
            decimal.TryParse(txtCash.Text, out decimal cash);
            decimal.TryParse(txtMpesa.Text, out decimal mpesa);

            // Goes negative when more than the total is entered; the status message appears only
            // when the balance is exactly zero.
            decimal balance = _total - (cash + mpesa);
            lblBalance.Text = $"BALANCE: KES {balance:N2}";

            if (balance == 0)
            {
                lblStatus.Text = "Payment received. Click Confirm to complete.";
            }
        }

        private async void StkTimer_Tick(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_checkoutRequestId)) return;

            _stkElapsedSeconds += 3;
            // The 20th tick reaches 60 and ends the wait without polling, so a request is checked
            // at most 19 times.
            if (_stkElapsedSeconds >= 60)
            {
                _stkTimer.Stop();
                _checkoutRequestId = null;
                lblStatus.Text = "Transaction timed out. Please try again.";
                return;
            }

            // Any error while polling is swallowed, so the timer keeps running and the timeout
            // still ends the wait.
            try
            {
                // Get STK settings
                var settings = StkSettingsService.GetSettings();
                // Missing settings skip this poll, but the tick has already counted toward the
                // timeout.
                if (settings == null) return;

                // Check real STK status
                var status = await StkService.CheckStkStatus(_checkoutRequestId, settings);

                if (status == "SUCCESS")
                {
                    _stkTimer.Stop();
                    _checkoutRequestId = null;

                    // Auto-fill correct amount to M-Pesa
                    // Sets the mobile-money amount to what it held plus the amount pushed, whatever
                    // the cash box holds now; for example, total 1000 and cash 400 push 600, and
                    // 600 is filled in even if the cash was edited meanwhile.
                    txtMpesa.Text = _stkMpesaAmount.ToString();
                    UpdateBalance();
                    
                    lblStatus.Text = "Payment received via M-Pesa.";
                    
                    // We can automatically trigger the confirm button
                    if (decimal.TryParse(txtMpesa.Text, out decimal actualMpesa)
                        && decimal.TryParse(txtCash.Text, out decimal currentCash)
                        && actualMpesa == _total && currentCash == 0)
                    {
                        // Completes on its own only when the whole total was paid by mobile money
                        // with zero cash; a split payment waits for the cashier to click Confirm.
                        btnConfirm.PerformClick();
                    }
                }
                else if (status == "FAILED")
                {
                    _stkTimer.Stop();
                    _checkoutRequestId = null;
                    lblStatus.Text = "Payment failed or cancelled.";
                }
                else
                {
                    lblStatus.Text = "Waiting for customer to complete payment...";
                }
            }
            catch
            {
                // ignore timer errors
            }
        }

        private void btnConfirm_Click(object sender, EventArgs e)
        {
            if (!decimal.TryParse(txtCash.Text, out decimal cash)) cash = 0;
            if (!decimal.TryParse(txtMpesa.Text, out decimal mpesa)) mpesa = 0;

            // Uses exact decimal equality, so overpaying is rejected too; for example, total 1000
            // with 1200 cash fails this check.
            if (cash + mpesa != _total)
            {
                MessageBox.Show("Payment total must match sale total.", "Payment Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            CashAmount = cash;
            MpesaAmount = mpesa;
            Result = CheckoutResult.Paid;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnPayLater_Click(object sender, EventArgs e)
        {
            // CashAmount and MpesaAmount stay 0, so the caller must rely on Result to tell this
            // case apart.
            Result = CheckoutResult.Unpaid;
            DialogResult = DialogResult.OK;
            Close();
        }

        // Designer code
        private System.Windows.Forms.Label lblTotal;
        private System.Windows.Forms.Label lblCash;
        private System.Windows.Forms.Label lblMpesa;
        private System.Windows.Forms.TextBox txtCash;
        private System.Windows.Forms.TextBox txtMpesa;
        private System.Windows.Forms.Label lblBalance;
        private System.Windows.Forms.Button btnConfirm;
        private System.Windows.Forms.Label lblStatus;
        private System.Windows.Forms.Button btnPayLater;

        private System.Windows.Forms.Label lblPhone;
        private System.Windows.Forms.TextBox txtPhone;
        private System.Windows.Forms.Button btnStkPush;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
    }
}
