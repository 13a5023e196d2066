/*
 * Confirms a finished sale and lets the cashier print a receipt or send an SMS summary for it. One
 * constructor stores a paid or partly paid sale by its sale id, and the other stores an unpaid
 * sale by its own id. Both buttons choose among the same three cases in the same order: the unpaid
 * flag first, then an outstanding balance above zero, then full payment. Close returns
 * DialogResult.OK to the caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Net.Http;
using System.Collections.Generic;
using System.Text.Json;
using System.Windows.Forms;
using DalriZo.Services;
using DalriZo.Models;
using DalriZo.Forms;

namespace DalriZo.Forms
{
    public class CheckoutCompleteForm : Form
    {
        /// <summary>
        /// Each is set once by a constructor and only read afterwards. The sale constructor leaves
        /// _unpaidSaleId null and _isUnpaidSale false, while the unpaid constructor sets _saleId to
        /// 0.
        /// </summary>
        private readonly int _saleId;
        private readonly int? _unpaidSaleId;
        private readonly bool _isUnpaidSale;
        private readonly bool _isPartialSale;
        private readonly CheckoutResultData _checkoutData;
        private readonly string _cashier;
        private readonly Models.Customer? _customer;

        private IContainer components;
        private Panel pnlMain;
        private Panel pnlHeader;
        private Label lblTitle;
        private Panel pnlSuccess;
        private PictureBox picSuccess;
        private Label lblSuccess;
        private Label lblMessage1;
        private Label lblMessage2;
        private Panel pnlActions;
        private Button btnPrintReceipt;
        private Button btnSendSms;
        private Panel pnlBottom;
        private Button btnClose;

        public CheckoutCompleteForm(
            int saleId,
            CheckoutResultData checkoutData,
            string cashier,
            Models.Customer? customer)
        {
            InitializeComponent();
            // The icon is assigned after InitializeComponent because picSuccess is created there.
            picSuccess.Image = SystemIcons.Information.ToBitmap();

            _saleId = saleId;
            _unpaidSaleId = null;
            _isUnpaidSale = false;
            _checkoutData = checkoutData;
            _cashier = cashier;
            _customer = customer;

            btnPrintReceipt.Focus();
        }

        /// <summary>
        /// The id goes to _unpaidSaleId, and the unpaid receipt and message are chosen only when
        /// isUnpaidSale is true.
        /// </summary>
        public CheckoutCompleteForm(
            int unpaidSaleId,
            CheckoutResultData checkoutData,
            string cashier,
            Models.Customer? customer,
            bool isUnpaidSale)
        {
            InitializeComponent();
            picSuccess.Image = SystemIcons.Information.ToBitmap();

            _saleId = 0;
            _unpaidSaleId = unpaidSaleId;
            _isUnpaidSale = isUnpaidSale;
            _checkoutData = checkoutData;
            _cashier = cashier;
            _customer = customer;

            btnPrintReceipt.Focus();
        }

        /// <summary>
        /// Calls one of three ReceiptPrinter methods and then shows a single success box for all of
        /// them. Any exception, including the missing-id one thrown below, appears with its message
        /// in an error box. Example: OutstandingBalance 400, CashAmount 300 and MpesaAmount 200
        /// give a partial receipt whose payment argument is 500, passed next to AmountPaid and the
        /// balance.
        /// </summary>
        private void btnPrintReceipt_Click(object sender, EventArgs e)
        {
            try
            {
                if (_isUnpaidSale)
                {
                    if (!_unpaidSaleId.HasValue)
                        throw new InvalidOperationException("The unpaid sale ID is unavailable.");

                    ReceiptPrinter.PrintUnpaidReceipt(_unpaidSaleId.Value, _cashier, _customer);
                }
                else if (_checkoutData.OutstandingBalance > 0)
                {
                    ReceiptPrinter.PrintPartialReceipt(
                        _saleId,
                        _checkoutData.Cart,
                        _checkoutData.SubTotal,
                        _checkoutData.Discount,
                        _checkoutData.GrandTotal,
                        _checkoutData.CashAmount + _checkoutData.MpesaAmount,
                        _checkoutData.AmountPaid,
                        _checkoutData.OutstandingBalance,
                        _cashier,
                        _customer);
                }
                else
                {
                    ReceiptPrinter.PrintReceipt(_saleId, _checkoutData, _cashier, _customer);
                }

                CustomMessageBox.ShowBox(
                    "Receipt Sent",
                    "The receipt has been sent to the printer successfully.",
                    CustomMessageType.Success);
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox(
                    "Printing Failed",
                    "The receipt could not be printed.\n\n" + ex.Message,
                    CustomMessageType.Error);
            }
        }

        /// <summary>
        /// Being async void lets the await keep the UI responsive. Exceptions raised after the
        /// await are still caught by the surrounding try, and the message boxes after it run back
        /// on the UI thread through the Windows Forms synchronization context.
        /// </summary>
        private async void btnSendSms_Click(object sender, EventArgs e)
        {
            try
            {
                // 1. Verify settings
                if (!SmsSettingsService.IsConfigured())
                {
                    CustomMessageBox.ShowBox("SMS Not Configured", "Please configure the SMS settings in System Settings before sending receipt messages.", CustomMessageType.Warning);
                    return;
                }

                // This runs before the settings are read, so no settings lookup happens for a sale
                // without a usable phone.
                if (_customer == null || string.IsNullOrWhiteSpace(_customer.Phone))
                {
                    CustomMessageBox.ShowBox("Customer Phone Unavailable", "This sale does not have a customer assigned. A customer with a valid phone number is required before sending an SMS receipt.", CustomMessageType.Warning);
                    return;
                }

                var settings = SmsSettingsService.GetSettings();
                if (settings == null)
                {
                    CustomMessageBox.ShowBox("SMS Settings not Configured", "The SMS configuration could not be found. Please configure the SMS settings in System Settings.", CustomMessageType.Error);
                    return;
                }

                // Example: 0712345678 becomes 254712345678, 712345678 becomes 254712345678, and
                // 254712345678 (or +254712345678) is left as it is.
                string mobile = _customer.Phone.Trim().TrimStart('+');
                // Normalize phone number: ensures the Kenyan country code prefix 254
                if (mobile.StartsWith("0"))
                {
                    mobile = "254" + mobile.Substring(1);
                }
                else if (!mobile.StartsWith("254"))
                {
                    mobile = "254" + mobile;
                }

                // Falls back to the fixed shop name below when the setting returns null.
                string shopName = SettingsService.Get("ShopName") ?? "Our Shop";
                string message;

                if (_isUnpaidSale)
                {
                    if (!_unpaidSaleId.HasValue)
                        throw new InvalidOperationException("The unpaid sale ID is unavailable.");

                    // An unpaid sale shows the grand total as both the credit total and the
                    // balance due, with the paid amount fixed at zero.
                    message = $"Thank you for choosing {shopName}\r\n" +
                              $"Invoice No: {_unpaidSaleId.Value}\r\n" +
                              $"Credit Total: KES {_checkoutData.GrandTotal:N2}\r\n" +
                              $"Amount Paid: KES 0.00\r\n" +
                              $"Balance Due: KES {_checkoutData.GrandTotal:N2}\r\n" +
                              $"Status: UNPAID\r\n" +
                              $"Thank you!";
                }
                else if (_checkoutData.OutstandingBalance > 0)
                {
                    // This payment is the cash plus the Mpesa amount entered at this checkout,
                    // while AmountPaid is printed separately as the total paid so far. N2 formats
                    // each amount with two decimals in the current culture's format.
                    decimal thisPayment = _checkoutData.CashAmount + _checkoutData.MpesaAmount;

                    message = $"Thank you for choosing {shopName}\r\n" +
                              $"Receipt No: {_saleId}\r\n" +
                              $"Order Total: KES {_checkoutData.GrandTotal:N2}\r\n" +
                              $"This Payment: KES {thisPayment:N2}\r\n" +
                              $"Total Paid: KES {_checkoutData.AmountPaid:N2}\r\n" +
                              $"Balance: KES {_checkoutData.OutstandingBalance:N2}\r\n" +
                              $"Thank you!";
                }
                else
                {
                    message = $"Thank you for choosing {shopName}\r\n" +
                              $"Receipt No: {_saleId}\r\n" +
                              $"Total: KES {_checkoutData.GrandTotal:N2}\r\n" +
                              $"Thank you!";
                }

                // The body is posted as form-encoded fields. sendMethod quick and output json are
                // fixed, and the account values come from the stored SMS settings.
                using (var client = new HttpClient())
                {
                    // Use sendMethod=quick
                    var content = new FormUrlEncodedContent(new Dictionary<string, string>
                    {
                        { "userid", settings.UserId },
                        { "password", settings.Password },
                        { "senderid", settings.SenderId },
                        { "mobile", mobile },
                        { "msg", message },
                        { "msgType", "text" },
                        { "sendMethod", "quick" },
                        { "output", "json" }
                    });

                    // PostAsync does not throw for an HTTP error status, so the body is read in
                    // every case. Success is a plain substring match on the raw response text, so
                    // the status field must appear with exactly this spelling and no spaces; any
                    // other body shows the failure box.
                    var response = await client.PostAsync(settings.ApiUrl, content);
                    var responseString = await response.Content.ReadAsStringAsync();

                    // Treat the send as successful when the response reports a success status
                    if (responseString.Contains("\"status\":\"success\""))
                    {
                        CustomMessageBox.ShowBox("SMS Sent", "The receipt SMS has been sent to the customer successfully.", CustomMessageType.Success);
                    }
                    else
                    {
                        CustomMessageBox.ShowBox("SMS Sending Failed", "The receipt SMS could not be sent. Please check your SMS configuration or internet connection, then try again.", CustomMessageType.Error);
                    }
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.ShowBox("SMS Error", "An unexpected error occurred while sending the deposit confirmation SMS.\n\n" + ex.Message, CustomMessageType.Error);
            }
        }

        /// <summary>
        /// Returning DialogResult.OK lets a caller that used ShowDialog tell that the cashier
        /// closed the screen with this button.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The children of pnlMain are docked in reverse order of adding. pnlHeader is placed at
        /// the top first, then pnlSuccess and pnlActions below it, and pnlBottom, which holds the
        /// Close button, fills the remaining space.
        /// </summary>
        private void InitializeComponent()
        {
            pnlMain = new Panel();
            pnlBottom = new Panel();
            btnClose = new Button();
            pnlActions = new Panel();
            btnSendSms = new Button();
            btnPrintReceipt = new Button();
            pnlSuccess = new Panel();
            lblMessage2 = new Label();
            lblMessage1 = new Label();
            lblSuccess = new Label();
            picSuccess = new PictureBox();
            pnlHeader = new Panel();
            lblTitle = new Label();
            pnlMain.SuspendLayout();
            pnlBottom.SuspendLayout();
            pnlActions.SuspendLayout();
            pnlSuccess.SuspendLayout();
            ((ISupportInitialize)picSuccess).BeginInit();
            pnlHeader.SuspendLayout();
            SuspendLayout();

            // pnlMain
            pnlMain.Controls.Add(pnlBottom);
            pnlMain.Controls.Add(pnlActions);
            pnlMain.Controls.Add(pnlSuccess);
            pnlMain.Controls.Add(pnlHeader);
            pnlMain.Dock = DockStyle.Fill;
            pnlMain.Location = new Point(0, 0);
            pnlMain.Name = "pnlMain";
            pnlMain.Size = new Size(500, 430);
            pnlMain.TabIndex = 0;

            // pnlBottom
            pnlBottom.Controls.Add(btnClose);
            pnlBottom.Dock = DockStyle.Fill;
            pnlBottom.Location = new Point(0, 350);
            pnlBottom.Name = "pnlBottom";
            pnlBottom.Size = new Size(500, 80);
            pnlBottom.TabIndex = 3;

            // btnClose
            btnClose.BackColor = Color.Plum;
            btnClose.Location = new Point(190, 18);
            btnClose.Name = "btnClose";
            btnClose.Size = new Size(120, 40);
            btnClose.TabIndex = 0;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = false;
            btnClose.Click += btnClose_Click;

            // pnlActions
            pnlActions.Controls.Add(btnSendSms);
            pnlActions.Controls.Add(btnPrintReceipt);
            pnlActions.Dock = DockStyle.Top;
            pnlActions.Location = new Point(0, 230);
            pnlActions.Name = "pnlActions";
            pnlActions.Size = new Size(500, 120);
            pnlActions.TabIndex = 2;

            // btnSendSms
            btnSendSms.BackColor = Color.YellowGreen;
            btnSendSms.Location = new Point(135, 72);
            btnSendSms.Name = "btnSendSms";
            btnSendSms.Size = new Size(230, 42);
            btnSendSms.TabIndex = 1;
            btnSendSms.Text = "📱 Send SMS Notification";
            btnSendSms.UseVisualStyleBackColor = false;
            btnSendSms.Click += btnSendSms_Click;

            // btnPrintReceipt
            btnPrintReceipt.BackColor = Color.Green;
            btnPrintReceipt.Location = new Point(135, 15);
            btnPrintReceipt.Name = "btnPrintReceipt";
            btnPrintReceipt.Size = new Size(230, 42);
            btnPrintReceipt.TabIndex = 0;
            btnPrintReceipt.Text = "🖨 Print Receipt";
            btnPrintReceipt.UseVisualStyleBackColor = false;
            btnPrintReceipt.Click += btnPrintReceipt_Click;

            // pnlSuccess
            pnlSuccess.Controls.Add(lblMessage2);
            pnlSuccess.Controls.Add(lblMessage1);
            pnlSuccess.Controls.Add(lblSuccess);
            pnlSuccess.Controls.Add(picSuccess);
            pnlSuccess.Dock = DockStyle.Top;
            pnlSuccess.Location = new Point(0, 60);
            pnlSuccess.Name = "pnlSuccess";
            pnlSuccess.Size = new Size(500, 170);
            pnlSuccess.TabIndex = 1;

            // lblMessage2
            lblMessage2.Location = new Point(20, 132);
            lblMessage2.Name = "lblMessage2";
            lblMessage2.Size = new Size(460, 20);
            lblMessage2.TabIndex = 3;
            lblMessage2.Text = "You can print receipt or Send SMS to the customer.";
            lblMessage2.TextAlign = ContentAlignment.MiddleCenter;

            // lblMessage1
            lblMessage1.Location = new Point(20, 108);
            lblMessage1.Name = "lblMessage1";
            lblMessage1.Size = new Size(460, 20);
            lblMessage1.TabIndex = 2;
            lblMessage1.Text = "The sale has been completed.";
            lblMessage1.TextAlign = ContentAlignment.MiddleCenter;

            // lblSuccess
            lblSuccess.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            lblSuccess.ForeColor = Color.ForestGreen;
            lblSuccess.Location = new Point(0, 72);
            lblSuccess.Name = "lblSuccess";
            lblSuccess.Size = new Size(500, 28);
            lblSuccess.TabIndex = 1;
            lblSuccess.Text = "SUCCESS";
            lblSuccess.TextAlign = ContentAlignment.MiddleCenter;

            // picSuccess
            picSuccess.Location = new Point(226, 15);
            picSuccess.Name = "picSuccess";
            picSuccess.Size = new Size(48, 48);
            picSuccess.SizeMode = PictureBoxSizeMode.Zoom;
            picSuccess.TabIndex = 0;
            picSuccess.TabStop = false;

            // pnlHeader
            pnlHeader.BackColor = Color.DarkCyan;
            pnlHeader.Controls.Add(lblTitle);
            pnlHeader.Dock = DockStyle.Top;
            pnlHeader.Location = new Point(0, 0);
            pnlHeader.Name = "pnlHeader";
            pnlHeader.Size = new Size(500, 60);
            pnlHeader.TabIndex = 0;

            // lblTitle
            lblTitle.Dock = DockStyle.Fill;
            lblTitle.Font = new Font("Segoe UI", 12F, FontStyle.Bold);
            lblTitle.ForeColor = Color.White;
            lblTitle.Location = new Point(0, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(500, 60);
            lblTitle.TabIndex = 0;
            lblTitle.Text = "🖨 PRINT RECEIPT";
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;

            // CheckoutCompleteForm
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(500, 430);
            Controls.Add(pnlMain);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CheckoutCompleteForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Sale Completed.";
            pnlMain.ResumeLayout(false);
            pnlBottom.ResumeLayout(false);
            pnlActions.ResumeLayout(false);
            pnlSuccess.ResumeLayout(false);
            ((ISupportInitialize)picSuccess).EndInit();
            pnlHeader.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
