/*
 * Turns the cashier's choice of payment method and the typed amounts into paid, balance and change
 * figures, keeps the on-screen summary in step, and hands the outcome to the caller as a
 * CheckoutResultData when the dialog closes. Clicking a method card sets PaymentMethod, reshapes
 * the entry panel and refreshes the summary, and each amount box recalculates against
 * _paymentBalance as it changes. A mobile-money prompt is sent once, then a timer polls its status
 * until success, failure, timeout or cancel. Success fills in the M-PESA amount and sets
 * _checkoutLocked, which then blocks method changes, payment resets and both cancel buttons.
 * Completing the sale validates the entries for the chosen method, sets Result to Paid or Partial,
 * builds the result and closes with OK.
 */
using DalriZo.Models;
using DalriZo.Services;

namespace DalriZo.Forms
{
    public partial class CheckoutPaymentForm : Form
    {
        /// <summary>
        /// Returns null without calling the service when no STK settings exist or the customer
        /// phone cannot be normalized. Otherwise it requests the current OutstandingBalance, so the
        /// amount sent is whatever the summary shows at the moment of the click. The caller treats
        /// a null or blank return as a failed send.
        /// </summary>
        private async Task<string?> SendStkRequestAsync()
        {
            if (_stkSettings == null)
            {
                return null;
            }

            var phoneNumber = NormalizePhoneNumber(_customerPhone);
            if (phoneNumber == null)
            {
                return null;
            }

            return await StkService.SendStkPush(phoneNumber, OutstandingBalance, _stkSettings);
        }

        /// <summary>
        /// Runs once per timer tick. It adds the tick interval to the elapsed total and gives up
        /// with TimedOut before querying once the limit is reached. Otherwise it maps the service
        /// status to a poll result and applies that result to the screen.
        /// </summary>
        private async Task<StkPollResult> PollStkStatusAsync()
        {
            // Elapsed time is counted before the timeout check, so the tick that reaches the limit
            // ends the session without a final status query.
            IncrementPollingTime();

            if (HasTimedOut())
            {
                EndStkSession();
                SetStkState(StkState.TimedOut);
                return StkPollResult.Failed;
            }

            var status = await QueryStkStatusAsync();
            var pollResult = TranslatePollResult(status);

            await HandlePollResult(pollResult);
            return pollResult;
        }

        private void IncrementPollingTime()
        {
            // This divides whole milliseconds by 1000 with integer division. A 3000 ms interval
            // adds 3 per tick and a 2500 ms interval adds 2, while any interval under 1000 ms adds
            // 0.
            _stkElapsedSeconds += _stkTimer.Interval / 1000;
        }

        private bool HasTimedOut()
        {
            // Reaching the limit exactly counts as timed out, because the comparison is >= rather
            // than >.
            return _stkElapsedSeconds >= StkTimeoutSeconds;
        }

        /// <summary>
        /// Null here means no answer yet. It is returned when there is no active session or the
        /// settings are missing, and TranslatePollResult maps null to Pending rather than Failed.
        /// </summary>
        private async Task<string?> QueryStkStatusAsync()
        {
            if (!HasActiveStkSession())
            {
                return null;
            }

            if (_stkSettings == null)
            {
                return null;
            }

            return await StkService.CheckStkStatus(
                _checkoutRequestId!,
                _stkSettings
            );
        }

        /// <summary>
        /// Matching ignores surrounding spaces and letter case, so " success " counts as Success.
        /// Blank and unrecognised statuses are treated as Pending, so only an explicit FAILED or
        /// the timeout ends polling without a payment.
        /// </summary>
        private StkPollResult TranslatePollResult(string? status)
        {
            if (string.IsNullOrWhiteSpace(status))
            {
                return StkPollResult.Pending;
            }

            switch (status.Trim().ToUpperInvariant())
            {
                case "SUCCESS":
                    return StkPollResult.Success;

                case "FAILED":
                    return StkPollResult.Failed;

                case "PENDING":
                default:
                    return StkPollResult.Pending;
            }
        }

