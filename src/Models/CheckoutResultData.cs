/*
 * What the checkout screen hands back: the result, how the customer paid, the amounts, the cart and
 * its totals, and the customer and cashier, ready for the sales services and the receipt.
 */
using DalriZo.Forms;

namespace DalriZo.Models
{
    public class CheckoutResultData
    {
        /// <summary>Paid, Partial, Cancelled or Unpaid.</summary>
        public CheckoutPaymentForm.CheckoutResult Result { get; set; }

        /// <summary>"Cash", "Mpesa", "Split" or "Credit".</summary>
        public string PaymentMethod { get; set; } = string.Empty;

        /// <summary>The cash that stays in the till.</summary>
        public decimal CashAmount { get; set; }

        /// <summary>The M-Pesa part.</summary>
        public decimal MpesaAmount { get; set; }

        /// <summary>The M-Pesa transaction code.</summary>
        public string? MpesaCode { get; set; }

        /// <summary>What was paid towards the total.</summary>
        public decimal AmountPaid { get; set; }

        /// <summary>What is still owed.</summary>
        public decimal OutstandingBalance { get; set; }

        /// <summary>The change handed back.</summary>
        public decimal ChangeGiven { get; set; }

        /// <summary>When the balance is due.</summary>
        public DateTime? DueDate { get; set; }

        /// <summary>Notes taken at checkout.</summary>
        public string? Notes { get; set; }

        /// <summary>The cashier.</summary>
        public int UserId { get; set; }

        /// <summary>The customer, if any.</summary>
        public int? CustomerId { get; set; }

        /// <summary>The lines sold.</summary>
        public List<SaleItem> Cart { get; set; } = new();

        /// <summary>The sum of the lines.</summary>
        public decimal SubTotal { get; set; }

        /// <summary>The discount given.</summary>
        public decimal Discount { get; set; }

        /// <summary>What the customer owes in all.</summary>
        public decimal GrandTotal { get; set; }
    }
}
