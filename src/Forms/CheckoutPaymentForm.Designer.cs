/*
 * The designer part of CheckoutPaymentForm: the result the form hands back, and the controls the
 * two other parts declare, created, laid out and wired here. The left column holds the customer
 * and the sale summary, the centre the three payment-method cards and the entry rows, the right
 * column the payment summary, the M-PESA push card and the due date and notes. Entry rows are
 * docked to the top of pnlCashEntry, so a hidden row takes no room.
 */
using DalriZo.UI;

namespace DalriZo.Forms
{
    public partial class CheckoutPaymentForm
    {
        /// <summary>How the checkout ended.</summary>
        public enum CheckoutResult
        {
            Cancelled,
            Paid,
            Partial,
            Unpaid
        }

        private static readonly Font CardHeaderFont = new Font("Segoe UI", 11F, FontStyle.Bold);
        private static readonly Font ValueFont = new Font("Segoe UI", 9.5F, FontStyle.Bold);
        private static readonly Font AmountFont = new Font("Segoe UI", 12F);
        private static readonly Color PageBackColor = Color.FromArgb(241, 245, 249);
        private static readonly Color CaptionColor = Color.FromArgb(96, 110, 125);

        /// <summary>
        /// Creates every control the code uses, lays them out in three columns between a header
        /// and a footer, and wires the handlers that no other part subscribes.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            SuspendLayout();

            // Header
            pnlHeader = new Panel { Dock = DockStyle.Top, Height = 62, BackColor = UiTheme.PrimaryDark, Padding = new Padding(16, 6, 16, 4) };
            lblHeaderTitle = new Label { Text = "Checkout Payment", Height = 32, ForeColor = Color.White, Font = new Font("Segoe UI", 15F, FontStyle.Bold) };
            lblHeaderSubtitle = new Label { Text = "Choose how the customer pays, enter what was received and complete the sale.", Height = 20, ForeColor = Color.Gainsboro };
            Stack(pnlHeader, lblHeaderTitle, lblHeaderSubtitle);

            // Left column: customer and sale summary
            pnlCustomerHeader = new Panel { Height = 32 };
            lblCustomerHeader = new Label { Dock = DockStyle.Fill, Text = "Customer", Font = CardHeaderFont, ForeColor = UiTheme.PrimaryDark, TextAlign = ContentAlignment.MiddleLeft };
            btnCustomerAction = new Button { Dock = DockStyle.Right, Width = 130, Text = "Select Customer", FlatStyle = FlatStyle.Flat };
            pnlCustomerHeader.Controls.Add(lblCustomerHeader);
            pnlCustomerHeader.Controls.Add(btnCustomerAction);
            pnlCustomerCard = Card(new Panel(), pnlCustomerHeader,
                pnlCustomerName = Row(new Panel(), lblCustomerNameCaption = new Label(), "Name", lblCustomerName = new Label()),
                pnlCustomerPhone = Row(new Panel(), lblCustomerPhoneCaption = new Label(), "Phone", lblCustomerPhone = new Label()),
                pnlCustomerStatus = Row(new Panel(), lblCustomerTypeCaption = new Label(), "Customer Type", lblCustomerStatus = new Label()));
            pnlCustomerCard.Height = 140;

            dgvSaleItems = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToResizeRows = false,
                ReadOnly = true,
                MultiSelect = false
            };
            dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn { HeaderText = "Item", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill };
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn { HeaderText = "Qty", Width = 50 };
            dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn { HeaderText = "Amount", Width = 110 };
            dgvSaleItems.Columns.AddRange(dataGridViewTextBoxColumn1, dataGridViewTextBoxColumn2, dataGridViewTextBoxColumn3);
            pnlSaleSummaryCard = Card(new Panel(), lblSaleSummaryHeader = new Label { Text = "Sale Summary" },
                Row(new Panel { Dock = DockStyle.Bottom }, lblGrandTotalCaption = new Label(), "Grand Total", lblGrandTotalValue = new Label(), CardHeaderFont),
                Row(new Panel { Dock = DockStyle.Bottom }, lblDiscountCaption = new Label(), "Discount", lblDiscountValue = new Label()),
                Row(new Panel { Dock = DockStyle.Bottom }, lblSubtotalCaption = new Label(), "Subtotal", lblSubtotalValue = new Label()),
                dgvSaleItems);