        /// <summary>
        /// Pending only keeps the waiting state, so the next tick polls again. Success and Failed
        /// both end the session first, which makes later ticks return at once.
        /// </summary>
        private async Task HandlePollResult(StkPollResult pollResult)
        {
            switch (pollResult)
            {
                case StkPollResult.Pending:
                    SetStkState(StkState.Waiting);
                    break;

                case StkPollResult.Success:
                    EndStkSession();
                    SetStkState(StkState.Success);
                    // Mobile money is credited with whatever the cash leaves unpaid, not with an
                    // amount reported by the service. With a balance of 1,000 and 300 in cash, 700
                    // is recorded; if cash already covers the balance, the amount is clamped to 0.
                    var remainingMpesa = _paymentBalance - CashAmount;
                    if (remainingMpesa < 0)
                        remainingMpesa = 0;
                    MpesaAmount = remainingMpesa;
                    // Assigning the text raises txtMpesaAmount_TextChanged, which recalculates for
                    // Split and Mpesa. The branch below then recalculates from the same text and
                    // uses the mobile-money-only calculation for every method except Split. For
                    // example, 700.5 is written as "700.5" and 700 as "700".
                    txtMpesaAmount.Text = MpesaAmount.ToString("0.##");
                    if (PaymentMethod == "Split")
                        CalculateSplitPayment();
                    else
                        CalculateMpesaPayment();
                    UpdatePaymentSummary();
                    // Locking comes last, after the figures are final, so the read-only amount
                    // boxes hold the settled values.
                    LockSuccessfulStkPayment();
                    break;

                case StkPollResult.Failed:
                    EndStkSession();
                    SetStkState(StkState.Failed);
                    break;
            }
            await Task.CompletedTask;
        }

/// <summary>
/// Sets both flags. _stkPaymentCompleted lets cash validation pass without a typed cash amount.
/// _checkoutLocked blocks method switching, payment resets and both cancel buttons.
/// </summary>
private void LockSuccessfulStkPayment()
{
    _stkPaymentCompleted = true;
    _checkoutLocked = true;

    txtCashAmount.ReadOnly = true;
    txtMpesaAmount.ReadOnly = true;
    btnSendPush.Enabled = false;
}

private bool IsCheckoutLocked()
{
    return _checkoutLocked;
}

        #region payment and state resetting private

        /// <summary>
        /// Does nothing once an STK payment is locked, so a received mobile-money payment cannot be
        /// wiped. Otherwise it zeroes every payment figure and puts the whole _paymentBalance back
        /// as outstanding. The text boxes are left alone here; UpdateCashPaymentControls resets
        /// them.
        /// </summary>
        private void ResetCashPaymentState()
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
        }

        /// <summary>
        /// Setting the cash text to "0" raises txtCashAmount_TextChanged, which recalculates and
        /// refreshes the summary from the new text.
        /// </summary>
        private void UpdateCashPaymentControls()
        {
            txtCashAmount.Text = "0";
            txtmpesaCode.Clear();
        }

        #endregion

        private void LoadCustomerInformation()
        {
            UpdateCustomerCard();
        }

        /// <summary>
        /// A blank name or phone falls back to placeholder text. A customer with an id shows as
        /// existing when an unpaid sale is reopened and as registered otherwise; without an id the
        /// card always reads walk-in.
        /// </summary>
        private void UpdateCustomerCard()
        {
            lblCustomerName.Text = string.IsNullOrWhiteSpace(_customerName)
                ? "Walk-in Customer"
                : _customerName;

            lblCustomerPhone.Text = string.IsNullOrWhiteSpace(_customerPhone)
                ? "N/A"
                : _customerPhone;

            lblPhoneNumberValue.Text = string.IsNullOrWhiteSpace(_customerPhone)
                ? "N/A"
                : _customerPhone;

            if (_customerId.HasValue)
            {
                lblCustomerStatus.Text = _isFromUnpaidSale
                    ? "EXISTING CUSTOMER"
                    : "REGISTERED CUSTOMER";

                return;
            }

            lblCustomerStatus.Text = "WALK-IN CUSTOMER";
        }

