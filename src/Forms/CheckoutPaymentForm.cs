/*
 * Runs a checkout dialog that takes payment by cash, by an STK push to the customer's phone, or by
 * both. It serves either a new cart or the unpaid remainder of a saved sale. One constructor takes
 * the cart and totals directly; the other loads a saved sale and rejects it unless money is still
 * owed. Both set the totals and _paymentBalance, then load the customer and sale panels, select
 * cash and refresh the summary in that order. The three payment-method panels are drawn as rounded
 * cards whose border follows selection and hover, and a push is gated by ValidateStkRequest,
 * tracked through _checkoutRequestId and a polling timer, and reported through SetStkState.
 */
using DalriZo.Helpers;
using DalriZo.Models;
using DalriZo.Services;
using ClosedXML.Excel;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DalriZo.Forms
{
    public partial class CheckoutPaymentForm : Form
    {
        /// <summary>
        /// Sale totals as handed in or loaded from the saved sale; _grandTotal is the whole sale
        /// total, which for a part-paid sale is larger than what this checkout collects.
        /// </summary>
        private decimal _subTotal;
        private decimal _discount;
        private decimal _grandTotal;
        /// <summary>
        /// The existing-sale constructor sets _isFromPartialSale true and _isFromUnpaidSale false,
        /// while the cart constructor takes _isFromUnpaidSale from its caller and leaves
        /// _isFromPartialSale false.
        /// </summary>
        private bool _isFromUnpaidSale;
        private bool _isFromPartialSale;
        private readonly bool _requireFullPayment;
        /// <summary>
        /// Set only by the existing-sale constructor; null means the checkout is for a cart that
        /// has not been saved.
        /// </summary>
        private int? _existingSaleId;
        /// <summary>
        /// Amount this checkout must collect: grandTotal for a new cart, the saved sale's Balance
        /// otherwise. Every reset copies it back into OutstandingBalance.
        /// </summary>
        private decimal _paymentBalance;
        /// <summary>
        /// Id of the push being watched; any non-blank value is what HasActiveStkSession treats as
        /// an active push, so it must be cleared by EndStkSession or a reset before another push
        /// can pass validation.
        /// </summary>
        private string? _checkoutRequestId;
        /// <summary>
        /// Filled by ValidateStkRequest each time validation reaches the settings step; null until
        /// then.
        /// </summary>
        private StkSettings? _stkSettings;
        /// <summary>
        /// A Windows Forms timer, so its ticks run on the UI thread and may update labels directly;
        /// it ticks every 3000 ms once BeginStkSession starts it.
        /// </summary>
        private readonly System.Windows.Forms.Timer _stkTimer;
        /// <summary>
        /// Elapsed-time counter paired with StkTimeoutSeconds; BeginStkSession and EndStkSession
        /// both set it back to zero.
        /// </summary>
        private int _stkElapsedSeconds;
        private const int StkTimeoutSeconds = 60;
        private bool _stkPaymentCompleted;
        private bool _checkoutLocked;
        private readonly int _userId;
        private readonly List<SaleItem> _cart;

        /// <summary>
        /// Customer shown on the form and used for the push; for a saved sale _customerId is always
        /// null while name and phone come from the sale, with empty strings in place of missing
        /// values.
        /// </summary>
        private int? _customerId;
        private string _customerName;
        private string _customerPhone;
        /// <summary>
        /// Upper bound in pixels for the card corner radius; cards shorter than twice this use half
        /// their shorter side instead.
        /// </summary>
        private const int PaymentCardCornerRadius = 12;
        /// <summary>
        /// Hover and selected cards share one border colour and differ only in background, and
        /// PaymentCard_Paint checks selection before hover, so a selected card keeps its selected
        /// border while hovered.
        /// </summary>
        private readonly Color _paymentCardNormalBackColor = Color.White;
        private readonly Color _paymentCardHoverBackColor = Color.FromArgb(242, 252, 253);
        private readonly Color _paymentCardSelectedBackColor = Color.FromArgb(236, 251, 252);
        private readonly Color _paymentCardNormalBorderColor = Color.FromArgb(210, 220, 225);
        private readonly Color _paymentCardHoverBorderColor = Color.FromArgb(46, 196, 182);
        private readonly Color _paymentCardSelectedBorderColor = Color.FromArgb(46, 196, 182);
        /// <summary>
        /// Card under the pointer, compared by reference in PaymentCard_Paint to pick the hover
        /// border.
        /// </summary>
        private Panel? _hoveredPaymentCard;

        private System.ComponentModel.IContainer components;
        private Panel pnlHeader;
        private Panel pnlContent;
        private Panel pnlFooter;
        private TableLayoutPanel tblFooter;
        private Panel pnlFooterLeft;
        private Panel pnlFooterRight;
        private TableLayoutPanel tblFooterButtons;
        private Button btnCancelSale;
        private Button btnCompleteSale;
        private TableLayoutPanel tblHeader;
        private Panel pnlHeaderLeft;
        private Panel pnlHeaderCenter;
        private Panel pnlHeaderRight;
        private TableLayoutPanel tblHeaderLeft;
        private Panel pnlHeaderIcon;
        private PictureBox picHeaderIcon;
        private Panel pnlHeaderTitle;
        private Label lblHeaderTitle;
        private Label lblHeaderSubtitle;
        private TableLayoutPanel tblHeaderRight;
        private Panel pnlOrderInfo;
        private Panel pnlDateTimeInfo;
        private TableLayoutPanel tblMainContent;
        private Panel pnlLeftColumn;
        private TableLayoutPanel tblLeftColumn;
        private Panel pnlCenterColumn;
        private Panel pnlCustomerCard;
        private Panel pnlPaymentCard;
        private Panel pnlCustomerHeader;
        private Panel pnlCustomerBody;
        private Panel pnlPaymentHeader;
        private TableLayoutPanel tblPaymentHeader;
        private Panel pnlPaymentHeaderIcon;
        private Panel pnlPaymentHeaderTitle;
        private PictureBox picPaymentHeaderIcon;
        private Label lblPaymentHeader;
        private Panel pnlPaymentBody;
        private TableLayoutPanel tblPaymentBody;
        private Panel pnlPaymentMethods;
        private Panel pnlPaymentMethodsHeader;
        private Panel pnlPaymentMethodsBody;
        private TableLayoutPanel tblPaymentMethods;
        private Panel pnlCashMethod;
        private Panel pnlMpesaMethod;
        private Panel pnlMixedMethod;
        private TableLayoutPanel tblCashMethod;
        private TableLayoutPanel tblMpesaMethod;
        private TableLayoutPanel tblMixedMethod;
        private PictureBox picCashMethod;
        private PictureBox picMpesaMethod;
        private PictureBox picMixedMethod;
        private Label lblCashMethod;
        private Label lblMpesaMethod;
        private Label lblMixedMethod;
        private Label lblCashDescription;
        private Label lblMpesaDescription;
        private Label lblMixedDescription;
        private Label lblPaymentMethodsHeader;
        private Panel pnlAmountEntry;
        private Panel pnlAmountEntryHeader;
        private Panel pnlAmountEntryBody;
        private Panel pnlCashEntry;
        private Panel pnlMpesaEntry;
        private Panel pnlSplitEntry;
        private TableLayoutPanel tblCashEntry;
        private TableLayoutPanel tblAmountRow;
        private Panel pnlCashAmount;
        private Panel pnlMpesaAmount;
        private Label lblCashAmount;
        private TextBox txtCashAmount;
        private Label lblMpesaAmount;
        private TextBox txtMpesaAmount;
        private Panel pnlReferenceRow;
        private Label lblmpesaCode;
        private TextBox txtmpesaCode;
        private Panel pnlChangePanel;
        private TableLayoutPanel tblChangePanel;
        private Label lblChangeCaption;
        private Label lblChangeAmount;
        private Panel pnlInformationRow;
        private PictureBox picInformation;
        private Label lblInformation;
        private Label lblAmountEntryHeader;
        private Panel pnlRightColumn;
        private TableLayoutPanel tblRightColumn;
        private Panel pnlPaymentSummaryCard;
        private Panel pnlPaymentSummaryHeader;
        private Panel pnlPaymentSummaryBody;
        private TableLayoutPanel tblPaymentSummaryHeader;
        private Panel pnlPaymentSummaryHeaderIcon;
        private Panel pnlPaymentSummaryHeaderTitle;
        private PictureBox picPaymentSummaryHeaderIcon;
        private Label lblPaymentSummaryHeader;
        private TableLayoutPanel tblPaymentSummaryBody;
        private TableLayoutPanel tblBalanceRow;
        private Label lblBalanceCaption;
        private Label lblBalanceValue;
        private TableLayoutPanel tblAmountPaidRow;
        private Label lblAmountPaidCaption;
        private Label lblAmountPaidValue;
        private TableLayoutPanel tblSaleStatusRow;
        private Label lblSaleStatusCaption;
        private Label lblSaleStatusValue;
        private TableLayoutPanel tblPaymentMethodRow;
        private Label lblPaymentMethodCaption;
        private Label lblPaymentMethodValue;
        private Panel pnlMpesaExpressCard;
        private Panel pnlMpesaExpressHeader;
        private Panel pnlMpesaExpressBody;
        private TableLayoutPanel tblMpesaExpressHeader;
        private Panel pnlMpesaExpressHeaderIcon;
        private Panel pnlMpesaExpressHeaderTitle;
        private PictureBox picMpesaExpressHeaderIcon;
        private Label lblMpesaExpressHeader;
        private TableLayoutPanel tblMpesaExpressBody;
        private Panel pnlPhoneNumber;
        private Panel pnlPushStatus;
        private Panel pnlPushActions;
        private TableLayoutPanel tblPushActions;
        private Button btnSendPush;
        private Button btnCancelPush;
        private Panel pnlPushInformation;
        private TableLayoutPanel tblPhoneNumber;
        private Panel pnlMpesaLogo;
        private Panel pnlPhoneDetails;
        private PictureBox picMpesaLogo;
        private TableLayoutPanel tblPhoneDetails;
        private Label lblPhoneNumberCaption;
        private Label lblPhoneNumberValue;
        private Label lblTransactionStatusCaption;
        private Label lblTransactionStatusValue;
        private TableLayoutPanel tblPushStatus;
        private PictureBox picPushStatus;
        private Label lblPushStatusTitle;
        private Label lblPushStatusMessage;
        private Panel pnlAdditionalInformationCard;
        private Panel pnlAdditionalInformationHeader;
        private Panel pnlAdditionalInformationBody;
        private TableLayoutPanel tblAdditionalInformationHeader;
        private Panel pnlAdditionalInformationHeaderIcon;
        private Panel pnlAdditionalInformationHeaderTitle;
        private PictureBox picAdditionalInformationHeaderIcon;
        private Label lblAdditionalInformationHeader;
        private TableLayoutPanel tblAdditionalInformationBody;
        private Panel pnlDueDate;
        private Panel pnlNotes;
        private TableLayoutPanel tblDueDate;
        private TableLayoutPanel tblNotes;
        private Label lblDueDate;
        private DateTimePicker dtpDueDate;
        private Label lblNotes;
        private TextBox txtNotes;
        private TableLayoutPanel tblCustomerHeader;
        private Panel pnlCustomerHeaderIcon;
        private Panel pnlCustomerHeaderTitle;
        private Panel pnlCustomerHeaderAction;
        private Panel pnlCustomerProfile;
        private Panel pnlSaleSummaryCard;
        private DataGridView dgvSaleItems;
        private Panel pnlSaleSummaryHeader;
        private Panel pnlSaleSummaryBody;
        private TableLayoutPanel tblSaleSummaryBody;
        private TableLayoutPanel tblSubtotalRow;
        private Label lblSubtotalCaption;
        private Label lblSubtotalValue;
        private TableLayoutPanel tblDiscountRow;
        private Label lblDiscountCaption;
        private Label lblDiscountValue;
        private TableLayoutPanel tblGrandTotalRow;
        private Label lblGrandTotalCaption;
        private Label lblGrandTotalValue;
        private PictureBox picCustomerAvatar;
        private TableLayoutPanel tblCustomerProfile;
        private Panel pnlAvatar;
        private Panel pnlCustomerInfo;
        private TableLayoutPanel tblCustomerInfo;
        private Panel pnlCustomerName;
        private Panel pnlCustomerPhone;
        private Panel pnlCustomerStatus;
        private Label lblCustomerName;
        private Label lblCustomerNameCaption;
        private Label lblCustomerPhone;
        private Label lblCustomerPhoneCaption;
        private Label lblCustomerStatus;
        private Label lblCustomerTypeCaption;
        private Label lblCustomerActive;
        private Label lblCustomerHeader;
        private PictureBox picCustomerHeaderIcon;
        private Button btnCustomerAction;
        private TableLayoutPanel tblSaleSummaryHeader;
        private Panel pnlSaleSummaryHeaderIcon;
        private Panel pnlSaleSummaryHeaderTitle;
        private PictureBox picSaleSummaryHeaderIcon;
        private Label lblSaleSummaryHeader;
        private Label lblPushInformation;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;

        /// <summary>
        /// Outcome values exposed read-only to the code that opens the form; only this class sets
        /// them.
        /// </summary>
        public CheckoutResult Result { get; private set; }
        public CheckoutResultData? CheckoutData { get; private set; }
        public Customer? SelectedCustomer { get; private set; }
        /// <summary>
        /// Running payment figures; the resets and the existing-sale constructor zero the amounts
        /// and set OutstandingBalance back to _paymentBalance.
        /// </summary>
        public decimal CashAmount { get; private set; }
        public decimal MpesaAmount { get; private set; }
        public string? MpesaCode { get; private set; }
        public string PaymentMethod { get; private set; } = string.Empty;
        public decimal AmountPaid { get; private set; }
        public decimal OutstandingBalance { get; private set; }
        public decimal ChangeGiven { get; private set; }

        /// <summary>
        /// Starts a checkout for a cart that has not been saved. InitializeComponent must run first
        /// because every later step touches its controls, and the fields must be assigned before
        /// InitializeCheckout reads them. The checkout starts with cash selected and
        /// _paymentBalance equal to grandTotal.
        /// </summary>
        public CheckoutPaymentForm(List<SaleItem> cart, decimal subTotal, decimal discount, decimal grandTotal, int userId, int? customerId, string? customerName, string? customerPhone, bool isFromUnpaidSale = false, bool requireFullPayment = false)
        {
            InitializeComponent();

            DalriZo.UI.DataGridViewTheme.Apply(dgvSaleItems);

            // Card styling depends only on panel sizes, not sale data, so it can run before the
            // fields are assigned.
            InitializePaymentMethodCards();

            _cart = cart;
            _subTotal = subTotal;
            _discount = discount;
            _grandTotal = grandTotal;
            _paymentBalance = grandTotal;
            _userId = userId;
            _customerId = customerId;
            _customerName = customerName;
            _customerPhone = customerPhone;
            _isFromUnpaidSale = isFromUnpaidSale;
            _requireFullPayment = requireFullPayment;
            // The timer is readonly, so each constructor must create it; the 3000 ms interval
            // gives one tick every three seconds.
            _stkTimer = new System.Windows.Forms.Timer();
            _stkTimer.Interval = 3000;
            
            // Default method label; InitializePaymentSection sets the same value again during
            // InitializeCheckout.
            PaymentMethod = "Cash";

            InitializeCheckout();
            
            // The customer button is wired only for a new cart; the existing-sale constructor
            // disables it instead.
            btnCustomerAction.Click += btnCustomerAction_Click;

            // Tick is attached last, after the panels are loaded, and nothing fires until
            // BeginStkSession starts the timer.
            _stkTimer.Tick += StkTimer_Tick;

        }

        /// <summary>
        /// Opens the unpaid remainder of a saved sale. It throws InvalidOperationException when the
        /// sale is missing, has a Balance of zero or less, or has no items, so the caller must
        /// catch it. For example, a sale with Total 1000 and Balance 400 loads with _grandTotal
        /// 1000 and _paymentBalance 400, and only the 400 can be collected.
        /// </summary>
        public CheckoutPaymentForm(int saleId, int userId)
        {
            InitializeComponent();
            // The customer is fixed by the saved sale, so the change-customer button is turned
            // off.
            btnCustomerAction.Enabled = false;
            DalriZo.UI.DataGridViewTheme.Apply(dgvSaleItems);
            InitializePaymentMethodCards();

            _stkTimer = new System.Windows.Forms.Timer();
            _stkTimer.Interval = 3000;

            // The sale and its items are fetched and checked before any total is assigned, so a
            // rejected sale throws before the form holds any of its figures.
            var sale = SalesService.GetSaleById(saleId);

            if (sale == null)
            {
                throw new InvalidOperationException("The selected sale could not be found.");
            }

            // This is the important validation.
            // Only sales with outstanding balance should reach this form.
            if (sale.Balance <= 0)
            {
                throw new InvalidOperationException("This sale has already been fully paid.");
            }

            var saleItems = SalesService.GetSaleItems(saleId);

            // Null and empty item lists are both rejected, so _cart is never empty for a saved
            // sale.
            if (saleItems == null || saleItems.Count == 0)
            {
                throw new InvalidOperationException("The selected sale has no sale items.");
            }

            // Existing-sale mode: _existingSaleId identifies the sale, and _isFromPartialSale is
            // set even when nothing has been paid on it yet, since only Balance greater than zero
            // is required.
            _existingSaleId = saleId;
            _isFromPartialSale = true;
            _isFromUnpaidSale = false;

            _userId = userId;
            _cart = saleItems;

            // This is NOT a new customer POS checkout.
            // It is an existing sale checkout.
            //Therefore, customer ID is null, but name and phone are available for record keeping.

            _customerId = null;
            _customerName = sale.CustomerName ?? string.Empty;
            _customerPhone = sale.CustomerPhone ?? string.Empty;

            // The totals come straight from the saved sale; Balance, not Total, becomes what this
            // checkout collects.
            _subTotal = sale.SubTotal;
            _discount = sale.Discount;
            _grandTotal = sale.Total;
            _paymentBalance = sale.Balance;

            // Nothing has been collected in this session yet, so the amounts start at zero
            // whatever the sale received earlier.
            AmountPaid = 0;
            CashAmount = 0;
            MpesaAmount = 0;

            // Only the outstanding balance can be paid in this checkout.
            OutstandingBalance = _paymentBalance;
            ChangeGiven = 0;

            // Follows the same order as InitializeCheckout: customer panel, sale summary, cash
            // selection, then summary refresh.
            LoadCustomerInformation();
            LoadSaleSummary();

            SelectCashPayment();
            UpdatePaymentSummary();

            _stkTimer.Tick += StkTimer_Tick;
        }

        /// <summary>
        /// Runs customer, then sale, then payment, so the payment summary is refreshed after the
        /// sale figures are loaded.
        /// </summary>
        private void InitializeCheckout()
        {
            InitializeCustomerSection();
            InitializeSaleSection();
            InitializePaymentSection();
        }

        #region Checkout Methods
        private void InitializeCustomerSection()
        {
            LoadCustomerInformation();
        }

        private void InitializeSaleSection()
        {
            LoadSaleSummary();
        }

        /// <summary>
        /// Sets PaymentMethod to "Cash" again, selects the cash card and then refreshes the totals
        /// so the summary reflects the selection.
        /// </summary>
        private void InitializePaymentSection()
        {
            PaymentMethod = "Cash";
            SelectCashPayment();
            UpdatePaymentSummary();
        }

        /// <summary>
        /// Formatting of various panels to create a nice Interface 
        /// </summary>
        #region FORMATTING

        private void InitializePaymentMethodCards()
        {
            // All three method panels get the same rounded clip, hand-drawn border and hover
            // tracking.
            ConfigurePaymentMethodCard(pnlCashMethod);
            ConfigurePaymentMethodCard(pnlMpesaMethod);
            ConfigurePaymentMethodCard(pnlMixedMethod);
        }

        /// <summary>
        /// The native border is turned off because PaymentCard_Paint draws its own. Each handler is
        /// removed before it is added so a repeated call does not attach it twice, which would run
        /// it twice per event.
        /// </summary>
        private void ConfigurePaymentMethodCard(Panel panel)
        {
            panel.BorderStyle = BorderStyle.None;
            panel.Cursor = Cursors.Hand;
            ApplyPaymentCardShape(panel);

            panel.Paint -= PaymentCard_Paint;
            panel.Paint += PaymentCard_Paint;

            panel.Resize -= PaymentCard_Resize;
            panel.Resize += PaymentCard_Resize;

            AttachPaymentCardMouseEvents(panel, panel);
        }

        /// <summary>
        /// Clips the panel to a rounded rectangle through Region, so the pixels outside the corner
        /// arcs are neither drawn nor hit by the mouse. Zero-size panels are skipped, and
        /// PaymentCard_Resize calls this again once a real size arrives. For example, a 180x40
        /// panel gets a radius of min(12, 20) = 12, and a 30x16 panel gets min(12, 8) = 8.
        /// </summary>
        private void ApplyPaymentCardShape(Panel panel)
        {
            if (panel.Width <= 0 || panel.Height <= 0)
            {
                return;
            }

            int radius = Math.Min(
                PaymentCardCornerRadius,
                Math.Min(panel.Width, panel.Height) / 2);

            using GraphicsPath path = CreateRoundedRectanglePath(
                new Rectangle(0, 0, panel.Width, panel.Height),
                radius);

            panel.Region = new Region(path);
        }

        /// <summary>
        /// Builds a closed path of four quarter arcs, clockwise from the top-left corner, with
        /// GraphicsPath joining each arc to the next by a straight edge. The caller owns and
        /// disposes the path. The radius must be at most half the shorter side or opposite arcs
        /// overlap; both callers clamp it that way.
        /// </summary>
        private GraphicsPath CreateRoundedRectanglePath(Rectangle bounds, int radius)
        {
            GraphicsPath path = new GraphicsPath();
            int diameter = radius * 2;

            Rectangle arcRectangle = new Rectangle(
                bounds.X,
                bounds.Y,
                diameter,
                diameter);

            // Rectangle is a struct, so changing arcRectangle's X and Y below moves the same
            // diameter-sized box to each corner in turn: top-left at 180°, top-right at 270°,
            // bottom-right at 0° and bottom-left at 90°.
            path.AddArc(arcRectangle, 180, 90);

            arcRectangle.X = bounds.Right - diameter;
            path.AddArc(arcRectangle, 270, 90);

            arcRectangle.Y = bounds.Bottom - diameter;
            path.AddArc(arcRectangle, 0, 90);

            arcRectangle.X = bounds.X;
            path.AddArc(arcRectangle, 90, 90);

            // Closes the gap from the end of the bottom-left arc back to the start of the first
            // arc.
            path.CloseFigure();

            return path;
        }

        /// <summary>
        /// The Region is fixed in pixels, so a resized card keeps its old clip until it is rebuilt
        /// here; Invalidate then repaints the border at the new size.
        /// </summary>
        private void PaymentCard_Resize(object? sender, EventArgs e)
        {
            if (sender is not Panel panel)
            {
                return;
            }

            ApplyPaymentCardShape(panel);
            panel.Invalidate();
        }

        /// <summary>
        /// Picks the border colour with selection first, then hover, then normal. Panels of 1 pixel
        /// or less are skipped because the inset rectangle below would have zero or negative size.
        /// </summary>
        private void PaymentCard_Paint(object? sender, PaintEventArgs e)
        {
            if (sender is not Panel panel)
            {
                return;
            }

            if (panel.Width <= 1 || panel.Height <= 1)
            {
                return;
            }

            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            Color borderColor;

            if (IsSelectedPaymentCard(panel))
            {
                borderColor = _paymentCardSelectedBorderColor;
            }
            else if (_hoveredPaymentCard == panel)
            {
                borderColor = _paymentCardHoverBorderColor;
            }
            else
            {
                borderColor = _paymentCardNormalBorderColor;
            }

            using Pen borderPen = new Pen(borderColor, 1.5f);

            // The radius comes from the full panel size, the same as the clip, so the border arcs
            // follow the clipped corners.
            int cornerRadius = Math.Min(
                PaymentCardCornerRadius,
                Math.Min(panel.Width, panel.Height) / 2);

            using GraphicsPath path = CreateRoundedRectanglePath(
                new Rectangle(
                    1,
                    1,
                    panel.Width - 2,
                    panel.Height - 2),
                cornerRadius);

            // The path is inset one pixel on each side so the 1.5-pixel pen, which is centred on
            // the path, is not cut off at the Region's edge; for example, a 100x40 card gets a
            // 98x38 border rectangle at (1,1).
            e.Graphics.DrawPath(borderPen, path);
        }

        /// <summary>
        /// Hooks enter and leave on the card and, recursively, on every child, because the pointer
        /// over a label or picture inside the card raises events on that child, not on the card.
        /// Handlers are removed first so a repeated call does not add them twice.
        /// </summary>
        private void AttachPaymentCardMouseEvents(Control control, Panel paymentCard)
        {
            control.MouseEnter -= PaymentCard_MouseEnter;
            control.MouseEnter += PaymentCard_MouseEnter;

            control.MouseLeave -= PaymentCard_MouseLeave;
            control.MouseLeave += PaymentCard_MouseLeave;

            foreach (Control child in control.Controls)
            {
                AttachPaymentCardMouseEvents(child, paymentCard);
            }
        }

        /// <summary>
        /// Reset, then refresh the controls, then the summary, matching InitializeMpesaPayment so
        /// the summary shows the reset values.
        /// </summary>
        private void InitializeCashPayment()
        {
            ResetCashPaymentState();
            UpdateCashPaymentControls();
            UpdatePaymentSummary();
        }

        /// <summary>
        /// Clears payment figures and push tracking, puts the push panel back to Ready, and
        /// refreshes the summary last so it shows the cleared values.
        /// </summary>
        private void InitializeMpesaPayment()
        {
            ResetMpesaPaymentState();
            UpdateMpesaPaymentControls();
            UpdatePaymentSummary();
        }

        /// <summary>
        /// Does nothing while IsCheckoutLocked returns true, so a locked checkout keeps its amounts
        /// and push id. Otherwise every amount goes to zero, OutstandingBalance returns to
        /// _paymentBalance, and clearing _checkoutRequestId ends the active-push state; the timer
        /// itself is stopped only by EndStkSession.
        /// </summary>
        private void ResetMpesaPaymentState()
        {
            if (IsCheckoutLocked())
            {
                return;
            }

            CashAmount = 0;
            MpesaAmount = 0;
            MpesaCode = null;
            AmountPaid = 0;
            OutstandingBalance = _paymentBalance;
            ChangeGiven = 0;

            _checkoutRequestId = null;
            _stkElapsedSeconds = 0;
        }

        /// <summary>
        /// Shows "0" as the push amount, clears the code box and shows the Ready wording.
        /// </summary>
        private void UpdateMpesaPaymentControls()
        {
            txtMpesaAmount.Text = "0";
            txtmpesaCode.Clear();
            SetStkState(StkState.Ready);
        }

        /// <summary>
        /// Only sets the text of four labels; session state and the timer are handled by
        /// BeginStkSession and EndStkSession, not here. A value with no matching case leaves the
        /// labels unchanged.
        /// </summary>
        private void SetStkState(StkState state)
        {
            switch (state)
            {
                case StkState.Ready:
                    lblTransactionStatusValue.Text = "Waiting to Send";
                    lblPushStatusTitle.Text = "Ready";
                    lblPushStatusMessage.Text =
                        "Send an STK Push to begin the M-PESA payment.";
                    lblPushInformation.Text =
                        "The customer will receive an M-PESA prompt after the request is sent.";
                    break;

                case StkState.Sending:
                    lblTransactionStatusValue.Text = "Sending";
                    lblPushStatusTitle.Text = "Sending Request";
                    lblPushStatusMessage.Text =
                        "Contacting Safaricom. Please wait...";
                    lblPushInformation.Text =
                        "Sending the payment request to Safaricom. Please wait...";
                    break;

                case StkState.Waiting:
                    lblTransactionStatusValue.Text = "Pending";
                    lblPushStatusTitle.Text = "Waiting for PIN";
                    lblPushStatusMessage.Text =
                        "Ask the customer to complete the payment prompt on their phone.";
                    lblPushInformation.Text =
                        "The customer should enter their M-PESA PIN on their phone to authorize payment.";
                    break;

                case StkState.Success:
                    lblTransactionStatusValue.Text = "Successful";
                    lblPushStatusTitle.Text = "Payment Received";
                    lblPushStatusMessage.Text =
                        "The M-PESA payment was received successfully.";
                    lblPushInformation.Text =
                        "Payment has been confirmed successfully. You may now complete the sale.";
                    break;

                case StkState.Failed:
                    lblTransactionStatusValue.Text = "Failed";
                    lblPushStatusTitle.Text = "Transaction Failed";
                    lblPushStatusMessage.Text =
                        "The customer cancelled the request or the payment failed.";
                    lblPushInformation.Text =
                        "The payment request failed. Verify the phone number and try again.";
                    break;

                case StkState.TimedOut:
                    lblTransactionStatusValue.Text = "Timed Out";
                    lblPushStatusTitle.Text = "Request Expired";
                    lblPushStatusMessage.Text =
                        "No response was received before the request timed out.";
                    lblPushInformation.Text =
                        "The customer did not respond before the request expired. Send another STK Push if necessary.";
                    break;

                case StkState.Cancelled:
                    lblTransactionStatusValue.Text = "Cancelled";
                    lblPushStatusTitle.Text = "Monitoring Stopped";
                    lblPushStatusMessage.Text =
                        "STK Push monitoring has been cancelled.";
                    lblPushInformation.Text =
                        "The STK Push monitoring has been cancelled. You may send a new request at any time.";
                    break;
            }
        }

        /// <summary>
        /// Stopping before starting restarts the three-second interval from zero even if a push was
        /// already being watched, and the new id replaces the old one, so only the latest push is
        /// tracked.
        /// </summary>
        private void BeginStkSession(string checkoutRequestId)
        {
            _stkTimer.Stop();

            _checkoutRequestId = checkoutRequestId;
            _stkElapsedSeconds = 0;

            _stkTimer.Start();
        }

        /// <summary>
        /// Stops polling and clears the id so HasActiveStkSession turns false and a new push can
        /// pass ValidateStkRequest.
        /// </summary>
        private void EndStkSession()
        {
            _stkTimer.Stop();
            _checkoutRequestId = null;
            _stkElapsedSeconds = 0;
        }

        /// <summary>
        /// An id that is null, empty or whitespace counts as no session.
        /// </summary>
        private bool HasActiveStkSession()
        {
            return !string.IsNullOrWhiteSpace(_checkoutRequestId);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, which shows one warning and
        /// returns false: active push, nothing owed, no phone, phone not normalisable, settings not
        /// configured, and settings not loadable. On success _stkSettings holds freshly loaded
        /// settings. The phone is only tested here; the normalised form is not kept.
        /// </summary>
        private bool ValidateStkRequest()
        {
            if (HasActiveStkSession())
            {
                CustomMessageBox.ShowBox(
                    "STK Push Already Active",
                    "An STK Push request is already in progress. Please wait for it to complete or cancel it before sending another request.",
                    CustomMessageType.Warning);

                return false;
            }

            // Zero or a negative balance both count as nothing left to collect.
            if (OutstandingBalance <= 0)
            {
                CustomMessageBox.ShowBox(
                    "No Outstanding Balance",
                    "The sale has already been fully paid. There is no remaining balance for an STK Push.",
                    CustomMessageType.Warning);

                return false;
            }

            if (string.IsNullOrWhiteSpace(_customerPhone))
            {
                CustomMessageBox.ShowBox(
                    "Customer Phone Required",
                    "Please choose a customer before sending payment to customer's phone.",
                    CustomMessageType.Warning);

                return false;
            }

            if (NormalizePhoneNumber(_customerPhone) == null)
            {
                CustomMessageBox.ShowBox(
                    "Invalid Phone Number",
                    "The customer's phone number is not in a valid format for M-PESA STK Push.",
                    CustomMessageType.Warning);

                return false;
            }

            if (!StkSettingsService.IsConfigured())
            {
                CustomMessageBox.ShowBox(
                    "STK Push Not Configured",
                    "Please configure M-PESA STK Push settings before sending an STK Push request.",
                    CustomMessageType.Warning);

                return false;
            }

            // Settings are read again on every validation, so changes made while the form is open
            // are used by the next push.
            _stkSettings = StkSettingsService.GetSettings();

            if (_stkSettings == null)
            {
                CustomMessageBox.ShowBox(
                    "STK Settings Unavailable",
                    "The M-PESA STK Push settings could not be loaded. Please Setup the STK configuration.",
                    CustomMessageType.Warning);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns local forms into a 12-character number beginning with "254": a leading "0" is
        /// replaced by "254", a leading "7" gets "254" in front, and any other input must already
        /// be in full form. It returns null for blank input or any result that fails the length or
        /// prefix test. For example, "0" followed by nine digits becomes "254" plus those nine
        /// digits, 12 characters, while a leading "+" form is 13 characters and is rejected.
        /// </summary>
        private string? NormalizePhoneNumber(string? phoneNumber)
        {
            if (string.IsNullOrWhiteSpace(phoneNumber))
            {
                return null;
            }

            // Trimming comes before the prefix checks so leading spaces cannot hide the "0" or
            // "7".
            phoneNumber = phoneNumber.Trim();

            if (phoneNumber.StartsWith("0"))
            {
                phoneNumber = "254" + phoneNumber.Substring(1);
            }
            else if (phoneNumber.StartsWith("7"))
            {
                phoneNumber = "254" + phoneNumber;
            }

            if (phoneNumber.Length != 12 || !phoneNumber.StartsWith("254"))
            {
                return null;
            }

            return phoneNumber;
        }

        #endregion

        /// <summary>
        /// End region for Checkout methods to enable better organization 
        /// </summary>
        #endregion
    }
}