            tblLeftColumn = Column(new TableLayoutPanel(), pnlCustomerCard, pnlSaleSummaryCard);

            // Centre column: payment methods and amount entry
            tblPaymentMethods = new TableLayoutPanel { Height = 84, ColumnCount = 3, RowCount = 1 };
            for (int i = 0; i < 3; i++)
            {
                tblPaymentMethods.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33F));
            }
            tblPaymentMethods.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tblPaymentMethods.Controls.Add(MethodCard(pnlCashMethod = new Panel(), lblCashMethod = new Label(), "Cash", lblCashDescription = new Label(), "Notes and coins", pnlCashMethod_Click, CashPaymentControl_Click), 0, 0);
            tblPaymentMethods.Controls.Add(MethodCard(pnlMpesaMethod = new Panel(), lblMpesaMethod = new Label(), "M-PESA", lblMpesaDescription = new Label(), "Mobile money", pnlMpesaMethod_Click, MpesaPaymentControl_Click), 1, 0);
            tblPaymentMethods.Controls.Add(MethodCard(pnlMixedMethod = new Panel(), lblMixedMethod = new Label(), "Split", lblMixedDescription = new Label(), "Cash and M-PESA", pnlMixedMethod_Click, SplitPaymentControl_Click), 2, 0);

            txtCashAmount = new TextBox { Font = AmountFont };
            txtMpesaAmount = new TextBox { Font = AmountFont };
            txtmpesaCode = new TextBox { Font = AmountFont, CharacterCasing = CharacterCasing.Upper };
            txtCashAmount.TextChanged += txtCashAmount_TextChanged;
            txtMpesaAmount.TextChanged += txtMpesaAmount_TextChanged;

            pnlCashEntry = new Panel { Dock = DockStyle.Fill };
            Stack(pnlCashEntry,
                pnlCashAmount = EntryRow(new Panel(), lblCashAmount = new Label(), "Cash Amount", txtCashAmount),
                pnlMpesaAmount = EntryRow(new Panel(), lblMpesaAmount = new Label(), "M-PESA Amount", txtMpesaAmount),
                pnlReferenceRow = EntryRow(new Panel(), lblmpesaCode = new Label(), "M-PESA Code", txtmpesaCode),
                pnlChangePanel = Row(new Panel(), lblChangeCaption = new Label(), "Change", lblChangeAmount = new Label { ForeColor = UiTheme.Secondary }, CardHeaderFont),
                pnlInformationRow = new Panel { Height = 54, Padding = new Padding(0, 8, 0, 0) });
            lblInformation = new Label
            {
                Dock = DockStyle.Fill,
                ForeColor = CaptionColor,
                Text = "Cash above the balance is given back as change; only what stays in the till is recorded as paid. " +
                       "A payment below the balance is recorded as a partial sale with the customer owing the rest."
            };
            pnlInformationRow.Controls.Add(lblInformation);

            pnlPaymentCard = Card(new Panel(), lblPaymentHeader = new Label { Text = "Payment" },
                lblPaymentMethodsHeader = Caption(new Label(), "Payment Method"),
                tblPaymentMethods,
                lblAmountEntryHeader = Caption(new Label(), "Amount Received"),
                pnlCashEntry);
            pnlPaymentCard.Margin = new Padding(6);
            pnlPaymentCard.Dock = DockStyle.Fill;

            // Right column: payment summary, M-PESA push, due date and notes
            pnlPaymentSummaryCard = Card(new Panel(), lblPaymentSummaryHeader = new Label { Text = "Payment Summary" },
                Row(new Panel(), lblPaymentMethodCaption = new Label(), "Payment Method", lblPaymentMethodValue = new Label()),
                Row(new Panel(), lblAmountPaidCaption = new Label(), "Amount Paid", lblAmountPaidValue = new Label()),
                Row(new Panel(), lblBalanceCaption = new Label(), "Balance", lblBalanceValue = new Label { ForeColor = Color.Firebrick }),
                Row(new Panel(), lblSaleStatusCaption = new Label(), "Status", lblSaleStatusValue = new Label()));
            pnlPaymentSummaryCard.Height = 152;

            btnSendPush = new Button { Dock = DockStyle.Fill, Text = "Send STK Push", BackColor = UiTheme.Secondary, ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            btnCancelPush = new Button { Dock = DockStyle.Fill, Text = "Cancel Push", FlatStyle = FlatStyle.Flat };
            btnSendPush.Click += btnSendPush_Click;
            btnCancelPush.Click += btnCancelPush_Click;
            tblPushActions = new TableLayoutPanel { Height = 36, ColumnCount = 2, RowCount = 1 };
            tblPushActions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tblPushActions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            tblPushActions.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tblPushActions.Controls.Add(btnSendPush, 0, 0);
            tblPushActions.Controls.Add(btnCancelPush, 1, 0);
            pnlMpesaExpressCard = Card(new Panel(), lblMpesaExpressHeader = new Label { Text = "M-PESA Express (STK Push)" },
                pnlPhoneNumber = Row(new Panel(), lblPhoneNumberCaption = new Label(), "Customer Phone", lblPhoneNumberValue = new Label()),
                Row(new Panel(), lblTransactionStatusCaption = new Label(), "Transaction Status", lblTransactionStatusValue = new Label { Text = "Waiting to Send" }),
                lblPushStatusTitle = new Label { Height = 22, Font = ValueFont, Text = "Ready" },
                lblPushStatusMessage = new Label { Height = 32, Text = "Send an STK Push to begin the M-PESA payment." },
                lblPushInformation = new Label { Height = 32, ForeColor = CaptionColor, Text = "The customer will receive an M-PESA prompt after the request is sent." },
                tblPushActions);
            pnlMpesaExpressCard.Height = 232;

            dtpDueDate = new DateTimePicker { Format = DateTimePickerFormat.Short, ShowCheckBox = true, Checked = false };
            txtNotes = new TextBox { Dock = DockStyle.Fill, Multiline = true, ScrollBars = ScrollBars.Vertical };
            pnlNotes = new Panel { Height = 56 };
            lblNotes = new Label { Dock = DockStyle.Left, Width = 130, Text = "Notes", ForeColor = CaptionColor };
            pnlNotes.Controls.Add(txtNotes);
            pnlNotes.Controls.Add(lblNotes);
            pnlAdditionalInformationBody = new Panel { Dock = DockStyle.Fill, Enabled = false };
            Stack(pnlAdditionalInformationBody,
                pnlDueDate = EntryRow(new Panel(), lblDueDate = new Label(), "Due Date", dtpDueDate),
                pnlNotes);
            pnlAdditionalInformationCard = Card(new Panel(), lblAdditionalInformationHeader = new Label { Text = "Partial Payment Details" },
                pnlAdditionalInformationBody);

            tblRightColumn = Column(new TableLayoutPanel(), pnlPaymentSummaryCard, pnlMpesaExpressCard, pnlAdditionalInformationCard);

            // Main content
            tblMainContent = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 1, Padding = new Padding(6) };
            tblMainContent.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 31F));
            tblMainContent.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 37F));
            tblMainContent.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 32F));
            tblMainContent.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tblMainContent.Controls.Add(tblLeftColumn, 0, 0);
            tblMainContent.Controls.Add(pnlPaymentCard, 1, 0);
            tblMainContent.Controls.Add(tblRightColumn, 2, 0);
            pnlContent = new Panel { Dock = DockStyle.Fill, BackColor = PageBackColor };
            pnlContent.Controls.Add(tblMainContent);

            // Footer
            btnCompleteSale = new Button { Dock = DockStyle.Right, Width = 190, Text = "Complete Sale", BackColor = UiTheme.Secondary, ForeColor = Color.White, FlatStyle = FlatStyle.Flat, Font = CardHeaderFont };
            btnCancelSale = new Button { Dock = DockStyle.Right, Width = 150, Text = "Cancel Sale", FlatStyle = FlatStyle.Flat, Font = ValueFont };
            btnCompleteSale.Click += btnCompleteSale_Click;
            btnCancelSale.Click += btnCancelSale_Click;
            pnlFooter = new Panel { Dock = DockStyle.Bottom, Height = 62, BackColor = Color.White, Padding = new Padding(12, 10, 16, 10) };
            Stack(pnlFooter, btnCompleteSale, new Panel { Dock = DockStyle.Right, Width = 12 }, btnCancelSale);

            // CheckoutPaymentForm
            AutoScaleDimensions = new SizeF(7F, 15F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = PageBackColor;
            ClientSize = new Size(1160, 680);
            MinimumSize = new Size(1000, 640);
            Controls.Add(pnlContent);
            Controls.Add(pnlFooter);
            Controls.Add(pnlHeader);
            Font = new Font("Segoe UI", 9F);
            MinimizeBox = false;
            Name = "CheckoutPaymentForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Checkout Payment";
            ResumeLayout(false);
        }

        /// <summary>
        /// Docks the controls to the top of the parent in the order given (those already docked
        /// elsewhere keep their side); a Fill control must come last.
        /// </summary>
        private static void Stack(Control parent, params Control[] controls)
        {
            for (int i = controls.Length - 1; i >= 0; i--)
            {
                if (controls[i].Dock == DockStyle.None)
                {
                    controls[i].Dock = DockStyle.Top;
                }

                parent.Controls.Add(controls[i]);
            }
        }

        /// <summary>
        /// Makes a white card with a bold header above the given rows.
        /// </summary>
        private static Panel Card(Panel card, Control header, params Control[] rows)
        {
            if (header is Label label)
            {
                label.Height = 30;
                label.Font = CardHeaderFont;
                label.ForeColor = UiTheme.PrimaryDark;
            }

            card.BackColor = Color.White;
            card.Padding = new Padding(12, 8, 12, 8);
            card.Margin = new Padding(6);
            Stack(card, new[] { header }.Concat(rows).ToArray());
            return card;
        }

        /// <summary>
        /// Fills a one-column table with the cards in order; a card with a height keeps it and the
        /// one without (0) takes the remaining room.
        /// </summary>
        private static TableLayoutPanel Column(TableLayoutPanel column, params Panel[] cards)
        {
            column.Dock = DockStyle.Fill;
            column.Margin = Padding.Empty;
            column.ColumnCount = 1;
            column.RowCount = cards.Length;
            column.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

            foreach (Panel card in cards)
            {
                column.RowStyles.Add(card.Height > 0 && card.Dock != DockStyle.Fill
                    ? new RowStyle(SizeType.Absolute, card.Height + card.Margin.Vertical)
                    : new RowStyle(SizeType.Percent, 100F));
                card.Dock = DockStyle.Fill;
                column.Controls.Add(card);
            }

            return column;
        }

        /// <summary>
        /// A row with a grey caption on the left and the value on the right.
        /// </summary>
        private static Panel Row(Panel row, Label caption, string text, Label value, Font? font = null)
        {
            caption.Text = text;
            caption.Dock = DockStyle.Left;
            caption.Width = 130;
            caption.ForeColor = CaptionColor;
            caption.TextAlign = ContentAlignment.MiddleLeft;
            value.Dock = DockStyle.Fill;
            value.Font = font ?? ValueFont;
            value.TextAlign = ContentAlignment.MiddleRight;
            row.Height = 26;
            row.Controls.Add(value);
            row.Controls.Add(caption);
            return row;
        }

        /// <summary>
        /// An entry row: caption on the left and the input filling the rest.
        /// </summary>
        private static Panel EntryRow(Panel row, Label caption, string text, Control input)
        {
            caption.Text = text;
            caption.Dock = DockStyle.Left;
            caption.Width = 130;
            caption.TextAlign = ContentAlignment.MiddleLeft;
            input.Dock = DockStyle.Fill;
            row.Height = 38;
            row.Padding = new Padding(0, 5, 0, 5);
            row.Controls.Add(input);
            row.Controls.Add(caption);
            return row;
        }

        /// <summary>
        /// A small section caption inside a card.
        /// </summary>
        private static Label Caption(Label label, string text)
        {
            label.Text = text;
            label.Height = 24;
            label.ForeColor = CaptionColor;
            label.TextAlign = ContentAlignment.BottomLeft;
            return label;
        }

        /// <summary>
        /// A payment-method card: its title and description inside, the card's click selecting the
        /// method and the children forwarding their clicks.
        /// </summary>
        private static Panel MethodCard(Panel card, Label title, string titleText, Label description, string descriptionText, EventHandler cardClick, EventHandler childClick)
        {
            title.Text = titleText;
            title.Font = ValueFont;
            title.Height = 26;
            description.Text = descriptionText;
            description.ForeColor = CaptionColor;
            description.Dock = DockStyle.Fill;
            card.Dock = DockStyle.Fill;
            card.Margin = new Padding(4);
            card.Padding = new Padding(12, 10, 8, 6);
            card.BackColor = Color.White;
            card.Click += cardClick;
            title.Click += childClick;
            description.Click += childClick;
            Stack(card, title, description);
            return card;
        }
    }
}