        private void LoadSaleSummary()
        {
            UpdateSaleSummaryCard();
        }

        /// <summary>
        /// Clears the grid before refilling it from _cart, so repeated calls do not duplicate rows.
        /// The discount gets a minus sign only when it is positive; zero or a negative value shows
        /// as KES 0.00.
        /// </summary>
        private void UpdateSaleSummaryCard()
        {
            lblSubtotalValue.Text = $"KES {_subTotal:N2}";

            lblDiscountValue.Text = _discount > 0
                ? $"-KES {_discount:N2}"
                : "KES 0.00";

            lblGrandTotalValue.Text = $"KES {_grandTotal:N2}";

            dgvSaleItems.Rows.Clear();

            foreach (var item in _cart)
            {
                // The line amount is price times quantity. For example, 2 items at 150.00 show KES
                // 300.00, formatted with the current culture's separators.
                var amount = item.Price * item.Quantity;

                dgvSaleItems.Rows.Add(
                    item.ProductName,
                    item.Quantity,
                    $"KES {amount:N2}"
                );
            }
        }

        #region payment methods

        /// <summary>
        /// Switches to cash-only entry. The cash amount and change are shown, the mobile-money
        /// amount and reference are hidden, and any typed code is cleared.
        /// </summary>
        private void SelectCashPayment()
        {
            PaymentMethod = "Cash";

            HighlightSelectedPaymentMethod(pnlCashMethod);
            ShowPaymentEntryPanel();

            ConfigurePaymentEntry(
                showCashAmount: true,
                showMpesaAmount: false,
                showReference: false,
                showChange: true,
                showInformation: true
            );

            lblCashAmount.Text = "Cash Amount";         

            txtmpesaCode.Clear();

            InitializeCashPayment();
        }

        private void SelectMpesaPayment()
        {
            PaymentMethod = "Mpesa";

            HighlightSelectedPaymentMethod(pnlMpesaMethod);
            ShowPaymentEntryPanel();

            ConfigurePaymentEntry(
                showCashAmount: false,
                showMpesaAmount: true,
                showReference: true,
                showChange: false,
                showInformation: true
            );

            // The cash box is hidden in this mode, so its text is forced to 0. That raises
            // txtCashAmount_TextChanged, which runs the cash calculation because PaymentMethod is
            // no longer Split.
            txtCashAmount.Text = "0";          

            InitializeMpesaPayment();
        }

        /// <summary>
        /// Unlike the other two selections, this one leaves both amount boxes and the code as they
        /// are and runs no calculation. The figures stay as last computed until one of the boxes
        /// changes.
        /// </summary>
        private void SelectSplitPayment()
        {
            PaymentMethod = "Split";

            HighlightSelectedPaymentMethod(pnlMixedMethod);
            ShowPaymentEntryPanel();

            ConfigurePaymentEntry(
                showCashAmount: true,
                showMpesaAmount: true,
                showReference: true,
                showChange: true,
                showInformation: true
            );
        }

        private void HighlightSelectedPaymentMethod(Panel selectedPanel)
        {
            SetSelectedPaymentCard(selectedPanel);
        }

