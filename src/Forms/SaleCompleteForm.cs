/*
 * Shows a fixed dialog after a sale is completed, with the subtotal, an optional discount and the
 * total paid, and two actions that reuse the same sale data. The constructor builds the controls,
 * stores the sale values in read-only fields and fills the labels. Both button handlers read only
 * those stored fields. Print hands them unchanged to ReceiptPrinter. SMS checks the gateway
 * settings and the customer's phone, turns the number into a 254-prefixed form, posts a
 * form-encoded request and judges the reply by its body text.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DalriZo.Models;
using DalriZo.Services;

namespace DalriZo.Forms
{
    public class SaleCompleteForm : Form
    {
        private readonly int _saleId;
        private readonly List<SaleItem> _items;
        private readonly decimal _subTotal;
        private readonly decimal _discount;
        private readonly decimal _total;
        private readonly string _cashier;
        private readonly Customer _customer;

        private Label lblTitle;
        private Button btnPrint;
        private Button btnSendSms;
        private Label lblSubTotal;
        private Label lblDiscount;
        private Label lblFinalTotal;

        public SaleCompleteForm(
            int saleId,
            List<SaleItem> items,
            decimal subTotal,
            decimal discount,
            decimal total,
            string cashier,
            Customer customer)
        {
            // This must run before the labels below are used, because it is what creates them;
            // otherwise setting their Text would throw a NullReferenceException.
            InitializeComponent();

            _saleId = saleId;
            _items = items;
            _subTotal = subTotal;
            _discount = discount;
            _total = total;
            _cashier = cashier;
            _customer = customer;

            lblSubTotal.Text = $"Subtotal: KES {_subTotal:N2}";
            lblFinalTotal.Text = $"TOTAL PAID: KES {_total:N2}";

            // Only a positive discount is shown, so a zero or negative value hides the line. For
            // example, 150 displays "Discount: -KES 150.00".
            if (_discount > 0)
            {
                lblDiscount.Text = $"Discount: -KES {_discount:N2}";
                lblDiscount.Visible = true;
            }
            else
            {
                lblDiscount.Visible = false;
            }
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {
            try
            {
                // Any exception from printing is caught below and shown with its message, and the
                // dialog stays open so the cashier can try again.
                ReceiptPrinter.PrintReceipt(
                    _saleId,
                    new CheckoutResultData { Cart = _items, SubTotal = _subTotal, Discount = _discount, GrandTotal = _total },
                    _cashier,
                    _customer);
                MessageBox.Show("Receipt sent to printer.");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Print Error");
            }
        }

        /// <summary>
        /// The handler is async void, so the catch below handles every failure, including ones from
        /// the awaited HTTP calls, and shows it as a message instead of letting it escape.
        /// </summary>
        private async void btnSendSms_Click(object sender, EventArgs e)
        {
            try
            {
                // The settings check comes before the phone check, so an unconfigured gateway
                // always gets the setup warning first.
                if (!SmsSettingsService.IsConfigured())
                {
                    MessageBox.Show(
                        "Setup SMS trigger first to use this option",
                        "SMS Not Configured",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    return;
                }

                if (_customer == null || string.IsNullOrWhiteSpace(_customer.Phone))
                {
                    MessageBox.Show(
                        "Customer phone number not available.",
                        "SMS Error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);

                    return;
                }

                var settings = SmsSettingsService.GetSettings();

                if (settings == null)
                {
                    MessageBox.Show("SMS settings not found.");
                    return;
                }

                string phone = _customer.Phone.Trim().TrimStart('+');

                // "0712345678" drops the leading zero and becomes "254712345678". "712345678" gets
                // the prefix added, and "254712345678" (or "+254712345678") passes through
                // unchanged.
                if (phone.StartsWith("0"))
                {
                    phone = "254" + phone.Substring(1);
                }
                else if (!phone.StartsWith("254"))
                {
                    phone = "254" + phone;
                }

                // "Our Shop" is used when the stored ShopName is null.
                string shopName = SettingsService.Get("ShopName") ?? "Our Shop";

                string message =
                    $"Thank you for choosing {shopName}\r\n" +
                    $"Order No: {_saleId}\r\n" +
                    $"Total: KES {_total:N2}\r\n" +
                    $"Thank you!";

                using var client = new System.Net.Http.HttpClient();

                // These are the form fields the gateway request carries. "output" asks for a JSON
                // reply, which the check below relies on.
                var parameters = new Dictionary<string, string>
                {
                    { "userid", settings.UserId },
                    { "password", settings.Password },
                    { "senderid", settings.SenderId },
                    { "mobile", phone },
                    { "msg", message },
                    { "msgType", "text" },
                    { "sendMethod", "quick" },
                    { "output", "json" }
                };

                var content = new System.Net.Http.FormUrlEncodedContent(parameters);

                var response = await client.PostAsync(settings.ApiUrl, content);

                string result = await response.Content.ReadAsStringAsync();

                // Success is decided only by this exact substring in the body, not by the HTTP
                // status code. Any other body, including the same JSON written with spaces, is
                // reported as a failure.
                if (result.Contains("\"status\":\"success\""))
                {
                    MessageBox.Show(
                        "Receipt SMS sent successfully!",
                        "Success",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Information);
                }
                else
                {
                    MessageBox.Show(
                        "Failed to send SMS.",
                        "Error",
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("SMS Error:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Every control docks to the top, and docking runs from the last-added control to the
        /// first. So lblTitle sits at the top and btnPrint at the bottom, and hiding lblDiscount
        /// closes its gap.
        /// </summary>
        private void InitializeComponent()
        {
            lblTitle = new Label();
            btnPrint = new Button();
            btnSendSms = new Button();
            lblSubTotal = new Label();
            lblDiscount = new Label();
            lblFinalTotal = new Label();

            SuspendLayout();

            lblTitle.Dock = DockStyle.Top;
            lblTitle.Font = new Font("Segoe UI", 12, FontStyle.Bold);
            lblTitle.Location = new Point(0, 0);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(300, 60);
            lblTitle.TabIndex = 2;
            lblTitle.Text = "Sale completed successfully";
            lblTitle.TextAlign = ContentAlignment.MiddleCenter;

            btnPrint.BackColor = System.Drawing.Color.Plum;
            btnPrint.Dock = DockStyle.Top;
            btnPrint.Location = new Point(0, 200);
            btnPrint.Name = "btnPrint";
            btnPrint.Size = new Size(300, 45);
            btnPrint.TabIndex = 1;
            btnPrint.Text = "🖨 Print Receipt";
            btnPrint.UseVisualStyleBackColor = false;
            btnPrint.Click += btnPrint_Click;

            btnSendSms.BackColor = System.Drawing.Color.LightGreen;
            btnSendSms.Dock = DockStyle.Top;
            btnSendSms.Location = new Point(0, 155);
            btnSendSms.Name = "btnSendSms";
            btnSendSms.Size = new Size(300, 45);
            btnSendSms.TabIndex = 2;
            btnSendSms.Text = "📩 Send SMS to Customer";
            btnSendSms.UseVisualStyleBackColor = false;
            btnSendSms.Click += btnSendSms_Click;

            lblSubTotal.BackColor = System.Drawing.Color.White;
            lblSubTotal.Dock = DockStyle.Top;
            lblSubTotal.Location = new Point(0, 60);
            lblSubTotal.Name = "lblSubTotal";
            lblSubTotal.Size = new Size(300, 30);
            lblSubTotal.TabIndex = 4;
            lblSubTotal.TextAlign = ContentAlignment.MiddleCenter;

            lblDiscount.BackColor = System.Drawing.Color.White;
            lblDiscount.Dock = DockStyle.Top;
            lblDiscount.ForeColor = System.Drawing.Color.DarkRed;
            lblDiscount.Location = new Point(0, 90);
            lblDiscount.Name = "lblDiscount";
            lblDiscount.Size = new Size(300, 30);
            lblDiscount.TabIndex = 3;
            lblDiscount.TextAlign = ContentAlignment.MiddleCenter;

            lblFinalTotal.BackColor = System.Drawing.Color.White;
            lblFinalTotal.Dock = DockStyle.Top;
            lblFinalTotal.Font = new Font(
                "Segoe UI",
                11F,
                FontStyle.Bold);
            lblFinalTotal.Location = new Point(0, 120);
            lblFinalTotal.Name = "lblFinalTotal";
            lblFinalTotal.Size = new Size(300, 35);
            lblFinalTotal.TabIndex = 2;
            lblFinalTotal.TextAlign = ContentAlignment.MiddleCenter;

            BackColor = System.Drawing.Color.Cyan;
            ClientSize = new Size(300, 261);

            Controls.Add(btnPrint);
            Controls.Add(btnSendSms);
            Controls.Add(lblFinalTotal);
            Controls.Add(lblDiscount);
            Controls.Add(lblSubTotal);
            Controls.Add(lblTitle);

            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SaleCompleteForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Sale Complete";

            ResumeLayout(false);
        }
    }
}