        private void ResetPaymentMethodCards()
        {
            ResetPaymentCard(pnlCashMethod);
            ResetPaymentCard(pnlMpesaMethod);
            ResetPaymentCard(pnlMixedMethod);
        }

/// <summary>
/// Returns a card to its unselected look. Invalidate queues a repaint so the new colour shows
/// straight away.
/// </summary>
private void ResetPaymentCard(Panel panel)
{
    panel.BorderStyle = BorderStyle.None;
    panel.BackColor = _paymentCardNormalBackColor;
    panel.Cursor = Cursors.Hand;
    panel.Invalidate();
}

/// <summary>
/// Resets all three cards before highlighting one, so exactly one card carries the selected colour
/// after each call.
/// </summary>
private void SetSelectedPaymentCard(Panel panel)
{
    ResetPaymentMethodCards();
    panel.BorderStyle = BorderStyle.None;
    panel.BackColor = _paymentCardSelectedBackColor;
    panel.Cursor = Cursors.Hand;
    panel.Invalidate();
}

/// <summary>
/// Child controls inside a card raise this event too, so the sender is walked up to its card. The
/// selected card keeps its selected colour instead of taking the hover colour.
/// </summary>
private void PaymentCard_MouseEnter(object? sender, EventArgs e)
{
    if (sender is not Control control)
    {
        return;
    }

    var card = FindPaymentMethodCard(control);
    if (card == null)
    {
        return;
    }

    _hoveredPaymentCard = card;

    if (!IsSelectedPaymentCard(card))
    {
        card.BackColor = _paymentCardHoverBackColor;
    }

    card.Invalidate();
}

private void PaymentCard_MouseLeave(object? sender, EventArgs e)
{
    if (sender is not Control control)
    {
        return;
    }

    var card = FindPaymentMethodCard(control);
    if (card == null)
    {
        return;
    }

    // The hover reference is cleared only if it still points at this card. Leaving one card after
    // already entering another therefore keeps the newer hover.
    if (ReferenceEquals(_hoveredPaymentCard, card))
    {
        _hoveredPaymentCard = null;
    }

    if (!IsSelectedPaymentCard(card))
    {
        card.BackColor = _paymentCardNormalBackColor;
    }

    card.Invalidate();
}

        /// <summary>
        /// Walks from the control up through its parents until it meets one of the three method
        /// panels. It returns null when it reaches the top of the tree without finding one, and a
        /// control nested inside a card resolves to that card.
        /// </summary>
        private Panel? FindPaymentMethodCard(Control control)
        {
            for (var current = control; current != null; current = current.Parent!)
            {
                if (ReferenceEquals(current, pnlCashMethod))
                {
                    return pnlCashMethod;
                }

                if (ReferenceEquals(current, pnlMpesaMethod))
                {
                    return pnlMpesaMethod;
                }

                if (ReferenceEquals(current, pnlMixedMethod))
                {
                    return pnlMixedMethod;
                }
            }

            return null;
        }

        private void ShowPaymentEntryPanel()
        {
            pnlCashEntry.Visible = true;
        }

        /// <summary>
        /// Selection is derived from PaymentMethod rather than from colours. This lets the hover
        /// handlers restore the right look even after a method change.
        /// </summary>
        private bool IsSelectedPaymentCard(Panel panel)
        {
            if (PaymentMethod == "Cash" && ReferenceEquals(panel, pnlCashMethod))
                return true;

            if (PaymentMethod == "Mpesa" && ReferenceEquals(panel, pnlMpesaMethod))
                return true;

            return PaymentMethod == "Split" && ReferenceEquals(panel, pnlMixedMethod);
        }

        private void ConfigurePaymentEntry(
            bool showCashAmount,
            bool showMpesaAmount,
            bool showReference,
            bool showChange,
            bool showInformation)
        {
            pnlCashAmount.Visible = showCashAmount;
            pnlMpesaAmount.Visible = showMpesaAmount;
            pnlReferenceRow.Visible = showReference;
            pnlChangePanel.Visible = showChange;
            pnlInformationRow.Visible = showInformation;
        }

        #endregion

        #region payment calculations

        /// <summary>
        /// Unparsable or negative input counts as 0, so clearing the box shows the full balance as
        /// outstanding. Cash beyond the balance becomes change: with a balance of 850 and 1,000
        /// typed, OutstandingBalance ends at 0 and ChangeGiven at 150.
        /// </summary>
        private void CalculateCashPayment()
        {
            if (!decimal.TryParse(txtCashAmount.Text.Trim(), out decimal cashAmount))
            {
                cashAmount = 0;
            }

            if (cashAmount < 0)
            {
                cashAmount = 0;
            }

            CashAmount = cashAmount;
            AmountPaid = CashAmount;
            OutstandingBalance = _paymentBalance - AmountPaid;

            if (OutstandingBalance < 0)
            {
                ChangeGiven = Math.Abs(OutstandingBalance);
                OutstandingBalance = 0;
                // The change goes back to the customer, so only what stays in the till is paid.
                CashAmount -= ChangeGiven;
                AmountPaid -= ChangeGiven;
                return;
            }

            ChangeGiven = 0;
        }

        /// <summary>
        /// Both boxes are parsed the same lenient way and added together, and an overpayment from
        /// either part is reported as change. For example, a balance of 1,000 with 400 cash and 700
        /// mobile money gives AmountPaid 1,000 (cash 300), outstanding 0 and change 100.
        /// </summary>
        private void CalculateSplitPayment()
        {
            if (!decimal.TryParse(
                    txtCashAmount.Text.Trim(), out decimal cashAmount))
            {
                cashAmount = 0;
            }

            if (!decimal.TryParse(
                    txtMpesaAmount.Text.Trim(), out decimal mpesaAmount))
            {
                mpesaAmount = 0;
            }

            if (cashAmount < 0)
            {
                cashAmount = 0;
            }

            if (mpesaAmount < 0)
            {
                mpesaAmount = 0;
            }

            CashAmount = cashAmount;
            MpesaAmount = mpesaAmount;
            AmountPaid = CashAmount + MpesaAmount;
            OutstandingBalance = _paymentBalance - AmountPaid;

            if (OutstandingBalance < 0)
            {
                ChangeGiven = Math.Abs(OutstandingBalance);
                OutstandingBalance = 0;
                // The change goes back to the customer, so only what stays in the till is paid.
                CashAmount -= ChangeGiven;
                AmountPaid -= ChangeGiven;
                return;
            }

            ChangeGiven = 0;
        }

        /// <summary>
        /// Mobile money alone never produces change; an overpayment only clamps the outstanding
        /// balance to 0. With a balance of 500 and 600 entered, AmountPaid stays 600 and
        /// ChangeGiven is 0.
        /// </summary>
        private void CalculateMpesaPayment()
        {
            if (!decimal.TryParse(
                    txtMpesaAmount.Text.Trim(), out decimal mpesaAmount))
            {
                mpesaAmount = 0;
            }

            if (mpesaAmount < 0)
            {
                mpesaAmount = 0;
            }

            MpesaAmount = mpesaAmount;
            AmountPaid = MpesaAmount;
            OutstandingBalance = _paymentBalance - AmountPaid;

            if (OutstandingBalance < 0)
            {
                OutstandingBalance = 0;
            }

            ChangeGiven = 0;
        }

        #endregion

        #region UI Update

        /// <summary>
        /// The status comes from the computed figures. Nothing outstanding means full payment, a
        /// partial amount with a balance left means partial, and nothing paid means awaiting. The
        /// due date and notes are editable only for a partial payment; in the other two states they
        /// are unticked and cleared, so BuildCheckoutResult then records no due date or notes.
        /// </summary>
        private void UpdatePaymentSummary()
        {
            lblPaymentMethodValue.Text = PaymentMethod;
            lblAmountPaidValue.Text = $"KES {AmountPaid:N2}";
            lblBalanceValue.Text = $"KES {OutstandingBalance:N2}";
            lblChangeAmount.Text = $"KES {ChangeGiven:N2}";

            if (OutstandingBalance <= 0)
            {
                lblSaleStatusValue.Text = "Full Payment";

                pnlAdditionalInformationBody.Enabled = false;

                dtpDueDate.Checked = false;
                txtNotes.Clear();

                return;
            }

            if (AmountPaid > 0)
            {
                lblSaleStatusValue.Text = "Partial Payment";

                pnlAdditionalInformationBody.Enabled = true;

                return;
            }

            lblSaleStatusValue.Text = "Awaiting Payment";

            pnlAdditionalInformationBody.Enabled = false;

            dtpDueDate.Checked = false;
            txtNotes.Clear();
        }

        #endregion

        #region Validations

        /// <summary>
        /// Passes as soon as the STK payment has completed, whatever cash was typed. Otherwise it
        /// needs a positive CashAmount, and on failure it puts focus back on the box with its text
        /// selected for retyping.
        /// </summary>
        private bool ValidateCashPayment()
        {          

            if (_stkPaymentCompleted)
            {
                return true;
            }

            if (CashAmount <= 0)
            {
                CustomMessageBox.ShowBox(
                    "Payment Required",
                    "Please enter the cash amount received from the customer.",
                    CustomMessageType.Warning
                );

                txtCashAmount.Focus();
                txtCashAmount.SelectAll();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks only the amount; the reference code is optional when completing the sale.
        /// </summary>
        private bool ValidateMpesaPayment()
        {
            if (MpesaAmount <= 0)
            {
                CustomMessageBox.ShowBox(
                    "Payment Required",
                    "Please enter the M-PESA amount received from the customer.",
                    CustomMessageType.Warning
                );

                txtMpesaAmount.Focus();
                txtMpesaAmount.SelectAll();

                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes if either part is positive. It rejects only the case where both are zero or less,
        /// and then sends focus to the cash box.
        /// </summary>
        private bool ValidateSplitPayment()
        {
            if (CashAmount <= 0 && MpesaAmount <= 0)
            {
                CustomMessageBox.ShowBox(
                    "Payment Required",
                    "Please enter a Cash amount, an M-PESA amount, or both.",
                    CustomMessageType.Warning
                );

                txtCashAmount.Focus();
                txtCashAmount.SelectAll();

                return false;
            }

            return true;
        }

        /// <summary>
        /// A shortfall is blocked only when an unpaid sale is reopened or full payment is demanded;
        /// otherwise a partial payment passes here and is recorded as Partial. For example, a
        /// required full payment with 200 outstanding shows the shortfall and keeps the dialog
        /// open.
        /// </summary>
        private bool ValidateFullPaymentRequired()
        {
            if (!_isFromUnpaidSale && !_requireFullPayment)
            {
                return true;
            }

            if (OutstandingBalance <= 0)
            {
                return true;
            }

            CustomMessageBox.ShowBox(
                "Full Payment Required",
                $"The payment is still short by KES {OutstandingBalance:N2}.\n\n" +
                "Please complete the full payment before completing this sale.",
                CustomMessageType.Warning);

            return false;
        }

        #endregion            

        /// <summary>
        /// All three card click handlers refuse to change the method once an STK payment is locked,
        /// so the figures set on success stay tied to the chosen method. Otherwise each selects its
        /// method and then refreshes the summary.
        /// </summary>
        private void pnlCashMethod_Click(object sender, EventArgs e)
        {

                if (_checkoutLocked)
                {
                    CustomMessageBox.ShowBox(
                        "Payment Locked",
                        "An STK payment has already been completed for this checkout.\n\n" +
                        "Complete the sale before starting another payment.",
                        CustomMessageType.Information
                    );

                    return;
                }

                SelectCashPayment();
                UpdatePaymentSummary();
            }

private void pnlMpesaMethod_Click(object sender, EventArgs e)
{
                if (_checkoutLocked)
                {
                    CustomMessageBox.ShowBox(
                        "Payment Locked",
                        "An STK payment has already been completed for this checkout.\n\n" +
                        "Complete the sale before starting another payment.",
                        CustomMessageType.Information
                    );

                    return;
                }

    SelectMpesaPayment();
    UpdatePaymentSummary();
}

private void pnlMixedMethod_Click(object sender, EventArgs e)
{
                if (_checkoutLocked)
                {
                    CustomMessageBox.ShowBox(
                        "Payment Locked",
                        "An STK payment has already been completed for this checkout.\n\n" +
                        "Complete the sale before starting another payment.",
                        CustomMessageType.Information
                    );

                    return;
                }

    SelectSplitPayment();      
    UpdatePaymentSummary();
}

/// <summary>
/// These forward clicks from other controls to the card handlers, so the same lock check applies
/// however the method is chosen.
/// </summary>
private void CashPaymentControl_Click(object sender, EventArgs e)
{
    pnlCashMethod_Click(sender, e);
}

private void MpesaPaymentControl_Click(object sender, EventArgs e)
{
    pnlMpesaMethod_Click(sender, e);
}

private void SplitPaymentControl_Click(object sender, EventArgs e)
{
    pnlMixedMethod_Click(sender, e);
}

        /// <summary>
        /// Recalculates on every change of the text. Split adds both boxes, and every other method,
        /// Mpesa included, runs the cash calculation from this box.
        /// </summary>
        private void txtCashAmount_TextChanged(object sender, EventArgs e)
        {
            if (PaymentMethod == "Split")
            {
                CalculateSplitPayment();
            }
            else
            {
                CalculateCashPayment();
            }

            UpdatePaymentSummary();
        }

        /// <summary>
        /// In Cash mode a change here does not alter the figures, but the summary is still
        /// refreshed from the existing values.
        /// </summary>
        private void txtMpesaAmount_TextChanged(object sender, EventArgs e)
        {
            if (PaymentMethod == "Split")
            {
                CalculateSplitPayment();
            }
            else if (PaymentMethod == "Mpesa")
            {
                CalculateMpesaPayment();
            }

            UpdatePaymentSummary();
        }

               
        #region private async

        /// <summary>
        /// Validates first, then moves the state to Sending. A returned request id starts the
        /// session and moves to Waiting, while a null or blank id moves to Failed. Polling happens
        /// in the timer tick, not in this handler.
        /// </summary>
        private async void btnSendPush_Click(object? sender, EventArgs e)
        {
            if (!ValidateStkRequest())
            {
                return;
            }

            SetStkState(StkState.Sending);

            var checkoutRequestId = await SendStkRequestAsync();
            if (string.IsNullOrWhiteSpace(checkoutRequestId))
            {
                SetStkState(StkState.Failed);                
                return;
            }

            BeginStkSession(checkoutRequestId);
            SetStkState(StkState.Waiting);
        }

        /// <summary>
        /// A locked checkout refuses to cancel because the payment has already arrived. Otherwise
        /// it ends the session, shows Cancelled and tells the cashier a new push may be sent.
        /// </summary>
        private void btnCancelPush_Click(object? sender, EventArgs e)
        {
            if (IsCheckoutLocked())
            {
                CustomMessageBox.ShowBox(
                    "Payment Already Received",
                    "The M-PESA payment has already been completed and can no longer be cancelled.\n\n" +
                    "Please complete the sale.",
                    CustomMessageType.Information);

                return;
            }

            if (!HasActiveStkSession())
            {
                CustomMessageBox.ShowBox(
                    "No Active STK Push",
                    "There is no active STK Push request to cancel.",
                    CustomMessageType.Information);

                return;
            }

            EndStkSession();
            SetStkState(StkState.Cancelled);

            CustomMessageBox.ShowBox(
                "STK Push Cancelled",
                "STK Push monitoring has been cancelled. You may send a new STK Push when ready.",
                CustomMessageType.Information);
        }

        /// <summary>
        /// Ticks that arrive after the session has ended return at once without querying.
        /// </summary>
        private async void StkTimer_Tick(object? sender, EventArgs e)
        {
            if (!HasActiveStkSession())
            {
                return;
            }

            await PollStkStatusAsync();
        }

        /// <summary>
        /// Each method validates its own amounts and then the full-payment rule, and Result is Paid
        /// when nothing is outstanding and Partial otherwise. Cash always records no code, while
        /// Mpesa and Split keep a trimmed code, or null when it is blank. If PaymentMethod matches
        /// no case, such as before any method is chosen, nothing happens and the dialog stays open.
        /// </summary>
        private void btnCompleteSale_Click(
            object? sender,
            EventArgs e)
        {
            switch (PaymentMethod)
            {
                case "Cash":
                    {
                        if (!ValidateCashPayment())
                        {
                            return;
                        }

                        if (!ValidateFullPaymentRequired())
                        {
                            return;
                        }

                        MpesaCode = null;

                        Result = OutstandingBalance <= 0
                            ? CheckoutResult.Paid
                            : CheckoutResult.Partial;

                        // Must run after Result and MpesaCode are set, because it copies both into
                        // CheckoutData.
                        BuildCheckoutResult();

                        // DialogResult is set before Close so that the caller's ShowDialog returns
                        // OK.
                        DialogResult = DialogResult.OK;
                        Close();
                        break;
                    }

                case "Mpesa":
                    {
                        if (!ValidateMpesaPayment())
                        {
                            return;
                        }

                        if (!ValidateFullPaymentRequired())
                        {
                            return;
                        }

                        MpesaCode = string.IsNullOrWhiteSpace(
                            txtmpesaCode.Text)
                            ? null
                            : txtmpesaCode.Text.Trim();

                        Result = OutstandingBalance <= 0
                            ? CheckoutResult.Paid
                            : CheckoutResult.Partial;

                        BuildCheckoutResult();

                        DialogResult = DialogResult.OK;
                        Close();
                        break;
                    }

                case "Split":
                    {
                        if (!ValidateSplitPayment())
                        {
                            return;
                        }

                        if (!ValidateFullPaymentRequired())
                        {
                            return;
                        }

                        MpesaCode = string.IsNullOrWhiteSpace(
                            txtmpesaCode.Text)
                            ? null
                            : txtmpesaCode.Text.Trim();

                        Result = OutstandingBalance <= 0
                            ? CheckoutResult.Paid
                            : CheckoutResult.Partial;

                        BuildCheckoutResult();

                        DialogResult = DialogResult.OK;
                        Close();
                        break;
                    }
            }
        }

        /// <summary>
        /// Refuses to cancel once an STK payment has been received. Otherwise it marks the result
        /// Cancelled and closes with Cancel without building CheckoutData.
        /// </summary>
        private void btnCancelSale_Click(object? sender, EventArgs e)
{
    if (IsCheckoutLocked())
    {
        CustomMessageBox.ShowBox(
            "Payment Already Received",
            "This sale cannot be cancelled because the customer has already completed the M-PESA payment.\n\n" +
            "Please complete the sale.",
            CustomMessageType.Information);

        return;
    }

    Result = CheckoutResult.Cancelled;

    DialogResult = DialogResult.Cancel;
    Close();
}

        /// <summary>
        /// If the picker is cancelled or returns no customer, the current customer stays as it is.
        /// A chosen customer replaces the id, name and phone, and a null name or phone becomes an
        /// empty string that the card shows as a placeholder. The new phone is the one the next STK
        /// push uses.
        /// </summary>
        private void btnCustomerAction_Click(object? sender, EventArgs e)
        {
            using var selectForm = new AddCustomerForm();

            if (selectForm.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            if (selectForm.SelectedCustomer == null)
            {
                return;
            }


            SelectedCustomer = selectForm.SelectedCustomer;
            _customerId = SelectedCustomer.Id;

            _customerName = SelectedCustomer.Name ?? string.Empty;
            _customerPhone = SelectedCustomer.Phone ?? string.Empty;

            UpdateCustomerCard();
        }

        #endregion

#region checkout result method
        /// <summary>
        /// Takes a snapshot of the current figures and form state. The cart goes into a new list,
        /// so later additions to or removals from _cart do not change the result. DueDate keeps
        /// only the date part and is null unless the picker is ticked.
        /// </summary>
        private void BuildCheckoutResult()
        {
            CheckoutData = new CheckoutResultData
            {
                Result = Result,
                PaymentMethod = PaymentMethod,
                CashAmount = CashAmount,
                MpesaAmount = MpesaAmount,
                AmountPaid = AmountPaid,
                OutstandingBalance = OutstandingBalance,
                ChangeGiven = ChangeGiven,
                MpesaCode = MpesaCode,
                DueDate = dtpDueDate.Checked ? dtpDueDate.Value.Date : null,
                Notes = string.IsNullOrWhiteSpace(txtNotes.Text)
                    ? null
                    : txtNotes.Text.Trim(),

                UserId = _userId,
                CustomerId = _customerId,

                Cart = new List<SaleItem>(_cart),

                SubTotal = _subTotal,
                Discount = _discount,
                GrandTotal = _grandTotal
            };
        }
        #endregion

        /// <summary>
        /// Disposes the designer components only when called with disposing set to true, then lets
        /// the base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
